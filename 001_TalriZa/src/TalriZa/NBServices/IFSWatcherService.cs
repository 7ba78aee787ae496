namespace TalriZa.NBServices {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NBServices.IFSWatcherService", CallbackContract=typeof(IFSWatcherServiceCallback))]
    public interface IFSWatcherService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/IsModified", ReplyAction="http://tempuri.org/IFSWatcherService/IsModifiedResponse")]
        bool IsModified(string folderPath, System.DateTime timeStamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/RemoveRecords", ReplyAction="http://tempuri.org/IFSWatcherService/RemoveRecordsResponse")]
        void RemoveRecords(string folderPath, System.DateTime timeStamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/StartWatchPaths", ReplyAction="http://tempuri.org/IFSWatcherService/StartWatchPathsResponse")]
        void StartWatchPaths(string[] pathList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/StopWatchPaths", ReplyAction="http://tempuri.org/IFSWatcherService/StopWatchPathsResponse")]
        void StopWatchPaths(string[] pathList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFSWatcherService/ExcludePaths", ReplyAction="http://tempuri.org/IFSWatcherService/ExcludePathsResponse")]
        void ExcludePaths(string[] pathList);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IFSWatcherServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileAdded")]
        void FileAdded(string filePath);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileRenamed")]
        void FileRenamed(string srcFileName, string targetFileName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileRemoved")]
        void FileRemoved(string filePath);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IFSWatcherService/FileModified")]
        void FileModified(string filePath, int nChangeType);
    }
}
