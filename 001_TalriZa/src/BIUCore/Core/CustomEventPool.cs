using System;
using System.Collections.Generic;
using System.Threading;

namespace BIUCore.Core
{
    /// <summary>
    /// Requests the backup core makes of the user interface, such as asking for proxy credentials.
    /// Requests made before the user interface is ready wait in the pool until ReleaseEvents.
    /// </summary>
    public class CustomEventPool
    {
        private static readonly CustomEventPool instance = new CustomEventPool();

        private readonly object syncRoot = new object();
        private readonly Queue<CustomEventUtility> pendingEvents = new Queue<CustomEventUtility>();
        private bool isReleased;

        public static CustomEventPool Instance
        {
            get { return instance; }
        }

        public event EventHandler<CustomEventArgs> CustomEventNotify;

        /// <summary>
        /// Passes the request on at once once the pool is released; before that it waits.
        /// </summary>
        public void AddEvent(CustomEventUtility utility)
        {
            lock (syncRoot)
            {
                if (!isReleased)
                {
                    pendingEvents.Enqueue(utility);
                    return;
                }
            }

            Notify(utility);
        }

        /// <summary>
        /// Passes on the requests that waited, in the order they came, and every later one at
        /// once.
        /// </summary>
        public void ReleaseEvents()
        {
            CustomEventUtility[] waiting;
            lock (syncRoot)
            {
                isReleased = true;
                waiting = pendingEvents.ToArray();
                pendingEvents.Clear();
            }

            foreach (CustomEventUtility utility in waiting)
            {
                Notify(utility);
            }
        }

        private void Notify(CustomEventUtility utility)
        {
            EventHandler<CustomEventArgs> handler = CustomEventNotify;
            if (handler != null)
            {
                handler(this, new CustomEventArgs(utility));
            }
        }

        /// <summary>
        /// One request; Content says what is asked.
        /// </summary>
        public class CustomEventUtility
        {
            public CustomEventUtility(object content)
            {
                Content = content;
            }

            public object Content { get; private set; }
        }

        /// <summary>
        /// A request for proxy credentials. The asking side waits on ProxyAuthenticationEvent and
        /// then reads the returned user name and password.
        /// </summary>
        public class ProxyAuthenticationParam
        {
            public ProxyAuthenticationParam(ProxyAuthorizationRequiredEventArgs arg)
            {
                Arg = arg;
                ProxyAuthenticationEvent = new ManualResetEvent(false);
            }

            public ProxyAuthorizationRequiredEventArgs Arg { get; private set; }

            public EventWaitHandle ProxyAuthenticationEvent { get; private set; }

            public string ReturnedUsername { get; set; }

            public string ReturnedPassword { get; set; }
        }
    }
}
