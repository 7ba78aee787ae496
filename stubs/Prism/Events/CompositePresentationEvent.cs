// Stands in for Prism 4's Microsoft.Practices.Prism.Events.CompositePresentationEvent<TPayload>: only the members the
// application calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// An event with a payload. Subscribers are held until they unsubscribe.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<KeyValuePair<Action<TPayload>, ThreadOption>> subscriptions =
            new List<KeyValuePair<Action<TPayload>, ThreadOption>>();

        public virtual void Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            lock (this.subscriptions)
            {
                this.subscriptions.Add(new KeyValuePair<Action<TPayload>, ThreadOption>(action, threadOption));
            }
        }

        /// <summary>
        /// Removes every subscription of an equal delegate (same method on the same target).
        /// </summary>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (this.subscriptions)
            {
                this.subscriptions.RemoveAll(subscription => subscription.Key == subscriber);
            }
        }

        /// <summary>
        /// Calls the subscribers in subscription order, each on the thread it asked for. The list
        /// is copied first, so a subscriber may unsubscribe while being called.
        /// </summary>
        public virtual void Publish(TPayload payload)
        {
            KeyValuePair<Action<TPayload>, ThreadOption>[] current;
            lock (this.subscriptions)
            {
                current = this.subscriptions.ToArray();
            }

            foreach (KeyValuePair<Action<TPayload>, ThreadOption> subscription in current)
            {
                if (subscription.Value == ThreadOption.UIThread)
                {
                    InvokeOnUIThread(subscription.Key, payload);
                }
                else
                {
                    subscription.Key(payload);
                }
            }
        }

        private static void InvokeOnUIThread(Action<TPayload> action, TPayload payload)
        {
            Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null)
            {
                action(payload);
                return;
            }

            dispatcher.BeginInvoke(action, payload);
        }
    }
}
