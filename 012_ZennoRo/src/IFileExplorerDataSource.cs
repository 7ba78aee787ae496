/*
 * Disposable contract that builds the initial FileExplorerData list, with a call to cancel that
 * build.
 */
using System;
using System.Collections.Generic;

namespace ZennoRo
{
    public interface IFileExplorerDataSource:IDisposable
    {
        List<FileExplorerData>  InitDefaultDataSource(object source = null, bool isShowCheckBox = true);
        void CancelInit();
    }
}
