/*
 * Pairs an NBEngineLib root directory with a JSON file path. ToString returns that path, so a list
 * showing these objects without a template displays the path, or nothing when it is null.
 */
using System;
using NBEngineLib;

namespace TalriZa.FileExplorerDatas
{
    /// <summary>
    /// 恢复页面数据类
    /// </summary>
    public class RestoreDriveInfo
    {

        /// <summary>
        /// 关联的驱动器对象
        /// </summary>
        public INBDirectory RootDirectory { set; get; }

        public override string ToString()
        {
            return JsonFilePath;
        }

        /// <summary>
        /// 任务文件路径
        /// </summary>
        public String JsonFilePath { set; get; }
    }
}
