using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using NBEngineLib;

namespace TalriZa.Common
{
    /// <summary>
    /// A hard disk in the drive tree, with its partitions (and master boot record) as children. The
    /// disk's check box shows null while only some of its children are checked.
    /// </summary>
    public class DiskData : INotifyPropertyChanged
    {
        #region Fields

        private readonly List<IPartitionOrMBR> children = new List<IPartitionOrMBR>();
        private bool? isChecked = false;
        private bool isRadioChecked;
        private bool isEnable = true;
        private Visibility isCheckBoxVisible = Visibility.Visible;
        private Visibility isRadioBtnVisible = Visibility.Collapsed;

        #endregion

        #region Properties

        /// <summary>
        /// The engine's item of the disk.
        /// </summary>
        public DriveBackupItem DiskItem { get; set; }

        public List<IPartitionOrMBR> Children
        {
            get { return children; }
        }

        /// <summary>
        /// The same list as Children: the disk's partitions and its master boot record.
        /// </summary>
        public List<IPartitionOrMBR> Partitions
        {
            get { return children; }
        }

        public int Number { get; set; }

        public string Letter { get; set; }

        public string Model { get; set; }

        public string Vendor { get; set; }

        public bool IsRemovable { get; set; }

        public bool IsDynamic { get; set; }

        public long TotalSize { get; set; }

        public long FreeSpace { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// The kind of disk, its letter, then its model and vendor in brackets, e.g. the basic-disk
        /// caption followed by " C: (M1 V1)".
        /// </summary>
        public string DisplayString
        {
            get
            {
                string displayString;
                if (IsRemovable)
                {
                    displayString = string.IsNullOrEmpty(Letter) ? UtilityFunctions.LoadString("IDS_REMOVABLE_HARD_DISK") : UtilityFunctions.LoadString("IDS_REMOVABLE_HARD");
                }
                else if (IsDynamic)
                {
                    displayString = string.IsNullOrEmpty(Letter) ? UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_DYNAMIC_HARD_DISK) : UtilityFunctions.LoadString("IDS_DYNAMIC_HARD");
                }
                else
                {
                    displayString = string.IsNullOrEmpty(Letter) ? UtilityFunctions.LoadString("IDS_BASIC_HARD_DISK") : UtilityFunctions.LoadString("IDS_BASIC_HARD");
                }

                if (!string.IsNullOrEmpty(Letter))
                {
                    displayString += " " + Letter;
                }

                if (!string.IsNullOrEmpty(Model) && !string.IsNullOrEmpty(Vendor))
                {
                    displayString += " (" + Model + " " + Vendor + ")";
                }
                else if (!string.IsNullOrEmpty(Model))
                {
                    displayString += " (" + Model + ")";
                }
                else if (!string.IsNullOrEmpty(Vendor))
                {
                    displayString += " (" + Vendor + ")";
                }

                return displayString;
            }
        }

        /// <summary>
        /// The disk's size in its highest unit (TB/GB/MB/KB/B).
        /// </summary>
        public string TotalSizeInHighestUnit
        {
            get { return UtilityFunctions.GetStringForSizeInHighestUnit(TotalSize); }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public bool IsRadioChecked
        {
            get { return isRadioChecked; }
            set
            {
                isRadioChecked = value;
                OnPropertyChanged("IsRadioChecked");
            }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        public Visibility IsCheckBoxVisible
        {
            get { return isCheckBoxVisible; }
            set
            {
                isCheckBoxVisible = value;
                OnPropertyChanged("IsCheckBoxVisible");
            }
        }

        public Visibility IsRadioBtnVisible
        {
            get { return isRadioBtnVisible; }
            set
            {
                isRadioBtnVisible = value;
                OnPropertyChanged("IsRadioBtnVisible");
            }
        }

        #endregion

        public override string ToString()
        {
            return DisplayString;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
