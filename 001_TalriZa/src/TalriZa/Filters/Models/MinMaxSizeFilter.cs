/*
 * Plain settable set of strings plus a filter criteria item, with no validation or change
 * notification.
 */
namespace TalriZa.Filters.Models
{
    public class MinMaxSizeFilter
    {
        public string IncludeFiles { get; set; }
        public string Size { get; set; }
        public string MyBackup { get; set; }
        public string Example { get; set; }
        public FilterCriteriaListBoxItem FilterType { get; set; }
    }
}
