/*
 * Keeps a window that holds a WinForms WebBrowser placed exactly over a target element in another
 * WPF window. The constructor subscribes to the owner's LocationChanged event and the target's
 * SizeChanged event. Each time, it converts the target's rectangle to device pixels and screen
 * coordinates and moves its own HWND there with MoveWindow. The overlay is shown only once its
 * owner is visible. Dispose clears the target and owner, then stops and disposes the browser.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;

namespace TalriZaUpdate.CustomerControl
{
    /// <summary>
    /// Interaction logic for WebBrowserOverlayEX.xaml
    /// </summary>
    public partial class WebBrowserOverlayEX : Window, IDisposable
    {
        #region Fields

        private bool disposed;
        /// <summary>
        /// This is the element whose screen rectangle the overlay covers. Dispose sets it to null,
        /// after which positioning does nothing.
        /// </summary>
        private FrameworkElement _placementTarget;

        #endregion Fields

        #region Properties

        public System.Windows.Forms.WebBrowser WebBrowser
        {
            get { return _wb; }
        }

        #endregion Properties

        private void OnWebBrowserVisibilityPropertyChanged(Visibility oldValue, Visibility newValue)
        {
            if (oldValue != newValue)
            {
                this.Visibility = newValue;

                if (WebBrowser != null)
                {
                    WebBrowser.Visible = (newValue == Visibility.Visible ? true : false);
                }
            }
        }

        #region Constructors

        public WebBrowserOverlayEX(FrameworkElement placementTarget)
        {
            InitializeComponent();

            _placementTarget = placementTarget;

            var owner = Window.GetWindow(placementTarget) as Window;

            owner.LocationChanged += (sender, e) => OnSizeLocationChanged();
            _placementTarget.SizeChanged += (sender, e1) => OnSizeLocationChanged();

            // WPF does not accept an Owner window that has not been shown yet. So assigning Owner
            // and showing the overlay wait until the owner is visible.
            if (owner.IsVisible)
            {
                this.Owner = owner;

                Show();
            }
            else
            {
                // This handler stays attached. Every time the owner becomes visible again, Owner
                // is reassigned and Show is called.
                owner.IsVisibleChanged += delegate
                    {
                        if (owner.IsVisible)
                        {
                            this.Owner = owner;

                            this.Show();
                        }
                    };
            }
        }

        #endregion Constructors

        #region Event handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            OnSizeLocationChanged();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        #endregion Event handlers

        #region Methods

        private void OnSizeLocationChanged()
        {
            try
            {
                if (_placementTarget == null) return;

                // The target's top-left corner and size are in device-independent units relative
                // to the owner. TransformToDevice converts them to pixels: at 150% scaling, a
                // target at (20, 40) with size 300×200 becomes (30, 60) and 450×300.
                // ClientToScreen then turns the point into screen coordinates.
                var ownerPoint = _placementTarget.TranslatePoint(new System.Windows.Point(0, 0), Owner);
                var ownerSize = new System.Windows.Point(_placementTarget.ActualWidth, _placementTarget.ActualHeight);

                var source = (HwndSource)PresentationSource.FromVisual(Owner);
                var m = source.CompositionTarget;

                ownerPoint = m.TransformToDevice.Transform(ownerPoint);
                ownerSize = m.TransformToDevice.Transform(ownerSize);

                var screenPoint = new Win32.POINT(ownerPoint);
                Win32.ClientToScreen(source.Handle, ref screenPoint);
                var size = new Win32.POINT(ownerSize);
                Win32.MoveWindow(((HwndSource)HwndSource.FromVisual(this)).Handle,
                                 screenPoint.X,
                                 screenPoint.Y,
                                 size.X,
                                 size.Y,
                                 true);
            }
            catch (Exception)
            {
            }
        }

        #region IDisposable Members

        /// <summary>
        /// UpdateLayout runs first so the target's ActualWidth and ActualHeight are current before
        /// the overlay is measured and moved.
        /// </summary>
        public void AutoReSize()
        {
            this.UpdateLayout();
            OnSizeLocationChanged();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops. Once Owner and the target are cleared,
        /// later size or location events leave the window in place.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(!disposed)
            {
                if(disposing)
                {
                    this._placementTarget = null;
                    this.Owner = null;
                    WebBrowser.Stop();
                    WebBrowser.Dispose();        
                }

                disposed = true;
            }
        }

        #endregion IDisposable Members

        #endregion Methods
    }
}
