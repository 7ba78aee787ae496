/*
 * Button with an ImageSource dependency property, so a style or template can bind to an icon
 * image. The static constructor points WPF at a default style keyed by this type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalriZaUpdate.CustomerControl
{
    public class IconButton : Button
    {
        static IconButton()
        {
            // Without this override the control would take Button's default style instead of one
            // keyed by typeof(IconButton).
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton),
                                        new FrameworkPropertyMetadata(typeof(IconButton)));
        }

        public static readonly DependencyProperty ImageSourceProperty =
        DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(IconButton),
                                     new FrameworkPropertyMetadata(null,
                                         new PropertyChangedCallback(ImageSourcePropertyChanged)));
        public ImageSource ImageSource
        {
            get
            {
                return (ImageSource)GetValue(ImageSourceProperty);
            }
            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }

        /// <summary>
        /// This callback does nothing, so changes to ImageSource reach the UI only through
        /// bindings.
        /// </summary>
        private static void ImageSourcePropertyChanged(Object sender, DependencyPropertyChangedEventArgs e)
        { 
        }
    }
}
