/*
 * Keeps a list of excluded file paths and drives the OK and Remove buttons from it. The Add
 * command opens a file dialog and hands the chosen path to AddExcludedFile, which ignores
 * duplicates and enables OK. The Remove command deletes the item at SelectedIndex, moves the
 * selection to a neighbour and recomputes both button states. Key presses in the list view either
 * reset column widths (Ctrl, then the numpad Add key) or move the selection through a shared
 * type-ahead helper. Commands are created lazily and cached, and tooltips are built once from the
 * constructor.
 */
using System.Collections.ObjectModel;
using TalriZa.Commands;
using TalriZa.ViewModels;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.Common.Extensions;
using System.Windows.Input;
using System.Windows;
using System;
using System.Collections.Generic;

namespace TalriZa.Filters.ViewModels
{
    public class ExcludeFileViewModel : ViewModelBase, IExcludeFilterBaseViewModel
    {
        private bool _isToolTipsLoaded;
        /// <summary>
        /// When true, removing the last file leaves OK enabled; only the public IsPreLoadded setter
        /// changes it.
        /// </summary>
        private bool _isPreLoadded;
        private bool _isOKButtonEnabled;
        private bool _isRemoveButtonEnabled;
        /// <summary>
        /// Set by a Ctrl key and cleared once the next Add key has reset the column widths, so Ctrl
        /// then Add acts as a two-key sequence; other keys pressed in between leave it set.
        /// </summary>
        private bool _isUpdateWidth;
        /// <summary>
        /// -1 means no selection; the remove and selection logic compare against it.
        /// </summary>
        private int _selectedIndex = -1;
        private ICommand _previewKeyDown;
        private ICommand _sizeChanged;
        private ICommand _selectionChanged;
        private ICommand _buttonAddCommand;
        private ICommand _buttonRemoveCommand;
        private ToolTip _buttonAddToolTip;
        private ToolTip _buttonRemoveToolTip;
        private ToolTip _listViewExcludeToolTip;
        private ToolTip _buttonOKToolTip;
        private ToolTip _buttonCancelToolTip;
        private ObservableCollection<string> _excludedList = new ObservableCollection<string>();
        private ReadOnlyCollection<CommandViewModel> _commands;

        public ExcludeFileViewModel()
        {
            // LoadToolTips is virtual, so a subclass override runs here, before the subclass
            // constructor body.
            if (!IsToolTipsLoaded)
            {
                LoadToolTips();
            }
        }

        public ObservableCollection<string> ExcludedList
        {
            get
            {
                return _excludedList;
            }
        }

        #region [ToolTip]

        /// <summary>
        /// Plain flag with no change notification; LoadToolTips sets it to true.
        /// </summary>
        public bool IsToolTipsLoaded
        {
            get { return _isToolTipsLoaded; }
            set { _isToolTipsLoaded = value; }
        }

        public bool IsPreLoadded
        {
            get { return _isPreLoadded; }
            set { _isPreLoadded = value; }
        }

        public ToolTip ButtonAddToolTip
        {
            get { return _buttonAddToolTip; }
        }

        public ToolTip ButtonRemoveToolTip
        {
            get { return _buttonRemoveToolTip; }
        }

        public ToolTip ListViewExcludedToolTip
        {
            get { return _listViewExcludeToolTip; }
        }

        public ToolTip ButtonOKToolTip
        {
            get { return _buttonOKToolTip; }
        }

        public ToolTip ButtonCancelToolTip
        {
            get { return _buttonCancelToolTip; }
        }

        #endregion

        public bool IsOKButtonEnabled
        {
            get { return _isOKButtonEnabled; }
            set
            {
                _isOKButtonEnabled = value;
                OnPropertyChanged("IsOKButtonEnabled");
            }
        }

        public bool IsRemoveButtonEnabled
        {
            get { return _isRemoveButtonEnabled; }
            set
            {
                _isRemoveButtonEnabled = value;
                OnPropertyChanged("IsRemoveButtonEnabled");
            }
        }

