#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with backup engine events.
    /// PreLoadDrivesInfo 
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._INBEngineEvents_PreLoadDrivesInfoEventHandler")]
    public delegate void _INBEngineEvents_PreLoadDrivesInfoEventHandler();
}
