using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.TalriZa.Navigation;
using TalriZa.Commands;
using TalriZa.SmartPhone;
using TalriZa.Wizard;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// The commands that show a page of their own in the main window: the cloud account, the phone
    /// backup and the phone app's installation, and the one that opens a web page.
    /// </summary>
    public partial class CommandsManager
    {
        private ICommand _openCloudCommand;
        private ICommand _startProcessCommand;
        private ICommand _smartPhoneBackupCommand;

        /// <summary>
        /// The pages that are shown on their own, each made once and kept.
        /// </summary>
        private readonly ISinglePageNavigation _singlePageNavigation = new SinglePageNavigation();

        /// <summary>
        /// Shows the cloud account page; a string parameter is the e-mail address it starts with.
        /// </summary>
        public ICommand OpenCloudCommand
        {
            get
            {
                if (this._openCloudCommand == null)
                {
                    this._openCloudCommand = new DelegateCommand<object>(this.OnOpenCloud, this.CanExcute);
                }
                return this._openCloudCommand;
            }
        }

        /// <summary>
        /// Opens the address or file given as parameter with the program Windows has for it.
        /// </summary>
        public ICommand StartProcessCommand
        {
            get
            {
                if (this._startProcessCommand == null)
                {
                    this._startProcessCommand = new DelegateCommand<object>(this.OnStartProcess, this.CanExcute);
                }
                return this._startProcessCommand;
            }
        }

        /// <summary>
        /// Shows the phone backup page, or with WizardPage.SmartPhone_APP_Installation as parameter
        /// the page that tells how to install the phone app.
        /// </summary>
        public ICommand SmartPhoneBackupCommand
        {
            get
            {
                if (this._smartPhoneBackupCommand == null)
                {
                    this._smartPhoneBackupCommand = new DelegateCommand<object>(this.OnSmartPhoneBackup, this.CanExcute);
                }
                return this._smartPhoneBackupCommand;
            }
        }

        private void OnOpenCloud(object parameter)
        {
            Page page = _singlePageNavigation.FindPage(SinglePageType.CloudSignIn) ?? _singlePageNavigation.CreatePage(SinglePageType.CloudSignIn);
            INavigationStepController controller = page.DataContext as INavigationStepController;
            if (controller != null)
            {
                NavigationStep step = new NavigationStep("TalriZa.Cloud.Views.PageCloud") { UserData = parameter as string };
                controller.LoadData(true, step, null);
            }

            NavigateTo(page);
        }

        private void OnStartProcess(object parameter)
        {
            string target = parameter as string;
            if (!string.IsNullOrEmpty(target))
            {
                Utilities.Common.Utility.OnStartProcess(target);
            }
        }

        private void OnSmartPhoneBackup(object parameter)
        {
            if (parameter is NBEngineLib.WizardPage && (NBEngineLib.WizardPage)parameter == NBEngineLib.WizardPage.SmartPhone_APP_Installation)
            {
                NavigateTo(new PageAppInstallation());
            }
            else
            {
                NavigateTo(new PageSmartPhoneBackup());
            }
        }

        /// <summary>
        /// A wizard page shown on its own loads its data as the wizard would load it.
        /// </summary>
        private static void NavigateTo(Page page)
        {
            WindowMain mainWindow = Application.Current.MainWindow as WindowMain;
            if (mainWindow != null)
            {
                IWizardPage wizardPage = page as IWizardPage;
                if (wizardPage != null)
                {
                    wizardPage.LoadData();
                }

                mainWindow.NaviageToPage(page);
            }
        }
    }
}
