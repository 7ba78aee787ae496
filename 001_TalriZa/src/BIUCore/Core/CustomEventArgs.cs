using System;

namespace BIUCore.Core
{
    public class CustomEventArgs : EventArgs
    {
        public CustomEventArgs(CustomEventPool.CustomEventUtility utility)
        {
            this.utility = utility;
        }

        /// <summary>
        /// The request passed on.
        /// </summary>
        public CustomEventPool.CustomEventUtility utility { get; private set; }
    }
}
