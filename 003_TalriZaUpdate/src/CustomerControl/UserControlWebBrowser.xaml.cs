/*
 * Shows a WebBrowser in a separate WindowWebBrowserContainer window that floats over this
 * control's area, instead of inside the control's own visual tree. The constructor creates the
 * container. On Loaded the control finds its parent window, hooks that window's message loop and
 * Closing event, sizes and places the container over itself, and shows it. Move messages on the
 * parent keep the container in position. The WebBrowserVisibility property passes visibility
 * changes to the control, the container and the browser. After each navigation the page body is
 * measured to size gridMain and the browser, and ScrollViewer offsets are passed into the page's
 * own scroll position.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using IHTMLBodyElement = mshtml.IHTMLBodyElement;
using IHTMLDocument2 = mshtml.IHTMLDocument2;
using IHTMLElement = mshtml.IHTMLElement;
using IHTMLElement2 = mshtml.IHTMLElement2;

namespace TalriZaUpdate.CustomerControl
{
    /// <summary>
    /// Interaction logic for UserControlWebBrowser.xaml
    /// </summary>
    public partial class UserControlWebBrowser : UserControl
    {
        /// <summary>
        /// Set on Loaded by walking up the visual tree. MoveWindowWebBrowseContainer uses it, so
        /// the container cannot be placed before Loaded.
        /// </summary>
        private Window parentWindow;

        /// <summary>
        /// One container per control, created in the constructor. It is shown on Loaded and closed
        /// when the parent window starts closing.
        /// </summary>
        private WindowWebBrowserContainer windowWebBrowser;

        /// <summary>
        /// Held here until Loaded, when it is passed on to the container.
        /// </summary>
        private WindowWebBrowserContainer.SetFocusControlDelegate SetFocus;

        /// <summary>
        /// Defaults to Visible. Each change reaches the instance through the static callback below.
        /// </summary>
        public static readonly DependencyProperty WebBrowserVisibilityProperty =
            DependencyProperty.Register("WebBrowserVisibility",
                                        typeof(Visibility),
                                        typeof(UserControlWebBrowser),
                                        new FrameworkPropertyMetadata(Visibility.Visible,
                                                                      WebBrowserVisibilityPropertyChangedCallback));

        public Visibility WebBrowserVisibility
        {
            get
            {
                return (Visibility)GetValue(WebBrowserVisibilityProperty);
            }
            set
            {
                SetValue(WebBrowserVisibilityProperty, value);
            }
        }

        private static void WebBrowserVisibilityPropertyChangedCallback(DependencyObject sender,
                                                                        DependencyPropertyChangedEventArgs arg)
        {
            // The static callback is shared by every instance, so the sender is cast back to reach
            // the instance that changed.
            if (sender != null && sender is UserControlWebBrowser)
            {
                var uCtrl = (sender as UserControlWebBrowser);

                uCtrl.OnWebBrowserVisibilityPropertyChanged((Visibility)arg.OldValue, (Visibility)arg.NewValue);
            }
        }

        private void OnWebBrowserVisibilityPropertyChanged(Visibility oldValue, Visibility newValue)
        {
            if (oldValue != newValue)
            {
                Visibility = newValue;

                if (windowWebBrowser != null)
                {
                    // Visibility is set on the container window, on its element named
                    // windowWebBrowserContainer and on the browser control, so all three levels
                    // show or hide together.
                    WindowWebBrowser.Visibility = newValue;
                    WindowWebBrowser.windowWebBrowserContainer.Visibility = newValue; ;
                    WindowWebBrowser.webBrowserCtrl.Visibility = newValue;
                }
            }
        }

        public WebBrowser WebBrowserControl
        {
            get { return windowWebBrowser.webBrowserCtrl; }
        }

        public WindowWebBrowserContainer WindowWebBrowser
        {
            get { return windowWebBrowser; }
        }

        /// <summary>
        /// The container exists from the constructor onward, so WebBrowserControl and
        /// WindowWebBrowser can be used before Loaded. The browser itself is made unfocusable so
        /// keyboard focus goes to the container window.
        /// </summary>
        public UserControlWebBrowser()
        {
            InitializeComponent();

            windowWebBrowser = new WindowWebBrowserContainer();
            windowWebBrowser.Name = "webBrowserControl";
            windowWebBrowser.TabIndex = 1;
            windowWebBrowser.webBrowserCtrl.Focusable = false;
        }

        public WindowWebBrowserContainer.SetFocusControlDelegate SetFocusControl
        {
            set
            {
                SetFocus = value;
            }
        }

        public void SetWebControlFocus()
        {
            windowWebBrowser.Focus();
        }

        /// <summary>
        /// The order matters: parentWindow must be found first, because the Closing hook, the Owner
        /// assignment and the positioning all use it. GetParentWindow returns null if the control
        /// is not inside a Window.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            parentWindow = GetParentWindow(this);
            parentWindow.Closing += new CancelEventHandler(parentWindow_Closing);

            // The HwndSource belongs to the top-level window holding this control, so the hook
            // sees that window's move messages.
            var source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WindowProc);

            // Manual sizing keeps the parent at its current size instead of sizing itself to its
            // content.
            parentWindow.SizeToContent = System.Windows.SizeToContent.Manual;
            // Owner is assigned before Show, so the container stays above the parent and follows
            // it when the parent is minimized or restored.
            windowWebBrowser.Owner = parentWindow;
            windowWebBrowser.webBrowserCtrl.Navigated += new System.Windows.Navigation.NavigatedEventHandler(webBrowserCtrl_Navigated);
            // The container takes the control's size as it is at load time. Later size changes are
            // applied only in the navigation handler.
            windowWebBrowser.Width = this.ActualWidth;
            windowWebBrowser.Height = this.ActualHeight;

            // SetFocusControl reaches the container only if it was assigned before Loaded; setting
            // it later changes only the local field.
            if (SetFocus != null)
            {
                windowWebBrowser.SetFocusControl = SetFocus;
            }
            MoveWindowWebBrowseContainer();
            windowWebBrowser.Show();
            windowWebBrowser.Focus();
        }

        private void parentWindow_Closing(object sender, CancelEventArgs e)
        {
            windowWebBrowser.Close();
        }

        /// <summary>
        /// The hook only watches messages. It leaves handled false and returns zero, so every
        /// message still goes through normal processing.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0003:      // WM_MOVE
                case 0x0216:      // WM_MOVING
                    {
                        MoveWindowWebBrowseContainer();
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        private void MoveWindowWebBrowseContainer()
        {
            // The control's top-left corner in the parent window is added to the window's Left and
            // Top. For example, a window at (100, 50) with the control at (10, 30) puts the
            // container at (110, 80).
            System.Windows.Point cPoint = this.TransformToAncestor(parentWindow).Transform(new System.Windows.Point(0, 0));
            System.Windows.Point wPoint = new System.Windows.Point(parentWindow.Left, parentWindow.Top);

            windowWebBrowser.Left = wPoint.X + cPoint.X;
            windowWebBrowser.Top = wPoint.Y + cPoint.Y;
        }

        #region	Methods

        /// <summary>
        /// 获得父窗口
        /// </summary>
        /// <param name="element">起始元素</param>
        /// <returns>父窗口 System.Windows.Window 对象</returns>
        public static Window GetParentWindow(Visual element)
        {
            Window window = null;

            if (element == null)
            {
                return null;
            }

            DependencyObject parent = VisualTreeHelper.GetParent(element);

            // Climbs one visual parent at a time until it reaches a Window or runs out of parents,
            // in which case the result is null.
            while (!(parent is Window) && parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            window = parent as Window;

            return window;
        }

        #endregion Methods

        /// <summary>
        /// Each page that arrives is fitted to the container by its ready state.
        /// </summary>
        private void webBrowserCtrl_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            docEvents_onreadystatechange();
        }

        /// <summary>
        /// Runs once for each Navigated event, and the document's readyState at that moment picks
        /// the branch.
        /// </summary>
        private void docEvents_onreadystatechange()
        {
            IHTMLDocument2 pDoc = (IHTMLDocument2)WebBrowserControl.Document;

            if (pDoc != null)
            {
                if (pDoc.readyState.Equals("complete", StringComparison.OrdinalIgnoreCase))
                {
                    IHTMLElement pElementBody = pDoc.body;
                    IHTMLElement2 pElementBody2 = (IHTMLElement2)pDoc.body;
                    IHTMLBodyElement pBodyElement = (IHTMLBodyElement)pDoc.body;

                    //禁用web浏览器的滚动条
                    pBodyElement.scroll = "no";
                    //去除web浏览器的外边框
                    pElementBody.style.border = "none";
                    //获取web浏览器的滚动条宽度
                    gridMain.Width = (double)pElementBody2.scrollWidth;
                    //获取web浏览器的滚动条高度
                    gridMain.Height = (double)pElementBody2.scrollHeight;

                    //根据宽度调整容器窗口大小
                    if (this.gridMain.Width > windowWebBrowser.Width)
                    {
                        // Both branches set the height to this control's ActualHeight, because
                        // ActualHeight is never negative. The same holds for the width below.
                        double tWidth = this.ActualHeight;
                        windowWebBrowser.Height = tWidth >= 0 ? tWidth : this.ActualHeight;
                    }
                    else
                    {
                        windowWebBrowser.Height = this.ActualHeight;
                    }
                    //根据长度调整容器窗口大小
                    if (this.gridMain.Height > windowWebBrowser.Height)
                    {
                        double tWidth = this.ActualWidth;
                        windowWebBrowser.Width = tWidth >= 0 ? tWidth : this.ActualWidth;
                    }
                    else
                    {
                        windowWebBrowser.Width = this.ActualWidth;
                    }

                    //调整web浏览器的大小 为 窗口容器的大小
                    WebBrowserControl.Width = windowWebBrowser.Width;
                    WebBrowserControl.Height = windowWebBrowser.Height;
                    //调整网格宽度，实现Web浏览器滚动条滚动效果
                    this.gridMain.Width = (double)pElementBody2.scrollWidth;
                    //调整网格高度，实现Web浏览器滚动条滚动效果
                    this.gridMain.Height = (double)pElementBody2.scrollHeight;

                    //释放
                    pBodyElement = null;
                    pElementBody = null;
                    pElementBody2 = null;
                }
                else if (pDoc.readyState.Equals("interactive", StringComparison.OrdinalIgnoreCase))
                {
                    IHTMLElement pElementBody = pDoc.body;
                    IHTMLElement2 pElementBody2 = (IHTMLElement2)pDoc.body;
                    IHTMLBodyElement pBodyElement = (IHTMLBodyElement)pDoc.body;
                }
                else
                {
                    // In any state other than complete or interactive, the browser is made larger
                    // than the container by the system scrollbar width and height, which pushes
                    // the page's own scrollbars past the container's edge.
                    WebBrowserControl.Width = windowWebBrowser.Width + SystemParameters.ScrollWidth;
                    WebBrowserControl.Height = windowWebBrowser.Height + SystemParameters.ScrollHeight;
                }

                pDoc = null;
            }
        }

        private void scrollViewerMain_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            IHTMLDocument2 pDoc = (IHTMLDocument2)WebBrowserControl.Document;

            if (pDoc != null)
            {
                // The ScrollViewer's offsets are cut to whole pixels, for example 120.7 becomes
                // 120. The page is then scrolled to match, so the page content moves as gridMain
                // scrolls.
                pDoc.parentWindow.scroll((int)e.HorizontalOffset, (int)e.VerticalOffset);
                pDoc = null;
            }
        }
    }
}
