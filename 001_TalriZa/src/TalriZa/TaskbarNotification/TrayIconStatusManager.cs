using System.Collections.Generic;
using BIUCore;
using BIUCore.Models;

namespace TalriZa.TaskbarNotification
{
    /// <summary>
    /// Keeps the tray icon's tooltip on the running jobs: the tooltip the icon had at Init while no
    /// job runs, followed by the names of the running jobs while some do.
    /// </summary>
    public class TrayIconStatusManager
    {
        private readonly List<Job> runningJobs = new List<Job>();

        private TaskbarIcon taskbarIcon;

        private string idleToolTipText;

        public void Init(TaskbarIcon icon)
        {
            taskbarIcon = icon;
            idleToolTipText = icon != null ? icon.ToolTipText : null;
            UpdateToolTip();
        }

        /// <summary>
        /// A started job is added to the running ones and an ended job taken out, matched by its
        /// id. A null job changes nothing but refreshes the tooltip.
        /// </summary>
        public void JobStatusChanged(Job job)
        {
            if (job != null)
            {
                runningJobs.RemoveAll(running => running.JobID == job.JobID);
                if (job.JobStatus.RunningState == JobState.Started)
                {
                    runningJobs.Add(job);
                }
            }

            UpdateToolTip();
        }

        private void UpdateToolTip()
        {
            if (taskbarIcon == null)
            {
                return;
            }

            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(idleToolTipText))
            {
                lines.Add(idleToolTipText);
            }

            foreach (Job running in runningJobs)
            {
                lines.Add(running.JobName);
            }

            taskbarIcon.ToolTipText = string.Join("\n", lines);
        }
    }
}
