// Stands in for Prism 4's region interfaces (Microsoft.Practices.Prism.Regions): only the members the application
// calls.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A named area of the shell; Context is data shared by the views shown in it.
    /// </summary>
    public interface IRegion
    {
        string Name { get; }

        object Context { get; set; }
    }

    /// <summary>
    /// The regions a region manager knows.
    /// </summary>
    public interface IRegionCollection : IEnumerable<IRegion>
    {
        void Add(IRegion region);
    }

    /// <summary>
    /// Keeps the regions of the shell.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }
}
