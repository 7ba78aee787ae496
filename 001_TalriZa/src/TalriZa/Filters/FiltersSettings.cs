using System.Windows.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using TalriZa.Common ;   


namespace TalriZa.Filters
{
    /// <summary>
    /// Bindable row for a file-type include or exclude rule. Only FileTypes raises PropertyChanged.
    /// Views bound to ExcludeInclude, MyBackup, Example or FilterType miss later changes to them.
    /// FilterName and FilterDescription are not re-read when FilterType changes.
    /// </summary>
    public class InclueExcludeFileType : INotifyPropertyChanged
    {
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
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FileTypes"));
                }
            }
        }

        public string Example { get; set; }
        public FILTER_CRITERIA_LIST_BOX_ITEM FilterType { get; set; }

        /// <summary>
        /// ExcludeFile, ExcludePath and DEFAULT share the exclude text. IncludeFileType gets the
        /// include-only text. Any other FilterType yields an empty string.
        /// </summary>
        public string FilterName
        {
            get
            {
                string filtername = string.Empty;

                if ((FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.ExcludeFile) ||
                    (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.ExcludePath) ||
                    (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.DEFAULT))
                {
                    filtername = UtilityFunctions.LoadString("IDS_EXCLUDE_BACKUP");

                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeFileType)
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ONLY");

                }
                return filtername;
            }
        }

        /// <summary>
        /// Uses the same branches as FilterName, so a name and its description always belong to the
        /// same rule kind. Keep the two getters in step when adding a filter type.
        /// </summary>
        public string FilterDescription
        {
            get
            {
                string filtername = string.Empty;

                if ((FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.ExcludeFile) ||
                    (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.ExcludePath) ||
                    (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.DEFAULT))
                {
                    filtername = UtilityFunctions.LoadString("IDS_FROM_BACKUP");

                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeFileType)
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
    /// Bindable row for a created, modified or accessed date rule. Only DateTimeFrame and
    /// DateTimeDescription raise PropertyChanged.
    /// </summary>
    public class DateTimeFrameFilter : INotifyPropertyChanged
    {
         private string dateTimeFrame;
        /// <summary>
        /// Starts as an empty string, not null, so a bound view shows blank text until
        /// UpdateDescription finds a matching text.
        /// </summary>
        private string dateTimeDescription = string.Empty;
        public string FileType { get; set; }
        public string DateTimeFrame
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
                    PropertyChanged(this, new PropertyChangedEventArgs("DateTimeFrame"));
                }
            }
        }

        public string Example { get; set; }
        public FILTER_CRITERIA_LIST_BOX_ITEM FilterType { get; set; }

        /// <summary>
        /// Only the three IncludeCreatedFile, IncludeModifiedFile and IncludeAccessedFile types
        /// have example text. Any other FilterType gives an empty string.
        /// </summary>
        public string DateTimeFrameExample
        {
            get 
            {
                string filtername = string.Empty;
                if ((FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeCreatedFile)) 
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_CREATED_EXP");
                }
                else if((FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeModifiedFile))
                {
                    filtername = UtilityFunctions.LoadString("IDS_FILTERS_MODIFY_EXP");
                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeAccessedFile )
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
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DateTimeDescription"));
                }
            }
        }
        /// <summary>
        /// When bIsTimeOrDate is true, only DATE and TimeFrame select a text. When it is false,
        /// only NoOfMonths and NoOfDays do. For example, (false, NoOfDays) on IncludeModifiedFile
        /// loads IDS_FILTERS_FILES_MODIFIED_DURING_DAYS. Any other pairing, or any other
        /// FilterType, leaves DateTimeDescription unchanged and raises no event.
        /// </summary>
        public void UpdateDescription(bool bIsTimeOrDate, DATETIME_FILTER specialDate)
        {
            if (bIsTimeOrDate == true)
            {
                if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeCreatedFile)
                {
                    if (specialDate == DATETIME_FILTER.DATE)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_CREATED_DATE");
                    else if (specialDate == DATETIME_FILTER.TimeFrame)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_CREATED_TIME_FRAME");

                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeModifiedFile)
                {
                    if (specialDate == DATETIME_FILTER.DATE)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_MODIFIED_DATE");
                    else if (specialDate == DATETIME_FILTER.TimeFrame)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_MODIFIED_TIME_FRAME");

                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeAccessedFile)
                {
                    if (specialDate == DATETIME_FILTER.DATE)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ACCESSED_DATE");
                    else if (specialDate == DATETIME_FILTER.TimeFrame)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ACCESSED_TIME_FRAME");

                }

            }
            else
            {
                if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeCreatedFile)
                {
                    if (specialDate == DATETIME_FILTER.NoOfMonths)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_CREATED_DURING_MONTHS");
                    else if (specialDate == DATETIME_FILTER.NoOfDays)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_CREATED_DURING_DAYS");

                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeModifiedFile)
                {
                    if (specialDate == DATETIME_FILTER.NoOfMonths)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_MODIFIED_DURING_MONTHS");
                    else if (specialDate == DATETIME_FILTER.NoOfDays)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_MODIFIED_DURING_DAYS");


                }
                else if (FilterType == FILTER_CRITERIA_LIST_BOX_ITEM.IncludeAccessedFile)
                {
                    if (specialDate == DATETIME_FILTER.NoOfMonths)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_ACCESSED_DURING_MONTHS");
                    else if (specialDate == DATETIME_FILTER.NoOfDays)
                        DateTimeDescription = UtilityFunctions.LoadString("IDS_FILTERS_FILES_ACCESSED_DURING_DAYS");
                }
            }
        }

        /// <summary>
        /// Raised only from the DateTimeFrame and DateTimeDescription setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
