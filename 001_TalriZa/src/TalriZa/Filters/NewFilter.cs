/*
 * Plain property bags for filter settings: one holds a date-based filter with a date range or
 * month and day counts, and the other holds the text pieces of a min/max size filter together with
 * its selected criteria item.
 */
namespace TalriZa.Filters
{
	public class DateTimeFilter
	{
		public DateTimeFilterType Type {get; set;}
		public System.DateTime StartDate {get; set;}
		public System.DateTime EndDate {get; set;}
		public long PreviousMonths {get; set;}
		public long PreviousDays {get; set;}
	}

	public class MinMaxSizeFilter
	{
		public string IncludeFiles {get; set;}
		public string Size {get; set;}
		public string MyBackup {get; set;}
		public string Example {get; set;}
		public FilterCriteriaListBoxItem FilterType {get; set;}
	}

}
