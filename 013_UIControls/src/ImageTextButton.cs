using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UIControls
{
    /// <summary>
    /// Button showing BtnImage with text. The default style keyed to this type arranges them using
    /// Orientation.
    /// </summary>
    public class ImageTextButton : Button
    {
        #region Dependency Properties

        public static readonly DependencyProperty BtnImageProperty =
            DependencyProperty.Register("BtnImage", typeof(ImageSource),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata());

        public static readonly DependencyProperty ImageMarginProperty =
            DependencyProperty.Register("ImageMargin", typeof(Thickness),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata(new Thickness(3, 3, 3, 3)));

        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata(new Thickness(3, 3, 3, 3)));

        /// <summary>
        /// NaN is the default, so the template can leave the image size unset.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata(double.NaN));

        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata(double.NaN));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Uniform keeps the image's aspect ratio inside ImageWidth by ImageHeight.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch),
                                        typeof(ImageTextButton),
                                        new UIPropertyMetadata(Stretch.Uniform));
        #endregion

        public ImageTextButton()
        {
            // Set in the instance constructor, not by metadata override. Either way the style
            // keyed to ImageTextButton is used.
            DefaultStyleKey = typeof(ImageTextButton);
        }

        /// <summary>
        /// Specify the image shown in the image text button.
        /// </summary>
        public ImageSource BtnImage
        {
            get { return (ImageSource)GetValue(BtnImageProperty); }
            set
            {
                SetValue(BtnImageProperty, value);
            }
        }

        /// <summary>
        /// Specify the Margin between the image and the border of the image button
        /// </summary>
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        /// <summary>
        /// Specify the Margin between the bottom text and its parent container
        /// </summary>
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        /// <summary>
        /// Specify the width of the Image in the image text button
        /// </summary>
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }


        /// <summary>
        /// Specify the height of the Image in the image text button
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the orientation of a ImageTextButton
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stretch setting of a ImageTextButton
        /// </summary>
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }
    }
}
