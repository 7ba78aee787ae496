/*
 * Declares the managed side of a native engine's COM type library: event plumbing for history-list
 * notifications, directory-entry and image-file interfaces, creatable coclass wrappers, and the
 * enums they pass. Callers subscribe to PreLoadBackups or PostLoadBackups on
 * _IHistoryListEvents_EventProvider. The first subscription looks up the connection point on the
 * COM source. Each handler then gets its own _IHistoryListEvents_SinkHelper, which is advised to
 * that point and keeps the cookie needed to unadvise it. The source calls the sink, which forwards
 * the call to the stored delegate. Removing the last sink, or calling Dispose, unadvises and
 * releases the connection point, and the next subscription starts over.
 */
namespace NBEngineLib {

/// <summary>
/// Receives callbacks from the COM source on the events interface. One instance is created per
/// subscribed handler, and only one of its two delegate fields is set, so a call for the other
/// event does nothing on that sink.
/// </summary>
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
public sealed class _IHistoryListEvents_SinkHelper : _IHistoryListEvents {
    
    /// <summary>
    /// Set by the PreLoadBackups add accessor; left null on sinks created for PostLoadBackups.
    /// </summary>
    public _IHistoryListEvents_PreLoadBackupsEventHandler m_PreLoadBackupsDelegate;
    
    public _IHistoryListEvents_PostLoadBackupsEventHandler m_PostLoadBackupsDelegate;
    
    /// <summary>
    /// Cookie returned by IConnectionPoint.Advise for this sink. Unadvise needs exactly this value
    /// to disconnect it, which is why each sink keeps its own.
    /// </summary>
    public int m_dwCookie;
    
    /// <summary>
    /// Called by the COM source. The null check lets a sink created for PostLoadBackups ignore this
    /// call.
    /// </summary>
    public void PreLoadBackups() {
        if ((this.m_PreLoadBackupsDelegate != null)) {
            this.m_PreLoadBackupsDelegate();
        }
    }
    
    /// <summary>
    /// Passes the engine's error code through unchanged to the handler, if this sink holds one.
    /// </summary>
    public void PostLoadBackups(NB_ERROR_CODE errorCode) {
        if ((this.m_PostLoadBackupsDelegate != null)) {
            this.m_PostLoadBackupsDelegate(errorCode);
        }
    }
    
    /// <summary>
    /// Internal, so sinks are made only inside this assembly. Cookie and delegates stay empty until
    /// the add accessor fills them after Advise returns, so a callback arriving in that gap finds a
    /// null delegate and does nothing.
    /// </summary>
    internal _IHistoryListEvents_SinkHelper() {
        this.m_dwCookie = 0;
        this.m_PreLoadBackupsDelegate = null;
        this.m_PostLoadBackupsDelegate = null;
    }
}

internal sealed partial class _IHistoryListEvents_EventProvider : _IHistoryListEvents_Event, System.IDisposable {
    
    /// <summary>
    /// Held weakly so the provider does not keep the COM source alive. Init reads Target, so the
    /// source must still be reachable when the first handler is added.
    /// </summary>
    private System.WeakReference m_wkConnectionPointContainer;
    
