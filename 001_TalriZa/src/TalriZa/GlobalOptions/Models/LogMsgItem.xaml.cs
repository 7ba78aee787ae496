using System.Windows.Controls;

namespace TalriZa.GlobalOptions.Models
{
    /// <summary>
    /// One line of a remote host's log: its icon, time and message.
    /// </summary>
    public partial class LogMsgItem : UserControl
    {
        public LogMsgItem()
        {
            InitializeComponent();
        }
    }
}
