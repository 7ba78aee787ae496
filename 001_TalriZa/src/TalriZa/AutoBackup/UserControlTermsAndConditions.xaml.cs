namespace TalriZa.AutoBackup
{
    using System.Windows.Controls;
    using NBEngineLib;

    /// <summary>
    /// The terms of the online backup service and the box the user ticks to accept them, on the
    /// create account page.
    /// </summary>
    public partial class UserControlTermsAndConditions : UserControl
    {
        public UserControlTermsAndConditions()
        {
            InitializeComponent();
            this.textBoxTermsAndConditions.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NSS_TERMS_CONDITIONS);
            this.checkBoxAcceptTerms.Content = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NSS_READ_TERMS);
        }

        /// <summary>
        /// The online service of the wizard the account is created with.
        /// </summary>
        public IOnlineService OnlineService { get; set; }

        /// <summary>
        /// Whether the user accepted the terms.
        /// </summary>
        public bool IsChecked()
        {
            return this.checkBoxAcceptTerms.IsChecked == true;
        }
    }
}