    /// <summary>
    /// One sink per added handler, in the order they were added; remove scans it from the start.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    /// <summary>
    /// Null until the first add, and null again after the last sink is removed or Dispose runs. A
    /// null value is what makes the next add call Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    /// <summary>
    /// Asks the source's IConnectionPointContainer for the connection point of the events
    /// interface, whose IID is built from the byte array, then starts an empty sink list.
    /// </summary>
    private void Init() {
        System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = default(System.Runtime.InteropServices.ComTypes.IConnectionPoint);
        System.Guid interfaceId = new System.Guid(new byte[] {
                152,
                137,
                133,
                88,
                244,
                221,
                242,
                79,
                169,
                79,
                48,
                239,
                83,
                0,
                37,
                142});
        ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref interfaceId, out connectionPoint);
        this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(connectionPoint));
        this.m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    
    /// <summary>
    /// Each add advises a new sink, even when the same delegate is added again. Adding a handler
    /// twice therefore makes the source call it twice, and it takes two removes to detach it.
    /// </summary>
    public event _IHistoryListEvents_PreLoadBackupsEventHandler PreLoadBackups {
        add {
            bool lockTaken = false;
            try {
                // Monitor.Enter with lockTaken means the Exit in finally runs only if the lock was
                // actually acquired.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IHistoryListEvents_SinkHelper sinkHelper = new _IHistoryListEvents_SinkHelper();
                int cookie = 0;
                // Advise happens before the sink is stored. If Advise throws, the sink never
                // enters the list, so no cookie is left behind to unadvise.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PreLoadBackupsDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        // Finds the first sink whose PreLoadBackups delegate equals the given one. Sinks made for
        // PostLoadBackups have a null slot here and are skipped. Removing a delegate that is not
        // found, or removing after Dispose, changes nothing.
        remove {
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        for (; (index < count); index = index + 1) {
                            _IHistoryListEvents_SinkHelper sinkHelper = ((_IHistoryListEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_PreLoadBackupsDelegate != null) 
                                        && sinkHelper.m_PreLoadBackupsDelegate.Equals(value))) {
                                // The sink leaves the list first, then is disconnected with the
                                // cookie stored on it.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // count is the size before RemoveAt, so count > 1 means other
                                // sinks remain and the connection point stays open. Example: with
                                // two sinks, count is 2 and the loop just breaks. With one sink,
                                // count is 1 and the lines below release the connection point.
                                if ((count > 1)) {
                                    break;
                                }
                                // The last sink is gone: release the connection point and drop the
                                // list. This returns the provider to its initial state, so the
                                // next add runs Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
    
    /// <summary>
    /// Same pattern as PreLoadBackups, but the new sink carries only the PostLoadBackups delegate.
    /// </summary>
    public event _IHistoryListEvents_PostLoadBackupsEventHandler PostLoadBackups {
        add {
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IHistoryListEvents_SinkHelper sinkHelper = new _IHistoryListEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PostLoadBackupsDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        // Matches only on the PostLoadBackups slot, so a handler added for the other event is
        // never removed here, even if it is the same delegate.
        remove {
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count)) {
                        for (; (index < count); index = index + 1) {
                            _IHistoryListEvents_SinkHelper sinkHelper = ((_IHistoryListEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_PostLoadBackupsDelegate != null) 
                                        && sinkHelper.m_PostLoadBackupsDelegate.Equals(value))) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // Same rule as the PreLoadBackups remove: only removing the sole
                                // remaining sink releases the connection point.
                                if ((count > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
    
    /// <summary>
    /// The argument is cast to IConnectionPointContainer immediately, so an object lacking that
    /// interface fails here with InvalidCastException rather than on the first add. No connection
    /// is made until a handler is added.
    /// </summary>
    public _IHistoryListEvents_EventProvider(object connectionPointContainer) {
        this.m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer)), false);
    }
    
    /// <summary>
    /// Unadvises every sink still connected and releases the connection point, so the source
    /// stops calling handlers that were never removed.
    /// </summary>
    public void Dispose() {
        bool lockTaken = false;
        try {
            System.Threading.Monitor.Enter(this, ref lockTaken);
            // Nothing to do when no handler was ever added, or when the last one was already
            // removed.
            if ((this.m_ConnectionPoint != null)) {
                // Unadvises each remaining sink with its own cookie. Handlers of both events share
                // this one list.
                foreach (_IHistoryListEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers) {
                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
        }
        catch (System.Exception) {
        }
        finally {
            if (lockTaken) {
                System.Threading.Monitor.Exit(this);
            }
        }
        // Runs after the lock is released, whether or not the cleanup above threw.
        System.GC.SuppressFinalize(this);
    }
}

/// <summary>
/// IUnknown-based interface: the runtime builds its vtable from the members declared here, in
/// order. The base members are therefore declared again with new, in the base interface's order,
/// ahead of the ones this interface adds. Reordering or dropping any of them would shift every
/// later slot.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
[System.Runtime.InteropServices.Guid("D59F0BF8-E87E-4DF8-8922-D7B340105F95")]
public interface INBDirectory : INBDirectoryEntry {
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    new string GetWinName();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    new string GetDosName();
    
    new long GetFileSize();
    
    new bool IsDirectory();
    
    new uint GetFileAttribute();
    
    /// <summary>
    /// UnmanagedType.Struct on an object return marshals a VARIANT. The caller gets whatever the
    /// variant holds, boxed as object, and must check its type.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    new object GetCreateDate();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    new object GetModifiedDate();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    new string GetPath();
    
    new uint GetRestoreFlags();
    
    new void SetRestoreFlags([System.Runtime.InteropServices.In()] uint dwFlags);
    
    /// <summary>
    /// Returns another INBDirectory, so entries can be walked as a tree through GetNext, GetChild
    /// and HasChild.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    INBDirectory GetNext();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    INBDirectory GetChild();
    
    bool HasChild();
    
    long GetFilesCounts();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    INBDirectory GetChildForGenerateDirTree();
}

/// <summary>
/// Its member order is the vtable layout that INBDirectory repeats, so the two declarations must
/// change together.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
[System.Runtime.InteropServices.Guid("4141F2A2-3753-447D-89AF-C63426CFE501")]
public interface INBDirectoryEntry {
    
    /// <summary>
    /// BStr return: the marshaler converts the native BSTR into a managed string and frees the
    /// native copy.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetWinName();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetDosName();
    
    long GetFileSize();
    
    bool IsDirectory();
    
    uint GetFileAttribute();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    object GetCreateDate();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    object GetModifiedDate();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetPath();
    
    uint GetRestoreFlags();
    
    void SetRestoreFlags([System.Runtime.InteropServices.In()] uint dwFlags);
}

/// <summary>
/// Dual interface: callable through its vtable or through IDispatch using the DispId on each
/// member. Late-bound callers depend on those DispIds staying as they are.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("88C7CA37-BCA5-4AA4-BAD6-F4D31439B2C6")]
public interface INBImageFile {
    
    /// <summary>
    /// The outcome comes back as an NBImageFileResult value, and the eFlag argument takes an
    /// NBImageFileFlag value.
    /// </summary>
    [return: System.Runtime.InteropServices.ComAliasName("NBEngineLib.NBImageFileResult")]
    [System.Runtime.InteropServices.DispId(1)]
    NBImageFileResult Initialize([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("NBEngineLib.NBImageFileFlag")] NBImageFileFlag eFlag);
    
    [System.Runtime.InteropServices.DispId(2)]
    void Uninitialize();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    [System.Runtime.InteropServices.DispId(3)]
    INBDirectory GetRoot();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(4)]
    object Abort([System.Runtime.InteropServices.In()] bool isBlock);
    
    /// <summary>
    /// The out bool is a second result set by the native call alongside the returned entry, and it
    /// is valid only after the call returns.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    [System.Runtime.InteropServices.DispId(5)]
    INBDirectory GetSingleItem([System.Runtime.InteropServices.In()] long i64FileRefNo, out bool pIsInItemTree);
}

/// <summary>
/// Properties are selected by an enum value and passed as VARIANTs in both directions, so one pair
/// of methods serves every property kind. The code here does not fix the value type for each kind.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("B5F911B4-C10B-4A25-ADA6-62FED62320DA")]
public interface INBKeyValueItem {
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(1)]
    object GetProperty([System.Runtime.InteropServices.In()] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);
    
    [System.Runtime.InteropServices.DispId(2)]
    void SetProperty([System.Runtime.InteropServices.In()] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
}

[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("C3FE9F3A-E360-4070-B588-C21FC21C4A73")]
public interface INBReason {
    
    /// <summary>
    /// Shares its name with object.GetType, but on this interface it returns a VARIANT, not a
    /// System.Type.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(1)]
    object GetType();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(2)]
    object GetValue();
}

/// <summary>
/// Same get/set-by-enum pattern as INBKeyValueItem, keyed by NB_PATH_ITEM_PROPERTY.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("A18D5C87-AC24-42F9-958A-223E2ADC3FE6")]
public interface IPathItem {
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(1)]
    object GetProperty([System.Runtime.InteropServices.In()] NB_PATH_ITEM_PROPERTY eType);
    
    [System.Runtime.InteropServices.DispId(2)]
    void SetProperty([System.Runtime.InteropServices.In()] NB_PATH_ITEM_PROPERTY eType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
}

/// <summary>
/// Adds collection slots next to the property slots. Collections travel as raw IUnknown objects, so
/// callers cast the result to the collection interface they expect.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("E4EF3EF0-D008-4617-910F-A3053FAB0104")]
public interface IPathListItem {
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(1)]
    object GetProperty([System.Runtime.InteropServices.In()] NB_PATHLIST_ITEM_PROPERTY eType);
    
    [System.Runtime.InteropServices.DispId(2)]
    void SetProperty([System.Runtime.InteropServices.In()] NB_PATHLIST_ITEM_PROPERTY eType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
    [System.Runtime.InteropServices.DispId(3)]
    object GetCollection([System.Runtime.InteropServices.In()] NB_PATHLIST_ITEM_COLLECTION eType);
    
    [System.Runtime.InteropServices.DispId(4)]
    void SetCollection([System.Runtime.InteropServices.In()] NB_PATHLIST_ITEM_COLLECTION eType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pCollection);
}

/// <summary>
/// Every getter returns an untyped object: two VARIANTs and one IUnknown.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("5098E069-4FA5-4B7C-B01E-5F4A8A1209A6")]
public interface IUPnPDevice {
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(1)]
    object GetFriendlyName();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
    [System.Runtime.InteropServices.DispId(2)]
    object GetSharePaths();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.InteropServices.DispId(3)]
    object GetIP();
}

/// <summary>
/// Three getters, each returning a BSTR marshaled as a string.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType((System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)))]
[System.Runtime.InteropServices.Guid("449EB01C-BA2F-4B4A-A3C4-4818AA6648DC")]
public interface IVersionControl {
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.InteropServices.DispId(1)]
    string GetCompanyPath();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.InteropServices.DispId(2)]
    string GetApplicationName();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.InteropServices.DispId(3)]
    string GetVersion();
}

/// <summary>
/// ComImport coclass: constructing it with new creates the COM object registered under the class
/// GUID. Each extern InternalCall method is routed by the runtime to the matching member of that
/// COM object, rather than running managed code.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
[System.Runtime.InteropServices.Guid("AF1276FE-25E0-4F1E-BCF2-98F98B1731CB")]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
public class NBImageFileClass : INBImageFile, NBImageFile {
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(1)]
    [return: System.Runtime.InteropServices.ComAliasName("NBEngineLib.NBImageFileResult")]
    public virtual extern NBImageFileResult Initialize([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("NBEngineLib.NBImageFileFlag")] NBImageFileFlag eFlag);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(2)]
    public virtual extern void Uninitialize();
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(3)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    public virtual extern INBDirectory GetRoot();
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(4)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public virtual extern object Abort([System.Runtime.InteropServices.In()] bool isBlock);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(5)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    public virtual extern INBDirectory GetSingleItem([System.Runtime.InteropServices.In()] long i64FileRefNo, out bool pIsInItemTree);
}

