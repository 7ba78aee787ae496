/*
 * Wraps a path or drive as a plain model and converts it to and from the engine's COM IPathItem
 * property bag. A wrapper can be built from a bare path, where the volume serial number and medium
 * type are looked up. It can also be built from a drive backup item, where letter, label and
 * symbolic link are read as properties and the removable flag picks the medium type. The Converter
 * overloads map in both directions, with null mapping to null. Equality and hashing depend on Path
 * alone.
 */
using System;
using TalriZa.Common;
using NBEngineLib;
using Ellemex.TalriZa.Models;

namespace TalriZa.Models
{
    public class PathItemWrapper : ModelBase
    {
        /// <summary>
        /// Name falls back to DeviceUId when empty, then the path root is appended with trailing
        /// separators trimmed. For example, Name "Data" and Path "D:\Folder" give root "D:\", which
        /// is trimmed to "D:", so the result is "Data (D:)". If both names are null, string
        /// concatenation treats null as empty, which gives " (D:)".
        /// </summary>
        public string DisplayName
        {
            get
            {
                string displayName = Name;
                if (string.IsNullOrEmpty(displayName))
                    displayName = DeviceUId;

                if (!string.IsNullOrEmpty(Path))
                {
                    string driveName = System.IO.Path.GetPathRoot(Path);
                    driveName = driveName.TrimEnd('\\');
                    driveName = driveName.TrimEnd('/');
                    displayName += " (";
                    displayName += driveName;
                    displayName += ")";
                }

                return displayName;
            }
        }

        public string Name { get; set; }

        public string DeviceUId { get; set; }

        public string Path { get; set; }

        public long VolumeSN { get; set; }

        public string SymbolicLink { get; set; }

        #region Properties For Src Only

        public NBEngineLib.Medium_Type MediumType { get; set; }
        #endregion


        /// <summary>
        /// Only MediumType is set here; Name, DeviceUId, Path and SymbolicLink stay null until
        /// assigned.
        /// </summary>
        public PathItemWrapper()
        {
            MediumType = NBEngineLib.Medium_Type.eNone;
        }

        /// <summary>
        /// Path must be assigned first, because both lookups read it; Name and DeviceUId are left
        /// null.
        /// </summary>
        public PathItemWrapper(string path)
        {
            Path = path;
            VolumeSN = UtilityFunctions.GetVolumeSerialNumber(path);
            MediumType = UtilityFunctions.GetTypeForDrive(path);
        }

        public PathItemWrapper(IDriveBackupItem driveInfo)
        {
            if (driveInfo == null)
            {
                throw new ArgumentNullException("Can't input a null parameter of class PathItemWrapper constructor.");
            }

            // Each string property becomes string.Empty when the engine returns null or empty, so
            // later code sees no null here.
            string value = (string) driveInfo.GetProperty(
                    NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LETTER);
            Path = string.IsNullOrEmpty(value) ? string.Empty : value;

            value = (string) driveInfo.GetProperty(NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_LABEL);
            Name = string.IsNullOrEmpty(value) ? string.Empty : value;
            
            value = (string) driveInfo.GetProperty(
                NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_SYMBOLINK);
            SymbolicLink = string.IsNullOrEmpty(value) ? string.Empty : value;

            // Runs after Path is filled from the drive letter, because the serial number lookup
            // reads that letter.
            VolumeSN = UtilityFunctions.GetVolumeSerialNumber(Path);

            // The unboxing cast throws InvalidCastException if the property is not a boxed bool;
            // only removable and hard drive types can come out of this constructor.
            bool isRemovableDisk = (bool)driveInfo.GetProperty(
                        NB_DRIVEBACKUPITEM_PROPERTY_TYPE.NB_DRIVEBACKUPITEM_PROPERTY_IS_REMOVABLE_DISK);
            
            MediumType = isRemovableDisk? NBEngineLib.Medium_Type.eRemovable : NBEngineLib.Medium_Type.eHardDrive;
        }

        /// <summary>
        /// Copies every engine property straight into the wrapper. Unboxing to long and to
        /// Medium_Type requires those exact boxed types, or the cast throws.
        /// </summary>
        public static PathItemWrapper Converter(IPathItem iPathItem)
        {
            if (iPathItem != null)
            {
                var pathItemWrapper = new PathItemWrapper();
                pathItemWrapper.Name = (string)iPathItem.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_NAME);
                pathItemWrapper.DeviceUId = (string)iPathItem.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_DEVICE_UID);
                pathItemWrapper.Path = (string)iPathItem.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_PATH);
                pathItemWrapper.VolumeSN = (long)iPathItem.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER);
                pathItemWrapper.SymbolicLink = (string)iPathItem.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_SYMBOLIC_LINK);
                pathItemWrapper.MediumType = (NBEngineLib.Medium_Type)iPathItem.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_MEDIUM_TYPE);
                return pathItemWrapper;
            }
            else
		    {
			    return null;
		    }
        }

        public static IPathItem Converter(PathItemWrapper itemWrapper)
        {
            if (itemWrapper != null)
            {
                // Creates the engine's COM PathItem class from its CLSID and then fills it
                // property by property.
                IPathItem iPathItem = (PathItem)(Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("672ADEC9-A4E4-4B3D-AEA0-272D23172B17"))));
                iPathItem.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_NAME, itemWrapper.Name);
                iPathItem.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_DEVICE_UID, itemWrapper.DeviceUId);
                iPathItem.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_PATH, itemWrapper.Path);
                iPathItem.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER, itemWrapper.VolumeSN);
                iPathItem.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_SYMBOLIC_LINK, itemWrapper.SymbolicLink);
                // The medium type is passed as its int value, not as the enum.
                iPathItem.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_MEDIUM_TYPE, (int)itemWrapper.MediumType);
                return iPathItem;
            }
            else
		    {
			    return null;
		    }
        }

        /// <summary>
        /// Goes through the path constructor, so the serial number and medium type are looked up
        /// before the COM item is filled.
        /// </summary>
        public static IPathItem Converter(string path)
        {
            return Converter(new PathItemWrapper(path));
        }

        /// <summary>
        /// Two wrappers with an empty or null Path never compare equal, not even to themselves.
        /// Otherwise the paths are compared with ordinal, case-sensitive string equality, so "C:\a"
        /// and "c:\a" differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            PathItemWrapper itWrapper = obj as PathItemWrapper;

            if (string.IsNullOrEmpty(Path) || itWrapper == null || string.IsNullOrEmpty(itWrapper.Path))
                return false;
            else
                return Path == itWrapper.Path;
        }

        /// <summary>
        /// Returns 0 for an empty Path, which matches Equals: equal wrappers always share a
        /// non-empty Path and therefore the same string hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Path))
                return 0;
            else
                return Path.GetHashCode();
        }
    }
}
