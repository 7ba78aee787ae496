/*
 * Defines the read-write metadata that a backup object exposes: name, creation time, GUID,
 * original and compressed sizes, description, source and target media, credentials, encryption
 * algorithm, compression level and backup type. It declares only properties and no behaviour, so
 * each implementer decides how values are stored and checked.
 */
using System;
using System.IO;
using DriveType = System.IO.DriveType;   // To resolve ambiguity between the same named enumeration in System.IO and NBEngineLib
                                         // Keep this after using System.IO
using System.Windows.Controls;
using TalriZa.Common;
using NBEngineLib;
using System.Windows;

namespace TalriZa.Home
{
    internal interface IBackupData
    {
        string Name
        {
            get;
            set;
        }
        DateTime Created
        {
            get;
            set;
        }
        Guid GUID
        {
            get;
            set;
        }
        long Size
        {
            get;
            set;
        }
        long CompressedSize
        {
            get;
            set;
        }
        string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Source and target share the NBEngineLib.Medium_Type enumeration, so one set of values
        /// describes both ends of a backup.
        /// </summary>
        NBEngineLib.Medium_Type TargetMedium
        {
            get;
            set;
        }
        NBEngineLib.Medium_Type SourceMedium
        {
            get;
            set;
        }
        string Username
        {
            get;
            set;
        }
        string Password
        {
            get;
            set;
        }
        byte EncryptedPassword
        {
            get;
            set;
        }
        NBEngineLib.CRYPT_ALGO_TYPE EncryptionType
        {
            get;
            set;
        }
        ushort CompressionLevel
        {
            get;
            set;
        }
        NBBackupType Type
        {
            get;
            set;
        }
    }
}
