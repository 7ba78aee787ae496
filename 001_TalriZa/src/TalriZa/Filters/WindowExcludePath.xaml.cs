/*
 * Code-behind for a tool-window dialog that edits a list of excluded paths. The view model comes
 * from the DataContext that the XAML sets during InitializeComponent. Load, key and resize events
 * are passed on to that view model, and OK and Cancel close the dialog by setting DialogResult.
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
    /// Interaction logic for WindowExcludePath.xaml
    /// </summary>
    public partial class WindowExcludePath : CustomToolWindow
    {
        private ExcludePathViewModel _excludePathViewModel;
        public ExcludePathViewModel ExcludePathViewModel
        {
            get
            {
                return this._excludePathViewModel;
            }
        }        

        public WindowExcludePath()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because that call creates the DataContext.
            // If the DataContext is any other type, the cast gives null and every handler below
            // would then throw.
            this._excludePathViewModel = this.DataContext as ExcludePathViewModel;
        }

        #region Event handler Methods
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // When the window was shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return this value.
            this.DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void windowExcludePath_Loaded(object sender, RoutedEventArgs e)
        {
            // Both flags are set from one test: an empty ExcludedList sets both to false, and a
            // list with three entries sets both to true.
            this._excludePathViewModel.IsPreLoadded = this._excludePathViewModel.IsOKButtonEnabled = (0 == this._excludePathViewModel.ExcludedList.Count) ? false : true;
        }

        /// <summary>
        /// The list takes its selection command through SingleEventCommand; its key and size
        /// events run the view model's commands the same way.
        /// </summary>
        private void listViewExcluded_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Wraps the sender and the key arguments in EventParameters so that the command
            // receives both.
            this._excludePathViewModel.PreviewKeyDown.Execute(new EventParameters(sender, e));
        }

        private void listViewExcluded_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this._excludePathViewModel.SizeChanged.Execute(new EventParameters(sender, e));
        }
        #endregion /// End of Event handler.
    }
}
