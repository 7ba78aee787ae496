/*
 * A button that adds a description, separate normal, hover and pressed images with a set size, and
 * a usage-restriction flag, all as dependency properties that the style found for this type can
 * bind to. Setting Description joins it with string Content to form the UI Automation name. Moving
 * the pointer onto the button gives it keyboard focus.
 */
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UIControls
{
    public class CommandLinkButton : Button
    {
        /// <summary>
        /// Defaults to an empty string. Its change callback is the only code that rebuilds the
        /// automation name.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(CommandLinkButton),
            new FrameworkPropertyMetadata(string.Empty, DescriptionPropertyChanged));
        
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(CommandLinkButton));

        public static readonly DependencyProperty ImageOverProperty =
            DependencyProperty.Register("ImageOver", typeof(ImageSource), typeof(CommandLinkButton));

        public static readonly DependencyProperty ImagePressedProperty =  
            DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(CommandLinkButton));

        /// <summary>
        /// No metadata is given, so ImageWidth and ImageHeight start at 0.0, not NaN, until a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = 
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(CommandLinkButton));
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(CommandLinkButton));
        public static readonly DependencyProperty IsUsageRestrictionProperty =
            DependencyProperty.Register("IsUsageRestriction", typeof(bool), typeof(CommandLinkButton),
            new UIPropertyMetadata(false));

        /// <summary>
        /// This is a plain CLR property, not a dependency property, so it cannot be a binding
        /// target or be set by a style setter.
        /// </summary>
        public int ButtonID { get; set; }

        static CommandLinkButton()
        {
            // Makes WPF look up the default style keyed by CommandLinkButton instead of inheriting
            // Button's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandLinkButton), new FrameworkPropertyMetadata(typeof(CommandLinkButton)));
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public ImageSource ImageOver
        {
            get { return (ImageSource)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        public ImageSource ImagePressed
        {
            get { return (ImageSource)GetValue(ImagePressedProperty); }
            set { SetValue(ImagePressedProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public bool IsUsageRestriction
        {
            get { return (bool)GetValue(IsUsageRestrictionProperty); }
            set { SetValue(IsUsageRestrictionProperty, value); }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Focus is taken before the base handler runs, so hovering alone moves keyboard focus
            // onto this button.
            this.Focus();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Runs only when Description changes. Changing Content later leaves the automation name as
        /// it was until Description is set again.
        /// </summary>
        static void DescriptionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // When Description is set and Content is string type, set control automation name to 
            // the combination of Content and Description
            if (sender is CommandLinkButton)
            {
                CommandLinkButton button = sender as CommandLinkButton;

                // Non-string Content, such as an image or a panel, leaves the name untouched.
                // Example: Content "Save" and Description "Keep changes" give the name "Save Keep
                // changes".
                if (button.Description != null && button.Content is string)
                {
                    string content = button.Content as string;

                    StringBuilder stringBuilder = new StringBuilder(content);
                    stringBuilder.Append(" ");
                    stringBuilder.Append(button.Description);

                    AutomationProperties.SetName(button, stringBuilder.ToString());
                }
            } 
        }
    }
}
