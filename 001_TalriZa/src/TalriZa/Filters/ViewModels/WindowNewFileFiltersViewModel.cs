/*
 * Backs a dialog for creating or editing one file filter. The user picks a criterion from a list
 * box; ExecuteSelectionChange builds a matching content object in FilterCriteriaContent and
 * restores any values already held in _pathExtList, MinMaxSize or DateTimeFilterData. The
 * hyperlink and key commands open secondary dialogs (file types, excluded paths or files, date and
 * time frame) whose results are copied back into that shared state and into the content's label
 * text. A null sender means "rebuild the label from stored values without showing a dialog", and
 * selection change uses it when it re-displays an existing filter. The OK button is enabled only
 * when both the criterion holds data and the trimmed filter name is non-empty. On OK, the name is
 * checked against FiltersColl and, when opened from expert options, against the stored filter
 * profiles before the owner window's DialogResult is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;

using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.Filters.Models;
using TalriZa.ViewModels;

using NBEngineLib;

namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// View model for the new or modify file filter window. It keeps the data for the current
    /// criterion in plain fields, and the owner window reads them back once the dialog closes. Only
    /// some properties raise PropertyChanged; the collection and filter data properties are plain
    /// holders.
    /// </summary>
    public class WindowNewFileFiltersViewModel : ViewModelBase
    {
        #region Member needed for view binding

        /// <summary>
        /// Window that hosts this view model. It becomes the Owner of every secondary dialog, gives
        /// its cursor while one is being built, receives focus on non-Space keys, and gets
        /// DialogResult = true on a valid OK. Each use checks for null first, so the parameterless
        /// constructor leaves these steps out.
        /// </summary>
        private Window _owner = null;
        /// <summary>
        /// Set by LoadToolTips. A new instance always starts with false here, so each constructor
        /// loads the tooltips once.
        /// </summary>
        bool _isToolTipsLoaded = false;
        /// <summary>
        /// The value bound to the OK button. It is true only when the criterion has data and the
        /// trimmed filter name is non-empty; EnableOKButton and ExecuteNameTextChanged keep the two
        /// conditions together.
        /// </summary>
        bool _isButtonOKEnabled = false;
        /// <summary>
        /// Nullable because it takes RadioButton.IsChecked, which is bool?. It starts as true
        /// unless the constructor passes another value.
        /// </summary>
        bool? _isSaveInReg = true;

        // Filters window visibility
        private Visibility _stackPanelVisibility = Visibility.Collapsed;

        // Each item has a tooltip
        private ToolTip _textBoxFilterNameToolTip = null;
        private ToolTip _buttonOKToolTip = null;
        private ToolTip _buttonCancelToolTip = null;

        /// <summary>
        /// Backing fields for the lazily created commands. Each is built on the first read of its
        /// property and then reused, so bindings always get the same ICommand instance.
        /// </summary>
        private ICommand _windowPreKeyDownCmd;
        private ICommand _selectionChangeCmd;
        private ICommand _nameTextChangedCmd;
        private ICommand _dateTimeFilterClickCmd;
        private ICommand _dateTimeFilterKeyDownCmd;
        private ICommand _fileTypeFilterClickCmd;
        private ICommand _fileTypeFilterKeyDownCmd;
        private ICommand _fileSizeTextChangedCmd;
        private ICommand _fileSizeLoadedCommand;
        private ICommand _buttonOKCommand;
        private ICommand _UncheckedCommand;
        private ICommand _checkedCommand;

        /// <summary>
        /// Starts as an empty string rather than null, because EnableOKButton and
        /// ExecuteNameTextChanged call Trim on it without a null check.
        /// </summary>
        private string _textBoxFilterNameText = string.Empty;
        /// <summary>
        /// Records whether the current criterion holds enough data, apart from the name.
        /// ExecuteNameTextChanged reads it to decide whether a name edit may change
        /// IsButtonOKEnabled.
        /// </summary>
        private bool _canButtonOKEnabled = false;
        /// <summary>
        /// Holds one of InclueExcludeFileType, DateTimeframeFilter or MinMaxSizeFilter, depending
        /// on Criteria. The file-type and date methods cast it to the type they expect, so it must
        /// be set by ExecuteSelectionChange before any hyperlink or key command runs.
        /// </summary>
        private object _filterCriteriaContent = null;
        /// <summary>
        /// True when the dialog creates a new filter. The second constructor derives it as the
        /// inverse of isModifyExisting.
        /// </summary>
        private bool _isNew = false;
        #endregion

        /// <summary>
        /// Parameterless constructor that only loads the tooltips. Owner, Criteria and the save
        /// flag keep their field defaults: a null owner and IsSaveInReg true.
        /// </summary>
        public WindowNewFileFiltersViewModel()
        {
            if (!_isToolTipsLoaded)
            {
                LoadToolTips();
            }
        }

        /// <summary>
        /// Initializes a new instance of the WindowNewFileFiltersViewModel class.
        /// </summary>
        /// <param name="isModifyExisting">isModifyExisting indicates whether this instance of the
        /// WindowNewFileFiltersViewModel class is going to modify the selected filter criteria.</param>
        /// <param name="criteria">criteria holds the data to display.</param>
        public WindowNewFileFiltersViewModel(bool isModifyExisting, bool isSaveInReg,
            FilterCriteriaListBoxItem criteria, Window owner)
        {
            // Stored before anything else so that later dialogs can use it as their Owner.
            // Criteria is assigned directly here, so no content object is built until a selection
            // change runs.
            _owner = owner;

            // A modify request (isModifyExisting true) gives IsNew false, and the reverse; the
            // setter raises PropertyChanged for bindings.
            IsNew = !isModifyExisting;
            IsSaveInReg = isSaveInReg;
            Criteria = criteria;

            if (!_isToolTipsLoaded)
            {
                LoadToolTips();
            }
        }

        /// <summary>
        /// Plain holder for an engine profile object. The shown code of this class never reads it
        /// or raises a notification for it.
        /// </summary>
        NBEngineLib.INBProfile _filterProfile = null;
        public NBEngineLib.INBProfile FilterProfile
        {
            get
            {
                return _filterProfile;
            }
            set
            {
                _filterProfile = value;
            }
        }

        // Filters window visibility
        public Visibility StackPanelVisibility
        {
            get
            {
                return _stackPanelVisibility;
            }
            set
            {
                _stackPanelVisibility = value;
                OnPropertyChanged("StackPanelVisibility");
            }
        }

        /// <summary>
        /// Raises PropertyChanged so that the view can change its layout between new and modify
        /// mode.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        /// <summary>
        /// Exposes the flag that LoadToolTips sets. Its setter raises no change notification.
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

        public ToolTip TextBoxFilterNameToolTip
        {
            get
            {
                return _textBoxFilterNameToolTip;
            }
        }

        public ToolTip ButtonOKToolTip
        {
            get
            {
                return _buttonOKToolTip;
            }
        }

        public ToolTip ButtonCancelToolTip
        {
            get
            {
                return _buttonCancelToolTip;
            }
        }

        public string TextBoxFilterNameText
        {
            get
            {
                return _textBoxFilterNameText;
            }
            set
            {
                _textBoxFilterNameText = value;
                OnPropertyChanged("TextBoxFilterNameText");
            }
        }

        /// <summary>
        /// Written by the Checked and Unchecked handlers from the sender radio button, and by the
        /// second constructor. It may become null if a three-state radio button reports an
        /// indeterminate value.
        /// </summary>
        public bool? IsSaveInReg
        {
            get
            {
                return _isSaveInReg;
            }
            set
            {
                _isSaveInReg = value;
                OnPropertyChanged("IsSaveInReg");
            }
        }

        /// <summary>
        /// The property form of _canButtonOKEnabled, which raises a notification. EnableOKButton
        /// writes the field directly instead, so only the failure paths of the file size text
        /// handler raise this notification.
        /// </summary>
        public bool CanButtonOKEnabled
        {
            get
            {
                return _canButtonOKEnabled;
            }
            set
            {
                _canButtonOKEnabled = value;
                OnPropertyChanged("CanButtonOKEnabled");
            }
        }

        /// <summary>
        /// Bound to the OK button's enabled state. Each write raises PropertyChanged even if the
        /// value is unchanged.
        /// </summary>
        public bool IsButtonOKEnabled
        {
            get
            {
                return _isButtonOKEnabled;
            }
            set
            {
                _isButtonOKEnabled = value;
                OnPropertyChanged("IsButtonOKEnabled");
            }
        }

        // Used to distingush, if filter window opened from HHD/CD/DVD Expert options
        public FilterOwner OpenedBy
        {
            get;
            set;
        }

        /// <summary>
        /// When non-empty, ExecuteSelectionChange treats the dialog as showing an existing filter.
        /// It keeps the stored path, size and date values and copies this name into the name text
        /// box. When empty, those values are reset on every selection change.
        /// </summary>
        public string FilterName
        {
            get;
            set;
        }

        /// <summary>
        /// Set from the list box's SelectedIndex through a cast, so the item order in the list box
        /// must match the numeric values of FilterCriteriaListBoxItem.
        /// </summary>
        public FilterCriteriaListBoxItem Criteria
        {
            get;
            set;
        }

        public FilterCriteriaListBoxItem SelectedCriteria
        {
            get;
            set;
        }

        /// <summary>
        /// Shared date state for the created, modified and accessed criteria. Type selects which
        /// fields count: StartDate for a special date, StartDate and EndDate for a time frame, and
        /// PreviousMonths or PreviousDays for the count types. DateTime.MinValue and 0 mean "not
        /// set".
        /// </summary>
        DateTimeFilter _dateTimeFilterData = new DateTimeFilter();
        public DateTimeFilter DateTimeFilterData
        {
            get
            {
                return _dateTimeFilterData;
            }
            set
            {
                _dateTimeFilterData = value;
            }
        }

        /// <summary>
        /// Shared list of file extensions, excluded paths or excluded files, depending on the
        /// current criterion. The dialogs replace its contents on a confirmed close, and a
        /// non-empty list is what enables the criterion for OK.
        /// </summary>
        Collection<string> _pathExtList = new Collection<string>();
        public Collection<string> PathExtList
        {
            get
            {
                return _pathExtList;
            }
            set
            {
                _pathExtList = value;
            }
        }

        /// <summary>
        /// Size entered for the min or max file size criterion. Values above 0 count as set when
        /// the selection changes.
        /// </summary>
        public int MinMaxSize
        {
            get;
            set;
        }

        /// <summary>
        /// Index in FiltersColl of the filter being edited, or -1 for a new one. IsFileFilterExist
        /// skips this index so that an edited filter does not clash with its own name.
        /// </summary>
        int _selIndex = -1;
        public int SelIndex
        {
            get
            {
                return _selIndex;
            }
            set
            {
                _selIndex = value;
            }
        }

        /// <summary>
        /// Existing filters whose names IsFileFilterExist checks. A null or empty collection
        /// disables the whole duplicate check, including the profile lookup.
        /// </summary>
        public ObservableCollection<BackupFilter> FiltersColl
        {
            get;
            set;
        }

        /// <summary>
        /// Raises PropertyChanged so that the view can swap the criterion editor shown. The object
        /// itself is changed in place later, for example its FileTypes or DateTimeframe text.
        /// </summary>
        public object FilterCriteriaContent
        {
            get
            {
                return _filterCriteriaContent;
            }
            set
            {
                _filterCriteriaContent = value;
                OnPropertyChanged("FilterCriteriaContent");
            }
        }

        /// <summary>
        /// Created on first access and cached. Like every other command here, its can-execute
        /// callback always returns true, so the command is never disabled through CanExecute.
        /// </summary>
        public ICommand UncheckedCommand
        {
            get
            {
                if (_UncheckedCommand == null)
                {
                    _UncheckedCommand = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteUnChecked), new Func<object, bool>(CanExcute));
                }
                return _UncheckedCommand;
            }
        }

        public ICommand CheckedCommand
        {
            get
            {
                if (_checkedCommand == null)
                {
                    _checkedCommand = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteChecked), new Func<object, bool>(CanExcute));
                }
                return _checkedCommand;
            }
        }

        public ICommand WindowPreKeyDownCmd
        {
            get
            {
                if (_windowPreKeyDownCmd == null)
                {
                    _windowPreKeyDownCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteWindowPreKeyDown), new Func<object, bool>(CanExcute));
                }
                return _windowPreKeyDownCmd;
            }
        }

        public ICommand SelectionChangeCmd
        {
            get
            {
                if (_selectionChangeCmd == null)
                {
                    _selectionChangeCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteSelectionChange), new Func<object, bool>(CanExcute));
                }
                return _selectionChangeCmd;
            }
        }

        /// <summary>
        /// The only command built with the non-generic DelegateCommand. Its handler takes no
        /// parameter and reads the name from the bound TextBoxFilterNameText field.
        /// </summary>
        public ICommand NameTextChangedCmd
        {
            get
            {
                if (_nameTextChangedCmd == null)
                {
                    _nameTextChangedCmd = new TalriZa.Commands.DelegateCommand(new Action(ExecuteNameTextChanged), 
                        new Func<bool>(CanExecuteWithoutParameter));
                }
                return _nameTextChangedCmd;
            }
        }

        public ICommand DateTimeFilterClickCmd
        {
            get
            {
                if (_dateTimeFilterClickCmd == null)
                {
                    _dateTimeFilterClickCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteDateTimeFilterClick), new Func<object, bool>(CanExcute));
                }
                return _dateTimeFilterClickCmd;
            }
        }

        /// <summary>
        /// Bound to the file type hyperlink. It forwards the hyperlink as sender, so
        /// OpenFileTypeFilterWindow shows a dialog instead of only rebuilding the label.
        /// </summary>
        public ICommand FileTypeFilterCickCmd
        {
            get
            {
                if (_fileTypeFilterClickCmd == null)
                {
                    _fileTypeFilterClickCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteFileTypeFilterCick), new Func<object, bool>(CanExcute));
                }
                return _fileTypeFilterClickCmd;
            }
        }

        public ICommand DateTimeFilterKeyDownCmd
        {
            get
            {
                if (_dateTimeFilterKeyDownCmd == null)
                {
                    _dateTimeFilterKeyDownCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteDateTimeFilterKeyDown), new Func<object, bool>(CanExcute));
                }
                return _dateTimeFilterKeyDownCmd;
            }
        }

        public ICommand FileTypeFilterKeyDownCmd
        {
            get
            {
                if (_fileTypeFilterKeyDownCmd == null)
                {
                    _fileTypeFilterKeyDownCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteFileTypeFilterKeyDown), new Func<object, bool>(CanExcute));
                }
                return _fileTypeFilterKeyDownCmd;
            }
        }

        public ICommand FileSizeLoadedCommand
        {
            get
            {
                if (_fileSizeLoadedCommand == null)
                {
                    _fileSizeLoadedCommand = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteFileSizeLoaded), new Func<object, bool>(CanExcute));
                }
                return _fileSizeLoadedCommand;
            }
        }

        public ICommand FileSizeTextChangedCmd
        {
            get
            {
                if (_fileSizeTextChangedCmd == null)
                {
                    _fileSizeTextChangedCmd = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteFileSizeTextChanged), new Func<object, bool>(CanExcute));
                }
                return _fileSizeTextChangedCmd;
            }
        }

        public ICommand ButtonOKCommand
        {
            get
            {
                if (_buttonOKCommand == null)
                {
                    _buttonOKCommand = new TalriZa.Commands.DelegateCommand<object>(
                        new Action<object>(ExecuteButtonOKCommand), 
                        new Func<object, bool>(CanExcute));
                }
                return _buttonOKCommand;
            }
        }

        /// <summary>
        /// Can-execute for the parameterless command; always true.
        /// </summary>
        private bool CanExecuteWithoutParameter()
        {
            return true;
        }

        /// <summary>
        /// Shared can-execute for all parameterized commands. It ignores its argument and always
        /// returns true.
        /// </summary>
        private bool CanExcute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Copies the sender radio button's IsChecked into IsSaveInReg. For an Unchecked event that
        /// value is normally false. It returns silently if the parameter or its sender has an
        /// unexpected type.
        /// </summary>
        private void ExecuteUnChecked(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            RadioButton radioButton = eventPars.Sender as RadioButton;
            if (radioButton == null)
            {
                return;
            }
            IsSaveInReg = radioButton.IsChecked;
        }

        /// <summary>
        /// Same body as ExecuteUnChecked. On a Checked event the sender's IsChecked is normally
        /// true, so IsSaveInReg follows whichever radio button raised the event.
        /// </summary>
        private void ExecuteChecked(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            RadioButton radioButton = eventPars.Sender as RadioButton;
            if (radioButton == null)
            {
                return;
            }
            IsSaveInReg = radioButton.IsChecked;
        }

        /// <summary>
        /// Capturing Windows key
        /// </summary>
        /// <param name="parameter">object that contains host and event arguments.</param>
        private void ExecuteWindowPreKeyDown(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            KeyEventArgs keyArgs = eventPars.EventArgs as KeyEventArgs;
            // Alt+Down reported as Key.Down returns early without setting Handled, so the key
            // still reaches the focused control. This check must come before the Key.System test.
            if (keyArgs.Key == Key.Down && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                return; // Expander open
            }
            else if (keyArgs.Key == Key.System)
            {
                // WPF reports Key.System for keys pressed together with Alt and for F10. Marking
                // it handled here stops those keys from going further than this preview handler.
                keyArgs.Handled = true;
            }
        }

        /// <summary>
        /// Runs when the criterion list selection changes. It maps the selected index to a
        /// criterion, resets or keeps the stored values, installs a new content object, optionally
        /// rebuilds its label from stored data, and recomputes whether OK may be enabled.
        /// </summary>
        private void ExecuteSelectionChange(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            ListBox listBox = eventPars.Sender as ListBox;
#region Reset previous value
            // The index is cast without a range check, so -1 or an index past the last enum value
            // yields a criterion that no case matches, and the switch does nothing.
            Criteria = (FilterCriteriaListBoxItem)listBox.SelectedIndex;
            // With no FilterName the dialog is creating a filter, so values left over from the
            // previously selected criterion are wiped. Without this, switching from a file type
            // list to a date criterion would keep stale data that enables OK.
            if (String.IsNullOrEmpty(FilterName))
            {
                _pathExtList.Clear();
                MinMaxSize = 0;
                DateTimeFilterData.PreviousMonths = 0;
                DateTimeFilterData.PreviousDays = 0;
                DateTimeFilterData.StartDate = DateTime.MinValue;
                DateTimeFilterData.EndDate = DateTime.MinValue;
            }
#endregion

            // Each case builds a new content object, so edits made to the earlier object (such as
            // its label text) are dropped when the user changes criterion.
            switch (Criteria)
            {
                // The file type cases start from the default resource label. When an existing
                // filter name and stored extensions are present, the null-sender call replaces
                // that label with the stored list, for example "txt , doc , ", without opening a
                // dialog.
                case FilterCriteriaListBoxItem.ExcludeFileType:
                    InclueExcludeFileType inclue1 = new InclueExcludeFileType
                    {
                        FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_FILE_TYPE),
                        FilterType = FilterCriteriaListBoxItem.ExcludeFileType,
                    };
                    FilterCriteriaContent = inclue1;
                    // Both conditions are needed: a named filter with an empty list keeps the
                    // default label, and the null-sender restore path in OpenFileTypeFilterWindow
                    // only returns early when the list is non-empty.
                    if (!String.IsNullOrEmpty(FilterName) && _pathExtList.Count > 0)
                    {
                        TextBoxFilterNameText = FilterName;
                        this.hyperLinkFileTypeFilter_Click(null);
                    }
                    // OK may be enabled only when at least one extension is stored. EnableOKButton
                    // also requires a non-empty trimmed name.
                    EnableOKButton((_pathExtList.Count > 0));
                    break;
                case FilterCriteriaListBoxItem.IncludeFileType:
                    InclueExcludeFileType excludeFile1 = new InclueExcludeFileType
                    {
                        FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_FILE_TYPE),
                        FilterType = FilterCriteriaListBoxItem.IncludeFileType,
                    };
                    FilterCriteriaContent = excludeFile1;
                    if (!String.IsNullOrEmpty(FilterName) && _pathExtList.Count > 0)
                    {
                        TextBoxFilterNameText = FilterName;
                        this.hyperLinkFileTypeFilter_Click(null);
                    }
                    EnableOKButton((_pathExtList.Count > 0));
                    break;
                // The three date cases differ only in resource keys and FilterType. Any
                // non-default date value (a month or day count above 0, or a start or end date
                // other than MinValue) counts as stored data.
                case FilterCriteriaListBoxItem.IncludeCreatedFile:
                    DateTimeframeFilter createdFile1 = new DateTimeframeFilter
                    {
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_CREATED"),
                        DateTimeframe = UtilityFunctions.LoadString("IDS_CREATED_DATE_OR_TIME_FRAME"),
                        FilterType = FilterCriteriaListBoxItem.IncludeCreatedFile,
                    };
                    FilterCriteriaContent = createdFile1;
                    // The label is rebuilt only when the filter is named and has some date value,
                    // because the null-sender path in OpenkDateTimeFilterWindow formats dates and
                    // counts from DateTimeFilterData as they are.
                    if (!String.IsNullOrEmpty(FilterName))
                    {
                        if (DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                            || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue)
                        {
                            TextBoxFilterNameText = FilterName;
                            this.hyperLinkDateTimeFilter_Click(null);
                        }
                    }
                    // Uses the same test as the restore condition, so a criterion with no date
                    // value keeps OK disabled whatever the name.
                    EnableOKButton(DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                        || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue);
                    break;
                case FilterCriteriaListBoxItem.IncludeModifiedFile:
                    DateTimeframeFilter modifiedFile1 = new DateTimeframeFilter
                    {
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_MODIFIED"),
                        DateTimeframe = UtilityFunctions.LoadString("IDS_MODIFIED_DATE_OR_TIME_FRAME"),
                        FilterType = FilterCriteriaListBoxItem.IncludeModifiedFile,
                    };
                    FilterCriteriaContent = modifiedFile1;
                    if (!String.IsNullOrEmpty(FilterName))
                    {
                        if (DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                            || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue)
                        {
                            TextBoxFilterNameText = FilterName;
                            this.hyperLinkDateTimeFilter_Click(null);
                        }
                    }
                    EnableOKButton(DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                        || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue);
                    break;
                case FilterCriteriaListBoxItem.IncludeAccessedFile:
                    DateTimeframeFilter accessedFile1 = new DateTimeframeFilter
                    {
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ACCESSED"),
                        DateTimeframe = UtilityFunctions.LoadString("IDS_ACCESSED_DATE_OR_TIME_FRAME"),
                        FilterType = FilterCriteriaListBoxItem.IncludeAccessedFile,
                    };
                    FilterCriteriaContent = accessedFile1;
                    if (!String.IsNullOrEmpty(FilterName))
                    {
                        if (DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                            || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue)
                        {
                            TextBoxFilterNameText = FilterName;
                            this.hyperLinkDateTimeFilter_Click(null);
                        }
                    }
                    EnableOKButton(DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                        || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue);
                    break;
                // For a named filter with a stored size above 0, the editor starts with that size
                // as text; otherwise it starts with no Size set. The size text is validated later
                // by ExecuteFileSizeTextChanged.
                case FilterCriteriaListBoxItem.IncludeMinFileSize:
                    MinMaxSizeFilter minFileSize1 = null;
                    // A size of 0 counts as "not set" here, so a named filter with MinMaxSize 0
                    // gets an empty editor and a disabled OK.
                    if (!String.IsNullOrEmpty(FilterName) && MinMaxSize > 0)
                    {
                        minFileSize1 = new MinMaxSizeFilter
                        {
                            FilterType = FilterCriteriaListBoxItem.IncludeMinFileSize,
                            Size = MinMaxSize.ToString(),
                        };
                        TextBoxFilterNameText = FilterName;
                    }
                    else
                    {
                        minFileSize1 = new MinMaxSizeFilter
                        {
                            FilterType = FilterCriteriaListBoxItem.IncludeMinFileSize,
                        };
                    }
                    FilterCriteriaContent = minFileSize1;
                    // Only a positive stored size enables OK on selection.
                    // ExecuteFileSizeTextChanged later enables it for any numeric text.
                    EnableOKButton((MinMaxSize > 0));
                    break;
                case FilterCriteriaListBoxItem.IncludeMaxFileSize:
                    MinMaxSizeFilter maxFileSize1 = null;
                    if (!String.IsNullOrEmpty(FilterName) && MinMaxSize > 0)
                    {
                        maxFileSize1 = new MinMaxSizeFilter
                        {
                            FilterType = FilterCriteriaListBoxItem.IncludeMaxFileSize,
                            Size = MinMaxSize.ToString(),
                        };
                        TextBoxFilterNameText = FilterName;
                    }
                    else
                    {
                        maxFileSize1 = new MinMaxSizeFilter
                        {
                            FilterType = FilterCriteriaListBoxItem.IncludeMaxFileSize,
                        };
                    }
                    FilterCriteriaContent = maxFileSize1;
                    EnableOKButton((MinMaxSize > 0));
                    break;
                // Excluded paths share the InclueExcludeFileType content and _pathExtList with the
                // file type cases; only the default label resource and FilterType differ, and
                // OpenFileTypeFilterWindow branches on that FilterType.
                case FilterCriteriaListBoxItem.ExcludePath:
                    InclueExcludeFileType excludePath1 = new InclueExcludeFileType
                    {
                        FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_PATH),
                        FilterType = FilterCriteriaListBoxItem.ExcludePath,
                    };
                    FilterCriteriaContent = excludePath1;
                    if (!String.IsNullOrEmpty(FilterName) && _pathExtList.Count > 0)
                    {
                        TextBoxFilterNameText = FilterName;
                        this.hyperLinkFileTypeFilter_Click(null);
                    }
                    EnableOKButton((_pathExtList.Count > 0));
                    break;
                // Excluded files use the same content type again. OpenFileTypeFilterWindow joins
                // their label with "; " instead of " , ".
                case FilterCriteriaListBoxItem.ExcludeFile:
                    InclueExcludeFileType excludeFile2 = new InclueExcludeFileType
                    {
                        FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_FILES),
                        FilterType = FilterCriteriaListBoxItem.ExcludeFile,
                    };
                    FilterCriteriaContent = excludeFile2;
                    if (!String.IsNullOrEmpty(FilterName) && _pathExtList.Count > 0)
                    {
                        TextBoxFilterNameText = FilterName;
                        this.hyperLinkFileTypeFilter_Click(null);
                    }
                    EnableOKButton((_pathExtList.Count > 0));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Re-evaluates OK only when the criterion already holds data. When _canButtonOKEnabled is
        /// false, IsButtonOKEnabled is left as it is, which EnableOKButton has already set to
        /// false.
        /// </summary>
        private void ExecuteNameTextChanged()
        {
            if (_canButtonOKEnabled)
            {
                IsButtonOKEnabled = (_textBoxFilterNameText.Trim().Length > 0);
            }
        }

        /// <summary>
        /// Central rule for the OK button: it stores whether the criterion has data in the backing
        /// field (no notification), then enables OK only if that holds and the trimmed name is
        /// non-empty. For example, bEnable true with a name of "  " leaves OK disabled.
        /// </summary>
        private void EnableOKButton(bool bEnable)
        {
            _canButtonOKEnabled = bEnable;
            string trimString = _textBoxFilterNameText.Trim();
            IsButtonOKEnabled = trimString.Length > 0 && bEnable;
        }

        #region Open File type filter

        private void hyperLinkFileTypeFilter_Click(object sender)
        {
            OpenFileTypeFilterWindow(sender);
        }

        /// <summary>
        /// Handles the three list criteria according to the content's FilterType. A null sender
        /// only rebuilds the label from _pathExtList. A non-null sender pre-fills the matching
        /// dialog with the stored entries, shows it, and on a confirmed close replaces _pathExtList
        /// and the label.
        /// </summary>
        private void OpenFileTypeFilterWindow(object sender)
        {
            Cursor _cursor = null;
            Hyperlink hyperlink = sender as Hyperlink;
            // A hard cast: it throws InvalidCastException if the current content is a date or size
            // editor, so callers must only reach this while a list criterion is selected.
            InclueExcludeFileType content = (InclueExcludeFileType)this.FilterCriteriaContent;
            if (content.FilterType == FilterCriteriaListBoxItem.ExcludeFileType
                || content.FilterType == FilterCriteriaListBoxItem.IncludeFileType)
            {
                #region Include/Exclude file types
                WindowFileFilters fileFilterWindow = null;
                // Restore mode used by ExecuteSelectionChange. It joins the stored extensions with
                // " , " and a trailing separator, so ["txt", "doc"] becomes "txt , doc , ". It
                // returns before any window is created.
                if (sender == null && _pathExtList.Count > 0)
                {
                    string strTypeList = string.Empty;
                    foreach (string typeExt in _pathExtList)
                    {
                        strTypeList += typeExt;
                        strTypeList += " , ";
                    }
                    if (strTypeList.Length > 0)
                    {
                        InclueExcludeFileType inclueExcludeFile = (this.FilterCriteriaContent as InclueExcludeFileType);
                        inclueExcludeFile.FileTypes = strTypeList;
                    }
                    return;
                }
                else if (sender != null && _pathExtList.Count > 0)
                {
                    // The window is created here only when there are stored entries to place in
                    // it. The field is still null on this line, so this check always passes.
                    if (fileFilterWindow == null)
                    {
                        if (_owner != null)
                        {
                            // Keeps the owner's cursor so that the hyperlink can get it back after
                            // the Wait cursor shown while the window is being built.
                            _cursor = _owner.Cursor;
                        }
                        if (hyperlink != null)
                        {
                            hyperlink.Cursor = Cursors.Wait;
                        }
                        fileFilterWindow = new WindowFileFilters();
                        if (_owner != null)
                        {
                            fileFilterWindow.Owner = _owner;
                        }
                    }
                    // Each stored extension whose ExtensionName equals an entry in the source list
                    // is moved to the target list. The comparison uses string.Equals, so it is
                    // ordinal and case-sensitive: "TXT" does not match "txt".
                    bool bTypeExtfound = false;
                    foreach (string typeExt in _pathExtList)
                    {
#region Arrangement for include/exclude list box
                        bTypeExtfound = false;
                        for (int i = 0; i < fileFilterWindow.FileFiltersViewModel.SourceExtensionList.Count; i++)
                        {
                            if (fileFilterWindow.FileFiltersViewModel.SourceExtensionList[i].ExtensionName.Equals(typeExt))
                            {
                                fileFilterWindow.FileFiltersViewModel.TargetExtensionList.Add(fileFilterWindow.FileFiltersViewModel.SourceExtensionList[i]);
                                fileFilterWindow.FileFiltersViewModel.SourceExtensionList.RemoveAt(i);  // This type extension already exists
                                bTypeExtfound = true;
                            }
                        }
#endregion
                        if (!bTypeExtfound)
                        {
                            // A stored extension that the source list does not offer is still kept
                            // by adding it to the target as a new FileExtension, so custom types
                            // survive the round trip.
                            fileFilterWindow.FileFiltersViewModel.TargetExtensionList.Add(new FileExtension { ExtensionName = typeExt });
                        }
                    }
                }
                // Reached when no window was built above, which is when the list is empty. The
                // cursor and owner handling repeats that of the pre-fill branch.
                if (fileFilterWindow == null)
                {
                    if (_owner != null)
                    {
                        _cursor = _owner.Cursor;
                    }
                    if (hyperlink != null)
                    {
                        hyperlink.Cursor = Cursors.Wait;
                    }
                    fileFilterWindow = new WindowFileFilters();
                    if (_owner != null)
                    {
                        fileFilterWindow.Owner = _owner;
                    }
                }
                // The hyperlink gets the owner's saved cursor back. With no owner, _cursor is
                // still null, so the hyperlink is left with no cursor of its own.
                if (hyperlink != null)
                {
                    hyperlink.Cursor = _cursor;
                }
                // GetValueOrDefault turns a null DialogResult into false, so closing the dialog
                // without confirming keeps the stored list and label as they were.
                if (fileFilterWindow.ShowDialog().GetValueOrDefault() == true)
                {
                    // The list is cleared only for a real click. A null sender cannot reach this
                    // line with a non-empty list, because that case returned earlier.
                    if (sender != null)
                    {
                        _pathExtList.Clear();  // Clear previous contents
                    }
                    string strTypeList = string.Empty;

                    for (int i = 0; i < fileFilterWindow.FileFiltersViewModel.TargetExtensionList.Count; i++)
                    {
                        string typeExt = fileFilterWindow.FileFiltersViewModel.TargetExtensionList[i].ExtensionName.ToString();
                        strTypeList += typeExt;
                        strTypeList += " , ";
                        // _pathExtList is rebuilt from the target list in its order, and each name
                        // is added to the label with a trailing " , ".
                        _pathExtList.Add(typeExt);
                    }
                    InclueExcludeFileType inclueExcludeFile = this.FilterCriteriaContent as InclueExcludeFileType;
                    if (strTypeList.Length > 0)
                    {
                        inclueExcludeFile.FileTypes = strTypeList;
                    }
                    else
                    {
                        // An empty target list puts the default "file type" label back, and the
                        // EnableOKButton call below then disables OK.
                        inclueExcludeFile.FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_FILE_TYPE);
                    }
                }
                EnableOKButton((_pathExtList.Count > 0));
                #endregion
            }
            else if (content.FilterType == FilterCriteriaListBoxItem.ExcludePath)
            {
                #region Exclude path
                // The exclude path window is created before the mode check, and the stored paths
                // are placed in its ExcludedList in both modes.
                WindowExcludePath excludeWindow = new WindowExcludePath();
                if (_owner != null)
                {
                    excludeWindow.Owner = _owner;
                }
                // Restore mode for paths: as with file types, the label joins the entries with " ,
                // " and the method returns without showing the window.
                if (sender == null && _pathExtList.Count > 0)
                {
                    string strTypeList = string.Empty;
                    foreach (string typeExt in _pathExtList)
                    {
                        excludeWindow.ExcludePathViewModel.ExcludedList.Add(typeExt);
                        strTypeList += typeExt;
                        strTypeList += " , ";
                    }
                    if (strTypeList.Length > 0)
                    {
                        InclueExcludeFileType inclueExcludeFile = (this.FilterCriteriaContent as InclueExcludeFileType);
                        inclueExcludeFile.FileTypes = strTypeList;
                    }
                    return;
                }
                else if (sender != null && _pathExtList.Count > 0)
                {
                    foreach (string typeExt in _pathExtList)
                    {
                        excludeWindow.ExcludePathViewModel.ExcludedList.Add(typeExt);
                    }
                }
                
                // On a confirmed close, the stored paths are replaced with the window's
                // ExcludedList in its order; on cancel they stay unchanged.
                if (excludeWindow.ShowDialog().GetValueOrDefault() == true)
                {
                    _pathExtList.Clear(); // Clear previous contents
                    string strTypeList = string.Empty;
                    for (int i = 0; i < excludeWindow.ExcludePathViewModel.ExcludedList.Count; i++)
                    {
                        string path = excludeWindow.ExcludePathViewModel.ExcludedList[i].ToString();
                        strTypeList += path;
                        strTypeList += " , ";
                        _pathExtList.Add(path);
                    }
                    InclueExcludeFileType inclueExcludeFile = this.FilterCriteriaContent as InclueExcludeFileType;
                    if (strTypeList.Length > 0)
                    {
                        inclueExcludeFile.FileTypes = strTypeList;
                    }
                    else
                    {
                        inclueExcludeFile.FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_PATH);
                    }
                }
                EnableOKButton((_pathExtList.Count > 0));
                #endregion
            }
            else if (content.FilterType == FilterCriteriaListBoxItem.ExcludeFile)
            {
                #region Exclude file
                // Same flow as the exclude path branch, using WindowExcludeFile and its
                // ExcludeFileViewModel.
                WindowExcludeFile excludeWindow = new WindowExcludeFile();
                if (_owner != null)
                {
                    excludeWindow.Owner = _owner;
                }
                if (sender == null && _pathExtList.Count > 0)
                {
                    string strTypeList = string.Empty;
                    foreach (string typeFile in _pathExtList)
                    {
                        excludeWindow.ExcludeFileViewModel.ExcludedList.Add(typeFile);
                        strTypeList += typeFile;
                        // File names are joined with "; ", so ["a.txt", "b.log"] gives "a.txt;
                        // b.log; " with a trailing separator.
                        strTypeList += "; ";   // Seperated by semicolon
                    }
                    if (strTypeList.Length > 0)
                    {
                        InclueExcludeFileType inclueExcludeFile = (this.FilterCriteriaContent as InclueExcludeFileType);
                        inclueExcludeFile.FileTypes = strTypeList;
                    }
                    return;
                }
                else if (sender != null && _pathExtList.Count > 0)
                {
                    foreach (string typeFile in _pathExtList)
                    {
                        excludeWindow.ExcludeFileViewModel.ExcludedList.Add(typeFile);
                    }
                }
                // An empty confirmed list sets the default "files" label back and leaves OK
                // disabled through the EnableOKButton call at the end.
                if (excludeWindow.ShowDialog().GetValueOrDefault() == true)
                {
                    _pathExtList.Clear(); // Clear previous contents
                    string strTypeList = string.Empty;
                    for (int i = 0; i < excludeWindow.ExcludeFileViewModel.ExcludedList.Count; i++)
                    {
                        string file = excludeWindow.ExcludeFileViewModel.ExcludedList[i];
                        _pathExtList.Add(file);
                        strTypeList += file;
                        strTypeList += "; "; // Seperated by semicolon
                    }
                    InclueExcludeFileType inclueExcludeFile = this.FilterCriteriaContent as InclueExcludeFileType;
                    if (strTypeList.Length > 0)
                    {
                        inclueExcludeFile.FileTypes = strTypeList;
                    }
                    else
                    {
                        inclueExcludeFile.FileTypes = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_FILE_FILTER_FILES);
                    }
                }
                EnableOKButton((_pathExtList.Count > 0));
                #endregion
            }
        }
        
#endregion

        #region Open DateTime filter

        private void hyperLinkDateTimeFilter_Click(object sender)
        {
            OpenkDateTimeFilterWindow(sender);
        }

        /// <summary>
        /// Handles the three date criteria. A null sender rebuilds the label from
        /// DateTimeFilterData and returns. A real sender pre-fills the date dialog from any stored
        /// value, shows it, and on a confirmed close stores the chosen type and values and rebuilds
        /// the label.
        /// </summary>
        private void OpenkDateTimeFilterWindow(object sender)
        {
#region Open new DateTime window
            // Created before the sender check, so the window is built even in restore mode, where
            // it is never shown.
            WindowDateTimeFrame datetimeWindow = new WindowDateTimeFrame();
            if (_owner != null)
            {
                datetimeWindow.Owner = _owner;
            }
#endregion

#region Assign state
            // Restore mode: the resource text chosen by Type and by the content's FilterType is
            // used as a composite format string, filled with stored dates or counts, and written
            // to DateTimeframe.
            if (sender == null)
            {
                #region State already set
                // A Type that matches no case leaves the label unchanged. Most cases cast
                // FilterCriteriaContent with "as", so they throw NullReferenceException if the
                // content is not a DateTimeframeFilter.
                switch (DateTimeFilterData.Type)
                {
                    case DateTimeFilterType.SpecialDate:
                        string strSpecialDate = null;
                        if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strSpecialDate = UtilityFunctions.LoadString("IDS_CREATED_ON_SELECTED_DATE");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strSpecialDate = UtilityFunctions.LoadString("IDS_MODIFIED_ON_SELECTED_DATE");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strSpecialDate = UtilityFunctions.LoadString("IDS_ACCESSED_ON_SELECTED_DATE");
                        }
                        if (!string.IsNullOrEmpty(strSpecialDate))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                // ToShortDateString uses the current culture, so the label's date
                                // format follows the user's regional settings. An unset StartDate
                                // is formatted as the short form of DateTime.MinValue.
                                if (!string.IsNullOrEmpty(DateTimeFilterData.StartDate.ToShortDateString()))
                                {
                                    builder.AppendFormat(strSpecialDate, DateTimeFilterData.StartDate.ToShortDateString());
                                    strSpecialDate = builder.ToString();
                                }
                            }
                            (this.FilterCriteriaContent as DateTimeframeFilter).DateTimeframe = strSpecialDate;
                            (this.FilterCriteriaContent as DateTimeframeFilter).UpdateDescription(true, DateTimeFilterType.SpecialDate);
                        }
                        break;
                    case DateTimeFilterType.Timeframe:
                        // Unlike the other cases, the time-frame text is chosen from Criteria
                        // rather than from the content's FilterType, and it falls back to a
                        // general time-frame resource, so strTimeframe is always assigned.
                        string strTimeframe;
                        if (Criteria == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_TIME_FRAME_CREATED");
                        }
                        else if (Criteria == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_TIME_FRAME_MODIFIED");
                        }
                        else if (Criteria == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_TIME_FRAME_ACCESSED");
                        }
                        else
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_FILTERS_TIME_FRAME");
                        }
                        if (!string.IsNullOrEmpty(strTimeframe))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                if (!string.IsNullOrEmpty(DateTimeFilterData.StartDate.ToShortDateString()))
                                {
                                    if (!string.IsNullOrEmpty(DateTimeFilterData.EndDate.ToShortDateString()))
                                    {
                                        // The loaded text receives the start date as argument 0
                                        // and the end date as argument 1 of the composite format.
                                        builder.AppendFormat(strTimeframe, DateTimeFilterData.StartDate.ToShortDateString(),
                                            DateTimeFilterData.EndDate.ToShortDateString());
                                        strTimeframe = builder.ToString();
                                    }
                                }
                            }
                            (this.FilterCriteriaContent as DateTimeframeFilter).DateTimeframe = strTimeframe;
                            (this.FilterCriteriaContent as DateTimeframeFilter).UpdateDescription(true, DateTimeFilterType.Timeframe);
                        }
                        break;
                    case DateTimeFilterType.NoOfMonths:
                        string strMonth = null;
                        if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strMonth = UtilityFunctions.LoadString("IDS_CREATED_MONTHS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strMonth = UtilityFunctions.LoadString("IDS_MODIFIED_MONTHS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strMonth = UtilityFunctions.LoadString("IDS_ACCESSED_MONTHS");
                        }
                        if (!string.IsNullOrEmpty(strMonth))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                // The stored month count is formatted as argument 0; a count of 0
                                // still produces text, because int.ToString is never empty.
                                if (!string.IsNullOrEmpty(_dateTimeFilterData.PreviousMonths.ToString()))
                                {
                                    builder.AppendFormat(strMonth, _dateTimeFilterData.PreviousMonths.ToString());
                                    strMonth = builder.ToString();
                                }
                            }
                            (this.FilterCriteriaContent as DateTimeframeFilter).DateTimeframe = strMonth;
                            (this.FilterCriteriaContent as DateTimeframeFilter).UpdateDescription(false, DateTimeFilterType.NoOfMonths);
                        }
                        break;
                    case DateTimeFilterType.NoOfDays:
                        string strDay = null;
                        if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strDay = UtilityFunctions.LoadString("IDS_CREATED_LAST_DAYS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strDay = UtilityFunctions.LoadString("IDS_MODIFIED_LAST_DAYS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strDay = UtilityFunctions.LoadString("IDS_ACCESSED_LAST_DAYS");
                        }
                        if (!string.IsNullOrEmpty(strDay))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                if (!string.IsNullOrEmpty(_dateTimeFilterData.PreviousDays.ToString()))
                                {
                                    builder.AppendFormat(strDay, _dateTimeFilterData.PreviousDays.ToString());
                                    strDay = builder.ToString();
                                }
                            }
                            (this.FilterCriteriaContent as DateTimeframeFilter).DateTimeframe = strDay;
                            (this.FilterCriteriaContent as DateTimeframeFilter).UpdateDescription(false, DateTimeFilterType.NoOfDays);
                        }
                        break;
                    default:
                        break;
                }
                #endregion
                // The return keeps restore mode from showing the dialog and from running the
                // EnableOKButton call at the end; ExecuteSelectionChange makes its own enable
                // check afterwards.
                return;
            }
            else if (sender != null && DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue)
            {
                #region Set DateTime info to datetime window
                // Reached only with a real sender. Because && binds tighter than ||, the condition
                // above reads as (sender != null && PreviousMonths > 0) || PreviousDays > 0 ||
                // either date set, and since sender is non-null here, any stored value pre-fills
                // the dialog.
                datetimeWindow.DateTimeFilterViewModel.DateTimeFilterOption = DateTimeFilterData.Type;
                switch (DateTimeFilterData.Type)
                {
                    case DateTimeFilterType.SpecialDate:
                        datetimeWindow.DateTimeFilterViewModel.StartDate = _dateTimeFilterData.StartDate;
                        datetimeWindow.DateTimeFilterViewModel.IsSpecialDateChecked = true;
                        break;
                    case DateTimeFilterType.Timeframe:
                        datetimeWindow.DateTimeFilterViewModel.StartDate = _dateTimeFilterData.StartDate;
                        datetimeWindow.DateTimeFilterViewModel.EndDate = _dateTimeFilterData.EndDate;
                        datetimeWindow.DateTimeFilterViewModel.IsTimeframeChecked = true;
                        break;
                    case DateTimeFilterType.NoOfMonths:
                        datetimeWindow.DateTimeFilterViewModel.IsLastMonthsChecked = true;
                        datetimeWindow.DateTimeFilterViewModel.TextBoxMonthsText = _dateTimeFilterData.PreviousMonths.ToString();
                        break;
                    case DateTimeFilterType.NoOfDays:
                        datetimeWindow.DateTimeFilterViewModel.IsLastDaysChecked = true;
                        datetimeWindow.DateTimeFilterViewModel.TextBoxDaysText = _dateTimeFilterData.PreviousDays.ToString();
                        break;
                    default:
                        break;
                }
#endregion
            }
#endregion

            // A cancelled or closed dialog leaves DateTimeFilterData and the label unchanged; only
            // the enable check below still runs.
            if (datetimeWindow.ShowDialog().GetValueOrDefault() == true)
            {
                // The chosen type is stored first; the switch then writes only that type's values.
                // Values stored earlier for other types are not cleared here, so the enable check
                // below still sees them.
                _dateTimeFilterData.Type = datetimeWindow.DateTimeFilterViewModel.DateTimeFilterOption;

#region Arrangemnet for datetime label
                switch (datetimeWindow.DateTimeFilterViewModel.DateTimeFilterOption)
                {
                    case DateTimeFilterType.SpecialDate:
                        string strSpecialDate = null;
                        if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strSpecialDate = UtilityFunctions.LoadString("IDS_CREATED_ON_SELECTED_DATE");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strSpecialDate = UtilityFunctions.LoadString("IDS_MODIFIED_ON_SELECTED_DATE");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strSpecialDate = UtilityFunctions.LoadString("IDS_ACCESSED_ON_SELECTED_DATE");
                        }
                        if (!string.IsNullOrEmpty(strSpecialDate))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                if (datetimeWindow.DateTimeFilterViewModel.StartDate.ToShortDateString().Length > 0)
                                {
                                    builder.AppendFormat(strSpecialDate, datetimeWindow.DateTimeFilterViewModel.StartDate.ToShortDateString());
                                    strSpecialDate = builder.ToString();
                                }
                            }
                            DateTimeframeFilter dateTimeFilter = this.FilterCriteriaContent as DateTimeframeFilter;
                            dateTimeFilter.DateTimeframe = strSpecialDate;
                            dateTimeFilter.UpdateDescription(true, DateTimeFilterType.SpecialDate);
                        }
                        // The start date is stored after the label is built. Both come from the
                        // dialog's view model, so they agree.
                        _dateTimeFilterData.StartDate = datetimeWindow.DateTimeFilterViewModel.StartDate;
                        break;
                    case DateTimeFilterType.Timeframe:
                        string strTimeframe;
                        if (Criteria == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_TIME_FRAME_CREATED");
                        }
                        else if (Criteria == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_TIME_FRAME_MODIFIED");
                        }
                        else if (Criteria == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_TIME_FRAME_ACCESSED");
                        }
                        else
                        {
                            strTimeframe = UtilityFunctions.LoadString("IDS_FILTERS_TIME_FRAME");
                        }
                        if (!string.IsNullOrEmpty(strTimeframe))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                if (!string.IsNullOrEmpty(datetimeWindow.DateTimeFilterViewModel.StartDate.ToShortDateString()))
                                {
                                    if (!string.IsNullOrEmpty(datetimeWindow.DateTimeFilterViewModel.EndDate.ToShortDateString()))
                                    {  
                                        builder.AppendFormat(strTimeframe, datetimeWindow.DateTimeFilterViewModel.StartDate.ToShortDateString(),
                                            datetimeWindow.DateTimeFilterViewModel.EndDate.ToShortDateString());
                                        strTimeframe = builder.ToString();
                                    }
                                }
                            }
                            DateTimeframeFilter dateTimeFilter = this.FilterCriteriaContent as DateTimeframeFilter;
                            dateTimeFilter.DateTimeframe = strTimeframe;
                            dateTimeFilter.UpdateDescription(true, DateTimeFilterType.Timeframe);
                        }
                        _dateTimeFilterData.StartDate = datetimeWindow.DateTimeFilterViewModel.StartDate;
                        _dateTimeFilterData.EndDate = datetimeWindow.DateTimeFilterViewModel.EndDate;
                        break;
                    case DateTimeFilterType.NoOfMonths:
                        string strMonth = null;
                        if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strMonth = UtilityFunctions.LoadString("IDS_CREATED_MONTHS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strMonth = UtilityFunctions.LoadString("IDS_MODIFIED_MONTHS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strMonth = UtilityFunctions.LoadString("IDS_ACCESSED_MONTHS");
                        }
                        if (!string.IsNullOrEmpty(strMonth))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                if (!string.IsNullOrEmpty(datetimeWindow.DateTimeFilterViewModel.Duration.ToString()))
                                {
                                    builder.AppendFormat(strMonth, datetimeWindow.DateTimeFilterViewModel.Duration.ToString());
                                    strMonth = builder.ToString();
                                }
                            }
                            DateTimeframeFilter dateTimeFilter = this.FilterCriteriaContent as DateTimeframeFilter;
                            dateTimeFilter.DateTimeframe = strMonth;
                            dateTimeFilter.UpdateDescription(false, DateTimeFilterType.NoOfMonths);
                        }
                        // The dialog's Duration goes to PreviousMonths here and to PreviousDays in
                        // the next case, so its meaning depends on the selected option.
                        _dateTimeFilterData.PreviousMonths = datetimeWindow.DateTimeFilterViewModel.Duration;
                        break;
                    case DateTimeFilterType.NoOfDays:
                        string strDay = null;
                        if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                        {
                            strDay = UtilityFunctions.LoadString("IDS_CREATED_LAST_DAYS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                        {
                            strDay = UtilityFunctions.LoadString("IDS_MODIFIED_LAST_DAYS");
                        }
                        else if ((this.FilterCriteriaContent as DateTimeframeFilter).FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                        {
                            strDay = UtilityFunctions.LoadString("IDS_ACCESSED_LAST_DAYS");
                        }
                        if (!string.IsNullOrEmpty(strDay))
                        {
                            StringBuilder builder = new StringBuilder();
                            if (builder != null)
                            {
                                if (!string.IsNullOrEmpty(datetimeWindow.DateTimeFilterViewModel.Duration.ToString()))
                                {
                                    builder.AppendFormat(strDay, datetimeWindow.DateTimeFilterViewModel.Duration.ToString());
                                    strDay = builder.ToString();
                                }
                            }
                            DateTimeframeFilter dateTimeFilter = this.FilterCriteriaContent as DateTimeframeFilter;
                            dateTimeFilter.DateTimeframe = strDay;
                            dateTimeFilter.UpdateDescription(false, DateTimeFilterType.NoOfDays);
                        }
                        _dateTimeFilterData.PreviousDays = datetimeWindow.DateTimeFilterViewModel.Duration;
                        break;
                    default:
                        break;
                }
#endregion
            }
            // Any non-default date value enables the criterion. For example, PreviousDays 7 with
            // everything else at its default passes, while all zero counts and MinValue dates keep
            // OK disabled.
            EnableOKButton(DateTimeFilterData.PreviousMonths > 0 || DateTimeFilterData.PreviousDays > 0
                || DateTimeFilterData.StartDate != DateTime.MinValue || DateTimeFilterData.EndDate != DateTime.MinValue);
        }

        /// <summary>
        /// The sender is passed on as given. A non-null sender is what makes the date method show
        /// its dialog instead of only rebuilding the label.
        /// </summary>
        private void ExecuteDateTimeFilterClick(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            hyperLinkDateTimeFilter_Click(eventPars.Sender);
        }

        private void ExecuteFileTypeFilterCick(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            hyperLinkFileTypeFilter_Click(eventPars.Sender);
        }

        private void ExecuteFileTypeFilterKeyDown(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            // Space opens the file type dialog just like a click. The cast is not checked, so a
            // parameter whose EventArgs is not KeyEventArgs throws on the next line.
            KeyEventArgs args = eventPars.EventArgs as KeyEventArgs;
            if (args.Key == Key.Space)
            {
                // Any exception raised while opening or processing the dialog is discarded, so a
                // failure leaves the stored list and label in whatever state they had reached.
                try
                {
                    this.OpenFileTypeFilterWindow(eventPars.Sender);
                }
                catch (Exception) { }
            }
            else if (_owner != null)
            {
                // Any key other than Space moves focus to the owner window.
                _owner.Focus();
            }
        }

        private void ExecuteDateTimeFilterKeyDown(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            KeyEventArgs args = eventPars.EventArgs as KeyEventArgs;
            if (args.Key == Key.Space)
            {
                try
                {
                    this.OpenkDateTimeFilterWindow(eventPars.Sender);
                }
                catch (Exception) { }
            }
            else if (_owner != null)
            {
                _owner.Focus();
            }
        }
#endregion

        #region Min/Max file size page

        /// <summary>
        /// Runs when the size text box is loaded. It attaches the shared numeric PreviewTextInput
        /// filter and the size tooltip to that text box.
        /// </summary>
        private void ExecuteFileSizeLoaded(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            TextBox textBoxFileSize = eventPars.Sender as TextBox;
            // The handler is added on each run of this command, so a text box that raises its
            // loaded event more than once gets the filter attached more than once.
            TextCompositionEventHandler handler = new TextCompositionEventHandler(UtilityFunctions.NumericInput_PreviewTextInput);
            textBoxFileSize.PreviewTextInput += handler;
            textBoxFileSize.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FILE_SIZE"));
        }

        private void ExecuteFileSizeTextChanged(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            // The sender is cast without a null check, so the command expects to be raised by the
            // size text box itself.
            TextBox textBoxFileSize = eventPars.Sender as TextBox;
            try
            {
                // Only text that passes IsNumber is converted. Convert.ToInt32 can still throw
                // OverflowException for a value above Int32.MaxValue, such as 2147483648, and that
                // case is caught below.
                if (UtilityFunctions.IsNumber(textBoxFileSize.Text))
                {
                    this.MinMaxSize = System.Convert.ToInt32(textBoxFileSize.Text);
                    // Any numeric text, including "0", marks the criterion as set here, even
                    // though ExecuteSelectionChange only counts sizes above 0.
                    EnableOKButton(true);
                }
                else
                {
                    // The chained assignment sets IsButtonOKEnabled first and then
                    // CanButtonOKEnabled, each raising its notification. MinMaxSize keeps its last
                    // valid value.
                    this.CanButtonOKEnabled = this.IsButtonOKEnabled = false;
                }
            }
            catch (FormatException)
            {
                // Text that fails conversion disables OK in the same way as non-numeric text.
                this.CanButtonOKEnabled =  this.IsButtonOKEnabled = false;
            }
            catch (OverflowException)
            {
                this.CanButtonOKEnabled = this.IsButtonOKEnabled = false;
            }
        }

#endregion
        /// <summary>
        /// Validates the name on OK. An empty trimmed name or a duplicate shows the same name-error
        /// message and keeps the dialog open; otherwise the owner's DialogResult is set.
        /// </summary>
        private void ExecuteButtonOKCommand(object parameter)
        {
            EventParameters eventPars = parameter as EventParameters;
            if (eventPars == null)
            {
                return;
            }
            string strCaption = App.AppTitle;
            string message = string.Empty;
            // The check uses the trimmed name, while IsFileFilterExist compares the untrimmed
            // text, so "Docs " and "Docs" do not count as duplicates.
            if (string.IsNullOrEmpty(TextBoxFilterNameText.Trim()))
            {
                message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PROF_NAME_ERR);
                CustomMessageBox.Show(message, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (IsFileFilterExist())
            {
                message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PROF_NAME_ERR);
                CustomMessageBox.Show(message, strCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            else  // Everything is fine...
            {
                if (_owner != null)
                {
                    // Setting DialogResult on a window shown with ShowDialog closes it and returns
                    // true to the caller. With no owner, OK does nothing visible.
                    _owner.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Returns true when another filter already uses TextBoxFilterNameText. It checks
        /// FiltersColl first and then, only for the expert options owner, the stored filter
        /// profiles. Any exception during the search makes it return false.
        /// </summary>
        public bool IsFileFilterExist()
        {
            // A null or empty collection ends the check at once, so in that case the profile
            // lookup below never runs either.
            if (this.FiltersColl == null || this.FiltersColl.Count == 0)
            {
                return false;
            }
            try
            {
                int i;
                for (i = 0; i < this.FiltersColl.Count; i++)
                {
                    // For a new filter (SelIndex -1), any equal name is a clash. string.Equals is
                    // ordinal and case-sensitive, so "docs" and "Docs" do not clash.
                    if (this.SelIndex == -1)
                    {
                        if (this.FiltersColl[i].Name.Equals(TextBoxFilterNameText))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // When editing, the filter's own entry is skipped. For example, with names
                        // ["A", "B", "C"] and SelIndex 1, the text "B" is accepted and "C" is
                        // rejected.
                        if (this.FiltersColl[i].Name.Equals(TextBoxFilterNameText) && i != this.SelIndex)
                        {
                            return true;
                        }
                    }
                }
                // Only a window opened from the expert options also checks the filter profiles
                // kept in preferences, compared by their standard filter name property.
                if (this.OpenedBy == FilterOwner.ExpertOptions)
                {
                    INBCollection fltProfs = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_FILTER_PROFILE) as INBCollection;
                    if (fltProfs != null)
                    {
                        // The count and the index are ulong, matching the collection's GetCount
                        // and At signatures. A profile whose name property is not a string makes
                        // the cast give null, and the Equals call then throws and is caught below.
                        for (ulong j = 0; j < fltProfs.GetCount(); j++)
                        {
                            string strFilterName = (fltProfs.At(j) as INBProfile).GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERNAME) as string;
                            if (strFilterName.Equals(TextBoxFilterNameText))
                            {
                                return true;
                            }
                        }
                        // The collection is released only after a full pass without a match; a
                        // match returns before this line.
                        UtilityFunctions.DisposeCOMObject(fltProfs);
                    }
                }
            }
            catch (COMException) { }
            catch (Exception) { }
            // Reached when no match is found or when any exception is caught, so a failed lookup
            // is treated as "name is free".
            return false;
        }

        /// <summary>
        /// Sets the loaded flag and then builds the three tooltips from their resource keys. The
        /// getters return the created objects, so calling this again replaces them with new tooltip
        /// instances.
        /// </summary>
        public void LoadToolTips()
        {
            IsToolTipsLoaded = true;
            // Create tooltips for each items
            _textBoxFilterNameToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_FILTER_NAME"));
            _buttonOKToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OK_BUTTON"));
            _buttonCancelToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_BUTTON"));
        }
    }
}
