/*
 * Serves the file-transfer web API for a per-device file store. Each public method handles one
 * request against folders under FileServiceInfo.BasePath, one folder per device name. Apart from
 * the service-info and target-info calls, every handler first calls IsServiceAvailable, then
 * parses and validates request parameters, runs the file operation, and returns a result object or
 * null. On failure it usually writes an error status onto OutgoingResponse through
 * WriteWebReponseStatus. Chunked uploads are handed to ChunkUploader, whose file-based state lets
 * separate per-call instances continue the same upload.
 */
namespace NBWcfRestLib.Files
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using LitJson;
    using NBNetworkLib;
    using NBWcfRestLib.WifiControl;

    /// <summary>
    /// PerCall gives each request its own instance, so FileServiceInfo and the request and response
    /// properties are not shared between requests.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    internal class FileTransfer : IFileTransfer, INBWebServiceProvider, IDisposable
    {
        private ServiceInfo FileServiceInfo = new ServiceInfo();
        /// <summary>
        /// Reads the current request's query string, so IncomingRequest must be set before any
        /// handler that builds parameter objects runs.
        /// </summary>
        private NameValueCollection QueryParameters
        {
            get
            {
                return IncomingRequest.QueryParameters;
            }
        }

        #region Implement INBWebServiceProvider
        /// <summary>
        /// Gets or sets the incoming request
        /// </summary>
        public IListenerRequest IncomingRequest { get; set; }

        /// <summary>
        /// Gets or sets the outgoing response
        /// </summary>
        public IListenerResponse OutgoingResponse { get; set; }
        #endregion

        #region Implement "IFileTransfer" interface
        /// <summary>
        /// Retrieve service information.
        /// </summary>
        /// <returns>Return service info if succeed</returns>
        public ServiceInfo GetServiceInfoApi()
        {
            // These info calls skip IsServiceAvailable, so they touch the device operation time
            // themselves. Refresh updates the service info before it is returned.
            WifiStatus.Instance.UpdateDeviceOperationTime();
            FileServiceInfo.Refresh();
            return FileServiceInfo;
        }

        /// <summary>
        /// Retrieve target information.
        /// </summary>
        /// <returns>Return target info</returns>
        public TargetInfo GetTargetInfoApi()
        {
            WifiStatus.Instance.UpdateDeviceOperationTime();
            return new TargetInfo();
        }

        /// <summary>
        /// Retrieve service information.
        /// </summary>
        /// <returns>Return service info if succeed</returns>
        public ServiceInfo GetServiceInfoApiWithPost(Stream stream)
        {
            WifiStatus.Instance.UpdateDeviceOperationTime();
            FileServiceInfo.Refresh();
            return FileServiceInfo;
        }

        /// <summary>
        /// Retrieve target information.
        /// </summary>
        /// <returns>Return target info</returns>
        public TargetInfo GetTargetInfoApiWithPost(Stream stream)
        {
            WifiStatus.Instance.UpdateDeviceOperationTime();
            return new TargetInfo();
        }

        /// <summary>
        /// Parses the JSON body into a WifiDeviceInformation and forwards the reported state to the
        /// matching WifiStatus call. An unknown state writes InvalidParams but still returns the
        /// parsed info. Any exception returns null without writing a status.
        /// </summary>
        public WifiDeviceInformation SetConnectionState(Stream stream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                JsonData jsonInput = FileOpParams.ParseParameters(null, stream);
                WifiDeviceInformation info = new WifiDeviceInformation(jsonInput);
                ErrorCode resutl = ErrorCode.OK;
                WifiStatus status = WifiStatus.Instance;
                switch (info.DeviceState)
                {
                    case WifiDeviceState.StateIsConnnected:
                        status.OnDeviceConnected(info.Id, info.ModelName);
                        break;
                    case WifiDeviceState.StateIsDisconnected:
                        status.OnDeviceDisconnected(info.Id, info.ModelName);
                        break;
                    case WifiDeviceState.StateIsBackingUp:
                        status.OnBackupStarted(info.Id, info.ModelName);
                        break;
                    case WifiDeviceState.StateIsRestoring:
                        status.OnRestoreStarted(info.Id, info.ModelName);
                        break;
                    case WifiDeviceState.StateIsRemoving:
                        status.OnRemoveBackupStarted(info.Id, info.ModelName);
                        break;
                    default:
                        resutl = ErrorCode.InvalidParams;
                        break;
                }

                WriteWebReponseStatus(resutl);
                return info;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieve the device nodes.
        /// </summary>
        /// <returns>Return device list if succeed</returns>
        public DeviceInfo[] GetDevicesApi()
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                // Lists the immediate subfolders of the base path as devices, leaving out the temp
                // folder name. With no subfolders at all the result is null rather than an empty
                // array.
                DirectoryInfo baseDir = new DirectoryInfo(FileServiceInfo.BasePath);
                DirectoryInfo[] deviceDirs = baseDir.GetDirectories();

                DeviceInfo[] result = null;
                if (null != deviceDirs && deviceDirs.Length > 0)
                {
                    result = deviceDirs.Select(item => new DeviceInfo { Name = item.Name })
                        .Where(item => item.Name != FileServiceInfo.TempFolderName).ToArray();
                }

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Create a device node.
        /// </summary>
        /// <param name="stream">Request body stream</param>
        /// <returns>Device information</returns>
        public DeviceInfo CreateDeviceApi(Stream stream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            // Parameters are validated before any disk check, so a malformed request gets its own
            // error code. A path that already exists then gives AlreadyExists.
            DeviceOpParams deviceParams = new DeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
            var code = deviceParams.CheckValid();
            if (code != ErrorCode.OK)
            {
                WriteWebReponseStatus(code);
                return null;
            }

            string deivcePath = deviceParams.DevicePath.LocalPath;
            if (UtilityFunctions.PathExists(deivcePath))
            {
                WriteWebReponseStatus(ErrorCode.AlreadyExists);
                return null;
            }

            try
            {
                UtilityFunctions.CreateDirectory(deivcePath);
                return new DeviceInfo { Name = deviceParams.DeviceName };
            }
            catch (IOException)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
        }

        /// <summary>
        /// Delete a device node.
        /// </summary>
        /// <param name="stream">Request body stream</param>
        /// <returns>Null if failed.</returns>
        public DeviceInfo DeleteDeviceApi(Stream stream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            DeviceOpParams deviceParams = new DeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
            var code = deviceParams.CheckValid();
            if (code != ErrorCode.OK)
            {
                WriteWebReponseStatus(code);
                return null;
            }

            string deivcePath = deviceParams.DevicePath.LocalPath;
            try
            {
                // Deletes the device folder with all its contents. A folder that is already
                // missing is not an error, and the device name is still returned.
                if (UtilityFunctions.PathExists(deivcePath))
                {
                    Directory.Delete(deivcePath, true);
                }

                return new DeviceInfo { Name = deviceParams.DeviceName };
            }
            catch (IOException)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
        }

        public Stream DownloadApi(string deviceName, string path)
        {
            if (!IsServiceAvailable()) 
            {
                return null;
            }

            try
            {
                // An empty device name or path is rejected as BadRequest before any path is built.
                if (string.IsNullOrEmpty(deviceName) || string.IsNullOrEmpty(path))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }

                // IsWithinDeviceFolder rejects a path that climbs out of the device folder, such
                // as "..\other\a.txt". It also rejects an absolute path, which Path.Combine would
                // let replace the earlier parts.
                string requestFullPath = Path.Combine(new string[] { FileServiceInfo.BasePath, deviceName, path });
                if (!IsWithinDeviceFolder(deviceName, requestFullPath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }

                if (!File.Exists(requestFullPath))
                {
                    string url = IncomingRequest.Url.AbsoluteUri;
                    string message = string.Format("Request {0} not found!", url);
                    WriteWebReponseStatus(ErrorCode.NotFound, message);
                    return null;
                }

                // Returned open so it can become the response body; FileShare.Read lets other
                // readers open the same file meanwhile.
                FileStream fileStream = new FileStream(requestFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);

                OutgoingResponse.ContentType = ".*";
                return fileStream;
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return null;
        }

        public Stream DownloadApi(Stream stream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                // Same flow as the other overload, except that the device name and relative path
                // come from OnePathOpParams, built from the query string and the body.
                OnePathOpParams onePathParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
                string deviceName = onePathParams.DeviceName;
                string relativeFilePath = onePathParams.WorkingPath;

                if (string.IsNullOrEmpty(deviceName) || string.IsNullOrEmpty(relativeFilePath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }

                string requestFullPath = Path.Combine(new string[] { FileServiceInfo.BasePath, deviceName, relativeFilePath });
                if (!IsWithinDeviceFolder(deviceName, requestFullPath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }

                if (!File.Exists(requestFullPath))
                {
                    string url = IncomingRequest.Url.AbsoluteUri;
                    string message = string.Format("Request {0} not found!", url);
                    WriteWebReponseStatus(ErrorCode.NotFound, message);
                    return null;
                }

                FileStream fileStream = new FileStream(requestFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);

                OutgoingResponse.ContentType = ".*";
                return fileStream;
            }
            catch (Exception)
            { 
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return null;
        }

        /// <summary>
        /// Write file to file system
        /// </summary>
        /// <param name="stream">File object stream</param>
        /// <param name="deviceName">Name of device</param>
        /// <param name="path">Path of device, excluding device name</param>
        public void UploadApi(Stream stream, string deviceName, string path)
        {
            if (!IsServiceAvailable()) 
            {
                return;
            }

            try
            {
                // Device and path are read from the query string; the body is passed as null
                // because here it carries the file content rather than parameters.
                OnePathOpParams onePathParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, null);

                var checkCode = onePathParams.CheckValid();
                if (checkCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(checkCode);
                    return;
                }

                // Free space is checked before anything is written, so a full target writes
                // TargetNoEnoughFreeSpace and creates no file.
                if (!IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return;
                }

                // The parent directory is created first, and FileMode.Create replaces any existing
                // file at the path.
                string fullPath = Path.Combine(onePathParams.DevicePath.LocalPath, onePathParams.WorkingPath);
                FileStream file = null;
                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(fullPath));
                using (file = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    stream.CopyTo(file);
                    file.Close();
                }
            }
            catch (Exception)
            {
                // Any failure writes Unknown. The method returns nothing in either case, so
                // success shows only as the absence of an error status.
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return;
        }

        /// <summary>
        /// Create a file.
        /// </summary>
        /// <param name="stream">Request body stream</param>
        /// <returns>Metadata of the created file</returns>
        public MetadataInfo CreateFileApi(Stream stream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                OnePathOpParams onePathParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, stream);

                var checkCode = onePathParams.CheckValid();
                if (checkCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(checkCode);
                    return null;
                }

                if (!IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return null;
                }

                string fullPath = Path.Combine(onePathParams.DevicePath.LocalPath, onePathParams.WorkingPath);
                FileStream file = null;
                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(fullPath));
                // File.Create makes an empty file, truncating one that already exists, and the new
                // file's metadata is returned. Exceptions return null without writing a status.
                using (file = File.Create(fullPath))
                {
                    file.Close();
                    return GetMetadata(onePathParams.DeviceName, onePathParams.WorkingPath, false);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Request to upload multiple chunk files
        /// </summary>
        /// <param name="stream">File object stream</param>
        /// <param name="uploadId">Upload id to handle multiple request to same file upload</param>
        /// <param name="offset">Start offset on destination file</param>
        /// <returns>Null if failed, otherwise the upload offset status.</returns>
        public ChunkUploadInfo ChunkedUploadApi(Stream stream, string uploadId, long offset)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                ChunkUploader uploader = new ChunkUploader(FileServiceInfo);
                // Init checks the ID, offset and expiry first, then free space is checked, and
                // only then is the chunk written. The returned info carries the UploadID and the
                // new offset, which the client sends with the next chunk.
                ErrorCode initCode = uploader.Init(uploadId, offset);
                if (initCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(initCode);
                    return null;
                }

                if (!IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return null;
                }

                return uploader.UploadChunk(stream);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
        }

        /// <summary>
        /// Request to commit a chunked upload.
        /// </summary>
        /// <param name="requestStream">Request stream</param>
        /// <returns>Metadata information of the uploaded file</returns>
        public MetadataInfo CommitChunkedUploadApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                // CheckValid runs before the uploader is created, so bad parameters never touch
                // upload state.
                CommitChunkUploadParams param = new CommitChunkUploadParams(FileServiceInfo.BasePath, QueryParameters, requestStream);

                var code = param.CheckValid();
                if( code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }

                ChunkUploader uploader = new ChunkUploader(FileServiceInfo);
                // Init loads the saved state for the upload ID and records the destination; Commit
                // then moves the assembled file there.
                ErrorCode initCode = uploader.Init(param);
                if (initCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(initCode);
                    return null;
                }

                return uploader.Commit();
            }
            catch (Exception)
            { 
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return null;
        }

        /// <summary>
        /// Retrieve metadata of file or folder.
        /// </summary>
        /// <param name="deviceName">Name of device</param>
        /// <param name="path">Path of device, excluding device name</param>
        /// <returns>Metadata of the file or folder</returns>
        public MetadataInfo GetMetadataApi(string deviceName, string path)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                // Listing is on only for a case-insensitive "true": list=TRUE lists the folder
                // contents, list=1 does not.
                string listParam = QueryParameters["list"];
                bool isList = !string.IsNullOrWhiteSpace(listParam) && 0 == string.Compare("true", listParam, true);

                return GetMetadata(deviceName, path, isList);
            }
            catch (Exception)
            { 
            }

            return null;
        }

        /// <summary>
        /// Retrieve metadata of file or folder.
        /// </summary>
        /// <param name="requestStream">Request stream</param>
        /// <returns>Metadata of the file or folder</returns>
        public MetadataInfo GetMetadataApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                // An exception while parsing the parameters reports BadRequest. A path that does
                // not exist returns null without a status, because GetMetadata returns null rather
                // than throwing.
                MetaDataOpParams param = new MetaDataOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);

                return GetMetadata(param.DeviceName, param.WorkingPath, param.IsList);
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.BadRequest);
                return null;
            }
        }

        /// <summary>
        /// Copy target file to new name of file.
        /// </summary>
        /// <param name="requestStream">Request stream</param>
        /// <returns>Metadata of the copy if succeeded, otherwise null.</returns>
        public MetadataInfo CopyFileApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                TwoPathOpParams param = new TwoPathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = param.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                
                // A missing source is checked before an existing target, so a request failing both
                // reports NotFound. On success the returned metadata describes the copy at ToPath.
                CopyFileOperator copyFileOp = new CopyFileOperator(param);
                if (!copyFileOp.IsSourceExist)
                { 
                    WriteWebReponseStatus(ErrorCode.NotFound);
                    return null;
                }
                else if (copyFileOp.IsTargetExist)
                {
                    WriteWebReponseStatus(ErrorCode.AlreadyExists);
                    return null;
                }

                if (copyFileOp.PerformOperation())
                {
                    return GetMetadata(param.DeviceName, param.ToPath, false);
                }

                WriteWebReponseStatus(ErrorCode.Unknown);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Move target file to new name of file.
        /// </summary>
        /// <param name="requestStream">Request stream</param>
        /// <returns>Metadata of the moved file if succeeded, otherwise null.</returns>
        public MetadataInfo MoveFileApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                TwoPathOpParams param = new TwoPathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = param.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }

                // Same checks and order as CopyFileApi; on success the metadata describes the file
                // at its new path.
                MoveFileOperator copyFileOp = new MoveFileOperator(param);
                if (!copyFileOp.IsSourceExist)
                {
                    WriteWebReponseStatus(ErrorCode.NotFound);
                    return null;
                }
                else if (copyFileOp.IsTargetExist)
                {
                    WriteWebReponseStatus(ErrorCode.AlreadyExists);
                    return null;
                }

                if (copyFileOp.PerformOperation())
                {
                    return GetMetadata(param.DeviceName, param.ToPath, false);
                }

                WriteWebReponseStatus(ErrorCode.Unknown);
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Delete target file or folder.
        /// </summary>
        /// <param name="requestStream">Request stream</param>
        /// <returns>Return MetadataInfo</returns>
        public MetadataInfo DeleteFileApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            MetadataInfo metadata = null;
            try
            {
                OnePathOpParams param = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);

                ErrorCode code = param.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }

                DeleteFileOperator deleteOp = new DeleteFileOperator(param);
                if (deleteOp.CanPerform)
                {
                    // Metadata is read before deleting because GetMetadata returns null once the
                    // path is gone. It is cleared again if the delete fails.
                    metadata = GetMetadata(param.DeviceName, param.WorkingPath, false);
                    if (!deleteOp.PerformOperation())
                    {
                        metadata = null;
                        WriteWebReponseStatus(ErrorCode.Unknown);
                    }
                }
                else
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                }
            }
            catch (Exception)
            {
                metadata = null;
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return metadata;
        }

        /// <summary>
        /// Create a folder.
        /// </summary>
        /// <param name="requestStream">Request stream</param>
        /// <returns>Metadata of the created folder</returns>
        public MetadataInfo CreateFolderApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
            {
                return null;
            }

            try
            {
                OnePathOpParams param = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = param.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }

                CreateFolderOperator createOp = new CreateFolderOperator(param);
                // CanPerform false reports InvalidParams. A PerformOperation that returns false,
                // or an exception, returns null without writing a status.
                if (createOp.CanPerform)
                {
                    if (createOp.PerformOperation())
                    {
                        return GetMetadata(param.DeviceName, param.WorkingPath, false);
                    }
                }
                else
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion

        #region Private file operation methods
        /// <summary>
        /// Swallows exceptions from writing the status, so a failed status write never replaces the
        /// handler's own return value.
        /// </summary>
        private void WriteWebReponseStatus(ErrorCode code, string description = null)
        {
            try
            {
                ErrorCodeHelper.Instance.WriteWebResponse(OutgoingResponse, code, description);
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// A null relative path means the device root. Returns null for a blank device name, a path
        /// outside the device folder, a path that is neither file nor folder, or any exception.
        /// Child listings are built only for folders, and only when willListContent is set.
        /// </summary>
        private MetadataInfo GetMetadata(string deviceName, string relativePath, bool willListContent)
        {
            if (string.IsNullOrWhiteSpace(deviceName))
            {
                return null;
            }

            try
            {
                string fullPath = Path.Combine(FileServiceInfo.BasePath, deviceName, relativePath == null ? "" : relativePath);
                if (!IsWithinDeviceFolder(deviceName, fullPath))
                {
                    return null;
                }

                MetadataInfo result = new MetadataInfo { DeviceName = deviceName, RelativePath = relativePath, RealPath = fullPath };
                if (Directory.Exists(fullPath))
                {
                    result.IsDir = true;
                    DirectoryInfo dirInfo = new DirectoryInfo(fullPath);
                    result.ModifiedTime = dirInfo.LastWriteTimeUtc.ToString(Constant.TimeStringFormat);
                    if (willListContent)
                    {
                        result.Contents = GetContent(result);
                    }
                }
                else if (File.Exists(fullPath))
                {
                    result.IsDir = false;
                    FileInfo fileInfo = new FileInfo(fullPath);
                    result.FileSize = fileInfo.Length;
                    result.ModifiedTime = fileInfo.LastWriteTimeUtc.ToString(Constant.TimeStringFormat);
                }
                else
                {
                    return null;
                }

                return result;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Lists one level only, because each child is described with willListContent false.
        /// Subfolders come first, then files. A child that vanishes between listing and inspection
        /// yields a null entry.
        /// </summary>
        private MetadataInfo[] GetContent(MetadataInfo folder)
        {
            try
            {
                if (!folder.IsDir)
                {
                    return null;
                }

                DirectoryInfo dirInfo = new DirectoryInfo(folder.RealPath);
                string folderRelativePath = folder.RelativePath == null ? "" : folder.RelativePath;
                IEnumerable<MetadataInfo> subDirs = dirInfo.GetDirectories().Select(
                    item => GetMetadata(folder.DeviceName, Path.Combine(folderRelativePath, item.Name), false));
                IEnumerable<MetadataInfo> files = dirInfo.GetFiles().Select(
                    item => GetMetadata(folder.DeviceName, Path.Combine(folderRelativePath, item.Name), false));

                IEnumerable<MetadataInfo> result = subDirs.Concat(files);
                return result.ToArray();
            }
            catch (Exception)
            { 
            }

            return null;
        }

        /// <summary>
        /// Compares folder prefixes that end with a separator, so C:\base\d10 is not taken as
        /// inside C:\base\d1. Example: base C:\base, device d1 and full path C:\base\d1\a.txt give
        /// prefixes C:\base\, C:\base\d1\ and C:\base\d1\a.txt\, so the check passes. The length
        /// test rejects device names that resolve to the base itself, such as an empty name or ".".
        /// </summary>
        private bool IsWithinDeviceFolder(string deviceName, string fullPath)
        {
            string baseDir = ToFolderPrefix(FileServiceInfo.BasePath);
            string deviceDir = ToFolderPrefix(Path.Combine(FileServiceInfo.BasePath, deviceName));
            string target = ToFolderPrefix(fullPath);
            return deviceDir.Length > baseDir.Length
                && deviceDir.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
                && target.StartsWith(deviceDir, StringComparison.OrdinalIgnoreCase);
        }

        private static string ToFolderPrefix(string path)
        {
            // GetFullPath resolves "." and ".." segments, and an empty path maps to the current
            // directory. Trailing separators are trimmed and exactly one is added back, so every
            // prefix has the same form.
            string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            return full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Gate for the data handlers. An unset target path writes BasePathNotSet, and a backup
        /// being moved on the PC writes Busy; otherwise the device operation time is updated. An
        /// exception returns false without writing a status.
        /// </summary>
        private bool IsServiceAvailable()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ServiceInfo.GetTargetPath()))
                {
                    WriteWebReponseStatus(ErrorCode.BasePathNotSet);
                    return false;
                }
                else if (WifiStatus.Instance.IsPCMovingBackup)
                {
                    WriteWebReponseStatus(ErrorCode.Busy);
                    return false;
                }

                WifiStatus.Instance.UpdateDeviceOperationTime();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Requires more than three chunks' worth of free space on the target: MaxChunkSize 1 MiB
        /// needs over 3 MiB free. Any error while reading free space counts as not enough.
        /// </summary>
        private bool IsTargetSpaceEnough()
        {
            try
            {
                long freeSpace = TargetInfo.GetAvailableFreeSpace(ServiceInfo.GetTargetPath()); 
                if (freeSpace > FileServiceInfo.MaxChunkSize * 3)
                {
                    return true;
                }
            }
            catch (Exception)
            { 
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Same as Dispose.
        /// </summary>
        public void Close() 
        {
            Dispose();
        }

        #region IDisposable
        private bool isDisposed;

        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~FileTransfer() 
        {
            Dispose(false);
        }

        /// <summary>
        /// Only sets isDisposed. The first call sets it and later calls do nothing, whether they
        /// come from Dispose or from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool isDisposing) 
        { 
            if(!isDisposed)
            {
                isDisposed = true;
            }
        }
        #endregion
    }
}
