// Stands in for Microsoft.Practices.ServiceLocation.IServiceLocator (Common Service Locator 1.x): only the members
// the application calls.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>
    /// Resolves a service by its type from whatever container the application set up.
    /// </summary>
    public interface IServiceLocator
    {
        object GetInstance(Type serviceType);

        TService GetInstance<TService>();
    }
}
