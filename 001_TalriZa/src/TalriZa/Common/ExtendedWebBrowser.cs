using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TalriZa.Common
{
    /// <summary>
    /// A Windows Forms web browser that also reports the page's requests for a new window
    /// (BeforeNewWindow, with WebBrowserExtendedNavigatingEventArgs); a handler that sets Cancel
    /// keeps the browser from opening the window.
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {
        private AxHost.ConnectionPointCookie cookie;
        private WebBrowserExtendedEvents events;

        public event EventHandler BeforeNewWindow;

        /// <summary>
        /// Connects the browser's DWebBrowserEvents2 to this control once the ActiveX control exists.
        /// </summary>
        protected override void CreateSink()
        {
            base.CreateSink();
            events = new WebBrowserExtendedEvents(this);
            cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, events, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                cookie.Disconnect();
                cookie = null;
            }
            base.DetachSink();
        }

        /// <summary>
        /// Raises BeforeNewWindow and returns whether a handler cancelled the new window.
        /// </summary>
        protected bool OnBeforeNewWindow(string url)
        {
            WebBrowserExtendedNavigatingEventArgs args = new WebBrowserExtendedNavigatingEventArgs(url, null);
            EventHandler handler = BeforeNewWindow;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.Cancel;
        }

        /// <summary>
        /// Receives the browser's NewWindow3 event and hands it to the control.
        /// </summary>
        [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
        public class WebBrowserExtendedEvents : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly ExtendedWebBrowser browser;

            public WebBrowserExtendedEvents(ExtendedWebBrowser browser)
            {
                this.browser = browser;
            }

            public void NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
            {
                Cancel = browser.OnBeforeNewWindow(bstrUrl);
            }
        }

        /// <summary>
        /// The event interface of the browser control; only NewWindow3 is handled.
        /// </summary>
        [ComVisible(true), ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
        public interface DWebBrowserEvents2
        {
            [DispId(273)]
            void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        }
    }
}
