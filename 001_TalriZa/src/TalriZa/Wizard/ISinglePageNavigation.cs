/*
 * Looks up or builds a WPF Page for a given SinglePageType.
 */
using System.Windows.Controls;

namespace TalriZa.Wizard
{
    public interface ISinglePageNavigation
    {
        Page FindPage(SinglePageType type);
        Page CreatePage(SinglePageType type);
    }
}
