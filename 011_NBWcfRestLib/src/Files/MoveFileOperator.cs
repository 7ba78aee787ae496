/*
 * Moves a file or folder inside a device's folder. The constructor joins both validated relative
 * paths to the device root, CanPerform checks that the move makes sense, and PerformOperation
 * carries it out. PerformOperation does not call CanPerform itself.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 移动文件 操作器
    /// </summary>
    internal class MoveFileOperator : FileOperator
    {
        public MoveFileOperator( TwoPathOpParams theParams ) : base( theParams )
        {
            FromFullPath = Path.Combine( DeviceRootFullPath, theParams.FromPath );
            ToFullPath = Path.Combine( DeviceRootFullPath, theParams.ToPath );
        }

        /// <summary>
        /// 文件移动的原始位置的全路径
        /// </summary>
        public string FromFullPath
        {
            get;
            private set;
        }

        /// <summary>
        /// 文件移动的目标位置的全路径
        /// </summary>
        public string ToFullPath
        {
            get;
            private set;
        }

        /// <summary>
        /// 原始文件路径是否存在
        /// </summary>
        public bool IsSourceExist
        {
            get { return UtilityFunctions.PathExists( FromFullPath ); }
        }

        /// <summary>
        /// 目标文件路径是否存在
        /// </summary>
        public bool IsTargetExist
        {
            get { return UtilityFunctions.PathExists( ToFullPath ); }
        }

        /// <summary>
        /// 原始路径是否指向一个文件夹
        /// </summary>
        public bool IsDir 
        {
            get { return UtilityFunctions.IsDir( FromFullPath ); }
        }

        /// <summary>
        /// <see cref="FileOperator.CanPerform"/>
        /// </summary>
        public override bool CanPerform
        {
            get 
            {
                // Paths are compared ignoring case, so "Docs\A.txt" to "docs\a.txt" counts as the
                // same location and is refused.
                if( String.Compare( FromFullPath, ToFullPath, true ) == 0 )
                {
                    return false;
                }

                // Requires an existing source and a free target, so a move onto an existing path
                // is refused.
                bool canPerform = IsSourceExist && !IsTargetExist;
                return canPerform;
            }
        }

        /// <summary>
        /// 执行移动操作
        /// </summary>
        public override bool PerformOperation()
        {
            try
            {
                string targetParent = Path.GetDirectoryName( ToFullPath );
                // The move calls need the destination's parent folder to exist, so it is created
                // first; the folder remains even if the move then fails.
                UtilityFunctions.CreateDirectory( targetParent );

                // The source's type decides between Directory.Move and File.Move, since each
                // handles only its own kind.
                if ( IsDir )
                {
                    Directory.Move( FromFullPath, ToFullPath );
                }
                else
                {
                    File.Move( FromFullPath, ToFullPath );
                }
            }
            catch ( Exception error )
            {
                // Any failure is traced and reported as false rather than thrown.
                Trace.WriteLine( error );
                return false;
            }

            return true;
        }
    }
}
