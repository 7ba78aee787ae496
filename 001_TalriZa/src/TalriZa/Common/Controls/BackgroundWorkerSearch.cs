using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using TalriZa.Common.Helpers;
using TalriZa.FilesExplorer;
using NBEngineLib;
using System.Runtime.InteropServices;

// ReSharper disable CheckNamespace
namespace TalriZa.Common.Controls
{
    /// <summary>
    /// Class to wrap common Backgroundworker functions to simplify use.
    /// </summary>
    class BackgroundWorkerSearch : BackgroundWorkerWrapper
    {
        /// <summary>
        /// Stores reference to parent object.
        /// </summary>
        private UserControlFileSearchResultViewModel _parent;

        /// <summary>
        /// Holds search string.
        /// </summary>
        private string _searchWord;

        /// <summary>
        /// Searched in folder or in files.
        /// </summary>
        private bool _getFolders;

        /// <summary>
        /// Returns true if currently search is in progress.
        /// </summary>
        // ReSharper disable once ConvertToAutoPropertyWhenPossible
        public bool IsSearching { get { return IsBusy; } }

        /// <summary>
        /// Extract items and start backgound thread to search matches.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="jobData"></param>
        /// <param name="searchWord"></param>
        public void DoSearch(UserControlFileSearchResultViewModel parent, IJobData jobData, string searchWord)
        {
            // The fields are set before the worker starts, because Run reads _searchWord on the
            // background thread.
            _parent = parent;
            _searchWord = searchWord;

            IFileBackupItem fileBackupItem = jobData.GetCollection(
                    NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILEBACKUPITEM);
            // No file collection means no search is started and the parent gets no progress calls.
            if (fileBackupItem != null)
                StartWork(fileBackupItem);
        }

        /// <summary>
        /// Execute background thread.
        /// </summary>
        /// <param name="sender">Backgroundworker instance.</param>
        /// <param name="e">Contains Parent file backup item in Argument field.</param>
        protected override void Run(object sender, DoWorkEventArgs e)
        {
            var parentFor = (IFileBackupItem) e.Argument;
            var dataSourceForBackupS = new List<DataSourceBase>();
            SearchItem(parentFor, _searchWord, dataSourceForBackupS);
        }

        //Passes the items found so far to the UI and clears the list
        private void AddToUI(IList<DataSourceBase> list)
        {
            // Copies the batch into a new array before the list is cleared, so the UI thread never
            // sees the list while it is being cleared or refilled.
            var temp = new DataSourceBase[list.Count];
            list.CopyTo(temp, 0);
            SwitchToUI(temp);
            list.Clear();
        }

        /// <summary>
        /// Added found items in file explorer.
        /// </summary>
        /// <param name="argument"></param>
        protected override void UIWork(object argument)
        {
            // Runs on the UI thread and passes one batch of matches to the parent.
            _parent.OnSearchProgress((DataSourceBase[])argument);
        }

        
        /// <summary>
        /// Search for an item in a file backup item
        /// </summary>
        /// <param name="fileBackupItem"></param>
        /// <param name="searchString"></param>
        /// <param name="list"></param>
        private void SearchItem(IFileBackupItem fileBackupItem, string searchString, IList<DataSourceBase> list)
        {
            try
            {
                // Walks siblings in a loop and recurses into children, so the stack depth follows
                // the folder depth.
                while (fileBackupItem != null)
                {
                    if (_bw.CancellationPending)
                        break;
                    var dataSourceForBackup = new DataSourceBackup(fileBackupItem);
                    var dataSourceForBackupData = new DataSourceBackupData(dataSourceForBackup);
                    // The match is case-insensitive through ToLower and picks either folders or
                    // files, never both, depending on _getFolders.
                    if (_getFolders && dataSourceForBackupData.IsFolder && dataSourceForBackupData.DisplayName.ToLower().Contains(searchString.ToLower()))
                        list.Add(dataSourceForBackupData);
                    else if (!_getFolders && !dataSourceForBackupData.IsFolder && dataSourceForBackupData.DisplayName.ToLower().Contains(searchString.ToLower()))
                        list.Add(dataSourceForBackupData);
                    FileBackupItem child = null;
                    child = fileBackupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_CHILD) as FileBackupItem;
                    if (child != null)
                    {
                        // On cancel both COM objects are released before the loop ends.
                        if (_bw.CancellationPending)
                        {
                            UtilityFunctions.DisposeCOMObject(fileBackupItem);
                            fileBackupItem = null;
                            UtilityFunctions.DisposeCOMObject(child);
                            child = null;
                            break;
                        }
                        // The short sleep after each batch gives the UI thread time to draw it.
                        AddToUI(list);
                        Thread.Sleep(5);
                        SearchItem(child, searchString, list);
                    }
                    if (_bw.CancellationPending)
                    {
                        UtilityFunctions.DisposeCOMObject(fileBackupItem);
                        fileBackupItem = null;
                        break;
                    }
                    // The next sibling is fetched before the current item is released, because the
                    // release would drop the handle needed for the walk.
                    var fileBackupItem1 = fileBackupItem;
                    fileBackupItem = fileBackupItem.GetCollection(NB_FILEBACKUPITEM_COLLECTION_TYPE.NB_FILEBACKUPITEM_COLLECTION_NEXT) as IFileBackupItem;
                    UtilityFunctions.DisposeCOMObject(fileBackupItem1);
                    if (_bw.CancellationPending)
                    {
                        UtilityFunctions.DisposeCOMObject(fileBackupItem);
                        fileBackupItem = null;
                        break;
                    }
                    AddToUI(list);
                    Thread.Sleep(5);
                    
                }
            }catch(COMException){}
        }
    }
}
