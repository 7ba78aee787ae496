/*
 * Holds the top-level computer entry of a drive tree: its display text, icon, selection flag and
 * disk drive list. Partitions merges the children of every disk into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using TalriZa.Common;

namespace TalriZa.DrivesExplorer
{
    class ComputerSystemData
    {
        List<DiskData> allHardDiskDrives = new List<DiskData>();
        /// <summary>
        /// The text is loaded once per instance from the IDS_MY_COMPUTER_DATA string resource.
        /// </summary>
        string displayName = UtilityFunctions.LoadString("IDS_MY_COMPUTER_DATA");
        /// <summary>
        /// A new entry starts out selected.
        /// </summary>
        bool isSelected = true;

        public List<DiskData> AllHardDiskDrives
        {
            get
            {
                return allHardDiskDrives;
            }

            set
            {
                allHardDiskDrives = value;
            }
        }

        public string DisplayString
        {
            get
            {
                return displayName;
            }

            set
            {
                displayName = value;
            }
        }
        public override string ToString()
        {
            return DisplayString;
        }
        public System.Windows.Media.ImageSource Icon
        {
            get;
            set;
        }
        /// <summary>
        /// A new ArrayList is built on each read, taking the children of each disk in list order.
        /// For example, disks with 2 and 3 children give 5 items.
        /// </summary>
        public ArrayList Partitions
        {
            get
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < AllHardDiskDrives.Count; ++i)
                {
                    list.AddRange(AllHardDiskDrives[i].Children.GetRange(0,AllHardDiskDrives[i].Children.Count));
                }
                return list;
            }
        }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
            }
        }
    }
}
