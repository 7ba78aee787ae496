/*
 * Holds the results of a file search in a backup and lets the user pick files from them. A
 * background search delivers batches to OnSearchProgress, which adds each result to AllItems and
 * sorts it by extension into one category list: music, photo, video or document. Button commands
 * point CurrentDatasource at one of these live lists, and checkbox commands add or remove item
 * paths in the basket. SaveData copies the basket paths into a COM collection and stores it on the
 * wizard host's job data. SearchItemInBackup clears the basket and, for a non-empty search word,
 * cancels the old worker and empties the lists before starting a new one.
 */
namespace TalriZa.Common.Controls
{
    #region using

    using TalriZa.Commands;
    using TalriZa.FilesExplorer;
    using TalriZa.MediaLib;
    using TalriZa.Wizard;
    using Elterix.WPF.ViewModel.BackupAndRestore;
    using NBEngineLib;
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion using

    public class UserControlFileSearchResultViewModel : ViewModels.ViewModelBase
    {
        #region private fields

        private IWizardHost _wizardHost;
        private string _strSearchWord;
        private ObservableCollection<DataSourceBase> _currentDatasource;
        /// <summary>
        /// Every result goes into this list and into exactly one of the four category lists below,
        /// through ClassifyFile.
        /// </summary>
        private ObservableCollection<DataSourceBase> _allItems = new ObservableCollection<DataSourceBase>();
        private ObservableCollection<DataSourceBase> _musicItems = new ObservableCollection<DataSourceBase>();
        private ObservableCollection<DataSourceBase> _videoItems = new ObservableCollection<DataSourceBase>();
        private ObservableCollection<DataSourceBase> _photoItems = new ObservableCollection<DataSourceBase>();
        private ObservableCollection<DataSourceBase> _documentItems = new ObservableCollection<DataSourceBase>();
        /// <summary>
        /// Paths of the checked items; SaveData copies them into the job data.
        /// </summary>
        private ObservableCollection<string> _basketItemPaths = new ObservableCollection<string>();
        private bool _selectAllBtnChecked = false;

        /// <summary>
        /// Read once per view model from the media library singleton. A match needs entries in the
        /// leading-dot form that Path.GetExtension returns, such as ".mp3".
        /// </summary>
        private string[] _strarrAudio = MediaLibrary.Instance
                                            .GetExtensionsOfCategory(CategoryType.Audio).ToArray();

        private string[] _strarrVideo = MediaLibrary.Instance
                                            .GetExtensionsOfCategory(CategoryType.Video).ToArray();

        private string[] _strarrPhoto = MediaLibrary.Instance
                                            .GetExtensionsOfCategory(CategoryType.Image).ToArray();

        private ICommand _audioCommand;
        private ICommand _videoBtnCommand;
        private ICommand _photoBtnCommand;
        private ICommand _documentBtnCommand;
        private ICommand _allItemBtnCommand;
        private ICommand _selectAllClickedCommand;
        private ICommand _oneItemCheckedCommand;
        private BackgroundWorkerSearch _bkSearch;

        #endregion private fields

        #region public properties

        public IWizardHost WizardHost
        {
            get { return _wizardHost; }
            set { _wizardHost = value; }
        }

        public string StrSearchWord
        {
            get { return _strSearchWord; }
            set { _strSearchWord = value; }
        }

        /// <summary>
        /// The collection the view shows. Setting it raises the change notification so the bound
        /// list switches over.
        /// </summary>
        public ObservableCollection<DataSourceBase> CurrentDatasource
        {
            get { return _currentDatasource; }
            set
            {
                this._currentDatasource = value;
                OnPropertyChanged("CurrentDatasource");
            }
        }

        public ObservableCollection<DataSourceBase> AllItems
        {
            get { return _allItems; }
            set { _allItems = value; }
        }

        public ObservableCollection<DataSourceBase> MusicItems
        {
            get { return _musicItems; }
        }

        public ObservableCollection<DataSourceBase> VideoItems
        {
            get { return _videoItems; }
        }

        public ObservableCollection<DataSourceBase> PhotoItems
        {
            get { return _photoItems; }
        }

        public ObservableCollection<DataSourceBase> DocumentItems
        {
            get { return _documentItems; }
        }

        public ObservableCollection<string> BasketItemPaths
        {
            get { return _basketItemPaths; }
            set { this._basketItemPaths = value; }
        }

        /// <summary>
        /// SearchItemInBackup sets this to false before each new search.
        /// </summary>
        public bool SelectAllBtnChecked
        {
            get { return _selectAllBtnChecked; }
            set
            {
                this._selectAllBtnChecked = value;
                OnPropertyChanged("SelectAllBtnChecked");
            }
        }

        #endregion public properties

        #region Commands

