/*
 * Connects .NET delegates to a COM object's outgoing event interface through the standard
 * connection-point protocol. The constructor stores the source object as an
 * IConnectionPointContainer, and the first subscription looks up the single connection point that
 * all five event kinds share. Each subscription creates its own sink helper, advises it on that
 * connection point and keeps it in a list together with its cookie. Removing the last sink, or
 * calling Dispose, unadvises and releases the connection point, and a later subscription starts
 * the lookup again. Every add, remove and Dispose call runs under a monitor lock on the instance.
 */
namespace NBBridgeLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed class _INBBridgeEvents_EventProvider : NBBridgeLib._INBBridgeEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Cast from the object given to the constructor; it is used only by Init to find the
        /// connection point, and it stays set after the connection point is released so that Init
        /// can run again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One entry per live subscription, each a sink helper holding one delegate and its cookie.
        /// It is null until the first Init and again after the last removal or Dispose.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null both before the first subscription and after teardown; the add methods test it to
        /// decide whether Init must run first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called only from the add methods while the lock is held, and only when no connection
        /// point is held. Each call creates a fresh, empty sink list, which is correct only because
        /// every teardown path clears the list at the same time as the connection point.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pPoint = null;
            // The GUID built from these bytes is the interface identifier passed to
            // FindConnectionPoint, selecting which outgoing interface of the container to connect
            // to.
            System.Guid tmp_guid = new System.Guid(new byte[] {
                        101,
                        175,
                        169,
                        101,
                        196,
                        4,
                        104,
                        72,
                        157,
                        149,
                        5,
                        6,
                        109,
                        135,
                        12,
                        6});
            // FindConnectionPoint reports failure as an HRESULT, so if the container has no such
            // connection point the resulting exception propagates out of the add method. The lock
            // is still released by its finally block.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out pPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pPoint));
            // The sink list is created here rather than in the constructor, so remove calls made
            // before any add find it null and return without doing anything.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Subscribes one handler by registering a new sink of its own, so adding the same delegate
        /// twice produces two sinks with two cookies, and it must be removed twice.
        /// </summary>
        public void add_AddLogMsg(NBBridgeLib._INBBridgeEvents_AddLogMsgEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Lazy setup: the first subscription, or the first one after the last sink was
                // removed, performs the connection-point lookup.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = new NBBridgeLib._INBBridgeEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper as a sink with the source object and returns the
                // cookie that Unadvise later needs to detach exactly this sink.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only this one delegate field is set on the helper; its fields for the other
                // events stay null, which lets each remove method skip helpers that belong to
                // other events.
                sinkHelper.m_AddLogMsgDelegate = RHS;
                // The helper is added to the list only after Advise succeeds, so if Advise throws,
                // no entry is left whose cookie was never issued.
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes the first sink whose AddLogMsg delegate equals RHS, with equality decided
        /// by Delegate.Equals. If nothing matches, including when nothing was ever subscribed, the
        /// call does nothing.
        /// </summary>
        public void remove_AddLogMsg(NBBridgeLib._INBBridgeEvents_AddLogMsgEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null list means no connection exists yet or it has already been torn down, so
                // there is nothing to unadvise.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count is captured before any RemoveAt, so later comparisons against it
                    // describe the list as it was before the removal.
                    int count = this.m_aEventSinkHelpers.Count;
                    int inx = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = ((NBBridgeLib._INBBridgeEvents_SinkHelper)(this.m_aEventSinkHelpers[inx]));
                            // The null check skips helpers created for the other four events,
                            // whose AddLogMsg field was never set.
                            if (((sinkHelper.m_AddLogMsgDelegate != null)
                                        && sinkHelper.m_AddLogMsgDelegate.Equals(RHS)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(inx);
                                // The cookie stored in the helper tells the connection point which
                                // of the sinks advised on it to detach.
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // Because count is the size before removal, a count above 1 means
                                // other sinks remain. For example, with two subscriptions,
                                // removing one leaves a list of one and exits here, and removing
                                // the other then sees a count of 1 and falls through to release
                                // the connection point.
                                if ((1 < count))
                                {
                                    break;
                                }
                                // The last sink is gone, so the connection point is released and
                                // both fields are cleared together. This keeps the rule that the
                                // list is null exactly when the connection point is null, and the
                                // next add then runs Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            // Indexing up to the captured count stays valid because the loop
                            // breaks immediately after any RemoveAt.
                            inx = (inx + 1);
                        }
                        while ((inx < count));
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same subscription steps as add_AddLogMsg, but the new helper carries a LoadString
        /// delegate.
        /// </summary>
        public void add_LoadString(NBBridgeLib._INBBridgeEvents_LoadStringEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = new NBBridgeLib._INBBridgeEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_LoadStringDelegate = RHS;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_AddLogMsg, matching only on each helper's LoadString delegate. When the
        /// last sink of any kind is removed, the shared connection point is released.
        /// </summary>
        public void remove_LoadString(NBBridgeLib._INBBridgeEvents_LoadStringEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int inx = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = ((NBBridgeLib._INBBridgeEvents_SinkHelper)(this.m_aEventSinkHelpers[inx]));
                            if (((sinkHelper.m_LoadStringDelegate != null)
                                        && sinkHelper.m_LoadStringDelegate.Equals(RHS)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(inx);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // The captured count covers sinks of every event type, so the
                                // connection point stays alive while any handler of any event is
                                // still subscribed.
                                if ((1 < count))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            inx = (inx + 1);
                        }
                        while ((inx < count));
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same subscription steps as add_AddLogMsg, storing a GetSizeString delegate in the new
        /// helper.
        /// </summary>
        public void add_GetSizeString(NBBridgeLib._INBBridgeEvents_GetSizeStringEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = new NBBridgeLib._INBBridgeEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_GetSizeStringDelegate = RHS;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_AddLogMsg, matching only on each helper's GetSizeString delegate.
        /// </summary>
        public void remove_GetSizeString(NBBridgeLib._INBBridgeEvents_GetSizeStringEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int inx = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = ((NBBridgeLib._INBBridgeEvents_SinkHelper)(this.m_aEventSinkHelpers[inx]));
                            if (((sinkHelper.m_GetSizeStringDelegate != null)
                                        && sinkHelper.m_GetSizeStringDelegate.Equals(RHS)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(inx);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((1 < count))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            inx = (inx + 1);
                        }
                        while ((inx < count));
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same subscription steps as add_AddLogMsg, storing a GetKBSizeString delegate in the new
        /// helper.
        /// </summary>
        public void add_GetKBSizeString(NBBridgeLib._INBBridgeEvents_GetKBSizeStringEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = new NBBridgeLib._INBBridgeEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_GetKBSizeStringDelegate = RHS;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_AddLogMsg, matching only on each helper's GetKBSizeString delegate.
        /// </summary>
        public void remove_GetKBSizeString(NBBridgeLib._INBBridgeEvents_GetKBSizeStringEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int inx = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = ((NBBridgeLib._INBBridgeEvents_SinkHelper)(this.m_aEventSinkHelpers[inx]));
                            if (((sinkHelper.m_GetKBSizeStringDelegate != null)
                                        && sinkHelper.m_GetKBSizeStringDelegate.Equals(RHS)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(inx);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((1 < count))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            inx = (inx + 1);
                        }
                        while ((inx < count));
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same subscription steps as add_AddLogMsg, storing an UpdateFileName delegate in the new
        /// helper.
        /// </summary>
        public void add_UpdateFileName(NBBridgeLib._INBBridgeEvents_UpdateFileNameEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = new NBBridgeLib._INBBridgeEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_UpdateFileNameDelegate = RHS;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_AddLogMsg, matching only on each helper's UpdateFileName delegate.
        /// </summary>
        public void remove_UpdateFileName(NBBridgeLib._INBBridgeEvents_UpdateFileNameEventHandler RHS)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int inx = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = ((NBBridgeLib._INBBridgeEvents_SinkHelper)(this.m_aEventSinkHelpers[inx]));
                            if (((sinkHelper.m_UpdateFileNameDelegate != null)
                                        && sinkHelper.m_UpdateFileNameDelegate.Equals(RHS)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(inx);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((1 < count))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            inx = (inx + 1);
                        }
                        while ((inx < count));
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Nothing is contacted here; the connection point is looked up only when the first handler
        /// is added.
        /// </summary>
        public _INBBridgeEvents_EventProvider(object container)
        {
            // For a COM object this cast performs an interface query, so a container that does not
            // support IConnectionPointContainer fails here with an InvalidCastException.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }

        /// <summary>
        /// Unadvises every remaining sink, releases the connection point and suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            // Takes the same lock as the add and remove methods, so teardown cannot interleave
            // with a subscription in progress.
            System.Threading.Monitor.Enter(this);
            try
            {
                // The connection point is tested rather than the list, which relies on the two
                // fields always being set and cleared together.
                if ((this.m_ConnectionPoint != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int inx = 0; (inx < count); inx = (inx + 1))
                    {
                        NBBridgeLib._INBBridgeEvents_SinkHelper sinkHelper = ((NBBridgeLib._INBBridgeEvents_SinkHelper)(this.m_aEventSinkHelpers[inx]));
                        // Each remaining sink is unadvised by its cookie, whatever event type it
                        // serves; the list entries themselves are simply dropped when the field is
                        // cleared.
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    // The connection point is released even if no sinks were left, and afterwards
                    // the object can still be reused because a later add runs Init again.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
            // Called outside the lock and after the try block, so it runs even when a cleanup step
            // threw and the exception was swallowed by the empty catch.
            System.GC.SuppressFinalize(this);
        }
    }
}
