using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TalriZa.Common;
using Ellemex.TalriZa;
using Ellemex.TalriZa.Navigation;
using TalriZa.Wizard;
using NBEngineLib;
using System.Windows.Media.Animation;
using TalriZa.ViewModels;

namespace TalriZa.Cloud.Views
{
    public partial class PageCloud : Page
    {
        // Initializing Instance.
        public PageCloud()
        {
            InitializeComponent();
            // The Back caption comes from the resource strings.
            wizardButtonBack.Content = UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_BACK);

            // The view model wraps the shared DataManager.MyCloudInstance, not a copy made for
            // this page.
            this.DataContext = new PageCloudViewModel(DataManager.MyCloudInstance);
        }

        /// <summary>
        /// A password box's password cannot be bound, so each change goes to the view model.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PageCloudViewModel;
            if (vm != null)
            {
                vm.Password = ((PasswordBox)sender).Password;
            }
        }

        /// <summary>
        /// Catches the return key in order to signup or login.
        /// IsSignUpPage determines whether the current page is login or signup. 
        /// If IsSignUpPage=true then it's signup page, it will call regsiter command.
        /// If false means login page, it will call login command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Press Return,like  click "Sign in" or "Sign up"
            if (e.Key == Key.Return)
            {
                // Both password boxes share this handler. IsSignUpPage picks register or login,
                // and Execute is called without consulting CanExecute.
                var vm = this.DataContext as PageCloudViewModel;
                if (vm == null)
                {
                    return;
                }
                if (vm.IsSignUpPage)
                {
                    vm.RegisterCloudCommand.Execute(null);
                }
                else
                {
                    vm.LoginCloudCommand.Execute(null);
                }
            }
        }
    }
}
