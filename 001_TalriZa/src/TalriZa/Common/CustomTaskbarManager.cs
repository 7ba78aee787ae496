/*
 * Sets up the Windows taskbar button and jump list for the main window. InitialTaskbar reads the
 * window's native handle and continues only when the taskbar API is supported and the handle is
 * nonzero. It then sets the application id, stores the handle, creates the jump list, fills it
 * through AddJumpListFeature and clears the taskbar progress display. AddJumpListFeature adds
 * three custom categories whose links start the running executable again with a /WIZARD: argument,
 * and each link is added only when the engine allows that feature. The category fields are built
 * when the object is created, before either method runs.
 */
using System;
using System.Windows;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.Windows.Interop;
using System.Diagnostics;
using NBEngineLib;

namespace TalriZa.Common
{
    public class CustomTaskbarManager
    {
        /// <summary>
        /// Stays IntPtr.Zero until InitialTaskbar accepts a handle, though the public property can
        /// overwrite it at any time.
        /// </summary>
        IntPtr taskbarWindowHandle = IntPtr.Zero;
        /// <summary>
        /// Null until InitialTaskbar creates it; AddJumpListFeature uses it without a null check,
        /// so it may only be called after that assignment.
        /// </summary>
        JumpList window7JumpList = null;

        public IntPtr TaskbarWindowHandle { get { return taskbarWindowHandle; } set { taskbarWindowHandle = value; } }
        /// <summary>
        /// methode to test whether the os supports taskbar progress or not
        /// and whether the handle is != 0
        /// </summary>
        /// <param name="MainWindow"></param>
        public void InitialTaskbar(Window MainWindow)
        {
            // The handle is zero if the window has no native window yet, for example before it is
            // shown, and in that case all taskbar setup is skipped.
            IntPtr handle = new WindowInteropHelper(MainWindow).Handle;


            // windows 7 isnt installed! so couldnt have any taskbars/jumplists...or icons
            // and no valid handle ;-)
            if (TaskbarManager.IsPlatformSupported && handle != IntPtr.Zero)
            {
                // The id is set before the jump list is created because
                // CreateJumpListForIndividualWindow below reads it back from
                // TaskbarManager.Instance.
                TaskbarManager.Instance.ApplicationId = "Ellemex TalriZa";
                taskbarWindowHandle = handle;

                // When this window is the process main window, the list is made for the whole
                // application; otherwise it is attached to this window only, under the same
                // application id.
                if (Process.GetCurrentProcess().MainWindowHandle == taskbarWindowHandle)
                {
                    window7JumpList = JumpList.CreateJumpList();
                }
                else
                {
                    window7JumpList = JumpList.CreateJumpListForIndividualWindow(TaskbarManager.Instance.ApplicationId, taskbarWindowHandle);
                }
                //add the default features for the jumplist
                try
                {
                    // Exceptions from building the list are only traced, so a failure in the
                    // engine or in string loading still lets the progress reset below run.
                    AddJumpListFeature();

                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());

                }

                // Clears any progress indicator on this window's taskbar button.
                TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress, taskbarWindowHandle);

            }

        }

        /// <summary>
        /// These three fields call LoadString when the object is constructed, so the localized
        /// resources must already be available at that point.
        /// </summary>
        JumpListCustomCategory categoryBackup = new JumpListCustomCategory(
            UtilityFunctions.LoadString("IDS_CREATE_A_BACKUP"));
        JumpListCustomCategory categorySync = new JumpListCustomCategory(
            UtilityFunctions.LoadString("IDS_SYNC"));
        JumpListCustomCategory categoryManage = new JumpListCustomCategory(
            UtilityFunctions.LoadString("IDS_MANAGE_AND_RESTORE"));


        /// <summary>
        /// methode to add the default jumplist entries to the jumplist
        /// </summary>
        private void AddJumpListFeature()
        {
            if (TaskbarManager.IsPlatformSupported)
            {
                window7JumpList.AddCustomCategories(categoryBackup);
                // Every link targets this same executable and starts in its folder; only the
                // Arguments value tells the new instance which wizard to open.
                string exePath = Process.GetCurrentProcess().MainModule.FileName;
                string taskName = System.IO.Path.GetFileName(exePath);
                string exeFolder = System.IO.Path.GetDirectoryName(exePath);

                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    // The live backup link also needs the engine to report administrator mode; the
                    // property value is unboxed to bool, so it must be a boolean.
                    if ((bool)App.NBEngine.GetProperty(
                        NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_RUN_AS_ADMINISTRATORS))
                    {
                        categoryBackup.AddJumpListItems(
                             new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_START_LIVE_BACKUP"))
                             {
                                 WorkingDirectory = exeFolder,
                                 Arguments = "/WIZARD:START_LIVE_BACKUP"
                             });
                    }
                }

                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    categoryBackup.AddJumpListItems(
                         new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_AUTO_BACKUP"))
                         {
                             WorkingDirectory = exeFolder,
                             Arguments = "/WIZARD:START_ONLINE_BACKUP"
                         });
                }

                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    categoryBackup.AddJumpListItems(
                         new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_FILE_BACKUP"))
                         {
                             WorkingDirectory = exeFolder,
                             Arguments = "/WIZARD:FILE_BACKUP"
                         });
                }

                // This uses the same license and administrator check as the live backup link, and
                // this second drive link comes after the online and file links in the category.
                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    if ((bool)App.NBEngine.GetProperty(
                        NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_RUN_AS_ADMINISTRATORS))
                    {
                        categoryBackup.AddJumpListItems(
                             new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_DRIVE_BACKUP"))
                             {
                                 WorkingDirectory = exeFolder,
                                 Arguments = "/WIZARD:DRIVE_BACKUP"
                             });
                    }
                }


                //------SYNC------
                window7JumpList.AddCustomCategories(categorySync);

                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    categorySync.AddJumpListItems(
                         new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_JUMPLIST_SYNC"))
                         {
                             WorkingDirectory = exeFolder,
                             Arguments = "/WIZARD:START_SYNC"
                         });
                }


                //------MANAGE------
                window7JumpList.AddCustomCategories(categoryManage);

                // if file backup is allowed, manage backup will be supoorted
                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    categoryManage.AddJumpListItems(
                         new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_MANAGE_JOBS"))
                         {
                             WorkingDirectory = exeFolder,
                             Arguments = "/WIZARD:MANAGE_BACKUP"
                         });
                }

                // The restore link uses the file backup license check, the same one as the manage
                // link above.
                if (App.NBEngine.IsFeatureAllowed(
                    NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup,
                    NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    categoryManage.AddJumpListItems(
                         new JumpListLink(exePath, UtilityFunctions.LoadString("IDS_RESTORE_BACKUPS"))
                         {
                             WorkingDirectory = exeFolder,
                             Arguments = "/WIZARD:FILE_AND_DRIVE_RESTORE"
                         });
                }

                // Refresh writes the categories and links to the taskbar; until it runs, the
                // additions are not shown.
                window7JumpList.Refresh();

            }

        }



    }

}
