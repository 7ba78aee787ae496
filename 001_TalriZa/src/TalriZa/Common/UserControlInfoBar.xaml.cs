/*
 * Provides the bindable data and the template switching for the info bar control. InfoBarData
 * stores each value and raises PropertyChanged under the property's own name. Some of its setters
 * also change visibility flags: setting the backup or restore source visibility sets the "nothing
 * selected" flag to the opposite value, and a restore target path shows or hides the restore
 * target row. The control creates one InfoBarData and makes it the content of contentControl.
 * Setting WizardType copies the type into that data and assigns the content again. The
 * type-to-template mapping is written twice, once in SetTemplate and once in
 * InfoBarDataTemplateSelector.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TalriZa.DrivesExplorer;
using TalriZa.Restore.Models;
using NBEngineLib;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for UserControlInfoBar.xaml
    /// </summary>
    public partial class UserControlInfoBar : UserControl
    {
        /// <summary>
        /// Created in the constructor and never replaced, so Info and the WizardType setter can use
        /// it without a null check.
        /// </summary>
        InfoBarData info = null;
        /// <summary>
        /// Bindable model for the info bar; every setter notifies even when the new value equals
        /// the old one.
        /// </summary>
        public class InfoBarData : INotifyPropertyChanged
        {
            Visibility isVisible = Visibility.Collapsed;
            Visibility isHidden = Visibility.Visible;
            string split = String.Empty;
            string backUpName = String.Empty;
            string location = String.Empty;
            string restoreTargetPath = String.Empty;
            long files = 0;
            long folders = 0;
            long size = 0;
            private WizardType templateType;
            private Visibility isBackupSourceVisible = Visibility.Collapsed;
            private Visibility isCollectProgressVisible = Visibility.Collapsed;
            private Visibility isBackupTargetVisible = Visibility.Collapsed;
            private Visibility isRestoreSourceVisible = Visibility.Collapsed;
            /// <summary>
            /// Visible by default so the empty hint shows until a source is selected.
            /// </summary>
            private Visibility isNothingSelectedVisible = Visibility.Visible;
            private Visibility isRestoreTargetVisible = Visibility.Collapsed;
            private Visibility isLeftSyncPathVisible = Visibility.Collapsed;
            private Visibility isRightSyncPathVisible = Visibility.Collapsed;

            /// <summary>
            /// The collections are exposed only through getters; callers change their contents in
            /// place, and the instances themselves are never swapped.
            /// </summary>
            ObservableCollection<string> targetPaths = new ObservableCollection<string>();
            Collection<ISCSIDeviceInfo> targetDeviceInfo = new Collection<ISCSIDeviceInfo>();
            ObservableCollection<PartitionData> drives = new ObservableCollection<PartitionData>();
            ObservableCollection<string> extraInfo = new ObservableCollection<string>();
            string leftSyncPath = String.Empty;
            string rightSyncPath = String.Empty;
            /// <summary>
            /// Holds the text built by UpdateTargetPathsString; it is not kept in sync with
            /// TargetPaths on its own.
            /// </summary>
            string targetPathsString = String.Empty;

            public Visibility IsNothingSelectedVisible
            {
                get
                {
                    return this.isNothingSelectedVisible;
                }
                set
                {
                    this.isNothingSelectedVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsNothingSelectedVisible"));
                    }
                }
            }

            public Visibility IsBackupSourceVisible
            {
                get
                {
                    return this.isBackupSourceVisible;
                }
                set
                {
                    this.isBackupSourceVisible = value;
                    // Collapsing the source shows the "nothing selected" hint, and any other value
                    // hides it; that change is raised before this property's own notification.
                    // IsRestoreSourceVisible writes the same flag, so whichever of the two was set
                    // last decides it.
                    this.IsNothingSelectedVisible = value == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsBackupSourceVisible"));
                    }
                }
            }
            public Visibility IsCollectProgressVisible
            {
                get
                {
                    return this.isCollectProgressVisible;
                }
                set
                {
                    this.isCollectProgressVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsCollectProgressVisible"));
                    }
                }
            }
            public Visibility IsBackupTargetVisible
            {
                get
                {
                    return this.isBackupTargetVisible;
                }
                set
                {
                    this.isBackupTargetVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsBackupTargetVisible"));
                    }
                }
            }
            public Visibility IsRestoreSourceVisible
            {
                get
                {
                    return this.isRestoreSourceVisible;
                }
                set
                {
                    this.isRestoreSourceVisible = value;
                    // Same inverse rule as IsBackupSourceVisible, written into the same shared
                    // flag.
                    this.IsNothingSelectedVisible = value == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
					if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsRestoreSourceVisible"));
                    }
                }
            }
            public Visibility IsLeftSyncPathVisible
            {
                get
                {
                    return this.isLeftSyncPathVisible;
                }
                set
                {
                    this.isLeftSyncPathVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsLeftSyncPathVisible"));
                    }
                }
            }
            public Visibility IsRightSyncPathVisible
            {
                get
                {
                    return this.isRightSyncPathVisible;
                }
                set
                {
                    this.isRightSyncPathVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsRightSyncPathVisible"));
                    }
                }
            }

			/// <summary>
			/// Read-only and never raised through PropertyChanged, so bindings read it again only
			/// when they are rebuilt, for example after WizardType assigns the content again.
			/// AutoBackup takes its text from the engine's resources; every other type uses the
			/// application string table.
			/// </summary>
			public string NothingIsSelected
			{
				get
				{
					if (TemplateType == WizardType.AutoBackup)
					{
						return App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_NBCMD_SOURCE_NOT_FOUND);
					}
					else
					{
						return UtilityFunctions.LoadString("IDS_NOTHING_IS_SELECTED");
					}
				}
			}
            public Visibility IsRestoreTargetVisible
            {
                get
                {
                    return this.isRestoreTargetVisible;
                }
                set
                {
                    this.isRestoreTargetVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsRestoreTargetVisible"));
                    }
                }
            }
            public long Files
            {
                set
                {
                    files = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Files"));
                    }
                }
                get
                {
                    return files;
                }
            }
            public Visibility IsHidden
            {
                set
                {
                    isHidden = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsHidden"));
                    }
                }
                get
                {
                    return isHidden;
                }
            }

            public Visibility IsVisible
            {
                set
                {
                    isVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsVisible"));
                    }
                }
                get
                {
                    return isVisible;
                }
            }
            public long Folders
            {
                set
                {
                    folders = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Folders"));
                    }
                }
                get
                {
                    return folders;
                }
            }
            public long Size
            {
                set
                {
                    size = value;
                    if (PropertyChanged != null)
                    {
                        // The notification uses the property name "Size". A binding on Size is
                        // therefore told about changes as they happen.
                        PropertyChanged(this, new PropertyChangedEventArgs("Size"));
                    }
                }
                get
                {
                    return size;
                }
            }
            public string Split
            {
                set
                {
                    split = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Split"));
                    }
                }
                get
                {
                    return split;
                }
            }
            public string BackUpName
            {
                set
                {
                    backUpName = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("BackUpName"));
                    }
                }
                get
                {
                    return backUpName;
                }
            }

            public string RestoreTargetPath
            {
                set
                {
                    restoreTargetPath = value;
                    // A null or empty path collapses the restore target row, and anything else
                    // shows it; this is raised before RestoreTargetPath's own notification.
                    IsRestoreTargetVisible = String.IsNullOrEmpty(restoreTargetPath) ? Visibility.Collapsed : Visibility.Visible;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("RestoreTargetPath"));
                    }
                }
                get
                {
                    return restoreTargetPath;
                }
            }
            public string Location
            {
                set
                {
                    location = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Location"));
                    }
                }
                get
                {
                    return location;
                }
            }
            public string RightSyncPath
            {
                set
                {
                    this.rightSyncPath = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("RightSyncPath"));
                    }
                }
                get
                {
                    return this.rightSyncPath;
                }
            }
            public string LeftSyncPath
            {
                set
                {
                    this.leftSyncPath = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("LeftSyncPath"));
                    }
                }
                get
                {
                    return this.leftSyncPath;
                }
            }

            // Stores the type of template that has to be used 
            public WizardType TemplateType
            {

                set
                {
                    this.templateType = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("TemplateType"));
                    }
                }
                get
                {
                    return templateType;
                }
            }

            public ObservableCollection<string> TargetPaths
            {
                get
                {
                    return this.targetPaths;
                }
            }
            public string TargetPathsString
            {
                get
                {

                    return this.targetPathsString;
                }
                set
                {
                    this.targetPathsString = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("TargetPathsString"));
                    }
                }
            }

            public Collection<ISCSIDeviceInfo> TargetDeviceInfos
            {
                get
                {
                    return this.targetDeviceInfo;
                }
            }

            public ObservableCollection<string> ExtraInfo
            {
                get
                {
                    return this.extraInfo;
                }
            }

            public ObservableCollection<PartitionData> Drives
            {
                get
                {
                    return this.drives;
                }
            }

            /// <summary>
            /// Resets only the four backup summary values, each raising its own notification;
            /// Files, Folders, the paths and the visibility flags are left unchanged.
            /// </summary>
            public void ClearBackupInformation()
            {
                Size = 0;
                BackUpName = String.Empty;
                Split = String.Empty;
                Location = String.Empty;
            }

            /// <summary>
            /// Joins the paths with a space after each one and cuts the result to at most 32
            /// characters. For example, "C:\Backup" and "D:\Data" give "C:\Backup D:\Data " (18
            /// characters, kept as is). A 40-character result keeps its first 29 characters plus
            /// "..." for 32. An empty collection gives an empty string. It must be called after
            /// TargetPaths changes.
            /// </summary>
            public void UpdateTargetPathsString()
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < TargetPaths.Count; i++)
                {
                    builder.Append(TargetPaths[i] + " ");
                }

                string temp = builder.ToString();
                if (temp.Length > 32)
                {
                    temp = temp.Remove(32 - 3);
                    temp = temp + "...";
                }

                TargetPathsString = temp;
            }

            /// <summary>
            /// Clears first so values from a previously shown backup do not remain when the new one
            /// lacks them. Only a positive size and non-empty strings overwrite the cleared values.
            /// Location uses TargetLocation when the online backup row is visible and that text is
            /// non-empty; otherwise it uses RestoreTargetPath; if neither applies it stays empty.
            /// </summary>
            public void UpdateBackupInformation(BackupInfo backupInfo)
            {
                this.ClearBackupInformation();

                if (backupInfo.BackupSize > 0L)
                {
                    Size = backupInfo.BackupSize;
                }
                if (!String.IsNullOrEmpty(backupInfo.BackupName))
                {
                    BackUpName = backupInfo.BackupName;
                }
                if (!String.IsNullOrEmpty(backupInfo.IsBackupSplitted))
                {
                    Split = backupInfo.IsBackupSplitted;
                }
                if (backupInfo.IsOnlineBackupVisible == System.Windows.Visibility.Visible && !String.IsNullOrEmpty(backupInfo.TargetLocation))
                {
                    Location = backupInfo.TargetLocation;
                }
                else
                {
                    if (!String.IsNullOrEmpty(backupInfo.RestoreTargetPath))
                    {
                        Location = backupInfo.RestoreTargetPath;
                    }

                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        public InfoBarData Info
        {
            get
            {
                return info;
            }
        }

        /// <summary>
        /// Starts as None, which both template lookups treat as "no match".
        /// </summary>
        WizardType wizardType = WizardType.None;
        public WizardType WizardType
        {
            set
            {
                wizardType = value;
                // The data's TemplateType is updated before the content is assigned again, so the
                // template chosen next sees the new type.
                info.TemplateType = wizardType;
                // Setting null first makes the next line a real change of Content; assigning the
                // same object again would not change the property, so the template would not be
                // chosen again.
                contentControl.Content = null;
                contentControl.Content = info;
            }

            get
            {
                return wizardType;
            }
        }

        /// <summary>
        /// Any TemplateType not listed below, such as None, keeps "defaultTemplate". Backup_File
        /// and AutoBackup share the file backup template, and both restore-file types share the
        /// file restore template.
        /// </summary>
        public void SetTemplate()
        {
            String templateName = "defaultTemplate";
            if (info != null)
            {
                if (info.TemplateType == WizardType.Backup_File || info.TemplateType == WizardType.AutoBackup)
                {
                    templateName = "fileBackupTemplate";
                }
                else if (info.TemplateType == WizardType.Backup_Drive)
                {
                    templateName = "driveBackupTemplate";
                }
                else if (info.TemplateType == WizardType.Restore_Drive)
                {
                    templateName = "driveRestoreTemplate";
                }
                else if (info.TemplateType == WizardType.Sync_CreateNew)
                {
                    templateName = "dataSynchronizationTemplate";
                }
                else if (info.TemplateType == WizardType.Restore_FileAndDrive)
                {
                    templateName = "fileRestoreTemplate";
                }
				else if (info.TemplateType == WizardType.Restore_File)
				{
					templateName = "fileRestoreTemplate";
				}
            }


            // FindResource throws when no resource has that key; if the resource is not a
            // DataTemplate, the cast gives null and the content is left without a template.
            DataTemplate template = this.contentControl.FindResource(templateName) as DataTemplate;

            this.contentControl.ContentTemplate = template;
            // Called on the user control itself, not on contentControl.
            this.ApplyTemplate();
        }

        public UserControlInfoBar()
        {
            InitializeComponent();

            // Created after InitializeComponent so that contentControl already exists when the
            // data is assigned to it.
            info = new InfoBarData();
            contentControl.Content = info;
        }
    }

    /// <summary>
    /// Does the same name lookup as SetTemplate, but through the selector mechanism.
    /// </summary>
    public class InfoBarDataTemplateSelector : DataTemplateSelector
    {
        public InfoBarDataTemplateSelector()
        {
        }

        #region Public Methods

        /// <summary>
        /// A null item gets "defaultTemplate". Unlike SetTemplate, a non-null item whose type
        /// matches no case gets null here rather than the default template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            try
            {
                FrameworkElement element = container as FrameworkElement;

                if (item == null)
                    return element.FindResource("defaultTemplate") as DataTemplate;

                // Backup_File and AutoBackup share the file backup template, as in SetTemplate.
                if (((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.Backup_File || ((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.AutoBackup)
                {
                    return element.FindResource("fileBackupTemplate") as DataTemplate;
                }

                else if (((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.Backup_Drive && item != null)
                {
                    return element.FindResource("driveBackupTemplate") as DataTemplate;
                }

                else if (((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.Restore_Drive && item != null)
                {
                    return element.FindResource("driveRestoreTemplate") as DataTemplate;
                }

                else if (((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.Sync_CreateNew && item != null)
                {
                    return element.FindResource("dataSynchronizationTemplate") as DataTemplate;
                }

                else if (((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.Restore_FileAndDrive && item != null)
                {
                    // Restore_FileAndDrive and Restore_File below both resolve to the same file
                    // restore template.
                    return element.FindResource("fileRestoreTemplate") as DataTemplate;
                }

                else if (((UserControlInfoBar.InfoBarData)item).TemplateType == WizardType.Restore_File && item != null)
                {
                    return element.FindResource("fileRestoreTemplate") as DataTemplate;
                }
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            // Reached when no case matched or one of the two caught exceptions occurred.
            return null;
        }

        #endregion
    }

}
