using System.Windows;

namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// Tells of a new version with its release note. ShowDialog returns true when the user chose to
    /// upgrade.
    /// </summary>
    public partial class UpgradeDialog : NormalWindow
    {
        public UpgradeDialog(string title, string version, string releaseNote, bool isForceUpdate)
        {
            InitializeComponent();
            Title = title;
            Version = version;
            ReleaseNote = releaseNote;
            // A forced update offers no way to put it off; closing the window still declines.
            if (isForceUpdate)
            {
                buttonLater.Visibility = Visibility.Collapsed;
            }

            DataContext = this;
        }

        public string Version { get; private set; }

        public string ReleaseNote { get; private set; }

        private void buttonUpgrade_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
