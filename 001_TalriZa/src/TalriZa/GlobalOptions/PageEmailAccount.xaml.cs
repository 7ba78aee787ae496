using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalriZa.Common;
using TalriZa.Common.Extensions;
using NBEngineLib;

namespace TalriZa.GlobalOptions
{
	#region CLASS EmailAccountInfo

	/// <summary>
	/// One table row for an account. Its values are copied from the profile, so rows are replaced
	/// whenever a profile changes.
	/// </summary>
	public class EmailAccountInfo
	{
		public string Name { get; set; }
		public string EmailAddress { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	#endregion

	#region CLASS PageEmailAccount

	/// <summary>
	/// Interaction logic for PageEmailAccount.xaml
	/// </summary>
	public partial class PageEmailAccount : Page, IDisposable
	{
		#region DATA MEMBERS

		/// <summary>
		/// Stays false until the first load finishes. Loaded then skips reloading, and handlers use
		/// it to keep the Ok button unchanged during loading.
		/// </summary>
		private bool isDataLoaded = false;
		private NBCollection emailProfileColl = null;
		private NBProfile emailProfile = null;
		private ObservableCollection<EmailAccountInfo> emailAccountList;
		private bool bUpdateWidth = false;

		#endregion

		#region INITIALIZATION / DEALLOCATION TASKS

		public PageEmailAccount()
		{
			InitializeComponent();
		}

		public void Dispose()
		{
			EmailProfileColl = null;
		}

		#endregion

		#region PROPERTIES

		public NBCollection EmailProfileColl
		{
			get { return emailProfileColl; }
			set
			{
				// The previous collection is released before the new one is stored, so assigning
				// null here (as Dispose does) releases the current COM collection.
				UtilityFunctions.DisposeCOMObject(emailProfileColl);
				emailProfileColl = value;
			}
		}

		#endregion

		#region PAGE EVENT HANDLERS

		private void pageEmailAccount_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				listViewEmailAccounts.SizeChanged += listViewEmailAccounts_SizeChanged;
				// apply round corner
				listViewEmailAccounts.MakeClipRoundCorner();

				// check if data has been loaded
				// load data only one time for instance
				if (isDataLoaded)
					return;

				// initialize
				emailProfileColl = new NBCollectionClass();
				// The collection created just above is released when LoadExistingEmailProfiles
				// replaces it through EmailProfileColl.
				emailAccountList = new ObservableCollection<EmailAccountInfo>();
				if (emailProfileColl == null || emailAccountList == null)
					return;

				// load data
				LoadData();

				// load tool tips
				LoadToolTips();

				// set flag
				isDataLoaded = true;
			}
			catch (COMException)
			{
			}
			catch (Exception)
			{
			}
		}

		private void listViewEmailAccounts_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// update round corner
			listViewEmailAccounts.MakeClipRoundCorner();
		}

		private void buttonCreateEamilAccount_Click(object sender, RoutedEventArgs e)
		{
			// check for preferences
			// it should've been loaded from function loadData()
			if (App.NBPreferences == null)
				return;

			// create email profile
			CreateNewEmailAccount();
		}

		private void buttonEditEmailAccount_Click(object sender, RoutedEventArgs e)
		{
			// edit email profile
			EditEmailAccount();
		}
        
