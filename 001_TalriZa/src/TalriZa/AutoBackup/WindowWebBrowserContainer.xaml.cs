using System.Windows;
using System.Windows.Input;
using TalriZa.Common;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// A borderless window that holds the web browser of a UserControlWebBrowser; the control
    /// places it over itself, since a browser cannot be drawn inside WPF content.
    /// </summary>
    public partial class WindowWebBrowserContainer : Window
    {
        private SetFocusControlDelegate setFocus;

        public WindowWebBrowserContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called with the Tab key pressed in the browser, so the owner can move the focus on to
        /// its own controls.
        /// </summary>
        public SetFocusControlDelegate SetFocusControl
        {
            set { setFocus = value; }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && setFocus != null)
            {
                setFocus(e);
            }
        }
    }
}
