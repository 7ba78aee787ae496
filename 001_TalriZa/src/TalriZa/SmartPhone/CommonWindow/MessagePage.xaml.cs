/*
 * Code-behind for a WPF page whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TalriZa.Common;

namespace TalriZa.SmartPhone.CommonWindow
{
    /// <summary>
    /// Interaction logic for MessagePage.xaml
    /// </summary>
    public partial class MessagePage : Page
    {
        public MessagePage()
        {
            InitializeComponent();
        }
    }
}
