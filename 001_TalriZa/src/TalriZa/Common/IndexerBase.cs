/*
 * Provides a string indexer over named instances. Subclasses supply the lookup, which always runs
 * on the application's UI dispatcher thread. The class also offers a debug-only check that an
 * instance meets MEF non-shared part constraints.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;


namespace TalriZa.Common
{
    public abstract class IndexerBase<TType> where TType : class
    {
        protected internal abstract TType GetInstanceByName(string name);

        public TType this[string name]
        {
            get
            {
                // A null name returns null without touching the dispatcher.
                if (name == null)
                    return null;
                return RunOnUIThread(() =>
                {
                    var instance = GetInstanceByName(name);
                    // A missing export is logged as a warning and returned as null rather than
                    // thrown.
                    if (instance == null)
                        Trace.TraceWarning("Requested export with name \"{0}\" not found in container [{1}].", name, GetType());
                    return instance;
                });
            }
        }

        /// <summary>
        /// On the UI thread the lookup runs inline. From other threads it is marshalled with a
        /// synchronous Invoke at Send priority, which blocks the caller until it finishes.
        /// </summary>
        private static TType RunOnUIThread(Func<TType> func)
        {
            if (Application.Current.Dispatcher.CheckAccess())
                return func();

            return (TType)Application.Current.Dispatcher.Invoke(func, DispatcherPriority.Send);
        }

        /// <summary>
        /// Calls to this method are compiled out unless DEBUG is defined, so release builds skip
        /// the check entirely.
        /// </summary>
        [Conditional("DEBUG")]
        protected internal void EnsureNonSharedConstraints(object instance)
        {
            if (instance == null) throw new ArgumentNullException("instance");

            var type = instance.GetType();

            // Valid means three things: the instance is not IDisposable, its class declares a
            // NonShared PartCreationPolicy (not inherited), and it has no recomposable imports.
            var isValid = !(instance is IDisposable);
            isValid = isValid && IsNonSharedCreationPolicyDefined(type);
            isValid = isValid && !IsRecompositionEnabled(type);

            if (!isValid)
                throw new InvalidOperationException("MEF non-shared constraints violated.");
        }

        private static bool IsNonSharedCreationPolicyDefined(
            Type type)
        {
            var creationPolicyAttribute = (PartCreationPolicyAttribute)type.GetCustomAttributes(
                typeof(PartCreationPolicyAttribute), false).FirstOrDefault();
            return creationPolicyAttribute != null
                && creationPolicyAttribute.CreationPolicy == CreationPolicy.NonShared;
        }

        private static bool IsRecompositionEnabled(
            Type type)
        {
            // Collects the attributes on every field and property of the type, whether static or
            // instance, public or not.
            var attributes =
                type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Select(fi => fi.GetCustomAttributes(true))
                .Concat(type.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Select(pi => pi.GetCustomAttributes(true)))
                    .SelectMany(o => o);

            // One import or import-many with AllowRecomposition set is enough to fail the check.
            return attributes.OfType<ImportAttribute>().Any(a => a.AllowRecomposition)
                || attributes.OfType<ImportManyAttribute>().Any(a => a.AllowRecomposition);
        }
    }
}
