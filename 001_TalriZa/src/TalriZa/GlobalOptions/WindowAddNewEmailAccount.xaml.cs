/*
 * Lets the user create or edit one e-mail profile (an NBProfile), check its settings by sending a
 * test mail through a COM NBRemoteHost, and save it. On load the form is filled from
 * NBEMailProfile; every edit re-runs CheckEmpty; SaveProfile writes the form back into the
 * profile, for the test as well as for Save. The Save and Test buttons follow the shared
 * isSuccessfullTesting flag. A successful test enables Save and disables Test, and a later edit
 * that still validates disables Save again until another test succeeds. The test result arrives
 * through the host's UpdateStatus event and is queued onto the window's dispatcher before UpdateUI
 * shows it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using NBEngineLib;

using TalriZa.Common;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for WindowAddNewEmailAccount.xaml
    /// </summary>
    public partial class WindowAddNewEmailAccount : CustomToolWindow
    {
        #region Constructor

        public WindowAddNewEmailAccount()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Routes finalization to Dispose, so the remote host is handed to
        /// UtilityFunctions.DisposeCOMObject even when Dispose was never called explicitly.
        /// </summary>
        ~WindowAddNewEmailAccount()
        {
            Dispose();
        }

        public void Dispose()
        {
            UtilityFunctions.DisposeCOMObject(nbRemoteHost);
        }

        #endregion

        #region Variables
        
        /// <summary>
        /// Set only by UpdateUI: true after the last test reported success, false after a reported
        /// failure. The edit handlers read it to disable Save once the tested settings change.
        /// </summary>
        bool isSuccessfullTesting = false;
        
        /// <summary>
        /// When it is still null at save or test time, SaveProfile obtains a profile from
        /// App.NBEngine. While it is null, LoadProfile leaves the form at its defaults.
        /// </summary>
        private NBProfile nbEMailProfile = null;
		/// <summary>
		/// Created in the Loaded handler and released by Dispose. The test button does nothing
		/// while it is null.
		/// </summary>
		private NBRemoteHost nbRemoteHost = null;

        public NBProfile NBEMailProfile
        {
            get { return nbEMailProfile; }
            set { nbEMailProfile = value; }
        }

        /// <summary>
        /// Names checked by IsEmailProfileExist to reject a duplicate on save. A null list skips
        /// that check.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TalriZa.GlobalOptions.EmailAccountInfo> EmailAccountList { get; set; }

        public bool IsNewEmailProfile
        {
            get { return isNewEmailProfile; }
            set { isNewEmailProfile = value; }
        }

        /// <summary>
        /// Must be set before the window loads to take effect. When false, Loaded enables the Test
        /// button straight away.
        /// </summary>
        private bool isNewEmailProfile = true;

        #endregion

        #region Event handler

        /// <summary>
        /// Must run after the caller has set NBEMailProfile and IsNewEmailProfile, because
        /// LoadProfile and the Test-button step below read them here.
        /// </summary>
        private void windowAddNewEmailAccount_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches UtilityFunctions.NumericInput_PreviewTextInput to text typed into the port
            // box.
            TextCompositionEventHandler txtHandler = new TextCompositionEventHandler(UtilityFunctions.NumericInput_PreviewTextInput);
            textBoxPortNo.PreviewTextInput += txtHandler;
            LoadComboAuthTypeData();
            // Writes the default port for the current radio selection first. LoadProfile on the
            // next line then replaces it with the stored port, so a loaded profile keeps its own
            // port.
            ConnectionTypeChanged();
			LoadProfile();
            LoadToolTips();
			
			// The host is created only if none exists yet, so its UpdateStatus handler is attached
			// once per host.
			if (nbRemoteHost == null)
            {
                Type type = Type.GetTypeFromCLSID(new Guid("86780CDE-AE10-48C2-AA18-008A8593819D"));
                nbRemoteHost = (NBRemoteHost)Activator.CreateInstance(type);
                // The host reports test results through this event; see nbRemoteHost_UpdateStatus.
                nbRemoteHost.UpdateStatus += nbRemoteHost_UpdateStatus;
            }

            if (!isNewEmailProfile)
            {
                EnableTestButton(true);
            }

            // Attaches UtilityFunctions.SystemKeyDownEventHandler to every key press in the
            // window, handled before the focused control sees it.
            PreviewKeyDown += new KeyEventHandler(UtilityFunctions.SystemKeyDownEventHandler);

            textBoxYourName.Focus();
        }

        /// <summary>
        /// Sends a test e-mail with the settings as typed: they are written to the profile, and the
        /// remote host sends from it. The window waits, disabled, until the host reports the result
        /// through UpdateStatus; UpdateUI shows it and enables the window again.
        /// </summary>
        private void buttonTestEmailSettings_Click(object sender, RoutedEventArgs e)
        {
            // SaveProfile writes the typed values into nbEMailProfile before the test. The profile
            // object passed in through NBEMailProfile therefore holds them even if the dialog is
            // later cancelled.
            if (nbRemoteHost == null || !ValidateProfileProperties() || !SaveProfile())
            {
                return;
            }

            try
            {
                // The window stays disabled, with the wait cursor, until UpdateUI runs, so every
                // way the test can end has to reach UpdateUI.
                Window.GetWindow(this).IsEnabled = false;
                Mouse.OverrideCursor = Cursors.Wait;
                nbRemoteHost.SetProperty(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_EMAIL_PROFILE, nbEMailProfile);
                nbRemoteHost.Execute(NB_REMOTE_HOST_OPERATION_TYPE.NB_REMOTE_HOST_OPERATION_SEND_TEST_EMAIL);
            }
            catch (COMException)
            {
                // A COM error while starting the test is shown as an ordinary failure. Running
                // UpdateUI directly here also re-enables the window disabled above.
                UpdateUI(NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_EMAIL_FAILED);
            }
        }

        /// <summary>
        /// The remote host reports from its own thread; the result is shown on the window's.
        /// </summary>
        private void nbRemoteHost_UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE eType)
        {
            // BeginInvoke only queues the call, so the host's thread returns at once and UpdateUI
            // later runs on the window's thread.
            Dispatcher.BeginInvoke(new UpdateEmailTestStatusDelegate(UpdateUI), eType);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Applies the shared enable rule, then enables the user name and password fields only for
        /// an authentication type other than AUTH_NONE.
        /// </summary>
        private void comboBoxAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns early for calls made while the combo box has no control, no selection or
                // no selected item.
                if (comboBoxAuthType == null || comboBoxAuthType.SelectedIndex == -1 || comboBoxAuthType.SelectedItem == null)
                {
                    return;
                }

                // Rule shared with the radio, description and password handlers. An invalid form
                // disables both buttons. A valid form after a successful test enables Test and
                // disables Save, so the changed settings must be tested again. Otherwise only Test
                // is enabled and Save keeps its state.
                if (!ValidateProfileProperties())
                {
                    EnableTestButton(false);
                    EnableSaveButton(false);
                }
                else if (isSuccessfullTesting)
                {
                    EnableTestButton(true);
                    EnableSaveButton(false);
                }
                else
                {
                    EnableTestButton(true);
                }

                var authType = NBEngineLib.EMAIL_AUTH_TYPE.AUTH_NONE;

                if (comboBoxAuthType.SelectedValue != null)
                {
                    authType = (EMAIL_AUTH_TYPE)comboBoxAuthType.SelectedValue;
                }

                if (authType == EMAIL_AUTH_TYPE.AUTH_NONE)
                {
                    EnableLogin(false);
                }
                else
                    EnableLogin(true);
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Save needs a non-blank name that is not already in EmailAccountList; no test is required
        /// at this point. After that the form is written to the profile and the dialog closes with
        /// DialogResult true.
        /// </summary>
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Trim makes a name of only spaces count as empty.
                if (textBoxYourName.Text.Trim().Length == 0)
                {
                    CustomMessageBox.Show(UtilityFunctions.LoadString("IDS_EMAIL_PROFILE_NAME_ERR"), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    textBoxYourName.Focus();
                    return;
                }

                // The duplicate check is skipped while the name box is read-only.
                if (!textBoxYourName.IsReadOnly && IsEmailProfileExist())
                {
                    CustomMessageBox.Show(UtilityFunctions.LoadString("IDS_EMAIL_PROFILE_EXIST"), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    textBoxYourName.Focus();
                    textBoxYourName.SelectAll();
                    return;
                }

                // If writing fails, the dialog stays open and no message is shown.
                if (!SaveProfile())
                {
                    return;
                }
                this.DialogResult = true;
                this.Close();
            }
            catch (COMException)
            {
            }
        }

        private void radioButtonNo_Checked(object sender, RoutedEventArgs e)
        {
            // Returns early when the Checked event fires before the control field has been
            // assigned.
            if (radioButtonNo == null) return;
            if (!ValidateProfileProperties())
            {
                EnableTestButton(false);
                EnableSaveButton(false);
            }
            else if (isSuccessfullTesting)
            {
                EnableTestButton(true);
                EnableSaveButton(false);
            }
            else
            {
                EnableTestButton(true);
            }
            // Replaces the port text with the plain-connection default, 25, discarding any port
            // typed earlier.
            ConnectionTypeChanged();
        }

        private void radioButtonSSL_Checked(object sender, RoutedEventArgs e)
        {
            // Same early return as in the other radio handler.
            if (radioButtonSSL == null) return;
            if (!ValidateProfileProperties())
            {
                EnableTestButton(false);
                EnableSaveButton(false);
            }
            else if (isSuccessfullTesting)
            {
                EnableTestButton(true);
                EnableSaveButton(false);
            }
            else
            {
                EnableTestButton(true);
            }
            // Replaces the port text with the SSL default, 465.
            ConnectionTypeChanged();
        }

        /// <summary>
        /// Same enable rule as the other edit handlers.
        /// </summary>
        private void textBoxDesc_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ValidateProfileProperties())
            {
                EnableTestButton(false);
                EnableSaveButton(false);
                return;
            }

            if (isSuccessfullTesting)
            {
                EnableTestButton(true);
                EnableSaveButton(false);

                return;
            }

            EnableTestButton(true);
        }

        /// <summary>
        /// Same enable rule as the other edit handlers.
        /// </summary>
        private void passwordBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!ValidateProfileProperties())
            {
                EnableTestButton(false);
                EnableSaveButton(false);

                return;
            }
            if (isSuccessfullTesting)
            {
                EnableTestButton(true);
                EnableSaveButton(false);

                return;
            }

            EnableTestButton(true);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the two authentication choices. Their selected values are EMAIL_AUTH_TYPE
        /// members, so SelectedValue can be cast straight to that enum elsewhere.
        /// </summary>
        private void LoadComboAuthTypeData()
        {
            List<NBComboBoxItem> itemAuthType = new List<NBComboBoxItem>();
            itemAuthType.Add(new NBComboBoxItem(UtilityFunctions.LoadString("IDS_NONE"), EMAIL_AUTH_TYPE.AUTH_NONE));
            itemAuthType.Add(new NBComboBoxItem(UtilityFunctions.LoadString("IDS_AUTH_PLAIN"), EMAIL_AUTH_TYPE.AUTH_PLAIN));
            
            // The display and selection paths come from NBComboBoxItem, so each item shows its
            // loaded string and selects by its enum value.
            comboBoxAuthType.DisplayMemberPath = NBComboBoxItem.ValueToDisplay;
            comboBoxAuthType.SelectedValuePath = NBComboBoxItem.ValueToSelect;
            comboBoxAuthType.SelectedIndex = 0;

            comboBoxAuthType.ItemsSource = itemAuthType;
        }

        /// <summary>
        /// Copies each profile property into its control, in order. Any exception stops the copying
        /// and returns false, leaving the form partly filled; the Loaded handler ignores the
        /// result.
        /// </summary>
        public bool LoadProfile()
        {
            try
            {
                if (nbEMailProfile != null)
                {
                    var emailProfileName = nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME) as string;
                    textBoxYourName.Text = emailProfileName;

                    emailProfileName = nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_DESC) as string;
                    textBoxDesc.Text = emailProfileName;
                    emailProfileName = nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME) as string;
                    textBoxServerName.Text = emailProfileName;

                    // Unboxing cast: the property must come back as a boxed int. Anything else
                    // throws InvalidCastException, which is caught below.
                    int iValue = (int)nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PORTNUMBER);
                    textBoxPortNo.Text = iValue.ToString();
                
                    // Authentication Type
                    var emailAuthType = (EMAIL_AUTH_TYPE)nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_AUTH_TYPE);
                    comboBoxAuthType.SelectedValue = emailAuthType;

                    // Login fields are only switched on here. For AUTH_NONE they keep their
                    // current state.
                    if (emailAuthType != EMAIL_AUTH_TYPE.AUTH_NONE)
                        EnableLogin(true);

                    emailProfileName = nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME) as string;
                    textBoxUserName.Text = emailProfileName;
                    emailProfileName = nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD) as string;
                    passwordBoxPassword.Password = emailProfileName;
                    emailProfileName = nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FROM) as string;
                    textBoxEmailFrom.Text = emailProfileName;

                    // Checking a radio button raises its Checked handler, which resets the port
                    // text to that connection's default.
                    bool isSSL = (bool)nbEMailProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FLAG_SSL);
                    if (isSSL)
                    {
                        radioButtonSSL.IsChecked = true;
                        radioButtonNo.IsChecked = false;
                    }
                    else
                    {
                        radioButtonNo.IsChecked = true;
                        radioButtonSSL.IsChecked = false;
                    }
                    // Puts the stored port back after the Checked handler has overwritten it.
                    // Example: a stored port of 587 with SSL. Checking SSL writes 465 into the
                    // port box, and this line restores 587.
                    textBoxPortNo.Text = iValue.ToString();
                }
            }
            catch (COMException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        ///<summary>
        /// Function to check whether any fields were left emtpy
        /// </summary>
        private bool ValidateProfileProperties()
        {
            bool returnValue = true;

            try
            {
                returnValue = CheckEmpty();
            }
            catch (Exception)
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Description, server and port must be non-empty, and the From address must pass
        /// IsValidEmailAddress; the profile name is not checked here. Any failure gives false.
        /// Example: description "Alerts", server set, port 25, a valid From address, and AUTH_PLAIN
        /// with an empty password gives false.
        /// </summary>
        public bool CheckEmpty()
        {
            bool bValue = true;
            if (UtilityFunctions.IsUIControlEmpty(textBoxDesc))
            {
                bValue = false;
            }
            else if (UtilityFunctions.IsUIControlEmpty(textBoxServerName))
            {
                bValue = false;
            }
            else if (UtilityFunctions.IsUIControlEmpty(textBoxPortNo))
            {
                bValue = false;
            }
            else if (!UtilityFunctions.IsValidEmailAddress(textBoxEmailFrom.Text))
            {
                bValue = false;
            }

            // While the combo box is missing or has no items, user name and password are not
            // checked.
            if (comboBoxAuthType != null && comboBoxAuthType.Items.Count > 0)
            {
                // A null SelectedValue throws when unboxed. Callers that go through
                // ValidateProfileProperties get false instead.
                if ((EMAIL_AUTH_TYPE)comboBoxAuthType.SelectedValue != EMAIL_AUTH_TYPE.AUTH_NONE)
                {
                    if (UtilityFunctions.IsUIControlEmpty(textBoxUserName))
                    {
                        bValue = false;
                    }
                    else if (UtilityFunctions.IsUIControlEmpty(passwordBoxPassword))
                    {
                        bValue = false;
                    }
                }
            }

            return bValue;
        }

        /// <summary>
        /// Writes every form field into nbEMailProfile. Returns false on any exception, and true
        /// otherwise.
        /// </summary>
        public bool SaveProfile()
        {
            try
            {
                if (nbEMailProfile == null)
                {
                    // If the engine returns something that is not an NBProfile, the as cast gives
                    // null, no properties are written and the method still returns true.
                    nbEMailProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_EMAIL_PROFILE) as NBProfile;
                }

                if (nbEMailProfile != null)
                {
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME, textBoxYourName.Text);
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_PROFILE_DESC, textBoxDesc.Text); 
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTNAME, textBoxServerName.Text);
                    // Convert.ToInt32 throws for empty or non-numeric text and for values outside
                    // the Int32 range, such as 99999999999. The catch below returns false, and
                    // properties already set above stay set on the profile.
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PORTNUMBER, Convert.ToInt32(textBoxPortNo.Text));

                    // AUTH_NONE is written when nothing is selected.
                    var emailAuthType = NBEngineLib.EMAIL_AUTH_TYPE.AUTH_NONE;

                    if (comboBoxAuthType.SelectedValue != null)
                    {
                        emailAuthType = (EMAIL_AUTH_TYPE)comboBoxAuthType.SelectedValue;
                    }

                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_AUTH_TYPE, emailAuthType);
                    // User name and password are written for every authentication type, including
                    // AUTH_NONE, taking whatever the disabled fields hold.
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, textBoxUserName.Text);
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PASSWORD, passwordBoxPassword.Password);
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FROM, textBoxEmailFrom.Text);
                    bool bSSL = false;
                    if (radioButtonSSL.IsChecked.Value == true)
                    {
                        bSSL = true;
                    }
                    nbEMailProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_FLAG_SSL, bSSL);
                }
            }
            catch (COMException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the window's thread, either from the dispatcher or directly after a COM error.
        /// It always first undoes the disabled window and wait cursor set by the test button.
        /// </summary>
        public void UpdateUI(NB_REMOTE_HOST_PROPERTY_TYPE eType)
        {
            try
            {
                Window.GetWindow(this).IsEnabled = true;
                Mouse.OverrideCursor = null;

                // Any other status value only re-enables the window and leaves the buttons and
                // flag unchanged.
                switch (eType)
                {
                    case NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_EMAIL_SUCCEEDED:
                        {
                            // A passing test allows Save and disables Test until the settings are
                            // edited again.
                            isSuccessfullTesting = true;
                            EnableSaveButton(true);
                            EnableTestButton(false);

                            string strMsg = App.AppTitle;
                            string strText = UtilityFunctions.LoadString("IDS_TEST_EMAIL_SENT_MSG");
                            CustomMessageBox.Show(strText, strMsg, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        break;

                    case NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_EMAIL_FAILED:
                        {
                            // A failure clears the flag, so later valid edits enable Test without
                            // touching the now-disabled Save.
                            isSuccessfullTesting = false;
                            EnableSaveButton(false);
                            EnableTestButton(true);

                            string strMsg = App.AppTitle;
                            string strText = UtilityFunctions.LoadString("IDS_SENDING_MAIL_FAILED");
                            CustomMessageBox.Show(strText, strMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        break;

                    // Same button and flag handling as an ordinary failure; only the message
                    // differs.
                    case NB_REMOTE_HOST_PROPERTY_TYPE.NB_REMOTE_HOST_PROPERTY_EMAIL_FAILED_BEHIND_PROXY:
                        {
                            isSuccessfullTesting = false;
                            EnableSaveButton(false);
                            EnableTestButton(true);

                            string strMsg = App.AppTitle;
                            string strText = UtilityFunctions.LoadString("IDS_SENDING_MAIL_FAILED_BEHIND_PROXY");
                            CustomMessageBox.Show(strText, strMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        break;
                }
            }
            catch (COMException)
            {
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Signature used to queue UpdateUI onto the dispatcher from the host's event.
        /// </summary>
        private delegate void UpdateEmailTestStatusDelegate(NB_REMOTE_HOST_PROPERTY_TYPE eType);

        /// <summary>
        /// Chooses the default port from the No radio button alone: checked gives 25, unchecked
        /// gives 465. The value is shown as the default and also written into the port box.
        /// </summary>
        private void ConnectionTypeChanged()
        {
            // Returns early when called before the radio buttons exist.
            if (radioButtonNo == null) return;
            string portNo = "";

            portNo = "25";

            if (!radioButtonNo.IsChecked.Value)
            {
                portNo = "465";
            }

            textBlockDefaultPort.Text = portNo;
            textBoxPortNo.Text = portNo;
        }

        /// <summary>
        /// Only changes whether the fields are enabled; their contents are kept and still saved.
        /// </summary>
        public void EnableLogin(bool isEnabled)
        {
            textBoxUserName.IsEnabled = isEnabled;
            passwordBoxPassword.IsEnabled = isEnabled;
        }

        public void EnableSaveButton(bool isEnabled)
        {
            // The null check allows calls from handlers that can run before the button field is
            // assigned.
            if(buttonSave != null)
                buttonSave.IsEnabled = isEnabled;
        }

        public void EnableTestButton(bool isEnabled)
        {
            // The null check allows calls from handlers that can run before the button field is
            // assigned.
            if (buttonTest != null)
                buttonTest.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Compares the raw name text with string.Equals(object), so only a string of exactly the
        /// same characters matches. Example: "Work" does not match "work" or "Work ".
        /// </summary>
        public bool IsEmailProfileExist()
        {
            if (EmailAccountList == null)
                return false;

            for (int index = 0; index < EmailAccountList.Count; ++index)
            {
                if (textBoxYourName.Text.Equals(EmailAccountList[index].Name))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Tooltips

        /// <summary>
        /// Each tooltip is built by UtilityFunctions.CreateTooltip from the resource ID it is
        /// given.
        /// </summary>
        public void LoadToolTips()
        {
            textBoxServerName.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SERVER_NAME"));
            textBoxPortNo.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_PORT_FOR_SMTP_ESMTP"));
            textBoxYourName.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_NOTIFICATION_NAME"));
            textBoxDesc.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_NOTIFICATION_DESCRIPTION"));
            comboBoxAuthType.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_AUTHENTICATION_TYPE"));
            textBoxUserName.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_USERNAME"));
            passwordBoxPassword.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_PASSWORD"));
            textBoxEmailFrom.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_SENDER"));
            radioButtonSSL.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_SSL"));
            radioButtonNo.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EMAIL_NO_SSL"));
            buttonSave.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OK_BUTTON"));
            buttonCancel.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_BUTTON"));
        }

        #endregion

        /// <summary>
        /// Moving keyboard focus onto the button checks it, which runs its Checked handler and
        /// resets the port to 25.
        /// </summary>
        void radioButtonNo_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            radioButtonNo.IsChecked = true;
        }

        /// <summary>
        /// Moving keyboard focus onto the button checks it, which runs its Checked handler and
        /// resets the port to 465.
        /// </summary>
        void radioButtonSSL_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            radioButtonSSL.IsChecked = true;
        }

    }
}
