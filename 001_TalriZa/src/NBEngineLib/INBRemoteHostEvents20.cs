#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with remote host events.
    /// ShowDialog 
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="variant"></param>
    /// <param name="pResult"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._INBRemoteHostEvents_ShowDialogEventHandler")]
    public delegate void _INBRemoteHostEvents_ShowDialogEventHandler(NB_REMOTE_HOST_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] object variant, [In] [Out] ref NB_DLG_RESULT_TYPE pResult);
}
