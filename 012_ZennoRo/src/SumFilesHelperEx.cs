/*
 * Tracks the file count, folder count and total size of the paths a user checks. It gets an
 * ISumFiles from SumFilesFactory and subscribes to its FolderScanCompleted event in the
 * constructor. Each notification is forwarded as InfoUpdated with the totals. The StartSum
 * overloads add checked paths and remove unchecked ones, but only while IsStopSum is false.
 * Dispose detaches the handler, and Clear resets the wrapped instance.
 */
using System;
using System.Collections.Generic;
using ZennoRo.SumFiles;

namespace ZennoRo
{
    /// <summary>
    /// 文件/选择路径统计信息
    /// </summary>
    public class SumFilesHelperEx : IDisposable
    {

        //列出所有选中的文件
        private ISumFiles _sumFiles;

        //通知信息改变
        public event SumFilesChangeEventhandle InfoUpdated;

        /// <summary>
        /// 是否停止统计
        /// </summary>
        public bool IsStopSum
        {
            get
            {
                return isStopSum;   
            }
            set
            {
                isStopSum = value;   
            }
        }
        /// <summary>
        /// This flag is checked at the entry of every StartSum overload, so setting it to true
        /// makes later add and remove calls return without reaching _sumFiles.
        /// </summary>
        private bool isStopSum = false;

        public SumFilesHelperEx()
        {
            CreateSumFilesInstance();
        }

        /// <summary>
        /// 核心成员创建
        /// </summary>
        private void CreateSumFilesInstance()
        {
            _sumFiles = SumFilesFactory.GetSumFiles();

            _sumFiles.Reset();
            _sumFiles.FolderScanCompleted += new FolderScanCompletedEvent(sumFiles_FolderScanCompleted);
        }

        /// <summary>
        /// 针对选中文件的统计处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        /// <param name="isCompleted"></param>
        private void sumFiles_FolderScanCompleted(object sender, SumaryInfo info, bool isCompleted)
        {
            //使用相同的委托返回结果信息
            if (InfoUpdated != null && info != null)
            {
                // A notification with null info is dropped, and isCompleted is passed through
                // unchanged with the three totals.
                InfoUpdated(info.TotalFileCount, info.TotalFolderCount, info.TotalFileSize, isCompleted);
            }
        }
      
        public void StartSum(FileExplorerData checkedData, bool isChecked)
        {
            // A null checkedData returns silently, and any exception from AddFile or RemoveFile is
            // logged rather than rethrown.
            if (isStopSum) return;
            if (checkedData == null)
            {
                return;
            }

            ZennoRo.LogHelper.Log("StartSum:{0}", checkedData.FullPath);
            try
            {
                if (isChecked)
                {
                    _sumFiles.AddFile(checkedData.FullPath);
                }
                else
                {
                    _sumFiles.RemoveFile(checkedData.FullPath);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("StartSum Exception: {0}", ex);
            }
        }
        
        //增加全路径选择
        public void StartSum(FileExplorerData currentData,string path, bool isChecked)
        {
            if (isStopSum) return;
            // Only path reaches _sumFiles, and any exception is swallowed without logging.
            try
            {
                if (isChecked)
                {
                    _sumFiles.AddFile(path);
                }
                else
                {
                    _sumFiles.RemoveFile(path);
                }
            }
            catch { }
        }

        /// <summary>
        /// 多个全路径选择
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="isChecked"></param>
        public void StartSum(List<FileExplorerData> currentDatas,List<string> paths, bool isChecked)
        {
            if (isStopSum) return;
            // The try wraps the whole loop, so an exception on one path skips every path after it.
            // A null list also ends up in the empty catch.
            try
            {
                foreach (string path in paths)
                {
                    if (isChecked)
                    {
                        _sumFiles.AddFile(path);
                    }
                    else
                    {
                        _sumFiles.RemoveFile(path);
                    }
                }
            }
            catch (Exception) { }

          
        }

        /// <summary>
        /// 释放引用
        /// </summary>
        public void Dispose()
        {
            // Building a new delegate with the same target and method removes the one added in
            // CreateSumFilesInstance.
            _sumFiles.FolderScanCompleted -= new FolderScanCompletedEvent(sumFiles_FolderScanCompleted);
        }

        public void Clear()
        {
            _sumFiles.Reset();
        }

        /// <summary>
        /// 停止线程
        /// </summary>
        public static void StopAll()
        {
            // This is static and goes to the factory, so it is not limited to one helper instance.
            SumFilesFactory.Reset();
        }
    }
}
