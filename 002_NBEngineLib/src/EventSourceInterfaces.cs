/*
 * Declares the managed view of several COM dispatch event interfaces, one delegate per event
 * method, and two integer enums used as result codes. Each interface is matched to COM by its GUID
 * and called through IDispatch, so the runtime routes an incoming call by DispId rather than by
 * member order. An object implementing one of these interfaces receives the calls. Each delegate
 * repeats one method's parameters and marshaling, so a handler of that delegate type can take the
 * same arguments unchanged. Parameters passed by ref carry a value back to the caller, which is
 * how the query and dialog events return answers.
 */
using System.Runtime.InteropServices;

namespace NBEngineLib
{
   /// <summary>
   /// ComImport with this GUID declares an existing COM contract instead of defining a new one, and
   /// connection points are matched by this IID, so the GUID must stay identical to the one the
   /// event source advertises.
   /// </summary>
   [System.Runtime.InteropServices.ComImportAttribute()]
   [System.Runtime.InteropServices.GuidAttribute("3CBE11A4-C88F-48BB-A722-DBD12B8F95F4")]
   [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
   [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
   public interface _IInstanceManagerEvents
   {
      /// <summary>
      /// The source calls IDispatch::Invoke with these DispIds, 1 to 7, so renumbering one sends
      /// the event to a different method or to none, while reordering declarations changes nothing;
      /// InternalCall leaves the body to the runtime.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(1))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void SetJobStatus([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPara);
      /// <summary>
      /// Both strings arrive as BSTRs and are converted to managed strings; iPercentage is a plain
      /// 32-bit int with no range enforced here, so a handler should not assume 0 to 100.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(2))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void SetOverallProgress([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRemainingTime, int iPercentage);
      /// <summary>
      /// UnmanagedType.Struct marshals the argument as a VARIANT, so vPathList arrives as whatever
      /// managed object that VARIANT maps to, for example object[] for a SAFEARRAY of VARIANTs or
      /// string[] for a SAFEARRAY of BSTRs, and a handler has to test its runtime type.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(3))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void SelectPathList([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPathList);
      /// <summary>
      /// Without MarshalAs, a bool parameter on a COM interface is marshaled as VARIANT_BOOL, where
      /// -1 means true and 0 means false.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(4))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void SetForegroundWindow(bool bForegroundWindow);
      [System.Runtime.InteropServices.DispIdAttribute((int)(5))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void ExecuteCommand([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCommand);
      /// <summary>
      /// In and Out on the ref parameter copy the caller's value in and the handler's value back,
      /// so a handler answers by assigning peWizard; if it leaves it untouched, the source gets
      /// back the value it sent.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(6))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void GetActiveWizard([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardType peWizard);
      /// <summary>
      /// Works like GetActiveWizard: the handler's assignment to pePage is the answer returned to
      /// the COM caller.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(7))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void GetActivePage([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardPage pePage);
   }

   /// <summary>
   /// A separate dispatch interface with its own GUID, so receiving its event takes a connection to
   /// this IID as well; its DispId 1 does not clash with DispId 1 above because DispIds are scoped
   /// to their interface.
   /// </summary>
   [System.Runtime.InteropServices.ComImportAttribute()]
   [System.Runtime.InteropServices.GuidAttribute("881A4093-D150-42E6-B788-49D191D410EE")]
   [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
   [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
   public interface _IInstanceManagerEvents2
   {
      [System.Runtime.InteropServices.DispIdAttribute((int)(1))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void SetRunningJobProgress([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobNameProgress);
   }

   /// <summary>
   /// ComVisible(false) keeps these delegate types out of what COM sees, so they are usable only
   /// from managed code; this one matches SetRunningJobProgress of the second interface.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents2_SetRunningJobProgressEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobNameProgress);
   
   /// <summary>
   /// The delegates from here to SetOverallProgress mirror _IInstanceManagerEvents one method each,
   /// declared alphabetically rather than by DispId; keeping types, ref and marshaling identical
   /// lets a call be forwarded as is.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_ExecuteCommandEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCommand);
   
   /// <summary>
   /// The ref is what carries a handler's assignment back to the COM caller; a by-value parameter
   /// would drop the answer.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_GetActivePageEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardPage pePage);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_GetActiveWizardEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardType peWizard);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_SelectPathListEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPathList);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_SetForegroundWindowEventHandler(bool bForegroundWindow);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_SetJobStatusEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPara);
   
   /// <summary>
   /// Parameter order must match the interface exactly: path, then remaining time, then percentage.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _IInstanceManagerEvents_SetOverallProgressEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRemainingTime, int iPercentage);

   /// <summary>
   /// Dispatch interface with four events; DispId 1 takes no arguments and DispId 2 takes a
   /// LoadDrivesInfoResult.
   /// </summary>
   [System.Runtime.InteropServices.ComImportAttribute()]
   [System.Runtime.InteropServices.GuidAttribute("7F288A57-07FC-4B2D-B24D-0659DCB76DE2")]
   [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
   [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
   public interface _INBEngineEvents
   {
      [System.Runtime.InteropServices.DispIdAttribute((int)(1))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void PreLoadDrivesInfo();
      [System.Runtime.InteropServices.DispIdAttribute((int)(2))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void PostLoadDrivesInfo(LoadDrivesInfoResult eResult);
      /// <summary>
      /// C# long is 64 bits, so counts and byte totals above 2,147,483,647, such as a total size of
      /// 5,000,000,000, pass without truncation; bFinish arrives as a VARIANT_BOOL converted to
      /// bool.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(3))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void UpdateContents(long i64NoOfFiles, long i64TotalSize, long i64TotalFiles, long i64TotalFolders, bool bFinish);
      [System.Runtime.InteropServices.DispIdAttribute((int)(4))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void ImportExportJobStatus(long i64SuccessfulFiles, long i64FailedFiles, bool bFinish);
   }

   /// <summary>
   /// The four delegates below mirror _INBEngineEvents, keeping the same 64-bit long parameters.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBEngineEvents_ImportExportJobStatusEventHandler(long i64SuccessfulFiles, long i64FailedFiles, bool bFinish);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBEngineEvents_PostLoadDrivesInfoEventHandler(LoadDrivesInfoResult eResult);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBEngineEvents_PreLoadDrivesInfoEventHandler();
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBEngineEvents_UpdateContentsEventHandler(long i64NoOfFiles, long i64TotalSize, long i64TotalFiles, long i64TotalFolders, bool bFinish);

   /// <summary>
   /// Dispatch interface with two events, the first with no arguments and the second with an
   /// NB_ERROR_CODE.
   /// </summary>
   [System.Runtime.InteropServices.ComImportAttribute()]
   [System.Runtime.InteropServices.GuidAttribute("BC2883B0-2B7A-4C54-B855-6FB837D7E447")]
   [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
   [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
   public interface _INBJobEvents
   {
      [System.Runtime.InteropServices.DispIdAttribute((int)(1))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void PreOpenBackup();
      /// <summary>
      /// An enum parameter is passed as its underlying integer with no check, so a value that
      /// matches no named member still arrives unchanged.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(2))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void PostOpenBackup(NB_ERROR_CODE eResult);
   }

   /// <summary>
   /// In() on a by-value parameter states the default direction and changes no marshaling.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBJobEvents_PostOpenBackupEventHandler([System.Runtime.InteropServices.In()] NB_ERROR_CODE eResult);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBJobEvents_PreOpenBackupEventHandler();

   /// <summary>
   /// Dispatch interface with three events; only ShowDialog returns a value to its caller.
   /// </summary>
   [System.Runtime.InteropServices.ComImportAttribute()]
   [System.Runtime.InteropServices.GuidAttribute("B439512E-A960-4305-B8DC-A892DE9CDC08")]
   [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
   [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
   public interface _INBRemoteHostEvents
   {
      [System.Runtime.InteropServices.DispIdAttribute((int)(1))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE eType);
      /// <summary>
      /// Both strings arrive as BSTRs; uResID stays an unsigned 32-bit value and eIconType arrives
      /// as its underlying integer.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(2))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void AddLogMsg([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogMsg, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrMsgTime, LOG_ICON_TYPE eIconType, uint uResID);
      /// <summary>
      /// The variant argument is marshaled as a VARIANT and the handler's choice goes back through
      /// pResult; ComAliasName only records the type library's alias name and does not alter
      /// marshaling. NB_DLG_RESULT_TYPE has no member equal to 0, so if the caller sends 0 and the
      /// handler assigns nothing, 0 comes back and matches no named result.
      /// </summary>
      [System.Runtime.InteropServices.DispIdAttribute((int)(3))]
      [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
      void ShowDialog(NB_REMOTE_HOST_PROPERTY_TYPE eType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object variant, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.NB_DLG_RESULT_TYPE")] ref NB_DLG_RESULT_TYPE pResult);
   }

   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBRemoteHostEvents_AddLogMsgEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogMsg, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrMsgTime, LOG_ICON_TYPE eIconType, uint uResID);
   
   /// <summary>
   /// ComAliasName here is the same attribute as ComAliasNameAttribute on the interface, written
   /// without the suffix C# allows.
   /// </summary>
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBRemoteHostEvents_ShowDialogEventHandler(NB_REMOTE_HOST_PROPERTY_TYPE eType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object variant, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.ComAliasName("NBEngineLib.NB_DLG_RESULT_TYPE")] ref NB_DLG_RESULT_TYPE pResult);
   
   [System.Runtime.InteropServices.ComVisibleAttribute((bool)(false))]
   public delegate void _INBRemoteHostEvents_UpdateStatusEventHandler(NB_REMOTE_HOST_PROPERTY_TYPE eType);
    /// <summary>
    /// Named member values run from 10 down to -27, declared in descending order, with one extra
    /// member reusing a value; any other int can still be cast to this type.
    /// </summary>
    public enum __MIDL___MIDL_itf_NBEngine_0001_0064_0001
    {
        DRIVE_END_PARTITION = 10,
        DRIVE_RESTORE_SUCCESS_PARTIAL = 9,
        DRIVE_VOLUME_VERIFY_ERROR = 8,
        DRIVE_END_OF_FILE_REGION = 7,
        DRIVE_SKIP_FILE = 6,
        DRIVE_LAST_FILE = 5,
        DRIVE_VERIFY_SUCCESS_FILES_MODIFIED = 4,
        DRIVE_VERIFY_ALL_SUCCESS = 3,
        DRIVE_END_PROCESS = 2,
        DRIVE_END_FILE = 1,
        DRIVE_SUCCESS = 0,
        /// <summary>
        /// DRIVE_ERROR and DRIVE_NULL both equal -1, so comparing with either matches the same
        /// value and a switch cannot list both as case labels.
        /// </summary>
        DRIVE_ERROR = -1,
        DRIVE_NOT_NEROIMAGE = -2,
        DRIVE_IMAGE_NOT_FOUND = -3,
        DRIVE_IMAGE_ERROR = -4,
        DRIVE_ACCESS_DENIED = -5,
        DRIVE_CANNOT_LOCK = -6,
        DRIVE_INVALID_POS = -7,
        DRIVE_WRITE_ERROR = -8,
        DRIVE_READ_ERROR = -9,
        DRIVE_CANNOT_CREATE_PRIMARY = -10,
        DRIVE_CANNOT_CREATE_LOGICAL = -11,
        DRIVE_CANNOT_CREATE_PARTITION = -12,
        DRIVE_OVERLAPING_WITH_EXISTING = -13,
        DRIVE_TARGET_HAS_SMALLER_SIZE = -14,
        DRIVE_INVALID_PARTITION_NUMBER = -15,
        DRIVE_MEMORY_ERROR = -16,
        DRIVE_CANNOT_UNLOCK = -17,
        DRIVE_VERIFY_NOT_POSIBLE = -18,
        DRIVE_INVALID_PARAMETERS = -19,
        DRIVE_PROCESS_CANCEL_BY_USER = -20,
        DRIVE_LETTER_NOT_FOUND = -21,
        DRIVE_INSUFFICIENT_FILE_SIZE = -22,
        DRIVE_DISK_TYPE_NOT_SUPPORTED = -23,
        DRIVE_IMAGE_DATA_ERROR = -24,
        DRIVE_CANNOT_CREATE_EXTENDED = -25,
        DRIVE_CREATE_LOGICAL = -26,
        DRIVE_CANNOT_DELETE_PARTITION = -27,
        /// <summary>
        /// Because this member shares -1, converting -1 to text may give either name, so code
        /// should compare values rather than names.
        /// </summary>
        DRIVE_NULL = -1,
    }

    /// <summary>
    /// Values 1 to 17 are contiguous and the last is 25, so 18 to 24 are not named: Enum.IsDefined
    /// returns false for 20, though casting 20 still succeeds.
    /// </summary>
    public enum NB_DLG_RESULT_TYPE
    {
        NB_DLG_RESULT_OK = 1,
        NB_DLG_RESULT_CANCEL = 2,
        NB_DLG_RESULT_ABORT = 3,
        NB_DLG_RESULT_RETRY = 4,
        NB_DLG_RESULT_IGNORE = 5,
        NB_DLG_RESULT_YES = 6,
        NB_DLG_RESULT_NO = 7,
        NB_DLG_RESULT_CLOSE = 8,
        NB_DLG_RESULT_HELP = 9,
        NB_DLG_RESULT_TRYAGAIN = 10,
        NB_DLG_RESULT_CONTINUE = 11,
        NB_DLG_RESULT_YESTOALL = 12,
        NB_DLG_RESULT_PEER_DENY = 13,
        NB_DLG_RESULT_PEER_ACCEPT = 14,
        NB_DLG_RESULT_PEER_ALWAYS_ACCEPT = 15,
        NB_DLG_RESULT_USER_LOGIN_OK = 16,
        NB_DLG_RESULT_USER_LOGIN_CANCEL = 17,
        /// <summary>
        /// Adding a member with a value already in use would create a second name for it and break
        /// any switch that lists both.
        /// </summary>
        NB_DLG_RESULT_APPLY = 25,
    }
}
