/*
 * Drives a backup wizard page where the user chooses what to back up, either by an automatic scan
 * for media folders or by checking folders by hand in a file explorer control. In auto mode a
 * BackgroundWorker polls the folder scanner, fills ScannedFolderList, and then a file-sum service
 * totals those folders to feed the per-category pie and summary line. In manual mode a second
 * worker syncs the explorer tree's check marks with the scanned list, and sum callbacks drive the
 * status bar instead. The wizard calls LoadData on entry, LeaveTo and SaveData on exit and Close
 * at the end; SaveData writes the chosen categories and custom paths into the job data. Most state
 * is shared through fields that both workers and the dispatcher-queued sum callbacks read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoRo;
using ZennoRo.SumFiles;
using TalriZa.Wizard;
using System.Collections.ObjectModel;
using TalriZa.Models;
using TalriZa.Home;
using System.ComponentModel;
using Ellemex.TalriZa.Commands;
using System.Windows.Input;
using System.Windows;
using Ellemex.TalriZa;
using System.Threading;
using TalriZa.FileExplorerDatas;
using System.IO;
using TalriZa.Common;
using TalriZa.Common.Extensions;
using Utilities;
using NBEngineLib;
using FolderScannerEngineLib;
using Microsoft.WindowsAPICodePack.Shell;
using Ellemex.TalriZa.Navigation;
using System.Diagnostics;
using System.Windows.Threading;

namespace TalriZa.Backup
{
    public class PageFileSourceSelectionViewModel : TalriZa.ViewModels.ViewModelBase, 
    TalriZa.Common.IStatusBarData,
    INavigationStepController
    {
        #region Members of IStatusBarData
        /// <summary>
        /// Backs IsLoadingStatusBarData; true while a manual-mode sum is still running, so the
        /// status bar stays visible even before any text arrives.
        /// </summary>
        private bool _isLoadingStatusBarData;

        /// <summary>
        /// Each setter in this region also raises IsStatusBarVisibile, because that getter is
        /// computed from these values and has no change event of its own.
        /// </summary>
        public bool IsLoadingStatusBarData
        {
            get { return _isLoadingStatusBarData; }
            set
            {
                if (_isLoadingStatusBarData == value) return;
                _isLoadingStatusBarData = value;
                this.OnPropertyChanged("IsLoadingStatusBarData");
                this.OnPropertyChanged("IsStatusBarVisibile");
            }
        }

        private string leftContent;
        public string LeftContent
        {
            get { return leftContent; }
            set
            {
                if (leftContent == value) return;
                leftContent = value;
                this.OnPropertyChanged("LeftContent");
                this.OnPropertyChanged("IsStatusBarVisibile");
            }
        }

        private string rightContent;
        public string RightContent
        {
            get { return rightContent; }
            set
            {
                if (rightContent == value) return;
                rightContent = value;
                this.OnPropertyChanged("RightContent");
                this.OnPropertyChanged("IsStatusBarVisibile");
            }
        }

        private bool isVisible;
        /// <summary>
        /// Visible only when isVisible is set and there is something to show: a sum in progress, or
        /// left or right text. isVisible starts false and only this setter changes it, so the bar
        /// stays hidden until the host sets the property.
        /// </summary>
        public bool IsStatusBarVisibile
        {
            get
            {
                return isVisible && (IsLoadingStatusBarData ||
                    !string.IsNullOrEmpty(LeftContent)
                    || !string.IsNullOrEmpty(RightContent));
            }
            //Not used, implemented to be compliant to the interface
            set
            {
                if (isVisible == value) return;
                isVisible = value;
                this.OnPropertyChanged("IsStatusBarVisibile");
            }
        }
        #endregion

        #region Initialize Functions

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iUserControlFilesExplorer"></param>
        /// <param name="nextButton"></param>
        public PageFileSourceSelectionViewModel(
            IUserControlFilesExplorer iUserControlFilesExplorer,
            WizardButtonInfo nextButton)
        {
            // Commands must exist before anything binds to them. InitFolderScannerEngine reads
            // autoSearchMediaTypes, which the field initializer has already filled; with the
            // default of four checked categories it fails only when iPathScanner is null, and that
            // failure aborts construction.
            InitCommand();
            if (!this.InitFolderScannerEngine())
                throw new NullReferenceException("NULL FolderScannerEngine");

            // Creates autoSearchWorker; this has to happen before any OnAutoSearch call, which
            // uses the worker without checking for null.
            InitExtention();

            _iUserControlFilesExplorer = iUserControlFilesExplorer;
            _nextButton = nextButton;

            if (_iUserControlFilesExplorer == null)
            {
                throw new ArgumentNullException("_iUserControlFilesExplorer");
            }

            // iSumFiles is always null at this point, so the factory's instance is taken here;
            // PageLoaded repeats the same null check.
            if (iSumFiles == null)
            {
                iSumFiles = SumFilesFactory.GetSumFiles();
            }
            // These explorer events keep the Next button's enabled state current and tell the page
            // when the tree has finished loading, which is when manual-mode syncing can start.
            _iUserControlFilesExplorer.FileExplorerCheckedItemChanged += _iUserControlFilesExplorer_FileExplorerCheckedItemChanged;
            _iUserControlFilesExplorer.SumFilesChanged += _iUserControlFilesExplorer_FileExplorerSumFilesChanged;
            _iUserControlFilesExplorer.LoadDataStart += _iUserControlFilesExplorer_LoadDataStart;
            _iUserControlFilesExplorer.LoadDataCompleted += _iUserControlFilesExplorer_LoadDataCompleted;
            _iUserControlFilesExplorer.FilesExplorerSelectedPathChanged += _iUserControlFilesExplorer_FilesExplorerSelectedPathChanged;

            // Subscribes to a static event, so the main window holds a reference to this view
            // model for as long as the subscription lasts.
            WindowMain.DeviceChanged += OnDeviceChanged;
            // Builds AllFilesItem, the four category items and _itemCustom; validData, SaveData
            // and RefreshSource all dereference these, so this must run before the page is used.
            init();
        }

        /// <summary>
        /// Unlike the status bar properties, these setters have no equality check and raise
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsAutoMode
        {
            get { return isAutoMode; }
            set
            {
                isAutoMode = value;
                this.OnPropertyChanged("IsAutoMode");
            }
        }

        public bool IsAutoScanEnabled
        {
            get { return isAutoScanEnabled; }
            set
            {
                isAutoScanEnabled = value;
                this.OnPropertyChanged("IsAutoScanEnabled");
            }
        }

        public bool IsLoadDataCompleted
        {
            get { return isLoadDataCompleted; }
            set
            {
                isLoadDataCompleted = value;
                this.OnPropertyChanged("IsLoadDataCompleted");
            }
        }

        public ObservableCollection<string> ScannedFolderList
        {
            get { return scannedFolderList; }
            set
            {
                scannedFolderList = value;
                this.OnPropertyChanged("ScannedFolderList");
            }
        }

        public double ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                progressPercentage = value;
                this.OnPropertyChanged("ProgressPercentage");
            }
        }

        public bool IsShowListBox
        {
            get { return isShowListBox; }
            set
            {
                isShowListBox = value;
                this.OnPropertyChanged("IsShowListBox");
            }
        }

        public ObservableCollection<AutoSearchCategoryInfo> AutoSearchMediaTypes
        {
            get { return autoSearchMediaTypes; }
            set
            {
                autoSearchMediaTypes = value;
                this.OnPropertyChanged("AutoSearchMediaTypes");
            }
        }

        /// <summary>
        /// Set true when a sum or scan starts (StartSum, OnAutoSearch) and cleared when the sum
        /// reports completion or when no category is checked.
        /// </summary>
        public bool IsCalculatePie
        {
            get { return isCalculatePie; }
            set
            {
                isCalculatePie = value;
                this.OnPropertyChanged("IsCalculatePie");
            }
        }

        public bool AutoSearchFlag
        {
            get { return autoSearchFlag; }
            set
            {
                autoSearchFlag = value;
                this.OnPropertyChanged("AutoSearchFlag");
            }
        }

        public bool IsFinishAutoSearch
        {
            get { return isFinishAutoSearch; }
            set
            {
                isFinishAutoSearch = value;
                this.OnPropertyChanged("IsFinishAutoSearch");
            }

        }
        public string SearchedContentInfo
        {
            get
            {
                return searchedContentInfo;
            }
            set
            {
                searchedContentInfo = value;
                this.OnPropertyChanged("SearchedContentInfo");
            }
        }

        public DelegateCommand ManualSearchCommand { get; set; }
        public DelegateCommand GotoAutoUICommand { get; set; }
        public DelegateCommand<string> DeletePathCommand { get; set; }
        public DelegateCommand AutoSearchCommand { get; set; }
        public DelegateCommand ChangeListboxVisibilityCommand { get; set; }
        public DelegateCommand<object> CheckCategoryCommand { get; set; }
	

        /// <summary>
        /// Switches from auto to manual only once; calling it in manual mode does nothing. Clearing
        /// waitForSumFlag drops any pending switch back to auto, so the tree-load completion will
        /// not jump straight back.
        /// </summary>
        public void OnManualSearch()
        {
            if (!this.IsAutoMode)
            {
                return;
            }
            this.IsAutoMode = false;
            waitForSumFlag = false;
            // Does work only if the explorer has already finished loading; otherwise the
            // LoadDataCompleted handler calls TriggerManualMode later.
            this.TriggerManualMode();
        }

        /// <summary>
        /// Switching to auto needs the tree sync to have finished, because GotoAutoUI reads the
        /// tree's checked paths. While loadTreeWorker is still running (isSumFinished false), the
        /// switch is deferred: scan and Next are disabled, a mask is shown, and
        /// loadTreeWorker_RunWorkerCompleted finishes the switch and hides the mask.
        /// </summary>
        public void OnGotoAutoUI()
        {
            if (this.IsAutoMode)
            {
                return;
            }

            // Stops the explorer's own summing before the auto-mode sum is restarted on the
            // scanned list.
            _iUserControlFilesExplorer.DisableSumFiles();

            if (!isSumFinished)
            {
                this.IsAutoScanEnabled = false;
                this.waitForSumFlag = true;
                _nextButton.IsEnabled = false;
                this._iUserControlFilesExplorer.ShowMask();
                return;
            }
            this.GotoAutoUI();
        }

        /// <summary>
        /// Removes one scanned folder from the auto-mode list. Next is only ever disabled here,
        /// never re-enabled, since removing a path cannot make an empty selection valid.
        /// </summary>
        public void OnDeletePath(string path)
        {
            if (CommonProvider.IsNullOrEmpty(path))
            {
                return;
            }
            if (CommonProvider.IsContains(this.ScannedFolderList, path))
            {
                this.ScannedFolderList.Remove(path);
            }
            if (this.ScannedFolderList.Count == 0)
            {
                _nextButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Flips the category's check state and restarts the whole auto search, because the scanner
        /// settings are built from the checked categories.
        /// </summary>
        public void OnCheckCategory(object item)
        {
            AutoSearchCategoryInfo obj = item as AutoSearchCategoryInfo;
            if (obj == null)
            {
                return;
            }

            //reverse check status
            obj.IsChecked = ! obj.IsChecked;

            this.OnAutoSearch();
        }

        /// <summary>
        /// If a scan is running, it is only cancelled here; AutoSearchFlag = true makes
        /// autoSearchWorker_RunWorkerCompleted call this method again once the worker stops, so the
        /// new scan starts with the new settings. The flag is cleared first so that a call made
        /// while the worker is idle does not cause a second run.
        /// </summary>
        public void OnAutoSearch()
        {
            this.AutoSearchFlag = false;
            if (autoSearchWorker.IsBusy)
            {
                autoSearchWorker.CancelAsync();
                this.AutoSearchFlag = true;
                return;
            }

            // The list is cleared before the scanner is set up, so when no category is checked the
            // result is an empty list, and validData then decides Next from the Advanced Options
            // items alone.
            this.ScannedFolderList.Clear();
            if (!this.InitFolderScannerEngine())
            {
                _nextButton.IsEnabled = this.validData();
                return;
            }

            this.IsCalculatePie = true;
            autoSearchWorker.RunWorkerAsync();
        }

        public void OnChangeListboxVisibility()
        {
            this.IsShowListBox = !this.IsShowListBox;
        }

       

        /// <summary>
        /// DeletePathCommand and CheckCategoryCommand take a parameter and share CanExcute as their
        /// guard; the others run unconditionally.
        /// </summary>
        private void InitCommand()
        {
            ManualSearchCommand = new DelegateCommand(this.OnManualSearch);
            GotoAutoUICommand = new DelegateCommand(this.OnGotoAutoUI);
            DeletePathCommand = new DelegateCommand<string>(this.OnDeletePath, this.CanExcute);
            AutoSearchCommand = new DelegateCommand(this.OnAutoSearch);
            ChangeListboxVisibilityCommand = new DelegateCommand(this.OnChangeListboxVisibility);
            CheckCategoryCommand = new DelegateCommand<object>(this.OnCheckCategory, this.CanExcute);
        }

        /// <summary>
        /// Configures the scanner from the category checkboxes and returns false when there is
        /// nothing to scan. Flags are 0/1 integers: removable drives and network locations are left
        /// out, Windows libraries are added and small files are ignored. First throws if any of the
        /// five categories is missing from autoSearchMediaTypes, so every lookup here depends on
        /// that collection keeping all of them.
        /// </summary>
        private bool InitFolderScannerEngine()
        {
            if (iPathScanner == null)
            {
                return false;
            }

            _tagScanSetting setting = new _tagScanSetting();
            setting.bScanRemovableHardDisc = 0;
            setting.bScanRemovable = 0;
            setting.bScanNetwork = 0;
            setting.bAddWindowsLibrary = 1;
            setting.bIgnoreSmallFiles = 1;

            AutoSearchCategoryInfo docInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Document);
            AutoSearchCategoryInfo imgInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Photo);
            AutoSearchCategoryInfo musicInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Music);
            AutoSearchCategoryInfo videoInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Video);
            setting.bNeedScanDocument = ((docInfo != null && docInfo.IsChecked) ? 1 : 0);
            setting.bNeedScanImage = ((imgInfo != null && imgInfo.IsChecked) ? 1 : 0);
            setting.bNeedScanMusic = ((musicInfo != null && musicInfo.IsChecked) ? 1 : 0);
            setting.bNeedScanVideo = ((videoInfo != null && videoInfo.IsChecked) ? 1 : 0);

            // With no category checked, the UI is put into an "empty" state instead of scanning:
            // every media slice is reset, the Other slice fills the pie at 100, the summary shows
            // zero files, folders and size, and any running sum is reset.
            if (setting.bNeedScanDocument == 0 && setting.bNeedScanImage == 0 && setting.bNeedScanMusic == 0 && setting.bNeedScanVideo == 0)
            {
                docInfo.Reset();
                docInfo.RefreshCapacity();
                imgInfo.Reset();
                imgInfo.RefreshCapacity();
                musicInfo.Reset();
                musicInfo.RefreshCapacity();
                videoInfo.Reset();
                videoInfo.RefreshCapacity();

                //display other files if no categories are checked
                AutoSearchCategoryInfo otherInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Unknown);
                otherInfo.Capacity = 100;
                otherInfo.RefreshCapacity();

                this.SearchedContentInfo = String.Format("{0} {1} | {2} {3} | {4}", 0,
                                Utilities.UtilityFunctions.GetSingularOrPluralString(0, "IDS_1_FILE", "IDS_N_FILES"),
                                0,
                                Utilities.UtilityFunctions.GetSingularOrPluralString(0, "IDS_FOLDER", "IDS_FOLDERS"),
                                TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(0L));

                this.IsCalculatePie = false;

                //To stop sum which maybe running
                if (iSumFiles != null)
                {
                    iSumFiles.Reset();
                }
                return false;
            }

            // The settings struct is passed by ref to the native scanner and must be fully filled
            // before this call.
            iPathScanner.InitializeEX(ref setting);
            iPathScanner.SetNumMultimediaFileThreshold(1);
            return true;
        }

        /// <summary>
        /// The worker reports progress from DoWork and supports cancellation. OnAutoSearch and
        /// Close depend on cancellation, and ProgressChanged depends on progress reporting.
        /// </summary>
        private void InitExtention()
        {
            autoSearchWorker = new BackgroundWorker();
            autoSearchWorker.WorkerSupportsCancellation = true;
            autoSearchWorker.WorkerReportsProgress = true;
            autoSearchWorker.DoWork += new DoWorkEventHandler(autoSearchWorker_DoWork);
            autoSearchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(autoSearchWorker_RunWorkerCompleted);
            autoSearchWorker.ProgressChanged += new ProgressChangedEventHandler(autoSearchWorker_ProgressChanged);
            
        }

        /// <summary>
        /// Detaches the worker's handlers; new delegate instances compare equal to the ones added
        /// in InitExtention, so the removal matches them.
        /// </summary>
        private void UninitExtention()
        {
            autoSearchWorker.DoWork -= new DoWorkEventHandler(autoSearchWorker_DoWork);
            autoSearchWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(autoSearchWorker_RunWorkerCompleted);
            autoSearchWorker.ProgressChanged -= new ProgressChangedEventHandler(autoSearchWorker_ProgressChanged);
        }

        #endregion

        #region Backup->Source->Files or Folders
        /// <summary>
        /// Load Tree SUM and ListView SUM when (Go back and)Enter the page
        /// </summary>
        public void PageLoaded()
        {
            // Subscribed on every entry and removed in PageUnloaded; the two must stay paired, or
            // repeated visits would attach the handler again and each sum callback would update
            // the UI several times.
            if (this.iSumFiles == null)
            {
                this.iSumFiles = SumFilesFactory.GetSumFiles();
            }

            this.iSumFiles.FolderScanCompleted += new FolderScanCompletedEvent(iSumFiles_FolderScanCompleted);
            // Restarts the totals for whatever the current mode has selected, so the pie or status
            // bar is correct again after going back to this page.
            IList<string> mergedPaths = this.GetMergedPaths();
            if (mergedPaths.Count > 0)
            {
                this.StartSum(mergedPaths);
            }
        }

        /// <summary>
        /// Stop Tree Sum and ListView Sum when leaving the page
        /// </summary>
        public void PageUnloaded()
        {
            if (this.iSumFiles != null)
            {
                this.iSumFiles.FolderScanCompleted -= new FolderScanCompletedEvent(iSumFiles_FolderScanCompleted);
            }
        }

        /// <summary>
        /// Go from manual search to auto search
        /// </summary>
        private void GotoAutoUI()
        {
            // Copies the tree's checked paths into the auto list, skipping empty entries, so the
            // manual selection carries over into auto mode.
            Collection<string> checkedFolders = _iUserControlFilesExplorer.GetCheckedPaths();

            this.ScannedFolderList.Clear();
            if (checkedFolders != null)
            {
                foreach (string folder in checkedFolders)
                {
                    if (!CommonProvider.IsNullOrEmpty(folder))
                    {
                        this.ScannedFolderList.Add(folder);
                    } 
                }
            }

            // Clears the manual-mode status bar, since auto mode reports totals through
            // SearchedContentInfo and the pie instead.
            LeftContent = null;
            IsLoadingStatusBarData = false;
            this.IsAutoMode = true;

            // The sum is reset before new paths are added, so totals from the old selection do not
            // mix with the new ones.
            if (iSumFiles != null)
            {
                iSumFiles.Reset();
                this.StartSum(this.ScannedFolderList.ToList());
            }

            this._nextButton.IsEnabled = validData();
        }

        /// <summary>
        /// IsCalculatePie stays true until a sum callback with isCompleted clears it in
        /// UpdateAutoUIWhenSumChanged.
        /// </summary>
        private void StartSum(IList<string> paths)
        {
            if (iSumFiles == null)
            {
                return;
            }

            this.IsCalculatePie = true;
            iSumFiles.AddFiles(paths);
        }

        /// <summary>
        /// Merge paths in manual and auto mode
        /// </summary>
        /// <returns></returns>
        private IList<string> GetMergedPaths()
        {
            IList<string> mergedPaths = new List<string>();
            if (this.IsAutoMode)
            {
                mergedPaths = this.ScannedFolderList.ToList();
            }
            else
            {
                Collection<string> checkedFolders = _iUserControlFilesExplorer.GetCheckedPaths();
                if (checkedFolders != null)
                {
                    mergedPaths = checkedFolders.ToList();
                }
            }

            return mergedPaths;
        }

        #endregion

        #region Events handler

        private void autoSearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Integer division by ten happens before the result is stored as a double, so a
            // reported value of 537 shows as 53, with the remainder dropped.
            this.ProgressPercentage = e.ProgressPercentage / 10;
        }

        /// <summary>
        /// Runs when the scan worker finishes. Progress is forced to 100 whether the scan completed
        /// or was cancelled; results are read only when it was not cancelled, because e.Result is
        /// left unset on the cancel path.
        /// </summary>
        private void autoSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.ProgressPercentage = 100;

            LogHelper.Log("autoSearchWorker_RunWorkerCompleted, Current progress percentage is 100");

            if (e.Cancelled == true)
            {
                LogHelper.Log("autoSearchWorker cancelled");
            }
            else
            {
                dynamic list = e.Result;
                this.AddPathsToScannedContainer(list);
            }

            // A restart requested while the scan was running (see OnAutoSearch) starts the new
            // scan here, before the rest of this handler resets the sum on the current list.
            if (this.AutoSearchFlag)
            {
                this.OnAutoSearch();
            }

			this.IsFinishAutoSearch = true;
			_nextButton.IsEnabled = this.validData();        
            // The sum is always restarted on the final folder list, so the pie matches what the
            // scan found.
            if (iSumFiles != null)
            {
                iSumFiles.Reset();
                this.StartSum(this.ScannedFolderList.ToList());
            }
        }

        /// <summary>
        /// Runs on the worker thread. It polls the native scanner every 500 ms, reports its raw
        /// progress value, and stops the scanner as soon as cancellation is requested, so the
        /// scanner is stopped before this method returns.
        /// </summary>
        private void autoSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _nextButton.IsEnabled = false;
            this.IsFinishAutoSearch = false;
            this.ProgressPercentage = 0;
            
            this.iPathScanner.StartScanning();
            while(this.iPathScanner.IsScanning())
            {
                if (autoSearchWorker.CancellationPending == true)
                {
                    this.iPathScanner.StopScanning();
                    e.Cancel = true;
                    return;
                }

                Thread.Sleep(500);
                autoSearchWorker.ReportProgress(this.iPathScanner.GetCurrentProgressValue());
            }
            // Read only after IsScanning turns false. The value is used later as a dynamic array
            // (Length and an indexer) in AddPathsToScannedContainer.
            e.Result = this.iPathScanner.GetFoundMultimediaPaths();
			return;
        }

        /// <summary>
        /// Appends scanned paths without duplicates, with CommonProvider.IsContains deciding what
        /// counts as a duplicate. Paths already in the list stay where they are.
        /// </summary>
        private void AddPathsToScannedContainer(dynamic list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                string path = list[i];
                if (!CommonProvider.IsContains(this.ScannedFolderList, path))
                {
                    this.ScannedFolderList.Add(path);
                }
            }
        }

        /// <summary>
        /// Get library category and checked status(if there is no category, no need to check folders in the library)
        /// Scan user library
        /// </summary>
        /// <returns></returns>
        private IList<string> GetFilteredLibraryPaths()
        {
            // Result starts empty and is returned as is on systems whose major OS version is below
            // 6.
            IList<string> libraryPaths = new List<string>();
            if (Environment.OSVersion.Version.Major < 6)   //only win7 or later versions support library
            {
                return libraryPaths;
            }

            // Each checked category adds the folders of its matching shell library, opened
            // read-only; a folder listed in more than one library appears once per library. Any
            // exception is swallowed, so the list keeps whatever was added before the failure.
            try
            {
                AutoSearchCategoryInfo imgInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Photo);
                if (imgInfo != null && imgInfo.IsChecked)
                {
                    using (ShellLibrary library = ShellLibrary.Load(KnownFolders.PicturesLibrary, true))
                    {
                        foreach (ShellFileSystemFolder folder in library)
                        {
                            libraryPaths.Add(folder.Path);
                        }
                    } 
                }

                AutoSearchCategoryInfo videoInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Video);
                if (videoInfo != null && videoInfo.IsChecked)
                {
                    using (ShellLibrary library = ShellLibrary.Load(KnownFolders.VideosLibrary, true))
                    {
                        foreach (ShellFileSystemFolder folder in library)
                        {
                            libraryPaths.Add(folder.Path);
                        }
                    } 
                }

                AutoSearchCategoryInfo musicInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Music);
                if (musicInfo != null && musicInfo.IsChecked)
                {
                    using (ShellLibrary library = ShellLibrary.Load(KnownFolders.MusicLibrary, true))
                    {
                        foreach (ShellFileSystemFolder folder in library)
                        {
                            libraryPaths.Add(folder.Path);
                        }
                    } 
                }

                AutoSearchCategoryInfo docInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Document);
                if (docInfo != null && docInfo.IsChecked)
                {
                    using (ShellLibrary library = ShellLibrary.Load(KnownFolders.DocumentsLibrary, true))
                    {
                        foreach (ShellFileSystemFolder folder in library)
                        {
                            libraryPaths.Add(folder.Path);
                        }
                    } 
                } 
            }
            catch
            {

            }

            return libraryPaths;
        }

        /// <summary>
        /// Runs only in manual mode after the explorer has loaded; both conditions are needed
        /// because the worker reads the tree's checked paths. The scanned list is copied before the
        /// worker starts, so later changes to ScannedFolderList on the UI thread do not affect the
        /// running sync.
        /// </summary>
        private void TriggerManualMode()
        {
            if (!this.IsAutoMode && this.IsLoadDataCompleted)
            {
                if (iSumFiles != null)
                {
                    this.iSumFiles.Reset();
                }
                
                IEnumerable<string> scannedFolders = this.ScannedFolderList.ToList();
                // Handlers are attached per run and removed in loadTreeWorker_RunWorkerCompleted,
                // so the shared loadTreeWorker never carries more than one set of handlers between
                // runs.
                this.loadTreeWorker.DoWork +=new DoWorkEventHandler(loadTreeWorker_DoWork);
                this.loadTreeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadTreeWorker_RunWorkerCompleted);
                this.loadTreeWorker.RunWorkerAsync(scannedFolders);
            }
        }

        /// <summary>
        /// Marks the tree sync as finished. If OnGotoAutoUI deferred a switch to auto meanwhile,
        /// the switch is carried out now and the mask it showed is removed.
        /// </summary>
        private void loadTreeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.loadTreeWorker.DoWork -= new DoWorkEventHandler(loadTreeWorker_DoWork);
            this.loadTreeWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(loadTreeWorker_RunWorkerCompleted);

            this.isSumFinished = true;
            if (this.waitForSumFlag)
            {
                this.waitForSumFlag = false;
                this.IsAutoScanEnabled = true;
                this.GotoAutoUI();
                this._iUserControlFilesExplorer.HideMask();
            }

            _nextButton.IsEnabled = this.validData();
        }

        /// <summary>
        /// Do when there is path changes in manual mode
        /// (Select the tree items)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loadTreeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.isSumFinished = false;

            bool isSumFiles = false;
            this._iUserControlFilesExplorer.EnableSumFiles();
            Collection<string> treeCheckedPaths = null;
            // The call blocks until the UI thread has run this delegate, so treeCheckedPaths and
            // isSumFiles are filled before they are used below.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate 
            {
                this.IsAutoScanEnabled = false;
                _nextButton.IsEnabled = false;
                this._iUserControlFilesExplorer.ShowMask();
                isSumFiles = _iUserControlFilesExplorer.IsSumFiles;
                treeCheckedPaths = _iUserControlFilesExplorer.GetCheckedPaths();
                return;
            } ));

            // Argument is the list snapshot passed by TriggerManualMode.
            IEnumerable<string> listViewCheckedPaths = e.Argument as IEnumerable<string>;
            IList<string> addedPaths = new List<string>(listViewCheckedPaths);
            IList<string> removedPaths = new List<string>();
            if (treeCheckedPaths != null)
            {
                bool foundItemFlag = false;
                foreach (string treePath in treeCheckedPaths)
                {
                    foundItemFlag = false;
                    foreach (string foundFolder in addedPaths)
                    {
                        if (string.Compare(treePath, foundFolder, true) == 0)
                        {
                            foundItemFlag = true;
                            break;
                        }
                    }

                    if (foundItemFlag == false)
                    {
                        removedPaths.Add(treePath);
                    }
                }
            }

            _iUserControlFilesExplorer.SetCheckedItems(addedPaths, true);
            _iUserControlFilesExplorer.SetUnCheckedItems(removedPaths);

            // Re-enables scanning and Next on the UI thread only after all check and uncheck calls
            // have returned, then refreshes the file view and removes the mask.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                new Action(delegate
                {
                    this.IsAutoScanEnabled = true;
                    _nextButton.IsEnabled = this.validData();
                    _iUserControlFilesExplorer.RefreshFileViewCheckStatus("");
                    this._iUserControlFilesExplorer.HideMask();
                    return;
                }));
        }

        /// <summary>
        /// Update when sum changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        /// <param name="isCompleted"></param>
        private void iSumFiles_FolderScanCompleted(object sender, SumaryInfo info, bool isCompleted)
        {
            Trace.WriteLine("Receive scan completed callback, isCompleted: " + isCompleted);
            if (info == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate()
            {
                this.UpdateAutoUIWhenSumChanged(sender, info, isCompleted);
                this.UpdateManualUIWhenSumChanged(sender, info, isCompleted);
                return;
            }));

            Trace.WriteLine("Leave scan completed callback");
        }

        /// <summary>
        /// Update when sum changes in manual search mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        /// <param name="isCompleted"></param>
        private void UpdateManualUIWhenSumChanged(object sender, SumaryInfo info, bool isCompleted)
        {
            if (this.isAutoMode)
            {
                return;
            }

            if (info.TotalFileCount == 0 && info.TotalFolderCount == 0 && info.TotalFileSize == 0)
            {
                this.LeftContent = null;
                this.IsLoadingStatusBarData = false;
            }
            else
            {
                this.LeftContent = String.Format("{0} {1} | {2} {3} | {4}",
                    info.TotalFileCount,
                    Utilities.UtilityFunctions.GetSingularOrPluralString(info.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                    info.TotalFolderCount,
                    Utilities.UtilityFunctions.GetSingularOrPluralString(info.TotalFolderCount, "IDS_FOLDER", "IDS_FOLDERS"),
                    TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(info.TotalFileSize));

                this.IsLoadingStatusBarData = !isCompleted;
            }

            this.TotalSrcSize = info.TotalFileSize;
        }

        /// <summary>
        /// Time of the last pie refresh. MinValue makes the first call count as overdue, so the pie
        /// refreshes immediately.
        /// </summary>
        private DateTime spanSecond = DateTime.MinValue;

        /// <summary>
        /// Update when sum changes in auto search mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        /// <param name="isCompleted"></param>
        private void UpdatePieUIWhenSumChanged(object sender, SumaryInfo info, bool isCompleted)
        {
            DateTime utcNow = DateTime.Now;
            // Slices are redrawn through RefreshCapacity at most once every five seconds while a
            // sum runs, plus once at completion; counts, sizes and text still update on every
            // callback.
            bool timerRefreshFlag = ((TimeSpan)utcNow.Subtract(spanSecond)).TotalSeconds >= 5;
            if (timerRefreshFlag)
            {
                spanSecond = utcNow;
            }

            AutoSearchCategoryInfo musicInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Music);
            AutoSearchCategoryInfo videoInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Video);
            AutoSearchCategoryInfo photoInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Photo);
            AutoSearchCategoryInfo docInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Document);
            AutoSearchCategoryInfo otherInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Unknown);

            //certainly positive number, musicInfo.Size and checked/unchecked status have no relationships
            double totalSize = (double)info.TotalFileSize;

            //subtract the sizes of all unchecked categories and keep the checked ones
            totalSize -= ((musicInfo == null || !musicInfo.IsChecked) ? (double)info.MusicInfo.FileSize : 0) +
                              ((videoInfo == null || !videoInfo.IsChecked) ? (double)info.VideoInfo.FileSize : 0) +
                              ((photoInfo == null || !photoInfo.IsChecked) ? (double)info.PhotoInfo.FileSize : 0) +
                              ((docInfo == null || !docInfo.IsChecked) ? (double)info.DocumentInfo.FileSize : 0);

            //Calculate percentages based on positive total size
            double musicPercent = 0;
            if (totalSize > 0)
            {
                musicPercent = (double)info.MusicInfo.FileSize / totalSize * 100;

                //0< musicPercent <1 should be changed to 1
                //when source size is not 0 but is small enough to be less than 1%, min value is 1
                musicPercent = (musicPercent > 0 && musicPercent < 1) ? 1 : musicPercent;
                //ignore decimal part
                musicPercent = Math.Floor(musicPercent);
            }

            double videoPercent = 0;
            if (totalSize > 0)
            {
                videoPercent = (double)info.VideoInfo.FileSize / totalSize * 100;

                //0< videoPercent <1 should be changed to 1
                //when source size is not 0 but is small enough to be less than 1%, min value is 1
                videoPercent = (videoPercent > 0 && videoPercent < 1) ? 1 : videoPercent;

                //ignore decimal part
                videoPercent = Math.Floor(videoPercent);
            }

            double photoPercent = 0;
            if (totalSize > 0)
            {
                photoPercent = (double)info.PhotoInfo.FileSize / totalSize * 100;

                //0< photoPercent <1 should be changed to 1
                //when source size is not 0 but is small enough to be less than 1%, min value is 1
                photoPercent = (photoPercent > 0 && photoPercent < 1) ? 1 : photoPercent;

                //ignore decimal part
                photoPercent = Math.Floor(photoPercent);
            }

            double docPercent = 0;
            if (totalSize > 0)
            {
                docPercent = (double)info.DocumentInfo.FileSize / totalSize * 100;

                //0< docPercent <1 should be changed to 1
                //when source size is not 0 but is small enough to be less than 1%, min value is 1
                docPercent = (docPercent > 0 && docPercent < 1) ? 1 : docPercent;

                //ignore decimal part
                docPercent = Math.Floor(docPercent);
            }

            // Other is whatever is left after the four media categories, and it is measured
            // against the same reduced base as the media slices.
            long object_size = info.TotalFileSize -
                info.PhotoInfo.FileSize -
                info.VideoInfo.FileSize -
                info.MusicInfo.FileSize -
                info.DocumentInfo.FileSize;
            double otherPercent = 0;
            if (totalSize > 0)
            {
                otherPercent = (double)(object_size) / totalSize * 100;
                //0< otherPercent <1 should be changed to 1
                //when source size is not 0 but is small enough to be less than 1%, min value is 1
                otherPercent = (otherPercent > 0 && otherPercent < 1) ? 1 : otherPercent;

                //ignore decimal part
                otherPercent = Math.Floor(otherPercent);
            }

            // Checked categories take their count, size and slice from the summary; unchecked ones
            // are reset instead. The same pattern repeats for video, photo and documents below.
            if (musicInfo != null)
            {
                if (musicInfo.IsChecked)
                {
                    musicInfo.TotalFileCount = info.MusicInfo.FileCount;
                    musicInfo.FileSize = info.MusicInfo.FileSize;
                    musicInfo.Capacity = musicPercent;

                    if (isCompleted || timerRefreshFlag)
                    {
                        musicInfo.RefreshCapacity();
                    }

                    // Text reads "count file(s) | size" using categoryContentStringFormat.
                    musicInfo.CategoryContent = String.Format(categoryContentStringFormat,
                                        musicInfo.TotalFileCount,
                                        Utilities.UtilityFunctions.GetSingularOrPluralString(musicInfo.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                                        musicInfo.FileSize.ToFileSize());
                }
                else
                {
                    musicInfo.Reset();
                }
            }

            if (videoInfo != null)
            {
                if (videoInfo.IsChecked)
                {
                    videoInfo.TotalFileCount = info.VideoInfo.FileCount;
                    videoInfo.FileSize = info.VideoInfo.FileSize;
                    videoInfo.Capacity = videoPercent;

                    if (isCompleted || timerRefreshFlag)
                    {
                        videoInfo.RefreshCapacity();
                    }

                    videoInfo.CategoryContent = String.Format(categoryContentStringFormat,
                                        videoInfo.TotalFileCount,
                                        Utilities.UtilityFunctions.GetSingularOrPluralString(videoInfo.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                                        videoInfo.FileSize.ToFileSize());
                }
                else
                {
                    videoInfo.Reset();
                }
            }

            if (photoInfo != null)
            {
                if (photoInfo.IsChecked)
                {
                    photoInfo.TotalFileCount = info.PhotoInfo.FileCount;
                    photoInfo.FileSize = info.PhotoInfo.FileSize;
                    photoInfo.Capacity = photoPercent;

                    if (isCompleted || timerRefreshFlag)
                    {
                        photoInfo.RefreshCapacity();
                    }

                    photoInfo.CategoryContent = String.Format(categoryContentStringFormat,
                                        photoInfo.TotalFileCount,
                                        Utilities.UtilityFunctions.GetSingularOrPluralString(photoInfo.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                                        photoInfo.FileSize.ToFileSize());
                }
                else
                {
                    photoInfo.Reset();
                }
            }

            if (docInfo != null)
            {
                if (docInfo.IsChecked)
                {
                    docInfo.TotalFileCount = info.DocumentInfo.FileCount;
                    docInfo.FileSize = info.DocumentInfo.FileSize;
                    docInfo.Capacity = docPercent;

                    if (isCompleted || timerRefreshFlag)
                    {
                        docInfo.RefreshCapacity();
                    }

                    docInfo.CategoryContent = String.Format(categoryContentStringFormat,
                                        docInfo.TotalFileCount,
                                        Utilities.UtilityFunctions.GetSingularOrPluralString(docInfo.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                                        docInfo.FileSize.ToFileSize());
                }
                else
                {
                    docInfo.Reset();
                }
            }

            if (otherInfo != null)
            {
                // The Other item starts unchecked (see autoSearchMediaTypes), so this branch runs
                // only if something checks it; its count and size are the totals minus the four
                // media categories.
                if (otherInfo.IsChecked)
                {
                    otherInfo.TotalFileCount = info.TotalFileCount -
                        info.PhotoInfo.FileCount -
                        info.VideoInfo.FileCount -
                        info.MusicInfo.FileCount -
                        info.DocumentInfo.FileCount;
                    otherInfo.FileSize = info.TotalFileSize -
                        info.PhotoInfo.FileSize -
                        info.VideoInfo.FileSize -
                        info.MusicInfo.FileSize -
                        info.DocumentInfo.FileSize;

                    // When every media slice is zero, Other fills the whole pie instead of its
                    // computed share, so the chart is never empty.
                    if ((double)0 == musicInfo.Capacity && (double)0 == videoInfo.Capacity && (double)0 == photoInfo.Capacity && (double)0 == docInfo.Capacity)
                    {
                        //display other files only when all categories checked status are of false
                        otherInfo.Capacity = 100;
                    }
                    else
                    {
                        otherInfo.Capacity = otherPercent;
                    }

                    if (isCompleted || timerRefreshFlag)
                    {
                        otherInfo.RefreshCapacity();
                    }

                    otherInfo.CategoryContent = String.Format(categoryContentStringFormat,
                                        otherInfo.TotalFileCount,
                                        Utilities.UtilityFunctions.GetSingularOrPluralString(otherInfo.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                                        otherInfo.FileSize.ToFileSize());
                }
                else
                {
                    otherInfo.Reset();
                }
            }
        }

        /// <summary>
        /// Update when sum changes in manual and auto mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        /// <param name="isCompleted"></param>
        private void UpdateAutoUIWhenSumChanged(object sender, SumaryInfo info, bool isCompleted)
        {
            if (this.isAutoMode)
            {
                this.LeftContent = null; this.IsLoadingStatusBarData = false;
                this.UpdatePieUIWhenSumChanged(sender, info, isCompleted);
            }

            AutoSearchCategoryInfo musicInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Music);
            AutoSearchCategoryInfo videoInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Video);
            AutoSearchCategoryInfo photoInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Photo);
            AutoSearchCategoryInfo docInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Document);
            AutoSearchCategoryInfo otherInfo = autoSearchMediaTypes.First(item => item.Category == AutoSearchCategoryInfo.CategoryType.Unknown);
            if (!musicInfo.IsChecked && !videoInfo.IsChecked && !photoInfo.IsChecked && !docInfo.IsChecked && !otherInfo.IsChecked)
            {
                this.SearchedContentInfo = String.Format("{0} {1} | {2} {3} | {4}", 0,
                                Utilities.UtilityFunctions.GetSingularOrPluralString(0, "IDS_1_FILE", "IDS_N_FILES"),
                                0, 
                                Utilities.UtilityFunctions.GetSingularOrPluralString(0, "IDS_FOLDER", "IDS_FOLDERS"),
                                TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(0L));
            }
            else
            {
                this.SearchedContentInfo = String.Format("{0} {1} | {2} {3} | {4}", info.TotalFileCount,
                                Utilities.UtilityFunctions.GetSingularOrPluralString(info.TotalFileCount, "IDS_1_FILE", "IDS_N_FILES"),
                                info.TotalFolderCount, 
                                Utilities.UtilityFunctions.GetSingularOrPluralString(info.TotalFolderCount, "IDS_FOLDER", "IDS_FOLDERS"),
                                TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(info.TotalFileSize));
            }

            // Only the final callback ends the calculating state that StartSum or OnAutoSearch
            // set.
            if (isCompleted)
            {
                this.IsCalculatePie = false;
            }
        }
        #endregion



        #region INavigationStepController Members

        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Everything except the analytics page view happens only on the first entry. Category
        /// state is taken from the job data before the explorer loads, because loadFilesExplorer
        /// may switch to manual mode when the job carries custom paths, and the mode check below
        /// depends on that.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            TalriZa.Common.AnalyticsHelper.TrackPageView(TalriZa.Common.AnalyticsHelper.Screens.FileBackupSourceSelection);
            if (isFirst)
            {
                // Throws when the step carries no UIJobData with data, so this page cannot start
                // without a job.
                UIJobData uiIobData = stepMyself.UserData as UIJobData;
                if (uiIobData == null || uiIobData.Data == null)
                    throw new System.ArgumentNullException("userData", "should be class UIJobData");
                //Update Categarories 
                //sometime this data would be used start the backup from outside app
                //for these, the FileTypeItemsIGetNames must be updated first, then you can update xxCaptionChecked, xxCaptionValue

                UpdateFileTypeItemsFromJobData(uiIobData);
                OnPropertyChanged("IsEnableAddSpecificFilesAndFolders");

                // Reset so loadFilesExplorer actually loads the explorer instead of returning
                // early after an earlier load.
                IsSelectedFilesOrFolders = true;
                _isFileExplorerLoaded = false;
                loadFilesExplorer();

                if (isAutoMode)
                {
                    this.OnAutoSearch();
                }
                else
                {
                    this.OnManualSearch();
                }

                _nextButton.IsEnabled = this.validData();
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Writes the chosen source into the job. The collection is handed to the job and then
        /// released with DisposeCOMObject, so it is not used after SetCollection. With All Files
        /// chosen, the job is also told to exclude files that cannot be read.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            UIJobData uiIobData = stepMyself.UserData as UIJobData;
            if (uiIobData == null || uiIobData.Data == null)
                throw new System.ArgumentNullException("userData", "uiIobData or uiIobData.Data is null");

            NBEngineLib.IJobData jd = uiIobData.Data;
            {
                NBEngineLib.INBCollection source = GetFileTypeItemsNBCollection();
                jd.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, source);
                TalriZa.Common.UtilityFunctions.DisposeCOMObject(source);
                //For advanced option , exclude no read permission files
                if (AllFilesItem.IsChecked == true)
                    jd.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_EXCLUDE_NO_READ_PERMISSION_FILES, true);
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Updates the custom item from the current selection before validating, so a selection
        /// made after the last check still counts; returns Failed when validData finds nothing to
        /// back up.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            SelectTypeByPaths();
            if (!validData())
                return ResultCode.Failed;
            else
                return ResultCode.OK;
        }

        /// <summary>
        /// Clearing AutoSearchFlag after cancelling stops the completion handler from starting a
        /// new scan after the wizard has closed. The explorer sum and the page's sum are both
        /// stopped as well.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            if (this.autoSearchWorker.IsBusy)
            {
                this.autoSearchWorker.CancelAsync();
                this.AutoSearchFlag = false;
            }

            this._iUserControlFilesExplorer.DisableSumFiles();

            if (this.iSumFiles != null)
            {
                this.iSumFiles.Reset();
            }

            return ResultCode.OK;
        }

        #endregion



        /// <summary>
        /// Also raises two dependent property names so their bindings are refreshed together with
        /// this flag.
        /// </summary>
        public bool IsSelectedFilesOrFolders
        {
            get { return _isSelectedFilesOrFolders; }
            set
            {
                _isSelectedFilesOrFolders = value;
                OnPropertyChanged("IsSelectedFilesOrFolders");
                OnPropertyChanged("SelectFilesOrFolderString");
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Set from manual-mode sum callbacks, including when totals are zero.
        /// </summary>
        public long TotalSrcSize
        {
            get { return _totalSrcSize; }
            set { _totalSrcSize = value; OnPropertyChanged("TotalSrcSize"); }
        }

        /// <summary>
        /// Created on first use and then reused; SelectFilesOrFolderCommand below returns a new
        /// command on every read.
        /// </summary>
        public ICommand CheckedChangedCommand
        {
            get
            {
                if (_checkedChangedCommand == null)
                    _checkedChangedCommand = new DelegateCommand<object>(OnCheckedChangedCommand, CanExcute);
                return _checkedChangedCommand;
            }
        }

        #region Members

        /// <summary>
        /// Arguments: file count, localized file/files word, formatted size.
        /// </summary>
        private string categoryContentStringFormat = "{0} {1} | {2}";
        /// <summary>
        /// Defaults to auto mode; loadFilesExplorer and OnManualSearch are the only shown paths
        /// that turn it off.
        /// </summary>
        private bool isAutoMode = true;
        private bool isAutoScanEnabled = true;
        private bool isLoadDataCompleted = false;
        /// <summary>
        /// True until a tree sync starts, so OnGotoAutoUI does not defer when no sync has run.
        /// </summary>
        private bool isSumFinished = true;

        private ObservableCollection<string> scannedFolderList = new ObservableCollection<string>();

        private double progressPercentage = 0.0;
       
        private bool isShowListBox = true;

        private bool isCalculatePie;

        /// <summary>
        /// Four media categories start checked and take part in the scan, while Other starts
        /// unchecked and hidden with the full pie. All five entries must stay present, because the
        /// code looks up each of them with First, which throws when one is missing.
        /// </summary>
        private ObservableCollection<AutoSearchCategoryInfo> autoSearchMediaTypes = new ObservableCollection<AutoSearchCategoryInfo>()
        {
            new AutoSearchCategoryInfo()
            {
                IsChecked = true,
                Category = AutoSearchCategoryInfo.CategoryType.Photo,
                Name = TalriZa.Common.UtilityFunctions.LoadString("IDS_PHOTOS"),
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_PHOTOSSELECTEDL"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_PHOTOSNORMAL"),
                HoverImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_PHOTOSSELECTEDL"),
                Capacity = 0
            },
            new AutoSearchCategoryInfo()
            {
                IsChecked = true,
                Category = AutoSearchCategoryInfo.CategoryType.Video,
                Name = TalriZa.Common.UtilityFunctions.LoadString("IDS_VIDEOS"),
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_VIDEOSSELECTED"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_VIDEOSNORMAL"),
                HoverImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_VIDEOSSELECTED"),
                Capacity = 0
            },
            new AutoSearchCategoryInfo()
            {
                IsChecked = true,
                Category = AutoSearchCategoryInfo.CategoryType.Music,
                Name = TalriZa.Common.UtilityFunctions.LoadString("IDS_MUSICS"),
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_MUSICSELECTED"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_MUSICNORMAL"),
                HoverImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_MUSICSELECTED"),
                Capacity = 0
            },
            new AutoSearchCategoryInfo()
            {
                IsChecked = true,
                Category = AutoSearchCategoryInfo.CategoryType.Document,
                Name = TalriZa.Common.UtilityFunctions.LoadString("IDS_DOCUMENTS"),
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_DOCSELECTED"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_DOCNORMAL"),
                HoverImage = TalriZa.Common.UtilityFunctions.LoadImageSource("IMG_BACKUP_DOCSELECTED"),
                Capacity = 0
            },
            new AutoSearchCategoryInfo()
            {
                IsChecked = false,
                Category = AutoSearchCategoryInfo.CategoryType.Unknown,
                Name = "Other",
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("File_Doc"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("File_Doc"),
                HoverImage = TalriZa.Common.UtilityFunctions.LoadImageSource("File_Doc"),
                Capacity = 100,
                IsDisplay = false
            }
        };

        /// <summary>
        /// Restart request for the scan worker; OnAutoSearch clears it on every call and sets it
        /// only when a running scan is cancelled.
        /// </summary>
        private bool autoSearchFlag = true;

        private BackgroundWorker autoSearchWorker;

        /// <summary>
        /// Initial summary of zero files, folders and size, shown before any sum reports.
        /// </summary>
        private string searchedContentInfo = String.Format("{0} {1} | {2} {3} | {4}", 0, TalriZa.Common.UtilityFunctions.LoadString("IDS_FILES"),
                                0, TalriZa.Common.UtilityFunctions.LoadString("IDS_FOLDERS"),
                                TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(0L));

        private FolderScannerEngineLib.IPathScanner iPathScanner = new FolderScannerEngineLib.PathScanner();


        /// <summary>
        /// One worker is reused for every tree sync; its handlers are attached per run in
        /// TriggerManualMode.
        /// </summary>
        private BackgroundWorker loadTreeWorker = new BackgroundWorker();
    

        private bool isFinishAutoSearch;

        /// <summary>
        /// Set when a switch to auto has to wait for the tree sync to finish; read and cleared by
        /// loadTreeWorker_RunWorkerCompleted.
        /// </summary>
        private bool waitForSumFlag = false;

        private IUserControlFilesExplorer _iUserControlFilesExplorer;
        private WizardButtonInfo _nextButton;

        private long _totalSrcSize;             // Added for other source size

        private ICommand _checkedChangedCommand;

        private bool _isSelectedFilesOrFolders = true;

        private ISumFiles iSumFiles;
        #endregion
        #region Advanced Options
        /// <summary>
        /// Load All Categories
        /// </summary>
        private ObservableCollection<FileTypeItem> _categoryItems = new ObservableCollection<FileTypeItem>();
        /// <summary>
        /// Parent of the four category items; when it is checked, SaveData and validData ignore
        /// every other choice.
        /// </summary>
        public FileTypeItem AllFilesItem { get; set; }
        /// <summary>
        /// The option to pick specific files and folders is offered only while All Files is
        /// unchecked.
        /// </summary>
        public bool IsEnableAddSpecificFilesAndFolders
        {
            get
            {
                return AllFilesItem.IsChecked == false;
            }
        }

        public ObservableCollection<FileTypeItem> CategoryItems
        {
            get { return _categoryItems; }
            set
            {
                if (_categoryItems != value)
                {
                    _categoryItems = value;
                }
            }
        }
        private bool _isFileExplorerLoaded;
        public ICommand SelectFilesOrFolderCommand
        {
            get
            {
                return new DelegateCommand(OnSelectFilesOrFolderCommand, CanExcute);
            }
        }
        /// <summary>
        /// Holds hand-picked paths. It is not in CategoryItems and not added as a child of
        /// AllFilesItem, so SaveData adds it separately, and only when it has paths.
        /// </summary>
        private FileTypeItem _itemCustom;

        /// <summary>
        /// When selected spec files or folders init _itemCustom
        /// </summary>
        /// <param name="checkedPaths"></param>
        public void RefreshSource(Array checkedPaths)
        {
            if (checkedPaths == null || checkedPaths.Length == 0)
                return;
            IsSelectedFilesOrFolders = true;
            IEnumerable<string> paths = checkedPaths.Cast<string>();
            Trace.WriteLine("RefreshSource:" + paths.FirstOrDefault());
            _itemCustom.IsChecked = true;
            _itemCustom.IsDefault = false;
            _itemCustom.Paths = new System.Collections.Generic.List<string>(paths);
            if (!_isFileExplorerLoaded)
            {
                Trace.WriteLine("loadFilesExplorer:");
                loadFilesExplorer();
                return;
            }
            Trace.WriteLine("SetCheckedItems:");
            _iUserControlFilesExplorer.SetCheckedItems(paths);
        }


        #region Initialize
        /// <summary>
        /// Init All categories
        /// </summary>
        private void init()
        {
            //All Files
            AllFilesItem = new FileTypeItem(null, NBEngineLib.PATHLIST_TYPE.AllLocalFiles,
                TalriZa.Common.UtilityFunctions.LoadString("IDS_ALL_FILES"),
                TalriZa.Common.UtilityFunctions.LoadString("IDS_ALL_FILES_DESC"))
            {
                IsDefault = true,
                IsChecked = false,
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Folder_Checked"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Folder_Normal")
            };

            //Documents
            FileTypeItem itemDoc = new FileTypeItem(AllFilesItem, NBEngineLib.PATHLIST_TYPE.Documents,
                TalriZa.Common.UtilityFunctions.LoadString("IDS_DOCUMENTS"),
                TalriZa.Common.UtilityFunctions.LoadString("IDS_DOCUMENTSLIB_DESC"))
            {
                IsDefault = true,
                IsChecked = false,
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Documents_Checked"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Documents_Normal"),
            };
            AllFilesItem.AddChild(itemDoc);
            CategoryItems.Add(itemDoc);

            //Music
            FileTypeItem itemAudio = new FileTypeItem(AllFilesItem, NBEngineLib.PATHLIST_TYPE.Music,
                TalriZa.Common.UtilityFunctions.LoadString("IDS_MUSIC"),
                TalriZa.Common.UtilityFunctions.LoadString("IDS_MUSICLIB_DESC"))
            {
                IsDefault = true,
                IsChecked = false,
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Music_Checked"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Music_Normal"),
            };
            AllFilesItem.AddChild(itemAudio);
            CategoryItems.Add(itemAudio);

            //Images
            FileTypeItem itemImages = new FileTypeItem(AllFilesItem, NBEngineLib.PATHLIST_TYPE.Images,
                TalriZa.Common.UtilityFunctions.LoadString("IDS_IMAGES"),
                TalriZa.Common.UtilityFunctions.LoadString("IDS_IMAGESLIB_DESC"))
            {
                IsDefault = true,
                IsChecked = false,
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Pictures_Checked"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Pictures_Normal"),
            };
            AllFilesItem.AddChild(itemImages);
            CategoryItems.Add(itemImages);
            //Movies
            FileTypeItem itemMovie = new FileTypeItem(AllFilesItem, NBEngineLib.PATHLIST_TYPE.Videos,
                TalriZa.Common.UtilityFunctions.LoadString("IDS_VIDEOS"),
                TalriZa.Common.UtilityFunctions.LoadString("IDS_VIDEOSLIB_DESC"))
            {
                IsDefault = true,
                IsChecked = false,
                CheckedImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Movie_Checked"),
                NormalImage = TalriZa.Common.UtilityFunctions.LoadImageSource("Movie_Normal"),
            };
            AllFilesItem.AddChild(itemMovie);
            CategoryItems.Add(itemMovie);

            //Custom
            _itemCustom = new FileTypeItem(AllFilesItem, NBEngineLib.PATHLIST_TYPE.Custom,
                TalriZa.Common.UtilityFunctions.LoadString("IDS_CUSTOM"), null)
            {
                IsDefault = false
            };
        }
        #endregion

        /// <summary>
        /// The same command either opens the explorer or, when the flag is off, reads the current
        /// selection into the custom item.
        /// </summary>
        void OnSelectFilesOrFolderCommand()
        {
            if (IsSelectedFilesOrFolders)
            {
                loadFilesExplorer();
            }
            else
            {
                SelectTypeByPaths();
            }
        }

        /// <summary>
        /// Runs once per load, guarded by _isFileExplorerLoaded, which LoadData resets. When saved
        /// custom paths exist, they replace the scanned list and the page starts in manual mode
        /// with the auto search marked finished.
        /// </summary>
        private void loadFilesExplorer()
        {
            if (_isFileExplorerLoaded)
                return;
            var dataSourceSrc = new FileBackupDataFactory();
            _iUserControlFilesExplorer.LoadDataSource(dataSourceSrc.InitDefaultDataSource(null, true));
            if (_itemCustom.IsChecked == true && _itemCustom.Paths != null)
            {
                IsAutoMode = false;
                IsFinishAutoSearch = true;
                ScannedFolderList = new ObservableCollection<string>(_itemCustom.Paths);
            }
            _isFileExplorerLoaded = true;
        }

        /// <summary>
        /// Copies the current selection (auto list or tree checks, depending on mode) into
        /// _itemCustom; an empty selection unchecks it and clears its paths. Does nothing until the
        /// tree has items, so a selection read too early cannot wipe the saved custom paths.
        /// </summary>
        private void SelectTypeByPaths()
        {
            if (!_iUserControlFilesExplorer.IsTreeViewItemExist)
            {
                return;
            }

            IList<string> mergedPaths = this.GetMergedPaths();

            if (mergedPaths == null || mergedPaths.Count <= 0)
            {
                _itemCustom.IsChecked = false;
                _itemCustom.Paths = null;
                return;
            }

            _itemCustom.IsChecked = true;
            _itemCustom.IsDefault = false;
            _itemCustom.Paths = new System.Collections.Generic.List<string>(mergedPaths);

            // Logs each path chosen for backup.
            if (mergedPaths.Count > 0)
            {
                Trace.WriteLine("Back up paths count: " + mergedPaths.Count);
                mergedPaths.ToList().ForEach(path =>
                {
                    Trace.WriteLine("Path to back up: " + path);
                });
            }
            else
            {
                Trace.WriteLine("There is no path to back up");
            }
            return;
        }
        #endregion

        #region Data Binding

        /// <summary>
        /// Returns the first category item of the given type; any other type, Custom included,
        /// falls back to _itemCustom.
        /// </summary>
        private FileTypeItem GetFileTypeItem(NBEngineLib.PATHLIST_TYPE eType)
        {
            //Modulize Items
            ObservableCollection<FileTypeItem> FileTypeItemsProvided
                = new ObservableCollection<FileTypeItem>(from item in CategoryItems
                                                           where item.MyFiletype == eType
                                                           select item);
            if (FileTypeItemsProvided != null && FileTypeItemsProvided.Count > 0)
                return FileTypeItemsProvided[0];
            return _itemCustom;
        }

        /// <summary>
        /// Makes the checkboxes match an existing job: everything is unchecked first, then an
        /// AllLocalFiles entry checks All Files and stops, otherwise each entry sets its item's
        /// check state (checked unless excluded), default flag and path list. Custom entries land
        /// on _itemCustom through GetFileTypeItem. Nothing changes when SourcePaths is null.
        /// </summary>
        private void UpdateFileTypeItemsFromJobData(UIJobData uiIobData)
        {
            if (uiIobData == null || uiIobData.Data == null)
                return;
            /*
              Update File types and path list. 
              What we are about to do is that
              First uncheck all types
              Second update  type base on this jobdata
              Third update path list
            */
            if (uiIobData.SourcePaths != null)
            {
                /*
                    Update file types
                */
                AllFilesItem.IsChecked = false;
                foreach (FileTypeItem item in CategoryItems)
                {
                    item.IsChecked = false;
                }

                //Some times backup data may have all files, then no need to travel
                if (uiIobData.SourcePaths.Any(o => o.MyFiletype == NBEngineLib.PATHLIST_TYPE.AllLocalFiles))
                {
                    AllFilesItem.IsChecked = true;
                    return;               //Done for this category, no need for custom category
                }

                foreach (PathListItemWrapper pathItem in uiIobData.SourcePaths)
                {
                    if (pathItem != null)
                    {
                        FileTypeItem fi = GetFileTypeItem(pathItem.MyFiletype);
                        if (fi != null)
                        {
                            fi.IsChecked = (pathItem.IsExcluded == false);
                            fi.IsDefault = pathItem.IsDefault;
                            /*
                                    Update path list  in case of custom category
                            */
                            fi.Paths = null;
                            if (pathItem.Paths != null)
                            {
                                fi.Paths = new System.Collections.Generic.List<string>();
                                foreach (PathItemWrapper actualPath in pathItem.Paths)
                                {
                                    fi.Paths.Add(actualPath.Path);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the job's source list. All Files alone replaces everything else; otherwise each
        /// checked category is added, then the custom item is refreshed from the explorer when
        /// something is selected and added only if it has at least one path.
        /// </summary>
        private NBEngineLib.INBCollection GetFileTypeItemsNBCollection()
        {
            NBEngineLib.NBCollection srcPaths =
                new NBEngineLib.NBCollection();
            NBEngineLib.IPathListItem plItem;
            if (AllFilesItem.IsChecked == true)
            {
                plItem = AllFilesItem.GetIPathListItem();
                srcPaths.Add(plItem);
                return srcPaths;
            }
            //Add all categories
            foreach (FileTypeItem fti in CategoryItems)
            {
                if (fti.MyFiletype == NBEngineLib.PATHLIST_TYPE.AllLocalFiles)
                    continue;
                if (fti.IsChecked == true)
                {
                    plItem = fti.GetIPathListItem();
                    srcPaths.Add(plItem);
                }
            }

            if (!_iUserControlFilesExplorer.IsNothingSelected)
            {
                SelectTypeByPaths();
            }

            if (_itemCustom.IsChecked == true && _itemCustom.Paths != null && _itemCustom.Paths.Count > 0)
            {
                plItem = _itemCustom.GetIPathListItem();
                srcPaths.Add(plItem);
            }

            return srcPaths;
        }

        #endregion

        #region Commands

        /// <summary>
        /// After an Advanced Options checkbox changes, refreshes the dependent enablement, updates
        /// the custom paths and re-checks Next.
        /// </summary>
        private void OnCheckedChangedCommand(object parameter)
        {
            OnPropertyChanged("IsEnableAddSpecificFilesAndFolders");
            SelectTypeByPaths();
            _nextButton.IsEnabled = this.validData();
        }

        #endregion

        private void _iUserControlFilesExplorer_FileExplorerCheckedItemChanged()
        {
            _nextButton.IsEnabled = this.validData();
        }

        private void _iUserControlFilesExplorer_FileExplorerSumFilesChanged(long filesCount, long foldersCount, long size, bool isFinished)
        {
        }

        private void _iUserControlFilesExplorer_FilesExplorerSelectedPathChanged(string SelectedPath)
        {
            _nextButton.IsEnabled = this.validData();
        }

        /// <summary>
        /// Completing the explorer load is what starts a manual-mode tree sync that was waiting for
        /// it (see TriggerManualMode).
        /// </summary>
        private void _iUserControlFilesExplorer_LoadDataCompleted()
        {
            this.IsLoadDataCompleted = true;
            this.TriggerManualMode();
        }

        private void _iUserControlFilesExplorer_LoadDataStart()
        {
            this.IsLoadDataCompleted = false;
        }

        /// <summary>
        /// The event may be raised off the UI thread; in that case the handler re-queues itself on
        /// the dispatcher and returns, so the explorer is always notified on the UI thread.
        /// </summary>
        private void OnDeviceChanged()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(OnDeviceChanged));
                return;
            }

            _iUserControlFilesExplorer.RaiseDeviceChangedEvent();
        }

        /// <summary>
        /// Decides whether Next is allowed. Any Advanced Options check (All Files or a category) is
        /// enough. Otherwise auto mode needs at least one scanned folder and manual mode needs
        /// something selected in the explorer. Example: no category checked, auto mode, empty list
        /// → false.
        /// </summary>
        private bool validData()
        {
            if (AllFilesItem.IsChecked == true)
                return true;
            if (CategoryItems.Any(o => o.IsChecked == true))
                return true;
            if (isAutoMode)
            {
                if (ScannedFolderList.Count == 0)
                {
                    return false;
                }
            }
            else
            {
                if (_iUserControlFilesExplorer.IsNothingSelected)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Detaches the scan worker's handlers and resets the shared sum factory.
        /// </summary>
        ~PageFileSourceSelectionViewModel()
        {
            this.UninitExtention();
            SumFilesFactory.Reset();
        }
    }
}
