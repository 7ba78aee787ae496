using System.Windows.Controls;

namespace TalriZa.Common.Controls.FishEyeControl
{
    /// <summary>
    /// The list of jobs (or backups) to choose from; its owner fills and reads FishEyeListbox.
    /// </summary>
    public partial class UserControlFishEye : UserControl
    {
        public UserControlFishEye()
        {
            InitializeComponent();
        }
    }
}
