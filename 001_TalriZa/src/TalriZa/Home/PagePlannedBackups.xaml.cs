/*
 * Code-behind for a WPF page with no logic of its own beyond InitializeComponent loading the XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.GlobalOptions;
namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for PagePlannedBackups.xaml
    /// </summary>
    public partial class PagePlannedBackups : Page
    {
        public PagePlannedBackups()
        {
            InitializeComponent();
        }
    }
}
