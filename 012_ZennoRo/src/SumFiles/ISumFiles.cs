/*
 * Defines the media kinds and a contract for a tool that counts files and folders. Callers add or
 * remove paths one at a time or as a list, and may force a check. The tool reports through
 * FolderScanCompleted with the summary and whether the scan ended normally.
 */
using System.Collections.Generic;

namespace ZennoRo.SumFiles
{
    /// <summary>
    /// 文件格式
    /// </summary>
    public enum MediaType
    {
        Photo,        
        Music,       
        Video,
        Document,
        Others
    }
    /// <summary>
    /// 文件夹扫描完成事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="info">扫描统计信息</param>
    /// <param name="isCompleted">是否正常完成运行</param>
    public delegate void FolderScanCompletedEvent(object sender, SumaryInfo info, bool isCompleted);
    
    /// <summary>
    /// 文件（夹）统计共工具集接口
    /// </summary>
    public interface ISumFiles
    {
        event FolderScanCompletedEvent FolderScanCompleted;
        void AddFiles(IList<string> fileOrFolderList);
        void AddFile(string fileOrFolder);
        void RemoveFiles(IList<string> fileOrFolderList);
        void RemoveFile(string fileOrFolder);
        void ForceCheck();
        /// <summary>
        /// The property has no setter, but it exposes a mutable IList.
        /// </summary>
        IList<string> FolderList { get; }
        void Reset();
        void Destory();
    }
}
