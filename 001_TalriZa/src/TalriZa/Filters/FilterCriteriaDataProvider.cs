/*
 * Builds, in memory, the fixed list of filter kinds that the filter UI can bind to, and exposes it
 * through the XmlDataProvider base. The constructor does all the work: it creates a FilterCriteria
 * root holding nine FilterType elements, in display order. Each element carries a Name and a Type
 * attribute, both taken from localized strings. No data is read from disk.
 */
using System.Text;
using System.Xml;
using System.Windows.Data;

namespace TalriZa.Filters
{
    public class FilterCriteriaDataProvider : XmlDataProvider
    {
        public FilterCriteriaDataProvider()
        {
            PopulateFilterCriteria(); 
        }

        private void PopulateFilterCriteria()
        {
            // The XPath selects the root element, so bound items resolve against FilterCriteria
            // and its FilterType children.
            XPath = "/FilterCriteria";

            XmlDocument doc = new XmlDocument();
        
            // The root has to be appended before DocumentElement is read on the next line;
            // otherwise docElem would be null.
            doc.AppendChild(doc.CreateElement("FilterCriteria"));
            XmlNode docElem = doc.DocumentElement;

            
            // Each block below creates an element, sets Name (the label) and Type (the category
            // string), and then appends it. Appending order is the order the entries appear in.
            XmlElement filterType = doc.CreateElement("FilterType");
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_FILE_TYPE"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_FILE_EXTENSION"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_FILE_TYPE"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_FILE_EXTENSION"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            // The created, modified and accessed entries share the IDS_DATE type string, so
            // consumers can group them as date filters.
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_CREATED_FILE"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_DATE"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_MODIFIED_FILE"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_DATE"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_ACCESSED_FILE"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_DATE"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            StringBuilder imin = new StringBuilder();
            // AppendFormat substitutes the underscores for the first format item of the loaded
            // string, so the label shows a blank where the size goes. If the string has no {0},
            // the blank is dropped. A higher index such as {1} would throw FormatException.
            imin.AppendFormat(TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_MIN_FILE"), "______");
            filterType.SetAttribute("Name", imin.ToString());
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_SIZE"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            StringBuilder imax = new StringBuilder();
            imax.AppendFormat(TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_INCLUDE_MAX_FILE"), "______");
            filterType.SetAttribute("Name", imax.ToString());
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_SIZE"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_PATH_FROM_BACKUP"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_PATH"));
            docElem.AppendChild(filterType);

            filterType = doc.CreateElement("FilterType");
            filterType.SetAttribute("Name", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_FILE_FROM_BACKUP"));
            filterType.SetAttribute("Type", TalriZa.Common.UtilityFunctions.LoadString("IDS_FILTERS_EXCLUDE_FILE"));
            docElem.AppendChild(filterType);

            // Assigning Document last hands the finished tree to the provider in one step.
            Document = doc;
        }
    }
}
