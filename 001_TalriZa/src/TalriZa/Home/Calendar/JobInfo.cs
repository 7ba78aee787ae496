using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Markup;

namespace TalriZa.Home.Calendar                    
{
    /// <summary>
    /// Plain name and date pair used by GetJobsList to match jobs to a calendar day.
    /// </summary>
    public class JobInfo
    {
        private string name = string.Empty;
        /// <summary>
        /// Only the date part is compared when matching, so the time of day is ignored.
        /// </summary>
        private DateTime date;

        public string Name 
        { 
            get { return this.name; }
            set { this.name = value; } 
        }

        public DateTime Date
        {
            get { return this.date; }
            set { this.date = value; }
        }
    }
}
