using System.Windows;
using System.Windows.Controls;
using Utilities.Common;

namespace BIUCore.Helpers.FilterHelpers
{
    /// <summary>
    /// The start-up splash: a borderless window with the product name.
    /// </summary>
    public class SplashWindow : Window
    {
        public SplashWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new TextBlock { Text = StringConstant.DisplayedApplicationName, FontSize = 24, Margin = new Thickness(40) };
        }
    }
}
