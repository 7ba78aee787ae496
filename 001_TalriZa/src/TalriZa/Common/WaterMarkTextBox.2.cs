/*
 * TextBox that adds a WaterMarkText dependency property, kept in the WPF property system so it can
 * be bound or styled; this class does nothing else with it.
 */
using System.Windows; using System.Windows.Controls;
namespace TalriZa.Common
{
    public class WaterMarkTextBox : TextBox
    {
        public static readonly DependencyProperty WaterMarkTextProperty =
             DependencyProperty.Register("WaterMarkText", typeof(string), typeof(WaterMarkTextBox));

        public string WaterMarkText
        {
            get
            {
                return ((string)this.GetValue(WaterMarkTextProperty));
            }
            set
            {
                this.SetValue(WaterMarkTextProperty, value);
            }
        }
    }
}
