using System;
using System.Linq;

namespace Ellemex.CloudAccess
{
    /// <summary>
    /// ICloudFileInfo Interface, properties from online service text relation info
    /// </summary>
    public interface ICloudFileInfo
    {
        /// <summary>
        /// Get current ID of a file/folder
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Get Name of a file/folder
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get Attribute of a file/folder
        /// </summary>
        CloudFileAttributes Attributes { get; }
        /// <summary>
        /// Get Full path of a file/folder
        /// </summary>
        string FullPath { get; }
        /// <summary>
        /// Get Size of a file, in byte
        /// </summary>
        long Size { get; }
        /// <summary>
        /// Get Creation time
        /// </summary>
        DateTime CreationTime { get; }
        /// <summary>
        /// Get LastWrite time
        /// </summary>
        DateTime LastWriteTime { get; }
    }

    /// <summary>
    /// CloudFileAttributes
    /// </summary>
    public enum CloudFileAttributes
    {
        /// <summary>
        /// The values are single bits, so they can be combined with |; None is the zero value.
        /// </summary>
        None = 0,
        /// <summary>
        /// File and Directory are separate bits, so test them with HasFlag or a mask rather than
        /// ==.
        /// </summary>
        File = 4,
        Directory = 8,
    }
}
