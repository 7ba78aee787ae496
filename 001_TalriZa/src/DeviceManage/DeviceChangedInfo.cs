namespace DeviceManage
{
    /// <summary>
    /// A drive that came or went, by its root path (e.g. "E:\").
    /// </summary>
    public class DeviceChangedInfo
    {
        public DeviceChangedInfo(bool isRemoved, string drive)
        {
            IsRemoved = isRemoved;
            Drive = drive;
        }

        /// <summary>
        /// True when the drive went, false when it came.
        /// </summary>
        public bool IsRemoved { get; private set; }

        public string Drive { get; private set; }
    }
}
