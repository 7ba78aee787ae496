/*
 * Names a running process, with None first at value zero.
 */
namespace TalriZa.Common
{
    public enum RunningProcess
    {
        None,
        SynchronizeContents,        
        CollectContents,
        AutoBackup,
        AutoRestore,
        AutoDelete
    }
}
