/*
 * Hosts the files explorer control in a popup window that stays off the taskbar and fills the
 * control from the object given at construction. The data source is only stored by the constructor
 * and passed to the control when the window's Loaded event fires. Closing is always allowed.
 */
using System.ComponentModel;
using System.Windows;
using UIControls;
using ZennoRo;

namespace TalriZa.Common
{
    /// <summary>
    /// WindowFolderBrowser.xaml 的交互逻辑
    /// </summary>
    public partial class WindowFolderBrowser : PopupWindow
    {
        private readonly IUserControlFilesExplorer _filesExplorer;

        private readonly object _root;


        public WindowFolderBrowser(object dataSource)
        {
            // Set before InitializeComponent so the window is created without a taskbar entry.
            this.ShowInTaskbar = false;
            InitializeComponent();
            // Read after InitializeComponent, since the named control only exists once the XAML
            // has been loaded.
            _filesExplorer = this.userControlFilesExplorer;
            _root = dataSource;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The as-cast passes null to LoadDataSource when the stored object is not a
            // List<FileExplorerData>.
            _filesExplorer.LoadDataSource(_root as System.Collections.Generic.List<ZennoRo.FileExplorerData>);
        }



        private void Window_UnLoaded(object sender, RoutedEventArgs e)
        { }

        protected override bool CanCloseWindow()
        {
            return true;
        }

        protected override void OnCloseWindow()
        {
            // CanCloseWindow always returns true here, so the base close always runs.
            if (this.CanCloseWindow())
            {
                base.OnCloseWindow();
            }
        }

    }
}
