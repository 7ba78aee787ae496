/*
 * Defines the filter criteria kinds shown in a list box and the ways a date filter can be given.
 */
using System.Windows.Controls;
using System.Windows;

namespace TalriZa.Filters
{
    /// <summary>
    /// None is last, so default(FilterCriteriaListBoxItem) is ExcludeFileType (0), not None.
    /// </summary>
    public enum FilterCriteriaListBoxItem
    {
        ExcludeFileType,
        IncludeFileType,
        IncludeCreatedFile,
        IncludeModifiedFile,
        IncludeAccessedFile,
        IncludeMinFileSize,
        IncludeMaxFileSize,
        ExcludePath,
        ExcludeFile,
        None,
    }

    public enum DateTimeFilterType
    {
        SpecialDate,
        Timeframe,
        NoOfMonths,
        NoOfDays,
    }
}
