#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with remote host events.
    /// UpdateStatus event
    /// </summary>
    /// <param name="eType"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._INBRemoteHostEvents_UpdateStatusEventHandler")]
    public delegate void _INBRemoteHostEvents_UpdateStatusEventHandler(NB_REMOTE_HOST_PROPERTY_TYPE eType);
}
