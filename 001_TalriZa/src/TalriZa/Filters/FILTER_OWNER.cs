/*
 * Tells whether a filter belongs to the global options or the expert options.
 */
using System.Windows.Controls;

namespace TalriZa.Filters
{
    public enum FILTER_OWNER
    {
        GlobalOptions,
        ExpertOptions,
    }
}
