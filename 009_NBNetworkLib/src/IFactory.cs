using System;

namespace NBNetworkLib
{
    /// <summary>
    /// Creates the library's wrappers. Only the members that callers use are declared.
    /// </summary>
    public interface IFactory
    {
        IListener CreateListener(int port, Type serviceInterface, Type serviceClass);
    }
}
