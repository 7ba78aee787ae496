/*
 * A tool window for browsing to an item. It hands its constructor settings to the view model found
 * in its DataContext and reads the chosen path, host name, success flag and profile back from that
 * view model. On load it sizes the header's first row when the server combo box is enabled, lets
 * the view model load, and routes the close button to the cancel handler. List selection changes
 * and cancel are forwarded to view model commands.
 */
using System.Windows;
using TalriZa.GlobalOptions.ViewModels;
using NBEngineLib;
using System.Windows.Controls;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for WindowBrowseItem.xaml
    /// </summary>
    public partial class WindowBrowseItem : TalriZa.Common.CustomToolWindow
    {
        private WindowBrowseItemViewModel _viewModel;

        public WindowBrowseItem(Window owner, INBProfile ftpProfile, bool showFTPServersComboBox, bool isFolderView, WizardType wizardType = WizardType.WizardTypeNone)
        {
            this.InitializeComponent();
            this.Owner = owner;
            // After InitializeComponent the DataContext must hold a WindowBrowseItemViewModel;
            // otherwise the as cast yields null and the next line throws NullReferenceException.
            this._viewModel = this.DataContext as WindowBrowseItemViewModel;
            this._viewModel.NBProfile = ftpProfile;
            this._viewModel.Owner = this;

            this._viewModel.IsShowFTPServersComboBox = showFTPServersComboBox;
            this._viewModel.IsFolderView = isFolderView;
            this._viewModel.WizardType = wizardType;
        }

        public bool IsSuccessfullPath
        {
            get { return _viewModel.IsSuccessfullPath; }
        }
        
        public string ItemPath
        {
            get { return _viewModel.ItemPath; }
        }

        public string HostName
        {
            get { return _viewModel.HostName; }
        }
        
        public INBProfile NBProfile
        {
            get { return this._viewModel.NBProfile; }
        }

        private void windowBrowseRemoteHost_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._viewModel.IsShowFTPServersComboBox)
            {
                // With auto height the first header row sizes to its content, and this happens
                // only when the combo box is to be shown.
                this.gridHead.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);
            }

            this._viewModel.Loaded();

            //Handle the Close button click event to make sure it will be triggered.
            HandleCloseButtonEvent(buttonCancel_Click);
        }

        /// <summary>
        /// The list's SingleEventCommand serves the double-click, so the selection change, which
        /// re-checks OK, reaches its command here.
        /// </summary>
        private void listViewRemoteFilesFolders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._viewModel.LVRemoteFilesFoldersSelectionChanged.Execute(null);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (this._viewModel.OnCloseCmd.CanExecute(null))
            {
                this._viewModel.OnCloseCmd.Execute(null);
            }
        }
    }
}
