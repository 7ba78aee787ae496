using System.Windows;

namespace UIControls
{
    /// <summary>
    /// Text block that trims its text with an ellipsis; IsTextTrimmed (from EnhancedTextBlock) tells
    /// when that happened.
    /// </summary>
    public class AutoTrimmingTextBlock : EnhancedTextBlock
    {
        public AutoTrimmingTextBlock()
        {
            TextTrimming = TextTrimming.CharacterEllipsis;
        }
    }
}
