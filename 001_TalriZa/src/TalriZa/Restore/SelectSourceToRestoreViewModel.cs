using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TalriZa.Messaging;
using System.Linq;
using Ellemex.TalriZa.Navigation;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows;
using TalriZa.Models;
using TalriZa.Home;
using TalriZa.Models.Restore;
using System.Collections.Generic;
using System.Windows.Navigation;
using System.Windows.Controls.Primitives;
using TalriZa.Commands;
using NBEngineLib;
using TalriZa.Common;
using Ellemex.TalriZa.Threads;
using ZennoRo;
using TalriZa.ViewModels;
using Ellemex.TalriZa.Models;
using TalriZa.Wrapper.NBBridge;
using TalriZa.Wizard;

namespace TalriZa.Restore
{
    /// <summary>
    /// Implements the sub-page view model interfaces on one instance, so the password, login and
    /// content explorer pages all bind to the same state: the selected fish eye item, the timeline
    /// and the loaded backup data.
    /// </summary>
    public class SelectSourceToRestoreViewModel : TalriZa.ViewModels.ViewModelBase,
        ISubPageContentExplorerViewModel, ISubPageInputPasswordViewModel, ISubPageLoginOnlineViewModel, INavigationStepController, IDisposable
    {
        #region System called code area

        /// <summary>
        /// Both services are required; a null for either throws before any handler is attached, so
        /// a half-built instance never receives events.
        /// </summary>
        public SelectSourceToRestoreViewModel(NavigationService navigationService, NBEngineLib.IOnlineService onlineService)
        {
            if (navigationService == null || onlineService == null)
            {
                throw new ArgumentNullException("Can't input null argument for class SelectSourceToRestoreViewModel constructor.");
            }

            // Application.Current is kept as the dispatcher object; later methods compare against
            // it to detect a worker thread and marshal back to the UI thread.
            _dispatcherObject = Application.Current;

            _navigationService = navigationService;
            _onlineService = onlineService;

            // The mediator delivers the "OnBrowseLocal" and "OnBrowseOnline" messages to the
            // attributed sink methods below; unregistering first leaves this instance registered
            // once.
            App.mediator.UnRegister(this);
            App.mediator.Register(this);

            // The own PropertyChanged handler keeps _contentInfo.CompletedOrderFlags in step with
            // TimeLineItems, LoadedBackupData and FilesExplorer as they change.
            this.PropertyChanged += OnPropertyChangedEventHandler;
            // Job status events let a finished backup of the selected job refresh the timeline, or
            // mark a pending online synchronization complete.
            DataManager.InstanceManager.JobStatusChanged += new Ellemex.TalriZa.Models.JobStatusChangedEventHandler(OnJobStatusChangedEvent);
            DataManager.MyCloudInstance.Notify += OnCloudNotify;
        }

        /// <summary>
        /// Detaches the same three handlers; Dispose(false) returns at once, so managed items are
        /// not touched from the finalizer.
        /// </summary>
        ~SelectSourceToRestoreViewModel()
        {
            PropertyChanged -= OnPropertyChangedEventHandler;
            DataManager.InstanceManager.JobStatusChanged -= new Ellemex.TalriZa.Models.JobStatusChangedEventHandler(OnJobStatusChangedEvent);
            DataManager.MyCloudInstance.Notify -= OnCloudNotify;
            Dispose(false);
        }

        /// <summary>
        /// GUI: User changed the time line alternative or the first time the view navigate to.
        /// </summary>
        private void OnTimeLineSelectionChanged()
        {
            // Runs on the UI thread only; it is queued there through the dispatcher by LoadData,
            // OnOrderCompleted_LoadTimeLine and the command bindings.
            Debug.Assert(_dispatcherObject.Dispatcher.CheckAccess());

            // Runs before any early return, so SumFilesHelperEx work is stopped even when no item
            // is selected.
            ZennoRo.SumFilesHelperEx.StopAll();

            var fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null || fishEyeItem.JobData == null)
            {
                return;
            }

            // An empty or missing timeline still shows the explorer page, but marks the tree data
            // as empty so HasFilesExplorerTree and IsAvailableBackup report false.
            if (TimeLineItems == null || TimeLineItems.Count <= 0)
            {
                NavigateSubPage(SubPageID.SubPageContentExplorer);
                ResetFileExplorer();

                _isFilesExplorerDataNull = true;
                OnPropertyChanged("HasFilesExplorerTree");
                OnPropertyChanged("IsAvailableBackup");
                return;
            }

            // An out-of-range index falls back to the last item, the newest backup since
            // LoadTimeLine sorts by BackupDateTime ascending; with 3 items an index of -1 becomes
            // 2. The field is written directly, so no TimeLineSelectedIndex notification is
            // raised.
            if (TimeLineSelectedIndex < 0 || TimeLineSelectedIndex >= TimeLineItems.Count)
            {
                _timeLineSelectedIndex = TimeLineItems.Count - 1;
            }
            UIJobData uiJobData = TimeLineItems[TimeLineSelectedIndex];
            if (uiJobData == null)
            {
                throw new ArgumentNullException("Should not be null, must select a time line item.");
            }

            // A queued call that arrives after another job was registered is dropped, so stale
            // timeline completions cannot load data for the wrong job.
            if (!_contentInfo.IsSameJob(uiJobData.JobGuid))
            {
                Trace.TraceInformation("Opened job not same to this one.");
                return;
            }

            // The first pass uses the item's stored UserPassword, which is empty until OnLogin
            // accepts one; an encrypted backup then routes to the password page with its hint
            // shown.
            if (!CheckPassword(fishEyeItem.UserPassword))
            {
                PasswordHint = fishEyeItem.JobData.PasswordHint;
                OnPropertyChanged("PasswordHint");
                NavigateSubPage(SubPageID.SubPageInputPassword);
                return;
            }

            // The chosen backup is stored on the fish eye item so a later timeline reload
            // reselects it; Register with the same job and a new backup clears every completed
            // flag except TimeLineItems.
            fishEyeItem.BackupGuidSelection = uiJobData.BackupGuid;
            _contentInfo.Register(_contentInfo.JobGuid, uiJobData.BackupGuid, _contentInfo.Action);

            // Needed steps minus finished steps: for ReviewFileBackup the needed flags are 1|16|4
            // = 21; with only TimeLineItems (1) completed this leaves 20, which has
            // BackupInfomation set and starts a load.
            var newOrderItemFlags = _contentInfo.GetOrderItemFlags(_contentInfo.Action);
            newOrderItemFlags &= (~_contentInfo.CompletedOrderFlags);
            if (newOrderItemFlags.HasFlag(OrderItemFlag.BackupInfomation))
            {
                StartLoadBackupData(uiJobData, newOrderItemFlags);
            }
            else
            {
                OnPropertyChanged("HasFilesExplorerTree");
                OnPropertyChanged("CanLeave");
                OnPropertyChanged("IsAvailableBackup");
            }
        }

        /// <summary>
        /// GUI: User selected a job item from the fish eye.
        /// </summary>
        private void OnFishEyeItemSelectionChanged()
        {
            Debug.Assert(_dispatcherObject.Dispatcher.CheckAccess());

            var fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null || fishEyeItem.JobData == null)
            {
                return;
            }

            // Pending orders of the previous selection are cancelled, and LastPipeOderID is reset
            // to OrderProcessingFactory.UniqueIdentify until a new order is booked.
            if (_restoreOderFactory != null)
            {
                _restoreOderFactory.CancelAllOrders(null);
            }
            _contentInfo.LastPipeOderID = OrderProcessingFactory.UniqueIdentify;

            // Switching to another job clears all loading indicators, because the orders that
            // would have cleared them were just cancelled.
            if (!_contentInfo.IsSameJob(fishEyeItem.JobData.JobGuid))
            {
                IsLoadingTimeLine = false;
                IsLoadingBackupData = false;
                IsVerifyingPassword = false;
            }

            // A blocked cloud backup leaves no sub-page shown and nothing is registered for it.
            if (CheckLicenseAndShowAdvertisement(fishEyeItem))
            {
                NavigateSubPage(SubPageID.SubPageNone);
                return;
            }

            // Register with the current BackupGuid: for a new job it resets all completed flags
            // and the backup guid, for the same job it only updates the action.
            _contentInfo.Register(fishEyeItem.JobData.JobGuid, _contentInfo.BackupGuid, fishEyeItem.Action);

            // A cloud backup owned by another account cannot be read with the current sign-in, so
            // the login page opens with the job's cloud email filled in.
            if (fishEyeItem.JobData.IsCloudBackup && !IsJobOfCurAccount(fishEyeItem.JobData))
            {
                UserName = fishEyeItem.JobData.CloudEmail;
                OnPropertyChanged("UserName");
                NavigateSubPage(SubPageID.SubPageLoginOnline);
                return;
            }

