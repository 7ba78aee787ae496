// Stands in for Prism 4's Microsoft.Practices.Prism.MefExtensions.MefBootstrapper: the start-up sequence and the
// members the application overrides or reads.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Starts a MEF application: logger, catalog, container, service locator, shell, then modules.
    /// </summary>
    public abstract class MefBootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        protected DependencyObject Shell { get; set; }

        /// <summary>
        /// Runs the whole start-up sequence once, on the UI thread.
        /// </summary>
        public void Run()
        {
            this.Logger = this.CreateLogger();
            this.Log("Configuring the aggregate catalog");
            this.AggregateCatalog = new AggregateCatalog();
            this.ConfigureAggregateCatalog();

            this.Log("Creating the container");
            this.Container = new CompositionContainer(this.AggregateCatalog);
            this.RegisterDefaultTypesIfMissing();

            IServiceLocator locator = new MefServiceLocatorAdapter(this.Container);
            ServiceLocator.SetLocatorProvider(() => locator);

            this.Log("Creating the shell");
            this.Shell = this.CreateShell();
            if (this.Shell != null)
            {
                this.InitializeShell();
            }

            IModuleManager moduleManager = this.Container.GetExportedValueOrDefault<IModuleManager>();
            if (moduleManager != null)
            {
                this.Log("Initializing the modules");
                moduleManager.Run();
            }
        }

        protected abstract ILoggerFacade CreateLogger();

        /// <summary>
        /// Adds the default services of this library (event aggregator, region manager, module
        /// manager); overrides add the application's assemblies.
        /// </summary>
        protected virtual void ConfigureAggregateCatalog()
        {
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MefBootstrapper).Assembly));
        }

        /// <summary>
        /// Puts the logger and the aggregate catalog into the container, each unless a part of the
        /// catalog already exports its contract.
        /// </summary>
        public virtual void RegisterDefaultTypesIfMissing()
        {
            CompositionBatch batch = new CompositionBatch();
            if (this.Logger != null && !this.IsExported<ILoggerFacade>())
            {
                batch.AddExportedValue<ILoggerFacade>(this.Logger);
            }

            if (!this.IsExported<AggregateCatalog>())
            {
                batch.AddExportedValue<AggregateCatalog>(this.AggregateCatalog);
            }

            this.Container.Compose(batch);
        }

        protected abstract DependencyObject CreateShell();

        protected abstract void InitializeShell();

        private bool IsExported<T>()
        {
            string contractName = AttributedModelServices.GetContractName(typeof(T));
            return this.AggregateCatalog.Parts.Any(
                part => part.ExportDefinitions.Any(export => export.ContractName == contractName));
        }

        private void Log(string message)
        {
            if (this.Logger != null)
            {
                this.Logger.Log(message, Category.Debug, Priority.Low);
            }
        }
    }
}
