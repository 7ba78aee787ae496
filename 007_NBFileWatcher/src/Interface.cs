/*
 * Defines a duplex WCF contract: clients ask the service to start, stop or exclude watched paths
 * and to query or clear per-folder records by timestamp, while the service pushes file events back
 * through the callback interface.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;


namespace NBFileWatcher
{
    /// <summary>
    /// CallbackContract makes the contract duplex, so it needs a binding that supports callbacks.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IFSWatcherServiceCallback))]
    public interface IFSWatcherService
    {
        [OperationContract]
        Boolean IsModified(String folderPath, DateTime timeStamp);
        [OperationContract]
        void RemoveRecords(String folderPath, DateTime timeStamp);
        [OperationContract]
        void StartWatchPaths(List<String> pathList);
        [OperationContract]
        void StopWatchPaths(List<String> pathList);
        [OperationContract]
        void ExcludePaths(List<String> pathList);
    }

    public interface IFSWatcherServiceCallback
    {
        /// <summary>
        /// One-way calls let the service raise events without waiting for the client; such
        /// operations must return void.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void FileAdded(String filePath);
        [OperationContract(IsOneWay = true)]
        void FileRenamed(String srcFileName, String targetFileName);
        [OperationContract(IsOneWay = true)]
        void FileRemoved(String filePath);
        [OperationContract(IsOneWay = true)]
        void FileModified(String filePath, int nChangeType);      
    }
}
