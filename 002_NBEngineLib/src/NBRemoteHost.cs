namespace NBEngineLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass wrapper for a remote host (FTP, mail): "new NBRemoteHost()" activates the registered
    /// COM class by this GUID, and its status, log and dialog requests arrive through
    /// _INBRemoteHostEvents.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("86780CDE-AE10-48C2-AA18-008A8593819D"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("NBEngineLib._INBRemoteHostEvents\0\0")]
    public class NBRemoteHostClass : INBRemoteHost, NBRemoteHost, _INBRemoteHostEvents_Event
    {
        public virtual extern event _INBRemoteHostEvents_UpdateStatusEventHandler UpdateStatus;
        public virtual extern event _INBRemoteHostEvents_AddLogMsgEventHandler AddLogMsg;
        public virtual extern event _INBRemoteHostEvents_ShowDialogEventHandler ShowDialog;

        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetProperty([In] NB_REMOTE_HOST_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([In] NB_REMOTE_HOST_PROPERTY_TYPE eType);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCollection([In] NB_REMOTE_HOST_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_REMOTE_HOST_COLLECTION_TYPE eType);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Execute([In] NB_REMOTE_HOST_OPERATION_TYPE eType);
    }
}
