/*
 * Reads the parameters that confirm a chunked upload: the working path and the upload id, taken
 * from the query string or JSON body already parsed by FileOpParams. The path has characters that
 * are invalid in file names trimmed off both ends. IsValid then requires a valid path that stays
 * under the device folder plus a non-blank upload id. CheckValid in the base class checks the
 * device name before IsValid runs.
 */
using System;
using System.Collections.Specialized;
using System.IO;

using LitJson;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 确认块上传的 参数
    /// </summary>
    internal class CommitChunkUploadParams : FileOpParams
    {
        /// <summary>
        /// 会话路径 的key
        /// </summary>
        public const string PathKey = "path";

        /// <summary>
        /// 上传的 ID 
        /// </summary>
        public const string UploadIdKey = "upload_id"; 

        /// <summary>
        /// 确认块上传的 参数 构造器
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="requestQueryParams"></param>
        /// <param name="requestBody"></param>
        public CommitChunkUploadParams( string basePath,
                                        NameValueCollection requestQueryParams,
                                        Stream requestBody = null ) : base( basePath, requestQueryParams, requestBody )
        {
            WorkingPath = (string)QueryParams[PathKey];
            UploadID = (string)QueryParams[UploadIdKey];

            if ( WorkingPath != null )
            {
                // Trimming only touches the ends, so "/photos/a.jpg/" becomes "photos/a.jpg" and
                // inner separators stay.
                WorkingPath = WorkingPath.Trim( InvalidFileNameChars );
            }
        }

        /// <summary>
        /// 会话路径
        /// </summary>
        public string WorkingPath
        {
            get;
            private set;
        }

        /// <summary>
        /// 上传的ID
        /// </summary>
        public string UploadID
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="FileOpParams.IsValid"/>
        /// </summary>
        protected override bool IsValid
        {
            get 
            { 
                return ( UtilityFunctions.IsValidPathName( WorkingPath ) &&
                         StaysUnderBase( WorkingPath ) &&
                         !String.IsNullOrWhiteSpace( UploadID ) );
            }
        }
    }
}
