namespace NBEngineLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    ///_INBEngineEvents_Event Interface. The runtime creates the named provider on the first
    /// handler added, and the provider advises a sink on the engine's connection point.
    ///</summary>
    [ComEventInterface(typeof(_INBEngineEvents), typeof(_INBEngineEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBEngineEvents_Event
    {
        event _INBEngineEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo;

        event _INBEngineEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo;

        event _INBEngineEvents_UpdateContentsEventHandler UpdateContents;

        event _INBEngineEvents_ImportExportJobStatusEventHandler ImportExportJobStatus;
    }

    /// <summary>
    ///_IInstanceManagerEvents_Event Interface.
    ///</summary>
    [ComEventInterface(typeof(_IInstanceManagerEvents), typeof(_IInstanceManagerEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IInstanceManagerEvents_Event
    {
        event _IInstanceManagerEvents_SetJobStatusEventHandler SetJobStatus;

        event _IInstanceManagerEvents_SetOverallProgressEventHandler SetOverallProgress;

        event _IInstanceManagerEvents_SelectPathListEventHandler SelectPathList;

        event _IInstanceManagerEvents_SetForegroundWindowEventHandler SetForegroundWindow;

        event _IInstanceManagerEvents_ExecuteCommandEventHandler ExecuteCommand;

        event _IInstanceManagerEvents_GetActiveWizardEventHandler GetActiveWizard;

        event _IInstanceManagerEvents_GetActivePageEventHandler GetActivePage;
    }

    /// <summary>
    ///_IInstanceManagerEvents2_Event Interface.
    ///</summary>
    [ComEventInterface(typeof(_IInstanceManagerEvents2), typeof(_IInstanceManagerEvents2_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IInstanceManagerEvents2_Event
    {
        event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler SetRunningJobProgress;
    }

    /// <summary>
    ///_INBJobEvents_Event Interface.
    ///</summary>
    [ComEventInterface(typeof(_INBJobEvents), typeof(_INBJobEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBJobEvents_Event
    {
        event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;

        event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
    }

    /// <summary>
    ///_INBRemoteHostEvents_Event Interface.
    ///</summary>
    [ComEventInterface(typeof(_INBRemoteHostEvents), typeof(_INBRemoteHostEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBRemoteHostEvents_Event
    {
        event _INBRemoteHostEvents_UpdateStatusEventHandler UpdateStatus;

        event _INBRemoteHostEvents_AddLogMsgEventHandler AddLogMsg;

        event _INBRemoteHostEvents_ShowDialogEventHandler ShowDialog;
    }

    /// <summary>
    ///_IHistoryListEvents_Event Interface.
    ///</summary>
    [ComEventInterface(typeof(_IHistoryListEvents), typeof(_IHistoryListEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IHistoryListEvents_Event
    {
        event _IHistoryListEvents_PreLoadBackupsEventHandler PreLoadBackups;

        event _IHistoryListEvents_PostLoadBackupsEventHandler PostLoadBackups;
    }

    /// <summary>
    ///_IInstanceManagerEvents SinkHelper. One sink is advised per handler, so only the delegate
    /// it was created for is set and the other callbacks do nothing.
    ///</summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IInstanceManagerEvents_SinkHelper : _IInstanceManagerEvents
    {
        public _IInstanceManagerEvents_SetJobStatusEventHandler m_SetJobStatusDelegate;

        public _IInstanceManagerEvents_SetOverallProgressEventHandler m_SetOverallProgressDelegate;

        public _IInstanceManagerEvents_SelectPathListEventHandler m_SelectPathListDelegate;

        public _IInstanceManagerEvents_SetForegroundWindowEventHandler m_SetForegroundWindowDelegate;

        public _IInstanceManagerEvents_ExecuteCommandEventHandler m_ExecuteCommandDelegate;

        public _IInstanceManagerEvents_GetActiveWizardEventHandler m_GetActiveWizardDelegate;

        public _IInstanceManagerEvents_GetActivePageEventHandler m_GetActivePageDelegate;

        public int m_dwCookie;

        public void SetJobStatus(string a)
        {
            if ((this.m_SetJobStatusDelegate != null))
            {
                this.m_SetJobStatusDelegate(a);
            }
        }

        public void SetOverallProgress(string a, string b, int c)
        {
            if ((this.m_SetOverallProgressDelegate != null))
            {
                this.m_SetOverallProgressDelegate(a, b, c);
            }
        }

        public void SelectPathList(object a)
        {
            if ((this.m_SelectPathListDelegate != null))
            {
                this.m_SelectPathListDelegate(a);
            }
        }

        public void SetForegroundWindow(bool a)
        {
            if ((this.m_SetForegroundWindowDelegate != null))
            {
                this.m_SetForegroundWindowDelegate(a);
            }
        }

        public void ExecuteCommand(string a)
        {
            if ((this.m_ExecuteCommandDelegate != null))
            {
                this.m_ExecuteCommandDelegate(a);
            }
        }

        /// <summary>
        /// The value is in/out: whatever the handler leaves in it goes back to the engine, and
        /// with no handler the engine's own value is returned unchanged.
        /// </summary>
        public void GetActiveWizard(ref WizardType a)
        {
            if ((this.m_GetActiveWizardDelegate != null))
            {
                this.m_GetActiveWizardDelegate(ref a);
            }
        }

        public void GetActivePage(ref WizardPage a)
        {
            if ((this.m_GetActivePageDelegate != null))
            {
                this.m_GetActivePageDelegate(ref a);
            }
        }

        internal _IInstanceManagerEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_SetJobStatusDelegate = null;
            this.m_SetOverallProgressDelegate = null;
            this.m_SelectPathListDelegate = null;
            this.m_SetForegroundWindowDelegate = null;
            this.m_ExecuteCommandDelegate = null;
            this.m_GetActiveWizardDelegate = null;
            this.m_GetActivePageDelegate = null;
        }
    }

    /// <summary>
    ///_INBRemoteHostEvents SinkHelper.
    ///</summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _INBRemoteHostEvents_SinkHelper : _INBRemoteHostEvents
    {
        public _INBRemoteHostEvents_UpdateStatusEventHandler m_UpdateStatusDelegate;

        public _INBRemoteHostEvents_AddLogMsgEventHandler m_AddLogMsgDelegate;

        public _INBRemoteHostEvents_ShowDialogEventHandler m_ShowDialogDelegate;

        public int m_dwCookie;

        public void UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE a)
        {
            if ((this.m_UpdateStatusDelegate != null))
            {
                this.m_UpdateStatusDelegate(a);
            }
        }

        public void AddLogMsg(string a, string b, LOG_ICON_TYPE c, uint d)
        {
            if ((this.m_AddLogMsgDelegate != null))
            {
                this.m_AddLogMsgDelegate(a, b, c, d);
            }
        }

        /// <summary>
        /// The answer travels back in c; with no handler the engine reads back what it sent.
        /// </summary>
        public void ShowDialog(NB_REMOTE_HOST_PROPERTY_TYPE a, object b, ref NB_DLG_RESULT_TYPE c)
        {
            if ((this.m_ShowDialogDelegate != null))
            {
                this.m_ShowDialogDelegate(a, b, ref c);
            }
        }

        internal _INBRemoteHostEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_UpdateStatusDelegate = null;
            this.m_AddLogMsgDelegate = null;
            this.m_ShowDialogDelegate = null;
        }
    }

    /// <summary>
    ///_INBJobEvents SinkHelper.
    ///</summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _INBJobEvents_SinkHelper : _INBJobEvents
    {
        public _INBJobEvents_PreOpenBackupEventHandler m_PreOpenBackupDelegate;

        public _INBJobEvents_PostOpenBackupEventHandler m_PostOpenBackupDelegate;

        public int m_dwCookie;

        public void PreOpenBackup()
        {
            if ((this.m_PreOpenBackupDelegate != null))
            {
                this.m_PreOpenBackupDelegate();
            }
        }

        public void PostOpenBackup(NB_ERROR_CODE a)
        {
            if ((this.m_PostOpenBackupDelegate != null))
            {
                this.m_PostOpenBackupDelegate(a);
            }
        }

        internal _INBJobEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_PreOpenBackupDelegate = null;
            this.m_PostOpenBackupDelegate = null;
        }
    }
}
