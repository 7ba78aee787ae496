/*
 * Exposes the watcher to service clients, with one FSWatcherService per client session. On
 * creation it takes the session's callback channel and subscribes to FSWatcher's four static
 * events. Every reported add, remove, change or rename is forwarded to that client as a callback
 * carrying the path. The subscriptions are removed when the channel closes or the object is
 * finalized, and folder queries and record removal go straight to FSChangeRecord.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;

namespace NBFileWatcher
{
    /// <summary>
    /// PerSession gives one instance, and so one set of event subscriptions, per client session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class FSWatcherService : IFSWatcherService
    {
        /// <summary>
        /// Set once in the constructor and used from the watcher's callback threads.
        /// </summary>
        private IFSWatcherServiceCallback FSWatcherServiceCallback = null;

        /// <summary>
        /// Detaches the static handlers here too. Removing a delegate that is no longer attached
        /// does nothing, so a second call after Closed is harmless.
        /// </summary>
        ~FSWatcherService()
        {
            StopCallback();
        }

        public FSWatcherService()
        {
            // Requires a current operation context, so an instance can only be built while a
            // client call is being handled.
            FSWatcherServiceCallback = OperationContext.Current.GetCallbackChannel<NBFileWatcher.IFSWatcherServiceCallback>();

            // The static events keep this instance reachable until StopCallback removes the
            // handlers.
            FSWatcher.FileAddedAction += new FileSystemEventHandler(FileAddedAction);
            FSWatcher.FileRemovedAction += new FileSystemEventHandler(FileRemovedAction);
            FSWatcher.FileModifiedAction += new FileSystemEventHandler(FileModifiedAction);
            FSWatcher.FileRenamedAction += new RenamedEventHandler(FileRenamedAction);

            ((ICommunicationObject)FSWatcherServiceCallback).Closing += new EventHandler(EventService_Closing);
            ((ICommunicationObject)FSWatcherServiceCallback).Closed += new EventHandler(EventService_Closed);
        }

        #region IFSWatcherService Members

        public bool IsModified(string folderPath, DateTime timeStamp)
        {
            // Delegates to FSChangeRecord, which decides how folderPath and timeStamp are matched.
            return NBFSChangeRecord.FSChangeRecord.Instance.IsAnyFileChanged(folderPath, timeStamp);
        }

        public void RemoveRecords(string folderPath, DateTime timeStamp)
        {
            NBFSChangeRecord.FSChangeRecord.Instance.RemoveEntries(folderPath, timeStamp);
        }

        public void StartWatchPaths(List<string> pathList)
        {
        }

        public void StopWatchPaths(List<string> pathList)
        {
        }
        
        public void ExcludePaths(List<string> pathList)
        {
        }
        #endregion

        #region FSWatcher Events

        private void FileAddedAction(object sender, FileSystemEventArgs e)
        {
            try
            {
                // A failed callback, such as one to a client that has gone away, is traced and
                // dropped, and the watcher carries on.
                FSWatcherServiceCallback.FileAdded(e.FullPath);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        private void FileRemovedAction(object sender, FileSystemEventArgs e)
        {
            try
            {
                FSWatcherServiceCallback.FileRemoved(e.FullPath);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        private void FileModifiedAction(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Also passes the change type as an integer.
                FSWatcherServiceCallback.FileModified(e.FullPath, (int)e.ChangeType);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        private void FileRenamedAction(object sender, RenamedEventArgs e)
        {
            try
            {
                // Sends both the old and the new path.
                FSWatcherServiceCallback.FileRenamed(e.OldFullPath, e.FullPath);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        #endregion

        #region Event Service

        private void EventService_Closing(object sender, EventArgs e)
        {
        }
        private void EventService_Closed(object sender, EventArgs e)
        {
            StopCallback();
        }

        private void StopCallback()
        {
            try
            {
                // New delegates with the same target and method equal the ones added in the
                // constructor, so these lines remove them.
                FSWatcher.FileAddedAction -= new FileSystemEventHandler(FileAddedAction);
                FSWatcher.FileRemovedAction -= new FileSystemEventHandler(FileRemovedAction);
                FSWatcher.FileModifiedAction -= new FileSystemEventHandler(FileModifiedAction);
                FSWatcher.FileRenamedAction -= new RenamedEventHandler(FileRenamedAction);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        #endregion
    }
}
