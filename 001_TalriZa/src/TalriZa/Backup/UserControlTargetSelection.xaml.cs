using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Wizard;

namespace TalriZa.Backup
{
    /// <summary>
    /// One target of a backup on the target page: the target buttons (hard disks, optical discs,
    /// removable devices, network, online storage) and the path chosen with them, which can also be
    /// typed. PageSettings writes each target into the job (SetTargetInfo).
    /// </summary>
    public partial class UserControlTargetSelection : UserControl
    {
        private Medium_Type mediumType = Medium_Type.eNone;
        private ISCSIDeviceInfo deviceInfo;

        public UserControlTargetSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The target buttons; for an FTP or online target they hold its profile (NBRemoteProfile).
        /// </summary>
        public UserControlTargets UserControlTrg
        {
            get { return userControlTargets; }
        }

        public IWizardHost WizardHost
        {
            set { userControlTargets.WizardHost = value; }
        }

        public string TargetPath
        {
            get { return textBoxTargetPath.Text.Trim(); }
        }

        /// <summary>
        /// The medium of the chosen target; eNone while the path was only typed.
        /// </summary>
        public Medium_Type MediumType
        {
            get { return mediumType; }
        }

        /// <summary>
        /// The recorder of an optical target; null for every other medium.
        /// </summary>
        public ISCSIDeviceInfo DeviceInfo
        {
            get { return deviceInfo; }
        }

        /// <summary>
        /// Shows a target the job already has (editing or copying a job).
        /// </summary>
        public void SetTarget(string path, Medium_Type medium, ISCSIDeviceInfo device)
        {
            textBoxTargetPath.Text = path ?? string.Empty;
            mediumType = medium;
            deviceInfo = medium == Medium_Type.eCD ? device : null;
        }

        private void userControlTargets_TargetPathItem(object sender, RoutedEventArgs e)
        {
            SetTarget(userControlTargets.SelectedTargetPath, userControlTargets.MediumType, null);
            textBoxTargetPath.Focus();
        }

        private void userControlTargets_TargetOpticalDeviceItem(object sender, RoutedEventArgs e)
        {
            SetTarget(userControlTargets.SelectedTargetPath, userControlTargets.MediumType, userControlTargets.SelectedDeviceInfo);
            textBoxTargetPath.Focus();
        }
    }
}
