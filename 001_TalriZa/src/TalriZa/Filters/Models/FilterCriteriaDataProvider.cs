/*
 * Supplies a fixed, in-memory XML list of filter kinds for WPF data binding. The constructor
 * builds an XmlDocument whose FilterCriteria root holds nine FilterType elements. Each element has
 * a localized display Name and a localized Type that groups it as file extension, date, size, path
 * or file. The document is then handed to the XmlDataProvider base. Nothing is read from a file,
 * and the list is built once for each instance.
 */
using System;
using System.Text;
using System.Xml;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

using TalriZa.Common;

namespace TalriZa.Filters.Models
{
    public class FilterCriteriaDataProvider : XmlDataProvider
    {
        #region CONSTRUCTOR
        /// <summary>
        /// Building in the constructor means the data is ready as soon as the provider is created,
        /// for example as a XAML resource, with no inline XML needed.
        /// </summary>
        public FilterCriteriaDataProvider()
        {
            PopulateFilterCriteria();
        }
        #endregion // CONSTRUCTOR

        #region PIRVATE FUNCTIONS
        private void PopulateFilterCriteria()
        {
            // XPath selects the root element, so bindings on this provider start at FilterCriteria
            // and can reach its FilterType children.
            XPath = "/FilterCriteria";
            XmlDocument xmlDoc = new XmlDocument();

            //Add document element
            xmlDoc.AppendChild(xmlDoc.CreateElement("FilterCriteria"));
            // DocumentElement is the FilterCriteria element just appended; every FilterType below
            // is added to it in order, and that order is the order bindings see.
            XmlNode rootNode = xmlDoc.DocumentElement;

            //Exclude File Types
            XmlElement excludedFileExtTypeElem = xmlDoc.CreateElement("FilterType");
            // Name and Type texts come from UtilityFunctions.LoadString by resource key, so the
            // shown text follows whatever those keys resolve to; both extension filters share one
            // Type key.
            excludedFileExtTypeElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_FILE_TYPE"));
            excludedFileExtTypeElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_FILTERS_FILE_EXTENSION"));
            rootNode.AppendChild(excludedFileExtTypeElem);

            //Include File Types
            XmlElement includedFileExtTypeElem = xmlDoc.CreateElement("FilterType");
            includedFileExtTypeElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILE_TYPE"));
            includedFileExtTypeElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_FILTERS_FILE_EXTENSION"));
            rootNode.AppendChild(includedFileExtTypeElem);

            //Include Files Created Date
            XmlElement includeCreatedDateElem = xmlDoc.CreateElement("FilterType");
            includeCreatedDateElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_CREATED_FILE"));
            // The three date filters differ only by Name and share the IDS_DATE Type.
            includeCreatedDateElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_DATE"));
            rootNode.AppendChild(includeCreatedDateElem);

            //Include Files Modified Date
            XmlElement includeModifiedDateElem = xmlDoc.CreateElement("FilterType");
            includeModifiedDateElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_MODIFIED_FILE"));
            includeModifiedDateElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_DATE"));
            rootNode.AppendChild(includeModifiedDateElem);

            //Include Files Last Accessed Date 
            XmlElement includeLastAcceddDateElem = xmlDoc.CreateElement("FilterType");
            includeLastAcceddDateElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_ACCESSED_FILE"));
            includeLastAcceddDateElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_DATE"));
            rootNode.AppendChild(includeLastAcceddDateElem);

            //Include Files Min Size Limit
            XmlElement includeMinFileSize = xmlDoc.CreateElement("FilterType");
            StringBuilder minFileSizeCustomString = new StringBuilder();
            // The loaded string is used as a composite format with the run of underscores as
            // argument {0}, so a pattern such as "Min {0}" becomes "Min ______", a blank standing
            // for the size; an index above {0} in the string would throw FormatException.
            minFileSizeCustomString.AppendFormat(UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_MIN_FILE"), "______");
            includeMinFileSize.SetAttribute("Name", minFileSizeCustomString.ToString());
            includeMinFileSize.SetAttribute("Type", UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_SIZE"));
            rootNode.AppendChild(includeMinFileSize);

            //Include Files Max Size Limit
            XmlElement includeMaxFileSizeElem = xmlDoc.CreateElement("FilterType");
            StringBuilder maxFileSizeCustomString = new StringBuilder();
            // Same blank-filling format as the minimum size filter, and both size filters use the
            // list view's size column string as their Type.
            maxFileSizeCustomString.AppendFormat(UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_MAX_FILE"), "______");
            includeMaxFileSizeElem.SetAttribute("Name", maxFileSizeCustomString.ToString());
            includeMaxFileSizeElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_LIST_VIEW_COLUMN_SIZE"));
            rootNode.AppendChild(includeMaxFileSizeElem);

            //Exlude Path From Backup
            XmlElement excludePathFromBackupElem = xmlDoc.CreateElement("FilterType");
            excludePathFromBackupElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_PATH_FROM_BACKUP"));
            excludePathFromBackupElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_PATH"));
            rootNode.AppendChild(excludePathFromBackupElem);

            //Exlude File From Backup
            XmlElement excludeFileFromBackupElem = xmlDoc.CreateElement("FilterType");
            excludeFileFromBackupElem.SetAttribute("Name", UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_FILE_FROM_BACKUP"));
            excludeFileFromBackupElem.SetAttribute("Type", UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_FILE"));
            rootNode.AppendChild(excludeFileFromBackupElem);

            // Setting Document makes the provider refresh and expose the tree to bindings; doing
            // it after all nine elements are appended means bindings only ever see the finished
            // list.
            Document = xmlDoc;
        }
        #endregion // PIRVATE FUNCTIONS
    }
}
