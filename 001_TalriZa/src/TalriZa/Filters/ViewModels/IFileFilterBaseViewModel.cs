namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// Marks the view models of the dialogs that edit a list of file types.
    /// </summary>
    public interface IFileFilterBaseViewModel
    {
    }
}
