/*
 * Collects target path strings and ISCSIDeviceInfo entries, plus a medium type and a source size.
 * Callers reach the collections only through counts and index accessors. Past the end, these
 * return String.Empty or null instead of throwing. Paths are deduplicated on add and devices are
 * not. Clear empties both collections but leaves SourceSize and TargetType untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using NBEngineLib;

namespace TalriZa.Wizard
{
    public class BackupDataInfo
    {
        private readonly ObservableCollection<string> targetPaths = new ObservableCollection<string>();
        private readonly Collection<ISCSIDeviceInfo> targetDeviceInfo = new Collection<ISCSIDeviceInfo>();
        private long _sourceSize;

        public Boolean IsHavePath
        {
            get
            {
                return targetPaths.Count > 0;
            }
        }

        public int PathCount
        {
            get
            {
                return targetPaths.Count;
            }
        }

        /// <summary>
        /// Only the upper bound is checked. A negative index reaches the indexer and throws
        /// ArgumentOutOfRangeException. GetDevice behaves the same way.
        /// </summary>
        public String GetPath(int index)
        {
            if (index < targetPaths.Count)
            {
                return targetPaths[index];
            }
            else
            {
                return String.Empty;
            }
        }

        public int DeviceCount
        {
            get
            {
                return targetDeviceInfo.Count;
            }
        }

        public ISCSIDeviceInfo GetDevice(int index)
        {
            if (index < targetDeviceInfo.Count)
            {
                return targetDeviceInfo[index];
            }
            else
            {
                return null;
            }
        }


        public long SourceSize
        {
            get
            {
                return _sourceSize;
            }
            set
            {
                if (_sourceSize != value)
                {
                    _sourceSize = value;
                }
            }
        }


        /// <summary>
        /// Worked example: the paths "C:\a" and "D:\backup\data" give "C:\a D:\backup\data " (20
        /// characters, trailing space kept). Any result longer than 32 characters is cut to its
        /// first 29 plus "...", exactly 32.
        /// </summary>
        public String TargetPathsString
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                for (int i = 0; i < targetPaths.Count; i++)
                {
                    builder.Append(targetPaths[i] + " ");
                }

                var str = builder.ToString();
                if (str.Length > 32)
                {
                    str = str.Remove(29);
                    str += "...";
                }

                return str;
            }
        }

        public void RemovePath(string path)
        {
            if (targetPaths.Contains(path))
            {
                targetPaths.Remove(path);
            }
        }
        /// <summary>
        /// Contains uses ordinal string equality, so paths that differ only in case or a trailing
        /// separator count as distinct. Returns false when the exact string is already present.
        /// </summary>
        public bool AddPath(string path)
        {
            if (!targetPaths.Contains(path))
            {
                targetPaths.Add(path);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts duplicates and null alike and always reports success.
        /// </summary>
        public bool AddDevice(ISCSIDeviceInfo device)
        {
            targetDeviceInfo.Add(device);
            return true;
        }


        public void Clear()
        {
            this.targetPaths.Clear();
            this.targetDeviceInfo.Clear();
        }

        public Medium_Type TargetType
        {
            get;
            set;
        }
    }
}
