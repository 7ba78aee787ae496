/*
 * Settable data for one menu entry: header text, icon, enabled and separator flags, and a payload
 * of any type.
 */
using System.Windows.Controls;

namespace TalriZa.Models
{
    public class MenuData
    {
        public string Header { get; set; }
        public Image Icon { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSeparator { get; set; }
        public object Data { get; set; }

        public MenuData()
        {
        }
    }
}
