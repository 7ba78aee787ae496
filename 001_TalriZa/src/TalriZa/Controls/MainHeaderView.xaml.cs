/*
 * Code-behind for a header control that binds to a shared singleton view model, so every header
 * instance shows the same state. One click handler builds a market link from the digits in the
 * licensed product name and opens it with the shell; another asks a store helper to open an app
 * page.
 */
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using TalriZa.Infrastructure.CommonUtility;
using TalriZa.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using TalriZa.Modules.Backup;
using BIUCore.Core;
using TalriZa.Modules.Restore;
using TalriZa.Modules.Restore.Models;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using Microsoft.Practices.ServiceLocation;
using TalriZa.Theme.CustomControl;

namespace TalriZa.Controls
{
	/// <summary>
	/// Interaction logic for MainHeaderView.xaml
	/// </summary>
	public partial class MainHeaderView : UserControl
	{
		public MainHeaderView()
		{
			this.InitializeComponent();
			this.DataContext = MainHeaderViewModel.Instance;
		}

		private void Button_Click_Market(object sender, RoutedEventArgs e)
		{
			var nl = EllemexLicenseManager.Instance.ApplicationLicense;
			// With no application license loaded, the click does nothing.
			if (nl != null)
			{
				string s = nl.GetProductName();
				var sb = new StringBuilder();
				// Only digits survive, so a product name such as "Suite 12" appends "12" to the
				// link.
				foreach (var c in s) if (char.IsNumber(c)) sb.Append(c);
				Process.Start(@"https://www.vendor-site.example/redir.php?id=13345&x-source=software.{!--Region::2--}.{!--Lang3--}.nbiu" + sb.ToString() + @".market");
			}
		}

        private void btn1001TVs_Click(object sender, RoutedEventArgs e)
        {
            CommonUtility.WindowsStoreHelper.OpenAppInStoreAsync("STORE_PACKAGE_FAMILY_NAME_PLACEHOLDER", "STORE_PRODUCT_ID_PLACEHOLDER");
        }
    }
}
