/*
 * Base for all file operation parameters. The constructor turns the request's query string, or
 * failing that its JSON body, into a JsonData, records the server base folder and pulls out the
 * device name. Subclasses read their own keys from QueryParams after this constructor has run,
 * then supply IsValid. Callers use CheckValid to get an ErrorCode, and DevicePath gives the device
 * folder that FileOperator turns into a local root.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections.Specialized;

using LitJson;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 对文件进行操作的参数封装。
    /// 作为所有文件操作参数的基类。
    /// </summary>
    internal abstract class FileOpParams
    {
        /// <summary>
        /// 设备名称 的key
        /// </summary>
        public const string DeviceNameKey = "device_name"; 

        /// <summary>
        /// 参数是否有效
        /// </summary>
        protected abstract bool IsValid { get; }

        /// <summary>
        /// 查询参数是否存在
        /// </summary>
        public JsonData QueryParams { get; private set; }

        /// <summary>
        /// 解析操作的参数
        /// </summary>
        /// <param name="requestQueryParams">请求参数集合</param>
        /// <param name="requestBody">请求体</param>
        /// <returns></returns>
        public static JsonData ParseParameters( NameValueCollection requestQueryParams,
                                                Stream requestBody = null )
        {
            // Query parameters win: the body is only read when there are none, and null is
            // returned when neither is present.
            JsonData queryParams = null;
            if ( requestQueryParams != null &&
                 requestQueryParams.Count > 0 )
            {
                queryParams = new JsonData();
                foreach ( var key in requestQueryParams.AllKeys )
                {
                    queryParams[key] = requestQueryParams[key];
                }
            }
            // 有些请求不能设置querystring，如果请求带有消息体，解析消息体
            //
            else if ( requestBody != null )
            {
                StreamReader sr = new StreamReader( requestBody, Encoding.UTF8 );
                // Reads at most Constant.MaxMessageSize (1024) characters in one call, so only
                // that prefix of a longer body reaches the JSON parser.
                var c = new char[Constant.MaxMessageSize];
                var count = sr.Read( c, 0, Constant.MaxMessageSize );
                string inputString = new string( c, 0, count );
                queryParams = JsonMapper.ToObject( inputString );
            }

            return queryParams;
        }

        /// <summary>
        ///  构造函数
        /// </summary>
        /// <param name="basePath">基础的服务器路径</param>
        /// <param name="requestQueryParams">请求参数集合</param>
        /// <param name="requestBody">请求体</param>
        public FileOpParams( string basePath,
                             NameValueCollection requestQueryParams,
                             Stream requestBody = null)
        {
            QueryParams = ParseParameters( requestQueryParams, requestBody );

            // The trailing slash makes later relative Uri resolution append rather than replace:
            // base "C:\data" plus device "phone1/" gives C:\data\phone1\, whereas without the
            // slash "data" would be replaced by "phone1".
            BasePath = new Uri( basePath + "/" );

            // An absent device_name key leaves DeviceName null, which CheckValid then reports as
            // InvalidDeviceName.
            try
            {
                DeviceName = (string)QueryParams[DeviceNameKey];
            }
            catch ( KeyNotFoundException )
            { }

            if ( DeviceName != null )
            {
                DeviceName = DeviceName.Trim( InvalidFileNameChars );
            }
        }

        /// <summary>
        /// 请求路径
        /// </summary>
        public string DeviceName
        {
            get;
            protected set;
        }

        /// <summary>
        /// 本地根目录
        /// </summary>
        public Uri BasePath
        {
            get;
            private set;
        }

        /// <summary>
        /// 请求对应的路径
        /// </summary>
        public Uri DevicePath
        {
            // The added slash keeps the device folder a directory Uri, so its LocalPath ends in a
            // separator.
            get { return new Uri( BasePath, DeviceName + "/" ); }
        }

        /// <summary>
        /// 检查参数是否有效
        /// </summary>
        /// <returns></returns>
        public ErrorCode CheckValid()
        {
            // The device name is checked first, so a request missing both a device and a valid
            // path reports InvalidDeviceName.
            if( String.IsNullOrWhiteSpace( DeviceName ) ) return ErrorCode.InvalidDeviceName;

            if( !IsValid ) return ErrorCode.InvalidParams;

            return ErrorCode.OK;
        }

        protected static bool StaysUnderBase( string relativePath )
        {
            // Rooted paths are rejected because Path.Combine returns a rooted second argument
            // unchanged and would drop the device root.
            if( Path.IsPathRooted( relativePath ) )
            {
                return false;
            }

            foreach( string segment in relativePath.Split( '\\', '/' ) )
            {
                // Rejects any segment made only of dots and spaces that holds at least two dots,
                // such as ".." or " .. "; "a..b" passes because trimming leaves text.
                if( segment.Contains( ".." ) && segment.Trim( ' ', '.' ).Length == 0 )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 不支持的路径名称
        /// </summary>
        public static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();
    }
}
