/*
 * Holds the state of one row in the job management list: the job data, its backup entries, and the
 * progress display values. Setting JobExecutionStatus drives the progress panel, which is visible
 * only while the status is started. The row holds no commands of its own. Each command getter
 * returns the matching shared command from the data manager's command manager, so every row binds
 * to the same instances.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using TalriZa.Models;
using TalriZa.ViewModels;
using NBEngineLib;
namespace TalriZa.Home.ViewModels
{
    public class ManageJobsListItemViewModel : ViewModelBase
    {
        private UIJobData _uiJobData;
        private int _jobProgress;
        /// <summary>
        /// Hidden, unlike Collapsed, keeps the panel's layout space reserved while it is not shown.
        /// </summary>
        private Visibility _isProgressBarPanelVisible = Visibility.Hidden;
        /// <summary>
        /// Display text that callers keep in step with JobProgress, e.g. 45 and "45%"; neither
        /// setter updates the other.
        /// </summary>
        private String _jobPercent = "0%";
        private JobStatus _jobExecutionStatus;
        private ObservableCollection<UIJobData> _backUpDataList;
        private ObservableCollection<UIJobData> _checkedBackupDataList;
        private ICommand cancelCommand;

        public ManageJobsListItemViewModel()
        {
            _backUpDataList = new ObservableCollection<UIJobData>();
            _checkedBackupDataList = new ObservableCollection<UIJobData>();
        }

        /// <summary>
        /// Raises no change notification; the page view model sets it right after construction.
        /// </summary>
        public UIJobData UIJobData
        {
            get { return _uiJobData; }
            set { _uiJobData = value; }
        }

        public Visibility IsProgressBarPanelVisible
        {
            get { return _isProgressBarPanelVisible; }
            set
            {
                _isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        public int JobProgress
        {
            get { return _jobProgress; }
            set
            {
                _jobProgress = value;
                OnPropertyChanged("JobProgress");
            }
        }

        public String JobPercent
        {
            get { return _jobPercent; }
            set
            {
                _jobPercent = value;
                OnPropertyChanged("JobPercent");
            }
        }

        /// <summary>
        /// Setting the same status again still raises all the notifications.
        /// </summary>
        public JobStatus JobExecutionStatus
        {
            get { return _jobExecutionStatus; }
            set
            {
                _jobExecutionStatus = value;

                if(_jobExecutionStatus == JobStatus.eJobStarted)
                {
                    IsProgressBarPanelVisible = Visibility.Visible;
                }
                else
                {
                    // Every other status, including failed and completed, hides the panel.
                    IsProgressBarPanelVisible = Visibility.Hidden;
                }
                
                
                OnPropertyChanged("JobExecutionStatus");
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        /// <summary>
        /// The page view model replaces this list as a whole after a refresh, so the setter
        /// notifies; the setter of the checked list does not.
        /// </summary>
        public ObservableCollection<UIJobData> BackUpDataList
        {
            get { return _backUpDataList; }
            set 
            {
                _backUpDataList = value;
                OnPropertyChanged("BackUpDataList");
            }
        }

        public ObservableCollection<UIJobData> CheckedBackupDataList
        {
            get { return _checkedBackupDataList; }
            set { _checkedBackupDataList = value; }
        }

        public ICommand DeleteJobCommand
        {
            get 
            { 
                // Each command getter reads the data manager singleton on every access, so a row
                // always returns whatever command the current command manager holds.
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.DeleteJobCommand; 
            }
        }

        public ICommand ToggleStatusCommand
        {
            get 
            {
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.ToggleStatusCommand; 
            }
        }

        public ICommand RunNowCommand
        {
            get
            { 
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.RunNowCommand; 
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.EditCommand; 
            }
        }

        public ICommand CopyCommand
        {
            get 
            {
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.CopyCommand; 
            }
        }

        public ICommand RestoreCommand
        {
            get 
            { 
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.RestoreCommand; 
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.CancelCommand;
            }
        }

        public ICommand DeleteSelectedBackupsCommand
        {
            get
            {
                return TalriZa.ViewModels.DataManager.DataManagerInstance.MainCommandsManager.DeleteSelectedBackupsCommand; 
            }
        }
    }
}
