/*
 * WPF user control code-behind whose constructor builds the control's content from its paired XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for UserControlRSS.xaml
    /// </summary>
    public partial class UserControlRSS : System.Windows.Controls.UserControl
    {
        public UserControlRSS()
        {
            // Loads the paired XAML markup; fields for named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
