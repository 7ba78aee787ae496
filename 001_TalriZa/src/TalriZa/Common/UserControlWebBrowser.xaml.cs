/*
 * Hosts a WebBrowser in a separate owned window, WindowWebBrowserContainer, which is kept
 * positioned over this control. On load the control finds its parent window and hooks that
 * window's messages, so WM_MOVE and WM_MOVING move the container to the control's screen position.
 * It then sizes and shows the container, and closes it when the parent window closes. After each
 * navigation and each finished load, the document's ready state decides the sizing. A complete
 * page has its scroll bar and border hidden, gridMain is set to the page's scroll size, and the
 * browser is narrowed or shortened by a scroll bar where the page overflows. Scrolling the outer
 * ScrollViewer scrolls the page by the same offsets.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Navigation;
using TalriZa.AutoBackup;
using mshtml;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for UserControlWebBrowser.xaml
    /// </summary>
    public partial class UserControlWebBrowser : UserControl
    {
        /// <summary>
        /// Window message sent while a window is being dragged; together with WM_MOVE it triggers
        /// repositioning.
        /// </summary>
        private const int WM_MOVING = 0x0216;

        Window parentWindow;
        WindowWebBrowserContainer windowWebBrowser;
        public WebBrowser WebBrowserControl
        {
            get
            {
                return windowWebBrowser.webBrowserCtrl;
            }
        }

        public WindowWebBrowserContainer WindowWebBrowser
        {
            get
            {
                return windowWebBrowser;
            }
        }
        public UserControlWebBrowser()
        {
            InitializeComponent();
            // The container is created here but is only owned, sized and shown in
            // UserControl_Loaded.
            windowWebBrowser = new WindowWebBrowserContainer();
            windowWebBrowser.Name = "webBrowserControl";
            windowWebBrowser.TabIndex = 1;
            // Keeps the browser itself out of WPF focus; SetWebControlFocus focuses the container
            // window instead.
            windowWebBrowser.webBrowserCtrl.Focusable = false;
        }

        /// <summary>
        /// The delegate is passed to the container only in UserControl_Loaded, so it must be
        /// assigned before the control loads.
        /// </summary>
        SetFocusControlDelegate SetFocus;
        //Set Focus Control
        public SetFocusControlDelegate SetFocusControl { set { SetFocus = value; } }

        public void SetWebControlFocus()
        {
            windowWebBrowser.Focus();
        }

        /// <summary>
        /// Window Loaded
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // GetParentWindow returns null outside a Window, and the next line dereferences the
            // result, so this control must be loaded inside a Window.
            parentWindow = GetParentWindow(this);

            parentWindow.Closing += new System.ComponentModel.CancelEventHandler(parentWindow_Closing);
            // The hook receives the messages of the top-level window hosting this control, so
            // moves of the parent window reach WindowProc.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;

            // UI element handles windows messages
            source.AddHook(new HwndSourceHook(WindowProc));
            parentWindow.SizeToContent = SizeToContent.Manual;

            // As an owned window, the container stays above the parent window.
            windowWebBrowser.Owner = parentWindow;
            windowWebBrowser.webBrowserCtrl.Navigated += new NavigatedEventHandler(webBrowserCtrl_Navigated);
            // The container starts at the control's rendered size; the ready-state handler adjusts
            // it later.
            windowWebBrowser.Width = this.ActualWidth;
            windowWebBrowser.Height = this.ActualHeight;
            if (SetFocus != null)
                windowWebBrowser.SetFocusControl = SetFocus;
            // Inside WebExplorer, the browser is made one scroll bar wider and taller than the
            // container.
            if (parentWindow is WebExplorer)
            {
                WebBrowserControl.Width =  this.ActualWidth + SystemParameters.ScrollWidth;
                WebBrowserControl.Height =  this.ActualHeight + SystemParameters.ScrollHeight;
            }
            windowWebBrowser.Show();
            windowWebBrowser.Focus();
            
        }

        private void parentWindow_Closing(object sender, CancelEventArgs e)
        {
            // The container is a separate window, so it is closed explicitly together with the
            // parent.
            windowWebBrowser.Close();
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case UtilityFunctions.WM_MOVE:
                case WM_MOVING:
                    {
                        MoveWindowWebBrowseContainer();
                    }
                    break;
            }
            // Returns zero without setting handled, so these messages still get their normal
            // processing.
            return IntPtr.Zero;
        }

        private void MoveWindowWebBrowseContainer()
        {
            // The control's offset inside the parent is added to the parent's Left and Top.
            // Example: parent at (100, 50) and control at (10, 40) put the container at (110, 90).
            Point relativeLocation = this.TransformToAncestor(parentWindow).Transform(new Point(0, 0));

            Point mainWindowLocation = new Point(parentWindow.Left, parentWindow.Top);

            windowWebBrowser.Left = mainWindowLocation.X + relativeLocation.X;
            windowWebBrowser.Top = mainWindowLocation.Y + relativeLocation.Y;

        }

        public  static Window GetParentWindow(Visual element)
        {
            Window parentWindow = null;
           
             if(element == null) return null;

            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(element);
           
            // Walks up visual parents until it reaches a Window or the root, so the result is null
            // when there is no Window ancestor.
            while (!(parent is Window) && parent != null)
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }

            parentWindow = parent as Window;
                

            return parentWindow;
        }

        /// <summary>
        /// A page has arrived: its ready state is applied now and again when it has loaded.
        /// </summary>
        private void webBrowserCtrl_Navigated(object sender, NavigationEventArgs e)
        {
            docEvents_onreadystatechange();
            // Removing before adding leaves exactly one LoadCompleted handler however many
            // navigations happen.
            WebBrowserControl.LoadCompleted -= webBrowserCtrl_LoadCompleted;
            WebBrowserControl.LoadCompleted += webBrowserCtrl_LoadCompleted;
        }

        private void webBrowserCtrl_LoadCompleted(object sender, NavigationEventArgs e)
        {
            docEvents_onreadystatechange();
        }

        /// <summary>
        /// Document loaded complete
        /// </summary>
        private void docEvents_onreadystatechange()
        {
            IHTMLDocument2 doc = (IHTMLDocument2)WebBrowserControl.Document;
            if (doc != null)
            {
                // The width check uses the container width from before this call. Example: control
                // 600x400, scroll bar 17, page 800x300. Since 800 > 600 the container height
                // becomes 383; since 300 < 383 its width stays 600.
                if (doc.readyState.Equals("complete", StringComparison.OrdinalIgnoreCase))
                {
                    IHTMLElement body = doc.body;
                    IHTMLElement2 body2 = (IHTMLElement2)doc.body;
                    IHTMLBodyElement bodyElem = (IHTMLBodyElement)doc.body;
                    //Hide scroll bar
                    bodyElem.scroll = "no";
                    //Hide internal border
                    body.style.border = "none";
                    // gridMain takes the full page size, so the outer ScrollViewer scrolls across
                    // the whole page.
                    gridMain.Width = body2.scrollWidth;
                    gridMain.Height = body2.scrollHeight;
                    if(gridMain.Width > (windowWebBrowser.Width))
                        windowWebBrowser.Height = this.ActualHeight-SystemParameters.ScrollHeight;
                    else
                        windowWebBrowser.Height = this.ActualHeight;

                    if (gridMain.Height > windowWebBrowser.Height)
                        windowWebBrowser.Width = this.ActualWidth - SystemParameters.ScrollWidth;
                    else
                        windowWebBrowser.Width = this.ActualWidth;

                    // The browser is resized to match the container.
                    WebBrowserControl.Width = windowWebBrowser.Width;
                    WebBrowserControl.Height = windowWebBrowser.Height;

                    // Read again after the resize, because a page's scroll size can change with
                    // the viewport width.
                    gridMain.Width = body2.scrollWidth;
                    gridMain.Height = body2.scrollHeight;

                    

                    bodyElem = null;
                    body = null;
                    body2 =null;
                }
                else if (doc.readyState.Equals("interactive", StringComparison.OrdinalIgnoreCase))
                {
                    IHTMLElement body = doc.body;
                    IHTMLElement2 body2 = (IHTMLElement2)doc.body;
                    IHTMLBodyElement bodyElem = (IHTMLBodyElement)doc.body;
                   
                }
                else
                {
                    // In states other than complete or interactive, the view returns to the
                    // top-left and the browser is again one scroll bar larger than the container.
                    scrollViewerMain.ScrollToHome();
                    WebBrowserControl.Width = windowWebBrowser.Width + SystemParameters.ScrollWidth;
                    WebBrowserControl.Height = windowWebBrowser.Height + SystemParameters.ScrollHeight;
                }
                doc = null;
            }
        }

        private void scrollViewerMain_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            IHTMLDocument2 doc = (IHTMLDocument2)WebBrowserControl.Document;
            if (doc != null)
            {
                // Offsets are truncated to int (120.6 becomes 120), so the page follows the outer
                // ScrollViewer while its own scrolling is off.
                doc.parentWindow.scroll((int)e.HorizontalOffset, (int)e.VerticalOffset);
                doc = null;

            }
        }

        
    }
}
