/*
 * Two bindable row classes back the backup filter rules, and each turns a stored
 * FilterCriteriaListBoxItem into display text loaded through UtilityFunctions.LoadString.
 * InclueExcludeFileType serves file, path and file-type include or exclude rules, while
 * DateTimeframeFilter serves created, modified and accessed date rules. UpdateDescription picks a
 * text from the row's FilterType and a DateTimeFilterType and writes it through the
 * DateTimeDescription setter, so a bound view is notified. FilterName, FilterDescription and
 * DateTimeFrameExample are recomputed on every read but raise no change event, so changing
 * FilterType after binding does not refresh them.
 */
using System.Windows.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using TalriZa.Common ;   


namespace TalriZa.Filters
{
    /// <summary>
    /// Of its properties, only FileTypes raises PropertyChanged, so a bound view sees changes to
    /// the plain auto-properties only when it rereads them.
    /// </summary>
    public class InclueExcludeFileType : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for FileTypes. It starts as null until the setter runs.
        /// </summary>
        private string fileTypes;

        public string ExcludeInclude { get; set; }
        public string MyBackup { get; set; }
        public string FileTypes
        {
            get
            {
                return fileTypes;
            }
            set
            {
                fileTypes = value;
                // With no subscribers the event field is null, so invoking it without this check
                // would throw NullReferenceException. The event fires even when the new value
                // equals the old one.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FileTypes"));
                }
            }
        }

        public string Example { get; set; }
        /// <summary>
        /// FilterType selects the resource keys read by FilterName and FilterDescription. Setting
        /// it raises no event, so those derived texts are not re-announced to bindings.
        /// </summary>
        public FilterCriteriaListBoxItem FilterType { get; set; }

        /// <summary>
        /// ExcludeFile, ExcludePath and ExcludeFileType share the exclude text. IncludeFileType gets the
        /// include-only text. Any other FilterType yields an empty string.
        /// </summary>
        public string FilterName
        {
            get
            {
                string filtername = string.Empty;

                if ((FilterType == FilterCriteriaListBoxItem.ExcludeFile) ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludePath) ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludeFileType))
                {
                    filtername = UtilityFunctions.LoadString("IDS_EXCLUDE_BACKUP");

                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeFileType)
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ONLY");

                }
                return filtername;
            }
        }

        /// <summary>
        /// This uses the same branches as FilterName: the three exclude kinds load IDS_FROM_BACKUP,
        /// IncludeFileType loads IDS_FILTERS_IN_BACKUP, and any other value yields an empty string.
        /// </summary>
        public string FilterDescription
        {
            get
            {
                string filtername = string.Empty;

                if ((FilterType == FilterCriteriaListBoxItem.ExcludeFile) ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludePath) ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludeFileType))
                {
                    filtername = UtilityFunctions.LoadString("IDS_FROM_BACKUP");

                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeFileType)
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_IN_BACKUP");

                }
                return filtername;
            }
        }

   
        /// <summary>
        /// Raised only from the FileTypes setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Bindable row for a created, modified or accessed date rule. Only DateTimeframe and
    /// DateTimeDescription raise PropertyChanged.
    /// </summary>
    public class DateTimeframeFilter : INotifyPropertyChanged
    {
         /// <summary>
         /// This field starts as null, unlike dateTimeDescription, so DateTimeframe reads as null
         /// until it is first assigned.
         /// </summary>
         private string dateTimeFrame;
        /// <summary>
        /// Starting at empty means DateTimeDescription reads as an empty string before
        /// UpdateDescription sets it, and for every pairing that UpdateDescription ignores.
        /// </summary>
        private string dateTimeDescription = string.Empty;
        public string FileType { get; set; }
        public string DateTimeframe
        {
            get
            {
                return dateTimeFrame;
            }
            set
            {
                dateTimeFrame = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DateTimeframe"));
                }
            }
        }

        public string Example { get; set; }
        /// <summary>
        /// FilterType chooses the created, modified or accessed family of texts used by
        /// DateTimeFrameExample and UpdateDescription.
        /// </summary>
        public FilterCriteriaListBoxItem FilterType { get; set; }

        /// <summary>
        /// This returns the example text for created, modified or accessed rules, and an empty
        /// string for any other FilterType. It is looked up again on each read.
        /// </summary>
        public string DateTimeFrameExample
        {
            get 
            {
                string filtername = string.Empty;
                if ((FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)) 
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_CREATED_EXP");
                }
                else if((FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile))
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_MODIFY_EXP");
                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile )
                {

                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_ACCESSED_EXP");
                }
                return filtername; 
            }
        }

        public string DateTimeDescription
        {
            get { return this.dateTimeDescription; }
            set
            {
                this.dateTimeDescription = value;
                // The event fires on every assignment, including a repeat of the same text, so
                // each matching UpdateDescription call notifies bindings.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DateTimeDescription"));
                }
            }
        }
        /// <summary>
        /// When bIsTimeOrDate is true, only SpecialDate and Timeframe select a text. When it is false,
        /// only NoOfMonths and NoOfDays do. For example, (false, NoOfDays) on IncludeModifiedFile
        /// loads IDS_FILTERS_FILES_MODIFIED_DURING_DAYS. Any other pairing, or any other
        /// FilterType, leaves DateTimeDescription unchanged and raises no event.
        /// </summary>
        public void UpdateDescription(bool bIsTimeOrDate, DateTimeFilterType specialDate)
        {
            // A true flag means a fixed date or a timeframe. A false flag, handled below, means a
            // count of months or days.
            if (bIsTimeOrDate == true)
            {
                if (FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                {
                    if (specialDate == DateTimeFilterType.SpecialDate)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_CREATED_DATE");
                    else if (specialDate == DateTimeFilterType.Timeframe)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_CREATED_TIME_FRAME");

                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                {
                    if (specialDate == DateTimeFilterType.SpecialDate)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_MODIFIED_DATE");
                    else if (specialDate == DateTimeFilterType.Timeframe)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_MODIFIED_TIME_FRAME");

                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                {
                    if (specialDate == DateTimeFilterType.SpecialDate)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ACCESSED_DATE");
                    else if (specialDate == DateTimeFilterType.Timeframe)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ACCESSED_TIME_FRAME");

                }

            }
            else
            {
                // This branch covers relative periods. For example, (false, NoOfMonths) on
                // IncludeCreatedFile loads IDS_FILTERS_FILES_CREATED_DURING_MONTHS.
                if (FilterType == FilterCriteriaListBoxItem.IncludeCreatedFile)
                {
                    if (specialDate == DateTimeFilterType.NoOfMonths)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_CREATED_DURING_MONTHS");
                    else if (specialDate == DateTimeFilterType.NoOfDays)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_CREATED_DURING_DAYS");

                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeModifiedFile)
                {
                    if (specialDate == DateTimeFilterType.NoOfMonths)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_MODIFIED_DURING_MONTHS");
                    else if (specialDate == DateTimeFilterType.NoOfDays)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_MODIFIED_DURING_DAYS");


                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeAccessedFile)
                {
                    if (specialDate == DateTimeFilterType.NoOfMonths)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_ACCESSED_DURING_MONTHS");
                    else if (specialDate == DateTimeFilterType.NoOfDays)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_ACCESSED_DURING_DAYS");
                }
            }
        }

        /// <summary>
        /// Raised only from the DateTimeframe and DateTimeDescription setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
