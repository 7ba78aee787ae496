/*
 * Bindable record of one backup: GUIDs, name, date, size, location, password data and a set of
 * Visibility values a view can bind to. Setters for the display values raise PropertyChanged. The
 * GUIDs, backup-kind flags, DrivesComboBox, RestoreTargetPath, ActiveFilePath, both passwords and
 * NBFtpSourceProfile are stored without notification. Assign refreshes an existing instance from
 * another, so a view bound to it updates through those notifications instead of needing a new
 * object.
 */
using System; using System.ComponentModel; using System.Windows; using TalriZa.Common; using NBEngineLib;

namespace TalriZa.Restore {
    public class BackupInfo:INotifyPropertyChanged {

        /// <summary>
        /// Assign copies this reference, so both objects then share the same control instance.
        /// </summary>
        public UserControlRestoreDriveCombo DrivesComboBox {
           get;
           set;
        }
        /// <summary>
        /// The GUIDs and the three backup-kind flags are plain auto-properties, so changing them
        /// after binding raises no notification.
        /// </summary>
        public string BackupGUID {
            get;
            set;
        }
        public string BackupParentGUID {
            get;
            set;
        }
        public bool IsFileBackup {
            get;
            set;
        }
        public bool IsLocalBackup {
            get;
            set;
        }
        public bool IsIncrementalBackup {
            get;
            set;
        }

        /// <summary>
        /// Like the other notifying setters, this raises PropertyChanged with its own name on every
        /// set, even for the same value; it starts as Visible, the zero value of Visibility.
        /// </summary>
        public Visibility IsDriveComboBoxVisible {
            get {
	             return isDriveComboBoxVisible;
            }
            set {
                isDriveComboBoxVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDriveComboBoxVisible"));
            }
        }

        public Visibility IsOpenButtonVisible {
            get {
	             return isOpenButtonVisible;
            }
            set {
                isOpenButtonVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOpenButtonVisible"));
            }
        }

        public Visibility IsPasswordVisible {
            get {
	             return isPasswordVisible;
            }
            set {
                isPasswordVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsPasswordVisible"));
            }
        }

        public string BackupName
        {
            get
            {
                return backupName;
            }
            set
            {
                backupName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupName"));
            }
        }

