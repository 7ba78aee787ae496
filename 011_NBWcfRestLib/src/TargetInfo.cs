/*
 * Reports storage figures for the backup target folder to clients under snake_case names. The
 * constructor computes them once. Free space comes from the drive that holds the target path, and
 * total space is that free space plus the size of every file under the target folder, found by
 * walking it recursively. The target path is read straight from the WifiService settings, without
 * the lock that ServiceInfo uses.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;

namespace NBWcfRestLib
{
    [DataContract]
    public class TargetInfo
    {
        private const string DataMemberName_AvailableFreeSpace = "available_free_space";
        private const string DataMemberName_TotalSpace = "total_space";

        [DataMember( Name = DataMemberName_AvailableFreeSpace )]
        public Int64 AvailableFreeSpace
        {
            get;
            private set;
        }

        [DataMember( Name = DataMemberName_TotalSpace )]
        public Int64 TotalSpace
        {
            get;
            private set;
        }

        public TargetInfo()
        {
            RefreshTargetInfo();
        }

        /// <summary>
        /// 刷新目标磁盘存储配额信息
        /// </summary>
        private void RefreshTargetInfo()
        {
            // With no target path, or with a missing folder, both figures stay 0.
            if ( String.IsNullOrEmpty( BasePath ) || !Directory.Exists( BasePath ) )
                return;

            try
            {
                AvailableFreeSpace = GetTargetAvailableFreeSpace( BasePath );
                // The total is free space plus the space the folder uses, not the disk size: 50 GB
                // free and a 10 GB folder give 60 GB.
                TotalSpace = AvailableFreeSpace + GetMobileBackupUsedSpace( BasePath );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
            // Keeps the total at least as large as free space. With a share path, free space is
            // Int64.MaxValue, so adding any used bytes wraps or throws (traced), and either way
            // the total ends up equal to free space.
            if ( TotalSpace < AvailableFreeSpace )
                TotalSpace = AvailableFreeSpace;
        }

        private long GetTargetAvailableFreeSpace( string validTargetPath )
        {
            return GetAvailableFreeSpace( validTargetPath );
        }

        private long GetMobileBackupUsedSpace( string validTargetPath )
        {
            try
            {
                return GetDirectorySize( validTargetPath );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }

            // Returns 0 when sizing fails, so a failure only lowers the total.
            return 0L;
        }

        /// <summary>
        /// 递归计算所有文件的总大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private long GetDirectorySize( string filePath )
        {
            if ( !Directory.Exists( filePath ) )
                return 0L;
            long size = 0L;

            // An unreadable folder contributes whatever was summed before the failure; the error
            // is traced and its parent folder keeps going.
            try
            {
                //定义一个DirectoryInfo对象
                DirectoryInfo di = new DirectoryInfo( filePath );

                //通过GetFiles方法,获取di目录中的所有文件的大小
                foreach ( FileInfo fi in di.GetFiles() )
                {
                    size += fi.Length;
                }

                //获取di中所有的文件夹,并存到一个新的对象数组中,以进行递归
                foreach ( DirectoryInfo d in di.GetDirectories() )
                {
                    size += GetDirectorySize( d.FullName );
                }
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }

            return size;
        }

        /// <summary>
        /// 基础路径
        /// </summary>
        internal string BasePath
        {
            get { return GetTargetPath(); }
        }

        #region 静态方法
        /// <summary>
        /// 获取存储Wifi备份的目标路径
        /// </summary>
        /// <returns></returns>
        internal static string GetTargetPath()
        {
            return NBWcfRestLib.Properties.WifiService.Default.TargetPath;
        }

        /// <summary>
        /// 获取目录可用的存储配额
        /// </summary>
        /// <param name="validTargetPath"></param>
        /// <returns></returns>
        public static Int64 GetAvailableFreeSpace( string validTargetPath )
        {
            try
            {
                // A path containing ":\" is treated as local, and its first three characters are
                // the drive root, so "D:\Backups" gives "D:\"; any other path, such as a network
                // share, reports Int64.MaxValue.
                if ( validTargetPath.Contains( ":\\" ) )
                {
                    string diskRoot = validTargetPath.Substring( 0, 3 );
                    DriveInfo di = new DriveInfo( diskRoot );
                    // A drive that is not ready, and any exception, fall through to 0.
                    if ( di.IsReady )
                    {
                        return di.AvailableFreeSpace;
                    }
                }
                else
                { //共享的路径（非本地磁盘地址）
                    return Int64.MaxValue;
                }
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
            return 0;
        }
        #endregion
    }
}
