using System;

namespace TalriZa.Infrastructure.CommonUtility
{
    public class Ellemex365StateEventArgs : EventArgs
    {
        public Ellemex365StateEventArgs(bool isExpired)
        {
            IsExpired = isExpired;
        }

        /// <summary>
        /// True when the Ellemex 365 subscription has run out.
        /// </summary>
        public bool IsExpired { get; private set; }
    }
}