        public string PasswordHint
        {
            get
            {
                return passwordHint;
            }
            set
            {
                passwordHint = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PasswordHint"));
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue until assigned.
        /// </summary>
        public DateTime BackupDate
        {
            get
            {
                return backupDate;
            }
            set
            {
                backupDate = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupDate"));
            }
        }
        /// <summary>
        /// No range check; any Int64, including a negative one, is stored and announced.
        /// </summary>
        public Int64 BackupSize
        {
            get
            {
                return backupSize;
            }
            set
            {
                backupSize = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupSize"));
            }
        }

        public string TargetLocation
        {
            get
            {
                return targetLocation;
            }
            set
            {
                targetLocation = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TargetLocation"));
            }
        }
        /// <summary>
        /// Unlike its neighbours, this setter raises no PropertyChanged, so a bound view does not
        /// refresh when only this path changes.
        /// </summary>
        public string ActiveFilePath
        {
            get
            {
                return activeFilePath;
            }
            set
            {
                activeFilePath = value;
            }
        }

        /// <summary>
        /// Held as text rather than bool and null until assigned; IsBackupSplitted below works the
        /// same way.
        /// </summary>
        public string IsBackupAccessible
        {
            get
            {
                return isBackupAccessible;
            }
            set
            {
                isBackupAccessible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsBackupAccessible"));
            }
        }

        public string IsBackupSplitted
        {
            get
            {
                return isBackupSplitted;
            }
            set
            {
                isBackupSplitted = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsBackupSplitted"));
            }
        }
        
        public string RestoreTargetPath {
           get;
           set;
        }

        /// <summary>
        /// Both password properties store and return their text without notification.
        /// </summary>
        public string BackupPassword
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// SubscriptionID notifies on change, while the online password next to it does not.
        /// </summary>
        public string SubscriptionID
        {
            get
            {
                return subscriptionID;
            }
            set
            {
                subscriptionID = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SubscriptionID"));
            }
        }

        public string OnlinePassword
        {
            get
            {
                return onlinePassword;
            }
            set
            {
                onlinePassword = value;
            }
        }

        /// <summary>
        /// IsLocalBackupVisible and IsOnlineBackupVisible are independent; nothing here keeps them
        /// opposite, so both can be Visible, which is also their default.
        /// </summary>
        public Visibility IsLocalBackupVisible {
            get {
                return isLocalBackupVisible;
            }
            set {
                isLocalBackupVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsLocalBackupVisible"));
            }
        }

        public Visibility IsOnlineBackupVisible {
            get {
                return isOnlineBackupVisible;
            }
            set {
                isOnlineBackupVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOnlineBackupVisible"));
            }
        }
        /// <summary>
        /// Assign copies this interface reference, so both objects then point at the same profile.
        /// </summary>
        public INBProfile NBFtpSourceProfile {
            get {
                return nbFtpSourceProfile;
            }
            set {
               nbFtpSourceProfile = value;
            }
        }   

        #region INotifyPropertyChanged Members
       
        /// <summary>
        /// Null when nothing is subscribed, which is why every notifying setter checks it before
        /// raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Copies every property value from rhs into this instance, one at a time. Notifying
        /// setters fire as they go, so a handler can see a half-copied object. A null rhs throws
        /// NullReferenceException at the first read, before anything changes.
        /// </summary>
        public void Assign(BackupInfo rhs)
        {
            this.ActiveFilePath = rhs.ActiveFilePath;
            this.BackupDate = rhs.BackupDate;
            this.BackupGUID = rhs.BackupGUID;
            this.BackupName = rhs.BackupName;
            this.BackupParentGUID = rhs.BackupParentGUID;
            this.BackupPassword = rhs.BackupPassword;
            this.BackupSize = rhs.BackupSize;
            this.DrivesComboBox = rhs.DrivesComboBox;
            this.IsBackupAccessible = rhs.IsBackupAccessible;
            this.IsBackupSplitted = rhs.IsBackupSplitted;
            this.IsDriveComboBoxVisible = rhs.IsDriveComboBoxVisible;
            this.IsFileBackup = rhs.IsFileBackup;
            this.IsIncrementalBackup = rhs.IsIncrementalBackup;
            this.IsLocalBackup = rhs.IsLocalBackup;
            this.IsLocalBackupVisible = rhs.IsLocalBackupVisible;
            this.IsOnlineBackupVisible = rhs.IsOnlineBackupVisible;
            this.IsOpenButtonVisible = rhs.IsOpenButtonVisible;
            this.IsPasswordVisible = rhs.IsPasswordVisible;
            this.NBFtpSourceProfile = rhs.NBFtpSourceProfile;
            this.OnlinePassword = rhs.OnlinePassword;
            this.password = rhs.password;
            this.PasswordHint = rhs.PasswordHint;
            this.RestoreTargetPath = rhs.RestoreTargetPath;
            this.SubscriptionID = rhs.SubscriptionID;
            this.TargetLocation = rhs.TargetLocation;

        }

        #region [Private Variables]
        /// <summary>
        /// All fields start at type defaults: null strings and profile, DateTime.MinValue, zero
        /// size, and Visibility.Visible for each visibility because Visible is that enum's zero
        /// value.
        /// </summary>
        private string backupName;
        private DateTime backupDate;
        private Int64 backupSize;
        private string targetLocation;
        private string activeFilePath;       
        private string isBackupAccessible;
        private string isBackupSplitted;
        private string password;
        private string passwordHint;
        private string subscriptionID;
        private string onlinePassword;
        private Visibility isPasswordVisible;
        private Visibility isOpenButtonVisible;
        private Visibility isDriveComboBoxVisible;
        private Visibility isLocalBackupVisible;
        private Visibility isOnlineBackupVisible;
        private INBProfile nbFtpSourceProfile;
        #endregion
    }
}
