using System;

namespace TalriZa.Infrastructure.Threads
{
    public delegate void OderCompletedEventHandler(object sender, OderCompletedEventArgs e);

    public class OderCompletedEventArgs : EventArgs
    {
        public OderCompletedEventArgs(TalriZaResult result)
        {
            Result = result;
        }

        /// <summary>
        /// Null when the work returned no TalriZaResult.
        /// </summary>
        public TalriZaResult Result { get; private set; }
    }

    /// <summary>
    /// One piece of work of an order: a method and its arguments.
    /// </summary>
    public interface IOrderItem
    {
        event OderCompletedEventHandler Completed;

        /// <summary>
        /// Raised instead of Completed when the order is cancelled before the item ran, or when
        /// its method threw.
        /// </summary>
        event EventHandler Abort;

        object DataContext { get; set; }

        TalriZaResult ExecuteMethod();

        void RaiseCompleted(TalriZaResult result);

        void RaiseAbort();
    }

    public class OrderItem : IOrderItem
    {
        private readonly Delegate executeMethod;
        private readonly object[] methodParameters;

        public OrderItem(Delegate executeMethod, params object[] methodParameters)
        {
            this.executeMethod = executeMethod;
            this.methodParameters = methodParameters;
        }

        public event OderCompletedEventHandler Completed;

        public event EventHandler Abort;

        public object DataContext { get; set; }

        /// <summary>
        /// Calls the method with the arguments given at construction; a return value that is no
        /// TalriZaResult gives null. An exception of the method reaches the caller wrapped in a
        /// TargetInvocationException.
        /// </summary>
        public TalriZaResult ExecuteMethod()
        {
            return executeMethod == null ? null : executeMethod.DynamicInvoke(methodParameters) as TalriZaResult;
        }

        public void RaiseCompleted(TalriZaResult result)
        {
            OderCompletedEventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, new OderCompletedEventArgs(result));
            }
        }

        public void RaiseAbort()
        {
            EventHandler handler = Abort;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
