using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BIUCore.Helpers.FilterHelpers
{
    /// <summary>
    /// The dialog that offers to shut the computer down after a backup: its title and a row of
    /// the given buttons. Result tells which button closed it.
    /// </summary>
    public class ShutdownWindow : Window
    {
        public ShutdownWindow(CommonDialogStructure content)
        {
            Result = new CommonDialogResult { PressedButton = CommonDialogButtonType.Assist };
            Title = content.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(20) };
            if (content.Buttons != null)
            {
                foreach (CommonDialogButtonStructure structure in content.Buttons)
                {
                    buttons.Children.Add(CreateButton(structure));
                }
            }

            Content = buttons;
        }

        public CommonDialogResult Result { get; private set; }

        /// <summary>
        /// Shows the dialog and returns when it is closed.
        /// </summary>
        public void PopupDialog()
        {
            ShowDialog();
        }

        private Button CreateButton(CommonDialogButtonStructure structure)
        {
            Button button = new Button { Content = structure.Content, Margin = new Thickness(5, 0, 5, 0), MinWidth = 90 };
            double height;
            if (double.TryParse(structure.Height, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
            {
                button.Height = height;
            }

            CommonDialogButtonType type = structure.Type;
            button.Click += (sender, e) =>
            {
                Result.PressedButton = type;
                Close();
            };
            return button;
        }
    }
}
