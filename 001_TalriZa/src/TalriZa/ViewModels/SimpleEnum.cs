
/*
 * Two small enums: file versus directory, and copy error categories starting at None.
 */
namespace TalriZa.ViewModels
{
    public enum FileType
    {
        File,
        Directory
    }

    public enum ErrorType
    {
        None,
        CopyError,
        ExistError,
        DestError,
        UnknownError
    }
}
