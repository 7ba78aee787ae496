/*
 * A tool window for editing file filters, driven by the FileTypeViewModel found in its
 * DataContext. Once loaded, it selects the first source extension. OK and Cancel close it through
 * DialogResult, and its key, resize and text events are passed on to the view model's commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalriZa.Commands;
using TalriZa.Common;


namespace TalriZa.Filters
{
    public partial class WindowFileFilters : CustomToolWindow
    {
        private Filters.ViewModels.FileTypeViewModel _fileFiltersViewModel;

        public Filters.ViewModels.FileTypeViewModel FileFiltersViewModel
        {
            get { return _fileFiltersViewModel; }
        }

        public WindowFileFilters() : base()
        {
            InitializeComponent();
            // The view model is read from DataContext right after InitializeComponent. DataContext
            // must hold a FileTypeViewModel, or every handler below fails on a null field.
            _fileFiltersViewModel = this.DataContext as Filters.ViewModels.FileTypeViewModel;
        }

        private void windowFileFilters_Loaded(object sender, RoutedEventArgs e)
        {
            // Selection is set only when extensions exist, since index 0 of an empty list points
            // past its end.
            if (_fileFiltersViewModel.SourceExtensionList.Count > 0)
            {
                _fileFiltersViewModel.SelectedIndex = 0;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a window opened with ShowDialog, and ShowDialog
            // returns this value.
            this.DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// An element takes one command through SingleEventCommand. These further events of the
        /// lists and the extension box run the view model's commands the same way.
        /// </summary>
        private void listView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Sender and arguments travel together, so the command can tell which list raised the
            // event.
            _fileFiltersViewModel.ListViewPreviewKeyDown.Execute(new EventParameters(sender, e));
        }

        private void listView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _fileFiltersViewModel.ListViewSizeChanged.Execute(new EventParameters(sender, e));
        }

        private void textBoxAddExtension_TextChanged(object sender, TextChangedEventArgs e)
        {
            _fileFiltersViewModel.TextChangeCommand.Execute(new EventParameters(sender, e));
        }
    }
}
