namespace Ellemex.TalriZa.Models
{
    public delegate void JobStatusChangedEventHandler(object sender, JobStatusChangedEventArgs e);
    public delegate void JobProgressChangedEventHandler(object sender, JobProgressChangedEventArgs e);
    public delegate void ShowDialogEventHandler(object sender, ShowDialogEventArgs e);
    public interface INBInstanceManagerWrapper
    {
        event JobStatusChangedEventHandler JobStatusChanged;
        event JobProgressChangedEventHandler JobProgressChanged;

        event ShowDialogEventHandler ShowDialogEvent;

        /// <summary>
        /// Hands back the answer to a dialog raised by ShowDialogEvent; messageId, type and jobName
        /// identify which dialog is answered.
        /// </summary>
        void SetMessageReturnResult(uint messageId, ShowDialogEventArgs.DialogType type, string jobName, int result, bool isChecked);
    }
}
