/*
 * Update strategy that checks for a new version and downloads it without showing a window. The
 * main window appears only after a download succeeds. Run starts the check, and ExcuteEvent reacts
 * to each progress state: it starts the download when an unskipped version is found, and it exits
 * when no version is found, the network check fails or the download fails. Init must be called
 * first, because ExcuteEvent ignores every event while the view model is null.
 */
using System;
using System.Windows;

using TalriZa.LiveUpdate;
using TalriZaUpdate.Event;

namespace TalriZaUpdate.Strategy
{
    class AutoDownloadStrategy : ILiveUpdateStrategy
    {
        private MainWindowViewModel viewModel = null;
        /// <summary>
        /// Stays false until a download succeeds, so IsShowWindow reports false before then.
        /// </summary>
        private Boolean isShowWindow = false;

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
                    // Both a missing product and a skipped version count as "nothing to do" and
                    // exit.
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
                    // A failed download exits without ever showing the window.
                    if (false == process.IsSuccess)
                    {
                        viewModel.ExitCommand.Execute(null);
                    }
                    else
                    {
                        /** show UI */
                        isShowWindow = true;
                        // The show flag was set just before this signal, so anything that reads
                        // IsShowWindow after the signal sees true.
                        viewModel.StrategyCompletedEvent.Set();
                        viewModel.OnNotifyUIVisibility(new MainWindowVisibilityEventArgs() { Visibility = Visibility.Visible});
                    }
                    break;
                default:
                    break;
            }
        }

        public Boolean IsShowWindow()
        {
            return isShowWindow;
        }

        #endregion
    }
}
