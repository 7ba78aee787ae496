/*
 * Two byte constants with non-overlapping set bits, named for local and online backup stops.
 */
namespace TalriZa.Common
{
    public class AutoBackupStop
    {
        public const byte LOCAL_AUTOBACKUP_STOP = 0x07;

        public const byte ONLINE_AUTOBACKUP_STOP = 0x70;
    }
 
}
