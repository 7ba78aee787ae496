using TalriZa.Common;

namespace TalriZa.Theme
{
    /// <summary>
    /// Shows the application's task dialog (WindowTaskDialog) with up to three buttons.
    /// </summary>
    public static class TaskDialogHelper
    {
        /// <summary>
        /// The first button answers true and the second false; the third button, or closing the
        /// dialog, answers null. A null button text leaves that button out.
        /// </summary>
        public static bool? ShowTaskDialog(string title, string message, string button1, string button2 = null, string button3 = null)
        {
            WindowTaskDialog taskDialog = new WindowTaskDialog();
            taskDialog.Heading = title;
            taskDialog.Description = message;
            taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskYesButton, button1, null, null, true));
            if (button2 != null)
            {
                taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskNoButton, button2, null, null, false));
            }

            if (button3 != null)
            {
                taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskCancelButton, button3, null, null, false));
            }

            return taskDialog.ShowDialog();
        }
    }
}