            // Only a missing timeline is loaded here; when it is already complete the timeline
            // handler continues straight to the password check and the data load.
            var newOrderItemFlags = _contentInfo.GetOrderItemFlags(fishEyeItem.Action);
            newOrderItemFlags &= (~_contentInfo.CompletedOrderFlags);
            if (newOrderItemFlags.HasFlag(OrderItemFlag.TimeLineItems))
            {
                _contentInfo.LastPipeOderID = StartLoadTimeLine(fishEyeItem.JobData.JobGuid, fishEyeItem.BackupGuidSelection);
            }
            else
            {
                OnTimeLineSelectionChanged();
            }
        }

        /// <summary>
        /// Check whether current signed account is this job's.
        /// </summary>
        /// <param name="jobData"></param>
        /// <returns></returns>
        private bool IsJobOfCurAccount(UIJobData jobData)
        {
            // Returns false unless an account is signed in; the email comparison is an ordinal,
            // case-sensitive string.Equals.
            if (jobData == null || DataManager.MyCloudInstance.MyAccount == null
                || !DataManager.MyCloudInstance.MyAccount.IsSignedIn)
            {
                return false;
            }

            // Any exception here, such as a null Email, is reported through
            // App.RaiseExceptionIgnoredEvent and the method answers false.
            try
            {
                string activeUserId = DataManager.MyCloudInstance.MyAccount.Email;
                if (activeUserId.Equals(jobData.CloudEmail))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
            return false;
        }

        /// <summary>
        /// GUI: User click 'OK' button to continue after entering the password.
        /// </summary>
        private void OnLogin()
        {
            // Called by LoginCommand and by NextPageID while the password page is shown; a missing
            // fish eye item throws rather than returning.
            Debug.Assert(_dispatcherObject.Dispatcher.CheckAccess());

            var fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null)
            {
                throw new ArgumentNullException("Should not be null, must select a fish eye item.");
            }

            // A wrong password keeps the password page open after the warning; nothing is stored.
            if (!CheckPassword(Password))
            {
                string msg = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD);
                CustomMessageBox.Show(msg, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Storing the accepted password lets OnTimeLineSelectionChanged pass its check, and
            // lets OnOderItemCompleted_LoadBackupInformation set it on the loaded job data.
            fishEyeItem.UserPassword = Password;
            // Same continuation as in OnFishEyeItemSelectionChanged: load the timeline if it is
            // not complete, otherwise go on with the current timeline selection.
            var newOrderItemFlags = _contentInfo.GetOrderItemFlags(fishEyeItem.Action);
            newOrderItemFlags &= (~_contentInfo.CompletedOrderFlags);
            if (newOrderItemFlags.HasFlag(OrderItemFlag.TimeLineItems))
            {
                _contentInfo.LastPipeOderID = StartLoadTimeLine(fishEyeItem.JobData.JobGuid, fishEyeItem.BackupGuidSelection);
            }
            else
            {
                OnTimeLineSelectionChanged();
            }
        }

        /// <summary>
        /// GUI: User click 'OK' button to continue after entering the account name.
        /// </summary>
        private void OnVerifyCloudAccount()
        {
            // When an account is already signed in, the user must confirm signing out; any answer
            // other than yes leaves the current session untouched.
            if ((DataManager.MyCloudInstance.MyAccount != null)
                && (DataManager.MyCloudInstance.MyAccount.IsSignedIn))
            {
                //
                // switch cloud account, need to warning user that close the 
                // current opened restore job
                //
                bool? result = UtilityFunctions.ShowTaskDialog(string.Empty,
                    UtilityFunctions.LoadString("IDS_CLOUD_ARE_YOU_SURE_LOGOUT"),
                    UtilityFunctions.LoadString("IDS_YES"),
                    UtilityFunctions.LoadString("IDS_NO"), null);
                if (!result.GetValueOrDefault() || !result.HasValue)
                {
                    return;
                }
            }

            // The sign-out starts before OpenCloudCommand runs with UserName, which holds the
            // cloud email of the selected job.
            DataManager.MyCloudInstance.StartSignOut();
            DataManager.DataManagerInstance.MainCommandsManager.OpenCloudCommand.Execute(UserName);
        }

        private void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
        }

        /// <summary>
        /// Check the specified backup data exists or not.
        /// </summary>
        /// <param name="jobGuid"></param>
        /// <param name="backupGuid"></param>
        /// <returns></returns>
        private bool IsBackupDataExisted(string jobGuid, string backupGuid)
        {
            // Used by UpdateToFishEyeJobItem to avoid adding a browsed backup that is already
            // listed; backup guids are compared with ==, so case matters here, unlike in
            // ContentInfo.
            var backupCollection = QueryBackupData(jobGuid);
            if (backupCollection == null || backupCollection.Count() <= 0)
            {
                return false;
            }

            var existedData = backupCollection.Where<UIJobData>(backupData => backupData.IsBackupList && backupData.BackupGuid == backupGuid);
            if (existedData == null || existedData.Count() <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query BackupData that match the conditions.
        /// </summary>
        /// <param name="jobGuid"></param>
        /// <returns></returns>
        private IEnumerable<UIJobData> QueryBackupData(string jobGuid)
        {
            // Both sources are filtered to backup-list entries of the given job; each stays null
            // when its list is null, and the queries run only when enumerated.
            var bookmarkBackup = (DataManager.DataManagerInstance.BackUpList == null) ? null :
                DataManager.DataManagerInstance.BackUpList.Where<UIJobData>(backupData => backupData.IsBackupList && backupData.JobGuid == jobGuid);
            var browsedBackup = (DataManager.DataManagerInstance.BrowsedBackUpList == null) ? null :
                DataManager.DataManagerInstance.BrowsedBackUpList.Where<UIJobData>(backupData => backupData.IsBackupList && backupData.JobGuid == jobGuid);
            if (bookmarkBackup != null)
            {
                if (browsedBackup != null)
                {
                    // Union drops entries that UIJobData equality considers the same, so a backup
                    // present in both lists appears once.
                    var combinedBackup = bookmarkBackup.Union<UIJobData>(browsedBackup);
                    return combinedBackup;
                }
                return bookmarkBackup;
            }

            // Null when both lists are null; callers treat null as "no backups".
            return browsedBackup;
        }

        /// <summary>
        /// Check license and show advertisement.
        /// </summary>
        /// <param name="fishEyeItem"></param>
        /// <returns></returns>
        private bool CheckLicenseAndShowAdvertisement(TalriZa.Models.Restore.FishEyeJobItem fishEyeItem)
        {
            // Returns true only for cloud backups while the online-storage license limitation
            // applies; a local backup always yields false.
            if (fishEyeItem == null)
            {
                throw new ArgumentNullException("Should not be null, must select a fish eye item.");
            }

            bool result = false;
            if (fishEyeItem.JobData.IsCloudBackup)
            {
                result = UtilityFunctions.IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage);
            }
            return result;
        }

        /// <summary>
        /// Check whether the inputted password is correct.
        /// </summary>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        private bool CheckPassword(string strPassword)
        {
            // With no valid timeline selection there is nothing to check yet, so the password
            // passes; TimeLineItems must be set for the Count check.
            if (TimeLineSelectedIndex < 0 || TimeLineSelectedIndex >= TimeLineItems.Count)
            {
                return true;
            }

            UIJobData uiJobData = TimeLineItems[TimeLineSelectedIndex];
            if (uiJobData == null)
            {
                throw new ArgumentNullException("Should not be null, must select a time line item.");
            }

            // Unencrypted backups accept any input, including null; encrypted ones delegate to the
            // timeline item's own CheckPassword.
            if (!uiJobData.IsEncrypt)
            {
                return true;
            }
            return uiJobData.CheckPassword(strPassword);
        }

        /// <summary>
        /// Navigate to another INavigationStep.
        /// </summary>
        /// <param name="subPageID"></param>
        private void NavigateSubPage(SubPageID subPageID)
        {
            // Repeated requests for the current page return early, so the page and its bindings
            // are not recreated.
            if (_currentSubPageID == subPageID)
            {
                return;
            }

            if (_navigationService == null || _dispatcherObject == null)
            {
                throw new ArgumentNullException("Can't input null argument for class SelectSourceToRestoreViewModel constructor.");
            }

            // Calls from a worker thread re-enter synchronously on the UI thread, because the
            // pages are WPF elements.
            if (!_dispatcherObject.CheckAccess())
            {
                _dispatcherObject.Dispatcher.Invoke(new Action<SubPageID>(NavigateSubPage), subPageID);
                return;
            }

            // For SubPageNone fe stays null, and that null is what is passed to Navigate.
            FrameworkElement fe = null;
            switch (subPageID)
            {
                case SubPageID.SubPageInputPassword:
                    fe = new SubPageInputPassword();
                    fe.DataContext = this;
                    break;

                case SubPageID.SubPageLoginOnline:
                    fe = new SubPageLoginOnline();
                    fe.DataContext = this;
                    break;

                case SubPageID.SubPageContentExplorer:
                    // The content explorer receives this instance through its constructor instead
                    // of a DataContext assignment.
                    fe = new SubPageContentExplorer(this);
                    break;

                default:
                    break;
            }

            _navigationService.Navigate(fe);
            // The page id is recorded after navigation, then HasTimeLine and IsSearchEnabled are
            // refreshed because both depend on it.
            _currentSubPageID = subPageID;

            OnPropertyChanged("IsSearchEnabled");
            OnPropertyChanged("HasTimeLine");
        }

        /// <summary>
        /// Book an order.
        /// </summary>
        /// <param name="order"></param>
        /// <param name="cancelAllOrders"></param>
        private void BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            Debug.Assert(_dispatcherObject.Dispatcher.CheckAccess());

            // The factory is created and started on first use; Close stops and drops it, so the
            // next booking after Close builds a new one.
            if (_restoreOderFactory == null)
            {
                _restoreOderFactory = new OrderProcessingFactory(2, 1);
                _restoreOderFactory.StartOrderProcessing();
            }

            //
            // all operations that must be executed one by one we set a uniqueID to it.
            // we found the restore process that the orders exceed one, and should be processing one by one.
            // so we always cancel all the orders.
            // for the super long scenario, we don't mind cancel all the orders.
            //
            if (cancelAllOrders)
            {
                // Every call site here passes true, so each new order replaces whatever was still
                // queued or running.
                _restoreOderFactory.CancelAllOrders(null);
            }
            _restoreOderFactory.BookAnOrder(order);
        }

        /// <summary>
        /// The callback when property changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Keeps CompletedOrderFlags in step with the data: a flag is set when its data is
            // present and cleared when it is null. StartLoadTimeLine's TimeLineItems = null, for
            // example, clears the TimeLineItems bit before the reload.
            switch (e.PropertyName)
            {
                case "TimeLineItems":
                    if (TimeLineItems != null)
                    {
                        _contentInfo.CompletedOrderFlags |= OrderItemFlag.TimeLineItems;
                    }
                    else
                    {
                        _contentInfo.CompletedOrderFlags &= (~OrderItemFlag.TimeLineItems);
                    }
                    break;

                case "LoadedBackupData":
                    if (LoadedBackupData != null && LoadedBackupData.Data != null)
                    {
                        _contentInfo.CompletedOrderFlags |= OrderItemFlag.BackupInfomation;
                    }
                    else
                    {
                        _contentInfo.CompletedOrderFlags &= (~OrderItemFlag.BackupInfomation);
                    }
                    break;

                // Raised by ResetFileExplorer and LoadFileTreeFromJobData; a null FilesExplorer
                // leaves the FileTreeFromJobData bit unchanged.
                case "FilesExplorer":
                    if (FilesExplorer != null)
                    {
                        if (FilesExplorer.IsTreeViewItemExist)
                        {
                            _contentInfo.CompletedOrderFlags |= OrderItemFlag.FileTreeFromJobData;
                        }
                        else
                        {
                            _contentInfo.CompletedOrderFlags &= (~OrderItemFlag.FileTreeFromJobData);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Job status changed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnJobStatusChangedEvent(object sender, JobStatusChangedEventArgs e)
        {
            //
            // If the restore process is running, the job status shouldn't be handled.
            // For the backup/resync process, we download the jobs.patches to temp
            // folder, we need to exclude this kind of job status.
            //
            if (UIJobData.IsRestoreJob(e.JobType))
            {
                return;
            }

            var fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null || fishEyeItem.JobData == null)
            {
                return;
            }

            // The event carries the running job's name; ParseOwnerJobName maps it to the owning
            // job name that the selected item is compared against.
            var jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);
            if (fishEyeItem.JobData.Name != jobName)
            {
                return;
            }

            switch (e.ProgramStatus)
            {
                case JobStatusChangedEventArgs.ProgStatus.ProgStart:
                    break;
                case JobStatusChangedEventArgs.ProgStatus.ProgOver:
                    // For the online auto-backup item, the end of the job completes the pending
                    // synchronization result instead of reloading the timeline.
                    if (fishEyeItem.JobData.IsOnlineAutoBackup)
                    {
                        OnJobStatusChangedEvent_Synchronize(sender, e);
                        break;
                    }

                    // Rebuilds TimeLineItems directly, outside the order pipeline, for the
                    // registered job guid.
                    LoadTimeLine(_contentInfo.JobGuid);
                    if (TimeLineItems != null)
                    {
                        var existedItem = TimeLineItems.Where(Item => Item.BackupGuid == _contentInfo.BackupGuid);

                        // 
                        // If could not find the specified backup, we should update the index to last item.
                        // In the intelligent backup, one job updates its corresponding data,
                        // like the smart only updates a file data in the smart data folder.
                        //
                        if (existedItem == null || existedItem.Count() <= 0)
                        {
                            TimeLineSelectedIndex = TimeLineItems.Count - 1;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// FilesExplorer.LoadDataSource is an asynchronized method, we need to 
        /// find an event to notify the view when the search is completed.
        /// </summary>
        /// <param name="parms"></param>
        private void OnFilesExplorer_FileExplorerSearchFinished(object parms)
        {
            // Only a parameter whose text equals Boolean.TrueString counts as "items found"; null
            // or any other value gives the no-items prompt.
            bool hasSelectedItem = false;
            if (parms != null && Boolean.TrueString == parms.ToString())
            {
                hasSelectedItem = true;
            }

            string msg = UtilityFunctions.LoadString("IDS_SEARCHING_DONE");
            if (hasSelectedItem)
            {
                SearchWordPrompt = msg + " " + UtilityFunctions.LoadString("IDS_SEARCHING_SELECTITEMS");
            }
            else
            {
                SearchWordPrompt = msg + " " + UtilityFunctions.LoadString("IDS_SEARCHING_NOITEMS");
            }
        }

        /// <summary>
        /// FilesExplorer control checked item changed event handler.
        /// </summary>
        private void OnFileExplorerCheckedItemChanged()
        {
            // Checking or unchecking files can change whether SaveData would find checked paths,
            // so CanLeave is re-evaluated.
            OnPropertyChanged("CanLeave");
        }

        /// <summary>
        /// Check whether the step can be left, and return the prompt when not.
        /// </summary>
        /// <param name="msgDesc"></param>
        /// <returns></returns>
        private ResultCode CanLeaveTo(out string msgDesc)
        {
            // Only ReviewFileBackup can yield OK; any other action returns Failed with a null
            // message, which LeaveTo then reports without a dialog.
            msgDesc = null;
            FishEyeJobItem fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null)
            {
                return ResultCode.InvalidParams;
            }

            ResultCode result = ResultCode.Failed;
            switch (fishEyeItem.Action)
            {
                case FishEyeAction.ReviewFileBackup:
                    // A load still in progress counts as no backup selected, even when an older
                    // LoadedBackupData is still set.
                    if (LoadedBackupData == null || LoadedBackupData.Data == null || IsLoading)
                    {
                        msgDesc = UtilityFunctions.LoadString("IDS_NO_BACKUP_SELECTED_TO_RESTORE");
                    }
                    else if (FilesExplorer == null || FilesExplorer.IsNothingSelected)
                    {
                        msgDesc = UtilityFunctions.LoadString("IDS_SELECT_FILES_FOLDERS_TO_RESTORE");
                    }
                    else
                    {
                        result = ResultCode.OK;
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        #endregion System called code area

        #region Implement ISubPageContentExplorerViewModel

        public TalriZa.Home.UIJobData LoadedBackupData
        {
            get
            {
                return _loadedBackupData;
            }
            // Setting the value also refreshes CanLeave; a replaced value is not disposed here,
            // which is why Close disposes it before clearing.
            private set
            {
                _loadedBackupData = value;
                OnPropertyChanged("LoadedBackupData");
                OnPropertyChanged("CanLeave");
            }
        }

        public ZennoRo.IUserControlFilesExplorer FilesExplorer
        {
            private get
            {
                return _filesExplorer;
            }
            // Moves the checked-item handler from the old control to the new one, so only the
            // attached control drives CanLeave.
            set
            {
                if (_filesExplorer != null)
                {
                    _filesExplorer.FileExplorerCheckedItemChanged -= OnFileExplorerCheckedItemChanged;
                }

                _filesExplorer = value;

                if (_filesExplorer != null)
                {
                    _filesExplorer.FileExplorerCheckedItemChanged += OnFileExplorerCheckedItemChanged;
                }
            }
        }

        /// <summary>
        /// Same value as HasFilesExplorerTree; both are raised together whenever the tree state
        /// changes.
        /// </summary>
        public bool IsAvailableBackup
        {
            get
            {
                return HasFilesExplorerTree;
            }
        }

        /// <summary>
        /// True only when the tree data is not flagged empty, the control has tree items and the
        /// selected action is ReviewFileBackup.
        /// </summary>
        public bool HasFilesExplorerTree
        {
            get
            {
                if (_isFilesExplorerDataNull)
                {
                    return false;
                }

                if (FilesExplorer == null || !FilesExplorer.IsTreeViewItemExist)
                {
                    return false;
                }

                FishEyeJobItem fishEyeItem = FishEyeSelectedItem;
                if ((fishEyeItem != null) && (fishEyeItem.Action == FishEyeAction.ReviewFileBackup))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A new DelegateCommand is built on each read; the commands hold no state of their own.
        /// </summary>
        public ICommand StartSearchingCommand
        {
            get
            {
                return new DelegateCommand(OnStartSearching);
            }
        }

        public ICommand StopSearchingCommand
        {
            get
            {
                return new DelegateCommand(OnStopSearching);
            }
        }

        private void OnStartSearching()
        {
            // Wildcards are stripped before searching: "*.doc?" becomes ".doc", and "*" alone
            // becomes empty, which clears the prompt. SearchWord must not be null here.
            string searchCondition = SearchWord.Replace("*", "");
            searchCondition = searchCondition.Replace("?", "");
            if (!string.IsNullOrEmpty(searchCondition))
            {
                SearchWordPrompt = UtilityFunctions.LoadString("IDS_SEARCHING");
            }
            else
            {
                SearchWordPrompt = string.Empty;
            }
            // The finished handler is attached before StartSearch so the completion prompt is set
            // when the search ends.
            FilesExplorer.FileExplorerSearchFinished += OnFilesExplorer_FileExplorerSearchFinished;
            FilesExplorer.StartSearch(searchCondition);
        }

        private void FilesExplorer_FilesExplorerSelectedPathChanged(string SelectedPath)
        {
            SearchWord = String.Empty;
        }

        /// <summary>
        /// Clears the prompt, detaches the finished handler and runs StartSearch with an empty
        /// condition before clearing SearchWord; SaveData calls this whenever a search word is
        /// still set.
        /// </summary>
        private void OnStopSearching()
        {
            SearchWordPrompt = String.Empty;
            FilesExplorer.FileExplorerSearchFinished -= OnFilesExplorer_FileExplorerSearchFinished;
            FilesExplorer.StartSearch(String.Empty);
            SearchWord = String.Empty;
        }

        #endregion Implement ISubPageContentExplorerViewModel

        #region Implement ISubPageInputPasswordViewModel

        /// <summary>
        /// Command of the password page; executing it runs OnLogin.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new DelegateCommand(OnLogin, CanExcute);
            }
        }

        /// <summary>
        /// Bound to the password page's input and checked by OnLogin against the selected timeline
        /// item.
        /// </summary>
        public string Password { get; set; }

        public string PasswordHint { get; private set; }

        #endregion Implement ISubPageInputPasswordViewModel

        #region Implement ISubPageLoginOnlineViewModel

        /// <summary>
        /// Filled with the job's cloud email before the login page opens; used by
        /// OnVerifyCloudAccount and by the online browse order.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Written by LoginOnline with the id resolved from UserName and sent to the online
        /// service.
        /// </summary>
        public string SubScriptionId { get; set; }

        public string OnlinePassword { get; set; }

        public ICommand VerifyAccountCommand
        {
            get
            {
                return new DelegateCommand(OnVerifyCloudAccount);
            }
        }

        #endregion Implement ISubPageLoginOnlineViewModel

        #region Step INavigationStep

        /// <summary>
        /// Interface INavigationStepController implementation.
        /// To check whether the current navigation step can continue.
        /// </summary>
        /// <param name="stepMyself"></param>
        /// <returns></returns>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            // Never blocks entering this step.
            ResultCode result = ResultCode.OK;

            return result;
        }

        /// <summary>
        /// Interface INavigationStepController implementation.
        /// To load the data that needs to be loaded.
        /// </summary>
        /// <param name="stepMyself"></param>
        /// <param name="navigationStepFrom"></param>
        /// <returns></returns>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            // The page view is tracked on every entry, first or not.
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.Restore);

            if (isFirst)
            {
                // The job list is filled once; later entries reuse DataManager's list.
                if (!DataManager.DataManagerInstance.BackupJobListInitialized)
                {
                    DataManager.DataManagerInstance.FillBackUpJobList(NBHistoryListType.eNBListJob);
                }

                //
                // Initialize the fish eye items.
                //
                List<FishEyeJobItem> fishEyeSource = new List<FishEyeJobItem>();
                foreach (UIJobData uiJobData in DataManager.DataManagerInstance.BackUpJobList)
                {
                    // Only file-backup jobs become fish eye items; other backup types never appear
                    // in this step.
                    if (UIJobData.IsFileBackupType(uiJobData.BackupType))
                    {
                        fishEyeSource.Add(new FishEyeJobItem(uiJobData));
                    }
                }

                // Order by backup created time descending
                FishEyeItems = new ObservableCollection<FishEyeJobItem>(fishEyeSource.OrderByDescending<FishEyeJobItem, DateTime>(
                    delegate(FishEyeJobItem Item)
                {
                    // Sort key: LastExecuted when it is a usable date, else JobCreateDate, so a
                    // job that never ran is ordered by its creation time among the others.
                    return (UtilityFunctions.IsAvailableDateTime(Item.JobData.LastExecuted) ? Item.JobData.LastExecuted : Item.JobData.JobCreateDate);
                }));

                // UserData may carry a job guid, to preselect that job, or a backup file path, to
                // open it directly.
                string jobGuidOrFilePath = stepMyself.UserData as string;
                int selectedIndex = -1;
                if (!string.IsNullOrEmpty(jobGuidOrFilePath))
                {
                    if (UtilityFunctions.IsGuid(jobGuidOrFilePath))
                    {
                        var itemSelected = FishEyeItems.Where(item => (item.JobData != null) && (item.JobData.JobGuid == jobGuidOrFilePath));
                        if (itemSelected != null && itemSelected.Count() > 0)
                        {
                            selectedIndex = FishEyeItems.IndexOf(itemSelected.ElementAt(0));
                        }
                    }
                    else if (CanBrowseLocal(jobGuidOrFilePath))
                    {
                        // A file path is loaded silently; UpdateToFishEyeJobItem selects the new
                        // item and queues the selection handler, so this path returns before the
                        // BeginInvoke below.
                        StartBrowseLocal(jobGuidOrFilePath, true);
                        return ResultCode.OK;
                    }
                }
                // Falls back to the first, newest item, or to -1 when the list is empty; an
                // unmatched guid also falls back to 0.
                FishEyeSelectedIndex = (selectedIndex == -1) ? ((FishEyeItems.Count > 0) ? 0 : -1) : selectedIndex;
            }
            else
            {
                // Revisiting the step keeps all loaded state and only refreshes the bindings that
                // depend on it.
                OnPropertyChanged("IsSearchEnabled");
                OnPropertyChanged("HasTimeLine");
                OnPropertyChanged("IsLoading");
            }

            // Queued rather than called, so the selection handler runs on the UI thread after
            // LoadData has returned.
            _dispatcherObject.Dispatcher.BeginInvoke(new Action(OnFishEyeItemSelectionChanged), null);

            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            // UserData must be the wizard host here; any other object throws.
            IWizardHost wizard = stepMyself.UserData as IWizardHost;
            if (wizard == null)
            {
                throw new ArgumentNullException("Please pass the correct IWizardHost.");
            }

            FishEyeJobItem fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null)
            {
                return ResultCode.InvalidParams;
            }

            // The loaded backup data wins; the wizard's existing Data is the fallback, and with
            // neither the step reports InvalidParams.
            IJobData backup = (LoadedBackupData != null) ? LoadedBackupData.Data : null;
            if (backup == null)
            {
                backup = wizard.Data;
            }

            if (backup == null)
            {
                return ResultCode.InvalidParams;
            }

            ResultCode result = ResultCode.Failed;
            if (FilesExplorer != null)
            {
                // OK requires at least one checked path; the paths go to the job data as tree
                // flags through an INBCollection, which is released right after SetCollection.
                System.Collections.ObjectModel.Collection<string> checkedPaths = FilesExplorer.GetCheckedPaths();
                if (checkedPaths != null && checkedPaths.Count > 0)
                {
                    INBCollection collection = NBCollectionWrapper.ConvertAll(checkedPaths, null);
                    if (collection != null)
                    {
                        backup.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TREEFLAGS, collection);
                        result = ResultCode.OK;
                        UtilityFunctions.DisposeCOMObject(collection);
                        collection = null;
                    }
                }
            }

            //
            // If the search condition is not empty, we'll stop searching first, 
            // before the restore to another place and restore process executing.
            //
            if (!string.IsNullOrEmpty(SearchWord))
            {
                OnStopSearching();
            }

            // The wizard receives the loaded data and the Restore_File type only when the checked
            // paths were stored.
            if (result == ResultCode.OK)
            {
                if (LoadedBackupData != null && LoadedBackupData.Data != null)
                {
                    wizard.Data = LoadedBackupData.Data;
                }
                wizard.WizardType = WizardType.Restore_File;
            }

            return result;
        }

        /// <summary>
        /// Interface INavigationStepController implementation.
        /// To perform the post process when user click the Next button.
        /// </summary>
        /// <param name="stepMyself"></param>
        /// <param name="navigationStepTo"></param>
        /// <returns></returns>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            string msg;
            // A message from CanLeaveTo forces Failed and is shown to the user; Failed without a
            // message, from an action other than ReviewFileBackup, blocks leaving without a
            // dialog.
            ResultCode result = CanLeaveTo(out msg);

            if (!string.IsNullOrEmpty(msg))
            {
                result = ResultCode.Failed;
                string ok = UtilityFunctions.LoadString("IDS_OK");
                UtilityFunctions.ShowTaskDialog(App.AppTitle, msg, ok, null, null);
            }
            return result;
        }

        /// <summary>
        /// Interface INavigationStepController implementation.
        /// To free resources.
        /// </summary>
        /// <param name="stepMyself"></param>
        /// <returns></returns>
        public ResultCode Close(INavigationStep stepMyself)
        {
            // Pending orders are cancelled and the factory is stopped, disposed when it supports
            // it, and dropped, so nothing keeps running after the step closes.
            ZennoRo.TaskOrder.Instance.StopAll();
            if (_restoreOderFactory != null)
            {
                _restoreOderFactory.CancelAllOrders(null);
                _restoreOderFactory.StopOrderProcessing();

                var disposable = _restoreOderFactory as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                _restoreOderFactory = null;
            }

            // LoadedBackupData = null doesn't call the property's Dispose method, so we set implicitly.
            if (LoadedBackupData != null)
            {
                LoadedBackupData.Dispose();
                LoadedBackupData = null;
            }

            // Forgets the registered job, backup, action and completed flags; with index -1
            // FishEyeSelectedItem returns null, so a next visit starts from scratch.
            _contentInfo.UnRegister();
            FishEyeSelectedIndex = -1;

            return ResultCode.OK;
        }

        #endregion Step INavigationStep

        #region Implement ISubPageFishEye

        /// <summary>
        /// Built in LoadData; UpdateToFishEyeJobItem and OnBrowseOnline add items to it later.
        /// </summary>
        public ObservableCollection<FishEyeJobItem> FishEyeItems { get; private set; }

        public int FishEyeSelectedIndex
        {
            get
            {
                return _fishEyeSelectedIndex;
            }
            // No range check here; FishEyeSelectedItem maps any out-of-range index to null.
            // Setting the index does not run the selection handler.
            set
            {
                _fishEyeSelectedIndex = value;
                OnPropertyChanged("FishEyeSelectedIndex");
            }
        }

        /// <summary>
        /// Return selected FishEyeJobItem
        /// </summary>
        public FishEyeJobItem FishEyeSelectedItem
        {
            // Null when the list is missing or the index is outside 0..Count-1, including the -1
            // used for no selection.
            get
            {
                if (FishEyeItems == null)
                {
                    return null;
                }

                if (FishEyeSelectedIndex < 0 || FishEyeSelectedIndex >= FishEyeItems.Count)
                {
                    return null;
                }
                return FishEyeItems[FishEyeSelectedIndex];
            }
        }

        /// <summary>
        /// Both fish eye commands run the same handler, so a changed option and a changed selection
        /// are processed alike.
        /// </summary>
        public ICommand FishEyeItemOptionChangedCommand
        {
            get
            {
                return new DelegateCommand(OnFishEyeItemSelectionChanged);
            }
        }

        public ICommand FishEyeItemSelectionChangedCommand
        {
            get
            {
                return new DelegateCommand(OnFishEyeItemSelectionChanged);
            }
        }

        #endregion Implement ISubPageFishEye

        #region Implement ISubPageTimeLine

        /// <summary>
        /// Runs OnTimeLineSelectionChanged when the user picks another backup in the timeline.
        /// </summary>
        public ICommand TimeLineSelectionChangedCommand
        {
            get
            {
                return new DelegateCommand(OnTimeLineSelectionChanged, CanExcute);
            }
        }

        public ObservableCollection<UIJobData> TimeLineItems
        {
            get
            {
                return _timeLineItems;
            }
            // HasTimeLine is raised before TimeLineItems; the TimeLineItems notification is what
            // updates the completed flags.
            private set
            {
                _timeLineItems = value;
                OnPropertyChanged("HasTimeLine");
                OnPropertyChanged("TimeLineItems");
            }
        }

        public int TimeLineSelectedIndex
        {
            get
            {
                return _timeLineSelectedIndex;
            }
            // Only stores and notifies; the timeline handler runs through
            // TimeLineSelectionChangedCommand or the order completion.
            set
            {
                _timeLineSelectedIndex = value;
                OnPropertyChanged("TimeLineSelectedIndex");
            }
        }

        #endregion Implement ISubPageTimeLine

        #region Implement ISubPageCommon

        public string HintWhenLoading
        {
            get
            {
                return _hintWhenLoading;
            }
            private set
            {
                _hintWhenLoading = value;
                OnPropertyChanged("HintWhenLoading");
            }
        }

        /// <summary>
        /// True while either a timeline or backup data load is running; it disables searching and
        /// blocks leaving.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return (IsLoadingBackupData || IsLoadingTimeLine);
            }
        }

        public bool IsLoadingTimeLine
        {
            get
            {
                return _isLoadingTimeLine;
            }
            // Each loading setter also raises IsLoading and IsSearchEnabled, because both derive
            // from it.
            private set
            {
                _isLoadingTimeLine = value;
                OnPropertyChanged("IsLoadingTimeLine");
                OnPropertyChanged("IsLoading");
                OnPropertyChanged("IsSearchEnabled");
            }
        }

        public bool IsVerifyingPassword
        {
            get
            {
                return _isVerifyingPassword;
            }
            private set
            {
                _isVerifyingPassword = value;
                OnPropertyChanged("IsVerifyingPassword");
            }
        }

        public bool IsLoadingBackupData
        {
            get
            {
                return _isLoadingBackupData;
            }
            private set
            {
                _isLoadingBackupData = value;
                OnPropertyChanged("IsLoadingBackupData");
                OnPropertyChanged("IsLoading");
                OnPropertyChanged("IsSearchEnabled");
            }
        }

        public bool HasTimeLine
        {
            get
            {
                // The timeline shows only on the explorer page and only with more than one backup;
                // a job with a single backup gives false.
                return (_currentSubPageID == SubPageID.SubPageContentExplorer)
                   && (TimeLineItems != null && TimeLineItems.Count > 1);
            }
        }

        public bool IsSearchEnabled
        {
            get
            {
                // Searching needs the explorer page, no running load and the ReviewFileBackup
                // action.
                if (IsLoading || _currentSubPageID != SubPageID.SubPageContentExplorer)
                {
                    return false;
                }

                FishEyeJobItem fishEyeItem = FishEyeSelectedItem;
                if (fishEyeItem != null && fishEyeItem.Action == FishEyeAction.ReviewFileBackup)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The content filter is bound to search box's text
        /// </summary>
        public string SearchWord
        {
            get
            {
                return _searchWord;
            }
            set
            {
                _searchWord = value;
                OnPropertyChanged("SearchWord");
            }
        }

        public string SearchWordPrompt
        {
            get
            {
                return _searchWordPrompt;
            }
            set
            {
                // Raises the change only when the text differs, so setting the same prompt again
                // is silent.
                if (_searchWordPrompt != value)
                {
                    _searchWordPrompt = value;
                    OnPropertyChanged("SearchWordPrompt");
                }
            }
        }

        /// <summary>
        /// a. If the current step is password prompt, we perform the specified action and navigate to the content;
        /// b. If the current step is account prompt, we perform the specified action and navigate to the content;
        /// c. If the current step is tree browsing, we navigate to the next step;
        /// </summary>
        public WizardPage NextPageID
        {
            // Reading this property has side effects: on the password page it runs OnLogin, on the
            // login page OnVerifyCloudAccount, and both return WizardPageNone so the wizard stays
            // on this step.
            get
            {
                WizardPage nextWizardPage = WizardPage.WizardPageNone;
                switch (_currentSubPageID)
                {
                    case SubPageID.SubPageInputPassword:
                        OnLogin();
                        break;

                    case SubPageID.SubPageLoginOnline:
                        OnVerifyCloudAccount();
                        break;

                    default:
                        FishEyeJobItem fishEyeItem = FishEyeSelectedItem;
                        if (fishEyeItem != null)
                        {
                            // On any other page, a selected item is enough to name the target
                            // selection page as next; CanLeave and LeaveTo decide whether leaving
                            // is allowed.
                            nextWizardPage = WizardPage.Restore_FileTargetSelection;
                        }
                        break;
                }
                return nextWizardPage;
            }
        }

        public bool CanLeave
        {
            get
            {
                string promption;
                // The prompt text is discarded; only whether CanLeaveTo returned OK matters to the
                // binding.
                ResultCode result = CanLeaveTo(out promption);
                return (result == ResultCode.OK);
            }
        }

        #endregion Implement ISubPageCommon

        #region Private methods and members

        /// <summary>
        /// Holds the job, backup and action whose data is loaded, the loading steps already
        /// completed for them, and the ID of the last booked order.
        /// </summary>
        internal class ContentInfo
        {
            public uint LastPipeOderID { get; set; }
            public string JobGuid { get; private set; }
            public string BackupGuid { get; private set; }
            public OrderItemFlag CompletedOrderFlags { get; set; }
            public FishEyeAction Action { get; private set; }

            /// <summary>
            /// Case-insensitive; a null or empty guid on either side never matches, so an
            /// unregistered state is never the same job.
            /// </summary>
            public bool IsSameJob(string requestJobGuid)
            {
                return (!string.IsNullOrEmpty(JobGuid) && !string.IsNullOrEmpty(requestJobGuid))
                    && (String.Compare(JobGuid, requestJobGuid, true) == 0);
            }

            /// <summary>
            /// Same rule as IsSameJob, applied to the backup guid.
            /// </summary>
            public bool IsSameBackup(string backupGuid)
            {
                return (!string.IsNullOrEmpty(BackupGuid) && !string.IsNullOrEmpty(backupGuid))
                    && (String.Compare(BackupGuid, backupGuid, true) == 0);
            }

            /// <summary>
            /// Compares the order's ID with the ID stored when the order was booked, so only the
            /// newest order's completion acts.
            /// </summary>
            public bool IsLastPipeOrder(IPipelineOrder order)
            {
                return (order != null && order.ID == LastPipeOderID);
            }

            public void UnRegister()
            {
                CompletedOrderFlags = OrderItemFlag.None;
                JobGuid = null;
                BackupGuid = null;
                Action = FishEyeAction.None;
            }

            /// <summary>
            /// New job: flags cleared, backup guid reset to null. Same job, new backup: only
            /// TimeLineItems survives, so 21 becomes 1. Same job, backup and action: nothing
            /// changes and false is returned. Same job and backup with another action: 21 becomes
            /// 17, so the file tree is rebuilt.
            /// </summary>
            public bool Register(string jobGuid, string backupGuid, FishEyeAction action)
            {
                bool result = true;
                if (!IsSameJob(jobGuid))
                {
                    CompletedOrderFlags = OrderItemFlag.None;
                    JobGuid = jobGuid;
                    BackupGuid = null;
                }
                else if (!IsSameBackup(backupGuid))
                {
                    CompletedOrderFlags &= OrderItemFlag.TimeLineItems;
                    BackupGuid = backupGuid;
                }
                else if (Action == action)
                {
                    result = false;
                }
                else
                {
                    CompletedOrderFlags &= (OrderItemFlag.TimeLineItems | OrderItemFlag.BackupInfomation);
                }
                // The action is stored in every case, including the unchanged one.
                Action = action;
                return result;
            }

            /// <summary>
            /// Every action needs TimeLineItems | BackupInfomation = 17; ReviewFileBackup also
            /// needs the file tree, giving 21.
            /// </summary>
            public OrderItemFlag GetOrderItemFlags(FishEyeAction requestAction)
            {
                OrderItemFlag orderItemFlag = OrderItemFlag.TimeLineItems | OrderItemFlag.BackupInfomation;
                switch (requestAction)
                {
                    case FishEyeAction.ReviewFileBackup:
                        orderItemFlag |= OrderItemFlag.FileTreeFromJobData;
                        break;
                    default:
                        break;
                }
                return orderItemFlag;
            }
        }

        /// <summary>
        /// Values are separate bits so they combine with | and are tested with HasFlag.
        /// </summary>
        internal enum OrderItemFlag
        {
            None = 0,
            TimeLineItems = 1,
            FileTreeFromJobData = 4,
            BackupInfomation = 16
        }

        internal enum SubPageID
        {
            SubPageNone = 0,
            SubPageInputPassword,
            SubPageLoginOnline,
            SubPageContentExplorer
        }

        private readonly ContentInfo _contentInfo = new ContentInfo();
        /// <summary>
        /// Every data source created for a tree load is kept here until ResetFileExplorer disposes
        /// it.
        /// </summary>
        private List<IFileExplorerDataSource> _fileExplorerDataFactories = new List<IFileExplorerDataSource>();

        private readonly DispatcherObject _dispatcherObject;
        private readonly NavigationService _navigationService;
        private readonly IOnlineService _onlineService;
        /// <summary>
        /// Starts as SubPageNone, so the first NavigateSubPage to any other page always navigates.
        /// </summary>
        private SubPageID _currentSubPageID = SubPageID.SubPageNone;

        private IOrderProcessingFactory _restoreOderFactory;
        /// <summary>
        /// Set by Synchronize with IsCompleted false; OnJobStatusChangedEvent_Synchronize marks it
        /// complete when the auto-backup job reports the end of its run.
        /// </summary>
        private TalriZaResult _asyncResult_Synchronize;
        /// <summary>
        /// True when the timeline is empty or the tree source gave no data; cleared when a data
        /// source is loaded into the explorer.
        /// </summary>
        private bool _isFilesExplorerDataNull;

        private TalriZa.Home.UIJobData _loadedBackupData;

        private IUserControlFilesExplorer _filesExplorer;
        private ObservableCollection<UIJobData> _timeLineItems;

        private string _hintWhenLoading;

        /// <summary>
        /// -1 means nothing selected; both indexes start that way.
        /// </summary>
        private int _fishEyeSelectedIndex = -1;
        private int _timeLineSelectedIndex = -1;

        private bool _isLoadingTimeLine;
        private bool _isVerifyingPassword;
        private bool _isLoadingBackupData;

        private string _searchWord;
        private string _searchWordPrompt;

        /// <summary>
        /// Start to load the available backups.
        /// </summary>
        /// <param name="jobGuid"></param>
        /// <param name="backupGuid"></param>
        private uint StartLoadTimeLine(string jobGuid, string backupGuid)
        {
            // Clearing the items also clears the TimeLineItems flag through the property handler,
            // so a half-finished load never counts as complete.
            TimeLineItems = null;
            IsLoadingTimeLine = true;
            HintWhenLoading = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_ENUMERATE_AVAILABLE_BACKUPS);

            // Items are added in the order LoadTimeLine then SelectTimeLineItem; the backup guid
            // is the one to reselect once the list exists.
            var orderTimeLine = new PipelineOrder("LoadTimeLine", jobGuid);
            orderTimeLine.OrderItems = new Collection<IOrderItem>();
            orderTimeLine.OrderItems.Add(new OrderItem(new Func<string, TalriZaResult>(LoadTimeLine), jobGuid));
            orderTimeLine.OrderItems.Add(new OrderItem(new Func<string, TalriZaResult>(SelectTimeLineItem), backupGuid));
            orderTimeLine.Completed += OnOrderCompleted_LoadTimeLine;
            BookAnOrder(orderTimeLine, true);

            // Callers store this ID in LastPipeOderID to recognise the latest order.
            return orderTimeLine.ID;
        }

        /// <summary>
        /// Load available times and back up for a given jobGuid which stands for a job.
        /// One job may have more than one backup, as one backup may be amend by the later one.
        /// </summary>
        /// <param name="jobGuid"></param>
        /// <returns></returns>
        private TalriZaResult LoadTimeLine(string jobGuid)
        {
            // An empty guid loads nothing; a null result is taken as success by the completion
            // handlers here.
            if (string.IsNullOrEmpty(jobGuid))
            {
                return null;
            }

            var backupCollection = QueryBackupData(jobGuid);
            if (backupCollection != null)
            {
                // Ascending by BackupDateTime, so index 0 is the oldest backup and the last index
                // the newest.
                TimeLineItems = new ObservableCollection<UIJobData>(backupCollection.OrderBy<UIJobData, DateTime>(
                    delegate(UIJobData backupData)
                    {
                        return backupData.BackupDateTime;
                    }));
            }

            return null;
        }

        /// <summary>
        /// Select a specified backupGuid in the timeline item list.
        /// </summary>
        /// <param name="backupGuid"></param>
        /// <returns></returns>
        private TalriZaResult SelectTimeLineItem(string backupGuid)
        {
            // Picks the backup with the given guid, else the newest: for items [b1, b2, b3], "b2"
            // gives 1, while an empty or unknown guid gives 2. Guids are compared with ==, so case
            // matters.
            int targetIndex = -1;
            if (TimeLineItems == null)
            {
                return null;
            }

            var backupCollection = string.IsNullOrEmpty(backupGuid) ? null : TimeLineItems.Where(backupData => backupData.BackupGuid == backupGuid);
            if (backupCollection != null && backupCollection.Count() > 0)
            {
                targetIndex = TimeLineItems.IndexOf(backupCollection.ElementAt(0));
            }
            else
            {
                targetIndex = TimeLineItems.Count - 1;
            }
            TimeLineSelectedIndex = targetIndex;

            return null;
        }

        /// <summary>
        /// Notify view that the load available backups order is completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOrderCompleted_LoadTimeLine(object sender, OderCompletedEventArgs e)
        {
            // The loading flag is cleared here, then the timeline handler is queued on the UI
            // thread to continue with the password check and data load.
            IsLoadingTimeLine = false;
            _dispatcherObject.Dispatcher.BeginInvoke(new Action(OnTimeLineSelectionChanged), null);
        }

        /// <summary>
        /// Start to load data files from the job's data.
        /// </summary>
        /// <param name="currentTimeLineItem"></param>
        private uint StartLoadBackupData(UIJobData currentTimeLineItem, OrderItemFlag newOrderItemFlags)
        {
            // A null timeline item throws before any state changes.
            if (currentTimeLineItem == null)
            {
                throw new ArgumentNullException("Should not be null, must select a time line item.");
            }

            IsLoadingBackupData = true;
            HintWhenLoading = UtilityFunctions.LoadString("IDS_LOADING_BACKUP_INPROGRESS");
            // The explorer page is shown at once so the loading hint appears while the data loads.
            NavigateSubPage(SubPageID.SubPageContentExplorer);

            // A fresh UIJobData with only the file path receives the loaded data, so the timeline
            // item's own data stays untouched.
            UIJobData uiJobData = new UIJobData(null, false);
            uiJobData.JobFilePath = currentTimeLineItem.JobFilePath;

            string amendingPath = null;
            // An amending path is taken only when the item's patch reports ISVALID true; otherwise
            // the load uses none.
            if (currentTimeLineItem.Data != null)
            {
                var isValid = (bool)currentTimeLineItem.Data.GetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ISVALID);
                amendingPath = isValid ? (string)currentTimeLineItem.Data.GetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH) : null;
            }

            var orderLoadBackupData = new PipelineOrder("LoadBackupData", uiJobData.JobFilePath);
            orderLoadBackupData.OrderItems = new Collection<IOrderItem>();
            // With flags 20 (BackupInfomation and FileTreeFromJobData) the order runs
            // ResetFileExplorer, Reset, LoadBackupInformation and LoadFileTreeFromJobData; with 16
            // alone only Reset and LoadBackupInformation run.
            if (newOrderItemFlags.HasFlag(OrderItemFlag.FileTreeFromJobData))
            {
                orderLoadBackupData.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(ResetFileExplorer)));
            }
            orderLoadBackupData.OrderItems.Add(new OrderItem(new Func<OrderItemFlag, TalriZaResult>(Reset), newOrderItemFlags));

            OrderItem orderItem = new OrderItem(new Func<UIJobData, string, string, bool, TalriZaResult>(LoadBackupInformation),
                uiJobData, uiJobData.JobFilePath, amendingPath, true);
            // DataContext carries the UIJobData so the completion and abort handlers can reach the
            // job data being loaded.
            orderItem.DataContext = uiJobData;
            orderItem.Completed += OnOderItemCompleted_LoadBackupInformation;
            orderItem.Abort += OnOrderItemAbort_LoadBackupInformation;
            orderLoadBackupData.OrderItems.Add(orderItem);

            if (newOrderItemFlags.HasFlag(OrderItemFlag.FileTreeFromJobData))
            {
                orderItem = new OrderItem(new Func<UIJobData, TalriZaResult>(LoadFileTreeFromJobData), uiJobData);
                orderItem.Abort += OnOrderItemAbort_InitDefaultDataSource;
                orderLoadBackupData.OrderItems.Add(orderItem);
            }
            orderLoadBackupData.Completed += OnOrderCompleted_LoadBackupData;
            BookAnOrder(orderLoadBackupData, true);

            return orderLoadBackupData.ID;
        }

        private TalriZaResult ResetFileExplorer()
        {
            // Calls from a worker thread re-enter synchronously on the UI thread and return that
            // call's result.
            if (_dispatcherObject != null && !_dispatcherObject.CheckAccess())
            {
                return (TalriZaResult)_dispatcherObject.Dispatcher.Invoke(new Func<TalriZaResult>(ResetFileExplorer));
            }

            if (FilesExplorer != null)
            {
                // Clears the search word and the tree, then raises FilesExplorer so the flag
                // handler re-reads IsTreeViewItemExist.
                SearchWord = String.Empty;
                FilesExplorer.ClearFileExplorer();
                OnPropertyChanged("FilesExplorer");
            }

            // If the older source of FileExplorerData is processing its LoadDataSource,
            // its OnInitDataSourceFinished will be called when the file explorer has 
            // cleared all tree nodes. Thus the old data source will not replace the new one.
            for (int index = _fileExplorerDataFactories.Count - 1; index >= 0; index--)
            {
                var dataSource = _fileExplorerDataFactories[index];
                if (dataSource != null)
                {
                    dataSource.Dispose();
                }
                _fileExplorerDataFactories.RemoveAt(index);
            }
            return null;
        }

        private TalriZaResult Reset(OrderItemFlag newOrderItemFlags)
        {
            // LoadedBackupData is cleared only when backup information is about to be reloaded;
            // the null also clears the BackupInfomation flag through the property handler.
            if (newOrderItemFlags.HasFlag(OrderItemFlag.BackupInfomation))
            {
                if (LoadedBackupData != null)
                {
                    LoadedBackupData = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Load all the backup information from the patches that processing by NBKernel.
        /// </summary>
        /// <param name="uiJobData"></param>
        private TalriZaResult LoadBackupInformation(UIJobData uiJobData, string filePath, string amendingPath, bool readTree)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("You have to create the IJobData.");
            }

            // Every call starts from a new JobData; patch properties for an amending path are set
            // before Load so the load can use them.
            uiJobData.Data = new JobData();
            if (!string.IsNullOrEmpty(amendingPath))
            {
                uiJobData.Data.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ISVALID, true);
                uiJobData.Data.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH, amendingPath);
            }
            
            // Config and schedule are always read; tree info only when readTree is true, which
            // StartLoadBackupData passes and StartBrowseLocal does not.
            READ_DATA_TYPES readType = READ_DATA_TYPES.RD_READ_CONFIG_BACKUP_SCHEDULE | (readTree ? READ_DATA_TYPES.RD_READ_TREEINFO : 0);
            NB_ERROR_CODE errorCode = uiJobData.Data.Load(readType, filePath, false, readTree);
            // A version mismatch becomes VersionDismatch with a two-line message; any other error
            // becomes Failed with an empty message, which
            // OnOderItemCompleted_LoadBackupInformation2 does not display.
            if (errorCode != NB_ERROR_CODE.EC_SUCCESS)
            {
                TalriZaResult result = new TalriZaResult(ResultCode.OK);
                switch (errorCode)
                {
                    case NB_ERROR_CODE.EC_VERSION_DISMATCH:
                        result.Code = ResultCode.VersionDismatch;
                        result.Message = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_WITH_OLDER_VERSION) + "\r\n"
                            + UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SUGGEST_INSTALL_LATEST_VERSION);
                        break;

                    default:
                        result.Code = ResultCode.Failed;
                        result.Message = "";
                        break;
                }
                return result;
            }

            // Null signals success.
            return null;
        }

        /// <summary>
        /// Callback of the OnOderItemCompleted_LoadBackupInformation callback.
        /// The NBRestore process has been alerted, we clean the resources.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOrderItemAbort_LoadBackupInformation(object sender, EventArgs e)
        {
            IOrderItem orderItem = sender as IOrderItem;
            if (orderItem == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            // Nothing to abort when the item carries no job data yet; otherwise the running load
            // is aborted.
            var uiJobData = orderItem.DataContext as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                return;
            }

            uiJobData.Data.Abort(false);
        }

        /// <summary>
        /// Callback of the OnOrderItemCompleted_LoadBackupInformation callback.
        /// The load backup information thread has been completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOderItemCompleted_LoadBackupInformation(object sender, OderCompletedEventArgs e)
        {
            // A null result counts as success; a failing or incomplete result leaves
            // LoadedBackupData as it was.
            if (e.Result != null && (!e.Result.IsCompleted || e.Result.Code != ResultCode.OK))
            {
                return;
            }

            IOrderItem orderItem = sender as IOrderItem;
            if (orderItem == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            var uiJobData = orderItem.DataContext as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                return;
            }

            // For an encrypted job with an accepted password, the password is set on the loaded
            // data, which SaveData later hands to the wizard.
            var fishEyeSelectedItem = FishEyeSelectedItem;
            if (fishEyeSelectedItem != null && fishEyeSelectedItem.JobData.IsEncrypt
                && !string.IsNullOrEmpty(fishEyeSelectedItem.UserPassword))
            {
                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_PASSWORD, fishEyeSelectedItem.UserPassword);
            }

            uiJobData.Data = uiJobData.Data;
            // Publishing the data sets the BackupInfomation flag through the property handler and
            // refreshes CanLeave.
            LoadedBackupData = uiJobData;
        }

        /// <summary>
        /// Load file tree which are listed in the SYNCDATA.DAT
        /// </summary>
        private TalriZaResult LoadFileTreeFromJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("The file explorer control must implement the interface IUserControlFilesExplorer.");
            }

            try
            {
                // The hint changes from loading to extracting while the tree is built.
                HintWhenLoading = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_EXTRACTION_CONTENT);

                // If the backup file contains json tree file, we should prefer to use it to 
                // construct the file tree. The tree might be too large for the kernel to read,
                // while the kernel reading the json file is much faster than reading the tree
                // from the backup files.
                if (App.UsingN15FileBackup)
                {
                    string jsonFilePath = uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_TREE_FILE_PATH);
                    if (!System.IO.File.Exists(jsonFilePath))
                    {
                        jsonFilePath = uiJobData.TryToFindJson();
                    }
                    
                    if (!string.IsNullOrEmpty(jsonFilePath)
                        && System.IO.File.Exists(jsonFilePath))
                    {
                        TalriZa.FileExplorerDatas.JsonDataFactory dataSource = new FileExplorerDatas.JsonDataFactory();
                        // Each data source is kept so ResetFileExplorer can dispose it when the
                        // next load begins.
                        _fileExplorerDataFactories.Add(dataSource);
                        var dataFiles = dataSource.InitDefaultDataSource(jsonFilePath, true);
                        if (dataFiles != null)
                        {
                            LoadFileTreeFromDataSource(dataFiles);
                        }
                    }
                    else
                    {
                        TalriZa.FileExplorerDatas.RestoreFileExplorerDataFactory dataSource = new FileExplorerDatas.RestoreFileExplorerDataFactory();
                        _fileExplorerDataFactories.Add(dataSource);
                        var dataFiles = dataSource.InitDefaultDataSource(uiJobData.Data, true);
                        if (dataFiles != null)
                        {
                            LoadFileTreeFromDataSource(dataFiles);
                        }
                        else
                        {
                            //
                            // Empty folder !
                            //
                            _isFilesExplorerDataNull = true;
                            // Only this branch marks empty job data; the branch below leaves the
                            // flag as it was.
                            OnPropertyChanged("HasFilesExplorerTree");
                            OnPropertyChanged("IsAvailableBackup");
                        }
                    }
                }
                else
                {
                    TalriZa.FileExplorerDatas.RestoreFileExplorerDataFactory dataSource = new FileExplorerDatas.RestoreFileExplorerDataFactory();
                    _fileExplorerDataFactories.Add(dataSource);
                    var dataFiles = dataSource.InitDefaultDataSource(uiJobData.Data, true);
                    if (dataFiles != null)
                    {
                        LoadFileTreeFromDataSource(dataFiles);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while building the tree is only traced; the method still returns
                // null.
                Trace.WriteLine(e);
            }

            // Raised in every case so the flag handler records whether a tree now exists.
            OnPropertyChanged("FilesExplorer");
            return null;
        }

        /// <summary>
        /// Load file tree data source to the FilesExplorer control.
        /// </summary>
        /// <param name="dataSource"></param>
        private void LoadFileTreeFromDataSource(List<FileExplorerData> dataSource)
        {
            // Throws when no explorer control is attached; a null data source is ignored.
            if (FilesExplorer == null)
            {
                throw new ArgumentNullException("The file explorer control must implement the interface IUserControlFilesExplorer.");
            }

            if (dataSource == null)
            {
                return;
            }

            // Calls from a worker thread re-enter synchronously on the UI thread with the same
            // list.
            if (_dispatcherObject != null && !_dispatcherObject.CheckAccess())
            {
                _dispatcherObject.Dispatcher.Invoke(new Action<List<FileExplorerData>>(LoadFileTreeFromDataSource), dataSource);
                return;
            }

            // Loading clears the empty flag; CheckAll then marks every item, so by default the
            // whole backup is selected for restore.
            _isFilesExplorerDataNull = false;
            FilesExplorer.LoadDataSource(dataSource);
            FilesExplorer.CheckAll();
            
        }

        /// <summary>
        /// Callback of the loading backup information by NBRestore function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOrderCompleted_LoadBackupData(object sender, OderCompletedEventArgs e)
        {
            // The order is over whether it succeeded or not, so every binding that depends on the
            // loaded data is refreshed.
            IsLoadingBackupData = false;
            OnPropertyChanged("IsSearchEnabled");
            OnPropertyChanged("HasFilesExplorerTree");
            OnPropertyChanged("IsAvailableBackup");
            OnPropertyChanged("CanLeave");
        }

        /// <summary>
        /// Callback of the OnOrderItemCompleted_LoadFileTreeFromCatalog callback.
        /// The NBRestore process has been alerted, we clean the resources.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOrderItemAbort_InitDefaultDataSource(object sender, EventArgs e)
        {
            IOrderItem orderItem = sender as IOrderItem;
            if (orderItem == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            // Cancels initialisation only when the item's DataContext is a file explorer data
            // source; otherwise nothing happens.
            var dataSource = orderItem.DataContext as IFileExplorerDataSource;
            if (dataSource != null)
            {
                dataSource.CancelInit();
            }
        }
        #endregion Private methods and members

        #region BrowseLocal

        /// <summary>
        /// Runs when the "OnBrowseLocal" message arrives: a file dialog asks for a backup file, and
        /// only an OK result with a file that passes CanBrowseLocal is loaded, with a wait window
        /// shown.
        /// </summary>
        [MediatorMessageSink("OnBrowseLocal", ParameterType = typeof(object))]
        private void OnBrowseLocal(object parameter)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.FilterIndex = 0;
                dlg.Filter = UtilityFunctions.GetFileFilters(UtilityFunctions.FILE_FIlTER_TYPE.Restore_File_Backup_Filter);
                System.Windows.Forms.DialogResult result = dlg.ShowDialog();

                if (result != System.Windows.Forms.DialogResult.OK)
                    return;

                if (CanBrowseLocal(dlg.FileName))
                {
                    StartBrowseLocal(dlg.FileName);
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Check the user selected whether could be a valid backup file.
        /// </summary>
        /// <param name="filePathName"></param>
        /// <returns></returns>
        private bool CanBrowseLocal(string filePathName)
        {
            // Null or empty paths are rejected without a message.
            if (string.IsNullOrEmpty(filePathName))
            {
                return false;
            }

            string extension = System.IO.Path.GetExtension(filePathName);
            // Extensions compare case-insensitively; ".nrg" gets a warning dialog, while an
            // extension outside the accepted list is rejected silently.
            if (string.Compare(extension, ".nrg", true) == 0)
            {
                string msg = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_IMAGE_RECORDER_RESTORE_WARNING);
                string ok = UtilityFunctions.LoadString("IDS_OK");
                UtilityFunctions.ShowTaskDialog(App.AppTitle, msg, ok, null, null);
                return false;
            }
            else if (string.Compare(extension, ".nbi", true) != 0
                && string.Compare(extension, ".nba", true) != 0
                && string.Compare(extension, ".nef", true) != 0
                && string.Compare(extension, ".nco", true) != 0
                && string.Compare(extension, ".dat", true) != 0)
            {
                return false;
            }

            string fileName = System.IO.Path.GetFileName(filePathName);
            // A file named SyncKnowledge.nbi, in any folder, passes the extension check but is
            // rejected with its own dialog.
            if (string.Compare(fileName, "SyncKnowledge.nbi", true) == 0)
            {
                string msg = UtilityFunctions.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                string ok = UtilityFunctions.LoadString("IDS_OK");
                UtilityFunctions.ShowTaskDialog(App.AppTitle, msg, ok, null, null);
                return false;
            }
            return true;
        }

        private void StartBrowseLocal(string filePathName, bool isSilent = false)
        {
            // Empty paths and paths longer than 248 characters are rejected without a message.
            if (String.IsNullOrEmpty(filePathName) || filePathName.Length > 248)
            {
                return;
            }
            
            UIJobData uiJobData = new UIJobData(null, false);
            string fullPath = String.Empty;
            try
            {
                // A path GetFullPath cannot resolve is traced and leaves fullPath empty, which
                // ends the browse.
                fullPath = System.IO.Path.GetFullPath(filePathName);
            }
            catch(Exception e)
            {
                Trace.WriteLine(e.Message);
            }

            if (String.IsNullOrEmpty(fullPath))
            {
                return;
            }

            // fullPath is passed in the amendingPath position and readTree is false, so only
            // config and schedule are read and the patch properties point at the file's full path.
            var orderItem = new OrderItem(new Func<UIJobData, string, string, bool, TalriZaResult>(LoadBackupInformation),
                    uiJobData, filePathName, fullPath, false);
            orderItem.DataContext = uiJobData;
            orderItem.Abort += OnOrderItemAbort_LoadBackupInformation;
            orderItem.Completed += OnOderItemCompleted_LoadBackupInformation2;

            // In silent mode, used by LoadData, no wait window exists, so the order's DataContext
            // is null and OnOderCompleted_BrowseLocal has nothing to close.
            WindowWait wWait = null;
            if (!isSilent)
            {
                string title = UtilityFunctions.LoadString("IDS_LOADING_BACKUP_INPROGRESS");
                // The wait window receives the abort handler and the order item with a null second
                // argument, matching the handler's (sender, e) shape.
                wWait = new WindowWait(title, new Action<object, EventArgs>(OnOrderItemAbort_LoadBackupInformation), new object[] { orderItem, null });
                wWait.Title = App.AppTitle;
                wWait.Owner = Application.Current.MainWindow;
            }

            var order = new PipelineOrder("BrowseLocal", filePathName);
            order.OrderItems = new Collection<IOrderItem>();
            order.DataContext = wWait;
            order.Completed += OnOderCompleted_BrowseLocal;
            order.OrderItems.Add(orderItem);
            BookAnOrder(order, true);
            // The ID is stored after booking, making this browse the latest order.
            _contentInfo.LastPipeOderID = order.ID;

            if (!isSilent)
            {
                // ShowDialog blocks until OnOderCompleted_BrowseLocal closes the window through
                // the dispatcher.
                wWait.ShowDialog();
            }
        }

        /// <summary>
        /// Callback of the OnOderItemCompleted_LoadBackupInformation2 callback.
        /// The load backup information thread has been completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOderItemCompleted_LoadBackupInformation2(object sender, OderCompletedEventArgs e)
        {
            IOrderItem orderItem = sender as IOrderItem;
            if (orderItem == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            // Failures show a dialog on the UI thread only when they carry text; a version
            // mismatch does, other load errors have an empty message and stay silent.
            if (e.Result != null && (!e.Result.IsCompleted || e.Result.Code != ResultCode.OK))
            {
                if (!string.IsNullOrEmpty(e.Result.Message))
                {
                    var msg = e.Result.Message;
                    string strClose = UtilityFunctions.LoadString("IDS_CLOSE");
                    _dispatcherObject.Dispatcher.Invoke(new Action(() =>
                        {
                            UtilityFunctions.ShowTaskDialog(App.AppTitle, msg, strClose, null, null);
                        }), null);
                }
                return;
            }

            UIJobData uiJobData = orderItem.DataContext as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("Something was wrong, please set the correct DataContext.");
            }
            // On success the data goes to UpdateToFishEyeJobItem; once accepted, this UIJobData
            // drops its reference to it.
            bool isUpdated = UpdateToFishEyeJobItem(uiJobData.Data);
            
            if (isUpdated)
            {
                uiJobData.Data = null;
            }
        }

        /// <summary>
        /// Callback of the restore files complete order item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOderCompleted_BrowseLocal(object sender, OderCompletedEventArgs e)
        {
            IPipelineOrder order = sender as IPipelineOrder;
            if (order == null)
            {
                throw new ArgumentNullException("Something was wrong with class OrderProcessingWorker.");
            }

            // Silent browses have no window, so only the interactive browse closes one, on the UI
            // thread.
            WindowWait window = order.DataContext as WindowWait;
            if (window == null)
            {
                return;
            }

            _dispatcherObject.Dispatcher.Invoke(new Action(() =>
                {
                    window.Close();
                }), null);
        }

        /// <summary>
        /// Update the FishEyeItem when browse from disc/local
        /// </summary>
        /// <param name="jobData"></param>
        private bool UpdateToFishEyeJobItem(IJobData jobData)
        {
            // Calls from a worker thread re-enter synchronously on the UI thread and return that
            // call's result.
            if (!_dispatcherObject.CheckAccess())
            {
                return (bool)_dispatcherObject.Dispatcher.Invoke(new Func<IJobData, bool>(UpdateToFishEyeJobItem), jobData);
            }

            bool result = false;
            try
            {
                // Missing data or guids throw OperationCanceledException, which the catch below
                // reports; the method then answers false.
                if (jobData == null)
                {
                    throw new OperationCanceledException("Wrong parameters, can't be null.");
                }

                string jobGuid = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);
                string backupGuid = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                if (string.IsNullOrEmpty(jobGuid) || string.IsNullOrEmpty(backupGuid))
                {
                    throw new OperationCanceledException("Job Guid and Backup Guid can't be empty");
                }

                // An existing item with the same job guid is reused; otherwise a new item wraps
                // the data with Data cleared.
                var existedItem = FishEyeItems != null ? FishEyeItems.Where(item => item.JobData != null && item.JobData.JobGuid == jobGuid) : null;
                FishEyeJobItem fishEyeItem;
                if (existedItem == null || existedItem.Count() <= 0)
                {
                    if (FishEyeItems == null)
                    {
                        FishEyeItems = new ObservableCollection<FishEyeJobItem>();
                    }
                    fishEyeItem = new FishEyeJobItem(new UIJobData(jobData, true) {Data = null});
                }
                else
                {
                    fishEyeItem = existedItem.ElementAt(0);
                }
                // The browsed backup guid becomes the item's selection, so the timeline load
                // selects exactly that backup.
                fishEyeItem.BackupGuidSelection = backupGuid;

                // A backup not yet listed is added to DataManager's browsed list, so
                // QueryBackupData finds it when the timeline loads.
                if (!IsBackupDataExisted(jobGuid, backupGuid))
                {
                    DataManager.DataManagerInstance.AddBackupDataWhichBrowsed(new UIJobData(jobData, false));
                    jobData = null;
                }

                // For the job already registered all completed flags are cleared, forcing the
                // timeline and data to reload.
                if (_contentInfo.IsSameJob(jobGuid))
                {
                    _contentInfo.CompletedOrderFlags = OrderItemFlag.None;
                }

                if (!FishEyeItems.Contains(fishEyeItem))
                {
                    FishEyeItems.Add(fishEyeItem);
                }
                // The item is selected and the selection handler queued on the UI thread, which
                // starts the normal loading path.
                FishEyeSelectedIndex = FishEyeItems.IndexOf(fishEyeItem);
                result = true;

                _dispatcherObject.Dispatcher.BeginInvoke(new Action(OnFishEyeItemSelectionChanged), null);
            }
            catch (Exception e)
            {
                App.RaiseExceptionIgnoredEvent(e);
            }
            return result;
        }

        public bool CreateTaskDialog(string heading, string description, string browse, string cancel) 
        {
            bool result = false;
            WindowTaskDialog td = new WindowTaskDialog();
            // Returns false without showing anything when any text is null or empty.
            if (td == null || string.IsNullOrEmpty(heading) || string.IsNullOrEmpty(description)
                || string.IsNullOrEmpty(browse) || string.IsNullOrEmpty(cancel))
            {
                return result;
            }

            td.Owner = Application.Current.MainWindow;
            td.Heading = heading;
            td.Description = description;
            td.Buttons.Add(new WindowTaskDialog.ButtonInfo { Id = TaskDialogButton.TaskBrowseButton, MainText = browse, Description = "", ImgSource = null, IsDefaultButton = false });
            td.Buttons.Add(new WindowTaskDialog.ButtonInfo { Id = TaskDialogButton.TaskCancelButton, MainText = cancel, Description = "", ImgSource = null, IsDefaultButton = false });

            td.ShowDialog();
            // True only when the browse button was pressed; closing the dialog any other way gives
            // false.
            return (td.PressedButtonId == TaskDialogButton.TaskBrowseButton);
        }

        #endregion BrowseLocal

        #region BrowseOnline

        /// <summary>
        /// The message sink of handling the restore from online.
        /// </summary>
        /// <param name="parameter"></param>
        [MediatorMessageSink("OnBrowseOnline", ParameterType = typeof(object))]
        private void OnBrowseOnline(object parameter)
        {
            // Runs when the "OnBrowseOnline" message arrives; any earlier online password is
            // cleared first.
            OnlinePassword = null;

            FishEyeJobItem existedOnlineItem = FindOnelineJobItem();
            // We cannot find the online item in the fish eye's collection,
            // then we need to create one and insert on the beginning position.
            if (existedOnlineItem == null)
            {
                existedOnlineItem = CreateOnelineJobItem();
                if (existedOnlineItem != null)
                {
                    FishEyeItems.Insert(0, existedOnlineItem);
                }
            }

            // If creation failed, IndexOf(null) gives -1 and nothing is selected; the selection
            // handler is not called from here.
            FishEyeSelectedIndex = FishEyeItems.IndexOf(existedOnlineItem);
        }

        private FishEyeJobItem FindOnelineJobItem()
        {
            // The first item whose job data is the online auto-backup.
            var existedItem = FishEyeItems != null ? FishEyeItems.Where(item => item.JobData != null && item.JobData.IsOnlineAutoBackup) : null;
            if (existedItem != null && existedItem.Count() > 0)
            {
                return existedItem.ElementAt(0);
            }
            return null;
        }

        private FishEyeJobItem CreateOnelineJobItem()
        {
            FishEyeJobItem fishEyeJobItem = null;
            IJobData jobData = null;
            try
            {
                jobData = new JobData();
                // The online auto-backup job file is loaded with RD_READ_CONFIG_ONLINE_BACKUP; a
                // load error is raised as OperationCanceledException, reported, and the method
                // returns null.
                var errorCode = jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_ONLINE_BACKUP, VersionControl.OnlineAutobackupJobFileName, false, false);
                if (errorCode != NB_ERROR_CODE.EC_SUCCESS)
                {
                    throw new OperationCanceledException("Failed to load job file:" + OnlineAutoBackupUtility.OnelineAutoBackupFilePath);
                }
                // The loaded job data now belongs to the item; Dispose(true) disposes every fish
                // eye item that implements IDisposable.
                fishEyeJobItem = new DisposableFishEyeJobItem(new UIJobData(jobData, true));
                jobData = null;
            }
            catch (Exception e)
            {
                App.RaiseExceptionIgnoredEvent(e);
            }

            return fishEyeJobItem;
        }

        /// <summary>
        /// Start to browse the auto-backup item to restore, by executing the synchronization.
        /// </summary>
        /// <param name="uiJobData"></param>
        private uint StartBrowseOnline(UIJobData uiJobData)
        {
            // Requires the online service and loaded job data; a missing one throws.
            if (_onlineService == null || uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("IOnlineService can't be null.");
            }

            TimeLineItems = null;
            IsLoadingTimeLine = true;

            // Delete the cache file which contain the job names.
            // Once synchronized, the job will download from server.
            if (System.IO.File.Exists(OnlineAutoBackupUtility.OnlineAutoBackupInfoFile))
            {
                System.IO.File.Delete(OnlineAutoBackupUtility.OnlineAutoBackupInfoFile);
            }

            // Items are added in the order LoginOnline, Synchronize, BrowseSynchronizedFile;
            // UserName is both the login name and the subscription id the downloaded file must
            // match.
            var orderBrowseOnline = new PipelineOrder("BrowseOnline", uiJobData.JobGuid);
            orderBrowseOnline.OrderItems = new Collection<IOrderItem>();
            orderBrowseOnline.OrderItems.Add(new OrderItem(new Func<IOnlineService, string, string, TalriZaResult>(LoginOnline),
                _onlineService, UserName, OnlinePassword));
            var synchronizeItem = new OrderItem(new Func<string, string, TalriZaResult>(Synchronize), uiJobData.Name, uiJobData.JobFilePath);
            synchronizeItem.Completed += OnOderItemCompleted_Synchronize;
            orderBrowseOnline.OrderItems.Add(synchronizeItem);
            orderBrowseOnline.OrderItems.Add(new OrderItem(new Func<string, string, TalriZaResult>(BrowseSynchronizedFile),
                OnlineAutoBackupUtility.OnlineAutoBackupInfoFile, UserName));
            orderBrowseOnline.Completed += OnOrderCompleted_BrowseOnline;
            BookAnOrder(orderBrowseOnline, true);

            return orderBrowseOnline.ID;
        }

        /// <summary>
        /// Login the online with had inputted the user name and password.
        /// </summary>
        /// <param name="onlineService"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        private TalriZaResult LoginOnline(IOnlineService onlineService, string userName, string password)
        {
            // Requires a service, a user name and a password that IsValidPassword accepts;
            // otherwise it throws.
            if (onlineService == null || string.IsNullOrEmpty(userName) ||
                !OnlineAutoBackupUtility.IsValidPassword(password))
            {
                throw new ArgumentNullException("IOnlineService can't be null and user name/password should have been checked and valid.");
            }

            HintWhenLoading = UtilityFunctions.LoadString("IDS_ONLINE_LOGIN");
            SubScriptionId = userName;
            // The id resolved by GetActiveUserID replaces the user name; an empty id fails the
            // step and resets the mouse cursor override.
            SubScriptionId = OnlineAutoBackupUtility.GetActiveUserID(ref onlineService, userName);
            if (string.IsNullOrEmpty(SubScriptionId))
            {
                Mouse.OverrideCursor = null;
                return new TalriZaResult(ResultCode.Failed);
            }
            onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID, SubScriptionId);
            onlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD, password);

            // The login query runs after the subscription id and password are set; a failed login
            // carries the service's last error message.
            bool loginResult = onlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_LOGIN_USER);
            if (!loginResult)
            {
                return new TalriZaResult(ResultCode.Failed) { Message = onlineService.GetLastErrorMsg() };
            }
            return null;
        }

        /// <summary>
        /// Start to synchronize loaded job to download all patches and backup description file.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="jobFilePath"></param>
        private TalriZaResult Synchronize(string name, string jobFilePath)
        {
            // Runs off the UI thread, as the assert expects.
            Debug.Assert(!_dispatcherObject.CheckAccess());

            HintWhenLoading = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_CATALOG_BACKUP_INFO_UPDATE);
            bool result = false;

            var nbTaskSchedulerWrapper = new TalriZa.Wrapper.NBBridge.NBTaskSchedulerWrapper();
            _asyncResult_Synchronize = null;

            TalriZaResult orderResult = new TalriZaResult(ResultCode.Failed);
            try
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(jobFilePath))
                {
                    throw new ArgumentNullException("To synchronize, the job name and file path can't be null or empty.");
                }

                nbTaskSchedulerWrapper.CreateInstanceAndAttach(false);
                nbTaskSchedulerWrapper.SetAppParams(jobFilePath);

                // The scheduler task for the job is created when missing, updated otherwise,
                // enabled if not enabled, then run; any failure throws and is reported by the
                // catch.
                if (!nbTaskSchedulerWrapper.IsTaskExist(name))
                {
                    result = nbTaskSchedulerWrapper.CreateNewTask(jobFilePath, string.Empty);
                }
                else
                {
                    result = nbTaskSchedulerWrapper.UpdateTask(jobFilePath, string.Empty);
                }

                if (!result)
                {
                    throw new OperationCanceledException(string.Format("Failed to create or update the task: {0}, file path:{1}", name, jobFilePath));
                }

                if (nbTaskSchedulerWrapper.IsTaskEnable(name) != true)
                {
                    nbTaskSchedulerWrapper.EnableTask(name, true);
                }

                result = nbTaskSchedulerWrapper.RunTask(name);
                if (!result)
                {
                    throw new OperationCanceledException(string.Format("Failed to run the task: {0}, file path:{1}", name, jobFilePath));
                }

                // Success is OK but not yet completed; the same object is kept in
                // _asyncResult_Synchronize until the job's end event marks it complete.
                orderResult.Code = ResultCode.OK;
                orderResult.IsCompleted = false;
                _asyncResult_Synchronize = orderResult;
            }
            catch (Exception e)
            {
                App.RaiseExceptionIgnoredEvent(e);
            }
            finally
            {
                if (orderResult.Code != ResultCode.OK)
                {
                    // On failure the message comes from the scheduler wrapper's last error.
                    orderResult.Message = nbTaskSchedulerWrapper.GetErrorDescription(nbTaskSchedulerWrapper.GetLastError());
                }
            }

            return orderResult;
        }

        /// <summary>
        /// Alert from synchronization.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOderItemCompleted_Synchronize(object sender, OderCompletedEventArgs e)
        {
            // An item that completes before the synchronization finished stops the running
            // auto-backup job, marks the result Canceled, and sets Handled and CanContinue false.
            if (!e.Result.IsCompleted)
            {
                TalriZa.Common.UtilityFunctions.StopRunningJob(VersionControl.OnlineAutobackupJobFileName, NBEngineLib.NBBackupType.eFileSmartBackup, true);
                e.Result.Code = ResultCode.Canceled;
                e.Handled = true;
                e.CanContinue = false;
            }
        }

        /// <summary>
        /// Resync finished, this step is to load the descriptive file to list the files' list.
        /// </summary>
        /// <param name="filePathName"></param>
        /// <param name="subscriptionID"></param>
        private TalriZaResult BrowseSynchronizedFile(string filePathName, string subscriptionID)
        {
            // Runs off the UI thread, as the assert expects.
            Debug.Assert(!_dispatcherObject.CheckAccess());

            TalriZaResult result = new TalriZaResult(ResultCode.OK);
            IJobData jobData = null;
            try
            {
                HintWhenLoading = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_CATALOG_BACKUP_INFO_UPDATE);
                if (string.IsNullOrEmpty(filePathName) || !System.IO.File.Exists(filePathName))
                {
                    throw new OperationCanceledException("File not exist: " + filePathName);
                }
                jobData = new JobData();

                var errorCode = jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_BACKUP_SCHEDULE, filePathName, false, false);
                // Same error mapping as LoadBackupInformation: a version mismatch gets a two-line
                // message, other errors an empty one.
                if (errorCode != NB_ERROR_CODE.EC_SUCCESS)
                {
                    switch (errorCode)
                    {
                        case NB_ERROR_CODE.EC_VERSION_DISMATCH:
                            result.Code = ResultCode.VersionDismatch;
                            result.Message = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_WITH_OLDER_VERSION) + "\r\n"
                                + UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_SUGGEST_INSTALL_LATEST_VERSION);
                            break;

                        default:
                            result.Code = ResultCode.Failed;
                            result.Message = "";
                            break;
                    }
                    return result;
                }

                string jobGuid = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);
                string backupGuid = (string)jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                if (string.IsNullOrEmpty(jobGuid) || string.IsNullOrEmpty(backupGuid))
                {
                    throw new OperationCanceledException("Job Guid and Backup Guid can't be empty");
                }

                // The downloaded file must belong to the registered job and its target profile
                // user must equal the requested subscription id; any mismatch throws and fails the
                // step.
                if (!_contentInfo.IsSameJob(jobGuid))
                {
                    throw new OperationCanceledException("Job Guid is not the requested one.");
                }

                UIJobData uiJobData = new UIJobData(jobData, false);
                if (uiJobData.TargetProfile == null || uiJobData.TargetProfile.UserName != subscriptionID)
                {
                    throw new OperationCanceledException(string.Format("Subscription ID is not the requested one, read: {0} Requested:{1}", uiJobData.TargetProfile != null ? uiJobData.TargetProfile.UserName : "None", subscriptionID));
                }
                // The earlier browsed entry for this file is replaced by the new one, so the
                // timeline sees the synchronized backup.
                DataManager.DataManagerInstance.RemoveBackupDataWhichBrowsed(filePathName);
                DataManager.DataManagerInstance.AddBackupDataWhichBrowsed(uiJobData);

                jobData = null;
                // The timeline load is queued on the UI thread for the downloaded job and backup.
                _dispatcherObject.Dispatcher.BeginInvoke(new Func<string, string, uint>(StartLoadTimeLine), jobGuid, backupGuid);
            }
            catch (Exception e)
            {
                result.Code = ResultCode.Failed;
                App.RaiseExceptionIgnoredEvent(e);
            }

            return result;
        }

        /// <summary>
        /// Update account, password and launch kind values of a job's JobData object.
        /// </summary>
        /// <param name="jobData"></param>
        /// <param name="jobFilePath"></param>
        /// <returns></returns>
        private bool UpdateJobOnlineProfile(IJobData jobData, string jobFilePath)
        {
            // Returns false when the profile update fails; otherwise the job is set up as a silent
            // synchronize job starting now, without updating after download.
            if (!OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref jobData, UserName, OnlinePassword))
            {
                return false;
            }

            jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobSynchronize);
            jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, DateTime.Now);
            jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
            jobData.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_UPDATE_AFTER_DOWNLOAD, false);

            // An existing file is deleted before saving; the result is whether the file exists
            // after Save.
            if (System.IO.File.Exists(jobFilePath))
            {
                System.IO.File.Delete(jobFilePath);
            }
            jobData.Save(READ_DATA_TYPES.RD_DEFAULT, jobFilePath);

            return System.IO.File.Exists(jobFilePath);
        }

        /// <summary>
        /// Job status changed event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnJobStatusChangedEvent_Synchronize(object sender, JobStatusChangedEventArgs e)
        {
            // Marks the pending synchronization result complete; it is called on ProgOver for the
            // online auto-backup item.
            if (_asyncResult_Synchronize != null)
            {
                _asyncResult_Synchronize.IsCompleted = true;
            }
        }

        /// <summary>
        /// Callback of the online-restore process.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOrderCompleted_BrowseOnline(object sender, OderCompletedEventArgs e)
        {
            // Successful orders need nothing here; only the latest booked order with the online
            // auto-backup item selected is handled.
            if (e.Result.Code == ResultCode.OK)
            {
                return;
            }

            if (!_contentInfo.IsLastPipeOrder(sender as IPipelineOrder))
            {
                return;
            }

            var fishEyeItem = FishEyeSelectedItem;
            if (fishEyeItem == null || !fishEyeItem.JobData.IsOnlineAutoBackup)
            {
                return;
            }

            // After a failure the login page is shown again.
            IsLoadingTimeLine = false;
            NavigateSubPage(SubPageID.SubPageLoginOnline);

            // The failing result travels in the DataContext of the order result; canceled or
            // message-less failures show no dialog.
            var orderResult = e.Result.DataContext as TalriZaResult;
            if (orderResult != null && orderResult.Code != ResultCode.Canceled && orderResult.Code != ResultCode.OK && !string.IsNullOrEmpty(orderResult.Message))
            {
                string ok = UtilityFunctions.LoadString("IDS_CLOSE");
                _dispatcherObject.Dispatcher.Invoke(new Action(()=>
                    {
                        UtilityFunctions.ShowTaskDialog(App.AppTitle, orderResult.Message, ok, null, null);
                    }),null);
            }
        }

        #endregion BrowseOnline

        #region dispose
        /// <summary>
        /// Disposes the fish eye items, then suppresses finalization, since the finalizer's work is
        /// done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        /// <summary>
        /// With false, from the finalizer, nothing is touched.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (!isDisposing) //Called from finalizer, Managed object have been finalized already.
            {
                return;
            }
            //free memory
            if (FishEyeItems != null)
            {
                foreach (FishEyeJobItem fishEyeItem in FishEyeItems)
                {
                    // Only items that implement IDisposable, such as the DisposableFishEyeJobItem
                    // for online backup, are disposed; the list is cleared afterwards.
                    var disposable = fishEyeItem as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                FishEyeItems.Clear();
            }
        }

        #endregion dispose
    }
}
