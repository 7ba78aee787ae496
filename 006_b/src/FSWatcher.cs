/*
 * Forwards .NET file system notifications to native code. FSWatcher sets up a FileSystemWatcher
 * over a folder tree and connects its Changed, Created, Deleted and Renamed events to an
 * FSEventHandler. Each handler copies the event's paths into unmanaged UTF-16 memory, passes them
 * with the stored owner pointer to a NativeMethods call, and then frees them. StopWatching does
 * nothing until StartWatching has created the watcher.
 */
using System;
using System.IO;

unsafe class FSEventHandler
{
    /// <summary>
    /// Native owner pointer passed back on every callback; while it is null, each On method
    /// forwards nothing.
    /// </summary>
    public CFileSystemWatcher* m_pWatcherOwner;

    public FSEventHandler()
    {
        m_pWatcherOwner = null;
    }

    /// <summary>
    /// StartWatching does not use this method; it assigns m_pWatcherOwner directly.
    /// </summary>
    public void SetOwner(CFileSystemWatcher* pOwner)
    {
        m_pWatcherOwner = pOwner;
    }

    // Define the event handler.
    public void OnChanged(object source, FileSystemEventArgs e)
    {
        if (m_pWatcherOwner != null)
        {
            // StringToHGlobalUni makes a null-terminated UTF-16 copy on the unmanaged heap, so the
            // native side gets a char pointer that stays valid only until FreeHGlobal runs after
            // the call returns.
            IntPtr pPath = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(e.FullPath);
            NativeMethods.OnChangedEvent(m_pWatcherOwner, (char*)pPath.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pPath);  
        }
    }

    public void OnCreated(object source, FileSystemEventArgs e)
    {
        if (m_pWatcherOwner != null)
        {
            IntPtr pPath = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(e.FullPath);
            NativeMethods.OnCreateEvent(m_pWatcherOwner, (char*)pPath.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pPath);
        }
    }

    public void OnDeleted(object source, FileSystemEventArgs e)
    {
        if (m_pWatcherOwner != null)
        {
            IntPtr pPath = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(e.FullPath);
            NativeMethods.OnDeleteEvent(m_pWatcherOwner, (char*)pPath.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pPath);
        }
    }

    public void OnRenamed(object source, RenamedEventArgs e)
    {
        if (m_pWatcherOwner != null)
        {
            // Both paths are allocated before the single native call and are released only after
            // it returns.
            IntPtr pOldPath = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(e.OldFullPath);
            IntPtr pNewPath = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(e.FullPath);
            NativeMethods.OnRenameEvent(m_pWatcherOwner, (char*)pOldPath.ToPointer(), (char*)pNewPath.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pOldPath);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pNewPath);
        }
    }

};

class FSWatcher
{
    private FileSystemWatcher fsWatcher;
    private FSEventHandler handler;

    public FSWatcher()
    {
        fsWatcher = null;
        handler = null;
    }

    public unsafe int StartWatching(string folderPath, CFileSystemWatcher *pWatcherOwner)
    {
        // A null or empty path returns -1 and creates no watcher; 0 means watching has started.
        if (String.IsNullOrEmpty(folderPath))
            return -1;
        fsWatcher = new FileSystemWatcher();
        fsWatcher.Path = folderPath;
        // Renames, size changes, writes and creation-time changes raise events, and
        // IncludeSubdirectories extends this to nested folders.
        fsWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime;

        fsWatcher.Filter = "*.*";
        fsWatcher.IncludeSubdirectories = true;

        handler = new FSEventHandler();
        // The owner is set before EnableRaisingEvents, so the first callback already has a
        // non-null pointer.
        handler.m_pWatcherOwner = pWatcherOwner;
        // Add event handlers.
        fsWatcher.Changed += new FileSystemEventHandler(handler.OnChanged);
        fsWatcher.Created += new FileSystemEventHandler(handler.OnCreated);
        fsWatcher.Deleted += new FileSystemEventHandler(handler.OnDeleted);
        fsWatcher.Renamed += new RenamedEventHandler(handler.OnRenamed);

        // Begin watching.
        fsWatcher.EnableRaisingEvents = true;
        return 0;
    }

    public void StopWatching(string folderPath)
    {
        if (fsWatcher != null)
        {
            // Raising stops first. Removing freshly built delegates still works because delegate
            // equality compares the target object and the method.
            fsWatcher.EnableRaisingEvents = false;
            if (handler != null)
            {
                fsWatcher.Changed -= new FileSystemEventHandler(handler.OnChanged);
                fsWatcher.Created -= new FileSystemEventHandler(handler.OnCreated);
                fsWatcher.Deleted -= new FileSystemEventHandler(handler.OnDeleted);
                fsWatcher.Renamed -= new RenamedEventHandler(handler.OnRenamed);
            }
        }
    }
}
