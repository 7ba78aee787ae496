namespace NBBridgeLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch event interface of the bridge (IID as looked up by the event provider). No code in
    /// this code base raises or handles these events, so each method carries what its name asks
    /// for: a log line, a string by resource id, a size written as text, the file being handled.
    /// </summary>
    [ComImport, Guid("65A9AF65-04C4-4868-9D95-05066D870C06")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _INBBridgeEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void AddLogMsg([MarshalAs(UnmanagedType.BStr)] string bstrLogMsg);

        /// <summary>
        /// The handler writes the text into pbstrText; the bridge reads it back.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void LoadString(uint uResID, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrText);

        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void GetSizeString(long i64Size, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrSize);

        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void GetKBSizeString(long i64Size, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrSize);

        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateFileName([MarshalAs(UnmanagedType.BStr)] string bstrFileName);
    }

    [ComVisible(false)]
    public delegate void _INBBridgeEvents_AddLogMsgEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrLogMsg);

    [ComVisible(false)]
    public delegate void _INBBridgeEvents_LoadStringEventHandler(uint uResID, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrText);

    [ComVisible(false)]
    public delegate void _INBBridgeEvents_GetSizeStringEventHandler(long i64Size, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrSize);

    [ComVisible(false)]
    public delegate void _INBBridgeEvents_GetKBSizeStringEventHandler(long i64Size, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrSize);

    [ComVisible(false)]
    public delegate void _INBBridgeEvents_UpdateFileNameEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrFileName);

    /// <summary>
    /// Event interface served by _INBBridgeEvents_EventProvider. Its members are the provider's
    /// add and remove pairs, one pair per event of _INBBridgeEvents.
    /// </summary>
    [ComEventInterface(typeof(_INBBridgeEvents), typeof(_INBBridgeEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBBridgeEvents_Event
    {
        void add_AddLogMsg(_INBBridgeEvents_AddLogMsgEventHandler RHS);

        void remove_AddLogMsg(_INBBridgeEvents_AddLogMsgEventHandler RHS);

        void add_LoadString(_INBBridgeEvents_LoadStringEventHandler RHS);

        void remove_LoadString(_INBBridgeEvents_LoadStringEventHandler RHS);

        void add_GetSizeString(_INBBridgeEvents_GetSizeStringEventHandler RHS);

        void remove_GetSizeString(_INBBridgeEvents_GetSizeStringEventHandler RHS);

        void add_GetKBSizeString(_INBBridgeEvents_GetKBSizeStringEventHandler RHS);

        void remove_GetKBSizeString(_INBBridgeEvents_GetKBSizeStringEventHandler RHS);

        void add_UpdateFileName(_INBBridgeEvents_UpdateFileNameEventHandler RHS);

        void remove_UpdateFileName(_INBBridgeEvents_UpdateFileNameEventHandler RHS);
    }

    /// <summary>
    ///_INBBridgeEvents SinkHelper. The provider advises one sink per handler, so only the
    /// delegate it was created for is set and the other callbacks do nothing.
    ///</summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _INBBridgeEvents_SinkHelper : _INBBridgeEvents
    {
        public _INBBridgeEvents_AddLogMsgEventHandler m_AddLogMsgDelegate;

        public _INBBridgeEvents_LoadStringEventHandler m_LoadStringDelegate;

        public _INBBridgeEvents_GetSizeStringEventHandler m_GetSizeStringDelegate;

        public _INBBridgeEvents_GetKBSizeStringEventHandler m_GetKBSizeStringDelegate;

        public _INBBridgeEvents_UpdateFileNameEventHandler m_UpdateFileNameDelegate;

        public int m_dwCookie;

        public void AddLogMsg(string a)
        {
            if ((this.m_AddLogMsgDelegate != null))
            {
                this.m_AddLogMsgDelegate(a);
            }
        }

        public void LoadString(uint a, ref string b)
        {
            if ((this.m_LoadStringDelegate != null))
            {
                this.m_LoadStringDelegate(a, ref b);
            }
        }

        public void GetSizeString(long a, ref string b)
        {
            if ((this.m_GetSizeStringDelegate != null))
            {
                this.m_GetSizeStringDelegate(a, ref b);
            }
        }

        public void GetKBSizeString(long a, ref string b)
        {
            if ((this.m_GetKBSizeStringDelegate != null))
            {
                this.m_GetKBSizeStringDelegate(a, ref b);
            }
        }

        public void UpdateFileName(string a)
        {
            if ((this.m_UpdateFileNameDelegate != null))
            {
                this.m_UpdateFileNameDelegate(a);
            }
        }

        internal _INBBridgeEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_AddLogMsgDelegate = null;
            this.m_LoadStringDelegate = null;
            this.m_GetSizeStringDelegate = null;
            this.m_GetKBSizeStringDelegate = null;
            this.m_UpdateFileNameDelegate = null;
        }
    }
}
