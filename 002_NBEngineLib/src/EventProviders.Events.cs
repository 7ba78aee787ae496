namespace NBEngineLib
{
    // The event parts of the providers whose other parts only hold add_X and remove_X: each event
    // of the _Event interface is routed to that pair.

    internal sealed partial class _INBEngineEvents_EventProvider
    {
        event _INBEngineEvents_PreLoadDrivesInfoEventHandler _INBEngineEvents_Event.PreLoadDrivesInfo
        {
            add { this.add_PreLoadDrivesInfo(value); }
            remove { this.remove_PreLoadDrivesInfo(value); }
        }

        event _INBEngineEvents_PostLoadDrivesInfoEventHandler _INBEngineEvents_Event.PostLoadDrivesInfo
        {
            add { this.add_PostLoadDrivesInfo(value); }
            remove { this.remove_PostLoadDrivesInfo(value); }
        }

        event _INBEngineEvents_UpdateContentsEventHandler _INBEngineEvents_Event.UpdateContents
        {
            add { this.add_UpdateContents(value); }
            remove { this.remove_UpdateContents(value); }
        }

        event _INBEngineEvents_ImportExportJobStatusEventHandler _INBEngineEvents_Event.ImportExportJobStatus
        {
            add { this.add_ImportExportJobStatus(value); }
            remove { this.remove_ImportExportJobStatus(value); }
        }
    }

    internal sealed partial class _IInstanceManagerEvents_EventProvider
    {
        event _IInstanceManagerEvents_SetJobStatusEventHandler _IInstanceManagerEvents_Event.SetJobStatus
        {
            add { this.add_SetJobStatus(value); }
            remove { this.remove_SetJobStatus(value); }
        }

        event _IInstanceManagerEvents_SetOverallProgressEventHandler _IInstanceManagerEvents_Event.SetOverallProgress
        {
            add { this.add_SetOverallProgress(value); }
            remove { this.remove_SetOverallProgress(value); }
        }

        event _IInstanceManagerEvents_SelectPathListEventHandler _IInstanceManagerEvents_Event.SelectPathList
        {
            add { this.add_SelectPathList(value); }
            remove { this.remove_SelectPathList(value); }
        }

        event _IInstanceManagerEvents_SetForegroundWindowEventHandler _IInstanceManagerEvents_Event.SetForegroundWindow
        {
            add { this.add_SetForegroundWindow(value); }
            remove { this.remove_SetForegroundWindow(value); }
        }

        event _IInstanceManagerEvents_ExecuteCommandEventHandler _IInstanceManagerEvents_Event.ExecuteCommand
        {
            add { this.add_ExecuteCommand(value); }
            remove { this.remove_ExecuteCommand(value); }
        }

        event _IInstanceManagerEvents_GetActiveWizardEventHandler _IInstanceManagerEvents_Event.GetActiveWizard
        {
            add { this.add_GetActiveWizard(value); }
            remove { this.remove_GetActiveWizard(value); }
        }

        event _IInstanceManagerEvents_GetActivePageEventHandler _IInstanceManagerEvents_Event.GetActivePage
        {
            add { this.add_GetActivePage(value); }
            remove { this.remove_GetActivePage(value); }
        }
    }

    internal sealed partial class _IInstanceManagerEvents2_EventProvider
    {
        event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler _IInstanceManagerEvents2_Event.SetRunningJobProgress
        {
            add { this.add_SetRunningJobProgress(value); }
            remove { this.remove_SetRunningJobProgress(value); }
        }
    }

    internal sealed partial class _INBJobEvents_EventProvider
    {
        event _INBJobEvents_PreOpenBackupEventHandler _INBJobEvents_Event.PreOpenBackup
        {
            add { this.add_PreOpenBackup(value); }
            remove { this.remove_PreOpenBackup(value); }
        }

        event _INBJobEvents_PostOpenBackupEventHandler _INBJobEvents_Event.PostOpenBackup
        {
            add { this.add_PostOpenBackup(value); }
            remove { this.remove_PostOpenBackup(value); }
        }
    }

    internal sealed partial class _INBRemoteHostEvents_EventProvider
    {
        event _INBRemoteHostEvents_UpdateStatusEventHandler _INBRemoteHostEvents_Event.UpdateStatus
        {
            add { this.add_UpdateStatus(value); }
            remove { this.remove_UpdateStatus(value); }
        }

        event _INBRemoteHostEvents_AddLogMsgEventHandler _INBRemoteHostEvents_Event.AddLogMsg
        {
            add { this.add_AddLogMsg(value); }
            remove { this.remove_AddLogMsg(value); }
        }

        event _INBRemoteHostEvents_ShowDialogEventHandler _INBRemoteHostEvents_Event.ShowDialog
        {
            add { this.add_ShowDialog(value); }
            remove { this.remove_ShowDialog(value); }
        }
    }
}
