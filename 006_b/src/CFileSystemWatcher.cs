// Stands for the native file watcher class CFileSystemWatcher, the owner of an FSWatcher, which
// lives in the native half of this module (not in this repository). Managed code only holds and
// passes pointers to it, so it is declared here as an opaque type.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
unsafe struct CFileSystemWatcher
{
}
