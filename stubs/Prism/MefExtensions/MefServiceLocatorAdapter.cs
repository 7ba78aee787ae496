// Stands in for Prism 4's Microsoft.Practices.Prism.MefExtensions.MefServiceLocatorAdapter.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Resolves services from a MEF container by the contract name of their type.
    /// </summary>
    public class MefServiceLocatorAdapter : IServiceLocator
    {
        private readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this.container = container;
        }

        /// <summary>
        /// The first export of the type's contract, or null when nothing exports it.
        /// </summary>
        public object GetInstance(Type serviceType)
        {
            string contractName = AttributedModelServices.GetContractName(serviceType);
            Lazy<object, object> export = this.container.GetExports(serviceType, null, contractName).FirstOrDefault();
            return export == null ? null : export.Value;
        }

        public TService GetInstance<TService>()
        {
            object instance = this.GetInstance(typeof(TService));
            return instance == null ? default(TService) : (TService)instance;
        }
    }
}
