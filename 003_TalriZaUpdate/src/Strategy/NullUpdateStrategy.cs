/*
 * Strategy that performs no update work: Run immediately executes the view model's ExitCommand
 * with no parameter, so OnExit signals completion and raises an Exit action as a background
 * caller. Init must run before Run to supply the view model.
 */
using TalriZa.LiveUpdate;

namespace TalriZaUpdate.Strategy
{
    class NullUpdateStrategy:ILiveUpdateStrategy
    {
        #region Property
        /// <summary>
        /// indicate who call
        /// </summary>
        public string Creator { get; set; }
        #endregion Property
        private MainWindowViewModel viewModel;
        /// <summary>
        /// Nothing in this class assigns it, so IsShowWindow returns false.
        /// </summary>
        private  bool isShowWindow;

        #region Interface Function
        public bool Init(MainWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
            return true;
        }

        public void Uninit()
        {            
        }

        public bool Run()
        {
            viewModel.ExitCommand.Execute(null);
            return true;
        }

        public void ExcuteEvent(LiveUpdateProcess process)
        {
        }
       #endregion

        public bool IsShowWindow()
        {
            return isShowWindow;
        }
    }
}
