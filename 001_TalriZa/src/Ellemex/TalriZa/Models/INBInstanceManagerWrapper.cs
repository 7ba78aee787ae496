/*
 * Contract for the engine wrapper: events for job status, job progress and dialog requests, plus a
 * call that takes back a dialog's answer by message id.
 */
namespace Ellemex.TalriZa.Models
{
    public interface INBInstanceManagerWrapper
    {
        event JobStatusChangedEventHandler JobStatusChanged;
        event JobProgressChangedEventHandler JobProgressChanged;

        event ShowDialogEventHandler ShowDialogEvent;

        void SetMessageReturnResult(uint messageId, ShowDialogEventArgs.DialogType type, string jobName, int result, bool isChecked);
    }
}
