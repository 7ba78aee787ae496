/*
 * Code-behind for the general options page; its constructor only loads the UI defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;



namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// PageGeneralOptions.xaml 的交互逻辑
    /// </summary>
    public partial class PageGeneralOptions : Page
    {        
        public PageGeneralOptions()
        {
           InitializeComponent();         
        }
    }
}
