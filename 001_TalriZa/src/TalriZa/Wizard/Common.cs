/*
 * Declares two enumerations with explicit integer values: APP_TaskType, naming kinds of task, and
 * TARGET_PART_RESULT, the outcomes of checking a target partition.
 */
using System.Windows.Controls;
using System.Windows;
using TalriZa.Common;
using Microsoft.WindowsAPICodePack.Shell;
using NBEngineLib;

namespace TalriZa.Wizard
{
    public enum APP_TaskType
    {
        eTaskNormal    = 0,
        eTaskRenteRo   = 1,
        eTaskNBShell   = 2,
        eTaskNBService = 3,
	    eTaskCommandLine = 4,
	    eTaskZentevik = 5,
	    eTaskJalriRo = 6,
	    eTaskBootableDisc = 7,
        eTaskPelvitia = 8,
    }

    /// <summary>
    /// eTargetPartitionFailed is 0, so an uninitialised TARGET_PART_RESULT reads as failed.
    /// </summary>
    public enum TARGET_PART_RESULT
    {
        eTargetPartitionFailed = 0,
        eTargetPartitionValid = 1,
        eTargetPartitionActive = 2,
        eTargetPartitionOS = 3,
        eTargetPartitionBIU = 4,
        eTargetPartitionBIUCache = 5,
        eTargetPartitionActiveImage = 6,
        eTargetPartitionActiveWithRunningOS = 7,
        eTargetHasOtherActive = 8,
        eTargetHasOtherActiveRunningOS = 9
    }
}
