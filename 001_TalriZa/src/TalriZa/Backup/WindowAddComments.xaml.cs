/*
 * A modal tool window for entering comments, whose OK and Cancel buttons set DialogResult and
 * close it, and whose tooltips are built from string keys when it loads.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
using Microsoft.Win32;

namespace TalriZa.Backup
{
	/// <summary>
	/// Interaction logic for WindowAddComments.xaml
	/// </summary>
	public partial class WindowAddComments : CustomToolWindow
	{
		private bool toolTipsLoaded;

		#region Construction

		public WindowAddComments()
		{
			InitializeComponent();
		}

		#endregion

		#region Event handlers

		#region Form handling

		private void buttonCancel_Click( object sender, RoutedEventArgs e )
		{
			// Setting DialogResult to false makes ShowDialog return false to the code that opened
			// this window.
			DialogResult = false;
			Close();
		}

		private void buttonOK_Click( object sender, RoutedEventArgs e )
		{
			// Here ShowDialog returns true to the code that opened this window.
			DialogResult = true;
			Close();
		}

		private void windowAddComments_Loaded(object sender, RoutedEventArgs e)
		{
			if( !this.toolTipsLoaded )
			{
				LoadToolTips();
			}
		}

		#endregion

		/// <summary>
		/// Each tooltip comes from UtilityFunctions.CreateTooltip, given a ToolTipData built from a
		/// string key.
		/// </summary>
		public void LoadToolTips()
		{
            buttonOK.ToolTip = TalriZa.Common.UtilityFunctions.CreateTooltip( new Common.ToolTipData( "IDS_TOOLTIP_OK_BUTTON" ) );
            buttonCancel.ToolTip = TalriZa.Common.UtilityFunctions.CreateTooltip( new Common.ToolTipData( "IDS_TOOLTIP_CANCEL_BUTTON" ) );
			textBoxComments.ToolTip = TalriZa.Common.UtilityFunctions.CreateTooltip( new Common.ToolTipData("IDS_TOOLTIP_ADD_COMMENT") );
		}

		#endregion
	}
}
