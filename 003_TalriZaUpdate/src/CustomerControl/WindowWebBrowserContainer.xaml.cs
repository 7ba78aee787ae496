using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalriZaUpdate.Utility;

namespace TalriZaUpdate.CustomerControl
{
    /// <summary>
    /// Interaction logic for WindowWebBrowserContainer.xaml
    /// </summary>
    public partial class WindowWebBrowserContainer
    {
        /// <summary>
        /// Set focus in forms control.
        /// </summary>
        /// <param name="e">Key event arguments.</param>
        public delegate void SetFocusControlDelegate(KeyEventArgs e);
        /// <summary>
        /// This is assigned through SetFocusControl; while it is null, Tab and Escape do nothing.
        /// </summary>
        private SetFocusControlDelegate SetFocus;

        /// <summary>
        /// Initializes a new instance of the WindowWebBrowserContainer class.
        /// </summary>
        public WindowWebBrowserContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle while the control loses focus.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Key event arguments.</param>
        private void windowWebBrowserContainer_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Tab and Escape are forwarded, so the host can move focus out of the browser.
            if ((e.Key == Key.Tab) || (e.Key == Key.Escape))
            {
                if (SetFocus != null)
                {
                    SetFocus(e);
                }
            }
        }

        /// <summary>
        /// Set property value of SetFocus.
        /// </summary>
        public SetFocusControlDelegate SetFocusControl
        {
            // The property is write-only; assigning null turns forwarding off.
            set { SetFocus = value; }
        }
    }
}
