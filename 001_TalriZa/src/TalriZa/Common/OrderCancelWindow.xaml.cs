/*
 * Tool window that sets its owner window and, when one is given, binds an OrderInformation object
 * as the data context for its XAML.
 */
using System.Windows;
using TalriZa.UIModel;

namespace TalriZa.Common
{
	// Interaction logic for OrderCancelWindow.xaml
	public partial class OrderCancelWindow : CustomToolWindow
	{
		public OrderCancelWindow(Window owner)
		{
			InitializeComponent();

			Owner = owner;
		}

		public OrderCancelWindow(Window owner, OrderInformation orderInformation)
			: this(owner)
		{
			DataContext = orderInformation;
		}
	}
}
