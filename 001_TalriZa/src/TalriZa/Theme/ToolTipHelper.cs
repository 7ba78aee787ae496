using System.Windows.Controls;
using TalriZa.Common;

namespace TalriZa.Theme
{
    /// <summary>
    /// Builds tooltips the way the rest of the application does (UtilityFunctions.CreateTooltip).
    /// </summary>
    public static class ToolTipHelper
    {
        public static ToolTip CreateTooltip(ToolTipData toolTipData)
        {
            return UtilityFunctions.CreateTooltip(toolTipData);
        }
    }
}
