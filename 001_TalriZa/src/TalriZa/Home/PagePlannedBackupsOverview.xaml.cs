/*
 * Code-behind for a WPF page whose constructor only loads its XAML-defined layout through the
 * generated InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.GlobalOptions;
namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for PagePlannedBackupsOverview.xaml
    /// </summary>
    public partial class PagePlannedBackupsOverview : Page
    {
        public PagePlannedBackupsOverview()
        {
            InitializeComponent();
        }
    }
}
