/*
 * Hosts a Windows Forms WebBrowser in a borderless Form that is owned by the WPF window and placed
 * in device pixels over this control's area. The browser's own scroll bars are off.
 * PART_VerticalScrollBar, the page buttons and the mouse wheel scroll the page through
 * ScrollTo_ScrollBarValue, which maps the bar value onto the cached page scroll height. Loaded
 * builds the Form and Unloaded disposes it together with the browser. A later SetFormParam
 * rebuilds both and navigates to Uri again.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace TalriZa.Common
{
	/// <summary>
	/// Interaction logic for WebBrowserUserControl.xaml
	/// </summary>
	public partial class WebBrowserUserControl : System.Windows.Controls.UserControl
	{
        /// <summary>
        /// The constructor uses this to subscribe each instance to Visibility changes, because
        /// VisibilityProperty belongs to UIElement and has no callback here.
        /// </summary>
        public static readonly DependencyPropertyDescriptor dpVisibility = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(WebBrowserUserControl));

        /// <summary>
        /// we always use the custom page height to calculate whether we shall show the scroll bar
        /// </summary>
        public const int PageHeight = 577;

        public const double PointScale = 0.9;

        /// <summary>
        /// OnUriPropertyChanged pushes each change to webBrowser1.Url, and SetFormParam applies the
        /// value again to a recreated browser.
        /// </summary>
        public static readonly DependencyProperty UriProperty =
            DependencyProperty.Register("Uri", typeof(Uri), typeof(WebBrowserUserControl),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnUriPropertyChanged)));

        private System.Windows.Forms.WebBrowser webBrowser1 = new System.Windows.Forms.WebBrowser();
        private Form winForm;
        private Window owner;
        /// <summary>
        /// can not initialize at constructor because at that time the page is not loaded yet
        /// </summary>
        private int htmlScrollHeight = -1;
        /// <summary>
        /// this value restore html page scrollTop
        ///= html real page height - page height
        /// </summary>
        public int HtmlScrollHeight
        {
            get
            {
                // -1 means unknown. OnDocumentCompleted and browser recreation reset the field to
                // -1, so the next read measures the new page.
                if (htmlScrollHeight != -1)
                    return htmlScrollHeight;

                try
                {
                    // For example, a body scroll bottom of 1577 gives 1577 - 577 = 1000. If the
                    // document is not ready, the exception is swallowed and the cache stays -1, so
                    // the next read tries again.
                    htmlScrollHeight = webBrowser1.Document.Body.ScrollRectangle.Bottom - PageHeight;
                }
                catch (Exception)
                {
                }

                return htmlScrollHeight;
            }
        }

        public WebBrowserUserControl()
		{
			this.InitializeComponent();
            // Every Visibility change runs InitForm, which can build the Form before Loaded has
            // fired.
            dpVisibility.AddValueChanged(this, this.OnVisibilityChanged);
            SetUpBrowser();
		}

        /// <summary>
        /// Sets the options and the completion handler of webBrowser1; used for the first browser
        /// and for the one created again after an unload.
        /// </summary>
        private void SetUpBrowser()
        {
            webBrowser1.AllowWebBrowserDrop = false;
            webBrowser1.ScriptErrorsSuppressed = true;

            webBrowser1.IsWebBrowserContextMenuEnabled = false;
            webBrowser1.WebBrowserShortcutsEnabled = false;
            webBrowser1.Visible = true;
            webBrowser1.ScrollBarsEnabled = false;
            
            webBrowser1.DocumentCompleted += OnDocumentCompleted;
		}

        public WebBrowserUserControl(FrameworkElement owner):this()
        {
            // Keeps the window that contains owner. Without this constructor, SetFormParam falls
            // back to the application's main window.
            this.owner = Window.GetWindow((DependencyObject)owner);
        }

		public Uri Uri
		{
			get { return (Uri)GetValue(UriProperty); }
			set { SetValue(UriProperty, value); }
		}

		private static void OnUriPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var u = obj as WebBrowserUserControl;
			if (u != null)
			{
                try
                {
                    var uri = e.NewValue as Uri;
                    // Navigation errors are swallowed, so setting Uri never throws from here.
                    u.webBrowser1.Url = uri;
                }
                catch (Exception)
                {
                }
			}
		}

        private void OnVisibilityChanged(object sender, EventArgs e)
        {
            // InitForm creates the Form only when it is missing, but while Visible it calls
            // InitialShow and Reposition again on every change.
            InitForm();

            // Hidden and Collapsed both hide the form; only Visible shows it.
            if (Visibility != Visibility.Visible)
            {
                winForm.Visible = false;
                webBrowser1.Visible = false;
            }
            else
            {
                winForm.Visible = true;
                webBrowser1.Visible = true;
            }
        }

        private void InitForm()
        {
            SetFormParam();

            // Placement reads the owner's HwndSource and this control's layout, so it runs only
            // while Visible.
            if (Visibility == Visibility.Visible)
            {
                InitialShow();
                Reposition();
            }
        }

        public void SetFormParam()
        {
            if (winForm == null)
            {
                // After UserControl_Unloaded the browser is disposed and winForm is null. A new
                // browser is built, its scroll cache is cleared and the current Uri is loaded
                // again.
                if (webBrowser1.IsDisposed)
                {
                    webBrowser1 = new System.Windows.Forms.WebBrowser();
                    SetUpBrowser();
                    htmlScrollHeight = -1;
                    if (Uri != null)
                        webBrowser1.Url = Uri;
                }

                winForm = new Form();
                winForm.ShowInTaskbar = false;
                winForm.FormBorderStyle = FormBorderStyle.None;
                webBrowser1.Dock = DockStyle.Fill;
                winForm.Controls.Add(webBrowser1);
                // Wheel events that reach the Form are turned into scroll bar moves by
                // OnMouseWheel.
                winForm.MouseWheel += OnMouseWheel;

                if (owner == null)
                {
                    owner = System.Windows.Application.Current.MainWindow;
                }
            }
        }

        private void InitialShow()
        {
            var wrapper = new NativeWindow();
            // Wrapping the owner's HWND lets Show(wrapper) make the WPF window the Form's owner.
            // The handle is released right after so the wrapper no longer holds it.
            wrapper.AssignHandle(((HwndSource)PresentationSource.FromVisual(owner)).Handle);
            winForm.StartPosition = FormStartPosition.Manual;

            // The control's top-left in owner coordinates is converted below to device pixels; at
            // 150% scaling, (100, 50) becomes (150, 75).
            System.Windows.Point ptLeftTop = TranslatePoint(new System.Windows.Point(0, 0), owner);     

            var source = (HwndSource)HwndSource.FromVisual(owner);
#pragma warning disable 612,618
            CompositionTarget ct = source.CompositionTarget;
#pragma warning restore 612,618
            ptLeftTop = ct.TransformToDevice.Transform(ptLeftTop);

            Win32.POINT leftTop = new Win32.POINT(ptLeftTop);
            winForm.Location = new System.Drawing.Point(leftTop.X, leftTop.Y);

            winForm.Show(wrapper);
            wrapper.ReleaseHandle();
        }

        private void Reposition()
        {
            System.Windows.Point ptLeftTop = TranslatePoint(new System.Windows.Point(0, 0), owner);
            // The size is held as a point so that the same device transform turns it into pixels.
            System.Windows.Point ptRightBottom = new System.Windows.Point(this.ActualWidth, this.ActualHeight);

            var source = (HwndSource)HwndSource.FromVisual(owner);
#pragma warning disable 612,618
            CompositionTarget ct = source.CompositionTarget;
#pragma warning restore 612,618
            ptLeftTop = ct.TransformToDevice.Transform(ptLeftTop);
            ptRightBottom = ct.TransformToDevice.Transform(ptRightBottom);
 
            Win32.POINT leftTop = new Win32.POINT(ptLeftTop);
            // Only the top-left goes through ClientToScreen. rightBottom stays a pixel size and is
            // passed to MoveWindow as width and height, with 88 taken off the width.
            Win32.ClientToScreen(source.Handle, ref leftTop);
            Win32.POINT rightBottom = new Win32.POINT(ptRightBottom);
            Win32.MoveWindow(winForm.Handle, leftTop.X, leftTop.Y, rightBottom.X - 88, rightBottom.Y, true);

            ptLeftTop = TranslatePoint(new System.Windows.Point(0, 0), owner);
            ptRightBottom = new System.Windows.Point(this.ActualWidth, this.ActualHeight);

            source = (HwndSource)HwndSource.FromVisual(owner);
#pragma warning disable 612,618
            ct = source.CompositionTarget;
#pragma warning restore 612,618
            ptLeftTop = ct.TransformToDevice.Transform(ptLeftTop);
            ptRightBottom = ct.TransformToDevice.Transform(ptRightBottom);
            
            leftTop = new Win32.POINT(ptLeftTop);
            Win32.ClientToScreen(source.Handle, ref leftTop);
            rightBottom = new Win32.POINT(ptRightBottom);
        }

        private void ArrangeForm()
        {
            // Like Reposition, but the Form starts 48 units lower and is 48 units shorter, and 88
            // is taken off the width here and again in the MoveWindow call.
            System.Windows.Point ptLeftTop = TranslatePoint(new System.Windows.Point(0, 48), owner);
            System.Windows.Point ptRightBottom = new System.Windows.Point(this.ActualWidth - 88, this.ActualHeight - 48);


            var source = (HwndSource)HwndSource.FromVisual(owner);
#pragma warning disable 612,618
            CompositionTarget ct = source.CompositionTarget;
#pragma warning restore 612,618

            ptLeftTop = ct.TransformToDevice.Transform(ptLeftTop);
            ptRightBottom = ct.TransformToDevice.Transform(ptRightBottom);

            Win32.POINT leftTop = new Win32.POINT(ptLeftTop);
            Win32.ClientToScreen(source.Handle, ref leftTop);
            Win32.POINT rightBottom = new Win32.POINT(ptRightBottom);
            Win32.MoveWindow(winForm.Handle, leftTop.X, leftTop.Y, rightBottom.X - 88, rightBottom.Y, true);

        }

        private void DisposeForm()
        {
            try
            {
                // Any failure, including a null winForm, is swallowed. Unlike
                // UserControl_Unloaded, this method does not set winForm to null.
                webBrowser1.Dispose();
                winForm.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only builds the Form; InitForm shows and places it on a Visibility change.
            SetFormParam();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                webBrowser1.Dispose();
                winForm.Dispose();
                // Setting winForm to null is what makes the next SetFormParam rebuild both the
                // Form and the browser.
                winForm = null;
            }
            catch (Exception)
            {
            }
        }

        private void OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The wheel is ignored until OnDocumentCompleted enables the scroll bar, and also when
            // the pointer, in Form client coordinates, lies outside this control's Width and
            // Height.
            if (!PART_VerticalScrollBar.IsEnabled || e.X < 0 || e.X > this.Width || e.Y < 0 || e.Y > this.Height)
                return;

            // Delta / 120 is integer division: one notch (120) gives 1 and a step of 0.04, while a
            // delta of 360 gives 3 and a step of 0.02.
            double stepSize = Math.Abs(e.Delta / 120) > 1 ? 0.02 : 0.04;
            // A positive delta scrolls up. Value is clamped to the range 0 to 1 in both
            // directions.
            if (e.Delta > 0)
            {
                if (PART_VerticalScrollBar.Value - stepSize > 0.0)
                {
                    PART_VerticalScrollBar.Value = PART_VerticalScrollBar.Value - stepSize;
                }
                else
                {
                    PART_VerticalScrollBar.Value = 0.0;
                }
            }
            else
            {
                if (PART_VerticalScrollBar.Value + stepSize < 1)
                {
                    PART_VerticalScrollBar.Value = PART_VerticalScrollBar.Value + stepSize;
                }
                else
                {
                    PART_VerticalScrollBar.Value = 1.0;
                } 
            }

            ScrollTo_ScrollBarValue(PART_VerticalScrollBar.Value); 
        }

        private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // A new page may have a different height, so the cached scroll height is measured
            // again on its next use.
            htmlScrollHeight = -1;
            PART_VerticalScrollBar.IsEnabled = true;
        }

        /// <summary>
        /// there may be an issue about the scroll bar range. because the html page height can be over 600?
        /// </summary>
        private void PART_VerticalScrollBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            ScrollTo_ScrollBarValue(e.NewValue);
        }

        private void RepeatButton_PageDownClick(object sender, RoutedEventArgs e)
        {
            // The step is 519.3 divided by the body's scroll bottom minus 519.3; a bottom of
            // 1557.9 gives 519.3 / 1038.6 = 0.5 of the bar range.
            double rate = 519.3000000000001 / (webBrowser1.Document.Body.ScrollRectangle.Bottom - 519.3000000000001);

            if (PART_VerticalScrollBar.Value + rate > 1)
            {
                PART_VerticalScrollBar.Value = 1;
            }
            else
            {
                PART_VerticalScrollBar.Value += rate;
            }

            ScrollTo_ScrollBarValue(PART_VerticalScrollBar.Value);

            // Focus is handed back to the Form after the WPF button has taken it.
            winForm.Focus();
        }

        private void RepeatButton_PageUpClick(object sender, RoutedEventArgs e)
        {
            double rate = 519.3000000000001 / (webBrowser1.Document.Body.ScrollRectangle.Bottom - 519.3000000000001);

            if (PART_VerticalScrollBar.Value - rate < 0)
            {
                PART_VerticalScrollBar.Value = 0;
            }
            else
            {
                PART_VerticalScrollBar.Value -= rate;
            }

            ScrollTo_ScrollBarValue(PART_VerticalScrollBar.Value);

            winForm.Focus();
        }

        void ScrollTo_ScrollBarValue(double value)
        {
            try
            {
                // Maps the bar position linearly onto the page: a value of 0.25 with Maximum 1 and
                // HtmlScrollHeight 1000 scrolls to 250. Errors such as a missing document are
                // swallowed.
                int scrollVal = (int)((value / PART_VerticalScrollBar.Maximum) * HtmlScrollHeight);
                webBrowser1.Document.Window.ScrollTo(0, scrollVal);
            }
            catch (Exception)
            {
            }
        }

        private void PART_VerticalScrollBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            winForm.Focus();
        }
    }
}
