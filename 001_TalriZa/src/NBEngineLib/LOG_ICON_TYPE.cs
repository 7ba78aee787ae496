/*
 * Log entry icon codes; a zero-initialized value reads as eIconInfo, not eIconUnspecified, which
 * is 6.
 */
namespace NBEngineLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.LOG_ICON_TYPE")]
    public enum LOG_ICON_TYPE
    {
        eIconDrive = 4,
        eIconError = 1,
        eIconFile = 5,
        eIconInfo = 0,
        eIconQuestion = 3,
        eIconUnspecified = 6,
        eIconWarning = 2
    }
}
