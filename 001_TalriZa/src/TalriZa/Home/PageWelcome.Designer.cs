namespace TalriZa.Home
{
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using TalriZa.ViewModels;
    using TalriZa.Home.ViewModels;
    using Ellemex.Framework.Wpf;
    
    public partial class PageWelcome : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {

        private PageWelcomeViewModel _pageWelcomeViewModel;

        public PageWelcome()
        {
            InitializeComponent();
            _pageWelcomeViewModel = new PageWelcomeViewModel(this);
            this.DataContext = _pageWelcomeViewModel;
        }

        private void pageWelcome_Loaded(object sender, RoutedEventArgs e)
        {
            PageWelcomeViewModel viewModel = this.DataContext as PageWelcomeViewModel;
            WindowMain mainWindow = EllemexApplication.Current.MainWindow as WindowMain;
            mainWindow.PageWelcomeViewModel = viewModel;

            Common.Controls.NestedListBox jobList = borderOverview1.Child as Common.Controls.NestedListBox;
            if (jobList == null)
                borderOverview1.Child = mainWindow.UserControlJobOverView;

            UserControlJobViewViewModel jobViewModel = (UserControlJobViewViewModel)mainWindow.UserControlJobOverView.DataContext;
            if (jobViewModel != null)
                jobViewModel.LoadData();

            runOCBDesc.Text = Common.UtilityFunctions.LoadString("IDS_OCB_DESC1");
        }

        public void TurnOnLiveBackup()
        {
            PageWelcomeViewModel viewModel = this.DataContext as PageWelcomeViewModel;
            if (viewModel != null)
                viewModel.IsBackupOn = true;
        }

        private void pageWelcome_Unloaded(object sender, RoutedEventArgs e)
        {
            borderOverview1.Child = null;
        }

        private void EllemexCleverProtect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_LIVEBackup, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_LIVEBackup, NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
        }
    
    }
}
