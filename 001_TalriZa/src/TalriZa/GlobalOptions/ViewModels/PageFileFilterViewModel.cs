/*
 * Backs the global-options page that lists backup file filter profiles. FilterData holds two
 * stores side by side: FiltersCollection, the BackupFilter entries the list shows, and
 * ComFiltersColl, the engine profile collection that SaveData writes to the preferences. The
 * constructor sets button visibility and tags from the engine's license checks, builds the
 * tooltips and loads both stores. Commands bound to the view route list events to the edit, new
 * and remove flows. Each flow opens WindowNewFileFilters or a confirmation box, changes both
 * stores, and then enables the window's OK button. FindFileFilterProfile turns a filter name into
 * an index in one store or the other.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using TalriZa.Common;
using System.Collections.Generic;
using TalriZa.Filters;
using TalriZa.Common.Extensions;
using System.IO;
using System.Runtime.InteropServices;
using TalriZa.Commands;
using TalriZa.Controls;
using System.Windows.Threading;
using TalriZa.Wizard;


namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// Class for handling actions on PageFileFilters view.
    /// </summary>
    public class PageFileFilterViewModel : GlobalOptionViewModelBase, IDisposable
    {
        #region Data Memebers        
        //When the data is being initially loaded
        //whenever a property value is set (thus calling EnableWindowGlobalOptionsOkButton()),
        //the OK button of the window should not get enabled(Because no change has been made by user)
        //Hence, when this value is false only we make call to function EnableWindowGlobalOptionsOkButton()
        private Page _view;                     //Respective view.
        /// <summary>
        /// Position of the selected row in FiltersCollection; -1 means nothing is selected, and
        /// EditFileFilter, ExecuteSelectionChanged and ExecuteRemoveFilter all return early on -1
        /// before indexing the list.
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// Armed by a Ctrl key press in HandleKeyEvent and cleared only after a following Add key
        /// has reset the column widths.
        /// </summary>
        private bool _isUpdateWidth;
        private bool _isToolTipsLoaded;
        private IWizardHost _wizardHost;
        private bool _isFileFilterProfilesRestricted;
        /// <summary>
        /// Starts true, but the constructor sets it to false before anything else and nothing in
        /// this class sets it again, so the edit, new and remove flows all reach
        /// EnableWindowGlobalOptionsOkButton.
        /// </summary>
        private bool _isDataBeingLoaded = true;
        private Visibility _removeFilterVisibility;
        private Visibility _editFilterVisibility;
        private Visibility _newFilterVisibility;
        /// <summary>
        /// The three tags hold boxed false until the constructor's restriction branch sets the new
        /// and edit tags to true; the remove tag is never changed here.
        /// </summary>
        private object _removeFilterTag = false;
        private object _editFilterTag = false;
        private object _newFilterTag = false;
        private bool _isEditFilterEnabled;
        private bool _isRemoveFilterEnabled;
        private bool _isListViewFocused;
        private bool _isHeaderClicked;
        private ToolTip _newFilterToolTip;
        private ToolTip _editFilterToolTip;
        private ToolTip _removeFilterToolTip;
        private ToolTip _listViewToolTip;
        /// <summary>
        /// Backing fields for the lazily created commands; each is built on the first read of its
        /// property and reused afterwards.
        /// </summary>
        private ICommand _listViewSizeChanged;
        private ICommand _previewKeyDown;
        private ICommand _editFilterCommand;
        private ICommand _selectionChanged;
        private ICommand _doubleClickListView;
        private ICommand _newFilterCommand;
        private ICommand _removeFilterCommand;

        /// <summary>
        /// FilterData and it's underlying data will contain all the data/information which has to be
        /// displayed on the view.
        /// There are several other data members in FilterData which are very unlikely to be used by
        /// the ViewModel.
        /// </summary>
        private FilterData _filterData = new FilterData();        
        #endregion

        #region Properties
        /// <summary>
        /// The page this view model serves; Owner, the remove confirmation lookup and the OK-button
        /// enabling all read it, so it must be set before those run.
        /// </summary>
        public Page View
        {
            get { return _view; }

            set { _view = value; }
        }


        /// <summary>
        /// Gets the Window, in which the view (belonging to this viewmodel) exists.
        /// </summary>
        public Window Owner
        {
            get
            {
                // Window.GetWindow walks up from the page to its host window; the edit and new
                // flows check the result for null before using it as the dialog owner.
                return Window.GetWindow(View);
            }
        }

        /// <summary>
        /// Property name: SelectedIndex
        /// If value has changed, the handler gets called on changes.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }

            set
            {
                // There is no equality check, so setting the same index raises the change
                // notification again.
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }            
        }

        /// <summary>
        /// FilterData class instance
        /// </summary>
        public FilterData FilterData
        {
            get
            {
                return _filterData;
            }

            set
            {
                // Replacing the instance raises no change notification, and the previous instance
                // is not disposed here.
                _filterData = value;
            }
        }
        /// <summary>
        /// Checks value of tool tips are loaded in or not
        /// </summary>
        public bool IsToolTipsLoaded
        {
            get
            {
                return _isToolTipsLoaded;
            }

            set
            {
                _isToolTipsLoaded = value;
            }
        }

        public IWizardHost WizardHost
        {
            get
            {
                return _wizardHost;
            }

            set
            {
                _wizardHost = value;
            }
        }
        /// <summary>
        /// Selected filter name (eg: News Backup) 
        /// </summary>
        public string SelectedFilterName
        {
            // Read by SelectExpertOptionsFilter to find and select a row by name; a null or empty
            // name skips the search.
            get;
            set;
        }

        //Mark view as focused and when on focus on the filter list,focus exits off it
        public bool IsListViewFocused
        {
            get
            {
                return _isListViewFocused;
            }

            set
            {
                _isListViewFocused = value;
                OnPropertyChanged("IsListViewFocused");
            }
        }

        //Mark true when clicked on header for sorting in all/custom filter view
        public bool IsHeaderClicked
        {
            get
            {
                return _isHeaderClicked;
            }

            set
            {
                _isHeaderClicked = value;
                OnPropertyChanged("IsHeaderClicked");
            }
        }

        /// <summary>
        /// Set to true only by the constructor's restriction branch.
        /// </summary>
        public bool IsFileFilterProfilesRestricted
        {
            get
            {
                return _isFileFilterProfilesRestricted;
            }

            set
            {
                _isFileFilterProfilesRestricted = value;
                OnPropertyChanged("IsFileFilterProfilesRestricted");
            }
        }

        public Visibility RemoveFilterVisibility
        {
            get
            {
                return _removeFilterVisibility;
            }

            set
            {
                _removeFilterVisibility = value;
                OnPropertyChanged("RemoveFilterVisibility");
            }
        }
        public Visibility EditFilterVisibility
        {
            get
            {
                return _editFilterVisibility;
            }

            set
            {
                _editFilterVisibility = value;
                OnPropertyChanged("EditFilterVisibility");
            }
        }

        public Visibility NewFilterVisibility
        {
            get
            {
                return _newFilterVisibility;
            }

            set
            {
                _newFilterVisibility = value;
                OnPropertyChanged("NewFilterVisibility");
            }
        }

        public object RemoveFilterTag
        {
            get
            {
                return _removeFilterTag;
            }

            set
            {
                _removeFilterTag = value;
                OnPropertyChanged("RemoveFilterTag");
            }
        }

        public object EditFilterTag
        {
            get
            {
                return _editFilterTag;
            }

            set
            {
                _editFilterTag = value;
                OnPropertyChanged("EditFilterTag");
            }
        }

        public object NewFilterTag
        {
            get
            {
                return _newFilterTag;
            }

            set
            {
                _newFilterTag = value;
                OnPropertyChanged("NewFilterTag");
            }
        }

        public ToolTip NewFilterToolTip
        {
            get
            {
                return _newFilterToolTip;
            }
        }

        public ToolTip EditFilterToolTip
        {
            get
            {
                return _editFilterToolTip;
            }
        }

        public ToolTip RemoveFilterToolTip
        {
            get
            {
                return _removeFilterToolTip;
            }
        }

        /// <summary>
        /// Has no access modifier, so it is private to this class; its field is filled by
        /// LoadToolTips.
        /// </summary>
        ToolTip ListViewToolTip
        {
            get
            {
                return _listViewToolTip;
            }
        }

        /// <summary>
        /// property to check enable or disable of edit filter
        /// </summary>
        public bool IsEditFilterEnabled
        {
            get
            {
                return _isEditFilterEnabled;
            }

            set
            {
                _isEditFilterEnabled = value;
                OnPropertyChanged("IsEditFilterEnabled");
            }
        }

        /// <summary>
        /// property to check enable or disable of remove filter
        /// </summary>
        public bool IsRemoveFilterEnabled
        {
            get
            {
                return _isRemoveFilterEnabled;
            }

            set
            {
                _isRemoveFilterEnabled = value;
                OnPropertyChanged("IsRemoveFilterEnabled");
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PageFileFilterViewModel()
        {
            _isDataBeingLoaded = false;
            // A false answer for the advertisement usage type hides all three buttons. Otherwise,
            // a true answer for the restriction usage type tags the new and edit buttons and
            // raises IsFileFilterProfilesRestricted. When neither branch runs, the buttons keep
            // the default Visibility value, Visible, and all tags stay false.
            if (false== App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
            {
                //(If features are blocked)Do not show 'Edit Filter','Remove Filter' and 'New Filter'
                // if features are blocked
                EditFilterVisibility = System.Windows.Visibility.Hidden;
                NewFilterVisibility = System.Windows.Visibility.Hidden;
                RemoveFilterVisibility = System.Windows.Visibility.Hidden;
            }
            //if free/demo version 
            else if (true == App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                {
                //if restricted show buy notifications onf edit & new filter buttons
                    NewFilterTag = true;
                    EditFilterTag = true;
                IsFileFilterProfilesRestricted = true;
            }

            //When page is loaded for the very first time, the tooltips for this page is not loaded.
            //To save the memory, we load the tooltips only when required.
            if (false == IsToolTipsLoaded)
            {
                // On a new instance the flag is always false, so the tooltips are built here
                // before LoadData runs.
                LoadToolTips();
            }
            // Fills FilterData and disables edit and remove until a row is selected.
            LoadData();
        }
        #endregion

        #region ICommand implementation
        /// <summary>
        /// Listview Size Changed Event
        /// </summary>
        public ICommand ListViewSizeChanged
        {
            get
            {
                //Lazy initialization of command object
                if (null == _listViewSizeChanged)
                {
                    // CanExcute returns true, so this command never disables itself; the same
                    // holds for every command below.
                    _listViewSizeChanged = new DelegateCommand<object>(ExcuteSizeChange, CanExcute);
                }
                return _listViewSizeChanged;
            }
        }

        /// <summary>
        /// PreviewKeyDown Event
        /// </summary>
        public ICommand PreviewKeyDown
        {
            get
            {
                //Lazy initialization of command object
                if (null == _previewKeyDown)
                {
                    // Routes the list's PreviewKeyDown through ExcutePreviewKeyDown to
                    // HandleKeyEvent.
                    _previewKeyDown = new DelegateCommand<object>(ExcutePreviewKeyDown, CanExcute);
                }
                return _previewKeyDown;
            }
        }

        /// <summary>
        /// Edit filter command
        /// </summary>
        public ICommand EditFilterCommand
        {
            get
            {
                //Lazy initialization of command object
                if (null == _editFilterCommand)
                {
                    // Goes through the license consume check in ExecuteEditFilterCommand before
                    // editing, while DoubleClickListView calls EditFileFilter directly.
                    _editFilterCommand = new DelegateCommand(ExecuteEditFilterCommand, CanExecuteWithoutParameter);
                }
                return _editFilterCommand;
            }
        }

        /// <summary>
        /// SelectionChanged Event
        /// </summary>
        public ICommand SelectionChanged
        {
            get
            {
                //Lazy initialization of command object
                if (null == _selectionChanged)
                {
                    // Recomputes IsEditFilterEnabled and IsRemoveFilterEnabled from the entry at
                    // SelectedIndex.
                    _selectionChanged = new DelegateCommand(ExecuteSelectionChanged, CanExecuteWithoutParameter);
                }
                return _selectionChanged;
            }
        }

        /// <summary>
        /// Doubleclick on the filter list view
        /// </summary>
        public ICommand DoubleClickListView
        {
            get
            {
                //Lazy initialization of command object
                if (null == _doubleClickListView)
                {
                    _doubleClickListView = new DelegateCommand(ExecuteDoubleClick, CanExecuteWithoutParameter);
                }
                return _doubleClickListView;
            }
        }

        /// <summary>
        /// New Filter Command
        /// </summary>
        public ICommand NewFilterCommand
        {
            get
            {
                //Lazy initialization of command object
                if (null == _newFilterCommand)
                {
                    _newFilterCommand = new DelegateCommand(ExecuteNewFilter, CanExecuteWithoutParameter);
                }
                return _newFilterCommand;
            }
        }

        /// <summary>
        /// Remove Filter Command
        /// </summary>
        public ICommand RemoveFilterCommand
        {
            get
            {
                //Lazy initialization of command object
                if (null == _removeFilterCommand)
                {
                    _removeFilterCommand = new DelegateCommand(ExecuteRemoveFilter, CanExecuteWithoutParameter);
                }
                return _removeFilterCommand;
            }
        }

        #endregion //ICommand implementation
    
        #region IPageViewModel Implementation
        /// <summary>
        /// To load data on view.
        /// </summary>
        /// <returns></returns>
        public override bool LoadData()
        {
            // Edit and remove stay disabled until ExecuteSelectionChanged sees a non-default
            // entry.
            IsEditFilterEnabled = false;
            IsRemoveFilterEnabled = false;
          
            // Fills FilterData, which the edit, new and remove flows then read through
            // FiltersCollection and ComFiltersColl; the method always reports success.
            _filterData.LoadFilters(null, null);

            return true;
        }

        /// <summary>
        /// To save data on view.
        /// </summary>
        /// <returns>
        /// If returns false, the window will not close.
        /// </returns>
        public override bool SaveData()
        {
            //This function will get called when user will click the OK button of the window
            try
            {
                // Only the engine profile collection is written to the preferences;
                // FiltersCollection is not passed.
                App.NBPreferences.SetCollection(NBEngineLib.NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FILTER_PROFILE, FilterData.ComFiltersColl);
            }
            catch (COMException)
            {
                //If some error occurs, it should be handled here.
                return false;
            }

            // Returns false when SetCollection threw a COMException, so the options window stays
            // open and the changes are kept.
            return true;
        }

        /// <summary>
        /// Load tool tips for this page.
        /// </summary>
        public void LoadToolTips()
        {
            //Set the value to true as tool tips are loaded here.
            //This way again constructor will not be hit, if page is revisited ww
            IsToolTipsLoaded = true;

            //Create tool tips for controls
            _newFilterToolTip = UtilityFunctions.CreateTooltip(
                                           new ToolTipData("IDS_TOOLTIP_CREATE_NEW_FILE_FILTER"));
            _editFilterToolTip = UtilityFunctions.CreateTooltip(
                                          new ToolTipData("IDS_TOOLTIP_EDIT_SELECTED_FILE_FILTER"));
            _removeFilterToolTip = UtilityFunctions.CreateTooltip(
                                         new ToolTipData("IDS_TOOLTIP_REMOVE_SELECTED_FILE_FILTER"));
            // The list tooltip is exposed only through the private ListViewToolTip property.
            _listViewToolTip = UtilityFunctions.CreateTooltip(
                                       new ToolTipData("IDS_TOOLTIP_ALL_FILTER_PROFILE_LIST"));
        }
        #endregion 

        /// <summary>
        /// Function for the View to select the Exclude filter based on this external filter name
        /// </summary>
        public void SelectExpertOptionsFilter()
        {
            // A null or empty name selects nothing and leaves SelectedIndex unchanged.
            if (String.IsNullOrEmpty(SelectedFilterName))
            {
                return;
            }

            // Stops at the first exact name match. With SelectedFilterName "B" and names A, B, B,
            // the loop sets SelectedIndex to 1 and focuses the list. No match leaves the selection
            // as it was.
            for (int index = 0; index < FilterData.FiltersCollection.Count; index++)
            {
                if (SelectedFilterName.Equals(FilterData.FiltersCollection[index].Name))
                {
                    SelectedIndex = index;
                    IsListViewFocused = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Edit file filter
        /// </summary>
        public void EditFileFilter()
        {
            // Any exception, COM or other, ends the edit silently; changes already applied to the
            // stores before the throw stay in place.
            try
            {
                // These guards run before any window is built: a missing or empty list, a missing
                // engine collection or no selection ends the edit with nothing shown.
                if (null == FilterData.FiltersCollection ||
                FilterData.FiltersCollection.Count == 0 ||
                null == FilterData.ComFiltersColl ||
                -1 == SelectedIndex)
                {
                    return;
                }

                BackupFilter backupFilterObj = FilterData.FiltersCollection[SelectedIndex];
                // Default entries cannot be edited; ExecuteSelectionChanged disables the edit
                // button for them, and this check also covers the double-click path.
                if (null == backupFilterObj || backupFilterObj.IsDefault)
                {
                    return;
                }

                // The constructor argument is true here and false in ExecuteNewFilter.
                WindowNewFileFilters windowNewFileFilters = new WindowNewFileFilters(true);
                if (null == windowNewFileFilters)
                {
                    return;
                }

                if (null != Owner)
                {
                    windowNewFileFilters.Owner = Owner;
                }
                //Set the title
                windowNewFileFilters.Title = UtilityFunctions.LoadString("IDS_WND_EDIT_FILTER_TITLE");

                //To modify the filter properties
                int selectedIndex = FilterData.FindFileFilterProfile(true, backupFilterObj.Name);
                // With true as the first argument, the index from FindFileFilterProfile is used as
                // a position in ComFiltersColl, for At and later Remove. With false, as for
                // SelIndex below, it is a position in FiltersCollection.
                if (-1 == selectedIndex ||
                    (UInt64)(selectedIndex) > FilterData.ComFiltersColl.GetCount())
                {
                    return;
                }

                // The engine's object is cast with as; a failed cast gives null and ends the edit.
                NBEngineLib.INBProfile oldFilterProfile = FilterData.ComFiltersColl.At((UInt64)(selectedIndex)) as NBEngineLib.INBProfile;

                if (null == oldFilterProfile)
                {
                    return;
                }

                //To Get the File Type
                NBEngineLib.FILTER_TYPE filterType = (NBEngineLib.FILTER_TYPE)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERTYPE);

                //Initializing Filter Properties members
                windowNewFileFilters.NewFileFiltersViewModel.FilterName = oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME) as string;
                // The window gets the display list for name validation; SelIndex, set next, is the
                // edited entry's position in that list.
                windowNewFileFilters.NewFileFiltersViewModel.FiltersColl = FilterData.FiltersCollection;
                //Used in filter name validation
                windowNewFileFilters.NewFileFiltersViewModel.SelIndex = FilterData.FindFileFilterProfile(false, windowNewFileFilters.NewFileFiltersViewModel.FilterName);

                // Each filter type copies its own engine properties into the window; a type with
                // no case here opens with only the name and lists set.
                switch (filterType)
                {
                    case NBEngineLib.FILTER_TYPE.eFilterFile:

                        object propertyValue = oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED);

                        // Convert.ToBoolean treats any non-zero number as true, which opens the
                        // filter as IncludeFileType.
                        windowNewFileFilters.NewFileFiltersViewModel.SelectedCriteria = Convert.ToBoolean(propertyValue) ? FilterCriteriaListBoxItem.IncludeFileType : FilterCriteriaListBoxItem.ExcludeFileType;

                        // The list comes back as an Array; foreach casts each element to String,
                        // so a non-string element throws and the catch ends the edit.
                        Array arrFileExtension = (Array)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST);
                        foreach (String file in arrFileExtension)
                        {
                            windowNewFileFilters.NewFileFiltersViewModel.PathExtList.Add(file);
                        }

                        break;
                    case NBEngineLib.FILTER_TYPE.eFilterDate:
                        {
                            // Created date is the default; a modified or last-accessed date type
                            // overrides it below.
                            windowNewFileFilters.NewFileFiltersViewModel.SelectedCriteria = FilterCriteriaListBoxItem.IncludeCreatedFile;
                            // The (int) casts unbox, so the engine value must be a boxed Int32;
                            // any other boxed type throws InvalidCastException and the catch ends
                            // the edit without a window.
                            int dateFilterType = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTERTYPE);
                            if (DATE_FILTER_TYPE.NB_MODIFIED_DATE == (DATE_FILTER_TYPE)dateFilterType)
                            {
                                windowNewFileFilters.NewFileFiltersViewModel.SelectedCriteria = FilterCriteriaListBoxItem.IncludeModifiedFile;
                            }
                            else if (DATE_FILTER_TYPE.NB_LAST_ACCESSED == (DATE_FILTER_TYPE)dateFilterType)
                            {
                                windowNewFileFilters.NewFileFiltersViewModel.SelectedCriteria = FilterCriteriaListBoxItem.IncludeAccessedFile;
                            }

                            int filterDateType = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTEROPTION);
                            // Option 0 is a date range, 1 a count of previous months and 2 a count
                            // of previous days; any other value leaves DateTimeFilterData as the
                            // window created it.
                            switch (filterDateType)
                            {
                                //Date range
                                case 0:
                                    {
                                        int fromDay = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FROMDAY);
                                        int fromMonth = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FROMMONTH);
                                        int fromYear = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FFROMYEAR);
                                        int toDay = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TODAY);
                                        int toMonth = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOMONTH);
                                        int toYear = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOYEAR);

                                        // The DateTime constructor throws
                                        // ArgumentOutOfRangeException for an impossible day, month
                                        // or year; the general catch swallows it, so no window
                                        // opens.
                                        DateTime tmpFromDate = new DateTime(fromYear, fromMonth, fromDay);
                                        DateTime tmpToDate = new DateTime(toYear, toMonth, toDay);

                                        // A range whose from and to days are the same opens as
                                        // SpecialDate. Only the date part is compared.
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.Type = tmpFromDate.Date.Equals(tmpToDate.Date) ? DateTimeFilterType.SpecialDate : DateTimeFilterType.Timeframe;
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.StartDate = tmpFromDate;
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.EndDate = tmpToDate;
                                    }
                                    break;
                                //Number of previous months
                                case 1:
                                    {
                                        object noOfMonths = oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PPREVMONTH);
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.Type = DateTimeFilterType.NoOfMonths;
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.PreviousMonths = Convert.ToInt64(noOfMonths);
                                    }
                                    break;
                                //Number of previous days
                                case 2:
                                    {
                                        object noOfDays = oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PREVDAY);
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.Type = DateTimeFilterType.NoOfDays;
                                        windowNewFileFilters.NewFileFiltersViewModel.DateTimeFilterData.PreviousDays = Convert.ToInt64(noOfDays);
                                    }
                                    break;
                            }
                        }
                        break;
                    case NBEngineLib.FILTER_TYPE.eFilterSize:
                        Int32 fileSizeType = (int)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SIZEFILTERTYPE);
                        object minMaxSize = oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SZFILTERSIZE);
                        // A size filter type of 1 is a maximum size, as FilterData writes it; every
                        // other value opens as the minimum size.
                        windowNewFileFilters.NewFileFiltersViewModel.SelectedCriteria = fileSizeType == 1 ? FilterCriteriaListBoxItem.IncludeMaxFileSize : FilterCriteriaListBoxItem.IncludeMinFileSize;
                        // Convert.ToInt32 accepts any convertible numeric value but throws
                        // OverflowException beyond the Int32 range, which the catch swallows.
                        windowNewFileFilters.NewFileFiltersViewModel.MinMaxSize = Convert.ToInt32(minMaxSize);
                        break;
                    case NBEngineLib.FILTER_TYPE.eFilterPath:
                        Array arrPathList = (Array)oldFilterProfile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PATH_LIST);
                        foreach (string filePath in arrPathList)
                        {
                            windowNewFileFilters.NewFileFiltersViewModel.PathExtList.Add(filePath);
                        }
                        if (windowNewFileFilters.NewFileFiltersViewModel.PathExtList.Count > 0)
                        {
                            // Only the first entry decides the criterion: "C:\Data" has no
                            // extension and opens as ExcludePath, while "C:\Data\a.txt" has
                            // ".txt" and opens as ExcludeFile. An empty list leaves
                            // SelectedCriteria as the window set it.
                            bool extNumber = Path.GetExtension(windowNewFileFilters.NewFileFiltersViewModel.PathExtList[0]) == String.Empty;
                            windowNewFileFilters.NewFileFiltersViewModel.SelectedCriteria = extNumber ? FilterCriteriaListBoxItem.ExcludePath : FilterCriteriaListBoxItem.ExcludeFile;
                        }
                        break;
                }

                //If user has clicked OK button
                if (windowNewFileFilters.DoModal().Value)
                {
                    // Reached only after OK. SetFilterData builds the replacement profile and its
                    // description from the window's state; a null profile leaves both stores
                    // untouched.
                    NBEngineLib.INBProfile profileNew = null;
                    string strFilterDescription = string.Empty;
                    FilterData.SetFilterData(ref profileNew, windowNewFileFilters, ref strFilterDescription);

                    if (null == profileNew)
                    {
                        return;
                    }

                    // Remove runs before Add, so selectedIndex still refers to the old profile
                    // when it is removed.
                    FilterData.ComFiltersColl.Remove((UInt64)(selectedIndex));
                    FilterData.ComFiltersColl.Add(profileNew);

                    //Used in filter name validation
                    selectedIndex = windowNewFileFilters.NewFileFiltersViewModel.SelIndex;

                    // selectedIndex now holds SelIndex, read back from the window's view model
                    // after it closed, and marks the display entry to replace.
                    if (-1 == selectedIndex ||
                        selectedIndex > FilterData.FiltersCollection.Count)
                    {
                        return;
                    }

                    // The replacement entry takes the new name and description; IsDefault keeps
                    // the BackupFilter default.
                    BackupFilter backupFilter = new BackupFilter();
                    if (null == backupFilter)
                    {
                        return;
                    }

                    backupFilter.Name = windowNewFileFilters.NewFileFiltersViewModel.FilterName;
                    backupFilter.Description = strFilterDescription;
                    // RemoveAt followed by Insert at the same index keeps the row in its place in
                    // the list.
                    FilterData.FiltersCollection.RemoveAt(selectedIndex);
                    FilterData.FiltersCollection.Insert(selectedIndex, backupFilter);

                    // Tells the options window that something changed, so its OK button is enabled
                    // and SaveData can later run.
                    if (false == _isDataBeingLoaded)
                    {
                        //If datawas being loaded then EnableWindowGlobalOptionsOkButton() will get called wrongly.
                        UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, _view);
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
            }
        }
        #region ICommand related methods
        /// <summary>
        /// Both CanExecute callbacks return true, so no command is ever disabled. Gating is done by
        /// the Is...Enabled and visibility properties and by the checks inside each Execute method.
        /// </summary>
        private bool CanExecuteWithoutParameter()
        {
            return true;
        }
        private bool CanExcute(Object parameter)
        {
            return true;
        }

        /// <summary>
        /// Reapplies MakeClipRoundCorner on each size change of the list; a sender of another type
        /// is ignored.
        /// </summary>
        private void ExcuteSizeChange(Object parameter)
        {
            //Cast sender to SortableListView
            EventParameters eventParameterObj = parameter as EventParameters;
            SortableListView sender = eventParameterObj.Sender as SortableListView;
            if (null != sender)
            {
                //Round-cornered
                sender.MakeClipRoundCorner();
            }
        }

        /// <summary>
        /// Unpacks the sender list and its GridView, which is null if the view is not a GridView,
        /// together with the key arguments; without KeyEventArgs nothing happens.
        /// </summary>
        private void ExcutePreviewKeyDown(Object parameter)
        {
            EventParameters eventParameterObj = parameter as EventParameters;
            SortableListView sender = eventParameterObj.Sender as SortableListView;
            GridView gridView = (null != sender) ? (sender.View as GridView) : null;
            KeyEventArgs e = eventParameterObj.EventArgs as KeyEventArgs;
            if (null == e)
            {
                return;
            }
            HandleKeyEvent(e.Key, e.Timestamp, ref gridView, ref sender);
        }

        /// <summary>
        /// Handling of key events.
        /// This function has been created outside of ExcutePreviewKeyDown so that it can be called
        /// from unittest.
        /// Reference: http://social.msdn.microsoft.com/Forums/en-US/wpf/thread/7d430245-4f29-4803-835d-d6e8d2cf3667
        /// </summary>
        /// <param name="key"></param>
        /// <param name="timestamp"></param>
        /// <param name="gridView"></param>
        /// <param name="sender"></param>
        public void HandleKeyEvent(Key key, Int32 timestamp, ref GridView gridView, ref SortableListView sender)
        {
            // A Ctrl press only arms the flag and does nothing else.
            if (Key.LeftCtrl == key || Key.RightCtrl == key)
            {
                _isUpdateWidth = true;
            }
            else if (Key.Add == key && true == _isUpdateWidth)
            {
                // Add after an armed Ctrl resets the widths; with no GridView the method returns
                // and the flag stays armed.
                if (null == gridView)
                {
                    return;
                }
                foreach (GridViewColumn column in gridView.Columns)
                {
                    // A NaN width on a GridViewColumn makes WPF size the column to its content.
                    column.Width = double.NaN;
                }
                _isUpdateWidth = false;
            }
            else
            {
                //Code Refered from CommonFunctions
                Int32 index = sender.SelectedIndex;
                // Every other key, including Add without a prior Ctrl, goes to type-ahead
                // selection: SelectItemOnKeyPress uses the key name and event timestamp to move
                // index to a matching item, and the result is written back to the list. These keys
                // do not clear _isUpdateWidth, so Ctrl, then A, then Add still resizes.
                CommonFuctions.SelectItemOnKeyPress(sender.Items, timestamp,
                                                               key.ToString(),
                                                               ref index);
                sender.SelectedIndex = index;
            }
        }

        private void ExecuteEditFilterCommand()
        {
            // The consume usage check must pass before the edit opens; a false answer ends the
            // command without any message.
            if (false == App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                return;
            }
            EditFileFilter();
        }

        private void ExecuteSelectionChanged()
        {
            if (null == FilterData.FiltersCollection)
            {
                return;
            }

            if (SelectedIndex == -1)
            {
                return;
            }

            // Default entries, and a null entry, disable both edit and remove.
            BackupFilter backupFilter = FilterData.FiltersCollection[SelectedIndex];
            if (null != backupFilter)
            {
                IsRemoveFilterEnabled = !backupFilter.IsDefault;
                IsEditFilterEnabled = !backupFilter.IsDefault;
            }
            else
            {
                IsRemoveFilterEnabled = false;
                IsEditFilterEnabled = false;
            }
        }

        private void ExecuteDoubleClick()
        {
            // The first double-click after IsHeaderClicked is set only clears the flag; later
            // double-clicks edit the selected entry.
            if (IsHeaderClicked)
            {
                IsHeaderClicked = false;
                return;
            }
            EditFileFilter();
        }

        private void ExecuteNewFilter()
        {
            // Same consume check as for edit; the window is never built when it fails.
            if (false == App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_FileFilterProfiles, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME))
            {
                return;
            }
            // Only COMException and NullReferenceException are caught here; other exceptions leave
            // the method.
            try
            {
                NBEngineLib.INBProfile profileNew = null;

                WindowNewFileFilters windowNewFileFilters = new WindowNewFileFilters(false);

                if (null == windowNewFileFilters)
                {
                    return;
                }
                if (null != Owner)
                {
                    windowNewFileFilters.Owner = Owner;
                }

                // A new filter starts with no criterion chosen and gets the display list for the
                // window's own use.
                windowNewFileFilters.NewFileFiltersViewModel.Criteria = FilterCriteriaListBoxItem.None;
                windowNewFileFilters.NewFileFiltersViewModel.FiltersColl = FilterData.FiltersCollection;

                if (windowNewFileFilters.DoModal().Value)
                {
                    string strFilterDescription = string.Empty;
                    FilterData.SetFilterData(ref profileNew,windowNewFileFilters,ref strFilterDescription);
                    if (null == profileNew)
                    {
                        return;
                    }

                    // After OK, each store gains one entry for the new filter, marked as
                    // non-default in the display list.
                    BackupFilter backupFilter = new BackupFilter();

                    backupFilter.IsDefault = false;
                    backupFilter.Name = windowNewFileFilters.NewFileFiltersViewModel.FilterName;
                    backupFilter.Description = strFilterDescription;

                    FilterData.FiltersCollection.Add(backupFilter);
                    FilterData.ComFiltersColl.Add(profileNew);

                    if (false == _isDataBeingLoaded)
                    {
                        //If datawas being loaded then EnableWindowGlobalOptionsOkButton() will get called wrongly.
                        UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, View);
                    }
                }
            }
            catch (COMException)
            {
            }    
            catch (NullReferenceException)
            {
            }     
        }

        private void ExecuteRemoveFilter()
        {
            // Same guards as EditFileFilter, checked before the confirmation box appears.
            if (null == FilterData.FiltersCollection ||
                -1 == SelectedIndex ||
                FilterData.FiltersCollection.Count == 0 ||
                null == FilterData.ComFiltersColl)
            {
                return;
            }

            BackupFilter backupFilter = FilterData.FiltersCollection[SelectedIndex];
            if (null == backupFilter || backupFilter.IsDefault)
            {
                return;
            }
            //Display confirmation message: Remove filter
            string message = (View.FindResource("IDS_PROFILE_REMOVAL_CONFIRMATION") as string);
            // The text comes from the page's resources; only a Yes answer removes anything.
            if (CustomMessageBox.Show(message, App.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Indices are found by name in each store rather than taken from SelectedIndex:
                // false gives the FiltersCollection position and true gives the ComFiltersColl
                // position.
                int selectedIndex = FilterData.FindFileFilterProfile(false, backupFilter.Name);
                if (-1 == selectedIndex)
                {
                    return;
                }
                FilterData.FiltersCollection.RemoveAt(selectedIndex);

                selectedIndex = FilterData.FindFileFilterProfile(true, backupFilter.Name);
                if (-1 == selectedIndex)
                {
                    return;
                }
                FilterData.ComFiltersColl.Remove((UInt64)(selectedIndex));

                if (false == _isDataBeingLoaded)
                {
                    //If datawas being loaded then EnableWindowGlobalOptionsOkButton() will get called wrongly.
                    UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, View);
                }
            }
        }
        #endregion
       
        /// <summary>
        /// Validation of data
        /// </summary>
        /// <returns></returns>
        public bool ValidateData()
        {
            // Always reports the data as valid.
            return true;
        }


        #region IDisposable Members
        public void Dispose()
        {
            // Dispose(true) disposes FilterData, and SuppressFinalize keeps the finalizer from
            // running a second Dispose afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is not consulted, so FilterData is disposed both from Dispose and
            // from the finalizer.
            FilterData.Dispose();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PageFileFilterViewModel()
        {
            Dispose(false);
        }
        #endregion
    }
}
