/*
 * Declares three callback signatures for collecting data; only the update callback carries values,
 * an enumerable of FileExplorerData.
 */
using System.Collections.Generic;

namespace ZennoRo
{
    /// <summary>
    /// 收集数据事件
    /// </summary>
    public delegate void CollectEventHandle();
    public delegate void CollectDataUpdateEventHandle(IEnumerable<FileExplorerData> filePaths);
    public delegate void CollectDataFinishEventHandle();
}
