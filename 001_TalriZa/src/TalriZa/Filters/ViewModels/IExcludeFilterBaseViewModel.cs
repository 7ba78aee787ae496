namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// Marks the view models of the dialogs that edit a list of excluded files or paths.
    /// </summary>
    public interface IExcludeFilterBaseViewModel
    {
    }
}