        public ICommand AudioBtnCommand
        {
            get
            {
                if (_audioCommand == null)
                {
                    // Created on first access and then reused; CanExcute always returns true, so
                    // the command is always enabled.
                    _audioCommand = new DelegateCommand<object>(OnAudioBtnCommand, CanExcute);
                }

                return _audioCommand;
            }
        }

        private void OnAudioBtnCommand(object parameter)
        {
            // Assigns the live collection, not a copy, so results that arrive later still show in
            // this view.
            CurrentDatasource = _musicItems;
        }

        public ICommand VideoBtnCommand
        {
            get
            {
                if (_videoBtnCommand == null)
                {
                    _videoBtnCommand = new DelegateCommand<object>(OnVideoBtnCommand, CanExcute);
                }

                return _videoBtnCommand;
            }
        }

        private void OnVideoBtnCommand(object parameter)
        {
            CurrentDatasource = _videoItems;
        }

        public ICommand PhotoBtnCommand
        {
            get
            {
                if (_photoBtnCommand == null)
                {
                    _photoBtnCommand = new DelegateCommand<object>(OnPhotoBtnCommand, CanExcute);
                }

                return _photoBtnCommand;
            }
        }

        private void OnPhotoBtnCommand(object parameter)
        {
            CurrentDatasource = _photoItems;
        }

        public ICommand DocumentBtnCommand
        {
            get
            {
                if (_documentBtnCommand == null)
                {
                    _documentBtnCommand = new DelegateCommand<object>(OnDocumentBtnCommand, CanExcute);
                }

                return _documentBtnCommand;
            }
        }

        private void OnDocumentBtnCommand(object parameter)
        {
            CurrentDatasource = _documentItems;
        }

        public ICommand AllItemBtnCommand
        {
            get
            {
                if (_allItemBtnCommand == null)
                {
                    _allItemBtnCommand = new DelegateCommand<object>(OnAllItemBtnCommand, CanExcute);
                }

                return _allItemBtnCommand;
            }
        }

        private void OnAllItemBtnCommand(object parameter)
        {
            CurrentDatasource = _allItems;
        }

        public ICommand SelectAllClickedCommand
        {
            get
            {
                if (_selectAllClickedCommand == null)
                {
                    _selectAllClickedCommand = new DelegateCommand<object>(OnSelectAllClickedCommand, CanExcute);
                }

                return _selectAllClickedCommand;
            }
        }

        /// <summary>
        /// Applies the checkbox state only to the items in the list now shown. Checking adds each
        /// path that is not yet in the basket, and unchecking removes it. The parameter must be the
        /// CheckBox itself.
        /// </summary>
        private void OnSelectAllClickedCommand(object parameter)
        {
            var checkbox = parameter as CheckBox;

            // ToList takes a snapshot, so the loop runs over a fixed copy of the shown list.
            CurrentDatasource.ToList().ForEach(d =>
            {
                d.IsItemSelected = checkbox.IsChecked.Value;

                if (checkbox.IsChecked == true)
                {
                    if (!_basketItemPaths.Contains(d.Path))
                        _basketItemPaths.Add(d.Path);
                }
                else
                {
                    if (_basketItemPaths.Contains(d.Path))
                        _basketItemPaths.Remove(d.Path);
                }
            });
                      
        }

        public ICommand OneItemCheckedCommand
        {
            get
            {
                if (_oneItemCheckedCommand == null)
                {
                    _oneItemCheckedCommand = new DelegateCommand<object>(OnOneItemCheckedCommand, CanExcute);
                }

                return _oneItemCheckedCommand;
            }
        }

        /// <summary>
        /// The parameter must be the row's CheckBox, and its DataContext must be the row's
        /// DataSourceBase.
        /// </summary>
        private void OnOneItemCheckedCommand(object parameter)
        {
            CheckBox c = parameter as CheckBox;
            DataSourceBase dsb = c.DataContext as DataSourceBase;

            if (c.IsChecked == true)
            {
                BasketItemPaths.Add(dsb.Path);
            }
            else
            {
                if (BasketItemPaths.Contains(dsb.Path))
                    BasketItemPaths.Remove(dsb.Path);
            }
        }

        private bool CanExcute()
        {
            return true;
        }

        #endregion Commands

        #region Public method

        /// <summary>
        /// Starts on AllItems, so results appear before any category button is pressed.
        /// </summary>
        public UserControlFileSearchResultViewModel()
        {
            CurrentDatasource = _allItems;
        }

        public bool IsSearching
        {
            get
            {
                // False before any search starts, and after CancelSearch has dropped the worker.
                return (_bkSearch != null) && (_bkSearch.IsSearching);
            }
        }

        /// <summary>
        /// Called after each result batch and when the worker finishes, so bindings read
        /// IsSearching again.
        /// </summary>
        internal void OnIsSearchingChange()
        {
            this.OnPropertyChanged("IsSearching");
        }

