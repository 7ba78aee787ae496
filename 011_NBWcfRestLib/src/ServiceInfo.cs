/*
 * Describes the service to clients and holds its backup target path. The data members (chunk and
 * message limits, POST support, version and host name) are serialized under snake_case names and
 * filled in once by the constructor. The target path and temporary folder name live in the
 * WifiService user settings. BasePath and TempPath read them on every access, and the static
 * GetTargetPath and SetTargetPath guard reads and writes with one shared lock.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using System.Diagnostics;
using System.IO;

namespace NBWcfRestLib
{
    [DataContract]
    public class ServiceInfo
    {
        private const string DataMemberName_MaxChunkSize = "max_chunk_size";
        private const string DataMemberName_MaxMessageSize = "max_message_size";
        private const string DataMemberName_HostName = "host_name";
        private const string DataMemberName_IsPostSupported = "service_post_supported";
        private const string DataMemberName_ServiceVersion = "service_version";

        /// <summary>
        /// Used when the TempFolderName setting is empty.
        /// </summary>
        private const string DefaultTempFolderName = ".cache";

        //在少数情况下，这个属性可能会被修改
        [DataMember( Name = DataMemberName_MaxChunkSize )]
        public int MaxChunkSize
        {
            get;
            private set;
        }

        [DataMember( Name = DataMemberName_MaxMessageSize )]
        public int MaxMessageSize
        {
            get;
            private set;
        }

        [DataMember( Name = DataMemberName_HostName )]
        public string HostName
        {
            get;
            private set;
        }

        /// <summary>
        /// 表示服务端是否支持使用 POST 方法
        /// </summary>
        [DataMember( Name = DataMemberName_IsPostSupported )]
        public bool IsPostSupported
        {
            get;
            private set;
        }

        /// <summary>
        /// 服务端的版本
        /// </summary>
        [DataMember( Name = DataMemberName_ServiceVersion )]
        public string ServiceVersion
        {
            get;
            private set;
        }

        public ServiceInfo()
        {
            // The limits are copied from Constant at construction, so later changes to Constant do
            // not reach an existing instance.
            MaxChunkSize = Constant.MaxChunkSize;
            MaxMessageSize = Constant.MaxMessageSize;
            IsPostSupported = true;

            // The version and host name lookups can each fail on their own; a failure just leaves
            // that member null.
            try
            {
                // 获取版本号
                Assembly exeAssembly = Assembly.GetExecutingAssembly();
                FileVersionInfo fi = FileVersionInfo.GetVersionInfo( exeAssembly.Location );
                ServiceVersion = fi.FileVersion;
            }
            catch ( Exception )
            { }

            try
            {
                // 获取并保存主机名
                HostName = System.Net.Dns.GetHostName();
            }
            catch ( Exception )
            { }
        }

        /// <summary>
        /// 刷新部分有权限要求的数据
        /// </summary>
        public void Refresh()
        {
            // Only the host name is re-read; the other members keep their constructor values.
            try
            {
                // 获取并保存主机名
                HostName = System.Net.Dns.GetHostName();
            }
            catch ( Exception )
            { }
        }

        #region 根据配置自动更新的属性


        /// <summary>
        /// 获取服务端维护的基础路径
        /// </summary>
        internal string BasePath
        {
            // Not a data member, so it is never serialized; it re-reads the setting through the
            // lock on every access and can be null.
            get { return GetTargetPath(); }
        }

        /// <summary>
        /// 临时操作的文件夹
        /// </summary>
        internal string TempPath
        {
            get
            {
                // A null or empty base path gives an empty result and no folder is created;
                // otherwise base "D:\Backups" gives "D:\Backups\.cache".
                string result = string.IsNullOrEmpty( BasePath ) ? string.Empty : Path.Combine( BasePath, TempFolderName );
                if ( !string.IsNullOrEmpty( result ) )
                {
                    // Creating and hiding the folder happen on every read of TempPath, and
                    // CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory( result );
                    // 因为这个文件夹是操作时临时生成的，所以设置为隐藏方式
                    File.SetAttributes( result, FileAttributes.Hidden );
                }
                return result;
            }
        }

        /// <summary>
        /// 临时操作文件夹的名称
        /// </summary>
        internal string TempFolderName
        {
            get
            {
                var temp = Properties.WifiService.Default.TempFolderName;
                if ( !String.IsNullOrEmpty( temp ) ) return temp;

                return DefaultTempFolderName;
            }
        }

        #endregion

        #region 静态方法
        /// <summary>
        /// Shared by GetTargetPath and SetTargetPath, so within this class a read never overlaps a
        /// write to the setting.
        /// </summary>
        internal static object _lockTargetPath = new object();

        /// <summary>
        /// 获取存储Wifi备份的目标路径
        /// </summary>
        /// <returns></returns>
        internal static string GetTargetPath()
        {
            string result = null;
            // A failure while reading the setting is traced and gives null.
            try
            {
                // 使用静态对象作为线程锁
                lock ( _lockTargetPath )
                {
                    result = Properties.WifiService.Default.TargetPath;
                }
            }
            catch ( Exception error )
            { Trace.WriteLine( error ); }
            return result;
        }

        /// <summary>
        /// 设置Wifi备份的目标路径
        /// </summary>
        /// <param name="targetPath"></param>
        internal static void SetTargetPath( string targetPath )
        {
            try
            {
                // 使用静态对象作为线程锁
                lock ( _lockTargetPath )
                {
                    // Null or empty input is ignored, and the stored path stays as it was.
                    if ( !String.IsNullOrEmpty( targetPath ) )
                    {
                        if ( !Directory.Exists( targetPath ) )
                        {
                            // The folder is created before the setting is saved, so a path that
                            // cannot be created is never stored; that exception is traced and
                            // swallowed.
                            Directory.CreateDirectory( targetPath );
                        }

                        Properties.WifiService.Default.TargetPath = targetPath;
                        // Save persists the user-scoped setting so it survives restarts.
                        Properties.WifiService.Default.Save();
                    }
                }
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        #endregion
    }
}
