/*
 * Holds the state of one job as shown in the home job overview, and most of its properties raise a
 * change notification when set so that bound views refresh. Some setters also derive other
 * properties: LastExecuted refreshes LastExecutedTimeString, Name and Autobackupname recompute
 * ToolTipName, and a started status makes the progress bar panel visible. Clone copies another
 * instance's data through these setters, so the derived values and notifications follow from the
 * copy. JobEnableState and ParentDatacontext are plain stores that raise no notification.
 */
using TalriZa.Common;
using TalriZa.Common.Converters;
using TalriZa.Home.ViewModels;
using TalriZa.Models;
using System;
using System.Windows;
using System.Windows.Resources;
using EnableState = TalriZa.Home.UIJobData.EnableState;

namespace TalriZa.Home.Models
{
    public class JobOverviewData : ModelBase
    {
        #region Members

        private bool isUseShadowCopy;
        private int jobProgress;
        private bool isScheduledTask;
        private NBEngineLib.NBBackupType backupType = NBEngineLib.NBBackupType.eNoBackup;
        private NBEngineLib.JobType jobType = NBEngineLib.JobType.eJobNoType;
        private NBEngineLib.JobStatus jobExecutionStatus;
        /// <summary>
        /// Starts at DateTime.MaxValue; because the field is set directly and not through
        /// LastExecuted, LastExecutedTimeString stays empty until the property is first set.
        /// </summary>
        private DateTime lastExecuted = DateTime.MaxValue;
        private DateTime nextRun = DateTime.MaxValue;
        /// <summary>
        /// Text shown before any progress arrives; JobPercent and JobProgress are set separately,
        /// and nothing in this class keeps them in step.
        /// </summary>
        private string jobPercent = "0%";
        private string lastExecutedTimeString = string.Empty;
        private string jobName = string.Empty;
        private string autobackupname = string.Empty;
        private string toolTipName = string.Empty;
        private EnableState jobEnableState;
        private long backupSize;
        /// <summary>
        /// Hidden keeps the panel's layout space while it is invisible; it becomes Visible once
        /// JobExecutionStatus is set to eJobStarted.
        /// </summary>
        private Visibility isProgressBarPanelVisible = Visibility.Hidden;
        /// <summary>
        /// Clone copies this reference, so the copy and the source point to the same view model.
        /// </summary>
        private UserControlJobViewViewModel parentDatacontext;
        private string jobFilePath = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Instance present progreass bar panel is visible or not
        /// </summary>
        public Visibility IsProgressBarPanelVisible
        {
            get
            {
                return isProgressBarPanelVisible;
            }
            set
            {
                isProgressBarPanelVisible = value;
                this.OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        /// <summary>
        /// Instance represents the Job type
        /// </summary>
        public NBEngineLib.JobType JobType
        {
            get
            {
                return jobType;
            }

            set
            {
                jobType = value;
                this.OnPropertyChanged("JobType");
            }
        }

        /// <summary>
        /// Instance represents the job progress percent
        /// </summary>
        public int JobProgress
        {
            get
            {
                return jobProgress;
            }

            set
            {
                jobProgress = value;
                this.OnPropertyChanged("JobProgress");
            }
        }

        /// <summary>
        /// Instance represents the percentage of the total progress
        /// </summary>
        public string JobPercent
        {
            get
            {
                return jobPercent;
            }

            set
            {
                jobPercent = value;
                this.OnPropertyChanged("JobPercent");
            }

        }

        /// <summary>
        /// Instance represents whether the job is based on a scheduler
        /// </summary>
        public bool IsScheduledTask
        {
            get
            {
                return isScheduledTask;
            }

            set
            {
                isScheduledTask = value;
                this.OnPropertyChanged("IsScheduledTask");
            }
        }


        public NBEngineLib.JobStatus JobExecutionStatus
        {
            get
            {
                return jobExecutionStatus;
            }
            set
            {
                jobExecutionStatus = value;
                // Only eJobStarted changes the panel; no status here hides it again, so it stays
                // Visible after later status changes.
                if (jobExecutionStatus == NBEngineLib.JobStatus.eJobStarted)
                {
                    // Sets through the property, so the IsProgressBarPanelVisible change
                    // notification is raised and a bound view sees the switch.
                    IsProgressBarPanelVisible = Visibility.Visible;
                }
                this.OnPropertyChanged("JobExecutionStatus");
            }
        }

        public long BackupSize
        {
            get
            {
                return backupSize;
            }
            set
            {
                backupSize = value;
                this.OnPropertyChanged("BackupSize");
            }
        }

        public NBEngineLib.NBBackupType BackupType
        {
            get
            {
                return backupType;
            }
            set
            {
                backupType = value;
                this.OnPropertyChanged("BackupType");
            }
        }

        public EnableState JobEnableState
        {
            get
            {
                return jobEnableState;
            }
            set
            {
                // Raises no change notification, so a bound view shows the new state only when it
                // reads the property again.
                jobEnableState = value;
            }
        }

        public DateTime LastExecuted
        {
            get
            {
                return lastExecuted;
            }
            set
            {
                lastExecuted = value;
                // The text is refreshed before the LastExecuted notification, so a listener to
                // that event already finds the matching string.
                LastExecutedTimeString = JobDateTimeConverter.Parse(lastExecuted);
                this.OnPropertyChanged("LastExecuted");
            }
        }

        public DateTime NextRun
        {
            get
            {
                return nextRun;
            }
            set
            {
                nextRun = value;
                this.OnPropertyChanged("NextRun");
            }
        }

        public string LastExecutedTimeString
        {
            get
            {
                return lastExecutedTimeString;
            }
            set
            {
                lastExecutedTimeString = value;
                this.OnPropertyChanged("LastExecutedTimeString");
            }
        }

        public string JobFilePath
        {
            get
            {
                return jobFilePath;
            }
            set
            {
                jobFilePath = value;
                this.OnPropertyChanged("JobFilePath");
            }
        }

        public bool IsUseShadowCopy
        {
            get
            {
                return isUseShadowCopy;
            }
            set
            {
                isUseShadowCopy = value;
                this.OnPropertyChanged("IsUseShadowCopy");
            }
        }

        public string Name
        {
            get
            {
                return jobName;
            }
            set
            {
                jobName = value;
                // A name of 100 or more characters gives ToolTipName its first 20 characters plus
                // "...", e.g. a 120-character name yields a 23-character tooltip, while a
                // 99-character name is used whole; a null value throws NullReferenceException at
                // Length.
                if (jobName.Length >= 100)
                {
                    string shortName = jobName.Substring(0, 20) + "...";
                    ToolTipName = shortName;
                }
                else
                {
                    ToolTipName = jobName;
                }
                this.OnPropertyChanged("Name");
            }
        }

        public string Autobackupname
        {
            get
            {
                return autobackupname;
            }
            set
            {
                autobackupname = value;
                // Here the limit is 20: a 20-character name becomes those 20 characters plus "..."
                // (23 characters), and a 19-character name is kept. Both this setter and Name
                // write ToolTipName, so whichever is set last decides the tooltip.
                if (autobackupname.Length >= 20)
                {
                    string shortName = autobackupname.Substring(0, 20) + "...";
                    ToolTipName = shortName;
                }
                else
                {
                    ToolTipName = autobackupname;
                }
                this.OnPropertyChanged("Autobackupname");
            }
        }

        public string ToolTipName
        {
            get
            {
                return toolTipName;
            }
            set
            {
                toolTipName = value;
                this.OnPropertyChanged("ToolTipName");
            }
        }

        public UserControlJobViewViewModel ParentDatacontext
        {
            get
            {
                return parentDatacontext;
            }
            set
            {
                // Like JobEnableState, raises no change notification.
                parentDatacontext = value;
            }
        }

        #endregion

        #region Constructor

        public JobOverviewData()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies through the property setters, so each copy raises its notification and recomputes
        /// LastExecutedTimeString, ToolTipName from Name, and the panel visibility for a started
        /// job. JobProgress, JobPercent, IsScheduledTask and Autobackupname are not copied and keep
        /// this instance's values; a null argument throws NullReferenceException.
        /// </summary>
        public void Clone(JobOverviewData jobViewData)
        {
            this.BackupType = jobViewData.BackupType;
            this.JobExecutionStatus = jobViewData.JobExecutionStatus;
            this.JobType = jobViewData.JobType;
            this.LastExecuted = jobViewData.LastExecuted;
            this.Name = jobViewData.Name;
            this.NextRun = jobViewData.NextRun;
            this.JobEnableState = jobViewData.JobEnableState;
            this.BackupSize = jobViewData.BackupSize;
            this.ParentDatacontext = jobViewData.ParentDatacontext;
            this.IsUseShadowCopy = jobViewData.IsUseShadowCopy;
            this.JobFilePath = jobViewData.JobFilePath;
        }
        #endregion
    }
}
