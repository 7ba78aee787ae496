/*
 * Bundles a standard filter type with the WPF check box and list box that show it, plus that
 * filter's entries. The two classes differ only in holding the entries as a Hashtable or as an
 * ArrayList. Their constructors store the given references as they are, without null checks.
 */
using System.Collections;
using NBEngineLib;
using System.Windows.Controls;
namespace TalriZa.AutoBackup
{
    public class FilterStruct
    {
        public STANDARD_FILTER_TYPE filterType;
        public CheckBox checkBoxFileSelection;
        public ListBox listBoxFilters;
        /// <summary>
        /// Untyped Hashtable, so callers must cast its keys and values.
        /// </summary>
        public Hashtable filterDictionary;

        public FilterStruct(STANDARD_FILTER_TYPE type, CheckBox checkBox, ListBox listBox,Hashtable filterDic)
        {
            filterType = type;
            checkBoxFileSelection = checkBox;
            listBoxFilters = listBox;
            filterDictionary=filterDic;
        }
    }
    public class FilterListStruct
    {
        public STANDARD_FILTER_TYPE filterType;
        public CheckBox checkBoxFileSelection;
        public ListBox listBoxFilters;
        /// <summary>
        /// Ordered, untyped list that is the same instance the caller passed, so changes made
        /// through either reference are seen by both.
        /// </summary>
        public ArrayList filterList;

        public FilterListStruct(STANDARD_FILTER_TYPE type, CheckBox checkBox, ListBox listBox, ArrayList list)
        {
            filterType = type;
            checkBoxFileSelection = checkBox;
            listBoxFilters = listBox;
            filterList = list;
        }
    }
}
