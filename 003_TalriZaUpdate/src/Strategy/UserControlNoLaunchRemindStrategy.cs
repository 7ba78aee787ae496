/*
 * Update strategy that shows the window from the start and leaves the choices to the user. Run
 * starts the check and signals completion at once. The only reaction in ExcuteEvent is to call
 * LaunchCommand with false after a successful download. IsShowWindow is always true.
 */
using System;
using System.Windows;

using TalriZa.LiveUpdate;

namespace TalriZaUpdate.Strategy
{
    class UserControlNoLaunchRemindStrategy : ILiveUpdateStrategy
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
            // Completion is signalled right after the check starts, without waiting for any
            // result.
            viewModel.StrategyCompletedEvent.Set();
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
                case enumLiveUpdateProcessState.StateDownloadEnd: /** Downloaded Done */
                    if (process.IsSuccess)
                    {
                        // Every state other than a successful download end is ignored, including
                        // failures.
                        viewModel.LaunchCommand.Execute(false);
                    }
                    break;
                default:
                    break;
            }
        }

        public Boolean IsShowWindow()
        {
            return true;
        }
        #endregion
    }
}
