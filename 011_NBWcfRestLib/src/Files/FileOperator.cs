namespace NBWcfRestLib.Files
{
    /// <summary>
    /// 文件操作器
    /// </summary>
    internal abstract class FileOperator
    {
        /// <summary>
        /// 判断该操作是否可以执行
        /// </summary>
        public abstract bool CanPerform { get; }

        /// <summary>
        /// 执行硬盘操作
        /// </summary>
        /// <returns></returns>
        public abstract bool PerformOperation();

        /// <summary>
        /// 操作器构造器
        /// </summary>
        /// <param name="theParams"></param>
        public FileOperator( FileOpParams theParams )
        {
            // LocalPath turns the file URI back into a platform path with a trailing separator,
            // e.g. "C:\data\dev1\". Subclasses combine their relative paths onto it.
            DeviceRootFullPath = theParams.DevicePath.LocalPath;
        }

        /// <summary>
        /// 手机根目录的全路径
        /// </summary>
        public string DeviceRootFullPath
        {
            get;
            private set;
        }
    }
}
