namespace TalriZa.SetUpWizard
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The target drives of the local auto backup, over a TargetSelectionViewModel (the first-run
    /// setup window, the wizard's target page and the change-destination control show it).
    /// </summary>
    public partial class TargetSelectionView : UserControl
    {
        public TargetSelectionView()
        {
            InitializeComponent();
        }

        private TargetSelectionViewModel ViewModel
        {
            get { return this.DataContext as TargetSelectionViewModel; }
        }

        /// <summary>
        /// The view model starts listening to device changes once the view is shown.
        /// </summary>
        private void targetSelectionView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.LoadPageCommand.Execute(null);
            }
        }

        /// <summary>
        /// The view model reads the selection from the list itself.
        /// </summary>
        private void listBoxDrives_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null && this.listBoxDrives.SelectedIndex >= 0)
            {
                ViewModel.ListBoxSelectionChangedCommand.Execute(this.listBoxDrives);
            }
        }
    }
}
