/*
 * Holds one backup's details for the restore screen and raises PropertyChanged so bound WPF
 * controls refresh. Most setters notify; the IsFileBackup setter also keeps the drive and files
 * radio flags opposite to each other. Assign copies another entry into this one, including taking
 * its own handle on the shared COM collection of restore targets. ValidateTargetPath checks the
 * backup file's folder against the configured backup and temp folders, then against the known
 * restore targets. Dispose, or the finalizer if Dispose is never called, hands that COM collection
 * to UtilityFunctions.DisposeCOMObject and clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;

namespace TalriZa.Restore.Models
{
    /// <summary>
    /// Restore: Model classes to bind backup information in restore screen .
    /// </summary>
    public class BackupInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below; the strings start as null, except _jobName,
        /// which starts empty.
        /// </summary>
        string backupName;
        DateTime backupDate;
        long backupSize;
        string targetLocation;
        string activeFilePath;
        /// <summary>
        /// Accessibility and split state are kept as text; nothing in this class parses them.
        /// </summary>
        string isBackupAccessible;
        string isBackupSplitted;
        string password;
        string passwordHint;
        string subscriptionID;
        string onlinePassword;
        private bool _isPasswordVisible;
        /// <summary>
        /// Visibility fields start at the enum default, Visible (0), until a setter assigns them.
        /// </summary>
        Visibility isOpenButtonVisible;
        Visibility isDriveComboBoxVisible;
        /// <summary>
        /// Holds a reference to a live control; Assign copies the reference, so both entries point
        /// at the same combo box.
        /// </summary>
        public UserControlRestoreDriveCombo DrivesComboBox { set; get; }
        /// <summary>
        /// Not copied by Assign and not announced to bindings.
        /// </summary>
        public PasswordBox BackupPasswordBox { set; get; }
        Visibility isLocalBackupVisible;
        Visibility isOnlineBackupVisible;
        INBProfile nbFtpSourceProfile;
        string backupNameWithDateTime;
        Visibility isDeleteButtonVisible;
        Visibility isRemoveButtonVisible;
        /// <summary>
        /// These GUID auto-properties raise no PropertyChanged, so bound views do not see later
        /// changes to them.
        /// </summary>
        public string JobGUID { get; set; }
        public string BackupGUID { get; set; }
        public string BackupParentGUID { get; set; }
        /// <summary>
        /// Notifies only on a real change, but the setter re-syncs the two radio flags every time
        /// it runs.
        /// </summary>
        public bool IsFileBackup
        {
            get
            {
                return _isFileBackup;
            }
            set 
            {
                if (_isFileBackup != value)
                {
                    _isFileBackup = value;
                    if (null != PropertyChanged)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsFileBackup"));
                }
                // This runs even when the value is unchanged. For example, setting true gives
                // IsDriveRadioChecked false and IsFilesRadioChecked true, and those setters stay
                // silent if they already held those values.
                IsDriveRadioChecked = !_isFileBackup;
                IsFilesRadioChecked = _isFileBackup;
            }
        }
        /// <summary>
        /// Plain auto-properties: setting them raises no notification.
        /// </summary>
        public bool IsRadioFileRestoreVisible { set; get; }
        public bool IsLocalBackup { set; get; }
        public string NdaPath { get; set; }
        public bool IsIncrementalBackup { get; set; }
        public bool IsDifferentialBackup { get; set; }
        public bool IsUpdateBackup { get; set; }
        /// <summary>
        /// This setter raises PropertyChanged on every set, even when the value is the same.
        /// </summary>
        public Visibility IsDriveComboBoxVisible
        {
            get 
            {
                return isDriveComboBoxVisible;
            }
            set 
            {
                isDriveComboBoxVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDriveComboBoxVisible"));
            }
        }
        bool isDriveRadioChecked;
        /// <summary>
        /// Raises only on a change. It can also be set directly, which leaves both radio flags
        /// equal until IsFileBackup is set again.
        /// </summary>
        public bool IsDriveRadioChecked
        {
            get
            {
                return isDriveRadioChecked;
            }
            set
            {
                if (value != isDriveRadioChecked)
                {
                    isDriveRadioChecked = value;
                    if (null != PropertyChanged)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsDriveRadioChecked"));
                }
            }
        }
        bool isFilesRadioChecked;
        /// <summary>
        /// The files radio starts enabled.
        /// </summary>
        private bool _isFilesRadioEnabled = true;
        public bool IsFilesRadioChecked
        {
            get
            {
                return isFilesRadioChecked;
            }
            set
            {
                if (value != isFilesRadioChecked)
                {
                    isFilesRadioChecked = value;
                    if (null != PropertyChanged)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsFilesRadioChecked"));
                }
            }
        }
        public bool IsFilesRadioEnabled
        {
            get
            {
                return _isFilesRadioEnabled;
            }
            set
            {
                _isFilesRadioEnabled = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsFilesRadioEnabled"));
            }
        }

        string _filesRadioToolTip;

        public string FilesRadioToolTip
        {
            get
            {
                return _filesRadioToolTip;
            }
            set
            {
                _filesRadioToolTip = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("FilesRadioToolTip"));
            }
        }
        /// <summary>
        /// Starts at the system icon font size; the setter notifies only when the size actually
        /// differs.
        /// </summary>
        private double tbFontSize = SystemFonts.IconFontSize;
        public double TbFontSize
        {
            get
            {
                return tbFontSize;
            }
            set
            {
                if (value != tbFontSize)
                {
                    tbFontSize = value;
                    if (null != PropertyChanged)
                        PropertyChanged(this, new PropertyChangedEventArgs("TbFontSize"));
                }
            }
        }
        public Visibility IsOpenButtonVisible
        {
            get
            {
                return isOpenButtonVisible;
            }
            set
            {
                isOpenButtonVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOpenButtonVisible"));
            }
        }
        /// <summary>
        /// Notifies on every set, whether or not the value changed.
        /// </summary>
        public bool IsPasswordVisible
        {
            set
            {
                _isPasswordVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsPasswordVisible"));
            }
            get
            {
                return _isPasswordVisible;
            }
        }
        
        /// <summary>
        /// Starts as an empty string, so bindings show nothing rather than null.
        /// </summary>
        string _jobName = string.Empty;

        public string JobName
        {
            get
            {
                return _jobName;
            }
            set
            {
                _jobName = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("JobName"));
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
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupName"));
            }
        }
        public string BackupNameWithDateTime
        {
            get
            {
                return backupNameWithDateTime;
            }
            set
            {
                backupNameWithDateTime = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupNameWithDateTime"));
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
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("PasswordHint"));
            }
        }
        public DateTime BackupDate
        {
            get
            {
                return backupDate;
            }
            set
            {
                backupDate = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupDate"));
            }
        }
        public long BackupSize
        {
            get
            {
                return backupSize;
            }
            set
            {
                backupSize = value;
                if (null != PropertyChanged)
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
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("TargetLocation"));
            }
        }
        /// <summary>
        /// No notification; ValidateTargetPath reads this path to find the backup's folder.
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
        public string IsBackupAccessible
        {
            get
            {
                return isBackupAccessible;
            }
            set
            {
                isBackupAccessible = value;
                if (null != PropertyChanged)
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
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsBackupSplitted"));
            }
        }
        /// <summary>
        /// The password setters raise no PropertyChanged, so a bound view is never told of a new
        /// value.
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
        public string SubscriptionID
        {
            get
            {
                return subscriptionID;
            }
            set
            {
                subscriptionID = value;
                if (null != PropertyChanged)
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
        public Visibility IsLocalBackupVisible
        {
            get
            {
                return isLocalBackupVisible;
            }
            set
            {
                isLocalBackupVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsLocalBackupVisible"));
            }
        }
        public Visibility IsOnlineBackupVisible
        {
            get
            {
                return isOnlineBackupVisible;
            }
            set
            {
                isOnlineBackupVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOnlineBackupVisible"));
            }
        }
        /// <summary>
        /// A COM profile reference with no notification; Assign copies the reference as is, and
        /// Dispose does not touch it.
        /// </summary>
        public INBProfile NBFtpSourceProfile
        {
            get
            {
                return nbFtpSourceProfile;
            }
            set
            {
                nbFtpSourceProfile = value;
            }
        }
        /// <summary>
        /// A single target path; IsValidTarget tries it after every entry in RestoreTargetPaths.
        /// </summary>
        public string RestoreTargetPath { get; set; }
        public Visibility IsDeleteButtonVisible
        {
            get
            {
                return isDeleteButtonVisible;
            }
            set
            {
                isDeleteButtonVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteButtonVisible"));
            }
        }
        public Visibility IsRemoveButtonVisible
        {
            get
            {
                return isRemoveButtonVisible;
            }
            set
            {
                isRemoveButtonVisible = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsRemoveButtonVisible"));
            }
        }
        public bool IsArchiveBackup { get; set; }
        /// <summary>
        /// A COM collection of target paths. IsValidTarget searches it, and Dispose hands it to
        /// UtilityFunctions.DisposeCOMObject and clears it.
        /// </summary>
        public NBEngineLib.INBCollection RestoreTargetPaths { set; get; }
        bool _isDriveLimited;
        bool _isFileLimited;
        /// <summary>
        /// The drive and file limit flags notify on every set.
        /// </summary>
        public bool IsDriveLimited
        {
            get
            {
                return _isDriveLimited;
            }
            set
            {
                _isDriveLimited = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDriveLimited"));
            }
        }
        public bool IsFileLimited
        {
            get
            {
                return _isFileLimited;
            }
            set
            {
                _isFileLimited = value;
                if (null != PropertyChanged)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsFileLimited"));
            }
        }
        /// <summary>
        /// Backing field for IsFileBackup.
        /// </summary>
        bool _isFileBackup;
        /// <summary>
        /// This method is used to assign the all the properties of one BackupInfo object to current one.
        /// </summary>
        /// <param name="rhs"></param>
        public void Assign(BackupInfo rhs)
        {
            // A null source leaves every property of this entry unchanged.
            if (rhs == null)
                return;
            // Copying goes through the public setters, so each notifying setter fires here, and
            // the ones without a change check fire even for equal values.
            ActiveFilePath = rhs.ActiveFilePath;
            BackupDate = rhs.BackupDate;
            BackupGUID = rhs.BackupGUID;
            BackupName = rhs.BackupName;
            JobName = rhs.JobName;
            BackupParentGUID = rhs.BackupParentGUID;
            BackupPassword = rhs.BackupPassword;
            BackupSize = rhs.BackupSize;
            DrivesComboBox = rhs.DrivesComboBox;
            IsBackupAccessible = rhs.IsBackupAccessible;
            IsBackupSplitted = rhs.IsBackupSplitted;
            IsDriveComboBoxVisible = rhs.IsDriveComboBoxVisible;
            // This also sets both radio flags. TbFontSize, IsFilesRadioEnabled, FilesRadioToolTip
            // and BackupPasswordBox are not copied and keep this entry's values.
            IsFileBackup = rhs.IsFileBackup;
            IsFileLimited = rhs.IsFileLimited;
            IsDriveLimited = rhs.IsDriveLimited;
            IsRadioFileRestoreVisible = rhs.IsRadioFileRestoreVisible;
            IsIncrementalBackup = rhs.IsIncrementalBackup;
            IsDifferentialBackup = rhs.IsDifferentialBackup;
            IsUpdateBackup = rhs.IsUpdateBackup;
            IsLocalBackup = rhs.IsLocalBackup;
            IsLocalBackupVisible = rhs.IsLocalBackupVisible;
            IsOnlineBackupVisible = rhs.IsOnlineBackupVisible;
            IsOpenButtonVisible = rhs.IsOpenButtonVisible;
            IsPasswordVisible = rhs.IsPasswordVisible;
            NBFtpSourceProfile = rhs.NBFtpSourceProfile;
            OnlinePassword = rhs.OnlinePassword;
            password = rhs.password;
            PasswordHint = rhs.PasswordHint;
            // This object's own listeners are kept and are notified by all the setters.
            RestoreTargetPath = rhs.RestoreTargetPath;
            SubscriptionID = rhs.SubscriptionID;
            TargetLocation = rhs.TargetLocation;
            BackupNameWithDateTime = rhs.BackupNameWithDateTime;
            JobGUID = rhs.JobGUID;
            IsDeleteButtonVisible = rhs.IsDeleteButtonVisible;
            IsRemoveButtonVisible = rhs.IsRemoveButtonVisible;
            IsArchiveBackup = rhs.IsArchiveBackup;
            // Both entries hold the same COM collection; this one takes its own reference on it, so
            // Dispose on either one releases only that entry's reference.
            RestoreTargetPaths = rhs.RestoreTargetPaths;
            // If the source has no collection, this entry ends up with null too, and the COM step
            // is skipped.
            if (RestoreTargetPaths != null)
            {
                // GetIUnknownForObject adds a reference to the IUnknown pointer; the
                // Marshal.Release two lines down removes that added count once the object has been
                // obtained again.
                IntPtr unknown = Marshal.GetIUnknownForObject(RestoreTargetPaths);
                RestoreTargetPaths = (NBEngineLib.INBCollection)Marshal.GetObjectForIUnknown(unknown);
                Marshal.Release(unknown);
            }
        }
        /// <summary>
        /// Returns true if currentPath exactly matches any string in RestoreTargetPaths, or failing
        /// that, RestoreTargetPath.
        /// </summary>
        private bool IsValidTarget(string currentPath)
        {
            if (null != RestoreTargetPaths)
            {
                // GetCount is called on every pass, and the index is an unsigned 64-bit value
                // because At takes that type.
                for (UInt64 indexTarget = 0; indexTarget < RestoreTargetPaths.GetCount(); indexTarget++)
                {
                    // Entries that are not strings become null through the "as" cast and never
                    // match.
                    string target = RestoreTargetPaths.At(indexTarget) as string;
                    // string.Equals is ordinal and case-sensitive, so "D:\Restore" does not match
                    // "d:\restore", and a trailing backslash also breaks the match.
                    if (currentPath.Equals(target))
                    {
                        return true;
                    }
                }
            }

            // If RestoreTargetPath is null, Equals returns false.
            return currentPath.Equals(RestoreTargetPath);
        }
        /// <summary>
        /// Returns true when ActiveFilePath is empty or lies under the backup files or temp folder.
        /// For other locations, local backups are rejected, and anything else is accepted only if
        /// its folder is a known restore target.
        /// </summary>
        public bool ValidateTargetPath()
        {
            // Both preferences are read again on every call, so changes to the settings apply
            // right away.
            string backupFilesPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            string backupTempPath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_TEMP_PATH) as string;

            // Both preference values must be strings here: StartsWith throws ArgumentNullException
            // if either is null.
            if (!string.IsNullOrEmpty(ActiveFilePath) &&
                !ActiveFilePath.StartsWith(backupFilesPath) &&
                !ActiveFilePath.StartsWith(backupTempPath))
            {
                // A local backup outside the two configured folders fails without the target list
                // ever being checked.
                if (IsLocalBackup)
                {
                    return false;
                }

                string currentPath = string.Empty;
                // For example, "E:\Backups\Job1\set.nbd" has its last backslash at index 15, and
                // Remove(15) leaves "E:\Backups\Job1" with no trailing backslash.
                int slashIndex = ActiveFilePath.LastIndexOf("\\");
                // With no backslash at all, currentPath stays empty and can only match an empty
                // target string.
                if (0 <= slashIndex)
                {
                    currentPath = ActiveFilePath.Remove(slashIndex);
                }

                return IsValidTarget(currentPath);
            }
            return true;
        }
        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Suppressing finalization after the explicit call stops the finalizer from running
        /// Dispose(false) later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not read, so the finalizer path does exactly the same COM cleanup
        /// as an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            UtilityFunctions.DisposeCOMObject(RestoreTargetPaths);
            // Clearing the field means a second Dispose, or the later finalizer, passes null to
            // DisposeCOMObject.
            RestoreTargetPaths = null;
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~BackupInfo()
        {
            Dispose(false);
        }

        #endregion
    }
}
