/*
 * Code-behind for the live update options page: the constructor loads the XAML, then creates a
 * PageLiveUpdateViewMode and makes it the DataContext so the XAML bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Infrastructure;
using TalriZa.GlobalOptions.ViewModels;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// PageLiveUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class PageLiveUpdate : Page
    {

        private TalriZa.GlobalOptions.ViewModels.PageLiveUpdateViewMode pageLiveUpdateViewMode;
        /// <summary>
        /// Setting this property replaces the stored view model but does not change DataContext,
        /// which still points at the instance made in the constructor.
        /// </summary>
        internal TalriZa.GlobalOptions.ViewModels.PageLiveUpdateViewMode PageLiveUpdateViewMode
        {
            get { return this.pageLiveUpdateViewMode; }
            set { this.pageLiveUpdateViewMode = value; }
        }
        public PageLiveUpdate()
        {
            this.InitializeComponent();
             PageLiveUpdateViewMode = new TalriZa.GlobalOptions.ViewModels.PageLiveUpdateViewMode();
          
            DataContext = PageLiveUpdateViewMode;
        }

    }
}
