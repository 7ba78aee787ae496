/*
 * Holds one displayable item: an integer backup type, a description text and an icon image. All
 * three are freely settable and have no defaults beyond their type defaults.
 */
using System.Windows.Media;

namespace TalriZa.AutoBackup
{
    public class Information
    {
        #region Public Propeties
        public int BackupType
        {
            get;
            set;
        }
        public string InformationDesc
        {
            get;
            set;
        }
        public ImageSource Icon
        {
            get;
            set;
        }
        #endregion
    }
}
