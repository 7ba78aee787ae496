using System;

namespace BIUCore.Core
{
    /// <summary>
    /// The proxy between this computer and the internet asks for a user name and password.
    /// </summary>
    public class ProxyAuthorizationRequiredEventArgs : EventArgs
    {
    }
}