        /// <summary>
        /// Tests audio first, then photo, then video. An extension found in more than one list goes
        /// to the first match. Anything unmatched, including a name with no extension, goes to
        /// DocumentItems. Example: "Song.MP3" gives ".MP3", which matches ".mp3" ignoring case, so
        /// the item goes to MusicItems.
        /// </summary>
        private void ClassifyFile(DataSourceBase dsb)
        {
            if (_strarrAudio.Where(s => string.Equals(s, System.IO.Path.GetExtension(dsb.DisplayName), StringComparison.OrdinalIgnoreCase)).ToList().Count > 0)
            {
                MusicItems.Add(dsb);
            }
            else if (_strarrPhoto.Where(s => string.Equals(s, System.IO.Path.GetExtension(dsb.DisplayName), StringComparison.OrdinalIgnoreCase)).ToList().Count > 0)
            {
                PhotoItems.Add(dsb);
            }
            else if (_strarrVideo.Where(s => string.Equals(s, System.IO.Path.GetExtension(dsb.DisplayName), StringComparison.OrdinalIgnoreCase)).ToList().Count > 0)
            {
                VideoItems.Add(dsb);
            }
            else
            {
                DocumentItems.Add(dsb);
            }
        }

        /// <summary>
        /// Clears the lists in place and keeps the same instances, so CurrentDatasource stays bound
        /// to whichever list it points at.
        /// </summary>
        private void ClearCollection()
        {
            AllItems.Clear();
            MusicItems.Clear();
            DocumentItems.Clear();
            PhotoItems.Clear();
            VideoItems.Clear();
        }

        /// <summary>
        /// Cancels the worker and drops it, so IsSearching reads false. The lists are cleared even
        /// when no search was running.
        /// </summary>
        public void CancelSearch()
        {
            if (_bkSearch != null)
            {
                _bkSearch.Cancel();
                _bkSearch = null;
            }
            ClearCollection();
        }

        public void SearchItemInBackup()
        {
            // The basket is cleared even when the search word is empty.
            if (_basketItemPaths != null)
            {
                this._basketItemPaths.Clear();
            }

            // With a null or empty word, only the basket is cleared, and the previous results
            // stay.
            if (!string.IsNullOrEmpty(this._strSearchWord))
            {
                //reset the checkbox state
                this.SelectAllBtnChecked = false;
                // The old worker is cancelled and the lists are emptied before the new worker is
                // created.
                CancelSearch();                
                _bkSearch = new BackgroundWorkerSearch();
                // The Done handler is attached before DoSearch is called, so it is in place when
                // the search starts.
                _bkSearch.Done += new AsyncDoneHandler(this._bkSearch_Done);
                // WizardHost must be set before this call, because its Data is read here.
                _bkSearch.DoSearch(this, WizardHost.Data, this._strSearchWord);                
            }
        }

        /// <summary>
        /// Appends each result in the batch and classifies it. An empty batch only raises the
        /// IsSearching notification.
        /// </summary>
        internal void OnSearchProgress(DataSourceBase[] result)
        {
            foreach (DataSourceBase dsb in result)
            {
                this.AllItems.Add(dsb);
                ClassifyFile(dsb);
            }
            OnIsSearchingChange();
        }

        void _bkSearch_Done()
        {
            OnIsSearchingChange();
        }

        /// <summary>
        /// Returns false only when the created COM instance is null; otherwise it stores the basket
        /// and returns true.
        /// </summary>
        public bool SaveData()
        {
            NBCollection collection = null;
            // Looks up the COM type for the collection by its fixed CLSID.
            var temp = Type.GetTypeFromCLSID(new Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64"));
            collection = (NBCollection)Activator.CreateInstance(temp);

            if (collection == null)
            {
                return false;
            }

            // Copies the paths in basket order.
            for (int i = 0; i < _basketItemPaths.Count; i++)
            {
                collection.Add(_basketItemPaths[i]);
            }

            NBEngineLib.NBBackupType backupType = (NBEngineLib.NBBackupType)WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
            // Hands the collection to the job data under the tree-flags collection type.
            WizardHost.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TREEFLAGS, collection);

            WizardHost.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME);

            // Releases the local COM collection once it has been handed to the job data.
            UtilityFunctions.DisposeCOMObject(collection);

            return true;
        }

        #endregion Public method

        #region IDisposable Members
        /// <summary>
        /// Follows the standard dispose pattern. The virtual Dispose(bool) does nothing here, so a
        /// subclass overrides it to release its own resources.
        /// </summary>
        public void Dispose()
        {
           Dispose(true);
           GC.SuppressFinalize(this);
        }
       protected virtual void Dispose(bool disposing)
        {
        }
        #endregion
    }

}
