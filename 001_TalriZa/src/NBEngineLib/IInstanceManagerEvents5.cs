#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with instance manager.
    /// SetJobStatus event
    /// </summary>
    /// <param name="bstrPara"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents_SetJobStatusEventHandler")]
    public delegate void _IInstanceManagerEvents_SetJobStatusEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrPara);
}