        public int SelectedIndex 
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; OnPropertyChanged("SelectedIndex"); } 
        }

        /// <summary>
        /// Built once on first read from the five command properties, each also created lazily,
        /// then returned as the same read-only list.
        /// </summary>
        public ReadOnlyCollection<CommandViewModel> Commands
        {
            get
            {
                if (_commands == null)
                {
                    List<CommandViewModel> cmds = this.CreateCommands();
                    _commands = new ReadOnlyCollection<CommandViewModel>(cmds);
                }
                return _commands;
            }
        }

        #region [Commands]

        /// <summary>
        /// Created on first access and cached, so bindings always get the same instance; the
        /// argument is expected to be an EventParameters wrapper from the list view.
        /// </summary>
        public ICommand PreviewKeyDown
        {
            get
            {
                if (_previewKeyDown == null)
                {
                    _previewKeyDown = new DelegateCommand<object>(ExcutePreviewKeyDown, CanExcute);
                }
                return _previewKeyDown;
            }
        }

        public ICommand SizeChanged
        {
            get
            {
                if (_sizeChanged == null)
                {
                    _sizeChanged = new DelegateCommand<object>(ExcuteSizeChange, CanExcute);
                }
                return _sizeChanged;
            }
        }

        public ICommand SelectionChanged
        {
            get
            {
                if (_selectionChanged == null)
                {
                    _selectionChanged = new DelegateCommand(ExcuteSelectionChanged, CanExcuteWithoutParameter);
                }
                return _selectionChanged;
            }
        }

        public virtual ICommand ButtonAddCommand
        {
            get
            {
                if (_buttonAddCommand == null)
                {
                    _buttonAddCommand = new DelegateCommand(ExcuteAddCommand, CanExcuteWithoutParameter);
                }

                return _buttonAddCommand;
            }
        }

        public ICommand ButtonRemoveCommand
        {
            get
            {
                if (_buttonRemoveCommand == null)
                {
                    _buttonRemoveCommand = new DelegateCommand(ExcuteRemoveCommand, CanExcuteWithoutParameter);
                }
                return _buttonRemoveCommand;
            }
        }


        private List<CommandViewModel> CreateCommands()
        {
            return new List<CommandViewModel>
            {
                new CommandViewModel("PreviewKeyDown", this.PreviewKeyDown),
                new CommandViewModel("SizeChanged", this.SizeChanged),
                new CommandViewModel("SelectionChanged", this.SelectionChanged),
                new CommandViewModel("ButtonAddCommand", this.ButtonAddCommand),
                new CommandViewModel("ButtonRemoveCommand", this.ButtonRemoveCommand),
            };
        }

        /// <summary>
        /// Both predicates return true, so each command can always run and the buttons are gated
        /// only by the IsOKButtonEnabled and IsRemoveButtonEnabled properties.
        /// </summary>
        private bool CanExcute(object parameter)
        {
            return true;
        }

        private bool CanExcuteWithoutParameter()
        {
            return true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Marks tooltips as loaded first, then builds each one from its resource key; the tooltip
        /// properties stay null until this runs.
        /// </summary>
        public virtual void LoadToolTips()
        {
            IsToolTipsLoaded = true;
            _buttonAddToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ADD_FILE"));
            _buttonRemoveToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMOVE_FILE"));
            _listViewExcludeToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXCLUDE_FILE_LIST"));
            _buttonOKToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OK_BUTTON"));
            _buttonCancelToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_BUTTON"));
        }

        /// <summary>
        /// Unpacks the wrapper into the list view, its GridView and the key arguments; events that
        /// carry no KeyEventArgs are ignored.
        /// </summary>
        private void ExcutePreviewKeyDown(object parameter)
        {
            var eventParameter = parameter as EventParameters;
            var sender = eventParameter.Sender as SortableListView;
            var gridView = sender?.View as GridView;
            var keyEvent = eventParameter.EventArgs as KeyEventArgs;

            if (keyEvent == null)
            {
                return;
            }

            this.HandleKeyEvent(keyEvent.Key, keyEvent.Timestamp, ref gridView, ref sender);
        }

        /// <summary>
        /// Three outcomes: a Ctrl key arms the width reset; an Add key after it sets every column
        /// width to NaN, which WPF treats as auto-size, and disarms it; any other key goes with its
        /// timestamp to the shared type-ahead helper, and the resulting index is written back to
        /// the list view.
        /// </summary>
        public void HandleKeyEvent(Key key, Int32 timestamp, ref GridView gridView, ref SortableListView sender)
        {
            if (key == Key.LeftCtrl || key == Key.RightCtrl)
            {
                this._isUpdateWidth = true;
                return;
            }

            if (key == Key.Add && this._isUpdateWidth)
            {
                if (gridView == null)
                {
                    return;
                }

                foreach (var column in gridView.Columns)
                {
                    column.Width = Double.NaN;
                }

                this._isUpdateWidth = false;
                return;
            }

            // A local copy is used because a property cannot be passed by ref.
            int selectedIndex = sender.SelectedIndex;
            CommonFuctions.SelectItemOnKeyPress(sender.Items, timestamp, key.ToString(), ref selectedIndex);
            sender.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// On resize, reapplies the rounded-corner clip of the list view; senders of other types
        /// are ignored.
        /// </summary>
        private void ExcuteSizeChange(object parameter)
        {
            var eventParameter = parameter as EventParameters;
            var sender = eventParameter.Sender as SortableListView;
            sender?.MakeClipRoundCorner();
        }

        private void ExcuteSelectionChanged()
        {
            IsRemoveButtonEnabled = this.ExcludedList.Count > 0 && this.SelectedIndex > -1;
        }

        /// <summary>
        /// Uses the WinForms file dialog; any result other than OK leaves the list unchanged.
        /// </summary>
        private void ExcuteAddCommand()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.DialogResult dialogResult = dialog.ShowDialog();

            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                string filename = dialog.FileName;
                this.AddExcludedFile(filename);
            }
        }

        /// <summary>
        /// Duplicate paths are skipped by plain string equality, so adding "a.txt" twice leaves one
        /// entry; OK is still enabled because the list is non-empty after every call.
        /// </summary>
        public void AddExcludedFile(string excludeFile)
        {
            if (!this._excludedList.Contains(excludeFile))
            {
                this._excludedList.Add(excludeFile);
            }

            if (this._excludedList.Count > 0)
            {
                IsOKButtonEnabled = true;
            }
        }

        /// <summary>
        /// A SelectedIndex of -1, or one past the end, does nothing.
        /// </summary>
        private void ExcuteRemoveCommand()
        {
            int currentIndex = SelectedIndex;
            if (currentIndex > -1 && currentIndex < this._excludedList.Count)
            {
                this._excludedList.RemoveAt(currentIndex);

                var currentCount = this._excludedList.Count;
                if (currentCount > 0)
                {
                    // Selection moves to the previous item, or stays at 0 when the first item was
                    // removed; e.g. removing index 2 of 5 selects index 1, and removing index 0 of
                    // 3 selects the new first item.
                    SelectedIndex = currentIndex > 0
                        ? currentIndex - 1
                        : currentIndex == 0 ? currentIndex : currentIndex + 1;
                }
                else if (currentCount == 0 && !this._isPreLoadded)
                {
                    // OK is turned off only when the list becomes empty and the data was not
                    // preloaded.
                    IsOKButtonEnabled = false;
                }

                // Recomputed after the selection update so that Remove reflects both the new count
                // and the new index.
                IsRemoveButtonEnabled = this._excludedList.Count > 0 && this.SelectedIndex > -1;
            }
        }

        #endregion
    }
}
