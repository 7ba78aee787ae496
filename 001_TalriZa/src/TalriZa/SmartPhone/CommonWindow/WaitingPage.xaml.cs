using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace TalriZa.SmartPhone.CommonWindow
{
	/// <summary>
	/// Interaction logic for WaitingPage.xaml
	/// </summary>
	public partial class WaitingPage : Page
	{
		/// <summary>
		/// The page only loads its XAML. Its progress bar and text are set from outside.
		/// </summary>
		public WaitingPage()
		{
			this.InitializeComponent();
		}
	}
}
