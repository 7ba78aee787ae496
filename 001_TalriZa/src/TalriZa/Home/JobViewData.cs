/*
 * Holds one job's display state for data binding. Each property setter stores its value and raises
 * PropertyChanged with the property's name, so bound views refresh. Setting LastExecuted or
 * NextRun also rewrites the matching date string, and setting Name or Autobackupname rewrites
 * ToolTipName, each through its own setter. One assignment can therefore raise two notifications.
 * Clone copies part of another instance through these same setters, so the derived strings follow
 * the copied values.
 */
using System;



using System.ComponentModel;
using NBEngineLib;
using NBBridgeLib;
using TalriZa.Common;

namespace TalriZa.Home
{
    #region class JobViewData
    public class JobViewData : INotifyPropertyChanged
    {
        #region Member Variable
        private NBBackupType backupType = NBBackupType.BACKUPTYPE_NULL;

        private JobType jobType = JobType.JOB_TYPE_NULL;

        private int jobProgress;

        private string jobPercent = "0%";

        private bool isScheduledTask;

        private JobStatus jobExecutionStatus;

        /// <summary>
        /// Both dates start at DateTime.MaxValue, but their string forms stay empty until the
        /// DateTime setter runs at least once.
        /// </summary>
        private DateTime lastExecuted = DateTime.MaxValue;

        private DateTime nextRun = DateTime.MaxValue;

        private string lastExecutedTimeString = string.Empty;

        private string nextRunTimeString = string.Empty;

        private string jobName = string.Empty;

        private string autobackupname = string.Empty;

        /// <summary>
        /// Shared by Name and Autobackupname: whichever of the two was assigned last decides this
        /// text.
        /// </summary>
        private string toolTipName = string.Empty;




 
        #endregion

        #region Properties

        public NBBackupType BackupType
        {
            get
            {
                return backupType;
            }

            set
            {
                backupType = value;
                NotifyPropertyChanged("BackupType");
            }
        }

        public JobType JobType
        {
            get
            {
                return jobType;
            }

            set
            {
                jobType = value;
                NotifyPropertyChanged("JobType");
            }
        }

        /// <summary>
        /// JobProgress and JobPercent are independent. Setting the number does not rewrite the
        /// percent text, so each must be set on its own.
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
                NotifyPropertyChanged("JobProgress");
            }
        }

        public string JobPercent
        {
            get
            {
                return jobPercent;
            }

            set
            {
                jobPercent = value;
                NotifyPropertyChanged("JobPercent");
            }
        }

        public bool IsScheduledTask
        {
            get
            {
                return isScheduledTask;
            }

            set
            {
                isScheduledTask = value;
                NotifyPropertyChanged("IsScheduledTask");
            }
        }

        public JobStatus JobExecutionStatus
        {
            get
            {
                return jobExecutionStatus;
            }

            set
            {
                jobExecutionStatus = value;
                NotifyPropertyChanged("JobExecutionStatus");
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
                // Joins day, month and year with dots and no zero padding, so a single-digit day
                // or month stays one digit. The string setter raises its notification before
                // LastExecuted's own.
                LastExecutedTimeString = lastExecuted.Day.ToString() + "." + lastExecuted.Month.ToString() + "." + lastExecuted.Year.ToString();
                NotifyPropertyChanged("LastExecuted");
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
                // Same format as LastExecutedTimeString, recomputed on every assignment of
                // NextRun.
                NextRunTimeString = nextRun.Day.ToString() + "." + nextRun.Month.ToString() + "." + nextRun.Year.ToString();
                NotifyPropertyChanged("NextRun");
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
                NotifyPropertyChanged("LastExecutedTimeString");
            }
        }

        public string NextRunTimeString
        {
            get
            {
                return nextRunTimeString;
            }

            set
            {
                nextRunTimeString = value;
                NotifyPropertyChanged("NextRunTimeString");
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
                // Names of 20 characters or more are cut to their first 20 and get "..." appended.
                // A name of exactly 20 characters becomes those 20 plus "...", and a 25-character
                // name loses its last 5.
                if (jobName.Length >= 20)
                {
                   String name = jobName.Substring(0, 20) + "...";
                   ToolTipName = name;
                }
                else
                {
                    ToolTipName = jobName;
                }
                NotifyPropertyChanged("Name");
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
                // Same 20-character cut as Name. Because both write ToolTipName, this overrides
                // whatever Name put there.
                if (autobackupname.Length >= 20)
                {
                   String name = autobackupname.Substring(0, 20) + "...";
                   ToolTipName = name;
                }
                else
                {
                    ToolTipName = autobackupname;
                }
                NotifyPropertyChanged("Autobackupname");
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
                NotifyPropertyChanged("ToolTipName");
            }
        }

        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Copies BackupType, JobExecutionStatus, JobType, LastExecuted, Name and NextRun through
        /// the setters, so each raises PropertyChanged and the date strings and ToolTipName are
        /// recomputed. JobProgress, JobPercent, IsScheduledTask and Autobackupname keep this
        /// instance's own values.
        /// </summary>
        public void Clone(JobViewData jobViewData)
        {   
            this.BackupType = jobViewData.BackupType;
            this.JobExecutionStatus = jobViewData.JobExecutionStatus;
            this.JobType = jobViewData.JobType;
            this.LastExecuted = jobViewData.LastExecuted;
            this.Name = jobViewData.Name;
            this.NextRun = jobViewData.NextRun;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. The string passed must equal the property
        /// name, or bindings will not refresh.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
    #endregion
}
