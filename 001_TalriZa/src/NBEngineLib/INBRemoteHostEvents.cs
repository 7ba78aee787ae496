#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with remote host events.
    /// AddLogMsg event
    /// </summary>
    /// <param name="bstrLogMsg"></param>
    /// <param name="bstrMsgTime"></param>
    /// <param name="eIconType"></param>
    /// <param name="uResID"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._INBRemoteHostEvents_AddLogMsgEventHandler")]
    public delegate void _INBRemoteHostEvents_AddLogMsgEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrLogMsg, [MarshalAs(UnmanagedType.BStr)] string bstrMsgTime, LOG_ICON_TYPE eIconType, uint uResID);
}
