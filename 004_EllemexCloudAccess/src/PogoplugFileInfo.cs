/*
 * Maps one file or folder entry from an INBDataPaires key/value source onto ICloudFileInfo
 * properties. The constructor delegates to Assign, which reads the ID, name, path, folder flag,
 * size and two timestamps as text and converts them.
 */
using System;
using Ellemex.CloudAccess.Pogoplug;

namespace Ellemex.CloudAccess
{
    public class PogoplugFileInfo : ICloudFileInfo
    {
        public string ID { get; private set; }
        public string Name { get; set; }
        public CloudFileAttributes Attributes { get; set; }
        public string FullPath { get; set; }
        public long Size { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastWriteTime { get; set; }

        public PogoplugFileInfo(NBOnlineServiceLib.INBDataPaires dataSource)
        {
            Assign(dataSource);
        }

        public void Assign(NBOnlineServiceLib.INBDataPaires dataSource)
        {
            // A null source leaves all properties at their defaults instead of throwing.
            if (dataSource == null)
            {
                return;
            }
            ID = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_ID);
            Name = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_NAME);
            FullPath = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_PATH);
            string ttmpResult = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_FOLDER);
            Attributes = CloudFileAttributes.None;
            // Only the text "1" marks a Directory; anything else leaves Attributes as None, and
            // File is never set here.
            if(!string.IsNullOrEmpty(ttmpResult) && ttmpResult == "1" )
            {
                Attributes |= CloudFileAttributes.Directory;
            }
            ttmpResult = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_SIZE);
            long tSizeValue = 0;
            // A missing or non-numeric size becomes 0.
            long.TryParse(ttmpResult, out tSizeValue);
            Size = tSizeValue;
            ttmpResult = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PASIRS_TYPE_CREATION_TIME);
            // TryParse overwrites timeValue with DateTime.MinValue when parsing fails, so a
            // missing or invalid time yields MinValue, not the MaxValue set just before.
            DateTime timeValue = DateTime.MaxValue;
            DateTime.TryParse(ttmpResult, out timeValue);
            CreationTime = timeValue;
            ttmpResult = (string)dataSource.GetData((int)NBOnlineServiceLib.NB_PAIRS_TYPE.NB_PAIRS_TYPE_LAST_WRITE_TIME);
            timeValue = DateTime.MaxValue;
            DateTime.TryParse(ttmpResult, out timeValue);
            LastWriteTime = timeValue;
        }

    }
}
