/*
 * Update strategy that leaves everything to the user. Run starts the check and signals completion
 * at once, ExcuteEvent ignores all progress, and IsShowWindow is always true.
 */
using System;
using System.Windows;

using TalriZa.LiveUpdate;

namespace TalriZaUpdate.Strategy
{
    class FullCustomerControlStrategy : ILiveUpdateStrategy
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
            // Init must have run with a non-null view model, since Run uses it here without a
            // check.
            viewModel.StrategyCompletedEvent.Set();
            return true;
        }

        /** Execute Event */
        public void ExcuteEvent(LiveUpdateProcess process)
        {
        }

        public Boolean IsShowWindow()
        {
            return true;
        }

        #endregion
    }
}
