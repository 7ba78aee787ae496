// Stands in for Prism 4's Microsoft.Practices.Prism.Modularity.IModuleManager with ModuleInfo and
// LoadModuleCompletedEventArgs: only the members the application calls.
using System;

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// Initializes the modules and tells when each one is done.
    /// </summary>
    public interface IModuleManager
    {
        void Run();

        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;
    }

    /// <summary>
    /// Describes a module.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string moduleName)
        {
            this.ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }

    /// <summary>
    /// Tells which module finished loading and the error it threw, if any.
    /// </summary>
    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo, Exception error)
        {
            if (moduleInfo == null)
            {
                throw new ArgumentNullException("moduleInfo");
            }

            this.ModuleInfo = moduleInfo;
            this.Error = error;
        }

        public ModuleInfo ModuleInfo { get; private set; }

        public Exception Error { get; private set; }
    }
}
