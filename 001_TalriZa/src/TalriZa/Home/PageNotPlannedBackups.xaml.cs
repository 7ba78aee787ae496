/*
 * Code-behind for a WPF page whose constructor only builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.GlobalOptions;
namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for PageNotPlannedBackups.xaml
    /// </summary>
    public partial class PageNotPlannedBackups : Page
    {
        public PageNotPlannedBackups()
        {
            InitializeComponent();
        }
    }
}
