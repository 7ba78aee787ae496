using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using TalriZa.Common;
using NBEngineLib;
using Ellemex.Framework.Wpf;

namespace TalriZa.Wizard
{
    /// <summary>
    /// The job data pages hand to the host, and converting and formatting the local auto backup's
    /// target drive.
    /// </summary>
    public partial class PageWizardHost
    {
        /// <summary>
        /// A page hands the host the job data it loaded (e.g. the backup chosen for a restore).
        /// The host's own job data is released first, as PreStart does before replacing it.
        /// </summary>
        IJobData IWizardHost.Data
        {
            get
            {
                return this.Data;
            }
            set
            {
                if (!object.ReferenceEquals(wizardData, value))
                {
                    UtilityFunctions.DisposeCOMObject(wizardData);
                }

                wizardData = value;
            }
        }

        /// <summary>
        /// Converts the drive to NTFS, which the local auto backup needs, after the user agreed. A
        /// drive that cannot be converted is offered for formatting. False when the user declined
        /// or the drive could not be made usable.
        /// </summary>
        public bool ConvertSelectedDrive(DriveInfo targetDriveInfo, string strDriveLetter)
        {
            this.currentDriveInfo = targetDriveInfo;
            this.strCurrentDriveLetter = strDriveLetter;

            bool? isContinue = UtilityFunctions.ShowTaskDialog(App.AppTitle,
                UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_DOYOU_CONTINUE),
                UtilityFunctions.LoadString("IDS_YES"), UtilityFunctions.LoadString("IDS_NO"), null);
            if (isContinue != true)
            {
                return false;
            }

            LoadDrivesInfoResult result = RunDriveQuery(QUERY_TYPE.QUERY_START_CONVERTING, QUERY_TYPE.QUERY_STOP_CONVERTING, strDriveLetter);
            if (result == LoadDrivesInfoResult.eLoadDrivesInfoSucceed)
            {
                return true;
            }

            return HandleDriveFormatAfterConvert(this.currentDriveInfo, this.strCurrentDriveLetter);
        }

        /// <summary>
        /// Runs the engine's drive query (converting or formatting) on a worker thread while the
        /// wait window is shown; cancelling the wait window sends the matching stop query.
        /// </summary>
        internal LoadDrivesInfoResult RunDriveQuery(QUERY_TYPE startQuery, QUERY_TYPE stopQuery, string strDriveLetter)
        {
            LoadDrivesInfoResult result = LoadDrivesInfoResult.eLoadDrivesInfoFail;

            waitWindow = new WindowWait(UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_PLEASE_WAIT),
                (sender, e) => App.NBEngine.ExecuteQuery(stopQuery, strDriveLetter));
            waitWindow.Title = App.AppTitle;
            Window mainWindow = EllemexApplication.Current.MainWindow;
            if (mainWindow != null && mainWindow.IsVisible)
            {
                waitWindow.Owner = mainWindow;
            }

            WindowWait window = waitWindow;
            Thread worker = new Thread(() =>
            {
                try
                {
                    result = (LoadDrivesInfoResult)Convert.ToInt32(App.NBEngine.ExecuteQuery(startQuery, strDriveLetter));
                }
                catch (COMException e)
                {
                    App.RaiseExceptionIgnoredEvent(e);
                }
                finally
                {
                    // Queued to the dispatcher, so it runs inside ShowDialog below.
                    window.Dispatcher.BeginInvoke(new Action(window.Close));
                }
            });

            EnableMainWindow(false);
            try
            {
                worker.Start();
                window.ShowDialog();
                worker.Join();
            }
            finally
            {
                EnableMainWindow(true);
                waitWindow = null;
            }

            return result;
        }
    }
}
