/*
 * Data contract for one file or folder entry in a reply. Contents nests child entries of the same
 * type, so a directory listing forms a tree of these. RealPath has no DataMember, so it is kept
 * only in memory and left out of serialized output.
 */
using System.Runtime.Serialization;

namespace NBWcfRestLib.Files
{
    [DataContract]
    public class MetadataInfo
    {
        [DataMember(Name = "size")]
        public string SizeString { get; set; }

        [DataMember(Name = "thumb_exists")]
        public bool IsThumbExist { get; set; }

        [DataMember(Name = "bytes")]
        public long FileSize { get; set; }

        [DataMember(Name = "modified")]
        public string ModifiedTime { get; set; }

        [DataMember(Name = "path")]
        public string RelativePath { get; set; }

        [DataMember(Name = "is_dir")]
        public bool IsDir { get; set; }

        [DataMember(Name = "icon")]
        public string IconName { get; set; }

        [DataMember(Name = "device_name")]
        public string DeviceName { get; set; }

        // NOT serialized, just recording
        public string RealPath { get; set; }

        [DataMember(Name = "rev")]
        public long Revision { get; set; }

        [DataMember(Name = "mime_type")]
        public string MimeType { get; set; }

        /// <summary>
        /// Holds the child entries of a directory listing, each built the same way. It is null
        /// unless a caller sets it.
        /// </summary>
        [DataMember(Name = "contents")]
        public MetadataInfo[] Contents { get; set; }
    }
}
