#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// This delegate is used for event handling with backup job events.
    /// PostOpenBackup event
    /// </summary>
    /// <param name="eResult"></param>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._INBJobEvents_PostOpenBackupEventHandler")]
    public delegate void _INBJobEvents_PostOpenBackupEventHandler(NB_ERROR_CODE eResult);
}
