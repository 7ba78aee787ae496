// Stands in for Prism 4's Microsoft.Practices.Prism.Modularity.IModule.
namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// A module exported to MEF with this contract is initialized by the module manager.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }
}
