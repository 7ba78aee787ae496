/*
 * Connects .NET delegates to a COM event source for four events: PreLoadDrivesInfo,
 * PostLoadDrivesInfo, UpdateContents and ImportExportJobStatus. All four share one connection
 * point and one list of sink helpers. Each add creates its own sink, advises it, and sets only the
 * delegate field for its event on that sink. The connection point is found lazily on the first add
 * of any event. It is released only when the shared list empties, or on Dispose, after which the
 * next add looks it up again. Every add, remove and Dispose locks on this instance, so they run
 * one at a time.
 */
namespace NBEngineLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed partial class _INBEngineEvents_EventProvider : NBEngineLib._INBEngineEvents_Event, IDisposable
    {
        /// <summary>
        /// Event source given to the constructor; it is kept after the connection point is released
        /// so that Init can look up the connection point again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sinks for all four events together, one per added delegate; null before the first add
        /// and after the last remove or Dispose.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Connection point for the event interface; null means no sinks are advised, and every add
        /// checks it to decide whether to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

         /// <summary>
         /// Must run before any Advise; it sets both the connection point and a new, empty sink
         /// list together, so the two fields are null or set at the same time.
         /// </summary>
         private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint RetVal = null;
            Guid EventsGuid;

            EventsGuid = new Guid("{7F288A57-07FC-4B2D-B24D-0659DCB76DE2}");
            // Asks the container passed to the constructor for the connection point of the event
            // interface with this id.
            m_ConnectionPointContainer.FindConnectionPoint(ref EventsGuid, out RetVal);
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)(RetVal);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a separate sink, so a delegate added here gets its own cookie and its
        /// own callbacks from the source.
        /// </summary>
        public void add_PreLoadDrivesInfo(_INBEngineEvents_PreLoadDrivesInfoEventHandler NewDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Covers both the first add and an add after the list emptied and the connection
                // point was released.
                if (this.m_ConnectionPoint == null)
                    Init();
                _INBEngineEvents_SinkHelper NewSink = new _INBEngineEvents_SinkHelper();

                int Cookie = 0;
                // The cookie from Advise is stored on the sink so that removing this delegate can
                // Unadvise exactly this connection.
                m_ConnectionPoint.Advise(NewSink, out Cookie);
                NewSink.m_dwCookie = Cookie;
                // Only this event's delegate is set on the new sink; its fields for the other
                // events stay unset.
                NewSink.m_PreLoadDrivesInfoDelegate = NewDelegate;
                m_aEventSinkHelpers.Add(NewSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Does nothing if no sink holds an equal delegate, or if nothing is connected.
        /// </summary>
        public void remove_PreLoadDrivesInfo(_INBEngineEvents_PreLoadDrivesInfoEventHandler OldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // The list is null before the first add and after the connection point is
                // released, so a remove at those times returns without work.
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int EventIndex = 0; EventIndex < Count; ++EventIndex)
                    {
                        _INBEngineEvents_SinkHelper CurSink = (_INBEngineEvents_SinkHelper)m_aEventSinkHelpers[EventIndex];
                        // The null check skips sinks added for the other events; only the first
                        // sink with an equal delegate is removed, so a delegate added twice must
                        // be removed twice.
                        if (CurSink.m_PreLoadDrivesInfoDelegate != null && CurSink.m_PreLoadDrivesInfoDelegate.Equals(OldDelegate))
                        {
                            // RemoveAt shifts the later entries down; the loop breaks right after,
                            // so the stale Count and the shifted indices are never used again.
                            m_aEventSinkHelpers.RemoveAt(EventIndex);
                            m_ConnectionPoint.Unadvise(CurSink.m_dwCookie);
                            // Count is the size before removal, counted over all four events. With
                            // one UpdateContents sink and one PreLoadDrivesInfo sink, removing the
                            // PreLoadDrivesInfo sink sees Count 2 and keeps the connection point.
                            // Removing the UpdateContents sink next sees Count 1 and releases it.
                            if (Count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Same steps as the other adds, but the sink carries the PostLoadDrivesInfo delegate.
        /// </summary>
        public void add_PostLoadDrivesInfo(_INBEngineEvents_PostLoadDrivesInfoEventHandler NewDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                    Init();
                _INBEngineEvents_SinkHelper NewSink = new _INBEngineEvents_SinkHelper();

                int Cookie = 0;
                m_ConnectionPoint.Advise(NewSink, out Cookie);
                NewSink.m_dwCookie = Cookie;
                NewSink.m_PostLoadDrivesInfoDelegate = NewDelegate;
                m_aEventSinkHelpers.Add(NewSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Searches only sinks whose PostLoadDrivesInfo delegate is set, then follows the same
        /// shared-list release rule.
        /// </summary>
        public void remove_PostLoadDrivesInfo(_INBEngineEvents_PostLoadDrivesInfoEventHandler OldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int EventIndex = 0; EventIndex < Count; ++EventIndex)
                    {
                        _INBEngineEvents_SinkHelper CurSink = (_INBEngineEvents_SinkHelper)m_aEventSinkHelpers[EventIndex];
                        if (CurSink.m_PostLoadDrivesInfoDelegate != null && CurSink.m_PostLoadDrivesInfoDelegate.Equals(OldDelegate))
                        {
                            m_aEventSinkHelpers.RemoveAt(EventIndex);
                            m_ConnectionPoint.Unadvise(CurSink.m_dwCookie);
                            if (Count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Same steps as the other adds, but the sink carries the UpdateContents delegate.
        /// </summary>
        public void add_UpdateContents(_INBEngineEvents_UpdateContentsEventHandler NewDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                    Init();
                _INBEngineEvents_SinkHelper NewSink = new _INBEngineEvents_SinkHelper();

                int Cookie = 0;
                m_ConnectionPoint.Advise(NewSink, out Cookie);
                NewSink.m_dwCookie = Cookie;
                NewSink.m_UpdateContentsDelegate = NewDelegate;
                m_aEventSinkHelpers.Add(NewSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Searches only sinks whose UpdateContents delegate is set, then follows the same
        /// shared-list release rule.
        /// </summary>
        public void remove_UpdateContents(_INBEngineEvents_UpdateContentsEventHandler OldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int EventIndex = 0; EventIndex < Count; ++EventIndex)
                    {
                        _INBEngineEvents_SinkHelper CurSink = (_INBEngineEvents_SinkHelper)m_aEventSinkHelpers[EventIndex];
                        if (CurSink.m_UpdateContentsDelegate != null && CurSink.m_UpdateContentsDelegate.Equals(OldDelegate))
                        {
                            m_aEventSinkHelpers.RemoveAt(EventIndex);
                            m_ConnectionPoint.Unadvise(CurSink.m_dwCookie);
                            if (Count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Same steps as the other adds, but the sink carries the ImportExportJobStatus delegate.
        /// </summary>
        public void add_ImportExportJobStatus(_INBEngineEvents_ImportExportJobStatusEventHandler NewDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                    Init();
                _INBEngineEvents_SinkHelper NewSink = new _INBEngineEvents_SinkHelper();

                int Cookie = 0;
                m_ConnectionPoint.Advise(NewSink, out Cookie);
                NewSink.m_dwCookie = Cookie;
                NewSink.m_ImportExportJobStatusDelegate = NewDelegate;
                m_aEventSinkHelpers.Add(NewSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Searches only sinks whose ImportExportJobStatus delegate is set, then follows the same
        /// shared-list release rule.
        /// </summary>
        public void remove_ImportExportJobStatus(_INBEngineEvents_ImportExportJobStatusEventHandler OldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int EventIndex = 0; EventIndex < Count; ++EventIndex)
                    {
                        _INBEngineEvents_SinkHelper CurSink = (_INBEngineEvents_SinkHelper)m_aEventSinkHelpers[EventIndex];
                        if (CurSink.m_ImportExportJobStatusDelegate != null && CurSink.m_ImportExportJobStatusDelegate.Equals(OldDelegate))
                        {
                            m_aEventSinkHelpers.RemoveAt(EventIndex);
                            m_ConnectionPoint.Unadvise(CurSink.m_dwCookie);
                            if (Count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer; nothing is advised until the first add.
        /// </summary>
        public _INBEngineEvents_EventProvider(Object NewConnectionPoint)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)NewConnectionPoint;
        }

        public void Dispose()
        {
            // Unadvises every sink still connected and releases the connection point, so the
            // source stops calling handlers that were never removed.
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null connection point means nothing is connected, so a second Dispose, or a
                // Dispose after every delegate was removed, skips this block.
                if (this.m_ConnectionPoint != null)
                {
                    // Sinks of all four events are unadvised with their stored cookies. Any
                    // exception thrown here or during release is caught and dropped, so Dispose
                    // still returns and the lock is released in finally.
                    foreach (_INBEngineEvents_SinkHelper CurSink in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(CurSink.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
            System.GC.SuppressFinalize(this);
        }

    }
}
