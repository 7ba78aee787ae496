using System.Windows.Controls;

namespace TalriZa.SmartPhone.CommonWindow
{
    /// <summary>
    /// Interaction logic for ResultPage.xaml: the SUCCESS or FAIL page of a CommonWindow, over an
    /// IResultPageViewModel.
    /// </summary>
    public partial class ResultPage : Page
    {
        public ResultPage()
        {
            InitializeComponent();
        }
    }
}
