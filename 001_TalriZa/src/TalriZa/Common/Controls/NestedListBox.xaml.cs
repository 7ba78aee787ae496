using System.Windows.Controls;

namespace TalriZa.Common.Controls
{
	/// <summary>
	/// Interaction logic for NestedListBox.xaml
	/// </summary>
	public partial class NestedListBox : UserControl
	{
		/// <summary>
		/// InitializeComponent must run first, or the inner nestedListBox from the XAML is never
		/// created.
		/// </summary>
		public NestedListBox()
		{
			this.InitializeComponent();
		}
	}
}
