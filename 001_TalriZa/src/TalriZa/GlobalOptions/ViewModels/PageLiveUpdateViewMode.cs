using TalriZa.LiveUpdate;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// View model of the Live Update tab: one of its four choices of when updates are downloaded
    /// and installed. The choice is the user's live-update option, the one the updater reads.
    /// </summary>
    public class PageLiveUpdateViewMode : GlobalOptionViewModelBase
    {
        private LiveUpdateOption option;

        public PageLiveUpdateViewMode()
        {
            LoadData();
        }

        public LiveUpdateOption Option
        {
            get { return option; }
            set
            {
                option = value;
                OnPropertyChanged("Option");
                OnPropertyChanged("IsAutomatically");
                OnPropertyChanged("IsDefineWhenToInstall");
                OnPropertyChanged("IsDefineWhenToDownload");
                OnPropertyChanged("IsManually");
            }
        }

        /// <summary>
        /// One property a radio button; checking a button picks its option, unchecking changes
        /// nothing (the button checked next sets the new one).
        /// </summary>
        public bool IsAutomatically
        {
            get { return option == LiveUpdateOption.Automatically; }
            set { if (value) Option = LiveUpdateOption.Automatically; }
        }

        public bool IsDefineWhenToInstall
        {
            get { return option == LiveUpdateOption.DefineWhenToInstall; }
            set { if (value) Option = LiveUpdateOption.DefineWhenToInstall; }
        }

        public bool IsDefineWhenToDownload
        {
            get { return option == LiveUpdateOption.DefineWhenToDownload; }
            set { if (value) Option = LiveUpdateOption.DefineWhenToDownload; }
        }

        public bool IsManually
        {
            get { return option == LiveUpdateOption.Manually; }
            set { if (value) Option = LiveUpdateOption.Manually; }
        }

        public override bool LoadData()
        {
            Option = LiveUpdateManager.Instance.GetUserOption();
            return true;
        }

        public override bool SaveData()
        {
            LiveUpdateManager.Instance.SetUserOption(option);
            return true;
        }
    }
}
