#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with instance manager.
    /// SetRunningJobProgress event
    /// </summary>
    /// <param name="bstrJobNameProgress"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents2_SetRunningJobProgressEventHandler")]
    public delegate void _IInstanceManagerEvents2_SetRunningJobProgressEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrJobNameProgress);
}
