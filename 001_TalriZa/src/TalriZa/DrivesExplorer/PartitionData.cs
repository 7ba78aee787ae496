/*
 * Describes one disk partition for a WPF list, holding its label, letter, sizes, file system and
 * flags plus the selection and visibility state that bindings use. Most properties are plain
 * fields that change without notice. Only the five checkbox, radio and visibility properties raise
 * PropertyChanged. The name, size and icon strings are rebuilt on every read from Letter, Label,
 * fileSystem, PartitionNumber and the size fields. They use UtilityFunctions formatting and
 * resource strings from App.NBEngine, and PartitionImagePath queries the drive through DriveInfo
 * each time.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows;
using TalriZa.Common;
using System.IO;
using System.Windows.Media;


namespace TalriZa.DrivesExplorer
{
    /// <summary>
    /// Instances start with null strings and zero sizes, so every display property tests strings
    /// with IsNullOrEmpty rather than assuming they were set.
    /// </summary>
    public class PartitionData : IPartitionOrMBR, INotifyPropertyChanged
    {
        private string label;
        private string letter;
        private string symbolink;

        private long totalSize;
        private long freeSpace;
        /// <summary>
        /// The free-space strings further down are computed as totalSize minus usedSpace; they do
        /// not read freeSpace.
        /// </summary>
        private long usedSpace;

        private string fileSystem;
        private bool isSystem;// Whether the partition in which there are Windows files
        private bool isActive;
        private bool isEFISystem = false;// Whether the EFI System Partition

        private bool isEnable;
        private bool isRadioChecked = false;// The item was selected if true

        // Whether the item was checked. 
        private bool? isChecked = false;

        public PartitionData(){ 
        }

        /// <summary>
        /// Used as the fallback name in DisplayString and TypeDisplayString when neither Letter nor
        /// Label is set.
        /// </summary>
        public int PartitionNumber { get; set; }   

        private bool isRemovable;

        NBEngineLib.DriveBackupItem driveItem;
        public NBEngineLib.DriveBackupItem DriveItem
        {
            get
            {
                return driveItem;
            }
            set
            {
                driveItem = value;
            }
        }

        public bool IsRemovable
        {
            get
            {
                return isRemovable;
            }
            set
            {
                isRemovable = value;
            }
        }


        /// <summary>
        /// Chooses an icon file name in a fixed order, and a removable partition gets the removable
        /// icon whatever its letter.
        /// </summary>
        public string PartitionImagePath
        {
            get
            {
                string img = "";
                if( isRemovable )
                    img = "imgRemovableMedia.png";
                else if (!string.IsNullOrEmpty(this.Letter))
                {
                    // A DriveInfo is built only when there is a letter; if the constructor throws,
                    // d stays null and the code falls through to the plain partition icon.
                    DriveInfo d = null;
                    try
                    {
                        d = new DriveInfo(this.Letter);
                    } 
                    catch (Exception){}

                    // IsReady asks the system about the drive on each read, so the icon follows
                    // the drive's current state. For example, Letter "E" with IsSystem true and a
                    // drive that is not ready gives imgSystemPartitionLocked32.png.
                    if (d != null && !d.IsReady && IsSystem)
                        img = "imgSystemPartitionLocked32.png";
                    else if (d != null && !d.IsReady)
                        img = "imgHardDrivePartitionLocked32.png";
                    else
                        img = "imgPartition.png";
                }
                else
                    img = "imgPartition.png";

                if (img.Length > 0)
                {
                    // The name is swapped for the ToString() form of the loaded ImageSource; if
                    // the loaded resource is not an ImageSource, the bare file name is returned
                    // instead.
                    var imageSourceFromResource = UtilityFunctions.LoadResource(img) as ImageSource;
                    if (imageSourceFromResource != null)
                    {
                        img = imageSourceFromResource.ToString();
                    }
                }

                return img;
            }
        }

        public bool IsDynamic { get; set; }

        public string ToolTip { get; set; }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }
        public string LabelLetter
        {
            get
            {
                // For example, Label "Data" and Letter "E" give "Data (E)", and without a letter
                // just the label, which may be null.
                if (!string.IsNullOrEmpty(Letter))
                    return Label + " (" + Letter + ")";
                else
                    return Label;
            }
        }

        public string UsedOf
        {
            get
            {
                // Both parts go through GetStringForSizeInHighestUnit, giving text shaped like
                // "<used> used of <total>".
                return UsedSpaceInHighestUnit + " used of " + TotalSizeInHighestUnit;
            }
        }

        public string Letter
        {
            get
            {
                return letter;
            }
            set
            {
                letter = value;
            }
        }
        public string Symbolink
        {
            get
            {
                return symbolink;
            }
            set
            {
                symbolink = value;
            }
        }
        public long TotalSize
        {
            get
            {
                return totalSize;
            }
            set
            {
                totalSize = value;
            }
        }
        public long FreeSpace
        {
            get
            {
                return freeSpace;
            }
            set
            {
                freeSpace = value;
            }
        }
        public long UsedSpace
        {
            get
            {
                return usedSpace;
            }
            set
            {
                usedSpace = value;
            }
        }
        public string FileSystem
        {
            get
            {
                return fileSystem;
            }
            set
            {
                fileSystem = value;
            }
        }
        public string DisplayString
        {
            get
            {

                // Only the first branch below keeps this localized header. Every other branch
                // replaces res with a bracketed text that starts with a space.
                string res = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_DB_LIST_HEADER_PARTITION);
                // For example, with nothing set and PartitionNumber 3 the result is the header
                // plus " 3". With only fileSystem "NTFS" it is " (NTFS)", and with Label "Data"
                // and Letter "E" it is " (Data E)".
                if (string.IsNullOrEmpty(Letter) && string.IsNullOrEmpty(Label) && string.IsNullOrEmpty(fileSystem))
                    res = res + " " + this.PartitionNumber.ToString();
                else if (string.IsNullOrEmpty(Letter) && string.IsNullOrEmpty(Label) && !string.IsNullOrEmpty(fileSystem))
                    res = " (" + fileSystem + ")";
                else if (string.IsNullOrEmpty(Letter))
                    res = " (" + Label + ")";
                else if (string.IsNullOrEmpty(Label))
                    res = " (" + Letter + ")";
                else
                    res = " (" + Label + " " + Letter + ")";

                // The size suffix is added only when both formatted strings are non-empty, for
                // example " (Data E) <used>/<total>".
                if (!string.IsNullOrEmpty(UsedSpaceInHighestUnit) && !string.IsNullOrEmpty(TotalSizeInHighestUnit))
                    res = res + " " + UsedSpaceInHighestUnit + "/" + TotalSizeInHighestUnit;

                return res;
            }
        }

        public override string ToString()
        {
            // A non-empty label is returned bare; only unlabelled partitions fall back to the
            // longer DisplayString.
            if (!string.IsNullOrEmpty(Label))
                return Label;
            else
                return DisplayString;
        }
        public string TypeDisplayString
        {
            get
            {

                string res = string.Empty;
                // With neither label nor letter, it returns early with the header and number, the
                // same fallback as DisplayString.
                if (string.IsNullOrEmpty(Label) && string.IsNullOrEmpty(Letter))
                {
                    res = App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_DB_LIST_HEADER_PARTITION);
                    res = res + " " + this.PartitionNumber.ToString();
                    return res;
                }

                // If Label is set but Letter is null, the null concatenates as empty, so Label
                // "Data" gives " (Data)".
                if (string.IsNullOrEmpty(Label))
                    res = Letter;
                else
                    res = Letter + " (" + Label + ")";

                return res;
            }
        }

        public bool IsSystem
        {
            get
            {
                return isSystem;
            }
            set
            {
                isSystem = value;
            }
        }
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
            }
        }

        public bool IsEFISystem
        {
            get
            {
                return isEFISystem;
            }
            set
            {
                isEFISystem = value;
            }
        }

        public bool IsGPTMSRecoveryPartition { get; set; }

        public ArrayList AllPartitions
        {
            get
            {
                // A new one-element list is built on each read, so anything added to the returned
                // list is not kept.
                return new ArrayList() { this };
            }
        }

        /// <summary>
        /// return partition's size string in highest unit(TB/GB/MB/KB/B) 
        /// </summary>
        public string TotalSizeInHighestUnit
        {
            get
            {
                return TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(this.TotalSize);
            }
        }

        public string TotalSizeInBytes
        {
            get
            {
                // The number is formatted by GetStringForNumber and then given the literal "
                // bytes" suffix.
                return TalriZa.Common.UtilityFunctions.GetStringForNumber(TotalSize) + " bytes";
            }
        }

        public string FreeSpaceInHighestUnit
        {
            get
            {
                // For example, TotalSize 100 and UsedSpace 40 give 60. If UsedSpace is greater
                // than TotalSize, the negative difference is passed on unchanged.
                return TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(this.TotalSize-this.UsedSpace);
            }
        }
        public string FreeSpaceInBytes
        {
            get
            {
                return TalriZa.Common.UtilityFunctions.GetStringForNumber(this.TotalSize - this.UsedSpace) + " bytes";
            }
        }

        public string UsedSpaceInHighestUnit
        {
            get
            {
                return TalriZa.Common.UtilityFunctions.GetStringForSizeInHighestUnit(this.UsedSpace);
            }
        }
        public string UsedSpaceInBytes
        {
            get
            {
                return TalriZa.Common.UtilityFunctions.GetStringForNumber(this.UsedSpace) + " bytes";
            }
        }

        /// <summary>
        /// used/totalsize
        /// </summary>
        public string UsedAndTotalSize
        {
            get
            {
                // Unlike DisplayString, this always joins both parts with "/", even if one of them
                // formats as empty.
                return UsedSpaceInHighestUnit + "/" + TotalSizeInHighestUnit;
            }
        }

        public bool? IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // The value is stored first and the event is then raised on every set, even when
                // the value is unchanged. The name string must match the property name for
                // bindings to refresh.
                isChecked = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        public bool IsRadioChecked
        {
            get
            {
                return isRadioChecked;
            }
            set
            {
                // Works like IsChecked; deselecting other items' radio state is not done here and
                // is left to whoever sets this.
                isRadioChecked = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsRadioChecked"));
                }
            }
        }

        /// <summary>
        /// Only IsChecked, IsRadioChecked, IsEnable, IsCheckBoxVisible and IsRadioBtnVisible raise
        /// this; setting any other property leaves bound views showing the old value until they
        /// read it again.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                isEnable = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsEnable"));
                }
            }
        }

        /// <summary>
        /// The default Visibility value is Visible, so the checkbox shows until a caller sets
        /// otherwise; the same holds for isRadioBtnVisible.
        /// </summary>
        private Visibility isCheckBoxVisible;
        public Visibility IsCheckBoxVisible
        {
            get
            {
                return this.isCheckBoxVisible;
            }
            set
            {
                this.isCheckBoxVisible = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsCheckBoxVisible"));
                }
            }
        }

        private Visibility isRadioBtnVisible;
        public Visibility IsRadioBtnVisible
        {
            get
            {
                return this.isRadioBtnVisible;
            }
            set
            {
                this.isRadioBtnVisible = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsRadioBtnVisible"));
                }
            }
        }

        /// <summary>
        /// Set by callers; nothing in this class reads it.
        /// </summary>
        public DiskData Parent { get; set; }

        public long BytesPerSector { get; set; }

        public bool IsSupportFitToTarget { get; set; }

    }
}
