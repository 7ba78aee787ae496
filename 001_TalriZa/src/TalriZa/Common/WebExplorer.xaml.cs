using System;
using System.Windows;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for WebExplorer.xaml
    /// A window that shows one web page.
    /// </summary>
    public partial class WebExplorer : Window
    {
        private Uri source;
        private bool isRendered;

        public WebExplorer()
        {
            InitializeComponent();
            this.Title = App.AppTitle;
        }

        /// <summary>
        /// The page shown. Set before the window is shown, the page is opened once the window is
        /// drawn, when its browser has been placed.
        /// </summary>
        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                if (isRendered && source != null)
                {
                    this.userControlWebBrowser.WebBrowserControl.Navigate(source);
                }
            }
        }

        private void webExplorer_ContentRendered(object sender, EventArgs e)
        {
            isRendered = true;
            if (source != null)
            {
                this.userControlWebBrowser.WebBrowserControl.Navigate(source);
            }
        }
    }
}
