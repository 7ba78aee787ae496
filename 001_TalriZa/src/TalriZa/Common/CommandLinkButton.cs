/*
 * A WPF button with its own default style that adds a description string, an image source, a
 * usage-restriction flag and a plain integer ID. Whenever Description changes while Content is a
 * string, the button's UI Automation name becomes the content, a space and the description, so
 * automation clients see both texts. Moving the mouse over the button also gives it keyboard
 * focus.
 */
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Automation;

namespace TalriZa.Common
{
    public class CommandLinkButton : System.Windows.Controls.Button
    {
        static CommandLinkButton()
        {
            // Overriding the default style key makes WPF look up a style keyed on
            // CommandLinkButton rather than the one for Button.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandLinkButton), new FrameworkPropertyMetadata(typeof(CommandLinkButton)));
        }

        #region dependancy properties
        /// <summary>
        /// Description defaults to an empty string, and every change runs
        /// DescriptionPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(CommandLinkButton), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(DescriptionPropertyChanged)));
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(CommandLinkButton));
        public static readonly DependencyProperty IsUsageRestrictionProperty = DependencyProperty.Register("IsUsageRestriction", typeof(bool), typeof(CommandLinkButton), new UIPropertyMetadata(false));
        #endregion dependancy properties
        #region public properties
        
        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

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

        public bool IsUsageRestriction
        {
            get
            {
                return (bool)GetValue(IsUsageRestrictionProperty);
            }
            set
            {
                SetValue(IsUsageRestrictionProperty, value);
            }
        }
        /// <summary>
        /// ButtonID is a plain CLR property, not a dependency property, so it cannot be a binding
        /// or style target.
        /// </summary>
        public int ButtonID
        {
            get;
            set;
        }
        #endregion public properties
        #region private/internals

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Taking focus on hover makes the focused button follow the pointer.
            Focus();
            base.OnMouseEnter(e);
        }
        private static void DescriptionPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is CommandLinkButton)
            {
                CommandLinkButton ctrl = sender as CommandLinkButton;

                // If Content is any non-string object, or Description is null, the automation name
                // is left unchanged. Example: Content "Backup" and Description "Copy files now"
                // give the name "Backup Copy files now". Changing Content alone does not refresh
                // the name, because only Description changes run this callback.
                if (ctrl.Description != null && ctrl.Content is string)
                {
                    string content = ctrl.Content as string;
                    StringBuilder sbValue = new StringBuilder(content);
                    sbValue.Append(" ");
                    sbValue.Append(ctrl.Description);
                    AutomationProperties.SetName(ctrl, sbValue.ToString());
                }
            }
        }
        #endregion
    }
}
