using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using NBEngineLib;
using TalriZa.Common;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// The recipients of one e-mail event of a job (To and CC, addresses separated by ';') and
    /// whether the job's log file goes with the message. OK writes them into NBEMailEventProfile
    /// and closes with DialogResult true; Cancel leaves the profile as it was.
    /// </summary>
    public partial class WindowEMailEvent : CustomToolWindow
    {
        private static readonly char[] AddressSeparators = new char[] { ';', ',' };

        public WindowEMailEvent()
        {
            InitializeComponent();
        }

        public NBProfile NBEMailEventProfile { get; set; }

        private void windowEMailEvent_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                textBoxRecipientsTo.Text = JoinAddresses(NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST) as Array);
                textBoxRecipientsCC.Text = JoinAddresses(NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST) as Array);
                checkBoxAttachLogFile.IsChecked = Convert.ToBoolean(NBEMailEventProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE));
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// At least one valid To address is needed; an invalid address keeps the window open.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            string[] recipientsTo = SplitAddresses(textBoxRecipientsTo.Text);
            string[] recipientsCC = SplitAddresses(textBoxRecipientsCC.Text);
            if (recipientsTo.Length == 0 || !recipientsTo.Concat(recipientsCC).All(UtilityFunctions.IsValidEmailAddress))
            {
                textBoxRecipientsTo.Focus();
                return;
            }

            try
            {
                NBEMailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST, recipientsTo);
                NBEMailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST, recipientsCC);
                NBEMailEventProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE, checkBoxAttachLogFile.IsChecked == true);
            }
            catch (COMException)
            {
                return;
            }

            DialogResult = true;
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private static string JoinAddresses(Array addresses)
        {
            return addresses == null ? string.Empty : string.Join("; ", addresses.Cast<object>());
        }

        private static string[] SplitAddresses(string text)
        {
            return text.Split(AddressSeparators, StringSplitOptions.RemoveEmptyEntries)
                       .Select(address => address.Trim())
                       .Where(address => address.Length > 0)
                       .ToArray();
        }
    }
}
