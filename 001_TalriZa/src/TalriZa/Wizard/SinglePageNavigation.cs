/*
 * Builds pages on request and caches each one under its SinglePageType. FindPage returns the
 * cached page or null. CreatePage builds a page for CloudSignIn, Options or UpgradeWeb and caches
 * it, and returns null for any other type without caching anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using TalriZa.Cloud.Views;
using TalriZa.Upgrade;
using TalriZa.GlobalOptions;

namespace TalriZa.Wizard
{
    public class SinglePageNavigation : ISinglePageNavigation
    {
        public Page FindPage(SinglePageType type)
        {
            Page page = null;

            try
            {
                // A missing key throws KeyNotFoundException, which the catch turns into a null
                // result.
                page = _pages[type];

            }
            catch (Exception)
            {
            }

            return page;
        }

        public Page CreatePage(SinglePageType type)
        {
            Page page = null;
            switch (type)
            {
                case SinglePageType.CloudSignIn:
                    page = new PageCloud();
                    break;
                case SinglePageType.Options:
                    page = new PageOptions();
                    break;
                case SinglePageType.UpgradeWeb:
                    page = new PageWebUpgrade();
                    break;
                default:
                    break;
            }
            if (page != null)
            {
                // Dictionary.Add throws ArgumentException if this type is already cached, so
                // callers should try FindPage before CreatePage.
                _pages.Add(type, page);
            }
            return page;
        }


        private readonly Dictionary<SinglePageType, Page> _pages = new Dictionary<SinglePageType, Page>();
    }
}
