/*
 * A text block that keeps the IsTextTrimmed dependency property up to date. It measures the full
 * text with the block's font and compares that width with the rendered width. The check runs again
 * whenever the render size changes or the mouse enters, so bindings on IsTextTrimmed follow the
 * current layout.
 */
using System.Windows.Controls;
using System.Windows;
using System.Threading;

namespace TalriZa.Common.Controls
{
    public class EnhancedTextBlock : AutomatableTextBlock
    {
        /// <summary>
        /// The FormattedText has no maximum width, so the text is measured as a single line with
        /// the block's font family, style, weight, stretch, size, culture and flow direction. The
        /// argument is cast to TextBlock, so any other DependencyObject throws
        /// InvalidCastException.
        /// </summary>
        public bool GetIsTextTrimmed(DependencyObject obj)
        {
            TextBlock block = (TextBlock)obj;
            System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface(block.FontFamily, block.FontStyle, block.FontWeight, block.FontStretch);

            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(
                                                                    block.Text,
                                                                    Thread.CurrentThread.CurrentCulture,
                                                                    block.FlowDirection,
                                                                    typeface,
                                                                    block.FontSize,
                                                                    block.Foreground);

            // The 0.1 margin absorbs rounding. For example, a measured width of 120.05 against an
            // ActualWidth of 120 gives false, and a measured width of 120.2 gives true.
            return formattedText.Width > block.ActualWidth + 0.1;
        }

        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            bool textTrim = GetIsTextTrimmed(this);
            SetValue(IsTextTrimmedProperty, textTrim);
        }

        /// <summary>
        /// Recomputing on hover catches Text changes that did not cause a resize, so the value is
        /// current when the pointer arrives.
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            bool textTrim = GetIsTextTrimmed(this);
            SetValue(IsTextTrimmedProperty, textTrim);
        }

        public static readonly DependencyProperty IsTextTrimmedProperty =
            DependencyProperty.Register("IsTextTrimmed",
                                        typeof(bool),
                                        typeof(EnhancedTextBlock),
                                        new FrameworkPropertyMetadata(false));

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
