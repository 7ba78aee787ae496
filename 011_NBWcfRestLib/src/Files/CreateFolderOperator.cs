using System.IO;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 创建文件夹 操作器
    /// </summary>
    internal class CreateFolderOperator : FileOperator
    {
        /// <summary>
        /// 创建文件夹 操作器 构造器
        /// </summary>
        /// <param name="theParams"></param>
        public CreateFolderOperator( OnePathOpParams theParams ) : base( theParams )
        {
            // WorkingPath must be relative. Path.Combine would drop the device root for a rooted
            // path, and StaysUnderBase rejects such paths.
            CreatingFullPath = Path.Combine( DeviceRootFullPath, theParams.WorkingPath );
        }

        /// <summary>
        /// 新创建文件夹的全路径
        /// </summary>
        public string CreatingFullPath
        {
            get;
            private set;
        }

        /// <summary>
        /// 路径是否存在
        /// </summary>
        public bool IsPathExist
        {
            get { return UtilityFunctions.PathExists( CreatingFullPath ); }
        }

        /// <summary>
        /// 判断该操作是否可以执行
        /// </summary>
        public override bool CanPerform
        {
            // Always true. Whether the folder already exists is exposed separately through
            // IsPathExist.
            get { return true; }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        public override bool PerformOperation()
        {
            UtilityFunctions.CreateDirectory( CreatingFullPath );
            return true;
        }
    }
}
