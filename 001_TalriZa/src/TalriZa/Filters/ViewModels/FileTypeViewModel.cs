/*
 * Backs a dialog where the user picks file-extension filters by moving entries between two lists.
 * The source list is filled once from the file-extension keys under HKEY_CLASSES_ROOT, and the
 * target list holds the chosen filters. The view reaches the class through lazily created commands
 * whose can-execute checks always return true, so the Is*Enable properties, which the selection
 * and text handlers set, decide which buttons are usable. Moves between the lists go through the
 * SelectedIndex and TrgSelectedIndex properties, which the view binds to the two lists. Custom
 * extensions typed into the text box are normalised and added straight to the target list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TalriZa.Common;
using TalriZa.Filters;
using TalriZa.Filters.Models;
using TalriZa.Commands;
using TalriZa.Common.Extensions;
using TalriZa.ViewModels;

namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// Holds both extension lists for the dialog's lifetime and turns list, text box and window
    /// events, passed in as EventParameters, into changes to those lists and to the enable flags.
    /// </summary>
    public class FileTypeViewModel : ViewModelBase, IFileFilterBaseViewModel
    {
        #region  -  Private Member Variables -

        /// <summary>
        /// Filled only by LoadRegistryExtensionList and by moves back from the target list; its
        /// items keep the icon loaded from the registry.
        /// </summary>
        ObservableCollection<FileExtension> _sourceExtensionList = new ObservableCollection<FileExtension>();
        /// <summary>
        /// Receives moves from the source list and custom entries from ExecuteAddExtension, which
        /// have no icon.
        /// </summary>
        ObservableCollection<FileExtension> _targetExtensionList = new ObservableCollection<FileExtension>();
        bool _isToolTipsLoaded;
        bool _isOKButtonEnabled;
        /// <summary>
        /// Set when a Ctrl key reaches HandleKeyEvent and cleared only after the next Add key
        /// resizes the columns, so other keys pressed in between do not reset it.
        /// </summary>
        bool _isUpdateWidth;
        bool _isMoveLeftEnable;
        bool _isMoveRightEnable;
        bool _isAddExtensionEnabled;
        private ICommand _listViewPreviewKeyDown;
        private ICommand _listViewSizeChanged;
        private ICommand _buttonMoveLeftCommand;
        private ICommand _buttonMoveRightCommand;
        private ICommand _buttonAddExtensionCommand;
        private ICommand _sourceSelectionChangeCmd;
        private ICommand _targetListSelectionChangeCmd;
        private ICommand _textChangeCommand;
        private ICommand _textBoxPreInputCommand;
        private ICommand _windowPreKeyDownCommand;
        /// <summary>
        /// -1 means no item is selected in the source list; ExecuteMoveRightCommand does nothing
        /// while it is negative.
        /// </summary>
        int _selectedIndex = -1;
        /// <summary>
        /// Written after each move with the index of the item just appended to the receiving list.
        /// </summary>
        int _triggerIndex = -1;
        /// <summary>
        /// Selection index in the target list, with -1 for none; ExecuteMoveLeftCommand does
        /// nothing while it is negative.
        /// </summary>
        int _trgSelectedIndex = -1;
        string _textBoxContent = string.Empty;

        //ToolTip
        private ToolTip _buttonOKToolTip;
        private ToolTip _buttonCancelToolTip;
        private ToolTip _listViewSourthListToolTip;
        private ToolTip _listViewTargetListToolTip;
        private ToolTip _buttonAddExtToolTip;
        private ToolTip _textBlockAddExtToolTip;
        private ToolTip _buttonMoveLeftToolTip;
        private ToolTip _buttonMoveRightToolTip;

        #endregion

        #region - Constructor-

        /// <summary>
        /// On a new instance the flag is still false, so the tooltips are always built here before
        /// the view can bind to them, and then the registry is read to fill the source list.
        /// </summary>
        public FileTypeViewModel()
        {
            //Check ToolTips are loaded or not
            if (!IsToolTipsLoaded)
            {
                LoadToolTips();
            }

            //Load Extensions List Initially
            LoadRegistryExtensionList();
        }

        #endregion

        #region-  Accessors -

        public ObservableCollection<FileExtension> TargetExtensionList
        {
            get
            {
                return _targetExtensionList;
            }
        }

        public ObservableCollection<FileExtension> SourceExtensionList
        {
            get
            {
                return _sourceExtensionList;
            }
        }

        /// <summary>
        /// Bound to the custom-extension text box; ExecuteAddExtension reads it and clears it after
        /// a successful add.
        /// </summary>
        public string TextBoxContent
        {
            get
            {
                return _textBoxContent;
            }
            set
            {
                _textBoxContent = value;
                OnPropertyChanged("TextBoxContent");
            }
        }

        /// <summary>
        /// Both move handlers write this property, so the source list's selection in the view
        /// follows each move.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
            	_selectedIndex = value;     
                OnPropertyChanged("SelectedIndex");
            }
        }

        public int TriggerIndex
        {
            get
            {
                return _triggerIndex;
            }
            set
            {
                _triggerIndex = value;
                OnPropertyChanged("TriggerIndex");
            }
        }

        public int TrgSelectedIndex
        {
            get
            {
                return _trgSelectedIndex;
            }
            set
            {
            	 _trgSelectedIndex = value;     
                 OnPropertyChanged("TrgSelectedIndex");
            }
        }

        /// <summary>
        /// Unlike the other flags, this setter raises no change notification, since only the
        /// constructor reads it.
        /// </summary>
        public bool IsToolTipsLoaded
        {
            get { return _isToolTipsLoaded; }
            set
            {
                _isToolTipsLoaded = value;
            }
        }

        public bool IsMoveLeftEnable
        {
            get
            {
                return _isMoveLeftEnable;
            }
            set
            {
                _isMoveLeftEnable = value;
                OnPropertyChanged("IsMoveLeftEnable");
            }
        }

        public bool IsMoveRightEnable
        {
            get
            {
                return _isMoveRightEnable;
            }
            set
            {
                _isMoveRightEnable = value;
                OnPropertyChanged("IsMoveRightEnable");
            }
        }

        public bool IsAddExtensionEnabled
        {
            get
            {
                return _isAddExtensionEnabled;
            }
            set
            {
                _isAddExtensionEnabled = value;
                OnPropertyChanged("IsAddExtensionEnabled");
            }
        }

        /// <summary>
        /// These getters raise no change notification, so the view only sees the tooltips that
        /// LoadToolTips created in the constructor.
        /// </summary>
        public ToolTip ButtonOKToolTip
        {
            get { return _buttonOKToolTip; }
        }

        public ToolTip ButtonCancelToolTip
        {
            get { return _buttonCancelToolTip; }
        }
        public ToolTip ListViewSourthListToolTip
        {
            get { return _listViewSourthListToolTip; }
        }
        public ToolTip ListViewTargetListToolTip
        {
            get { return _listViewTargetListToolTip; }
        }
        public ToolTip ButtonAddExtToolTip
        {
            get { return _buttonAddExtToolTip; }
        }
        public ToolTip TextBlockAddExtToolTip
        {
            get { return _textBlockAddExtToolTip; }
        }
        public ToolTip ButtonMoveLeftToolTip
        {
            get { return _buttonMoveLeftToolTip; }
        }
        public ToolTip ButtonMoveRightToolTip
        {
            get { return _buttonMoveRightToolTip; }
        }

        public bool IsOKButtonEnabled
        {
            get
            {
                return _isOKButtonEnabled;
            }
            set
            {
                _isOKButtonEnabled = value;
                OnPropertyChanged("IsOKButtonEnabled");

            }
        }
        #endregion

        #region  -  Commands -

        /// <summary>
        /// Each command is created on first access and then cached, so every binding to a property
        /// shares one DelegateCommand instance.
        /// </summary>
        public ICommand ListViewPreviewKeyDown
        {
            get
            {
                if (_listViewPreviewKeyDown == null)
                {
                    _listViewPreviewKeyDown = new DelegateCommand<object>(ExcutePreviewKeyDown, CanExcute);
                }
                return _listViewPreviewKeyDown;
            }
        }

        public ICommand ListViewSizeChanged
        {
            get
            {
                if (_listViewSizeChanged == null)
                {
                    _listViewSizeChanged = new DelegateCommand<object>(ExcuteSizeChange, CanExcute);
                }
                return _listViewSizeChanged;
            }
        }

        public ICommand ButtonMoveLeftCommand
        {
            get
            {
                if (_buttonMoveLeftCommand == null)
                {
                    _buttonMoveLeftCommand = new DelegateCommand(ExecuteMoveLeftCommand, CanExcuteWithoutParameter);
                }
                return _buttonMoveLeftCommand;
            }
        }

        public ICommand ButtonMoveRightCommand
        {
            get
            {
                if (_buttonMoveRightCommand == null)
                {
                    _buttonMoveRightCommand = new DelegateCommand(ExecuteMoveRightCommand, CanExcuteWithoutParameter);
                }
                return _buttonMoveRightCommand;
            }
        }

        public ICommand ButtonAddExtensionCommand
        {
            get
            {
                if (_buttonAddExtensionCommand == null)
                {
                    _buttonAddExtensionCommand = new DelegateCommand(ExecuteAddExtension, CanExcuteWithoutParameter);
                }
                return _buttonAddExtensionCommand;
            }
        }

        public ICommand SourceListSelectionChangeCmd
        {
            get
            {
                if (_sourceSelectionChangeCmd == null)
                {
                    _sourceSelectionChangeCmd = new DelegateCommand<object>(ExecuteSrcSelectionChange, CanExcute);
                }
                return _sourceSelectionChangeCmd;
            }
        }


        public ICommand TargetListSelectionChangeCmd
        {
            get
            {
                if (_targetListSelectionChangeCmd == null)
                {
                    _targetListSelectionChangeCmd = new DelegateCommand<Object>(ExecuteTrgSelectionChange, CanExcute);
                }
                return _targetListSelectionChangeCmd;
            }
        }

        public ICommand TextChangeCommand
        {
            get
            {
                if (_textChangeCommand == null)
                {
                    _textChangeCommand = new DelegateCommand(ExecuteTextChange, CanExcuteWithoutParameter);
                }
                return _textChangeCommand;
            }
        }

        public ICommand TextBoxPreInputCommand
        {
            get
            {
                if (_textBoxPreInputCommand == null)
                {
                    _textBoxPreInputCommand = new DelegateCommand<Object>(ExecutePreInput, CanExcute);
                }
                return _textBoxPreInputCommand;
            }
        }

        public ICommand WindowPreKeyDownCommand
        {
            get
            {
                if (_windowPreKeyDownCommand == null)
                {
                    _windowPreKeyDownCommand = new DelegateCommand<Object>(ExecuteWindowPreKeyDown, CanExcute);
                }
                return _windowPreKeyDownCommand;
            }
        }
        #endregion

        #region Command Functions

        /// <summary>
        /// Always true, so no command is ever disabled through CanExecute; availability comes from
        /// the bound Is*Enable properties.
        /// </summary>
        private bool CanExcute(Object parameter)
        {
            return true;
        }

        private bool CanExcuteWithoutParameter()
        {
            return true;
        }
        #endregion

        #region ToolTips

        /// <summary>
        /// This function to load ToolTips
        /// </summary>
        public void LoadToolTips()
        {
            // The flag is set before the tooltips are built, so the constructor's check treats
            // them as loaded from this point on.
            IsToolTipsLoaded = true;

            //Load the ListView ToolTips
            _listViewSourthListToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_REGISTERED_FILTER_LIST"));
            // Each tooltip is built from a resource-string identifier through
            // UtilityFunctions.CreateTooltip.
            _listViewTargetListToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_SELECTED_FILTER_LIST"));
            _buttonAddExtToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_CUSTOM_FILTER_ADD_BUTTON"));
            _textBlockAddExtToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_CUSTOM_FILTER"));

            //Load the button ToolTips
            _buttonOKToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_OK_BUTTON"));
            _buttonCancelToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_CANCEL_BUTTON"));

            //ArrowButton Tooltips
            _buttonMoveLeftToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_DELETE_FILTER"));
            _buttonMoveRightToolTip = UtilityFunctions.CreateTooltip(new ToolTipData(@"IDS_TOOLTIP_ADD_FILTER"));
        }
        #endregion

        #region Registry Functions

        public void LoadRegistryExtensionList()
        {
            // Reads the names outside the try block, so an exception while listing the keys
            // reaches the constructor and is not swallowed here.
            String[] subKeysNames = Registry.ClassesRoot.GetSubKeyNames();
            
            // Any exception inside the loop ends the load; entries added before it stay in the
            // source list.
            try
            {
                for (int i = 0; i < subKeysNames.Length; i++)
                {
                    String keyItem = subKeysNames[i];
                    // Exclude folder items (start from ".")
                    if (!keyItem.StartsWith("."))
                    {
                        // Only names that start with a dot are extension keys, so every other
                        // entry under the root is skipped.
                        continue;
                    }
                    #region get extension types from registry
                    // Keys that cannot be opened come back as null, and keys with no values are
                    // also skipped.
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyItem);

                    if (key != null && key.ValueCount > 0)
                    {
                        // A null name reads the key's default value, which becomes the type
                        // description; for example ".txt" with default "txtfile" gives
                        // ExtensionName ".txt" and ExtensionType "txtfile".
                        var extType = key.GetValue(null);

                        if (extType != null)
                        {
                            String extTypeDesc = extType.ToString();

                            if (extTypeDesc != null)
                            {
                                // The icon is looked up by the extension name itself, such as
                                // ".txt".
                                ImageSource _extensionIconImageSource = UtilityFunctions.LoadFileIcon(keyItem);
                                _sourceExtensionList.Add(new FileExtension() { ExtensionName = keyItem, ExtensionType = extTypeDesc, FileIcon = _extensionIconImageSource });
                            }
                        }
                        key.Close();
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region ListView PreviewKeyDown Functions

        /// <summary>
        /// This function to perform search after pressing key
        /// </summary>
        /// <param name="parameter"></param>
        private void ExcutePreviewKeyDown(Object parameter)
        {
            // Unpacks the sender and the key arguments from the EventParameters wrapper; events
            // whose arguments are not KeyEventArgs are ignored.
            TalriZa.Commands.EventParameters _listViewSenderData = parameter as TalriZa.Commands.EventParameters;
            SortableListView listView = _listViewSenderData.Sender as SortableListView;
            GridView gv = listView?.View as GridView;
            KeyEventArgs keyArgs = _listViewSenderData.EventArgs as KeyEventArgs;
            if (keyArgs == null)
            {
                return;
            }

            HandleKeyEvent(keyArgs.Key, keyArgs.Timestamp, ref gv, ref listView);
        }

        /// <summary>
        /// A Ctrl key arms the width reset, and an Add key while armed sets every column back to
        /// automatic width; any other key, and an Add key without a prior Ctrl, goes to item
        /// selection.
        /// </summary>
        public void HandleKeyEvent(Key key, int timestamp, ref GridView gridView, ref SortableListView sender)
        {
            //if Left control key is pressed
            if (key == Key.LeftCtrl || key == Key.RightCtrl)
            {
                // Only arms the reset; the columns change on the following Add key.
                _isUpdateWidth = true;
            }
            else if (key == Key.Add && _isUpdateWidth)
            {
                // With no GridView the method returns before clearing the flag, so the next Add
                // key tries again.
                if (gridView == null)
                {
                    return;
                }
                foreach (GridViewColumn column in gridView.Columns)
                {
                    // In WPF a column width of NaN means the column sizes itself to its content.
                    column.Width = double.NaN;
                }
                _isUpdateWidth = false;
            }
            else
            {
                // Passes the current index by reference; CommonFuctions.SelectItemOnKeyPress works
                // from the item list, the event timestamp and the key name such as "A", and
                // whatever index it leaves is written back to the list view.
                int selectedIndex = sender.SelectedIndex;
                CommonFuctions.SelectItemOnKeyPress(sender.Items, timestamp, key.ToString(), ref selectedIndex);
                sender.SelectedIndex = selectedIndex;
            }
        }

        #endregion

        #region ListView SizeChanged Functions

        /// <summary>
        /// This function to perform resize of the ListView
        /// </summary>
        /// <param name="parameter"></param>
        private void ExcuteSizeChange(Object parameter)
        {
            TalriZa.Commands.EventParameters _listViewSenderData = parameter as TalriZa.Commands.EventParameters;
            SortableListView listView = _listViewSenderData.Sender as SortableListView;
            // The null-conditional call skips senders that are not a SortableListView.
            listView?.MakeClipRoundCorner();
        }


        /// <summary>
        /// This function is to get the ListViews using button control
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="listViewTargetList"></param>
        /// <param name="listViewSourceList"></param>
        private void GetListViews(Object parameter, ref CustomSortableListView listViewTargetList, ref CustomSortableListView listViewSourceList)
        {
            //If Button is not found return
            Button btnControl = parameter as Button;
            // Finds both list views by their position in the visual tree around the button; if any
            // lookup fails, the method returns and leaves the ref arguments as they were, so the
            // target can be set while the source is not.
            if (btnControl == null)
            {
                return;
            }
            //Find the parent Grid
            DependencyObject dependentObj = btnControl;

            // Walks up the visual tree from the control until the first Grid ancestor is reached,
            // or the root is passed and grid stays null.
            var grid = dependentObj as Grid;
            while (dependentObj != null && grid == null)
            {
                dependentObj = VisualTreeHelper.GetParent(dependentObj);
                grid = dependentObj as Grid;
            }

            if (grid == null)
            {
                return;
            }

            int firstGridCount = VisualTreeHelper.GetChildrenCount(grid);
            // The layout is expected to have the source column at child 0 and the target column at
            // child 2, so a grid with fewer than three children yields nothing.
            if (firstGridCount >= 3)
            {
                //Second Column
                dependentObj = VisualTreeHelper.GetChild(grid, 2);
                if (dependentObj == null)
                {
                    return;
                }

                // Takes the first Border directly under the column; the list view must be that
                // Border's first child.
                firstGridCount = VisualTreeHelper.GetChildrenCount(dependentObj);
                Border border = null;
                for (int i = 0; i < firstGridCount; i++)
                {
                    border = VisualTreeHelper.GetChild(dependentObj, i) as Border;
                    if (border != null)
                    {
                        break;
                    }
                }

                // The target list is assigned before the source column is searched, so a failure
                // on the source side still leaves the target set.
                if (border == null)
                {
                    return;
                }
                //Get the Target ListVIEW
                listViewTargetList = VisualTreeHelper.GetChild(border, 0) as CustomSortableListView;

                //First Column
                border = null;
                // Repeats the same Border search on the first column to reach the source list.
                dependentObj = VisualTreeHelper.GetChild(grid, 0);
                if (dependentObj == null)
                {
                    return;
                }

                firstGridCount = VisualTreeHelper.GetChildrenCount(dependentObj);
                for (int i = 0; i < firstGridCount; i++)
                {
                    border = VisualTreeHelper.GetChild(dependentObj, i) as Border;
                    if (border != null)
                    {
                        break;
                    }
                }
                if (border == null)
                {
                    return;
                }
                //Get the Source ListVIEW
                listViewSourceList = VisualTreeHelper.GetChild(border, 0) as CustomSortableListView;
            }
        }

        #endregion

        #region MoveLeft and MoveRight Button Command Functions

        /// <summary>
        /// Moves the selected target item back to the source list; the null checks never fail,
        /// since both lists are created with the instance.
        /// </summary>
        private void ExecuteMoveLeftCommand()
        {
            if (this.SourceExtensionList != null && this.TargetExtensionList != null)
            {
                if (TrgSelectedIndex < 0)
                {
                    return;
                }
                FileExtension listItem = this.TargetExtensionList[TrgSelectedIndex];

                if (listItem != null)
                {
                    HandleMoveLeft(listItem, TrgSelectedIndex);
                }
            }
        }
        /// <summary>
        /// Appends the item to the end of the source list, selects it there, and then picks a
        /// nearby item in the target list.
        /// </summary>
        public void HandleMoveLeft(FileExtension listItem, int index)
        {
            this.SourceExtensionList.Add(listItem);

            // The new item is always last, so its index is Count - 1; TriggerIndex is given the
            // same value.
            this.SelectedIndex = this.SourceExtensionList.Count - 1;
            TriggerIndex = SelectedIndex;
            // The item is removed by reference, so the first equal entry in the target list is the
            // one taken out.
            this.TargetExtensionList.Remove(listItem);

            // Keeps the same position, which now holds the next item, or wraps to 0 when the last
            // item was moved: with [a, b, c] and index 2, c moves and TrgSelectedIndex becomes 0;
            // with index 1, it stays 1 and points at c. If the list is now empty, TrgSelectedIndex
            // is left unchanged.
            if (this.TargetExtensionList.Count > index)
            {
                this.TrgSelectedIndex = index;
            }
            else if (this.TargetExtensionList.Count > 0)
            {
                this.TrgSelectedIndex = 0;
            }
        }

        /// <summary>
        /// Mirrors ExecuteMoveLeftCommand, taking the selected source item and moving it into the
        /// target list.
        /// </summary>
        private void ExecuteMoveRightCommand()
        {
            if (this.SourceExtensionList != null && this.TargetExtensionList != null)
            {
                if (SelectedIndex < 0)
                {
                    return;
                }
                FileExtension listItem = this.SourceExtensionList[SelectedIndex];

                if (listItem != null)
                {
                    HandleMoveRight(listItem, SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Same steps as HandleMoveLeft with the lists swapped: the item is appended to the target
        /// and selected there, TriggerIndex follows it, and the source selection stays at the index
        /// or wraps to 0.
        /// </summary>
        public void HandleMoveRight(FileExtension listItem, int index)
        {
            this.TargetExtensionList.Add(listItem);

            this.TrgSelectedIndex = this.TargetExtensionList.Count - 1;
            TriggerIndex = TrgSelectedIndex;
            this.SourceExtensionList.Remove(listItem);

            if (this.SourceExtensionList.Count > index)
            {
                this.SelectedIndex = index;
            }
            else if (this.SourceExtensionList.Count > 0)
            {
                this.SelectedIndex = 0;
            }
        }
        #endregion

        #region ButtonAddExtension Command Function

        /// <summary>
        /// Normalises the typed text into a "*.ext" pattern: all asterisks are removed, trailing
        /// dots trimmed, and one asterisk put in front. Only text that then starts with "*." is
        /// accepted.
        /// </summary>
        private void ExecuteAddExtension()
        {
            // The text box content is expected to be non-null here; ExecuteTextChange enables this
            // command only for non-empty text.
            String txtContent = TextBoxContent.ToString();

            char[] charArrayWithStrings = { '*' };
            int position = 0;
            // Removes one asterisk per pass until IndexOfAny finds none, so "**.t*xt" becomes
            // ".txt".
            while (position >= 0)
            {
                position = txtContent.IndexOfAny(charArrayWithStrings);
                if (position < 0)
                {
                    break;
                }
                txtContent = txtContent.Remove(position, 1);
            }

            // Trailing dots are dropped, so ".txt.." becomes ".txt" and a lone "." becomes empty.
            txtContent = txtContent.TrimEnd(new char[] { '.' });
            const string ext = @"*";
            // After this step the string is never empty, so the Length check below always passes
            // and only the "*." prefix decides; "txt" becomes "*txt" and is rejected, while ".txt"
            // becomes "*.txt" and is accepted.
            txtContent = ext + txtContent;

            if (txtContent.Length > 0 && txtContent.StartsWith("*."))
            {
                // Drops the asterisk, so the stored extension name keeps its leading dot, for
                // example ".txt".
                txtContent = txtContent.Substring(1);

                // The type text is the extension without its dot, in upper case, followed by a
                // space and a localized word from the engine's string resources: ".tar.gz" gives
                // "TAR.GZ " plus that word.
                String extType = txtContent.Substring(1);
                extType = extType.ToUpper();
                extType += @" ";
                extType += App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_FILE_STR);

                // The entry goes straight into the target list with no icon, and an extension
                // already in either list is added again as a separate entry.
                _targetExtensionList.Add(new FileExtension() { ExtensionName = txtContent, ExtensionType = extType });
                this.TextBoxContent = @"";
                IsAddExtensionEnabled = false;
            }
            else
            {
                // Rejected input stays in the text box; the message is shown only when its
                // resource string loads as non-empty.
                String extString = UtilityFunctions.LoadString("IDS_FILTERS_FILE_CORRECT_EXTENSION");
                if (!String.IsNullOrEmpty(extString))
                {
                    CustomMessageBox.Show(extString, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
        #endregion

        #region ListView SelectionChange Command Function

        /// <summary>
        /// A selection change in the source list turns the move-right button on or off from the
        /// list view's current index.
        /// </summary>
        private void ExecuteSrcSelectionChange(Object parameter)
        {
            TalriZa.Commands.EventParameters _listViewSenderData = parameter as TalriZa.Commands.EventParameters;
            
            if (_listViewSenderData == null)
            {
                return;
            }

            SortableListView listView = _listViewSenderData.Sender as SortableListView;

            if (listView == null)
            {
                return;
            }

            int index = listView.SelectedIndex;

            ControlMoveRightButton(index);
        }

        /// <summary>
        /// -1, the list view's value for no selection, disables the button; any index from 0 upward
        /// enables it.
        /// </summary>
        public void ControlMoveRightButton(int index)
        {
            if (index < 0)
            {
                IsMoveRightEnable = false;
            }
            else
            {
                IsMoveRightEnable = true;
            }
        }

        /// <summary>
        /// The same handling for the target list, driving the move-left button.
        /// </summary>
        private void ExecuteTrgSelectionChange(Object parameter)
        {
            TalriZa.Commands.EventParameters _listViewSenderData = parameter as TalriZa.Commands.EventParameters;
            
            if (_listViewSenderData == null)
            {
                return;
            }

            SortableListView listView = _listViewSenderData.Sender as SortableListView;

            if (listView == null)
            {
                return;
            }

            int index = listView.SelectedIndex;

            ControlMoveLeftButton(index);
        }

        public void ControlMoveLeftButton(int index)
        {
            if (index < 0)
            {
                IsMoveLeftEnable = false;
            }
            else
            {
                IsMoveLeftEnable = true;
            }
        }

        #endregion

        #region  TextBox TextChange Command Function

        /// <summary>
        /// Enables the add button whenever the text box holds at least one character; whether the
        /// text is valid is only checked when the button is used.
        /// </summary>
        private void ExecuteTextChange()
        {
            int textBoxLength = TextBoxContent.ToString().Length;
            if (textBoxLength > 0)
            {
                IsAddExtensionEnabled = true;
            }
            else
            {
                IsAddExtensionEnabled = false;
            }
        }

        #endregion

        #region TextBox PreInput Command Function

        /// <summary>
        /// Runs before typed text reaches the text box, filtering characters as they are entered.
        /// </summary>
        private void ExecutePreInput(Object parameter)
        {
            TalriZa.Commands.EventParameters _listViewSenderData = parameter as TalriZa.Commands.EventParameters;
            
            if (_listViewSenderData == null)
            {
                return;
            }

            TextCompositionEventArgs txtCompositionEvtArgs = _listViewSenderData.EventArgs as TextCompositionEventArgs;
            // Setting Handled to true on preview text input stops the characters from being
            // inserted, so text that contains invalid extension characters never appears in the
            // box.
            txtCompositionEvtArgs.Handled = UtilityFunctions.ContainsInvalidFileExtensionChars(txtCompositionEvtArgs.Text);
        }

        #endregion

        #region Window PreKeyDown Command Function

        /// <summary>
        /// Filters key presses at the window level before child controls see them.
        /// </summary>
        private void ExecuteWindowPreKeyDown(Object parameter)
        {
            TalriZa.Commands.EventParameters _listViewSenderData = parameter as TalriZa.Commands.EventParameters;
            if (_listViewSenderData == null)
            {
                return;
            }

            KeyEventArgs keyArgs = _listViewSenderData.EventArgs as KeyEventArgs;
            // Alt+Down returns first, leaving that combination unhandled so it continues to the
            // focused control.
            if ((keyArgs.Key == Key.Down) && (Keyboard.Modifiers == ModifierKeys.Alt))
            {
                return;
            }
            // WPF reports Key.System for keys pressed together with Alt and for F10; marking them
            // handled stops them from being processed further.
            if (keyArgs.Key == Key.System)
            {
                keyArgs.Handled = true;
            }
        }

        #endregion
    }
}
