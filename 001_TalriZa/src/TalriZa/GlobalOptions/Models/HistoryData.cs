/*
 * View model for the history options that totals the sizes of the temporary and log folders and
 * tracks which of them the user chose to clean. CalculateFileSize walks each folder list through
 * Extension.GetContains and adds the third item of each result into TempFilesSize or LogFilesSize.
 * The setters of those two totals also refresh the formatted Displayed properties, and the two
 * check boxes drive IsCleanFuncEnabled.
 */
using System.Collections.Generic;
using System.IO;
using TalriZa.Infrastructure;
using Utilities;
using Utilities.Common;
using Utilities.Extensions;
using static TalriZa.Common.Extensions.FileSizeExtension;

namespace TalriZa.GlobalOptions.Models
{
    public class HistoryData : ViewModelBase
    {
        private IList<string> tempFolders = new List<string>() {
            CrashHandler.DumpDirectory
        };

        private IList<string> logFolders = new List<string>()
        {
            FolderDefine.LogFolder,
            CrashHandler.LogDirectory
        };

        /// <summary>
        /// Lowercased full path of Log.log, passed to GetContains for the log folders only; the
        /// temp folders pass null instead.
        /// </summary>
        public IList<string> ExcludedLogFiles = new List<string>()
        {
            Path.Combine(FolderDefine.LogFolder, "Log.log").ToLower()
        };

        private double tempFilesSize;
        public double TempFilesSize
        {
            get
            {
                return tempFilesSize;
            }
            set
            {
                tempFilesSize = value;
                RaisePropertyChanged("TempFilesSize");
                // The formatted text is derived from TempFilesSize, so its change notice is raised
                // here as well.
                RaisePropertyChanged("DisplayedTempFilesSize");
            }
        }
        public string DisplayedTempFilesSize
        {
            get
            {
                return this.TempFilesSize.ToFileSize();
            }
        }


        private double logFilesSize;
        public double LogFilesSize
        {
            get
            {
                return logFilesSize;
            }
            set
            {
                logFilesSize = value;
                RaisePropertyChanged("LogFilesSize");
                RaisePropertyChanged("DisplayedLogFilesSize");
            }
        }
        public string DisplayedLogFilesSize
        {
            get
            {
                return this.LogFilesSize.ToFileSize();
            }
        }

        private bool cleanTempChecked;
        public bool CleanTempChecked
        {
            get
            {
                return this.cleanTempChecked;
            }
            set
            {
                this.cleanTempChecked = value;
                RaisePropertyChanged("CleanTempChecked");
                RaisePropertyChanged("IsCleanFuncEnabled");
            }
        }

        private bool cleanLogChecked;
        public bool CleanLogChecked
        {
            get
            {
                return this.cleanLogChecked;
            }
            set
            {
                this.cleanLogChecked = value;
                RaisePropertyChanged("CleanLogChecked");
                RaisePropertyChanged("IsCleanFuncEnabled");
            }
        }

        /// <summary>
        /// True when either clean option is checked; both setters raise its change notice so the
        /// bound control updates.
        /// </summary>
        public bool IsCleanFuncEnabled
        {
            get { return this.CleanTempChecked || this.CleanLogChecked; }
        }

        public HistoryData()
        {
        }

        public void CalculateFileSize()
        {
            // Reset first so that repeated calls do not add onto earlier totals; each += goes
            // through the setter, so change notices fire once per folder.
            TempFilesSize = LogFilesSize = 0;

            foreach (string str in this.tempFolders)
            {
                // Example: two temp folders whose results carry 1024 and 2048 as Item3 leave
                // TempFilesSize at 3072.
                var result = Extension.GetContains(new DirectoryInfo(str), null);
                TempFilesSize += result.Item3;
            }

            foreach (var str in this.logFolders)
            {
                var result = Extension.GetContains(new DirectoryInfo(str), this.ExcludedLogFiles);
                LogFilesSize += result.Item3;
            }
        }
    }
}
