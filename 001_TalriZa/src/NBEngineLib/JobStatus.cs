/*
 * Job outcome codes; zero, the default, is eJobNoStatus, and the numbers must match the native
 * engine.
 */
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.JobStatus")]
    public enum JobStatus
    {
        eJobCompleted = 2,
        eJobFailed = 3,
        eJobMissed = 4,
        eJobNoStatus = 0,
        eJobRetry = 5,
        eJobStarted = 1
    }
}
