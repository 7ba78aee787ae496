/*
 * Shows a Windows Forms WebBrowser over a WPF element by hosting it in a borderless Form that is
 * owned by the WPF window and moved to cover the element. The constructor fills the form with the
 * browser and hooks the owner's LocationChanged and the target's SizeChanged to reposition it. The
 * form is shown once the owner has a window handle.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using WebBrowser = System.Windows.Forms.WebBrowser;
using Form = System.Windows.Forms.Form;
using FormBorderStyle = System.Windows.Forms.FormBorderStyle;
using DockStyle = System.Windows.Forms.DockStyle;
using NativeWindow = System.Windows.Forms.NativeWindow;

namespace TalriZaUpdate.CustomerControl
{
    public partial class WebBrowserOverlay : Window
    {
        private readonly Window _owner;
        private readonly Form _form;
        private readonly FrameworkElement _placementTarget;

        public WebBrowser WebBrowser
        {
            get { return _wb; }
        }


        public WebBrowserOverlay(FrameworkElement placementTarget)
        {
            InitializeComponent();

            _placementTarget = placementTarget;
            var owner = GetWindow(placementTarget);

            _owner = owner;
            _form = new Form { ShowInTaskbar = false, FormBorderStyle = FormBorderStyle.None };

            _wb.Dock = DockStyle.Fill;
            _form.Controls.Add(_wb);
            _wb.ScrollBarsEnabled = false;

            owner.LocationChanged += (e, p) => OnSizeLocationChanged();
            _placementTarget.SizeChanged += (e, p) => OnSizeLocationChanged();

            // Showing needs the owner's window handle, so an owner that is not yet visible defers
            // the first show until SourceInitialized.
            if (owner.IsVisible) InitialShow();
            else owner.SourceInitialized += (e, p) => InitialShow();
        }

        /// <summary>
        /// The owner's handle is wrapped in a NativeWindow only for the Show call, which makes the
        /// form an owned window of the WPF window; ReleaseHandle then detaches the wrapper without
        /// destroying that handle.
        /// </summary>
        private void InitialShow()
        {
            var ownerWindow = new NativeWindow();
            ownerWindow.AssignHandle(((HwndSource)PresentationSource.FromVisual(_owner)).Handle);
            _form.Show(ownerWindow);
            ownerWindow.ReleaseHandle();
        }

        /// <summary>
        /// Converts the target's top-left from device-independent units to pixels, then to screen
        /// coordinates, and moves the form there at the target's pixel size; at a 1.5 scale a
        /// target at (10, 20) sized 200 by 100 becomes (15, 30) and 300 by 150 before the
        /// client-to-screen offset. Any exception is only traced, so the form keeps its previous
        /// bounds.
        /// </summary>
        private void OnSizeLocationChanged()
        {
            try
            {
                var ptTranslate = _placementTarget.TranslatePoint(new Point(), _owner);
                var ptSize = new Point(_placementTarget.ActualWidth, _placementTarget.ActualHeight);
                var ownerSource = (HwndSource)PresentationSource.FromVisual(_owner);
                var ownerComTarget = ownerSource.CompositionTarget;

                ptTranslate = ownerComTarget.TransformToDevice.Transform(ptTranslate);
                ptSize = ownerComTarget.TransformToDevice.Transform(ptSize);

                var pt = new Win32.POINT(ptTranslate);

                Win32.ClientToScreen(ownerSource.Handle, ref pt);

                var intPtSize = new Win32.POINT(ptSize);

                Win32.MoveWindow(_form.Handle, pt.X, pt.Y, intPtSize.X, intPtSize.Y,true);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
         }

    }
}
