namespace TalriZa.ViewModels
{
    /// <summary>
    /// What DataManager does with a job or backup item in its lists.
    /// </summary>
    public enum UpDatingEnum
    {
        eAdd,
        eUpdate,
        eRemove
    }
}
