/*
 * Holds the state of a backup-target selection step: the drive list, the selected item index, a
 * loading flag, dialog flags and a target path list. The selected drive is found by matching
 * SelectedIndex against each drive's ItemIndex, not its list position. BackupTargetPath is derived
 * from that drive. The task scheduler COM object is fetched from the engine on first access and
 * released in the finalizer.
 */
using System.Collections.ObjectModel;
using TalriZa.Models;
using TalriZa.AutoBackup;
using TalriZa;
using TalriZa.Common;

namespace TalriZa.SetupWizard.Models
{
    public class TargetSelectionModel : ModelBase
    {
        #region Properties
        public TargetSelectionModel(){}
        private NBBridgeLib.INBTaskScheduler taskScheduler;
        public NBBridgeLib.INBTaskScheduler TaskScheduler
        {
            get
            {
                // The object is fetched on first read and cached. If the engine's property is not
                // an INBTaskScheduler, the as-cast leaves null and the next read tries again.
                if (null == taskScheduler)
                    taskScheduler = App.NBEngine.GetProperty(NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER) as NBBridgeLib.INBTaskScheduler;
                return taskScheduler;
            }
        }
 
        private ObservableCollection<DriveInformation> _driveList = new ObservableCollection<DriveInformation>();
        public ObservableCollection<DriveInformation> DriveList
        {
            get { return _driveList; }
            set { _driveList = value; }
        }

        private int _nSelectedIndex;
        public int SelectedIndex
        {
            get { return _nSelectedIndex; }
            set { this._nSelectedIndex = value; }
        }
        public string BackupTargetPath
        {
            get
            {
                // When no drive matches the selected index, the path is an empty string, not null.
                DriveInformation di = SelectedDriveInformation;
                if (di != null)
                    return di.RootPath;
                else
                    return "";
            }

        }
        public DriveInformation SelectedDriveInformation
        {

            get
            {
               
                // The search is linear over ItemIndex and the first match wins. For example,
                // SelectedIndex 2 returns the drive whose ItemIndex is 2 even if that drive sits
                // at position 0. If nothing matches, the result is null.
                for (int i = 0; i < DriveList.Count; i++)
                {
                    if (_nSelectedIndex == DriveList[i].ItemIndex)
                        return DriveList[i];
                }

                return null;
                
            }
        }
        private bool _isLoadingDrivesInfo;
        public bool IsLoadingDrivesInfo
        {
            get
            {
                return _isLoadingDrivesInfo;
            }
            set
            {
                _isLoadingDrivesInfo = value;
                // This is the only setter here that raises a property-change notification. The
                // bindings on the other properties don't see their changes.
                this.OnPropertyChanged("IsLoadingDrivesInfo");
            }
        }
        private Collection<string> _targetPathList = new Collection<string>();
        public Collection<string> TargetPathList
        {
            get { return _targetPathList; }
        }
        private bool _isCancelTaskDialog;
        public bool IsCancelTaskDialog
        {
            get { return _isCancelTaskDialog; }
            set { _isCancelTaskDialog = value; }
        }
        private bool _isSelectAnotherTarget;
        public bool IsSelectAnotherTarget
        {
            get { return _isSelectAnotherTarget; }
            set { _isSelectAnotherTarget = value; }
        }

        public string SelectedDrive { get; set; }
        #endregion

        /// <summary>
        /// The COM object is released only if TaskScheduler was read at least once; otherwise the
        /// field is still null.
        /// </summary>
        ~TargetSelectionModel()
        {
            if (taskScheduler != null)
            {
                UtilityFunctions.DisposeCOMObject(taskScheduler);
                taskScheduler = null;
            }
        }
    }
    
}
