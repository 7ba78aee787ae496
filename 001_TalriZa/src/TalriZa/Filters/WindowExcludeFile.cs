/*
 * Code-behind for a tool dialog that lists excluded files. Its view model is the window's
 * DataContext, captured once InitializeComponent has run. The OK and Cancel buttons close the
 * dialog through DialogResult. On load, the view model's preload and OK-enabled flags are set from
 * whether the excluded list already has entries. Key and size events of the list are wrapped in
 * EventParameters and handed to the view model's commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TalriZa.Commands;
using TalriZa.Common;

using TalriZa.Filters.ViewModels;

namespace TalriZa.Filters
{
    /// <summary>
    /// Interaction logic for WindowExcludeFile.xaml
    /// </summary>
    public partial class WindowExcludeFile : CustomToolWindow
    {
        private ExcludeFileViewModel _excludeFileViewModel;
        public ExcludeFileViewModel ExcludeFileViewModel
        {
            get { return _excludeFileViewModel; }            
        }

        public WindowExcludeFile()
        {
            InitializeComponent();
            // This is read after InitializeComponent, so any DataContext assigned by the markup is
            // already in place.
            _excludeFileViewModel = this.DataContext as ExcludeFileViewModel;
        }

        public WindowExcludeFile(bool isUnitTest)
        {
            InitializeComponent();
            _excludeFileViewModel = this.DataContext as ExcludeFileViewModel;

            // For unit tests the list view is also stored in the window resources under the
            // SORTABLE_LISTVIEW key, where a test can look it up.
            if (isUnitTest)
                this.Resources.Add("SORTABLE_LISTVIEW", this.listViewExcludedFiles);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // For a window shown with ShowDialog, setting DialogResult closes it and becomes the
            // value ShowDialog returns.
            this.DialogResult = false;
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void windowExcludeFile_Loaded(object sender, RoutedEventArgs e)
        {
            // This chained assignment gives both flags the same value. A count of 0 makes both
            // false, and any count above 0, such as 3, makes both true.
            _excludeFileViewModel.IsPreLoadded = 
                _excludeFileViewModel.IsOKButtonEnabled = 
                    _excludeFileViewModel.ExcludedList.Count == 0 ? false : true;
        }

        /// <summary>
        /// The list takes its selection command through SingleEventCommand; its key and size
        /// events run the view model's commands the same way.
        /// </summary>
        private void listViewExcluded_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _excludeFileViewModel.PreviewKeyDown.Execute(new EventParameters(sender, e));
        }

        private void listViewExcluded_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _excludeFileViewModel.SizeChanged.Execute(new EventParameters(sender, e));
        }
    }
}
