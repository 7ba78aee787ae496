/*
 * Code-behind for the options page: it binds a new PageOptionsViewModel as DataContext and
 * disposes the page's animation element when the page unloads.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Infrastructure;
using TalriZa.ViewModels;

using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// PageOptions.xaml 的交互逻辑
    /// </summary>
    public partial class PageOptions : Page
    {
        public PageOptions()
        {
            InitializeComponent();
            DataContext = new PageOptionsViewModel();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // imageAnimation is a named element from the XAML; it is disposed each time the page
            // leaves the visual tree.
            imageAnimation.Dispose();
        }
    }
}
