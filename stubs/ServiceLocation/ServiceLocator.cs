// Stands in for Microsoft.Practices.ServiceLocation.ServiceLocator (Common Service Locator 1.x): only the members
// the application calls.
namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>
    /// Hands out the locator the application set with SetLocatorProvider.
    /// </summary>
    public delegate IServiceLocator ServiceLocatorProvider();

    /// <summary>
    /// Global access point to the current service locator.
    /// </summary>
    public static class ServiceLocator
    {
        private static ServiceLocatorProvider currentProvider;

        /// <summary>
        /// The locator the provider returns; null while no provider has been set.
        /// </summary>
        public static IServiceLocator Current
        {
            get
            {
                ServiceLocatorProvider provider = currentProvider;
                return provider == null ? null : provider();
            }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            currentProvider = newProvider;
        }
    }
}
