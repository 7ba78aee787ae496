using System.ComponentModel;
using Elterix.WPF.ViewModel.BackupAndRestore;

namespace TalriZa.Common.Helpers
{
    /// <summary>
    /// Runs Run on a background thread and hands results to UIWork on the thread that started the
    /// work (SwitchToUI); Done is raised on that thread when the work has ended or was cancelled.
    /// </summary>
    public abstract class BackgroundWorkerWrapper
    {
        /// <summary>
        /// The worker; Run checks its CancellationPending.
        /// </summary>
        protected BackgroundWorker _bw;

        public event AsyncDoneHandler Done;

        protected BackgroundWorkerWrapper()
        {
            _bw = new BackgroundWorker();
            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += Run;
            _bw.ProgressChanged += (sender, e) => UIWork(e.UserState);
            _bw.RunWorkerCompleted += (sender, e) =>
            {
                if (Done != null)
                {
                    Done();
                }
            };
        }

        /// <summary>
        /// True from StartWork until the work has ended.
        /// </summary>
        public bool IsBusy
        {
            get { return _bw.IsBusy; }
        }

        /// <summary>
        /// Asks Run to stop; it stops at its next check of CancellationPending.
        /// </summary>
        public void Cancel()
        {
            _bw.CancelAsync();
        }

        /// <summary>
        /// Starts Run on a background thread with the argument in DoWorkEventArgs.Argument.
        /// </summary>
        protected void StartWork(object argument)
        {
            _bw.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Called from Run: queues UIWork(argument) on the thread that started the work.
        /// </summary>
        protected void SwitchToUI(object argument)
        {
            _bw.ReportProgress(0, argument);
        }

        protected abstract void Run(object sender, DoWorkEventArgs e);

        protected abstract void UIWork(object argument);
    }
}
