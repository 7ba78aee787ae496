namespace TalriZa.Common
{
    /// <summary>
    /// The buttons of the task dialog (WindowTaskDialog). Zero is no button: the dialog was closed
    /// without one.
    /// </summary>
    public enum TaskDialogButton
    {
        TaskYesButton = 1,
        TaskNoButton,
        TaskCancelButton,
        TaskCloseButton,
        TaskBrowseButton,
        /// <summary>
        /// "No" that leaves the wizard's Next button enabled.
        /// </summary>
        TaskNoButton_LeaveNextButtonEnabled,
        NoButton,
        TaskCancel
    }
}
