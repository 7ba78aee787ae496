using System.Windows;
using System.Windows.Controls;
using BIUCore.Core;
using Utilities.Common;

namespace BIUCore.Helpers.FilterHelpers
{
    /// <summary>
    /// Asks the user for the user name and password the proxy wants.
    /// </summary>
    public class ProxyAuthenticationDialog : Window
    {
        private readonly TextBox userNameBox = new TextBox { Margin = new Thickness(0, 0, 0, 8), MinWidth = 240 };
        private readonly PasswordBox passwordBox = new PasswordBox { Margin = new Thickness(0, 0, 0, 8) };
        private bool isAccepted;

        public ProxyAuthenticationDialog(ProxyAuthorizationRequiredEventArgs args)
        {
            Title = StringConstant.DisplayedApplicationName;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            userNameBox.ToolTip = ResourceProvider.LoadString("IDS_TOOLTIP_USER_NAME_FOR_PROXY_CONN");
            passwordBox.ToolTip = ResourceProvider.LoadString("IDS_INPUT_PASSWORD");

            Button okButton = new Button { Content = ResourceProvider.LoadString("IDS_OK"), IsDefault = true, MinWidth = 90, Margin = new Thickness(0, 0, 8, 0) };
            okButton.Click += (sender, e) =>
            {
                isAccepted = true;
                Close();
            };
            Button cancelButton = new Button { Content = ResourceProvider.LoadString("IDS_CANCEL"), IsCancel = true, MinWidth = 90 };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            StackPanel panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(userNameBox);
            panel.Children.Add(passwordBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        /// <summary>
        /// What the user entered; both empty when the dialog was cancelled.
        /// </summary>
        public class Result
        {
            public string Username { get; set; }

            public string Password { get; set; }
        }

        /// <summary>
        /// Shows the dialog and returns when it is closed.
        /// </summary>
        public void PopupDialog()
        {
            ShowDialog();
        }

        public Result GetResult()
        {
            if (!isAccepted)
            {
                return new Result { Username = string.Empty, Password = string.Empty };
            }

            return new Result { Username = userNameBox.Text, Password = passwordBox.Password };
        }
    }
}
