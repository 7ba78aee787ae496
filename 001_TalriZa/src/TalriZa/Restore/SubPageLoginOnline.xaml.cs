/*
 * Code-behind for an online login page that forwards password edits and the Return key to a view
 * model taken from DataContext; both handlers do nothing when DataContext does not implement
 * ISubPageLoginOnlineViewModel.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace TalriZa.Restore
{
    /// <summary>
    /// Interaction logic for SubPageLoginOnline.xaml
    /// </summary>
    public partial class SubPageLoginOnline : Page
    {
        public SubPageLoginOnline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property, so each change is copied into
        /// OnlinePassword by hand.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ISubPageLoginOnlineViewModel iSubPageLoginOnlineViewModel = DataContext as ISubPageLoginOnlineViewModel;
            if (iSubPageLoginOnlineViewModel != null)
            {
                iSubPageLoginOnlineViewModel.OnlinePassword = passwordBox.Password;
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return runs VerifyAccountCommand with a null parameter, without checking CanExecute
            // first.
            if (e.Key == Key.Return)
            {
                ISubPageLoginOnlineViewModel iSubPageLoginOnlineViewModel = DataContext as ISubPageLoginOnlineViewModel;
                if (iSubPageLoginOnlineViewModel != null && iSubPageLoginOnlineViewModel.VerifyAccountCommand != null)
                {
                    iSubPageLoginOnlineViewModel.VerifyAccountCommand.Execute(null);
                }
            }
        }
    }
}
