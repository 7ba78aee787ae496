/*
 * Watches for a logged-in user and, once for each distinct user name, decides whether to launch
 * TaskScheduleMigration.exe as that user. Start creates a timer that checks every 15 seconds until
 * a user is found and every 60 seconds after that. Each tick lower-cases the name, skips names
 * already in checkedUserList, and compares the user's job migration flag with the machine-wide
 * flag. Cancel stops and disposes that timer, so Start must run first. SafeTokenHandle wraps a
 * native handle and closes it with CloseHandle when the handle is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

using TalriZa.LiveUpdate;

namespace NBService
{
    public class JobMigration
    {
        private Timer checkingLoginUserTimer = null;

        List<string> checkedUserList = new List<string>();

        public void Start()
        {
            Trace.WriteLine("JobMigration Start");
            checkingLoginUserTimer = new Timer();
            checkingLoginUserTimer.Interval = 15000;
            checkingLoginUserTimer.Enabled = true;
            checkingLoginUserTimer.Elapsed += new ElapsedEventHandler(checkingLoginUserTimer_Elapsed);          
        }

        void checkingLoginUserTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string activeUserName = TSControl.GetLoginUserName();
            if (string.IsNullOrEmpty(activeUserName))
            {
                return;
            }

            // The slower interval is set before the duplicate check, so once any user has been
            // seen, every later tick runs at 60 seconds, even if that user was already handled.
            checkingLoginUserTimer.Interval = 60000;  // Already find user, set 60 second interval

            activeUserName = activeUserName.ToLower();
            if (checkedUserList.Contains(activeUserName))
            {
                return;
            }

            // The name is recorded before the launch, so each user is evaluated at most once per
            // JobMigration instance, whether or not the launch succeeds.
            checkedUserList.Add(activeUserName);

            int jobMigrationFlag = LiveUpdateManager.GetCurrentUserJobMigrationFlag();
            int globalFlag = LiveUpdateManager.GetLocalMachineJobMigrationFlag();
            
            // If the machine flag is above zero, migration runs when the user's flag differs from
            // it: machine 3 with user 2 launches, user 3 skips. If the machine flag is not set,
            // migration runs when the user's flag is zero or below: user 0 launches, user 1 skips.
            if(globalFlag > 0)
            {
                if ( globalFlag != jobMigrationFlag )
                {
                    StartJobMigragtion();
                }
            }
            else
            {
                if(jobMigrationFlag <= 0)
                {
                    StartJobMigragtion();
                }
            }
        }

        private void StartJobMigragtion()
        {
            Trace.WriteLine("StartJobMigragtion");
            try
            {
                string workDir = AppDomain.CurrentDomain.BaseDirectory;
                // Searching backward from the last character finds a trailing backslash, so
                // "C:\App\" becomes "C:\App".
                workDir = workDir.Substring(0, workDir.LastIndexOf("\\", workDir.Length - 1));

                string exeFile = Path.Combine(workDir, "TaskScheduleMigration.exe");
                Trace.WriteLine(exeFile);

                LiveUpdateManager.NTLaunchAsUser(workDir, exeFile, "");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        public void Cancel()
        {
            checkingLoginUserTimer.Enabled = false;
            checkingLoginUserTimer.Elapsed -= new ElapsedEventHandler(checkingLoginUserTimer_Elapsed);
            checkingLoginUserTimer.Dispose();
        }
    }
}

namespace NativeMethods
{
    internal class SafeTokenHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool CloseHandle(
        IntPtr handle);

        /// <summary>
        /// The parameterless constructor lets the interop marshaller create the wrapper when a
        /// native call returns a token handle.
        /// </summary>
        private SafeTokenHandle()
            : base(true)
        {
        }

        internal SafeTokenHandle(IntPtr handle)
            : base(true)
        {
            base.SetHandle(handle);
        }

        /// <summary>
        /// Called by the SafeHandle base only for values other than 0 and -1, because ownsHandle
        /// was passed as true.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            return CloseHandle(base.handle);
        }
    }
}
