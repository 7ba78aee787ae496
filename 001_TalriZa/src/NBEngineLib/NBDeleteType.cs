/*
 * Delete modes on distinct bits 1, 2, 4, 8 and 0x10 (16), with eNBDeleteNone as zero;
 * IHistoryList.Delete takes one.
 */
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.NBDeleteType")]
    public enum NBDeleteType
    {
        eNBDeleteAllDays = 4,
        eNBDeleteContents = 2,
        eNBDeleteDependents = 8,
        eNBDeleteHistory = 1,
        eNBDeleteNone = 0,
        eNBDeleteThisDay = 0x10
    }
}
