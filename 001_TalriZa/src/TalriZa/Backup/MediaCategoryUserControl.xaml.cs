/*
 * A toggle button that carries a category name and two images as dependency properties, so its
 * XAML template can bind to them. The code-behind only stores these values and never reads them,
 * so anything shown for the checked or unchecked state comes from the template's bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TalriZa.Common;

namespace TalriZa.Backup
{
    /// <summary>
    /// MediaCategoryUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MediaCategoryUserControl : ToggleButton
    {

        /// <summary>
        /// Registered without metadata, so the value starts as null and a change runs no callback.
        /// </summary>
        public static readonly DependencyProperty CategoryNameProperty =
             DependencyProperty.Register("CategoryName", typeof(string), typeof(MediaCategoryUserControl));

        public string CategoryName
        {
            get { return (string)GetValue(CategoryNameProperty); }
            set { SetValue(CategoryNameProperty, value); }
        }


        public static readonly DependencyProperty ImageProperty =
             DependencyProperty.Register("Image", typeof(ImageSource), typeof(MediaCategoryUserControl));

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// This is a second image beside Image. Nothing in this class switches between the two.
        /// </summary>
        public static readonly DependencyProperty ImageSelectedProperty =
             DependencyProperty.Register("ImageSelected", typeof(ImageSource), typeof(MediaCategoryUserControl));

        public ImageSource ImageSelected
        {
            get { return (ImageSource)GetValue(ImageSelectedProperty); }
            set { SetValue(ImageSelectedProperty, value); }
        }

        public MediaCategoryUserControl()
        {
            InitializeComponent();
        }
    }
}
