/*
 * Abstract parameter base for operations on one path. After FileOpParams has parsed the request,
 * it reads the path key and trims characters that are invalid in file names off the ends.
 * Subclasses still supply IsValid.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 只含有一条路径参数的操作。
    /// </summary>
    internal abstract class OnePathOpParams : FileOpParams
    {
        /// <summary>
        /// 操作对象的 key
        /// </summary>
        public static readonly string PathKey = "path";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="requestQueryParams"></param>
        /// <param name="requestBody"></param>
        public OnePathOpParams( string basePath,
                              NameValueCollection requestQueryParams,
                              Stream requestBody = null ) : base( basePath, requestQueryParams, requestBody )
        {
            WorkingPath = (string)QueryParams[PathKey];
            if ( WorkingPath != null )
            {
                // Only the ends are trimmed, so a leading or trailing slash goes but inner
                // separators stay.
                WorkingPath = WorkingPath.Trim( InvalidFileNameChars );
            }
        }

        /// <summary>
        /// 操作对象的路径
        /// </summary>
        public string WorkingPath
        {
            get;
            private set;
        }
    }
}