		private void buttonRemoveEmailAccount_Click(object sender, RoutedEventArgs e)
		{
			// check for pre-conditions
			if (listViewEmailAccounts == null ||
				listViewEmailAccounts.SelectedIndex == -1 ||
				listViewEmailAccounts.SelectedItem == null)
				return;
                
			try
			{
                string message = FindResource("IDS_PROFILE_REMOVAL_CONFIRMATION") as string;
                if(string.IsNullOrEmpty(message) || string.IsNullOrEmpty(App.AppTitle))
                    return;
                            
				if (CustomMessageBox.Show(message, App.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				{
					// retrieve email profile name
					string emailProfileNameToRemove = (listViewEmailAccounts.SelectedItem as EmailAccountInfo).Name;

					// remove from ObservableCollection<EmailAccountInfo>
					int indexToRemove = FindEmailProfile(false, emailProfileNameToRemove);
					// If no row has this name, nothing is removed from either list and nothing is
					// saved.
					if (indexToRemove == -1)
						return;
					emailAccountList.RemoveAt(indexToRemove);

					// remove from email profile collection
					indexToRemove = FindEmailProfile(true, emailProfileNameToRemove);
					if (indexToRemove == -1)
						return;
					// The COM wrapper for the entry is released before the entry leaves the
					// collection, while At can still reach it.
					UtilityFunctions.DisposeCOMObject(EmailProfileColl.At((ulong) indexToRemove));
					EmailProfileColl.Remove((ulong) indexToRemove);

					// save to preferences
					App.NBPreferences.SetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_EMAIL_PROFILE, EmailProfileColl);

					// enable Ok button
					if (isDataLoaded)
						UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, this);
				}
			}
			catch (COMException)
			{
			}
		}

