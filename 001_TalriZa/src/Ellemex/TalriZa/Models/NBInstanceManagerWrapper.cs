/*
 * Turns '?'-delimited strings from the NBEngineLib engine into typed event arguments and raises
 * them to subscribers. The private handlers ShowDialog, OnSetJobStatusEvent and
 * OnSetRunningJobProgressEvent each split an incoming string, fill a fresh args object and invoke
 * the matching event, doing nothing when no one is subscribed or the string is null or empty.
 * QueryRunningJobs pulls the same progress strings on demand through the IHideWindowManager COM
 * interface and parses each into a JobProgressChangedEventArgs. Dialog requests carry an engine
 * message id, and SetMessageReturnResult takes a message id together with the dialog type, job
 * name and answer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows;
using NBEngineLib;

namespace Ellemex.TalriZa.Models
{
    public delegate void JobStatusChangedEventHandler(Object sender, JobStatusChangedEventArgs e);
    public delegate void JobProgressChangedEventHandler(Object sender, JobProgressChangedEventArgs e);
    public delegate void ShowDialogEventHandler(Object sender, ShowDialogEventArgs e);

    /// <summary>
    /// Base args for a dialog request; MessageID carries the engine's id for the request and Type
    /// says which dialog is wanted.
    /// </summary>
    public class ShowDialogEventArgs
    {
        public Boolean Handled { get; set; }
        public uint MessageID { get; set; }
        public DialogType Type { get; set; }
        public enum DialogType
        {
            UnKnown,
            RestoreFileConflictDialog
        }
    }

    /// <summary>
    /// ShowDialog fills these three strings only when the type field names
    /// RestoreFileConflictDialog; otherwise they stay null.
    /// </summary>
    public class RestoreFileConflictDialogEventArgs : ShowDialogEventArgs
    {
        public string JobName { get; set; }
        public string ConflictFileName { get; set; }
        public string RenameFileName { get; set; }
    }

    public class JobProgressChangedEventArgs
    {
        public string JobName { get; set; }
        public int ProgressValue { get; set; }
        public JobType JobType { get; set; }
        public NBBackupType BackupTyp { get; set; }
        public JobStatus JobStatus { get; set; }
        public long FileCount { get; set; }
        public long TotalFileCount { get; set; }
        public long FolderCount { get; set; }
        public long TotalFolderCount { get; set; }
        public long DataSize { get; set; }
        public long TotalDataSize { get; set; }
        public long ElapsedSeconds { get; set; }
        public long RemainingSeconds { get; set; }
        /// <summary>
        /// Reads up to thirteen '?'-separated fields in fixed order, and any missing trailing field
        /// gets a default, e.g. "Docs?40" gives JobName "Docs", ProgressValue 40, eJobNoType,
        /// eNoBackup, eJobNoStatus and zero for every count, size and time. Returns false only for
        /// null or empty input; a non-numeric count throws FormatException and an unknown enum name
        /// throws ArgumentException out of this method.
        /// </summary>
        public bool Parse(String bstrJobNameProgress)
        {
            if (string.IsNullOrEmpty(bstrJobNameProgress))
            {
               Trace.TraceWarning("Ellemex.TalriZa.Models.JobProgressChangedEventArgs.Parse(), empty parameter. " );
                return false;
            }

            string[] strArrary = bstrJobNameProgress.Split(new char[] { '?' });
            if (strArrary.Length < 1)
            {
                Trace.TraceWarning("Ellemex.TalriZa.Models.JobProgressChangedEventArgs.Parse ({0}), bad parameter. ", bstrJobNameProgress);
                return false;
            }

            this.JobName = strArrary[0];
            this.ProgressValue = strArrary.Length < 2 ? 0 : Int32.Parse(strArrary[1]);
            // Enum.Parse accepts a member name (case-sensitive by default) or a numeric string.
            this.JobType = strArrary.Length < 3 ? JobType.eJobNoType : (JobType)Enum.Parse(typeof(JobType), strArrary[2]);
            this.BackupTyp = strArrary.Length < 4 ? NBBackupType.eNoBackup : (NBBackupType)Enum.Parse(typeof(NBBackupType), strArrary[3]);
            this.JobStatus = strArrary.Length < 5 ? JobStatus.eJobNoStatus : (JobStatus)Enum.Parse(typeof(JobStatus), strArrary[4]);
            this.FileCount = strArrary.Length < 6 ? 0 : Int64.Parse(strArrary[5]);
            this.TotalFileCount = strArrary.Length < 7 ? 0 : Int64.Parse(strArrary[6]);
            this.FolderCount = strArrary.Length < 8 ? 0 : Int64.Parse(strArrary[7]);
            this.TotalFolderCount = strArrary.Length < 9 ? 0 : Int64.Parse(strArrary[8]);
            this.DataSize = strArrary.Length < 10 ? 0 : Int64.Parse(strArrary[9]);
            this.TotalDataSize = strArrary.Length < 11 ? 0 : Int64.Parse(strArrary[10]);
            this.ElapsedSeconds = strArrary.Length < 12 ? 0 : Int64.Parse(strArrary[11]);
            this.RemainingSeconds = strArrary.Length < 13 ? 0: Int64.Parse(strArrary[12]);
            return true;
        }
    }
	public class JobStatusChangedEventArgs
    {
        public string FilePath;
		public string JobName { get; set; }
		public int ProgressValue { get; set; }
		public JobType JobType { get; set; }
        public NBBackupType BackupTyp { get; set; }
        public JobStatus JobStatus { get; set; }

        public JobStatus JobActualStatus { get; set; }
        public ProgStatus ProgramStatus { get; set; }

        public enum ProgStatus
        {
            ProgStart,
            ProgOver,
        }

        /// <summary>
        /// Expects at least eight fields in the order status, file path, program status, progress,
        /// job name, actual status, job type, backup type; fields past the eighth are ignored.
        /// </summary>
        public bool Parse(String bstrPara)
        {
            if (string.IsNullOrEmpty(bstrPara))
               return false;

            string[] strArrary = bstrPara.Split(new char[] { '?' });

            // With fewer than eight fields it returns false before touching any property, so the
            // object keeps its default values.
            if (strArrary.Length < 8)
            {
                Trace.TraceWarning("Ellemex.TalriZa.Models.JobStatusChangedEventArgs.Parse({0}), bad parameter. ", bstrPara);
                return false;
            }

            // Enum.Parse and Int32.Parse throw on an unknown name or non-numeric text, and that
            // exception leaves Parse after the earlier fields have already been set.
            this.JobStatus = (JobStatus)Enum.Parse(typeof(JobStatus), strArrary[0]);
            this.FilePath = strArrary[1];
            this.ProgramStatus = (JobStatusChangedEventArgs.ProgStatus)Enum.Parse(typeof(JobStatusChangedEventArgs.ProgStatus), strArrary[2]);
            this.ProgressValue = Int32.Parse(strArrary[3]);
            this.JobName = strArrary[4];
            this.JobActualStatus = (JobStatus)Enum.Parse(typeof(NBEngineLib.JobStatus), strArrary[5]);
            this.JobType = (JobType)Enum.Parse(typeof(JobType), strArrary[6]);
            this.BackupTyp = (NBBackupType)Enum.Parse(typeof(NBBackupType), strArrary[7]);

            return true;
        }
	}

	public class NBInstanceManagerWrapper : INBInstanceManagerWrapper, IHideWindowManagerWrapper
    {
        #region Inner Variables
		/// <summary>
		/// The engine's COM instance manager; QueryRunningJobs casts it to IHideWindowManager, and
		/// SetMessageReturnResult returns at once while it is null.
		/// </summary>
		private readonly InstanceManager _nbInstanceManager;
        #endregion

        #region Public Interface
        public event JobStatusChangedEventHandler JobStatusChanged;
        public event JobProgressChangedEventHandler JobProgressChanged;
        public event ShowDialogEventHandler ShowDialogEvent;

        public void SetMessageReturnResult(uint messageId, ShowDialogEventArgs.DialogType type,
            string jobName, int result, bool isChecked)
        {
            if (this._nbInstanceManager == null)
            {
                return;
            }

            // Packs the answer as type?jobName?result?checked with the checkbox as 1 or 0, e.g.
            // RestoreFileConflictDialog?Docs?2?1.
            string bstrParameter = string.Format("{0}?{1}?{2}?{3}",
                type.ToString(),
                jobName,
                result,
                (isChecked == true) ? 1 : 0);
        }

        /// <summary>
        /// Returns null when no engine core window exists or when a failure happens before the list
        /// is created; entries whose Parse returns false are skipped, and a failure while filling
        /// the list returns the entries parsed so far.
        /// </summary>
        public List<JobProgressChangedEventArgs> QueryRunningJobs()
        {
            List<JobProgressChangedEventArgs> runningJobs = null;
            try
            {
                // The "as" cast yields null when the object lacks the interface or is itself null,
                // and the throw below sends that case into the general catch, so the caller gets
                // null.
                IHideWindowManager hideWindowManager = _nbInstanceManager as IHideWindowManager;
                if (hideWindowManager == null)
                {
                    throw new ArgumentNullException("hideWindowManager", "Can't get the COM interface IHideWindowManager.");
                }

                // A result of 0 means no core window, which returns null without raising the
                // exception event.
                if (hideWindowManager.IsCoreWindowExist() == 0)
                {
                    return runningJobs;       // No process is running. 
                }

                // While a core window exists, a null or empty name list counts as a failure.
                Array bstrnamearray = hideWindowManager.GetNBCoreWindowExistNameProgressList() as Array;
                if (bstrnamearray == null || bstrnamearray.Length <= 0)
                {
                    throw new Exception("Failed to query the running NBCore.");
                }

                runningJobs = new List<JobProgressChangedEventArgs>();
                for (int i = 0; i < bstrnamearray.Length; i++)
                {
                    // A single null element aborts the loop; entries added before it stay in the
                    // returned list.
                    if (bstrnamearray.GetValue(i) == null)
                    {
                        throw new ArgumentNullException("The object can't be null.");
                    }
                    JobProgressChangedEventArgs newargs = new JobProgressChangedEventArgs();
                    if (newargs.Parse(bstrnamearray.GetValue(i).ToString()) == true)
                    {
                        runningJobs.Add(newargs);
                    }
                }
            }
            catch (OperationCanceledException oc)
            {

                // Cancellation is only traced; every other exception goes to
                // App.RaiseExceptionIgnoredEvent, and neither is rethrown.
                Trace.WriteLine(oc.Message);
            }
            catch (Exception ex)
            {
                global::TalriZa.App.RaiseExceptionIgnoredEvent(ex);
            }

            return runningJobs;
        }
	#endregion

        ~NBInstanceManagerWrapper()
        {
        }

        //----------------------Private Functions Region----------------------- //

		#region Private Fucntions

        private void ShowDialog(string bstrPara, uint uMessageId)
        {
            string bstrResult = bstrPara + "?NoResponse";
            // Without a subscriber there is no one to show the dialog, so the request is dropped.
            if (null == this.ShowDialogEvent || string.IsNullOrEmpty(bstrPara))
            { return; }

            // At least the type and job name fields are required.
            string[] strArrary = bstrPara.Split(new char[] { '?' });
            if (strArrary.Length < 2)
            { return; }

            // Args are always the conflict-dialog type, starting as UnKnown with only MessageID
            // set, so an unrecognised type still reaches handlers.
            RestoreFileConflictDialogEventArgs args = new RestoreFileConflictDialogEventArgs()
            { MessageID = uMessageId, Type = ShowDialogEventArgs.DialogType.UnKnown };

            string bstrType = strArrary[0];
            // The type name is matched case-insensitively, so
            // "restorefileconflictdialog?Docs?a.txt?a(1).txt" selects the conflict dialog with job
            // Docs, conflicting file a.txt and rename target a(1).txt.
            if (!string.IsNullOrEmpty(bstrType) && string.Compare(ShowDialogEventArgs.DialogType.RestoreFileConflictDialog.ToString(),
                bstrType, true) == 0)
            {
                args.Type = ShowDialogEventArgs.DialogType.RestoreFileConflictDialog;
                args.JobName = strArrary[1];
                args.ConflictFileName = strArrary[2];
                args.RenameFileName = strArrary[3];
            }

            // Handlers run synchronously on the thread that delivered the request.
            this.ShowDialogEvent(this, args);
        }

        private void OnSetJobStatusEvent(String bstrPara)
        {
            // Every call is traced, even when it is dropped below.
            Trace.WriteLine(string.Format("Ellemex.TalriZa.Models.NBInstanceManagerWrapper.OnSetJobStatusEvent({0}) ", bstrPara  ));

            if (null == this.JobStatusChanged || string.IsNullOrEmpty(bstrPara))
            { return; }

            JobStatusChangedEventArgs args = new JobStatusChangedEventArgs();
            // The Parse result is not checked, so when the string has fewer than eight fields
            // subscribers receive args with default values.
            args.Parse(bstrPara);
            this.JobStatusChanged(this, args);
        }

        private void OnSetRunningJobProgressEvent(String bstrJobNameProgress)
        {
            if (null == this.JobProgressChanged || string.IsNullOrEmpty(bstrJobNameProgress))
            { return; }

            JobProgressChangedEventArgs args = new JobProgressChangedEventArgs();
            // Missing trailing fields arrive at subscribers as the defaults Parse assigns.
            args.Parse(bstrJobNameProgress);
            this.JobProgressChanged(this, args);
        }

		#endregion
    }
}
