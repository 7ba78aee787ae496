/*
 * Connects .NET delegates to a COM event source for the SetRunningJobProgress event. The
 * constructor stores the source as a connection point container. The first add looks up the
 * connection point and creates the sink list. Each add then advises a new sink helper that holds
 * one delegate and its cookie. Removing a delegate unadvises its sink, and removing the last one,
 * or calling Dispose, releases the connection point and clears both fields, so a later add starts
 * over through Init. Add, remove and Dispose all lock on this instance, so they run one at a time.
 */
namespace NBEngineLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed partial class _IInstanceManagerEvents2_EventProvider : NBEngineLib._IInstanceManagerEvents2_Event, IDisposable
    {
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sink helpers advised on the connection point, one per added delegate; null until the
        /// first add, and null again after the last remove or Dispose.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

         private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint RetVal = null;
            Guid EventsGuid;

            EventsGuid = new Guid("{881A4093-D150-42E6-B788-49D191D410EE}");
            // Looks up, in the container passed to the constructor, the connection point for the
            // event interface with this id.
            m_ConnectionPointContainer.FindConnectionPoint(ref EventsGuid, out RetVal);
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)(RetVal);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_SetRunningJobProgress(_IInstanceManagerEvents2_SetRunningJobProgressEventHandler NewDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null connection point means nothing has been connected yet or everything was
                // released, so the lookup runs again.
                if (this.m_ConnectionPoint == null)
                    Init();
                _IInstanceManagerEvents2_SinkHelper NewSink = new _IInstanceManagerEvents2_SinkHelper();

                int Cookie = 0;
                // Advise returns a cookie that identifies this sink; it is stored so remove or
                // Dispose can Unadvise exactly this sink.
                m_ConnectionPoint.Advise(NewSink, out Cookie);
                NewSink.m_dwCookie = Cookie;
                NewSink.m_SetRunningJobProgressDelegate = NewDelegate;
                m_aEventSinkHelpers.Add(NewSink);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void remove_SetRunningJobProgress(_IInstanceManagerEvents2_SetRunningJobProgressEventHandler OldDelegate)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int EventIndex = 0; EventIndex < Count; ++EventIndex)
                    {
                        _IInstanceManagerEvents2_SinkHelper CurSink = (_IInstanceManagerEvents2_SinkHelper)m_aEventSinkHelpers[EventIndex];
                        // Only the first sink whose delegate equals the given one is removed;
                        // adding the same delegate twice creates two sinks, so it has to be
                        // removed twice.
                        if (CurSink.m_SetRunningJobProgressDelegate != null && CurSink.m_SetRunningJobProgressDelegate.Equals(OldDelegate))
                        {
                            m_aEventSinkHelpers.RemoveAt(EventIndex);
                            m_ConnectionPoint.Unadvise(CurSink.m_dwCookie);
                            // Count was read before RemoveAt, so 1 means the list is now empty.
                            // For example, with two sinks the first removal sees Count 2 and keeps
                            // the connection point, and the second sees Count 1 and releases it.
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
        /// IConnectionPointContainer; no connection point is looked up until the first add.
        /// </summary>
        public _IInstanceManagerEvents2_EventProvider(Object NewConnectionPoint)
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
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IInstanceManagerEvents2_SinkHelper CurSink in m_aEventSinkHelpers)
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
