/*
 * Picks the file comparison method; the numbers are fixed, and zero, the default, is
 * eModifiedDateTime.
 */
namespace NBEngineLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.File_Compare_Option")]
    public enum File_Compare_Option
    {
        eCRC = 1,
        eModifiedDateTime = 0,
        eNTFSChangeJournal = 2
    }
}
