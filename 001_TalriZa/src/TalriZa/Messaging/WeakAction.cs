using System;
using System.Reflection;

namespace TalriZa.Messaging
{
    /// <summary>
    /// Holds the callback target weakly, so registering does not keep the receiver alive. The
    /// method and delegate type are held strongly.
    /// </summary>
    internal class WeakAction : WeakReference
    {
        private readonly MethodInfo method;
        private readonly Type delegateType;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakAction"/> class.
        /// </summary>
        /// <param name="target">The target of the action.</param>
        /// <param name="method">The method to register.</param>
        /// <param name="parameterType">The paramter type.</param>
        internal WeakAction(object target, MethodInfo method, Type parameterType)
            : base(target)
        {
            this.method = method;
            if (parameterType == null)
            {
                this.delegateType = typeof(Action);
            }
            else
            {
                // One parameter type gives Action<T>; null gives a parameterless Action. The
                // method's signature must match, or CreateDelegate throws.
                this.delegateType = typeof(Action<>).MakeGenericType(parameterType);
            }
        }

        /// <summary>
        /// Create a delegate action.
        /// </summary>
        /// <returns>Return a delegate action it represents.</returns>
        internal Delegate CreateAction()
        {
            // A null result means the target has been collected, so callers must handle null.
            object target = this.Target;
            if (target != null)
            {
                return Delegate.CreateDelegate(this.delegateType, this.Target, this.method);
            }

            return null;
        }
    }
}
