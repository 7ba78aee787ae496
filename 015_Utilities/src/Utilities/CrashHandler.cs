using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Utilities
{
    /// <summary>
    /// Catches the exceptions that nothing else in the process catches and writes a crash report for
    /// each into LogDirectory. There is no crash-report server for this product here, so whatever the
    /// mode, the report stays on this machine and nothing is sent.
    /// </summary>
    public sealed class CrashHandler
    {
        private static readonly CrashHandler instance = new CrashHandler();

        private CrashHandlingCode mode;
        private string appName;
        private bool isHooked;

        private CrashHandler() { }

        public static CrashHandler Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The folder that holds the crash reports of every program of the product.
        /// </summary>
        public static string LogDirectory
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex", "CrashReports");
            }
        }

        /// <summary>
        /// The folder for the memory dumps of crashes, beside the reports; the options count it as
        /// temporary files.
        /// </summary>
        public static string DumpDirectory
        {
            get
            {
                return Path.Combine(LogDirectory, "Dumps");
            }
        }

        /// <summary>
        /// Starts handling the unhandled exceptions of this process for the named program. The key
        /// identifies the program to the report server and is not written into the reports.
        /// </summary>
        public void SetMode(CrashHandlingCode code, string applicationName, string applicationKey)
        {
            lock (this)
            {
                mode = code;
                appName = applicationName;
                if (!isHooked)
                {
                    AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                    isHooked = true;
                }
            }
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                string reportPath = WriteReport(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)), e.IsTerminating);
                Trace.WriteLine("Crash report written to " + reportPath);
            }
            catch (Exception ex)
            {
                // The process is going down already; a report that cannot be written is only traced.
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Writes one report file and returns its path.
        /// </summary>
        private string WriteReport(Exception exception, bool isTerminating)
        {
            Directory.CreateDirectory(LogDirectory);

            Process process = Process.GetCurrentProcess();
            StringBuilder report = new StringBuilder();
            report.AppendLine("Application: " + appName);
            report.AppendLine("Mode: " + mode);
            report.AppendLine("Time: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            report.AppendLine("Process: " + process.ProcessName + " (" + process.Id + ")");
            report.AppendLine("OS: " + Environment.OSVersion + ", CLR " + Environment.Version);
            report.AppendLine("Terminating: " + isTerminating);
            report.AppendLine();
            report.AppendLine(exception.ToString());

            string reportPath = Path.Combine(LogDirectory, string.Format("{0}_{1:yyyyMMdd_HHmmss}_{2}.log", appName, DateTime.Now, process.Id));
            File.WriteAllText(reportPath, report.ToString());
            return reportPath;
        }
    }
}
