/*
 * Declares the file-summing progress callback, which carries counts, a size and a finished flag,
 * along with the task states.
 */
using System;

namespace ZennoRo
{
    public delegate void SumFilesChangeEventhandle(long FilesCount, long FoldersCount, long Size, bool isFinished);
   
    /// <summary>
    /// 任务状态类型
    /// </summary>
    public enum TaskStatus
    {
        None,
        Wait,
        Doing,
        Done,
        Exception
    }      
}
