using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TalriZa.Common.Controls
{
    /// <summary>
    /// Shows a path on one line, cut with an ellipsis when it is too long; the tooltip shows the
    /// whole path.
    /// </summary>
    public class PathTextBlock : TextBlock
    {
        public PathTextBlock()
        {
            TextTrimming = TextTrimming.CharacterEllipsis;
            TextWrapping = TextWrapping.NoWrap;
            SetBinding(ToolTipProperty, new Binding("Text") { RelativeSource = RelativeSource.Self });
        }
    }
}
