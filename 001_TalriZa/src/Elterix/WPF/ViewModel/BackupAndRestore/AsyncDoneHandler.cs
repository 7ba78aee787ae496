namespace Elterix.WPF.ViewModel.BackupAndRestore
{
    /// <summary>
    /// Called when a background work item has finished.
    /// </summary>
    public delegate void AsyncDoneHandler();
}
