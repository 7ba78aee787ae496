/*
 * A radio button that carries the values a style needs to draw an image with text. These are an
 * image for each of the normal, hover and checked states, plus image size, margins, stretch mode,
 * orientation, corner radius and a checked brush. It still joins group exclusion through the
 * inherited IsChecked and GroupName. This type only stores the values and sets DefaultStyleKey, so
 * its look comes wholly from the style keyed by the type.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace UIControls
{
    public class ImageTextRadioButton : RadioButton
    {
        #region DependencyProperty

        /// <summary>
        /// The three images and CheckedColor default to null, so each stays empty until it is set.
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty =
            DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(ImageTextRadioButton), new UIPropertyMetadata(null));

        public static readonly DependencyProperty HoverImageProperty =
            DependencyProperty.Register("HoverImage", typeof(ImageSource), typeof(ImageTextRadioButton), new UIPropertyMetadata(null));

        public static readonly DependencyProperty CheckedImageProperty =
            DependencyProperty.Register("CheckedImage", typeof(ImageSource), typeof(ImageTextRadioButton), new UIPropertyMetadata(null));

        /// <summary>
        /// NaN is the value WPF's own Width and Height use for automatic sizing, so an Image bound
        /// to these sizes itself from its content unless a number is given.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageTextRadioButton), new UIPropertyMetadata(double.NaN));

        public static readonly DependencyProperty ImageWidthProperty =
             DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageTextRadioButton), new UIPropertyMetadata(double.NaN));

        public static readonly DependencyProperty CheckedColorProperty =
            DependencyProperty.Register("CheckedColor", typeof(Brush), typeof(ImageTextRadioButton), new UIPropertyMetadata(null));

        /// <summary>
        /// Thickness(3) puts 3 device-independent pixels on all four sides, for both the image and
        /// the text margin.
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty =
          DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(ImageTextRadioButton), new UIPropertyMetadata(new Thickness(3)));

        public static readonly DependencyProperty TextMarginProperty =
          DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(ImageTextRadioButton), new UIPropertyMetadata(new Thickness(3)));

        /// <summary>
        /// Stretch.None shows an image at its natural size. The other layout defaults are Vertical
        /// orientation and a zero CornerRadius, which gives square corners.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
           DependencyProperty.Register("Stretch", typeof(Stretch), typeof(ImageTextRadioButton), new UIPropertyMetadata(Stretch.None));

        public static readonly DependencyProperty OrientationProperty =
           DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ImageTextRadioButton), new UIPropertyMetadata(Orientation.Vertical));

        public static readonly DependencyProperty CornerRadiusProperty =
           DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ImageTextRadioButton), new UIPropertyMetadata(new CornerRadius(0)));
        #endregion

        #region Public

        public ImageTextRadioButton()
        {
            // Without this key WPF would apply the RadioButton style, which binds none of these
            // properties.
            this.DefaultStyleKey = typeof(ImageTextRadioButton);
        }

        public ImageSource NormalImage
        {
            // The property system already limits stored values to ImageSource or null, so this as
            // cast only ever yields the image or null.
            get { return GetValue(NormalImageProperty) as ImageSource; }
            set { SetValue(NormalImageProperty, value); }
        }

        public ImageSource HoverImage
        {
            get { return GetValue(HoverImageProperty) as ImageSource; }
            set { SetValue(HoverImageProperty, value); }
        }

        public ImageSource CheckedImage
        {
            get { return GetValue(CheckedImageProperty) as ImageSource; }
            set { SetValue(CheckedImageProperty, value); }
        }

        public double ImageHeight
        {
            // Direct unboxing is sound because registration enforces the double type for every
            // stored value.
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public Brush CheckedColor
        {
            get { return (Brush)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }

        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        #endregion
    }
}
