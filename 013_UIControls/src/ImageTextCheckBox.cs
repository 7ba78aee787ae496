/*
 * Extends the standard check box with styling values: an image each for the normal, hover and
 * checked states, image width and height, stretch mode, image and text margins, the text brush
 * used when checked, and the layout orientation. Each value is a registered dependency property
 * with a plain get/set wrapper and no change callback, so the class itself never reacts to them.
 * They take effect only through bindings in the style found through DefaultStyleKey. Defaults are
 * no images and no brush, NaN width and height, a margin of 3 on every side for image and text,
 * Uniform stretch and Vertical orientation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UIControls
{
    /// <summary>
    /// 带文字的图片复选框
    /// </summary>
    public class ImageTextCheckBox : CheckBox
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ImageTextCheckBox()
        {
            // Setting the key makes WPF look up the theme style keyed by this type rather than the
            // CheckBox one; without it the control renders as a plain check box and none of the
            // image properties has a visible effect.
            this.DefaultStyleKey = typeof(ImageTextCheckBox);
        }

        #region 依赖属性的定义

        /// <summary>
        /// 一般时候的图片
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(ImageTextCheckBox), new UIPropertyMetadata(null));

        /// <summary>
        /// 鼠标移动上去时候的图片
        /// </summary>
        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.Register("HoverImage", typeof(ImageSource), typeof(ImageTextCheckBox), new UIPropertyMetadata(null));

        /// <summary>
        /// 选中时候的图片
        /// </summary>
        public static readonly DependencyProperty CheckedImageProperty = DependencyProperty.Register("CheckedImage", typeof(ImageSource), typeof(ImageTextCheckBox), new UIPropertyMetadata(null));

        /// <summary>
        /// 图片高度
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageTextCheckBox), new UIPropertyMetadata(double.NaN));

        /// <summary>
        /// 图片宽度
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageTextCheckBox), new UIPropertyMetadata(double.NaN));

        /// <summary>
        /// 选中时候的文字颜色
        /// </summary>
        public static readonly DependencyProperty CheckedColorProperty = DependencyProperty.Register("CheckedColor", typeof(SolidColorBrush), typeof(ImageTextCheckBox), new UIPropertyMetadata(null));

        /// <summary>
        /// 图片边距
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(ImageTextCheckBox), new UIPropertyMetadata(new Thickness(3)));


        /// <summary>
        /// 文字边距
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(ImageTextCheckBox), new UIPropertyMetadata(new Thickness(3)));

        /// <summary>
        /// 图像填充属性
        /// </summary>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(ImageTextCheckBox), new UIPropertyMetadata(Stretch.Uniform));

        /// <summary>
        /// 复选框布局方向
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ImageTextCheckBox), new UIPropertyMetadata(Orientation.Vertical));

        #endregion

        #region CLR方法封装

        /// <summary>
        /// 一般时候的图片
        /// </summary>
        public ImageSource NormalImage
        {
            get
            {
                // Returns null until something is set, because the registered default is null; an
                // Image bound to a null source draws nothing.
                return this.GetValue(NormalImageProperty) as ImageSource;
            }
            set
            {
                this.SetValue(NormalImageProperty, value);
            }
        }

        /// <summary>
        /// 鼠标移动上去时候的图片
        /// </summary>
        public ImageSource HoverImage
        {
            get
            {
                // Also null by default; the class does not substitute NormalImage when this is
                // unset.
                return this.GetValue(HoverImageProperty) as ImageSource;
            }
            set
            {
                this.SetValue(HoverImageProperty, value);
            }
        }

        /// <summary>
        /// 选中时候的图片
        /// </summary>
        public ImageSource CheckedImage
        {
            get
            {
                // Null by default; SetValue accepts only ImageSource values here, so the as cast
                // yields null only when nothing was set.
                return this.GetValue(CheckedImageProperty) as ImageSource;
            }
            set
            {
                this.SetValue(CheckedImageProperty, value);
            }
        }

        /// <summary>
        /// 图片高度
        /// </summary>
        public double ImageHeight
        {
            get
            {
                // Unboxing cannot fail because the property only holds doubles; the default
                // double.NaN, bound to an element's Height, leaves that element sized by layout.
                return (double)this.GetValue(ImageHeightProperty);
            }
            set
            {
                this.SetValue(ImageHeightProperty, value);
            }
        }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImageWidth
        {
            get
            {
                // Same NaN default as ImageHeight; a value of 0 would give the bound image no
                // width at all.
                return (double)this.GetValue(ImageWidthProperty);
            }
            set
            {
                this.SetValue(ImageWidthProperty, value);
            }
        }

        /// <summary>
        /// 选中时候的文字颜色
        /// </summary>
        public SolidColorBrush CheckedColor
        {
            get
            {
                // Null by default; the property is typed SolidColorBrush, so SetValue rejects
                // gradient or image brushes.
                return this.GetValue(CheckedColorProperty) as SolidColorBrush;
            }
            set
            {
                this.SetValue(CheckedColorProperty, value);
            }
        }

        /// <summary>
        /// 图片边距
        /// </summary>
        public Thickness ImageMargin
        {
            get
            {
                // Thickness is a struct, so this returns a copy; changing its Left or Top has no
                // effect until the copy is assigned back through the setter.
                return (Thickness)this.GetValue(ImageMarginProperty);
            }
            set
            {
                this.SetValue(ImageMarginProperty, value);
            }
        }

        /// <summary>
        /// 文字边距
        /// </summary>
        public Thickness TextMargin
        {
            get
            {
                // Registered with its own default of 3 on every side, separate from ImageMargin,
                // so the two margins change independently.
                return (Thickness)this.GetValue(TextMarginProperty);
            }
            set
            {
                this.SetValue(TextMarginProperty, value);
            }
        }



        /// <summary>
        /// 图像填充
        /// </summary>
        public Stretch Stretch
        {
            get
            {
                // Defaults to Uniform, which keeps the image's aspect ratio when ImageWidth and
                // ImageHeight differ from its natural size.
                return (Stretch)this.GetValue(StretchProperty);
            }
            set
            {
                this.SetValue(StretchProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置复选框布局方向
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                // Defaults to Vertical; as System.Windows.Controls.Orientation it has only the
                // values Horizontal and Vertical.
                return (Orientation)this.GetValue(ImageTextCheckBox.OrientationProperty);
            }
            set
            {
                this.SetValue(ImageTextCheckBox.OrientationProperty, value);
            }
        }

        #endregion
    }
}
