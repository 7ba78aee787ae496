/*
 * Storage medium codes from 0 to 7, each used once; zero, the default, is eNone.
 */
namespace NBEngineLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.Medium_Type")]
    public enum Medium_Type
    {
        eCD = 2,
        eFTP = 3,
        eHDD = 1,
        eNetwork = 6,
        eNone = 0,
        eOnlineStorage = 5,
        eRemoveable = 7,
        eTape = 4
    }
}
