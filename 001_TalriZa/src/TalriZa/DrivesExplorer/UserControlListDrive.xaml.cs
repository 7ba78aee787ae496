namespace TalriZa.DrivesExplorer
{
    using System.Windows.Controls;

    /// <summary>
    /// The list of a drive backup's disks and partitions on the restore source page; its view
    /// model (UserControlListDriveViewModel) fills ListBoxDriveList.
    /// </summary>
    public partial class UserControlListDrive : UserControl
    {
        public UserControlListDrive()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The index of the selected entry; -1 while none is selected.
        /// </summary>
        public int GetSelectIndex()
        {
            return ListBoxDriveList.SelectedIndex;
        }
    }
}
