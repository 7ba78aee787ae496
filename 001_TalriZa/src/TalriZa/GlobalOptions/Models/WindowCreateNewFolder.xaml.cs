using System.Windows;
using TalriZa.Common;

namespace TalriZa.GlobalOptions.Models
{
    /// <summary>
    /// Asks for the name of a new folder; OK closes with DialogResult true and the name in
    /// NewFolderName.
    /// </summary>
    public partial class WindowCreateNewFolder : CustomToolWindow
    {
        public WindowCreateNewFolder()
        {
            InitializeComponent();
        }

        public string NewFolderName
        {
            get { return textBoxNewFolderName.Text.Trim(); }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
