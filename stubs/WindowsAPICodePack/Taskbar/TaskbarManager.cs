// Stands in for the Windows API Code Pack's Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager: only the members the
// application calls. The taskbar button's progress is handed on to WPF's TaskbarItemInfo of the window.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Windows.Threading;
using MS.WindowsAPICodePack.Internal;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// State of the progress shown on a taskbar button.
    /// </summary>
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Normal = 2
    }

    /// <summary>
    /// The application's taskbar: its application id and the progress of its windows' buttons.
    /// </summary>
    public class TaskbarManager
    {
        private static readonly TaskbarManager instance = new TaskbarManager();

        private string applicationId;

        private TaskbarManager()
        {
        }

        public static TaskbarManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The taskbar has progress and jump lists from Windows 7 on.
        /// </summary>
        public static bool IsPlatformSupported
        {
            get { return CoreHelpers.RunningOnWin7; }
        }

        /// <summary>
        /// The AppUserModelID of the process; setting it groups the process's windows and jump
        /// list under that id.
        /// </summary>
        public string ApplicationId
        {
            get
            {
                return this.applicationId;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                Marshal.ThrowExceptionForHR(SetCurrentProcessExplicitAppUserModelID(value));
                this.applicationId = value;
            }
        }

        public void SetProgressState(TaskbarProgressBarState state, IntPtr windowHandle)
        {
            UpdateTaskbarItem(windowHandle, info =>
                info.ProgressState = state == TaskbarProgressBarState.Normal ? TaskbarItemProgressState.Normal : TaskbarItemProgressState.None);
        }

        /// <summary>
        /// Shows currentValue out of maximumValue; a maximum of zero or less shows no progress.
        /// </summary>
        public void SetProgressValue(int currentValue, int maximumValue, IntPtr windowHandle)
        {
            UpdateTaskbarItem(windowHandle, info =>
                info.ProgressValue = maximumValue > 0 ? Math.Max(0.0, Math.Min(1.0, (double)currentValue / maximumValue)) : 0.0);
        }

        /// <summary>
        /// Runs on the application's UI thread. A handle that belongs to no WPF window has no
        /// TaskbarItemInfo to update and is left alone.
        /// </summary>
        private static void UpdateTaskbarItem(IntPtr windowHandle, Action<TaskbarItemInfo> update)
        {
            Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new Action(() => UpdateTaskbarItem(windowHandle, update)));
                return;
            }

            HwndSource source = HwndSource.FromHwnd(windowHandle);
            Window window = source != null ? source.RootVisual as Window : null;
            if (window == null)
            {
                return;
            }

            if (window.TaskbarItemInfo == null)
            {
                window.TaskbarItemInfo = new TaskbarItemInfo();
            }

            update(window.TaskbarItemInfo);
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SetCurrentProcessExplicitAppUserModelID(string appID);
    }
}
