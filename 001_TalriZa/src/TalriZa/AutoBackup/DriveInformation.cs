using System;
using System.Windows;
using System.ComponentModel;

namespace TalriZa.AutoBackup
{
    /// <summary>
    /// Define Drive information used in WPF application.
    /// It mainly encapsulate the pure .net drive information using in. It can be used in Data binding for WPF
    /// </summary>
    public class DriveInformation : INotifyPropertyChanged
    {
        /// <summary>
        /// is seperator display below the drive
        /// </summary>
        public bool IsSeperatorVisible { get; set; }
        /// <summary>
        /// get or set whether the drive is a accessible device to write out an image
        /// </summary>
        public bool IsAccessible
        {
            // IsAccessible raises no PropertyChanged, so a view bound to it sees a new value only
            // when it reads the property again.
            get { return _isAccessible; }
            set { _isAccessible = value; }
        }

        /// <summary>
        /// get or set drive label 
        /// </summary>
        public string DriveLabel { get; set; }
        /// <summary>
        /// drive volumn, get or set
        /// </summary>
        public string DriveVolumn { get; set; }

        /// <summary>
        /// get or set root path 
        /// </summary>
        public string RootPath { get; set; }
        /// <summary>
        /// get or set index of item in driveinformation collection
        /// </summary>
        public int ItemIndex { get; set; }
        /// <summary>
        /// indicate whether a disk is removable
        /// </summary>
        public bool IsRemovable { get; set; }
        /// <summary>
        /// get or set drive usage types that may be disk, relationg to the Enum  DriveTypeUsed
        /// </summary>
        public DriveTypeUsed DriveType { get; set; }
        /// <summary>
        /// drive description, used in scenario that show the information for drive
        /// </summary>
        public string DriveDesc { get; set; }

        /// <summary>
        /// state description for drive to use.
        /// Recommended , can be used , Not Recommended, Not allowed
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// state for show in right pane, reset some .net state to customized state description
        /// </summary>
        public string StateForShow { get; set; }

        /// <summary>
        /// get or set whether the drive is the checked one
        /// </summary>
        public bool IsRadioChecked
        {
            get { return this.isChecked; }
            set
            {
                // Raising only on a real change keeps two-way bindings from re-notifying in a loop
                // when the view writes back the same value.
                if (value != this.isChecked)
                {
                    this.isChecked = value;
                    // The name passed must match the property name exactly, or bound views will
                    // not refresh.
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsRadioChecked"));
                }
            }
        }
        /// <summary>
        /// indicates that the image for hard disk when ui show
        /// </summary>
        public string HardDiskImagePath
        {
            get
            {
                // State is matched against localized strings from App.NBEngine, so the icon
                // follows the current resource text rather than a fixed value. The strings are
                // reloaded on every read. A null or unmatched State falls through to
                // imageNext1.png.
                if (string.Compare(State, App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_RECOMMEMDED)) == 0)
                {
                    return "\\Resources\\Images\\Recommended32.png";
                }
                else if (string.Compare(State, App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_CAN_USED)) == 0
                        || string.Compare(State, App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_CAN_USED_FORMAT)) == 0
                        )
                {
                    return "\\Resources\\Images\\Could_be_OK32.png";
                }
                else if (string.Compare(State, App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_DRIVE_NOT_RECOMMEMDED)) == 0)
                {
                    return "\\Resources\\Images\\Not_Allowed32.png";
                }
                else if (string.Compare(State, App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_TARGET_NOT_ALLOWED)) == 0)
                {
                    return "\\Resources\\Images\\Not_Allowed32.png";
                }
                else
                {
                    return "\\Resources\\Images\\imageNext1.png";
                }
            }
        }
        /// <summary>
        /// the drive's available free space
        /// </summary>
        public long AvailableFreeSpace { get; set; }

        /// <summary>
        /// the total size of the drive
        /// </summary>
        public long TotalSize { get; set; }

        /// <summary>
        /// get or set the System.IO.DriveType which indicates this drive is fixed or removable
        /// </summary>
        public System.IO.DriveType DeviceType { get; set; }
        /// <summary>
        /// property changed event raised after the value of item changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isChecked;

        /// <summary>
        /// A drive counts as accessible until something sets this to false.
        /// </summary>
        private bool _isAccessible = true;
    }
}
