/*
 * Data contract holding a chunked upload's id, its byte offset and an expiry string, serialized
 * under snake_case member names.
 */
using System.Runtime.Serialization;

namespace NBWcfRestLib.Files
{
    [DataContract]
    public class ChunkUploadInfo
    {
        [DataMember(Name = "upload_id")]
        public string UploadID { get; set; }

        [DataMember(Name = "offset")]
        public long Offset { get; set; }

        [DataMember(Name = "expires")]
        public string ExpireTime { get; set; }
    }
}
