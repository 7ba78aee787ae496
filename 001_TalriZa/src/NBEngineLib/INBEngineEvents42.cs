#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with backup engine events.
    /// UpdateContents event
    /// </summary>
    /// <param name="i64NoOfFiles"></param>
    /// <param name="i64TotalSize"></param>
    /// <param name="i64TotalFiles"></param>
    /// <param name="i64TotalFolders"></param>
    /// <param name="bFinish"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._INBEngineEvents_UpdateContentsEventHandler")]
    public delegate void _INBEngineEvents_UpdateContentsEventHandler(long i64NoOfFiles, long i64TotalSize, long i64TotalFiles, long i64TotalFolders, bool bFinish);
}
