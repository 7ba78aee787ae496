using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using NBEngineLib;
using TalriZa.Wizard;
using TalriZa.Common;
using System.Windows.Forms;

namespace TalriZa
{
	/// <summary>
	/// Interaction logic for PageDoNext.xaml
	/// </summary>
	public partial class PageDoNext : Page, IWizardPage, INotifyPropertyChanged, IDisposable
	{
		MethodInvoker navigateToHomePage = null;
		WindowMain mainWindow = null;

		// indicates whether to do the menu focus processing or not
		private bool setFocus = false;

		//This flag indicates whether the page has been visited/validated.
		private bool bIsVisited = false;


		//This dictionary stores the buttons on the wizard and also their corresponding command classes.
		private Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();

		/// <summary>
		/// Constructor for the page object.
		/// </summary>
		public PageDoNext()
		{
			InitializeComponent();
			this.IsVisited = false;
			this.IsDataLoaded = false;
		}

		public bool SetFocus
		{
			get { return setFocus; }
			set { setFocus = value; }
		}

		public WindowMain MainWindow
		{
			get { return mainWindow; }
			set { mainWindow = value; }
		}

		public MethodInvoker NavigateToHomePage
		{
			set { navigateToHomePage = value; }
		}

		#region IWizardPage Members

		public string CurrentPageNumber { get; set; }

		public NBEngineLib.WizardPage CurrentPageId
		{
			get 
			{
				// This is the final page, identified as Go_To_Next whatever job came before.
				return WizardPage.Go_To_Next; 
			}
		}

		public string StepOverview
		{
			get
			{
				string s = UtilityFunctions.LoadString("IDS_HOME_PAGE");
				return s;
			}
		}

		public string StepDescription 
		{
			get
			{
				return UtilityFunctions.LoadString("IDS_TO_DO_NEXT");
			}
		}

        public NBEngineLib.WizardPage NextPageID
		{
			get
			{
				// There is no page after this one, so the wizard goes no further forward from
				// here.
				return WizardPage.WizardPageNone;
			}
		}

		public IWizardHost WizardHost { get; set; }

		/// <summary>
		/// PropertyChanged is raised on every set, even when the value does not change.
		/// </summary>
		public bool IsVisited
		{
			get { return bIsVisited; }
			set {
				bIsVisited = value;

				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
				}
			}
		}

		public bool IsDataLoaded { get; set; }

		/// <summary>
		/// For each wizard page, the host frame needs the buttons that the page is going to enable or disable and the command
		/// associated with the button. This dictionary is to map those details.
		/// </summary>
		public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
		{
			get { return buttons; }
		}

		/// <summary>
		/// Loads the data onto this page.
		/// </summary>
		/// <returns>Returns true if successful or false if error.</returns>
		public bool LoadData()
		{
			return true;
		}


		/// <summary>
		/// Validates the data on the page (when the "Next" button is pressed).
		/// </summary>
		/// <returns>Returns true if all user data are validated or false if error.</returns>
		public bool ValidateData()
		{
			// Moving past this page counts as a visit; validation itself always succeeds.
			this.IsVisited = true;
			return true;
		}

		/// <summary>
		/// Saves the on-screen user data into the wizard for committing later on.
		/// </summary>
		/// <param name="isExecute">(not used)</param>
		/// <returns></returns>
		public bool SaveData(bool isExecute)
		{
			return true;
		}

		/// <summary>
		/// Disposes off all the resources.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		/// <summary>
		/// Show back previous JobInfo pages
		/// Initialize the wizard host and reset backup / restore / sync options
		/// </summary>
		void BeginANewJob()
		{
			// Marks the wizard as modified again; Page_Loaded cleared it on arrival.
			this.WizardHost.IsWizardModified = true;

			// if the option is autobackup,back to the previous generic page
			if (this.WizardHost.WizardType == WizardType.AutoBackup)
			{
				// AutoBackup returns through the host's own options and does not navigate back
				// from this page.
				this.WizardHost.ActivateAutoBackupOptions();
			}
			else
			{
				// restore change to overview to make popup listbox collapse
				if (this.MainWindow != null)
				{
				    this.MainWindow.expanderOverview.Header = UtilityFunctions.LoadString("IDS_OVERVIEW");
					this.MainWindow.borderOverview.Child = this.MainWindow.ListBoxWizardSteps;
				}

				// The mode goes back to Normal before navigating back, so the earlier page loads
				// in that mode.
				this.WizardHost.Options.Mode = WizardMode.Normal ;
				this.NavigationService.GoBack();
			}
		}

		/// <summary>
		/// Back to start page 
		/// </summary>
		private void buttonStartPage_Click(object sender, RoutedEventArgs e)
		{
			// Nothing happens if no home page callback was assigned.
			if (this.navigateToHomePage != null)
			{
				this.navigateToHomePage();
			}
		}

		private void buttonNewBackup_Click(object sender, RoutedEventArgs e)
		{
			// The job is reset and navigation started before the info bar fields are made visible
			// again.
			BeginANewJob();
			if (this.WizardHost != null)
			{
				this.WizardHost.UserControlInfoBar.Info.IsBackupSourceVisible = Visibility.Visible;
				this.WizardHost.UserControlInfoBar.Info.IsBackupTargetVisible = Visibility.Visible;
			}
		}

		private void buttonNewSync_Click(object sender, RoutedEventArgs e)
		{
			BeginANewJob();
			if (this.WizardHost != null)
			{
				this.WizardHost.UserControlInfoBar.Info.IsLeftSyncPathVisible = Visibility.Visible;
				this.WizardHost.UserControlInfoBar.Info.IsRightSyncPathVisible = Visibility.Visible;
			}
		}

		private void buttonNewRestore_Click(object sender, RoutedEventArgs e)
		{
			BeginANewJob();
			if (this.WizardHost != null)
			{
				this.WizardHost.UserControlInfoBar.Info.IsRestoreSourceVisible = Visibility.Visible;
				this.WizardHost.UserControlInfoBar.Info.IsRestoreTargetVisible = Visibility.Visible;
			}
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.WizardHost != null)
			{
				// Arriving here means the job is finished, so nothing counts as modified yet.
				this.WizardHost.IsWizardModified = false;

				// Restore from Start Page, not going back to main page.
				if (WizardHost.WizardType == WizardType.Restore_Drive)
				{
					this.buttonNewBackup.Visibility = Visibility.Collapsed;
					this.buttonNewSync.Visibility = Visibility.Collapsed;
					this.buttonNewRestore.Focus();
				}
				else if (WizardHost.WizardType == WizardType.Sync_CreateNew)
				{
					this.buttonNewBackup.Visibility = Visibility.Collapsed;
					this.buttonNewRestore.Visibility = Visibility.Collapsed;
					this.buttonNewSync.Visibility = Visibility.Visible;
					this.buttonNewSync.Focus();
				}
				else
				{
					this.buttonNewRestore.Visibility = Visibility.Collapsed;
					this.buttonNewSync.Visibility = Visibility.Collapsed;
					this.buttonNewBackup.Focus();
				}

				// hide backup/restore basic info  
				if (this.MainWindow != null)
				{
					this.MainWindow.HideBackupInfo();
					this.MainWindow.HideRestoreInfo();
					this.MainWindow.HideSyncInfo();
				}
			}
		}
	}
}
