/*
 * Tracks whether a text block's text is wider than the space it is given. The IsTextTrimmed flag
 * is recomputed after every render-size change and whenever the pointer enters, so styles or
 * triggers can react to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace UIControls
{
    public class EnhancedTextBlock : TextBlock
    {
        /// <summary>
        /// Get whether text is trimmed or not
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty =
            DependencyProperty.Register("IsTextTrimmed", typeof(bool), typeof(EnhancedTextBlock), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Measures the whole text as one unwrapped line, using the block's font settings and the
        /// current culture, and compares that width to ActualWidth. obj must be a TextBlock, or the
        /// direct cast throws.
        /// </summary>
        public bool GetIsTextTrimmed(DependencyObject obj)
        {
            TextBlock textBlock = (TextBlock)obj;
            Typeface typeface = new Typeface(
                textBlock.FontFamily,
                textBlock.FontStyle,
                textBlock.FontWeight,
                textBlock.FontStretch);

            FormattedText formattedText = new FormattedText(
                textBlock.Text,
                System.Threading.Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground);

            // The extra pixel allows for rounding. Text measuring 100.6 in a block 100 wide counts
            // as not trimmed.
            return formattedText.Width > textBlock.ActualWidth + 1;
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            bool isTrimmed = GetIsTextTrimmed(this);
            SetValue(IsTextTrimmedProperty, isTrimmed);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hovering re-measures even when the size has not changed.
            bool isTrimmed = GetIsTextTrimmed(this);
            SetValue(IsTextTrimmedProperty, isTrimmed);
        }

        public bool IsTextTrimmed
        {
            get
            {
                return (bool)GetValue(IsTextTrimmedProperty);
            }
            set
            {
                SetValue(IsTextTrimmedProperty, value);
            }
        }
    }
}
