// Stands in for Prism 4's Microsoft.Practices.Prism.Regions.RegionManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Holds the regions added to it. Exported to MEF as the one shared IRegionManager.
    /// </summary>
    [Export(typeof(IRegionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection regions = new RegionCollection();

        public IRegionCollection Regions
        {
            get { return this.regions; }
        }

        private class RegionCollection : IRegionCollection
        {
            private readonly List<IRegion> items = new List<IRegion>();

            /// <summary>
            /// Region names are unique; a second region of the same name is refused.
            /// </summary>
            public void Add(IRegion region)
            {
                if (region == null)
                {
                    throw new ArgumentNullException("region");
                }

                lock (this.items)
                {
                    if (this.items.Exists(item => item.Name == region.Name))
                    {
                        throw new ArgumentException("A region named " + region.Name + " is already registered.", "region");
                    }

                    this.items.Add(region);
                }
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                lock (this.items)
                {
                    return this.items.ToList().GetEnumerator();
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
        }
    }
}
