/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor builds the single instance and creates the
 * shared lock. The instance constructor subscribes SingletonDomainUnload to both AppDomain events.
 * AddHandler pushes a callback under the lock, and SingletonDomainUnload takes the same lock and
 * invokes every pushed handler. OpenMPWithMultipleAppdomainsException is a serializable exception
 * with a default constructor and a serialization constructor.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.ConstrainedExecution;

namespace b {
    /// <summary>
    /// Runs the registered handlers when the application domain unloads or the process exits.
    /// </summary>
    class ModuleUninitializer : System.Collections.Stack {
        /// <summary>
        /// Monitor (synchronization) object of the ModuleUninitializer instance
        /// </summary>
        private static object @lock;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // The flag records whether Monitor.Enter actually acquired the lock, so the finally
            // block calls Exit only in that case.
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // PrepareDelegate prepares the handler ahead of time so it can be invoked inside a
                // constrained execution region during shutdown.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer() {
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
            ModuleUninitializer.@lock = new object();
        }

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        private ModuleUninitializer() {
            // One delegate instance serves both events.
            EventHandler eventHandler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += eventHandler;
            AppDomain.CurrentDomain.ProcessExit += eventHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // A Stack enumerates from the top, so handlers pushed as A then B run as B then A.
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        EventHandler eventHandler = (EventHandler)enumerator.Current;
                        eventHandler(source, arguments);
                    }
                }
                finally
                {
                    // The enumerator is disposed in a finally block, as foreach would do, so this
                    // cleanup also runs when a handler throws.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }

    [Serializable]
    class OpenMPWithMultipleAppdomainsException : Exception {
        /// <summary>
        /// This constructor lets the exception be rebuilt from serialized data.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public OpenMPWithMultipleAppdomainsException() { }
    }
}
