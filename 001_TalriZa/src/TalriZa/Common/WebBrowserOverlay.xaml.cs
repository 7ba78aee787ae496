/*
 * Keeps a separate, owned window that holds an ExtendedWebBrowser exactly over a placement element
 * in another window. The constructor subscribes to the owner window's moves and the element's size
 * changes. Each of these events, as well as Loaded and AutoReSize, recomputes the element's screen
 * rectangle in device pixels and moves this window there through Win32 calls. The overlay is shown
 * only after its owner becomes visible. Dispose drops both references and stops and disposes the
 * browser.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace TalriZa.Common
{
    /// <summary>
    /// WebBrowserOverlay.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowserOverlay : Window, IDisposable
    {
        #region Private Fields

        private bool disposed = false;

        private FrameworkElement _placementTarget = null;

        #endregion Private Fields

        #region Public Properties

        public ExtendedWebBrowser WebBrowser
        {
            get { return _wb; }
        }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// placementTarget must already sit inside a window. Otherwise Window.GetWindow returns
        /// null and subscribing to owner.LocationChanged throws a NullReferenceException.
        /// </summary>
        public WebBrowserOverlay(FrameworkElement placementTarget)
        {
            this.InitializeComponent();
            this._placementTarget = placementTarget;
            Window owner = Window.GetWindow(placementTarget);
            owner.LocationChanged += (d, e) => { this.OnSizeLocationChanged(); };
            this._placementTarget.SizeChanged += (d, e) => { this.OnSizeLocationChanged(); };
            // Owner can only be assigned and the overlay shown while the owner is visible.
            // Otherwise the overlay waits for IsVisibleChanged to report visible. That handler
            // stays attached, so it runs again on every later show of the owner.
            if (owner.IsVisible)
            {
                this.Owner = owner;
                this.Show();
            }
            else
            {
                owner.IsVisibleChanged += (d, e) =>
                {
                    if (owner.IsVisible)
                    {
                        this.Owner = owner;
                        this.Show();
                    }
                };
            }
        }
        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Gives the first placement once the overlay has loaded, before any move or resize event
        /// has fired.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.OnSizeLocationChanged();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        private void OnSizeLocationChanged()
        {
            try
            {
                //同步显示坐标
                if (_placementTarget == null)
                    return;

                // Worked example at 150% scaling: a target top-left of (10,20) in owner DIPs
                // becomes (15,30) in device pixels, and a 200x100 size becomes 300x150.
                // ClientToScreen then adds the screen origin of the owner's client area.
                Point relativeLocation = _placementTarget.TranslatePoint(new Point(0, 0), this.Owner);
                Point sizeSelf = new Point(this._placementTarget.ActualWidth, this._placementTarget.ActualHeight);

                HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(this.Owner);
                System.Windows.Media.CompositionTarget compositionTarget = hwndSource.CompositionTarget;

                //convert WPF value (relative screen resolution) to actual screen resolution.
                relativeLocation = compositionTarget.TransformToDevice.Transform(relativeLocation);
                sizeSelf = compositionTarget.TransformToDevice.Transform(sizeSelf);


                Win32.POINT pos = new Win32.POINT(relativeLocation);
                Win32.ClientToScreen(hwndSource.Handle, ref pos);

                Win32.POINT mysize = new Win32.POINT(sizeSelf);
                PresentationSource ps = PresentationSource.FromVisual(this);
                HwndSource hs = (HwndSource)ps;
                // MoveWindow takes screen pixels directly and so bypasses Left/Top, which are in
                // DIPs.
                Win32.MoveWindow(hs.Handle, pos.X, pos.Y, mysize.X, mysize.Y, true); //根据悬浮框尺寸调整整个悬浮窗口尺寸
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// UpdateLayout runs first so that the target's ActualWidth and ActualHeight include
        /// pending layout before they are read.
        /// </summary>
        public void AutoReSize()
        {
            UpdateLayout();
            this.OnSizeLocationChanged();
        }

        #endregion Private Methods

        #region IDisposable 成员

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops. Once _placementTarget is null, later
        /// event-driven repositioning returns early.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    _placementTarget = null;
                    Owner = null;
                    this.WebBrowser.Stop();
                    this.WebBrowser.Dispose();
                }
                disposed = true;
            }
        }
        #endregion
    }
}
