/*
 * Wizard page where the user picks an online backup product, enters a password and an e-mail
 * address, and subscribes to it through the wizard host's online service. LoadData fills the
 * product combo box once from the service's available-products collection. The page keeps that COM
 * collection in a field so the selection handler can read each product's upload amount and billing
 * period, and Dispose releases it. ValidateData checks the input, writes the account properties to
 * the service, runs the subscribe query and stores the returned subscription id in a file.
 * WizardHost must be set before LoadData, and LoadData must run before ValidateData can succeed.
 */
#pragma warning disable 1591

namespace TalriZa.AutoBackup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using TalriZa.Common;
    using TalriZa.Wizard;
    using NBEngineLib;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// PageOnlineBackupCreateAccount.xaml
    /// </summary>
    public partial class PageOnlineBackupCreateAccount : Page, IWizardPage, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Available-products collection from the online service, assigned by
        /// InitBackupSpaceAndDuration. The selection handler reads it by combo index, and Dispose
        /// releases it.
        /// </summary>
        INBCollection onlineProductCollection = null;
        /// <summary>
        /// Wizard buttons exposed through Buttons. The constructor adds Back and Next, so each key
        /// occurs once.
        /// </summary>
        Dictionary<WizardButtonType, WizardButtonInfo> buttons = new Dictionary<WizardButtonType, WizardButtonInfo>();
        /// <summary>
        /// Button texts are loaded from App.NBEngine by the field initializers, so the engine must
        /// be usable before the page is constructed.
        /// </summary>
        WizardButtonInfo backButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_BACK),
        };

        WizardButtonInfo nextButton = new WizardButtonInfo()
        {
            IsEnabled = true,
            Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NEXT),
        };

        /// <summary>
        /// Backing field for SetFocus; this class only stores it.
        /// </summary>
        bool setFocus;
        private bool bIsVisited;


        #region ctor

        /// <summary>
        /// Builds the page, registers the Back and Next buttons and attaches tooltips; it loads no
        /// data from the online service.
        /// </summary>
        public PageOnlineBackupCreateAccount()
        {
            InitializeComponent();

            // Starts unvisited and unloaded so that the first LoadData call runs the product
            // query.
            this.IsVisited = false;
            this.IsDataLoaded = false;

            buttons.Add(WizardButtonType.Back, backButton);
            buttons.Add(WizardButtonType.Next, nextButton);

            LoadToolTips();

        }
        #endregion


        #region IWizardPage Members


        /// <summary>
        /// Set from outside; the page itself never reads it.
        /// </summary>
        public string CurrentPageNumber { get; set; }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.OnlineBackup_CreateOnlineAccount; }
        }

        public bool SetFocus
        {
            get
            {
                return this.setFocus;
            }
            set
            {
                this.setFocus = value;
            }
        }

        public string StepOverview
        {
            get
            {
                // Step caption comes from the engine resources, while the description below is
                // looked up by string key through UtilityFunctions.
                return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ELLEMEX_ONLINE_BACKUP);
            }
        }

        public string StepDescription
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_ONLINE_BACKUP_STEP3B_DESC");
            }
        }

        public WizardPage NextPageID
        {
            // Reports the status page as the next step.
            get { return WizardPage.OnlineBackup_Status; }
        }

        public IWizardHost WizardHost
        {
            get;
            set;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so bound views
        /// refresh.
        /// </summary>
        public bool IsVisited
        {
            get
            {
                return bIsVisited;
            }
            set
            {
                this.bIsVisited = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsVisited"));
                }
            }
        }

        /// <summary>
        /// Set by LoadData from the result of InitBackupSpaceAndDuration; the remember-password
        /// handler ignores events while it is false.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #endregion

        /// <summary>
        /// Called when the page is shown; it returns whether the product list is loaded, and it
        /// marks the page visited either way.
        /// </summary>
        public bool LoadData()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Only the first call queries the service, so revisiting the page does not add the
            // products to the combo box again. If an exception occurs after the collection was
            // assigned, later calls skip the query and keep returning false.
            if (!this.IsDataLoaded && onlineProductCollection == null)
            {
                this.IsDataLoaded = InitBackupSpaceAndDuration();

                //init the terms and conditions control
                this.termsAndConditions.OnlineService = WizardHost.OnlineService;
            }

            Mouse.OverrideCursor = null;
            this.IsVisited = true;
            return this.IsDataLoaded;
        }

        /// <summary>
        /// Returns false on any failed check, on a failed subscription or on any exception. It
        /// returns true only after the subscribe query has succeeded.
        /// </summary>
        public bool ValidateData()
        {
            try
            {
                string messageTitle = App.AppTitle;
                // An empty combo box means LoadData found no products, so the page cannot proceed
                // and shows no message.
                if (this.comboBoxBackupSpaceAndDuration.Items.Count <= 0)
                {
                    return false;
                }
                else
                {
                    string password = pwdBoxAccountPassword.Password;
                    string repassword = pwdBoxAccountPasswordVerified.Password;

                    // The mismatch is checked before the length, so two different short passwords
                    // report the mismatch first.
                    if (password.CompareTo(repassword) != 0)
                    {
                        string message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_VERIFEID_PASSWORD_MISMATCH);
                        CustomMessageBox.Show(message, messageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }
                    // Accepts 6 to 64 characters. For example, "abc12" (5) and a 65-character
                    // password are rejected, while "abc123" passes.
                    if (password.Length < 6 || password.Length > 64)
                    {
                        string message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_PASSWORD_LENGTH);
                        CustomMessageBox.Show(message, messageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }

                    string emailAddress = this.txtEmailAddress.Text;
                    if (UtilityFunctions.IsValidEmailAddress(emailAddress) == false)
                    {
                        string message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_INVALID_EMAIL);
                        CustomMessageBox.Show(message, messageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }

                    if (this.termsAndConditions.IsChecked() == false)
                    {
                        string message = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AGREE_TERMS_TO_PROCEED);
                        CustomMessageBox.Show(message, messageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }

                    // save Account Password
                    WizardHost.OnlineService.SetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD, password);
                    // save Account E-mail Address
                    WizardHost.OnlineService.SetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_EMAIL_ADDRESS, emailAddress);

                    // save remember password info
                    NB_ONLINE_PASSWORD_OPTIONS pwdOpt = this.checkBoxRememberMyPassword.IsChecked == true ? NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_REMEMBER : NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_DONT_REMEMBER;
                    WizardHost.OnlineService.SetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_REMEMBER_PASSWORD, pwdOpt);

                    // save SelectedProductID
                    ComboBoxItem product = this.comboBoxBackupSpaceAndDuration.SelectedItem as ComboBoxItem;
                    // Uid holds the product id that InitBackupSpaceAndDuration wrote as text, so
                    // "12" becomes 12 here. If nothing is selected, product is null and the
                    // exception is caught below, so the method returns false.
                    int nProductId = Convert.ToInt32(product.Uid);
                    WizardHost.OnlineService.SetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SELECTED_PRODUCT_ID, nProductId);


                    Mouse.OverrideCursor = Cursors.Wait;
                    // Runs the subscription with the properties set above, under a wait cursor. On
                    // failure the service's last error text is shown and the cursor is restored
                    // before returning.
                    bool bSubcribe = WizardHost.OnlineService.ExecuteQuery(NBEngineLib.NB_ONLINE_QUERY_TYPE.NB_ONLINE_QUERY_SUBSCRIBE);
                    if (!bSubcribe)
                    {
                        string errorMsg = WizardHost.OnlineService.GetLastErrorMsg();
                        CustomMessageBox.Show(errorMsg, messageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        Mouse.OverrideCursor = null;
                        return false;
                    }

                    // The subscription id is read back from the service after a successful
                    // subscribe and written to the local id file.
                    string subcriptionId = WizardHost.OnlineService.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID) as string;
                    bSubcribe = this.SaveSubcriptionID(subcriptionId);

                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Nothing is saved here, because ValidateData already sent the account data to the service
        /// and wrote the subscription id file.
        /// </summary>
        public bool SaveData(bool isExecute)
        {
            return true;

        }

        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get
            {
                return buttons;
            }
        }

        /// <summary>
        /// Releases the COM product collection kept since InitBackupSpaceAndDuration and clears the
        /// field.
        /// </summary>
        public void Dispose()
        {
            UtilityFunctions.DisposeCOMObject(onlineProductCollection);
            onlineProductCollection = null;
        }

        #region Private members
        /// <summary>
        /// Fills the combo box with one item per product, holding the description as content and
        /// the product id in Uid. It returns false when the collection cannot be fetched or when
        /// any step throws.
        /// </summary>
        public bool InitBackupSpaceAndDuration()
        {

            uint productId = 0;
            try
            {
                // set empty before execute query
                WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_SUBSCRIPTION_ID, "");
                WizardHost.OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_PASSWORD, "");

                onlineProductCollection = (WizardHost.OnlineService.GetCollection(NB_ONLINE_COLLECTION_TYPE.NB_ONLINE_COLLECTION_AVAILABLE_PRODUCTS) as NBEngineLib.INBCollection);
                // A null collection means the query failed, so the service's last error text is
                // shown and loading is reported as failed.
                if (onlineProductCollection == null)
                {
                    string messageTitle = App.AppTitle;
                    string errorMsg = WizardHost.OnlineService.GetLastErrorMsg();
                    CustomMessageBox.Show(errorMsg, messageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }

                for (UInt64 i = 0; i < onlineProductCollection.GetCount(); i++)
                {
                    NBEngineLib.IOnlineServiceData onlineData = onlineProductCollection.At(i) as NBEngineLib.IOnlineServiceData;
                    if (onlineData != null)
                    {
                        // Unboxes the id as uint, so any other stored type throws and is caught
                        // below, failing the load.
                        productId = (uint)onlineData.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_ID);
                        string description = (string)(onlineData.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_DESCRIPTION));

                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = description;
                        item.Uid = productId.ToString();
                        this.comboBoxBackupSpaceAndDuration.Items.Add(item);

                        // Each product entry is released once its id and description are copied
                        // into the item. Only the collection itself stays alive.
                        UtilityFunctions.DisposeCOMObject(onlineData);
                        onlineData = null;
                    }
                }
                // Preselects the second entry, or the first when there is only one, which raises
                // SelectionChanged and fills the transfer rate.
                this.comboBoxBackupSpaceAndDuration.SelectedIndex = Math.Min(1, this.comboBoxBackupSpaceAndDuration.Items.Count - 1);

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        // when index changed, show the corresponding transfer rate
        private void comboBoxBackupSpaceAndDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ulong uploadAmount = 0;

            // With no selection the index is -1, which becomes the largest ulong value after the
            // cast, exceeds the count and exits here.
            ulong productIndex = (ulong)(this.comboBoxBackupSpaceAndDuration.SelectedIndex);
            if (productIndex > this.onlineProductCollection.GetCount())
            {
                return;
            }

            try
            {
                IOnlineServiceData onlineData = onlineProductCollection.At(productIndex) as IOnlineServiceData;
                uploadAmount = (ulong)(onlineData.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_TRANSFER_AMOUNT_UPLOAD));
                // The upload amount is formatted in the largest fitting size unit, through
                // UtilityFunctions.
                string transferAmount = UtilityFunctions.GetStringForSizeInHighestUnit((long)(uploadAmount));
                int duration = (int)(onlineData.GetProperty(NBEngineLib.NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE.NB_ONLINE_SERVICE_DATA_PROPERTY_PRODUCT_TRANSFER_TIME_PERIOD));
                // get time duration
                string timeDuration;
                // Maps the product's billing-period code to a day, month or year label. An unknown
                // code gives an empty label, so the text ends with " / ".
                switch (duration)
                {
                    case (int)NB_ONLINE_PRODUCT_BILL_TYPES.NB_ONLINE_SAAS_TIME_MODEL_BASED_ON_DAY:
                        timeDuration = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_DAY);
                        break;
                    case (int)NB_ONLINE_PRODUCT_BILL_TYPES.NB_ONLINE_SAAS_TIME_MODEL_BASED_ON_MONTH:
                        timeDuration = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_MONTH);
                        break;
                    case (int)NB_ONLINE_PRODUCT_BILL_TYPES.NB_ONLINE_SAAS_TIME_MODEL_BASED_ON_YEAR:
                        timeDuration = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_YEAR);
                        break;
                    default:
                        timeDuration = "";
                        break;
                }

                this.textTransferRate.Text = transferAmount + " / " + timeDuration;
            }
            catch (Exception)
            {
                // Any failure reading the product leaves the previous transfer-rate text
                // unchanged.
                return;
            }

        }

        /// <summary>
        /// Replaces the subscription id file with the given id followed by a line terminator. Any
        /// I/O exception gives false instead of propagating.
        /// </summary>
        private bool SaveSubcriptionID(string csSubscriptionId)
        {
            try
            {
                string subcriptionIdFile = OnlineAutoBackupUtility.GetSubscriptionIDFilePath();
                if (File.Exists(subcriptionIdFile))
                {
                    File.Delete(subcriptionIdFile);
                }
                // StreamWriter with only a path writes UTF-8 text without a byte-order mark.
                StreamWriter swOutputFile = new StreamWriter(subcriptionIdFile);
                swOutputFile.WriteLine(csSubscriptionId);
                swOutputFile.Close();

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Attaches tooltips built from resource keys to the wizard buttons and to each input
        /// control.
        /// </summary>
        private void LoadToolTips()
        {
            backButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACK_BUTTON"));
            nextButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_NEXT_BUTTON"));
            this.comboBoxBackupSpaceAndDuration.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BACKUP_SPACE_AND_SUBSCRIPTION_DURATION"));
            this.pwdBoxAccountPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ACCOUND_PASSWORD"));
            this.pwdBoxAccountPasswordVerified.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ACCOUNT_PASSWORD_VERIFIED"));
            this.checkBoxRememberMyPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMEMBER_MY_PASSWORD"));
            this.txtEmailAddress.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_ADDRESS"));
        }

        private void checkBoxRememberMyPassword_Checked(object sender, RoutedEventArgs e)
        {
            // Ignores check changes before the product data is loaded; until then the online
            // service may not have been set up through WizardHost.
            if (!this.IsDataLoaded)
            {
                return;
            }
            CheckBox box = sender as CheckBox;
            if (box == null)
            {
                return;
            }
            // save remember password info
            NB_ONLINE_PASSWORD_OPTIONS pwdOpt = box.IsChecked == true ? NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_REMEMBER : NB_ONLINE_PASSWORD_OPTIONS.NB_ONLINE_PASSWORD_OPTIONS_DONT_REMEMBER;
            WizardHost.OnlineService.SetProperty(NBEngineLib.NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_REMEMBER_PASSWORD, pwdOpt);

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts keyboard focus on the product choice when the page appears.
            this.comboBoxBackupSpaceAndDuration.Focus();
        }
    }
}

#pragma warning restore 1591