/// <summary>
/// Created the same way as NBImageFileClass; its two methods mirror INBKeyValueItem.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
[System.Runtime.InteropServices.Guid("2A393878-56E5-436C-B7F7-A0BD6345DDD9")]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
public class NBKeyValueItemClass : INBKeyValueItem, NBKeyValueItem {
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(1)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public virtual extern object GetProperty([System.Runtime.InteropServices.In()] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(2)]
    public virtual extern void SetProperty([System.Runtime.InteropServices.In()] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
}

/// <summary>
/// new GetType hides object.GetType. On a variable typed as NBReasonClass, GetType() returns the
/// COM VARIANT; casting to object first gives the runtime Type instead.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
[System.Runtime.InteropServices.Guid("4B5F2C03-9FE4-4714-A099-542B766A1898")]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
public class NBReasonClass : INBReason, NBReason {
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(1)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public new virtual extern object GetType();
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispId(2)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    public virtual extern object GetValue();
}

/// <summary>
/// Passed as the eFlag argument of Initialize; eNBImageFileFlagNone is 0.
/// </summary>
public enum NBImageFileFlag
{
    eNBImageFileFlagNone = 0,
    eNBImageFileFlagDetailedInfo = 1,
    eNBImageFileFlagIgnoreDirty = 2,
}

/// <summary>
/// Only eResultSuccess is zero, and every failure value here is negative, so a caller can detect
/// any failure with &lt; 0.
/// </summary>
public enum NBImageFileResult
{
    eResultSuccess = 0,
    eResultError = -1,
    eResultDirtyVolume = -2,
    eResultImageNotFound = -3,
}

/// <summary>
/// Numbered from 0 with no gaps. These numbers cross to native code, so existing members must keep
/// their values.
/// </summary>
public enum NB_BACKUP_PATCH_PROPERTY
{
    NB_BACKUP_PATCH_PROPERTY_ISVALID = 0,
    NB_BACKUP_PATCH_PROPERTY_ORIGINALPATH = 1,
    NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH = 2,
    NB_BACKUP_PATCH_PROPERTY_CLEAR = 3,
}

/// <summary>
/// UNDEFINED (0) and NONE (4) are separate values, so a zero or unset field does not mean no
/// branding.
/// </summary>
public enum NB_ENGINE_BRANDING_ID
{
    NB_ENGINE_BRANDING_UNDEFINED = 0,
    NB_ENGINE_BRANDING_NEROMULTIMEDIASUITE10 = 1,
    NB_ENGINE_BRANDING_NEROTALRIZAANDBURN = 2,
    NB_ENGINE_BRANDING_NEROVISIONXTRA = 3,
    NB_ENGINE_BRANDING_NONE = 4,
}

/// <summary>
/// Same split as the branding ids: 0 is undefined and 1 is the explicit none.
/// </summary>
public enum NB_ENGINE_SUB_BRAND_ID
{
    NB_ENGINE_SUB_BRAND_UNDEFINED = 0,
    NB_ENGINE_SUB_BRAND_NONE = 1,
    NB_ENGINE_SUB_BRAND_TRIAL = 2,
    NB_ENGINE_SUB_BRAND_ESSENTIALS = 3,
    NB_ENGINE_SUB_BRAND_LITE = 4,
}
}
