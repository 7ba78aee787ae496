/*
 * WCF REST contract for the file service: each operation maps to an HTTP method and a relative URI
 * template, and most operations return JSON. Arguments arrive in one of two ways: a GET binds them
 * from the query string, and a POST hands the request body to the implementation as a raw Stream.
 * The operations cover service and target information, device connection state, device folders,
 * whole-file download and upload, chunked upload with a final commit, metadata lookup, and copy,
 * delete, move, and folder or file creation.
 */
using NBNetworkLib;
using System;
using System.IO;

namespace NBWcfRestLib.Files
{
    [System.ServiceModel.ServiceContract]
    public interface IFileTransfer
    {
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "get_service_info", ResponseFormat = WebMessageFormat.Json)]
        ServiceInfo GetServiceInfoApi();

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "get_target_info", ResponseFormat = WebMessageFormat.Json)]
        TargetInfo GetTargetInfoApi();

        /// <summary>
        /// This POST uses the same URI as the GET variant above but also accepts a request body.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "get_service_info", ResponseFormat = WebMessageFormat.Json)]
        ServiceInfo GetServiceInfoApiWithPost(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "get_target_info", ResponseFormat = WebMessageFormat.Json)]
        TargetInfo GetTargetInfoApiWithPost(Stream stream);

        /// <summary>
        /// The reply describes one device; WifiDeviceInformation is the same type WifiStatus keeps
        /// for each connected device.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "set_connection_state", ResponseFormat = WebMessageFormat.Json)]
        WifiDeviceInformation SetConnectionState(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "get_devices", ResponseFormat = WebMessageFormat.Json)]
        DeviceInfo[] GetDevicesApi();

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "create_device", ResponseFormat = WebMessageFormat.Json)]
        DeviceInfo CreateDeviceApi(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "delete_device", ResponseFormat = WebMessageFormat.Json)]
        DeviceInfo DeleteDeviceApi(Stream stream);

        /// <summary>
        /// No ResponseFormat is set, and the returned Stream is written as the raw response body,
        /// so the bytes go out without JSON conversion.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "file?device_name={deviceName}&path={path}")]
        Stream DownloadApi(string deviceName, string path);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "download", ResponseFormat = WebMessageFormat.Json)]
        Stream DownloadApi(Stream stream);

        /// <summary>
        /// deviceName and path are bound from the query string, while the Stream parameter receives
        /// the uploaded request body.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "file?device_name={deviceName}&path={path}", ResponseFormat = WebMessageFormat.Json)]
        void UploadApi(Stream stream, string deviceName, string path);

        /// <summary>
        /// Each request sends one chunk, with upload_id and offset bound from the query and offset
        /// parsed as a long; ErrorCode has entries for an upload ID or offset that doesn't match
        /// the expected one.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "chunked_upload?upload_id={uploadId}&offset={offset}", ResponseFormat = WebMessageFormat.Json)]
        ChunkUploadInfo ChunkedUploadApi(Stream stream, string uploadId, long offset);

        /// <summary>
        /// Finishes a chunked upload and returns the same MetadataInfo type that the metadata and
        /// fileops calls return.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "commit_chunked_upload", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CommitChunkedUploadApi(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "metadata?device_name={deviceName}&path={path}", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo GetMetadataApi(String deviceName, String path);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "metadata", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo GetMetadataApi(Stream stream);

        /// <summary>
        /// Every fileops call is a POST with its parameters in the body, and each answers with a
        /// MetadataInfo.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/copy", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CopyFileApi(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/delete", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo DeleteFileApi(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/move", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo MoveFileApi(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/create_folder", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CreateFolderApi(Stream stream);

        [System.ServiceModel.OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/create_file", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CreateFileApi(Stream stream);
    }
}
