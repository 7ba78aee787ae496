using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;

using TalriZa.GlobalOptions.ViewModels;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// PageRemoteNew.xaml 的交互逻辑
    /// </summary>
    public partial class PageRemoteNew : Page
    {
        TalriZa.GlobalOptions.ViewModels.PageRemoteNewViewModel _pageRemoteNewViewModel;
        /// <summary>
        /// The page's view model, created with the page and used as its DataContext.
        /// </summary>
        public TalriZa.GlobalOptions.ViewModels.PageRemoteNewViewModel PageRemoteNewViewModel
        {
            get
            {
                return this._pageRemoteNewViewModel;
            }
        }

        public PageRemoteNew()
        {
            InitializeComponent();
            _pageRemoteNewViewModel = new TalriZa.GlobalOptions.ViewModels.PageRemoteNewViewModel();
            DataContext = _pageRemoteNewViewModel;
        }
    }
}
