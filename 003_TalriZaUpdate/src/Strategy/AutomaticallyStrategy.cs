/*
 * Update strategy that runs fully silently. Run starts the check, and ExcuteEvent starts the
 * download when an unskipped version is found. It exits on a failed network check or when there is
 * nothing new, and after the download ends it launches on success and then exits either way.
 * IsShowWindow is always false, so this strategy never asks for the window.
 */
using System;
using System.Windows;

using TalriZa.LiveUpdate;
 
namespace TalriZaUpdate.Strategy
{
    class AutomaticallyStrategy : ILiveUpdateStrategy
    {
        private MainWindowViewModel viewModel = null;

        #region ILiveUpdateStrategy

        public String Creator
        {
            get;
            set;
        }

        /** Init */
        public bool Init(MainWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
            return true;
        }

        /** UnInit */
        public void Uninit()
        {
        }

        /** Run */
        public bool Run()
        {
            /** Start check update */
            LiveUpdateManager.Instance.StartCheck(false);
            return true;
        }

        /** Execute Event */
        public void ExcuteEvent(LiveUpdateProcess process)
        {
            if (viewModel == null)
            {
                return;
            }

            switch (process.State)
            {
                case enumLiveUpdateProcessState.StateCheckLiveUpdate: /** receive updating version */
                    // A null product or a skipped version leads straight to exit.
                    if (viewModel != null
                        && null != LiveUpdateManager.Instance.LiveUpdateProduct
                        && false == LiveUpdateManager.Instance.LiveUpdateProduct.IsSkipVersion)
                    {
                        viewModel.UpdateNewVersionCommand.Execute(null);
                    }
                    else
                    {
                        viewModel.ExitCommand.Execute(null);
                    }
                    break;
                case enumLiveUpdateProcessState.StateCheckNetwork: /** checked update done */
                    if (false == process.IsSuccess)
                    {
                        viewModel.ExitCommand.Execute(null);
                    }
                    break;
                case enumLiveUpdateProcessState.StateDownloadEnd: /** Downloaded Done */
                    // Launch runs only for a successful download, but the exit below runs after
                    // every download end, whether or not the download succeeded.
                    if (process.IsSuccess)
                    {
                        viewModel.LaunchCommand.Execute(true);
                    }
                    viewModel.ExitCommand.Execute(null);
                    break;
                default:
                    break;
            }
        }

        public Boolean IsShowWindow()
        {
            // Always false, since this strategy ends by exiting in every path.
            return false;
        }

        #endregion
    }
}
