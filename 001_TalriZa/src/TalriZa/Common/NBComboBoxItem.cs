/*
 * Data item for combo boxes that pairs a display name with an arbitrary data object, an optional
 * tooltip and a restriction flag. The static ValueToDisplay and ValueToSelect fields hold the
 * names of the DisplayName and ItemData properties as strings.
 */
using System.Windows.Controls;

namespace TalriZa.Common
{
    /// <summary>
    /// Custom data source item for combobox control
    /// </summary>
    public class NBComboBoxItem
    {
        /// <summary>
        /// Leaves every reference null and IsRestricted false. The derived server-type item relies
        /// on this constructor implicitly.
        /// </summary>
        public NBComboBoxItem()
        { }

        public NBComboBoxItem(string Name, object Data)
        {
            this.DisplayName = Name;
            this.ItemData = Data;
            this.IsRestricted = false;
        }

        public NBComboBoxItem(string Name, object Data, bool isRestricted)
        {
            this.DisplayName = Name;
            this.ItemData = Data;
            this.IsRestricted = isRestricted;
        }

        public string DisplayName
        {
            get; set;
        }

        public object ItemData
        {
            get; set;
        }

        /// <summary>
        /// No constructor sets this, so it stays null unless assigned afterwards.
        /// </summary>
        public ToolTip ToolTip
        {
            get; set;
        }

        public bool IsRestricted
        {
            get; set;
        }

        public static string ValueToDisplay = "DisplayName";
        public static string ValueToSelect = "ItemData";

    }

}
