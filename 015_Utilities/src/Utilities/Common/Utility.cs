using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;

namespace Utilities.Common
{
    /// <summary>
    /// Small application-wide actions: the main window, processes, the product version, the Windows
    /// version and the few values the application keeps about itself.
    /// </summary>
    public static class Utility
    {
        private const string ProductRegistryKey = @"Software\Ellemex\Ellemex 15\Ellemex TalriZa";

        public enum FilterType
        {
            /// <summary>
            /// Backup files of earlier versions, opened to restore from them.
            /// </summary>
            RestoreOld
        }

        public static bool IsWin10
        {
            get { return IsWindowsVersionOrGreater(10, 0); }
        }

        /// <summary>
        /// Windows 10 and later report their real version only in the registry (a program without a
        /// compatibility manifest is told 6.2), so that is read first.
        /// </summary>
        public static bool IsWindowsVersionOrGreater(int major, int minor)
        {
            Version version = Environment.OSVersion.Version;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    object registryMajor = key != null ? key.GetValue("CurrentMajorVersionNumber") : null;
                    object registryMinor = key != null ? key.GetValue("CurrentMinorVersionNumber") : null;
                    if (registryMajor is int && registryMinor is int)
                    {
                        version = new Version((int)registryMajor, (int)registryMinor);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("IsWindowsVersionOrGreater: " + ex.Message);
            }

            return Environment.OSVersion.Platform == PlatformID.Win32NT && version >= new Version(major, minor);
        }

        /// <summary>
        /// Opens a file, folder or web address with the program the shell associates with it.
        /// </summary>
        public static void OnStartProcess(string target)
        {
            try
            {
                Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("OnStartProcess " + target + ": " + ex.Message);
            }
        }

        public static string GetFileFilters(FilterType filterType)
        {
            switch (filterType)
            {
                case FilterType.RestoreOld:
                    return "*.nbi|*.nbi";
                default:
                    return "*.*|*.*";
            }
        }

        /// <summary>
        /// The product version of the running program, or null when it cannot be read.
        /// </summary>
        public static string GetProductVersion()
        {
            try
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Utility).Assembly;
                return FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("GetProductVersion: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// True until SetAppVersionWithLiveGuideLaunched has been called by this version.
        /// </summary>
        public static bool IsShouldLaunchLiveGuideAtFirstTime()
        {
            return !string.Equals(AppSettings.Instance.GetString("AppVersionWithLiveGuideLaunched"), GetProductVersion());
        }

        public static void SetAppVersionWithLiveGuideLaunched()
        {
            AppSettings.Instance.SetSetting("AppVersionWithLiveGuideLaunched", GetProductVersion());
        }

        public static string GetLastShowUpdateVersion()
        {
            return AppSettings.Instance.GetString("LastShowUpdateVersion") ?? string.Empty;
        }

        public static void SetLastShowUpdateVersion(string version)
        {
            AppSettings.Instance.SetSetting("LastShowUpdateVersion", version);
        }

        /// <summary>
        /// Stores the serial number the user entered, for the upgrade to read.
        /// </summary>
        public static void WriteFakeSerialNumberToRegistry(string serialNumber)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductRegistryKey))
            {
                key.SetValue("SerialNumber", serialNumber);
            }
        }

        public static void WriteVariantToRegistry(string variant)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductRegistryKey))
            {
                key.SetValue("Variant", variant);
            }
        }

        /// <summary>
        /// Shows the main window again (from the tray or a notification), restores it if minimized
        /// and brings it to the front.
        /// </summary>
        public static void ShowMainWindow()
        {
            Window mainWindow = Application.Current != null ? Application.Current.MainWindow : null;
            if (mainWindow == null)
            {
                return;
            }

            mainWindow.Show();
            if (mainWindow.WindowState == WindowState.Minimized)
            {
                mainWindow.WindowState = WindowState.Normal;
            }

            mainWindow.Activate();
        }

        public static void CloseMainWindow()
        {
            Window mainWindow = Application.Current != null ? Application.Current.MainWindow : null;
            if (mainWindow != null)
            {
                mainWindow.Close();
            }
        }

        public static void ShutDown()
        {
            if (Application.Current != null)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
