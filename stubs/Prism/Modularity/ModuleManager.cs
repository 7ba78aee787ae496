// Stands in for Prism 4's Microsoft.Practices.Prism.Modularity.ModuleManager.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// Initializes every IModule that MEF finds in the catalog. Exported to MEF as the one shared
    /// IModuleManager.
    /// </summary>
    [Export(typeof(IModuleManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModuleManager : IModuleManager
    {
        [ImportMany(typeof(IModule))]
        public IEnumerable<IModule> Modules { get; set; }

        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        /// <summary>
        /// Initializes the modules in catalog order. LoadModuleCompleted is raised after each one,
        /// with the error if it threw; the error is then rethrown and later modules are not
        /// initialized.
        /// </summary>
        public void Run()
        {
            if (this.Modules == null)
            {
                return;
            }

            foreach (IModule module in this.Modules)
            {
                Exception error = null;
                try
                {
                    module.Initialize();
                }
                catch (Exception ex)
                {
                    error = ex;
                }

                EventHandler<LoadModuleCompletedEventArgs> handler = this.LoadModuleCompleted;
                if (handler != null)
                {
                    handler(this, new LoadModuleCompletedEventArgs(new ModuleInfo(module.GetType().Name), error));
                }

                if (error != null)
                {
                    throw new InvalidOperationException("Module " + module.GetType().Name + " failed to initialize.", error);
                }
            }
        }
    }
}
