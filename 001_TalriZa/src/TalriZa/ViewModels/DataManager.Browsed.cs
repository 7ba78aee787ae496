namespace TalriZa.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using TalriZa.Common;
    using UIJD = TalriZa.Home.UIJobData;

    /// <summary>
    /// The backups the user opened from their files (browsed to, not found in the history lists).
    /// They are kept apart from the history lists, and the list owns their engine data.
    /// </summary>
    internal partial class DataManager
    {
        private readonly ObservableCollection<UIJD> browsedBackUpList = new ObservableCollection<UIJD>();

        public ObservableCollection<UIJD> BrowsedBackUpList
        {
            get { return browsedBackUpList; }
        }

        public void AddBackupDataWhichBrowsed(UIJD backupData)
        {
            browsedBackUpList.Add(backupData);
        }

        /// <summary>
        /// Removes the browsed backups read from that file (the path compared ignoring case) and
        /// releases their engine data.
        /// </summary>
        public void RemoveBackupDataWhichBrowsed(string filePathName)
        {
            for (int i = browsedBackUpList.Count - 1; i >= 0; i--)
            {
                UIJD backupData = browsedBackUpList[i];
                if (string.Equals(backupData.JobFilePath, filePathName, StringComparison.OrdinalIgnoreCase))
                {
                    browsedBackUpList.RemoveAt(i);
                    UtilityFunctions.DisposeCOMObject(backupData.Data);
                    backupData.Data = null;
                }
            }
        }
    }
}
