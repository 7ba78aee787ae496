/*
 * Entry point that logs the arguments and then runs the WPF App inside a single-instance host. A
 * later launch is forwarded to the running App, which only brings its window forward.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualBasic.ApplicationServices;

namespace TalriZaUpdate
{
    #region class EntryPoint

    public class EntryPoint
    {
        [STAThread]
        public static void Main(String[] args)
        {
            String recevied_args = String.Empty;
            for (Int32 iLoop = 0; iLoop < args.Length; ++iLoop)
            {
                // Arguments are joined with no separator, so "a" and "b" are logged as "ab".
                recevied_args += args[iLoop];
            }

            Trace.WriteLine(String.Format("Receive passed args: {0}", recevied_args));
            SingleInstanceManager manager = new SingleInstanceManager();
            manager.Run(args);
        }
    }

    #endregion

    #region SingleInstanceManager
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        App app;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
        }

        protected override Boolean OnStartup(StartupEventArgs eventArgs)
        {
            app = new App();
            app.Run();
            // App.Run blocks until the WPF app exits. Returning false stops the base class from
            // starting its own run loop.
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            // The new launch's arguments are not passed on; the existing window is only activated.
            app.Activate();
        }
    }
    #endregion
}
