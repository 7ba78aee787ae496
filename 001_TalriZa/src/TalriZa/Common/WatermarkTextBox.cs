/*
 * Text box with an extra bindable WatermarkText string, stored through the dependency property
 * system with a default of null and no change callback.
 */
using System.Windows;
using System.Windows.Controls;
namespace TalriZa.Common
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register("WatermarkText", typeof(string), typeof(WatermarkTextBox));

        public string WatermarkText
        {
            get { return (string)this.GetValue(WatermarkTextProperty); }
            set { this.SetValue(WatermarkTextProperty, value); }
        }
    }
}