		/// <summary>
		/// Setting IsChecked in LoadData raises Checked or Unchecked before isDataLoaded is set, so
		/// loading the page never enables the Ok button.
		/// </summary>
		private void checkBoxEnableEmailAccounts_Checked(object sender, RoutedEventArgs e)
		{
			// enableEmailProfile
			EnableEmailProfile(true);

			// update manipulation buttons
			if (listViewEmailAccounts.SelectedIndex != -1)
				EnableManipulationButtons(true);
			else
				EnableManipulationButtons(false);

			// enable Ok button
			if (isDataLoaded)	
				UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, this);
		}

		private void checkBoxEnableEmailAccounts_Unchecked(object sender, RoutedEventArgs e)
		{
			// enableEmailProfile
			EnableEmailProfile(false);

			// enable Ok button
			if (isDataLoaded)
				UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, this);
		}
        
		private void listViewEmailAccounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double-click on a column header, used for sorting, must not open the edit dialog.
			// The flag is cleared so the next double-click on a row works.
			if (listViewEmailAccounts.IsHeaderClicked)
			{
				listViewEmailAccounts.IsHeaderClicked = false;
				return;
			}
                
			EditEmailAccount();
		}

		private void listViewEmailAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			EnableManipulationButtons(listViewEmailAccounts.SelectedIndex != -1);
		}

		#endregion

		#region FUNCTIONS

		public bool LoadData()
		{
			bool bRetValue = false;

			try
			{
				// load account "Enable" option
				checkBoxEnableEmailAccounts.IsChecked = (bool)App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_EMAIL_ENABLE);

				// load data in the list box
				bRetValue = LoadExistingEmailProfiles();

				// initially disable buttons
				EnableManipulationButtons(false);
			}
			catch (COMException)
			{
				bRetValue = false;
			}
			catch (Exception)
			{
				bRetValue = false;
			}

			return bRetValue;
		}

		/// <summary>
		/// Only the enable flag is written here. Account changes are stored through SetCollection
		/// each time they are made.
		/// </summary>
		public bool SaveData()
		{
			var bRetValue = true;

			try
			{
				// save account "Enable"
				App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_EMAIL_ENABLE, checkBoxEnableEmailAccounts.IsChecked.Value);
			}
			catch (COMException)
			{
				bRetValue = false;
			}
			catch (Exception)
			{
				bRetValue = false;
			}

			return bRetValue;
		}

		public bool ValidateData()
		{
			return true;
		}

		public void CreateNewEmailAccount()
		{
			try
			{
				// create an object for email profile based on defined email policy
				var windowAddNewEmailAccount = new WindowAddNewEmailAccount();

				if (windowAddNewEmailAccount == null)
					return;
                
				// set properties
				windowAddNewEmailAccount.Owner = Window.GetWindow(this);
				windowAddNewEmailAccount.EmailAccountList = emailAccountList;

				// show dialog
				if (windowAddNewEmailAccount.ShowDialog().Value)
				{
					//---------------Add to DataModel -----------------
					emailProfile = windowAddNewEmailAccount.NBEMailProfile;
					if (emailProfile == null)
						return;

					// add to list for file name and email address
					var item = new EmailAccountInfo();
					if (item == null)
						return;
                            
					item.Name = emailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
					item.EmailAddress = emailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FROM) as string;

					emailAccountList.Add(item);

					// The table row and the COM collection are appended together, so a new account
					// is last in both.
					EmailProfileColl.Add(emailProfile);

					// save to preferences
					App.NBPreferences.SetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_EMAIL_PROFILE, EmailProfileColl);

					// enable Ok button only after data load is complete not during initializaton
					if (isDataLoaded)
						UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, this);

					UtilityFunctions.DisposeCOMObject(emailProfile);
				}
			}
			catch (COMException)
			{
			}
            catch (Exception)
            {
            }
		}

		public void EditEmailAccount()
		{
			try
			{
				if (listViewEmailAccounts == null ||
					listViewEmailAccounts.SelectedIndex == -1 ||
					listViewEmailAccounts.SelectedItem == null)
					return;

				// get index of user profile which is being edited
				// note:  find in email profile collection array
				var index = FindEmailProfile(true, (listViewEmailAccounts.SelectedItem as EmailAccountInfo).Name);
				// no index, return
				if (index == -1)
					return;

				// create an object for email profile based on defined email policy
				var windowEditNewEmailAccount = new WindowAddNewEmailAccount();
				if (windowEditNewEmailAccount == null)
					return;

				// set properties
				windowEditNewEmailAccount.Owner = Window.GetWindow(this);
				windowEditNewEmailAccount.NBEMailProfile = EmailProfileColl.At((ulong) index) as NBProfile;
				// note: default pre-fill values are same as all account while creating email profile
				// readonly just for the edit purpose
				windowEditNewEmailAccount.textBoxYourName.IsReadOnly = true;
				windowEditNewEmailAccount.IsNewEmailProfile = false;

				// show dialog
				if (windowEditNewEmailAccount.ShowDialog().Value)
				{
					//---------------Edit DataModel -----------------
					emailProfile = EmailProfileColl.At((ulong) index) as NBProfile;
					if (emailProfile == null)
						return;
                            
					// remove email profile from Email profile collection array
					EmailProfileColl.Remove((ulong) index);
					// add email profile back to the collection
					EmailProfileColl.Add(emailProfile);

					// find index of email profile/account which is being edited
					// note:  find in ObservableCollection<EmailAccountInfo> array
					index = FindEmailProfile(false, (listViewEmailAccounts.SelectedItem as EmailAccountInfo).Name);
					// no index, return
					if (index == -1)
						return;

					// add to list for file name and email address
					var item = new EmailAccountInfo();
					if (item == null)
						return;

					item.Name = emailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
					item.EmailAddress = emailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FROM) as string;

					// remove item and add at same index
					emailAccountList.RemoveAt(index);
					// EmailAccountInfo raises no change notifications, so the row is replaced
					// rather than updated. Removing and inserting at the same index keeps its
					// place in the list and makes the table refresh.
					emailAccountList.Insert(index, item);

					// save to preferences
					App.NBPreferences.SetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_EMAIL_PROFILE, EmailProfileColl);

					// enable Ok button only after data load is complete not during initializaton
					if (isDataLoaded)
						UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, this);
				}
			}
			catch (COMException)
			{
			}
            catch (Exception)
            {
            }
		}

		public bool LoadExistingEmailProfiles()
		{
            var bRetValue = true;

            if (App.NBPreferences == null)
                return false;

            try
            {
                // get email profile collection from preferences
                EmailProfileColl = App.NBPreferences.GetCollection(NB_PREFERENCES_COLLECTION_TYPE.NB_PREFERENCES_COLLECTION_EMAIL_PROFILE) as NBCollection;
                // If no collection is stored, an empty one is used so the table is bound and new
                // accounts can be added.
                if (EmailProfileColl == null)
                    emailProfileColl = new NBCollectionClass();

                // reset for safety, if previously loaded
                if (emailAccountList != null)
                    emailAccountList.Clear();
                else
                    emailAccountList = new ObservableCollection<EmailAccountInfo>();

                // enumerate
                for (var index = 0; (ulong) index < EmailProfileColl.GetCount(); index++)
                {
                    // get email profile from collection
                    emailProfile = EmailProfileColl.At((ulong) index) as NBProfile;
                    // Loading stops at the first entry that is not a profile and still returns
                    // true. Rows read before it stay in the list.
                    if (emailProfile == null)
                        return bRetValue;

                    // add to email account list
                    var item = new EmailAccountInfo();
                    if (item == null)
                        return false;

                    item.Name = emailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
                    item.EmailAddress = emailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FROM) as string;
                    emailAccountList.Add(item);
                }

                // set list view with the email account information
                listViewEmailAccounts.ItemsSource = emailAccountList;
            }
            catch (COMException)
            {
                bRetValue = false;
            }
            catch (Exception)
            {
                bRetValue = false;
            }

            return bRetValue;
		}

		public void EnableManipulationButtons(bool isEnabled)
		{
			buttonEditEmailAccount.IsEnabled = isEnabled;
			buttonRemoveEmailAccount.IsEnabled = isEnabled;
		}

		public void EnableEmailProfile(bool isEnabled)
		{
			listViewEmailAccounts.IsEnabled = isEnabled;
			buttonCreateEamilAccount.IsEnabled = isEnabled;
			buttonEditEmailAccount.IsEnabled = isEnabled;
			buttonRemoveEmailAccount.IsEnabled = isEnabled;
		}

		public int FindEmailProfile(bool findInEmailProfileColl, string emailProfileName)
		{
			try
			{
				if (findInEmailProfileColl)
				{
					if (emailProfileColl == null)
						return -1;

					for (var index = 0; (ulong) index < EmailProfileColl.GetCount(); index++)
					{
						var name = (EmailProfileColl.At((ulong) index) as INBProfile).GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
						// The match is exact and case-sensitive. With duplicate names, the first
						// match wins.
						if (name.Equals(emailProfileName))
							return index;
					}
				}
				else
				{
					if (emailAccountList == null)
						return -1;

					for (var index = 0; index < emailAccountList.Count; index++)
					{
						// The comparison is exact and case-sensitive, and the first row with the
						// name is returned.
						if (emailProfileName.Equals(emailAccountList[index].Name))
							return index;
					}
				}
			}
			catch (COMException)
			{
			}
			catch (Exception)
			{
			}

			// -1 means not found. It is also returned when the lookup throws.
			return -1;
		}

		#endregion

		#region USER DEFINED FUNCTIONS

		#region ToolTip

		private void LoadToolTips()
		{
			checkBoxEnableEmailAccounts.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ENABLE_EMAIL_ACCOUNTS"));
			buttonCreateEamilAccount.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CREATE_NEW_EMAIL_ACCOUNT"));
			buttonEditEmailAccount.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_EMAIL_ACCOUNT"));
			buttonRemoveEmailAccount.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMOVE_SELECTED_EMAIL_ACCOUNT"));
			listViewEmailAccounts.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_ACCOUNT_LIST"));
		}

		#endregion

		#endregion

		#region UTILITY FUNCTIONS

		/// <summary>
		/// This function selects item in list box corresponding to first character in pressed key
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewEmailAccounts_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			//------------------Auto Fit Column Size-----------------
			// key to be pressed are "Ctrl" and "Numpad_+"
			// note : this function have to come before UtilityFunctions.SelectItemOnKeyPress(sender, e);
			// otherwise, character pressed are understood by listview
			if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
			{
				// Ctrl arms the shortcut and Add then auto-fits the columns. Any other key goes to
				// item selection, so the two keys are handled here before the list view receives
				// them.
				bUpdateWidth = true;
			}
			else if (e.Key == Key.Add && bUpdateWidth)
			{
				// auto-fit column width
				foreach (var column in gridViewEmailAccount.Columns)
				{
					// A width of NaN makes a GridViewColumn size itself to its content.
					column.Width = Double.NaN;
				}

				bUpdateWidth = false;
			}
			else
			{
				UtilityFunctions.SelectItemOnKeyPress(sender, e);
			}
		}
        
		#endregion
	}

	#endregion
}
