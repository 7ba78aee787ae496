using System;
using System.ComponentModel;
using System.Windows;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for WindowWait.xaml
    /// Shown while a long task runs; whoever started the task closes it when the task ends. Cancel
    /// (or closing the window while cancel is offered) asks the task to stop.
    /// </summary>
    public partial class WindowWait : CustomToolWindow
    {
        public delegate void StopRunningTaskDelegate();

        /// <summary>
        /// Raised when the user cancels.
        /// </summary>
        public event StopRunningTaskDelegate StopRunningTask;

        private readonly Action<object, EventArgs> cancelAction;
        private readonly object[] cancelParameters;
        private bool isClosedByOwner;
        private bool isCancelled;

        public WindowWait()
        {
            InitializeComponent();
            this.buttonCancel.Content = UtilityFunctions.LoadString("IDS_CANCEL");
            CancelButtonVisible = false;
        }

        /// <summary>
        /// Shows the text and offers cancel: cancelling calls the action with the first parameter
        /// as sender and the second as event arguments.
        /// </summary>
        public WindowWait(string text, Action<object, EventArgs> cancelAction, params object[] cancelParameters)
            : this()
        {
            this.textBlockText.Text = text;
            this.cancelAction = cancelAction;
            this.cancelParameters = cancelParameters ?? new object[0];
            CancelButtonVisible = cancelAction != null;
        }

        public bool CancelButtonVisible
        {
            get { return this.buttonCancel.Visibility == Visibility.Visible; }
            set { this.buttonCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Closes the window at the end of the task.
        /// </summary>
        public new void Close()
        {
            isClosedByOwner = true;
            base.Close();
        }

        private void Cancel()
        {
            // Asked once: the task may take a while to stop.
            if (isCancelled)
            {
                return;
            }

            isCancelled = true;
            this.buttonCancel.IsEnabled = false;

            if (StopRunningTask != null)
            {
                StopRunningTask();
            }

            if (cancelAction != null)
            {
                object sender = cancelParameters.Length > 0 ? cancelParameters[0] : null;
                EventArgs e = cancelParameters.Length > 1 ? cancelParameters[1] as EventArgs : null;
                cancelAction(sender, e);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// The user may close the window only while cancel is offered, and closing cancels. The
        /// window stays until the task's owner closes it.
        /// </summary>
        private void windowWait_Closing(object sender, CancelEventArgs e)
        {
            if (isClosedByOwner)
            {
                return;
            }

            if (CancelButtonVisible)
            {
                Cancel();
            }

            e.Cancel = true;
        }
    }
}
