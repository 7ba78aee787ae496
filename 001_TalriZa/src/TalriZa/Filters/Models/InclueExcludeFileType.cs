/*
 * Holds one include or exclude filter entry for binding, where only FileTypes raises a change
 * notification. FilterName and FilterDescription both derive localized text from FilterType. The
 * three exclude kinds share one pair of strings, IncludeFileType gets another, and any other value
 * yields empty strings.
 */
using TalriZa.Common;
using TalriZa.Models;

namespace TalriZa.Filters.Models
{
    public class InclueExcludeFileType: ModelBase
    {
        private string _fileTypes;

        public string ExcludeInclude { get; set; }

        public string MyBackup { get; set; }

        /// <summary>
        /// The setter notifies listeners even when the new value equals the old one.
        /// </summary>
        public string FileTypes
        {
            get { return this._fileTypes; }
            set
            {
                this._fileTypes = value;
                OnPropertyChanged("FileTypes");
            }
        }

        public string Example { get; set; }

        public FilterCriteriaListBoxItem FilterType { get; set; }


        /// <summary>
        /// Recomputed on every read and never notified, so a bound view sees a FilterType change
        /// only when it reads the property again.
        /// </summary>
        public string FilterName
        {
            get
            {
                string filterName = string.Empty;
                if ((FilterType == FilterCriteriaListBoxItem.ExcludeFile) || 
                    (FilterType == FilterCriteriaListBoxItem.ExcludePath)  ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludeFileType) )
                {
                    filterName = UtilityFunctions.LoadString("IDS_EXCLUDE_BACKUP");
                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeFileType)
                {
                    filterName = UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILES_ONLY");
                }
                return filterName;
            }
        }

        /// <summary>
        /// Uses the same split as FilterName, so the name and description always pair up for each
        /// filter kind.
        /// </summary>
        public string FilterDescription
        {
            get
            {
                string filterDescription = string.Empty;
                if ((FilterType == FilterCriteriaListBoxItem.ExcludeFile) ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludePath) ||
                    (FilterType == FilterCriteriaListBoxItem.ExcludeFileType))
                {
                    filterDescription = UtilityFunctions.LoadString("IDS_FROM_BACKUP");
                }
                else if (FilterType == FilterCriteriaListBoxItem.IncludeFileType)
                {
                    filterDescription = UtilityFunctions.LoadString("IDS_FILTERS_IN_BACKUP");
                }
                return filterDescription;
            }
        }
    }
}
