using System.Windows;
using System.Windows.Controls;

namespace UIControls
{
    /// <summary>
    /// RadioButton drawn as a button with rounded corners, using the style keyed to this type.
    /// </summary>
    public class ButtonShapeRadioButton : RadioButton
    {
        /// <summary>
        /// The default is an empty CornerRadius until a value is assigned.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
	DependencyProperty.Register("CornerRadius", // Property name
	typeof(CornerRadius),  // Property type
	typeof(ButtonShapeRadioButton),  // Parent type
        new UIPropertyMetadata(default(CornerRadius)));
        
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
       
        static ButtonShapeRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonShapeRadioButton), new FrameworkPropertyMetadata(typeof(ButtonShapeRadioButton)));
        }
    }
}
