/*
 * Maps message strings to lists of WeakAction entries: AddAction appends, GetActions turns the
 * live entries into delegates and prunes dead ones, and RemoveActions drops every entry bound to a
 * given target. All three lock the one dictionary, so they may be called from different threads. A
 * message key is removed once GetActions or RemoveActions leaves its list empty.
 */
namespace TalriZa.Messaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Security;
    using System.Windows;

    internal class MessageToActionsMap
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageToActionsMap"/> class.
        /// </summary>
        public MessageToActionsMap()
        {
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Adds an action to the list.
        /// </summary>
        internal void AddAction(string message, object target, MethodInfo method, Type actionType)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            // The dictionary itself is the lock object, so adds, reads and removals never
            // interleave.
            lock (map)
            {
                if (!map.ContainsKey(message))
                {
                    map[message] = new List<WeakAction>();
                }

                // No duplicate check: adding the same target and method twice yields two entries,
                // and GetActions returns two delegates.
                map[message].Add(new WeakAction(target, method, actionType));
            }
        }

        internal List<Delegate> GetActions(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            lock (map)
            {
                if (!map.ContainsKey(message))
                {
                    // An unknown message gives null, while a known message whose entries have all
                    // died gives an empty list.
                    return null;
                }

                List<WeakAction> weakActions = map[message];
                var actions = new List<Delegate>(weakActions.Count);
                // Walking backwards lets RemoveAt shift only entries already visited. The returned
                // delegates therefore come in reverse order of registration: entries added A, B, C
                // come back C, B, A.
                for (int i = weakActions.Count - 1; i > -1; --i)
                {
                    WeakAction weakAction = weakActions[i];
                    if (!weakAction.IsAlive)
                    {
                        weakActions.RemoveAt(i);
                        continue;
                    }

                    actions.Add(weakAction.CreateAction());
                }

                if (weakActions.Count == 0)
                {
                    // The key is dropped only after pruning, so the next GetActions for this
                    // message returns null.
                    map.Remove(message);
                }

                return actions;
            }
        }

        /// <summary>
        /// Drops every handler whose target is the given object, and the messages left without
        /// handlers.
        /// </summary>
        internal void RemoveActions(object target)
        {
            lock (map)
            {
                // Keys are copied first because removing a key while enumerating map.Keys directly
                // would throw InvalidOperationException.
                foreach (string message in map.Keys.ToList())
                {
                    map[message].RemoveAll(weakAction => weakAction.Target == target);
                    if (map[message].Count == 0)
                    {
                        map.Remove(message);
                    }
                }
            }
        }
        #endregion // Methods

        #region Fields

        readonly Dictionary<string, List<WeakAction>> map = new Dictionary<string, List<WeakAction>>();

        #endregion // Fields
    }
}
