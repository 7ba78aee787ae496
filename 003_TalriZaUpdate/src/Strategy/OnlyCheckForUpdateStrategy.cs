/*
 * Update strategy that only reports whether a new version exists. Run starts the check. When
 * ExcuteEvent sees an unskipped version it marks the window as shown, signals completion and asks
 * for the window to become Visible. It exits when nothing new is found or the network check fails.
 * It never starts a download, and later states are ignored.
 */
using System;
using System.Windows;

using TalriZa.LiveUpdate;
using TalriZaUpdate.Event;

namespace TalriZaUpdate.Strategy
{
    class OnlyCheckForUpdateStrategy : ILiveUpdateStrategy
    {
        private MainWindowViewModel viewModel = null;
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
                    // A null product or a skipped version exits instead of showing the window.
                    if (viewModel != null
                          && null != LiveUpdateManager.Instance.LiveUpdateProduct
                          && false == LiveUpdateManager.Instance.LiveUpdateProduct.IsSkipVersion)
                    {
                        isShowWindow = true;
                        viewModel.StrategyCompletedEvent.Set();
                        viewModel.OnNotifyUIVisibility(new MainWindowVisibilityEventArgs() { Visibility = Visibility.Visible});
                    }
                    else
                    {
                        viewModel.ExitCommand.Execute(null);
                    }
                    break;
                case enumLiveUpdateProcessState.StateCheckNetwork: /** checked update done */
                    // A successful network check does nothing here, because this strategy waits
                    // for the version result.
                    if (false == process.IsSuccess)
                    {
                        viewModel.ExitCommand.Execute(null);
                    }
                    break;
                // These states are listed so that it is clear they are deliberately ignored, the
                // same as the default case.
                case enumLiveUpdateProcessState.StateLaunch: /** check completed */
                case enumLiveUpdateProcessState.StateDownloadEnd: /** Downloaded Done */
                case enumLiveUpdateProcessState.StateClosingUI: /** closing UI */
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
