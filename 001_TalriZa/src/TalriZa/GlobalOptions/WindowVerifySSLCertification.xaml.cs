/*
 * Modal dialog that asks the user to accept or reject a remote host's SSL certificate. Accept and
 * Reject set DialogResult, which becomes the return value of ShowDialog. A checkbox copies its
 * state into IsAlwaysTrusted, which the caller can read afterwards. LoadData runs from the Loaded
 * handler.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Theme.CustomControl;
using System.Security.Cryptography.X509Certificates;
using TalriZa.Properties;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for WindowVerifySSLCertification.xaml
    /// </summary>
    public partial class WindowVerifySSLCertification : CustomToolWindow
    {
        #region Local variables
        /// <summary>
        /// Defaults to false, so the flag stays false unless the checkbox's Checked event fires or
        /// the setter is used.
        /// </summary>
        bool isAlwaysTrusted = false;

        #endregion

        #region Properties
        public bool IsAlwaysTrusted
        {
            get { return this.isAlwaysTrusted; }
            set { this.isAlwaysTrusted = value; }
        }

        /// <summary>
        /// The certificate the remote host asks about.
        /// </summary>
        public NBEngineLib.IOnlineServiceData NBSSLCertData { get; set; }

        #endregion

        #region Constructors
        public WindowVerifySSLCertification()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods

        private void windowVerifySSLCertification_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void checkBoxAlwaysTrust_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and .Value throws InvalidOperationException if it is
            // null.
            this.isAlwaysTrusted = checkBoxAlwaysTrust.IsChecked.Value;
        }

        private void buttonAccept_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can only be set on a window opened with ShowDialog; otherwise WPF
            // throws InvalidOperationException before Close is reached.
            DialogResult = true;
            this.Close();
        }

        private void buttonReject_Click(object sender, RoutedEventArgs e)
        {
            // The caller gets false here, the same result it gets when the window is closed any
            // other way.
            DialogResult = false;
            this.Close();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called from the Loaded handler; the body is empty, so nothing is filled in.
        /// </summary>
        public void LoadData()
        {
        }
        #endregion
    }
}
