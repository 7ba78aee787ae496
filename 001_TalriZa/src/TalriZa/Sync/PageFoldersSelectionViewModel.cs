/*
 * View model for the wizard step where a sync job's left and right folders and its sync type are
 * chosen. Navigation calls LoadData to copy folders and type out of the step's UIJobData. LeaveTo
 * then validates both folders and warns when either is already used by another job. SaveData
 * writes the folders and type back into the job data and deletes stale SyncKnowledge.nbi files,
 * and Close releases the job data. _isNewJob and the old paths recorded in LoadData decide which
 * folders LeaveTo checks and which knowledge files SaveData removes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

using TalriZa;
using TalriZa.Common;
using TalriZa.Commands;
using TalriZa.Models;
using TalriZa.Home;
using TalriZa.Wrapper.NBBridge;
using TalriZa.ViewModels;

using NBEngineLib;

using Ellemex.TalriZa.Navigation;

using IDataObject = System.Windows.IDataObject;

namespace TalriZa.Sync
{
    /// <summary>
    /// ViewModel for the folders selection page
    /// </summary>
    public class PageFoldersSelectionViewModel : ViewModelBase, IPageFoldersSelectionViewModel, INavigationStepController
    {
        #region Define Members

        // Default value for every property
        private string _leftFolder = string.Empty;
        private string _rightFolder = string.Empty;

        private string _errorText = String.Empty;
        private NBSyncType _selectSyncType = NBSyncType.eNBSyncSynchronize;

        /// <summary>
        /// A job counts as new unless LoadData received both folders non-empty. Only then are
        /// _oldLeftPath and _oldRightPath filled with the loaded values.
        /// </summary>
        private bool _isNewJob = true;
        private string _oldLeftPath = string.Empty;
        private string _oldRightPath = string.Empty;

        private bool _isLeftFolderFocused = false;
        private bool _isRightFolderFocused = false;

        private bool _IsJobNameFocused = false;

        private DelegateCommand _SyncIconCommand = null;

        /// <summary>
        /// Job data owned by this view model: the previous instance is released when LoadData
        /// replaces it, and again in Close.
        /// </summary>
        private UIJobData _currentJobData = null;

        #endregion

        #region Create Properties

        public string LeftFolder
        {
            get { return _leftFolder; }
            set
            {
                _leftFolder = value;
                OnPropertyChanged("LeftFolder");
                // Both error texts are refreshed on either folder change because each one's
                // overlap test reads both folders. Reading SyncIconCommand here creates the
                // command if needed, so the raise always has a target.
                OnPropertyChanged("LeftErrorText");

                OnPropertyChanged("RightErrorText");

                (this.SyncIconCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure wins: missing or non-existent folder, then an
        /// inclusion test against the right folder, then disc media. An empty string means valid,
        /// which is what LeaveTo tests for.
        /// </summary>
        public string LeftErrorText
        {
            get
            {
                if (string.IsNullOrEmpty(LeftFolder)
                    || !Directory.Exists(LeftFolder))
                {
                    return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_SELECT_LEFT_PATH);
                }

                if (UtilityFunctions.IsPathIncluded(RightFolder, LeftFolder))
                {
                    return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_SELECT_DIFF_PATH);
                }

                // Reached only after the cheaper checks pass. The engine is queried again on every
                // read of the property, including each PropertyChanged refresh.
                Medium_Type mediaType = (Medium_Type)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_MEDIA_TYPE, LeftFolder);
                if (mediaType == Medium_Type.eCD)
                {
                    return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_ON_DISC_ERROR);
                }
                return string.Empty;
            }
        }

        public string RightFolder
        {
            get { return _rightFolder; }
            set
            {
                _rightFolder = value;
                OnPropertyChanged("RightFolder");
                OnPropertyChanged("LeftErrorText");

                OnPropertyChanged("RightErrorText");

                (this.SyncIconCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Same order of checks as LeftErrorText, with the IsPathIncluded arguments given in the
        /// opposite order.
        /// </summary>
        public string RightErrorText
        {
            get
            {
                if (string.IsNullOrEmpty(RightFolder)
                    || !Directory.Exists(RightFolder))
                {
                    return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_SELECT_RIGHT_PATH);
                }

                if (UtilityFunctions.IsPathIncluded(LeftFolder, RightFolder))
                {
                    return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_SELECT_DIFF_PATH);
                }

                Medium_Type mediaType = (Medium_Type)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_MEDIA_TYPE, RightFolder);
                if (mediaType == Medium_Type.eCD)
                {
                    return UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_ON_DISC_ERROR);
                }

                return string.Empty;
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }
            
        /// <summary>
        /// LeaveTo sets these to true to move focus to the field whose check failed. Change
        /// notification is raised only when the value actually differs.
        /// </summary>
        public bool IsLeftFolderFocused
        {
            get { return this._isLeftFolderFocused; }
            set
            {
                if (this._isLeftFolderFocused != value)
                {
                    this._isLeftFolderFocused = value;
                    OnPropertyChanged("IsLeftFolderFocused");
                }
            }
        }

        public bool IsRightFolderFocused
        {
            get { return this._isRightFolderFocused; }
            set
            {
                if (this._isRightFolderFocused != value)
                {
                    this._isRightFolderFocused = value;
                    OnPropertyChanged("IsRightFolderFocused");
                }
            }
        }

        public bool IsJobNameFocused
        {
            get { return this._IsJobNameFocused; }
            set
            {
                if (this._IsJobNameFocused != value)
                {
                    this._IsJobNameFocused = value;
                    OnPropertyChanged("IsJobNameFocused");
                }
            }
        }

        public NBSyncType SelectSyncType
        {
            get { return this._selectSyncType; }
            set
            {
                if (this._selectSyncType != value)
                {
                    this._selectSyncType = value;
                    OnPropertyChanged("SelectSyncType");
                }
            }
        }

        public string Sync11Description
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_MAKE_BOTH_FOLDERS_IDENTICAL");
            }
        }

        public string SyncToRightDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_COPY_NEW_AND_CHANGED_FOLDER");
            }
        }

        #endregion

        #region Create Commands

        /// <summary>
        /// command for browse the source folders
        /// </summary>
        public System.Windows.Input.ICommand BrowseLeftCommand
        {
            // A new DelegateCommand is built on every read, whereas SyncIconCommand is cached.
            get
            {
                return new DelegateCommand(OnBrowseLeft);
            }
        }

        /// <summary>
        /// command for browse the target folders
        /// </summary>
        public System.Windows.Input.ICommand BrowseRightCommand
        {
            get
            {
                return new DelegateCommand(OnBrowseRight);
            }
        }

        /// <summary>
        /// Cached so that the folder setters call RaiseCanExecuteChanged on the same instance the
        /// view is bound to.
        /// </summary>
        public ICommand SyncIconCommand
        {
            get
            {
                if (this._SyncIconCommand == null)
                {
                    this._SyncIconCommand = new DelegateCommand(OnSyncIcon, CanSyncIcon);
                }

                return _SyncIconCommand;
            }
        }

        /// <summary>
        /// The values are captured before either setter runs, so the swap does not lose one side.
        /// For example, left C:\A and right D:\B become left D:\B and right C:\A. Between the two
        /// assignments both sides briefly hold D:\B, and the error texts are recomputed for that
        /// state.
        /// </summary>
        private void OnSyncIcon()
        {
            string leftBackup = this.RightFolder;
            string rightBackup = this.LeftFolder;

            this.LeftFolder = leftBackup;
            this.RightFolder = rightBackup;

            OnPropertyChanged("LeftErrorText");
        }

        /// <summary>
        /// Enabled when at least one side is non-empty. With only one folder set, the swap moves
        /// the empty value to the other side.
        /// </summary>
        private bool CanSyncIcon()
        {
            return !string.IsNullOrEmpty(this.LeftFolder) ||
                   !string.IsNullOrEmpty(this.RightFolder);
        }

        /// <summary>
        /// The dialog starts at the current folder. An empty result, as on cancel, leaves
        /// LeftFolder unchanged.
        /// </summary>
        private void OnBrowseLeft()
        {
            string selectPath = UtilityFunctions.BrowseFolder(UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_CHOOSE_LEFT_FOLDER)
                                                            , this.LeftFolder);
            if (!string.IsNullOrEmpty(selectPath))
            {
                this.LeftFolder = selectPath;
            }
        }

        private void OnBrowseRight()
        {
            string selectPath = UtilityFunctions.BrowseFolder(UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_CHOOSE_RIGHT_FOLDER)
                                                            , this.RightFolder);
            if (!string.IsNullOrEmpty(selectPath))
            {
                this.RightFolder = selectPath;
            }
        }
        #endregion

        #region INavigationStepController members

        /// <summary>
        /// This step needs no preparation and always allows entry.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Acts only on the first load with a step supplied; later visits keep whatever the user
        /// already edited. If UserData is not a UIJobData, it returns Failed and leaves the current
        /// state untouched.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            if (!isFirst || stepMyself == null)
            {
                return ResultCode.OK;
            }

            UIJobData newJobData = stepMyself.UserData as UIJobData;
            if (newJobData == null)
            {
                return ResultCode.Failed;
            }

            this.LeftFolder = newJobData.LeftFolder;
            this.RightFolder = newJobData.RightFolder;

            // For example, left D:\A with an empty right folder counts as a new job, so LeaveTo
            // checks both folders and SaveData clears knowledge files in both.
            this._isNewJob = (String.IsNullOrEmpty(this.LeftFolder) || String.IsNullOrEmpty(this.RightFolder));
            if (!this._isNewJob)
            {
                this._oldLeftPath = this.LeftFolder;
                this._oldRightPath = this.RightFolder;
            }

            // Job data is released and replaced only after the folders and sync type have been
            // copied out of the new instance.
            this.SelectSyncType = newJobData.SyncType;

            // clean the old UIData
            UtilityFunctions.DisposeCOMObject(_currentJobData);

            // swap the completely new data
            this._currentJobData = newJobData;

            return ResultCode.OK;
        }

        /// <summary>
        /// Returns OK whether or not an exception occurs. Failures are only reported through
        /// App.RaiseExceptionIgnoredEvent, so steps already completed before the exception stay
        /// applied to the job data.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            bool executeSuccess = false;
            NBTaskSchedulerWrapper backup = null;

            try
            {
                // Record sync job creation event
                AnalyticsHelper.TrackEvent("SyncJob", this.SelectSyncType==NBSyncType.eNBSyncSynchronize?"Sync%20folder%201:1":"Sync%20folder%20left%20to%20right");

                // update the setting
                INBCollection pathCollection = (INBCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("E2C2C754-98C1-4CAB-9C12-5D2DC26885B2")));

                // One COM collection is reused: it holds the left folder for the source collection
                // and is then cleared to hold the right folder for the target collection.
                pathCollection.Add(PathListItemWrapper.Converter(new PathListItemWrapper(this.LeftFolder)));
                this._currentJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM,
                                                      pathCollection);
                pathCollection.Clear();

                // now it only have 1 path
                pathCollection.Add(PathListItemWrapper.Converter(new PathListItemWrapper(this.RightFolder)));
                this._currentJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM,
                                                      pathCollection);
                // Released only after both SetCollection calls. On an exception before this point
                // the collection is not released here.
                UtilityFunctions.DisposeCOMObject(pathCollection);
                pathCollection = null;

                // in the end, give back the data
                stepMyself.UserData = this._currentJobData;

                // UserData holds a reference to the same object, so setting the sync type after
                // handing it back still reaches the caller.
                this._currentJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNCTYPE, this.SelectSyncType);

                // Editing example: if only the right folder changed from D:\Old to D:\New, the
                // knowledge files in both D:\Old and D:\New are deleted and the left folder is
                // left alone.
                if (!_isNewJob) // 编辑模式下如果修改了路径则原来路径上的配置文件要删除，新选择的路径里如果存在配置文件也要删除。
                {
                    if (!ZennoRo.CommonProvider.IsPathEqual(_oldRightPath, RightFolder))
                    {
                        deleteKnowledgeFile(_oldRightPath);
                        deleteKnowledgeFile(RightFolder);
                    }
                    if (!ZennoRo.CommonProvider.IsPathEqual(_oldLeftPath, LeftFolder))
                    {
                        deleteKnowledgeFile(_oldLeftPath);
                        deleteKnowledgeFile(LeftFolder);
                    }
                }
                else
                {
                    // 为了防止新建任务里存在已经存在的配置文件。
                    deleteKnowledgeFile(LeftFolder);
                    deleteKnowledgeFile(RightFolder);
                }

                executeSuccess = true;
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
            finally 
            {
                if (!executeSuccess && backup != null)
                {
                    backup.ReportError(backup.GetLastError());
                }
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Returns Failed to keep the user on this page. OperationCanceledException is thrown for
        /// each validation stop and swallowed silently, while any other exception is reported; both
        /// lead to Failed.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            ResultCode ret = ResultCode.Failed;
            try
            {
                string leftFolder = LeftFolder;
                string rightFolder = RightFolder;

                // Left is validated before right, so when both are invalid only the left field
                // receives focus.
                if (!String.IsNullOrEmpty(LeftErrorText))
                {
                    IsLeftFolderFocused = true;

                    throw new OperationCanceledException("Detect the left folder is not existed.");
                }

                if (!String.IsNullOrEmpty(RightErrorText))
                {
                    IsRightFolderFocused = true;

                    throw new OperationCanceledException("Detect the left folder is not existed.");
                }

                // 新建任务或在编辑任务时路径修改时才检查，只要求一个路径不被占用即可.
                bool inCheckLeft = _isNewJob || (String.Compare(_oldLeftPath, LeftFolder, true) != 0);
                // The comparison ignores case, so when editing, a change from C:\Data to c:\data
                // is not rechecked. For a new job both folders are always checked.
                bool inCheckRight = _isNewJob || (String.Compare(_oldRightPath, RightFolder, true) != 0);

                // 查找配置文件法
                bool leftUsed = inCheckLeft ? checkKnowledgeFileInFolder(LeftFolder) : false;
                // Looks for SyncKnowledge.nbi in the folder and its parent folders.
                bool rightUsed = inCheckRight ? checkKnowledgeFileInFolder(RightFolder) : false;

                // 如果前两种方法无法判断是否被占用，则采用暴力方法来检查。.
                if (!leftUsed && !rightUsed)
                {
                    // The scan of other jobs runs only when neither folder was flagged by a
                    // knowledge file.
                    leftUsed = inCheckLeft ? CheckUsedPath(LeftFolder) : false;
                    rightUsed = inCheckRight ? CheckUsedPath(RightFolder) : false;
                }

                // Folder text: only left used gives LeftFolder, only right used gives RightFolder,
                // and both used gives LeftFolder and RightFolder on two lines.
                if (leftUsed || rightUsed)
                {
                    // The message is the resource text, a line break, the folders and a line
                    // break, followed by another line break and the continue question.
                    string TaskDialogContentFormat = "{0}\r\n{1}\r\n";
                    string folders = String.Empty;
                    if (leftUsed && !rightUsed)
                    {
                        folders = LeftFolder;
                    }

                    if (!leftUsed)
                    {
                        if (rightUsed)
                        {
                            folders = RightFolder;
                        }
                    }

                    if (leftUsed)
                    {
                        if (rightUsed)
                        {
                            folders = folders + LeftFolder + "\r\n" + RightFolder;
                        }
                    }

                    string messageContent = String.Format(TaskDialogContentFormat,
                                                          UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SYNC_FOLDER_ALREADY_SELECT),
                                                          folders)
                                          + "\r\n" + UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_DOYOU_CONTINUE);
                                          
                    bool? ret2 = UtilityFunctions.ShowTaskDialog(string.Empty, messageContent, UtilityFunctions.LoadString("IDS_YES"), UtilityFunctions.LoadString("IDS_NO"), null);
                    // Continuing needs an explicit Yes. No, or closing the dialog (null), cancels
                    // the navigation.
                    if (ret2 == null || ret2 == false)
                    {
                        throw new OperationCanceledException("Detect the left and right folder was in used.");
                    }
                }

                ret = ResultCode.OK;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }

            return ret;
        }

        /// <summary>
        /// Releases the job data held since LoadData and drops the reference.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            UtilityFunctions.DisposeCOMObject(_currentJobData);
            _currentJobData = null;

            return ResultCode.OK;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Other jobs are those whose JobGuid differs from the current job's GUID, which requires
        /// _currentJobData to have been loaded. The result is false when the job list is null or
        /// empty.
        /// </summary>
        private bool CheckUsedPath(string path)
        {
            if (DataManager.DataManagerInstance.SyncJobList == null)
            {
                return false;
            }

            UIJobData uiJobData = DataManager.DataManagerInstance.SyncJobList.FirstOrDefault();
            if (uiJobData == null)
            {
                return false;
            }
            dynamic currentGUID = _currentJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);

            var jobList = DataManager.DataManagerInstance.SyncJobList.Where(o=>o.JobGuid != currentGUID);

            if (jobList == null)
            {
                return false;
            }
            
            PathItemWrapper lPathItem = new PathItemWrapper(path);

            // A job matches when its first source path is on the same volume serial as path and
            // IsPathIncluded holds in either argument order with its LeftFolder, or the same holds
            // for its first target path and RightFolder. The path is tested against both sides of
            // every other job, whichever side it came from.
            return jobList.Any(o => ((PathListItemWrapper.FirstPathItem(o.SourcePaths) != null
                        && PathListItemWrapper.FirstPathItem(o.SourcePaths).VolumeSN == lPathItem.VolumeSN
                        && (UtilityFunctions.IsPathIncluded(o.LeftFolder, path) || UtilityFunctions.IsPathIncluded(path, o.LeftFolder)))
                        || (PathListItemWrapper.FirstPathItem(o.TargetPaths) != null
                        && PathListItemWrapper.FirstPathItem(o.TargetPaths).VolumeSN == lPathItem.VolumeSN
                        && (UtilityFunctions.IsPathIncluded(o.RightFolder, path) || UtilityFunctions.IsPathIncluded(path, o.RightFolder)))));
        }

        /// <summary>
        /// Trace for D:\A\B\: the trailing backslash is removed, then D:\A\B and D:\A are checked.
        /// The loop stops at D: because that string has no backslash, so the drive root is searched
        /// only when the input is itself a root such as D:\. Null or empty input gives false.
        /// </summary>
        private bool checkKnowledgeFileInFolder(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            path = path.Trim();
            if (path.EndsWith("\\"))
            {
                path = path.Substring(0, path.Length - 1);
            }

            do
            {
                string configFilePath = path + "\\SyncKnowledge.nbi";
                if (File.Exists(configFilePath))
                {
                    return true;
                }

                int pos = path.LastIndexOf("\\");
                if (pos == -1)
                {
                    break;
                }
                
                // Each pass cuts the last segment, climbing one folder up.
                path = path.Substring(0, pos);
            }
            while (path.LastIndexOf("\\") != -1);

            return false;
        }

        /// <summary>
        /// Only the given folder is affected, not its parents. Nothing happens when the folder or
        /// the file is missing.
        /// </summary>
        private void deleteKnowledgeFile(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            string configFilePath = path + "\\SyncKnowledge.nbi";
            if (!File.Exists(configFilePath))
            {
                return;
            }

            try
            {
                File.Delete(configFilePath);
            }
            catch (Exception e)
            {
                // A failed delete is traced and not rethrown, so SaveData continues with the
                // remaining folders.
                Trace.WriteLine(e, "delete " + configFilePath + "Fail!");
            }

        }

        #endregion
    }
}
