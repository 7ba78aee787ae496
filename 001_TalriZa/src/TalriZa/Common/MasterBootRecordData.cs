using System.ComponentModel;

namespace TalriZa.Common
{
    /// <summary>
    /// The master boot record of a disk in the drive tree; selected together with the disk's
    /// partitions.
    /// </summary>
    public class MasterBootRecordData : IPartitionOrMBR, INotifyPropertyChanged
    {
        private bool? isChecked = false;
        private bool isRadioChecked;

        public DiskData Parent { get; set; }

        public string DisplayString { get; set; }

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

        public override string ToString()
        {
            return DisplayString;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
