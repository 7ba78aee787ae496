// Stands for the event methods of the native file watcher CFileSystemWatcher, which live in the
// native half of this module, b.dll (not in this repository): each is called with the owner as its
// "this" and the path(s) of the change as UTF-16 strings.
using System.Runtime.InteropServices;

unsafe static class NativeMethods
{
    [DllImport("b.dll", CallingConvention = CallingConvention.ThisCall)]
    public static extern void OnChangedEvent(CFileSystemWatcher* pOwner, char* pPath);

    [DllImport("b.dll", CallingConvention = CallingConvention.ThisCall)]
    public static extern void OnCreateEvent(CFileSystemWatcher* pOwner, char* pPath);

    [DllImport("b.dll", CallingConvention = CallingConvention.ThisCall)]
    public static extern void OnDeleteEvent(CFileSystemWatcher* pOwner, char* pPath);

    [DllImport("b.dll", CallingConvention = CallingConvention.ThisCall)]
    public static extern void OnRenameEvent(CFileSystemWatcher* pOwner, char* pOldPath, char* pNewPath);
}
