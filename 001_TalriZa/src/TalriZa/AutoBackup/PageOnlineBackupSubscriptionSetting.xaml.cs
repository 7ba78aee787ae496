/*
 * Shows an online backup subscription on one wizard page and lets the user extend it, change the
 * password or email address, request a lost password, or start cancellation, all through the
 * host's OnlineService. The host calls LoadData, which fills the status tab and then the extend
 * tab once, guarded by IsDataLoaded. When the account state equals the password-change constant,
 * every tab except the password tab is locked until a password change succeeds. Each action
 * follows the same pattern: SetProperty on the service, then ExecuteQuery, then GetLastErrorMsg on
 * failure. ValidateData and SaveData always return true, so moving on with Next commits nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.IO;
using System.ComponentModel;
using TalriZa.Common;
using Microsoft.Win32;

using TalriZa.Wizard;
using Ellemex.Framework.Wpf;
using NBEngineLib;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// Interaction logic for PageOnlineBackupSubscriptionSetting.xaml
    /// </summary>
    public partial class PageOnlineBackupSubscriptionSetting : System.Windows.Controls.Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// These values are used as tab indexes: LoadData casts ePasswordSettings to int and
        /// assigns it to tabControlAdvSettings.SelectedIndex. Their order must therefore match the
        /// order of the tabs, or a different tab gets selected.
        /// </summary>
        private enum SubscriptionSettings
        {
            eSubscriptionStatus = 0,
            eExtendSubscription = 1,
            ePasswordSettings = 2,
            eChangeEmailAddress = 3,
            eChangeSubscriptionID = 4,
            eDeleteSubscription = 5,
        };

        /// <summary>
        /// LoadData compares this with the account-state property. On a match the user is confined
        /// to the password tab.
        /// </summary>
        private const ushort accountStateRequiringPasswordChange = 8;

        /// <summary>
        /// The wizard host reads this map through Buttons. The constructor adds only the Next
        /// entry.
        /// </summary>
        Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// The label comes from an engine resource. LoadToolTips attaches the tooltip later.
        /// </summary>
        WizardButtonInfo nextButton = new WizardButtonInfo() { IsEnabled = true, Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT) };

        /// <summary>
        /// Set only by LoadData when the password tab is forced. buttonChangePassword_Click reads
        /// it to unlock the tabs after a successful change.
        /// </summary>
        private bool isSubscriptionTabsDisabled = false;
        /// <summary>
        /// Backing store for SetFocus. It keeps the last value assigned.
        /// </summary>
        private bool setFocus;
        private bool bIsVisited;

        #region Public Methods

        /// <summary>
        /// InitializeComponent must come first, because LoadToolTips writes to named XAML controls
        /// that do not exist before it runs.
        /// </summary>
        public PageOnlineBackupSubscriptionSetting()
        {
            InitializeComponent();

            // Set default properties;
            this.Tag = false;
            buttons.Add(WizardButtonType.Next, nextButton);
            // The IsVisited setter raises PropertyChanged, but the setter's null check skips the
            // raise if nothing is subscribed yet.
            IsVisited = false;
            // Starts as false so that the first LoadData fetches everything from the service.
            IsDataLoaded = false;
            LoadToolTips();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The setter moves keyboard focus to the status tab on every assignment, including an
        /// assignment of false, and then stores the value.
        /// </summary>
        public bool SetFocus
        {
            get
            {
                return setFocus;
            }
            set
            {
                tabItemOnlineSubscriptionStatus.Focus();
                setFocus = value;
            }
        }

        #endregion

        #region IWizardPage Members

        public string CurrentPageNumber { get; set; }
        /// <summary>
        /// Header text for the wizard, taken from an engine string resource.
        /// </summary>
        public string StepOverview
        {
            get
            {
                return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_SUBSCRIPTION);
            }
        }

        public string StepDescription
        {
            get
            {
                return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_SUBSCRIPTION_SETTINGS);
            }
        }

        /// <summary>
        /// Next always leads to the online backup status page, whatever was done on this page.
        /// </summary>
        public WizardPage NextPageID
        {
            get
            {
                return WizardPage.OnlineBackup_Status;
            }
        }

        /// <summary>
        /// Must be set before LoadData or any button handler runs, since they dereference
        /// OnlineService, Data and Preferences without null checks.
        /// </summary>
        public IWizardHost WizardHost { get; set; }

        #endregion

        /// <summary>
        /// Gives the password boxes and buttons automation names from string resources. A lookup
        /// that returns empty is skipped, so the control keeps its existing name. Afterwards it
        /// picks the tab that gets initial focus.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            string csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_OLD_PASSWORD");

            if (!string.IsNullOrEmpty(csTooltip))
            {
                System.Windows.Automation.AutomationProperties.SetName(passwordBoxOldPassword, csTooltip);
            }

            csTooltip = string.Empty;

            csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_NEW_PASSWORD");

            if (!string.IsNullOrEmpty(csTooltip))
            {
                System.Windows.Automation.AutomationProperties.SetName(passwordBoxNewPassword, csTooltip);
            }

            csTooltip = string.Empty;

            csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_CONFIRM_NEW_PASSWORD");

            if (!string.IsNullOrEmpty(csTooltip))
            {
                System.Windows.Automation.AutomationProperties.SetName(passwordBoxConfirmNewPassword, csTooltip);
            }

            csTooltip = string.Empty;

            csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_CHANGE");

            // The two resources are joined with no separator, unlike in LoadData. The emptiness
            // test applies to the joined text, so the name is set if either part is non-empty.
            csTooltip += UtilityFunctions.LoadString("IDS_PASSWORD");

            if (!string.IsNullOrEmpty(csTooltip))
            {
                System.Windows.Automation.AutomationProperties.SetName(buttonChangePassword, csTooltip);
            }

            csTooltip = string.Empty;

            csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_SEND_PASSWORD_TO_EMAIL");

            if (!string.IsNullOrEmpty(csTooltip))
            {
                System.Windows.Automation.AutomationProperties.SetName(buttonSendPasswordRequest, csTooltip);
            }

            csTooltip = string.Empty;

            csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_SUBSCRIPTION_DELETE_TAB_ITEM");

            if (!string.IsNullOrEmpty(csTooltip))
            {
                System.Windows.Automation.AutomationProperties.SetName(buttonCancelSubscription, csTooltip);
            }

            // Once the FocusUpgrade key exists, the else branch is never taken. A later load that
            // finds the flag false therefore focuses neither tab.
            if (Application.Current.Properties.Contains("FocusUpgrade"))
            {
                // This local shadows the setFocus field, which stays untouched.
                bool setFocus = (bool)(Application.Current.Properties["FocusUpgrade"]);
                if (setFocus)
                {
                    tabItemExtendSubscription.Focus();
                    // Resetting the flag makes the request to focus the extend tab apply to a
                    // single load only.
                    Application.Current.Properties["FocusUpgrade"] = false;
                }
            }
            else
            {
                tabItemOnlineSubscriptionStatus.Focus();
            }
        }

        #region IWizardPage Members

        /// <summary>
        /// Loads data only while IsDataLoaded is false. A failure in either init step returns false
        /// with IsDataLoaded still false, so the next call retries from the start. The final cursor
        /// reset also covers calls made after a successful load.
        /// </summary>
        public bool LoadData()
        {
            if (false == IsDataLoaded)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Initialize designed button's
                string csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_CHANGE");

                // A space is inserted between the two labels to form the button's automation name.
                csTooltip += " " + UtilityFunctions.LoadString("IDS_ONLINE_SUBSCRIPTION_MODEL");

                System.Windows.Automation.AutomationProperties.SetName(buttonExtndedChanage, csTooltip);

                csTooltip = UtilityFunctions.LoadString("IDS_ONLINE_CHANGE_EMAIL_TAB_ITEM");

                System.Windows.Automation.AutomationProperties.SetName(buttonChangeMailAddress, csTooltip);

                // Initialize subscription online settings initially
                IsDataLoaded = InitSubscriptionStatus();

                if (false == IsDataLoaded)
                {
                    Mouse.OverrideCursor = null;
                    return false;
                }

                // Reached only after the status step succeeded. Because its result overwrites
                // IsDataLoaded, both steps must succeed before the page counts as loaded.
                IsDataLoaded = InitExtendUpgradeSubscription();

                if (false == IsDataLoaded)
                {
                    Mouse.OverrideCursor = null;
                    return false;
                }

                // The boxed value must be exactly a ushort to unbox. Otherwise an
                // InvalidCastException leaves this method uncaught and the wait cursor stays set.
                if (accountStateRequiringPasswordChange == (ushort)WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE))
                {
                    tabControlAdvSettings.SelectedIndex = (int)SubscriptionSettings.ePasswordSettings;
                    // EnableTabItems leaves the password tab alone, so it stays usable while the
                    // other four tabs are disabled.
                    EnableTabItems(false);
                    isSubscriptionTabsDisabled = true;
                }
            }

            Mouse.OverrideCursor = null;
            return true;
        }

        /// <summary>
        /// Each action on this page calls the service directly from its own button handler, so
        /// there is nothing left to check when the wizard advances.
        /// </summary>
        public bool ValidateData()
        {
            return true;
        }

        /// <summary>
        /// The isExecute argument is ignored. Nothing is saved when the wizard advances.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            return true;
        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons { get { return buttons; } }

        /// <summary>
        /// Nothing to release here. The COM collection and the qualifying products are released
        /// inside InitExtendUpgradeSubscription.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region UI Event Handlers

        /// <summary>
        /// Copies account properties from the service into the status tab. Any exception, such as a
        /// boxed value of the wrong type, is logged to Debug and returns false. Fields written
        /// before the failure keep their new text.
        /// </summary>
        private bool InitSubscriptionStatus()
        {
            try
            {
                // Set the subscription id
                textBoxSubscriptionId.Text = (WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID)) as string;

                // Unboxes to ushort first, then converts the number to the AccountState enum.
                AccountState accState = (AccountState)(ushort)WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE);
                textSubscriptionStatus.Text = OnlineAutoBackupUtility.GetAcountStateString(accState);
                // The buy text and the warning image are always made visible and enabled here.
                // hyperLinkBuySubscription_Click relies on this visibility.
                textBuySubscription.Visibility = Visibility.Visible;
                textBuySubscription.IsEnabled = true;
                imageSubscriptionWarning.Visibility = Visibility.Visible;
                imageSubscriptionWarning.IsEnabled = true;
                textBuySubscription.Text = (WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE_MESSAGE)) as string;

                runHyperlinkBuySubscription.Text = (WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_USER_ACTION_LINK_TEXT)) as string;
                // Unboxing to UInt64 succeeds only if the service boxed exactly that type.
                UInt64 totalMemberUsedSpace = (UInt64)(WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_STORAGE_USED_SPACE));
                textUsedSpace.Text = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)totalMemberUsedSpace);

                UInt64 subscribedSpace = (UInt64)(WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_STORAGE_CAPACITY));
                textSubscriptionTotalSpace.Text = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)subscribedSpace);

                // Unsigned subtraction. For example, a capacity of 10,737,418,240 bytes minus
                // 4,294,967,296 used gives 6,442,450,944 bytes, which the helper formats in its
                // largest unit.
                UInt64 remainingSpace = subscribedSpace - totalMemberUsedSpace;
                textRemainingSpace.Text = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)remainingSpace);

                UInt64 remainingData = (UInt64)(WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_AVAILABLE_TRANSFER_AMOUNT_UPLOAD));
                textRemainingTransfer.Text = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)remainingData);

                System.DateTime sub_Expiry_Date = (DateTime)(WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_EXPIRE_DATE));
                // ToShortDateString formats with the current culture's short date pattern.
                string sub_Expiry_Date_Short = sub_Expiry_Date.ToShortDateString();
                textSubscriptionExpires.Text = sub_Expiry_Date_Short;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Exception caught at InitSubscriptionStatus(): " + e.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Shows the current capacity, then adds one combo item per available product whose
        /// capacity is at least the current one. The item's Uid stores the product id for the
        /// extend button. The checkbox is ticked exactly when an item was added. The method returns
        /// false if the collection is null or any step throws.
        /// </summary>
        private bool InitExtendUpgradeSubscription()
        {
            bool resutl = false;
            int subscriptionDurationType = 0;
            UInt32 durationQuantity = 0;
            UInt32 durationId = 0;
            UInt64 spaceSize = 0, currentSpaceSize=0;
            string availableSpaceString, durationString, durationTypeString;
            INBCollection productList = null;
            try
            {
                // Also serves as the lower bound for which products are listed.
                currentSpaceSize = (UInt64)(WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_STORAGE_CAPACITY));

                textCurrentSubscriptionModel.Text = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)currentSpaceSize);

                productList = WizardHost.OnlineService.GetCollection(NB_ONLINE_COLLECTION_TYPE.NB_ONLINE_COLLECTION_AVAILABLE_PRODUCTS) as INBCollection;
                if (null == productList)
                {
                    return false;
                }

                for (UInt64 i = 0; i < productList.GetCount(); i++)
                {
                    // If an element is not an IOnlineServiceData, the as-cast gives null and the
                    // next line throws. The catch then returns false, and the list is still
                    // released below.
                    IOnlineServiceData product = productList.At(i) as IOnlineServiceData;

                    durationId = (UInt32)product.GetProperty(NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_ID);

                    spaceSize = (UInt64)product.GetProperty(NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_CAPACITY);

                    // The comparison includes equality, so a plan with the same capacity stays
                    // available. With a current capacity of 50 GiB and products of 25, 50 and 100
                    // GiB, only 50 and 100 are listed.
                    if (spaceSize >= currentSpaceSize)  // Only populate the higher space as available space/duration
                    {
                        availableSpaceString = UtilityFunctions.GetStringForSizeInHighestUnit((Int64)spaceSize);

                        durationQuantity = (UInt32)product.GetProperty(NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_PERIOD_COUNT);

                        durationString = durationQuantity.ToString();

                        subscriptionDurationType = (int)product.GetProperty(NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_STORAGE_PERIOD);

                        // Maps the period code to a unit word. An unknown code gives an empty
                        // unit, so the text ends with the count and a trailing space. Count 12
                        // with code 1 becomes "12 " followed by the months resource.
                        switch (subscriptionDurationType)
                        {
                            case 0:// NB_ONLINE_PERIOD_DAY:
                                durationTypeString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DAYS);
                                break;
                            case 1:// NB_ONLINE_PERIOD_MONTH:
                                durationTypeString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_MONTHS);
                                break;
                            case 2:// NB_ONLINE_PERIOD_YEAR:
                                durationTypeString = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YEARS);
                                break;
                            default:
                                durationTypeString = "";
                                break;
                        }

                        durationString = durationString + " " + durationTypeString;

                        ComboBoxItem comboBoxItem = new ComboBoxItem();
                        // Item text has the form "<size> / <count> <unit>".
                        comboBoxItem.Content = availableSpaceString + " / " + durationString;
                        // Stores the product id as a string. buttonExtndedChanage_Click reads it
                        // back with Convert.ToInt32.
                        comboBoxItem.Uid = durationId.ToString();

                        comboBoxAvailableSpaceAndDuration.Items.Add(comboBoxItem);

                        // The product is released once its values have been copied into the item.
                        UtilityFunctions.DisposeCOMObject(product);
                        product = null;
                    }
                }
                checkBoxExtendUpgradeSubscription.IsChecked = comboBoxAvailableSpaceAndDuration.Items.Count > 0 ? true : false;

                // Selects the first offer when the checkbox is ticked. Index -1 clears the
                // selection when there are no offers.
                comboBoxAvailableSpaceAndDuration.SelectedIndex = checkBoxExtendUpgradeSubscription.IsChecked.Value ? 0 : -1;
                comboBoxAvailableSpaceAndDuration.IsEnabled = checkBoxExtendUpgradeSubscription.IsChecked.Value ? true : false;

                resutl = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Error in InitExtendUpgradeSubscription(): " + e.Message);
                resutl = false;
            }
            // Runs on both the success path and the exception path, so the collection is released
            // either way.
            if (null != productList)
            {
                UtilityFunctions.DisposeCOMObject(productList);
                productList = null;
            }
            return resutl;
        }

        /// <summary>
        /// Takes the product id from the selected item's Uid and passes it to the service as
        /// SELECTED_PRODUCT_ID before running the extend query. After success it rebuilds both tabs
        /// so they show the new plan. Any exception, for example from a non-numeric Uid, is
        /// swallowed with no message.
        /// </summary>
        private void buttonExtndedChanage_Click(object sender, RoutedEventArgs e)
        {
            bool resutl = false;
            try
            {
                int durationId = 0;
                if ((true == checkBoxExtendUpgradeSubscription.IsChecked)
                    && comboBoxAvailableSpaceAndDuration.SelectedItem != null)
                {
                   
                    ComboBoxItem durationComboBox = comboBoxAvailableSpaceAndDuration.SelectedItem as ComboBoxItem;
                    durationId = Convert.ToInt32(durationComboBox.Uid);
                }
                
                
                // The id stays 0 when the checkbox is unticked or nothing is selected, and the
                // method returns without any message.
                if (0 >= durationId)
                {
                    return;
                }

                WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SELECTED_PRODUCT_ID, durationId);
                resutl = WizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_EXTEND_SUBSCRIPTION);

                if (true == resutl)
                {
                    // Clear and update the tab controls which represents the user settings.
                    comboBoxAvailableSpaceAndDuration.Items.Clear();

                    Mouse.OverrideCursor = Cursors.Wait;

                    // The combo was cleared just before this point because
                    // InitExtendUpgradeSubscription only appends. Without the clear, every offer
                    // would be listed twice after a refresh.
                    resutl = InitSubscriptionStatus();

                    // The extend tab is rebuilt only if the status reload succeeded.
                    resutl = false == resutl ? false : InitExtendUpgradeSubscription();
                    Mouse.OverrideCursor = null;
                }

                // Also reached when the query succeeded but a refresh failed. In both cases the
                // text shown comes from GetLastErrorMsg.
                if (false == resutl)
                {
                    string errorMessage = WizardHost.OnlineService.GetLastErrorMsg();
                    CustomMessageBox.Show(errorMessage, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception)
            {
                resutl = false;
            }
        }

        /// <summary>
        /// Trims all three boxes and checks in order: each length is 6 to 64, the old password
        /// matches the service's stored one, and the new password equals the confirmation. The
        /// first failure shows a message and focuses its box. On success it saves the new password
        /// into the job file, unlocks the tabs if they were locked, re-verifies the account and
        /// reloads the status tab.
        /// </summary>
        private void buttonChangePassword_Click(object sender, RoutedEventArgs e)
        {
            string csTitle = App.AppTitle;
            string csMsg;
            string subscriptionID = WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string;
            string currentPassword = WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD) as string;
            string oldPassword = passwordBoxOldPassword.Password;
            string newPassword = passwordBoxNewPassword.Password;
            string confirmPassword = passwordBoxConfirmNewPassword.Password;

            oldPassword = oldPassword.Trim();
            newPassword = newPassword.Trim();
            confirmPassword = confirmPassword.Trim();

            // After trimming, "  abcde  " has length 5 and is rejected. A 64-character password
            // passes, and 65 characters fail.
            if ((oldPassword.Length <= 0) || (oldPassword.Length < 6 || oldPassword.Length > 64))
            {
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD_LENGTH);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                passwordBoxOldPassword.Focus();
                return;
            }
            if ((newPassword.Length <= 0) || (newPassword.Length < 6 || newPassword.Length > 64))
            {
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD_LENGTH);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                passwordBoxNewPassword.Focus();
                return;
            }
            if ((confirmPassword.Length <= 0) || (confirmPassword.Length < 6 || confirmPassword.Length > 64))
            {
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD_LENGTH);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                passwordBoxConfirmNewPassword.Focus();
                return;
            }
            // String.CompareTo compares with the current culture, and any non-zero result counts
            // as a wrong old password. The old box is cleared before focus returns to it.
            if (currentPassword.CompareTo(oldPassword) != 0)
            {
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                passwordBoxOldPassword.Password = "";
                passwordBoxOldPassword.Focus();
                return;
            }
            if (newPassword.CompareTo(confirmPassword) != 0)
            {
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VERIFEID_PASSWORD_MISMATCH);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                passwordBoxNewPassword.Focus();
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // IsChecked is nullable. Only true selects remember, so the indeterminate state
                // counts as don't remember.
                NB_ONLINE_PASSWORD_OPTIONS option = (true == checkBoxPasswordStored.IsChecked) ? NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_REMEMEBER : NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_DONT_REMEMEBER;
                WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_REMEMBER_PASSWORD, option);
                WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_NEW_PASSWORD, newPassword);
                bool resutl = WizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_CHANGE_PASSWORD);
                if (true == resutl)
                {
                    csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_PASSWORD_CHANGED);

                    IJobData nbData = WizardHost.Data;

                    // nbData is passed by ref, so the Save below acts on whatever reference the
                    // helper leaves in it.
                    OnlineAutoBackupUtility.UpdateJobOnlineProfile(ref nbData, subscriptionID, newPassword);

                    string PreferencesDirectory = WizardHost.Preferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;

                    string OnlineAutoBackupJobFileName = VersionControl.OnlineAutobackupJobFileName;

                    // The job file path is the preferences files directory joined with the online
                    // autobackup job file name.
                    string NBJob = System.IO.Path.Combine(PreferencesDirectory, OnlineAutoBackupJobFileName);

                    nbData.Save(READ_DATA_TYPES.RD_DEFAULT, NBJob);

                }
                else
                {
                    csMsg = WizardHost.OnlineService.GetLastErrorMsg();
                }
                // OverrideCursor applies to the whole application, so it is cleared before the
                // modal message box appears.
                Mouse.OverrideCursor = null;
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                // Unlocks the tabs only when LoadData locked them and the change succeeded.
                if (resutl && isSubscriptionTabsDisabled)
                {
                    EnableTabItems(true);
                }

                // VerifyAccount with New password
                if (resutl)
                {
                    IOnlineService onlineService = WizardHost.OnlineService;
                    // The status tab is reloaded only if verification with the new password
                    // succeeds. The outcome of the reload is not reported to the user.
                    resutl = OnlineAutoBackupUtility.VerifyUserAccount(ref onlineService, subscriptionID, newPassword);

                    Mouse.OverrideCursor = Cursors.Wait;

                    resutl = resutl ? InitSubscriptionStatus() : false;

                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception ex)
            {
                // Clears the wait cursor that the try block may have left set, then shows the
                // exception text.
                Mouse.OverrideCursor = null;
                Debug.WriteLine("Exception caught at buttonChangePassword_Click(): " + ex.Message);
                CustomMessageBox.Show(ex.Message, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Does nothing, and shows no message, for the unknown, cancelled and the two disabled
        /// account states. For any other state it runs the lost-password query. On failure it shows
        /// the service error and opens no link. On success it opens the lost-password URL if one is
        /// set.
        /// </summary>
        private void buttonSendPasswordRequest_Click(object sender, RoutedEventArgs e)
        {
            switch ((AccountState)WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE))
            {
                case AccountState.eAccountStateUnknown:
                case AccountState.eAccountStateCancelled:
                case AccountState.eAccountStateDisabledFraud:
                case AccountState.eAccountStateDisabledAbuse:
                    break;
                default:
                    Mouse.OverrideCursor = Cursors.Wait;
                    bool resutl = WizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_GET_LOST_PASSWORD);
                    Mouse.OverrideCursor = null;
                    if (!resutl)
                    {
                        string csTitle = App.AppTitle;
                        string csMsg = WizardHost.OnlineService.GetLastErrorMsg();
                        CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                        break;  // Do NOT call hyperlink
                    }
                    else
                    {
                        string urlString = (string)(WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_LOST_PASSWORD_URL));
                        // An empty URL ends the handler without opening anything.
                        if (urlString.Length <= 0)
                        {
                            break;
                        }

                        StartUrl(urlString);
                    }
                    break;
            }
        }

        public WizardPage CurrentPageId
        {
            get 
            {
                return WizardPage.OnlineBackup_SubscriptionSetting;
            }
        }

        /// <summary>
        /// Trims both inputs and validates the email through the helper and the password length as
        /// 6 to 64. It then runs the change-email query. The password box is cleared only on
        /// success, and the email box always keeps its text. There is no try/catch here, so
        /// exceptions propagate.
        /// </summary>
        private void buttonChangeMailAddress_Click(object sender, RoutedEventArgs e)
        {
            string csTitle = App.AppTitle;
            string csMsg = "";
            string newEmailAddress = textBoxNewMailAddress.Text;
            string currentPassword = passwordBoxPassword.Password;

            newEmailAddress = newEmailAddress.Trim();
            currentPassword = currentPassword.Trim();

            if (false == UtilityFunctions.IsValidEmailAddress(newEmailAddress))
            {
                textBoxNewMailAddress.Focus();
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_EMAIL);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if ((currentPassword.Length <= 0) || (currentPassword.Length < 6 || currentPassword.Length > 64))
            {
                passwordBoxPassword.Focus();
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD_LENGTH);
                CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The password the user entered is passed to this query through the NEW_PASSWORD
            // property.
            WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_NEW_PASSWORD, currentPassword);

            WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_NEW_EMAIL_ADDRESS, newEmailAddress);

            Mouse.OverrideCursor = Cursors.Wait;
            bool resutl = WizardHost.OnlineService.ExecuteQuery(NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_CHANGE_EMAIL_ID);
            if (resutl)
            {
                csMsg = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_EMAIL_ADDRESS_CHANGED);
                passwordBoxPassword.Password = "";
            }
            else
            {
                csMsg = WizardHost.OnlineService.GetLastErrorMsg();
            }
            Mouse.OverrideCursor = null;
            CustomMessageBox.Show(csMsg, csTitle, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return bIsVisited;
            }
            set
            {
                bIsVisited = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        /// <summary>
        /// LoadData sets this. It stays false after a failed load so that the next LoadData
        /// retries.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Requires only a non-empty trimmed password, with no 6 to 64 length check. After account
        /// verification and a confirmation dialog, it opens the service's cancel URL and shows a
        /// follow-up message. If verification fails or the URL is empty, this handler shows nothing
        /// itself.
        /// </summary>
        private void buttonCancelSubscription_Click(object sender, RoutedEventArgs e)
        {
            IOnlineService onlineService = WizardHost.OnlineService;
            string subscriptionID = onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string;

            string currentPassword = passwordBoxCancelAccount.Password;

            currentPassword = currentPassword.Trim();
            string message;
            if (currentPassword.Length <= 0)
            {
                message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ENTER_PASSWORD);
                CustomMessageBox.Show(message, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                return;
            }

            // onlineService is a local copy of the host's reference, passed by ref to the helper.
            bool resutl = OnlineAutoBackupUtility.VerifyUserAccount(ref onlineService, subscriptionID, currentPassword);
            if (true == resutl)
            {
                bool result = ShowSubscriptionCancelTaskDialog();
                if (true == result)
                {
                    string startUrl = onlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_CANCEL_SUBSCRIPTION_URL) as string;
                    if (false == string.IsNullOrEmpty(startUrl))
                    {
                        StartUrl(startUrl);
                        message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ONLINE_SUBSCRIPTION_CANCEL_RESUME);
                        CustomMessageBox.Show(message, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the dialog text from engine resources with empty extra info. Only a true result
        /// counts as confirmation, and both null and false count as declining.
        /// </summary>
        private bool ShowSubscriptionCancelTaskDialog()
        {
            string mainInstruction = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_READY_TO_CANCEL_SUBSCRIPTION);
            string content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_CANCEL_SUBSCRIPTION_READY_TO_RUN);
            string commandButton1Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YES_CANCEL_SUBSCRIPTION);
            string commandButton2Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NO_CANCEL_SUBSCRIPTION);
            string info = string.Empty;
            bool? indeterminateResult = UtilityFunctions.ShowTaskDialog(mainInstruction, content, commandButton1Text, commandButton2Text,info);
            if (null == indeterminateResult || false == (bool)indeterminateResult)
            {                
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns early if the buy text is Hidden. InitSubscriptionStatus always sets it to
        /// Visible. The link target is read from the user-action link property, and the event is
        /// marked handled only after the launch. Any exception is ignored.
        /// </summary>
        private void hyperLinkBuySubscription_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (textBuySubscription.Visibility == System.Windows.Visibility.Hidden)
                {
                    return;
                }
                string csUrl = WizardHost.OnlineService.GetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_USER_ACTION_LINK) as string;

                if (csUrl.Length <= 0)
                {
                    return;
                }

                StartUrl(csUrl);

                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Process.Start hands the URL to the shell. A Win32Exception with the one error code
        /// tested below shows the browser-not-installed message. Every other failure is silently
        /// ignored, and an empty or null URL returns at once.
        /// </summary>
        private void StartUrl(string csUrl)
        {
            if(string.IsNullOrEmpty(csUrl))
            {
                return;
            }

            try 
            {
                System.Diagnostics.Process.Start(csUrl);
            }
            catch (System.ComponentModel.Win32Exception exp)
            {
                // The literal exceeds int.MaxValue, so unchecked is needed to convert it to the
                // negative int that ErrorCode holds.
                if (exp.ErrorCode == unchecked((int)0x80004005))
                {
                    string sMsg = UtilityFunctions.LoadString("IDS_BROWSER_NOT_INSTALLED");
                    CustomMessageBox.Show(Application.Current.MainWindow, sMsg, App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The combo is enabled with its first offer selected only when the box is ticked and
        /// offers exist. Otherwise it is cleared and disabled, so the extend button then finds no
        /// selection and returns.
        /// </summary>
        private void checkBoxExtendUpgradeSubscription_Click(object sender, RoutedEventArgs e)
        {
            if ((checkBoxExtendUpgradeSubscription.IsChecked.Value) && (comboBoxAvailableSpaceAndDuration.Items.Count > 0))
            {
                comboBoxAvailableSpaceAndDuration.SelectedIndex = 0;
                comboBoxAvailableSpaceAndDuration.IsEnabled = true;
            }
            else
            {
                comboBoxAvailableSpaceAndDuration.SelectedIndex = -1;
                comboBoxAvailableSpaceAndDuration.IsEnabled = false;
            }
        }

        /// <summary>
        /// Called from the constructor after InitializeComponent. The Next button's tooltip is
        /// stored on its button info, which the host reads through Buttons.
        /// </summary>
        private void LoadToolTips()
        {
            // Load Wizard Button Tooltips
            nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NEXT_BUTTON"));

            tabItemOnlineSubscriptionStatus.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SUBSCRIPTION_STATUS"));
            textBoxSubscriptionId.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CURRENT_SUBSCRIPTION_ID"));

            tabItemExtendSubscription.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXTEND_SUBSCRIPTION"));
            checkBoxExtendUpgradeSubscription.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXTEND_UPGRADE_SUBSCRIPTION"));
            comboBoxAvailableSpaceAndDuration.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SELECT_AVAILABLE_SPACE_DURATION"));
            buttonExtndedChanage.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_SUBSCRIPTION_MODEL"));

            tabItemPasswordSettings.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PASSWORD_SETTINGS"));
            passwordBoxOldPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CURRENT_PASSWORD"));
            passwordBoxNewPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NEW_PASSWORD"));
            passwordBoxConfirmNewPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CONFIRM_NEW_PASSWORD"));
            buttonChangePassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EDIT_PASSWORD_SETTINGS"));
            buttonSendPasswordRequest.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SEND_PASSWORD"));
            checkBoxPasswordStored.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMEMBER_MY_PASSWORD"));

            tabItemChangeEmail.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CHANGE_MAIL_ADDRESS_SETTINGS"));
            textBoxNewMailAddress.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NEW_MAIL_ADDRESS"));
            passwordBoxPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CURRENT_ONLINE_PASSWORD"));
            buttonChangeMailAddress.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CHANGE"));

            tabItemDeleteSubscription.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_DELETE_SUBSCRIPTION"));
            passwordBoxCancelAccount.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_DELETE_SUBSCRIPTION_PASSWORD"));
            buttonCancelSubscription.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_SUBSCRIPTION"));
        }

        /// <summary>
        /// Toggles the status, extend, email and delete tabs. The password tab is left out so it
        /// stays reachable while the others are locked.
        /// </summary>
        private void EnableTabItems(bool isEnable)
        {
            tabItemOnlineSubscriptionStatus.IsEnabled = isEnable;
            tabItemExtendSubscription.IsEnabled = isEnable;
            tabItemChangeEmail.IsEnabled = isEnable;
            tabItemDeleteSubscription.IsEnabled = isEnable;
        }

        #endregion
    }
}
