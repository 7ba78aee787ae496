/*
 * Abstract parameter base for operations with a source and a destination path, such as moves. It
 * reads from_path and to_path from the parsed request and trims characters that are invalid in
 * file names off both ends of each. Subclasses supply IsValid; nothing here checks that the two
 * paths differ.
 */
using System;
using System.Collections.Specialized;
using System.IO;

using LitJson;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 含有两个路径参数的操作
    /// </summary>
    internal abstract class TwoPathOpParams : FileOpParams
    {
        /// <summary>
        /// 文件移动操作，原始地址的key
        /// </summary>
        public static readonly string FromPathKey = "from_path";

        /// <summary>
        /// 文件移动操作，目标地址的key
        /// </summary>
        public static readonly string ToPathKey = "to_path";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="queryParams"></param>
        /// <param name="requestBody"></param>
        public TwoPathOpParams( string basePath,
                              NameValueCollection queryParams,
                              Stream requestBody = null ) : base( basePath, queryParams, requestBody )
        {
            FromPath = (string)QueryParams[FromPathKey];
            ToPath = (string)QueryParams[ToPathKey];

            if ( FromPath != null )
            {
                // Each path is trimmed independently, so "/a.txt" becomes "a.txt" while "b/c.txt"
                // stays as it is.
                FromPath = FromPath.Trim( InvalidFileNameChars );
            }

            if ( ToPath != null )
            {
                ToPath = ToPath.Trim( InvalidFileNameChars );
            }
        }

        /// <summary>
        /// 操作对象的 起始位置路径
        /// </summary>
        public string FromPath
        {
            get;
            private set;
        }

        /// <summary>
        /// 操作对象的 目标位置路径
        /// </summary>
        public string ToPath
        {
            get;
            private set;
        }
    }
}
