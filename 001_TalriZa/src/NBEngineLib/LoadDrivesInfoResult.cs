/*
 * Drive loading outcome; zero means failure, so a default value reads as eLoadDrivesInfoFail,
 * while success is 1.
 */
namespace NBEngineLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.LoadDrivesInfoResult")]
    public enum LoadDrivesInfoResult
    {
        eLoadDrivesInfoFail = 0,
        eLoadDrivesInfoRightsError = 2,
        eLoadDrivesInfoSucceed = 1
    }
}
