using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for SubPageInputPassword.xaml: asks for the password of an encrypted
    /// backup. Its DataContext is an ISubPageInputPasswordViewModel, which gets the typed password
    /// and checks it in its LoginCommand.
    /// </summary>
    public partial class SubPageInputPassword : Page
    {
        public SubPageInputPassword()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ISubPageInputPasswordViewModel viewModel = DataContext as ISubPageInputPasswordViewModel;
            if (viewModel != null)
            {
                viewModel.Password = passwordBox.Password;
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the password box runs the login, as the OK button does.
            if (e.Key == Key.Return)
            {
                ISubPageInputPasswordViewModel viewModel = DataContext as ISubPageInputPasswordViewModel;
                if (viewModel != null && viewModel.LoginCommand != null)
                {
                    viewModel.LoginCommand.Execute(null);
                }
            }
        }
    }
}
