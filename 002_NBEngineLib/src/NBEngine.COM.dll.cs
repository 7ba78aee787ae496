/*
 * Connects .NET code to a native backup engine exposed through COM. Two sink classes implement the
 * engine's event interfaces. When the engine raises an event, the matching method checks its
 * delegate field and, if one is set, passes the arguments through unchanged; with no delegate the
 * event is dropped. Each sink also carries a cookie field, starting at zero, for the code that
 * connects it to the event source. The constants and enums name the values exchanged with the
 * engine, and the ComImport classes and the dual interface bind extern methods to dispatch ids, so
 * each call is carried out by the native object.
 */
namespace NBEngineLib {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///_IInstanceManagerEvents2 SinkHelper.
    ///</summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IInstanceManagerEvents2_SinkHelper : _IInstanceManagerEvents2 {
        
        /// <summary>
        /// Read at the moment each progress callback arrives, so assigning or replacing the handler
        /// affects every later event. While it is null, every progress string sent by the engine is
        /// discarded.
        /// </summary>
        public _IInstanceManagerEvents2_SetRunningJobProgressEventHandler m_SetRunningJobProgressDelegate;
        
        /// <summary>
        /// Holds the connection-point cookie for this sink; in the COM connection-point model,
        /// Advise returns this number and Unadvise needs it back to disconnect. It stays zero until
        /// the connecting code stores a value here.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        ///SetRunningJobProgress Method.
        ///</summary>
        public void SetRunningJobProgress(string a) {
            // The null check turns an event nobody subscribed to into a silent no-op instead of a
            // NullReferenceException raised inside the engine's callback.
            if ((this.m_SetRunningJobProgressDelegate != null)) {
                // The string goes to the handler exactly as received; no trimming, null check or
                // copy happens here, so handlers must cope with whatever the engine sends,
                // including null.
                this.m_SetRunningJobProgressDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// Internal, so only code inside this assembly can create a sink; external callers get one
        /// only through that code.
        /// </summary>
        internal _IInstanceManagerEvents2_SinkHelper() {
            // A cookie of zero means no connection has been recorded yet. Code that disconnects
            // should not hand zero back as if it were a real cookie.
            this.m_dwCookie = 0;
            // Starting with no handler means events that arrive before anyone subscribes take the
            // no-op path in SetRunningJobProgress.
            this.m_SetRunningJobProgressDelegate = null;
        }
    }

    
    /// <summary>
    ///_INBEngineEvents SinkHelper.
    ///</summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _INBEngineEvents_SinkHelper : _INBEngineEvents {
        
        /// <summary>
        /// Paired with the post-load handler. This one takes no arguments, so it can only signal
        /// that drive loading is about to begin; the outcome arrives later through the post-load
        /// handler.
        /// </summary>
        public _INBEngineEvents_PreLoadDrivesInfoEventHandler m_PreLoadDrivesInfoDelegate;
        
        /// <summary>
        /// Receives the LoadDrivesInfoResult value the engine sends after loading drive
        /// information, unchanged. The sink does not check whether the load succeeded.
        /// </summary>
        public _INBEngineEvents_PostLoadDrivesInfoEventHandler m_PostLoadDrivesInfoDelegate;
        
        /// <summary>
        /// Target of UpdateContents. All five arguments are value types, so the handler gets its
        /// own copies and cannot change what the engine holds.
        /// </summary>
        public _INBEngineEvents_UpdateContentsEventHandler m_UpdateContentsDelegate;
        
        /// <summary>
        /// Target of ImportExportJobStatus, which forwards two long values and a flag in the
        /// engine's order, just as UpdateContents does.
        /// </summary>
        public _INBEngineEvents_ImportExportJobStatusEventHandler m_ImportExportJobStatusDelegate;
        
        /// <summary>
        /// Separate from the cookie in the progress sink; each sink records its own connection, so
        /// disconnecting one does not affect the other.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        ///PreLoadDrivesInfo Method.
        ///</summary>
        public void PreLoadDrivesInfo() {
            // As in every sink method here, a missing delegate makes the call return quietly, so
            // the engine never learns whether anyone listened.
            if ((this.m_PreLoadDrivesInfoDelegate != null)) {
                this.m_PreLoadDrivesInfoDelegate();
                return;
            }
        }
        
        /// <summary>
        ///PostLoadDrivesInfo Method.
        ///</summary>
        public void PostLoadDrivesInfo(LoadDrivesInfoResult a) {
            // Only the post-load delegate is consulted here; a handler set for pre-load does not
            // receive this call.
            if ((this.m_PostLoadDrivesInfoDelegate != null)) {
                this.m_PostLoadDrivesInfoDelegate(a);
                return;
            }
        }
        
        /// <summary>
        ///UpdateContents Method.
        ///</summary>
        public void UpdateContents(long a, long b, long c, long d, bool e) {
            // The four long values and the flag are forwarded in the order the engine sends them.
            // The sink does not reorder or validate them, so the handler's parameter order has to
            // match the engine's.
            if ((this.m_UpdateContentsDelegate != null)) {
                // If several handlers were combined into this delegate, they run in subscription
                // order. An exception in one stops the rest and propagates back into the engine's
                // callback.
                this.m_UpdateContentsDelegate(a, b, c, d, e);
                return;
            }
        }
        
        /// <summary>
        ///ImportExportJobStatus Method.
        ///</summary>
        public void ImportExportJobStatus(long a, long b, bool c) {
            // Same null-guard pattern as the other events. The two long values and the flag are
            // forwarded in the order received.
            if ((this.m_ImportExportJobStatusDelegate != null)) {
                // The call is synchronous: the engine's callback does not return until the handler
                // finishes, so slow work here holds up the engine thread that raised the status
                // event.
                this.m_ImportExportJobStatusDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Internal for the same reason as the progress sink: instances come only from code in this
        /// assembly.
        /// </summary>
        internal _INBEngineEvents_SinkHelper() {
            // Zero marks the sink as not yet connected, matching the progress sink's convention.
            this.m_dwCookie = 0;
            // All four delegates start null, so until a handler is assigned each event method
            // below takes the silent return path.
            this.m_PreLoadDrivesInfoDelegate = null;
            this.m_PostLoadDrivesInfoDelegate = null;
            this.m_UpdateContentsDelegate = null;
            this.m_ImportExportJobStatusDelegate = null;
        }
    }
    
    
    /// <summary>
    ///Assembly Class.
    ///</summary>
    public abstract class Assembly {
        
        /// <summary>
        /// The class is abstract and has only constants, so it is never instantiated; the values
        /// are read through the type name.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string VERSION = "5.2.6.100";
        
        /// <summary>
        /// C# constants are copied into each assembly that uses them when that assembly is built.
        /// After a change, callers keep the old value until they are rebuilt.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string COMPANY_NAME = "Ellemex AG";
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string LEGAL_COPYRIGHT = "Copyright (c) 2003-2009 Ellemex AG and its licensors";
        
        /// <summary>
        /// The two literals form one constant string. The split falls in the middle of a word, so
        /// searching the source for the whole phrase will not find it.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string DESCRIPTION = "Create backups of selected files/folders/partitions/complete hard disk to hard d" +
            "isk, network drive, CD/DVD or FTP.";
        
        /// <summary>
        /// TITLE and PRODUCT_NAME hold identical text but are independent constants; editing one
        /// leaves the other unchanged.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string TITLE = "Ellemex TalriZa";
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string PRODUCT_NAME = "Ellemex TalriZa";
    }
    
    /// <summary>
    ///BACKUP_FORMAT Enum.
    ///</summary>
    public enum BACKUP_FORMAT {
        
        /// <summary>
        /// Zero is the default for any uninitialized field of this type, so an unset format reads
        /// as single-file zip.
        /// </summary>
        eZipSingle = 0,
        
        eZipCompound = 1,
        
        eMTF = 2,
    }
    
    /// <summary>
    ///COMPRESSION_LEVEL Enum.
    ///</summary>
    public enum COMPRESSION_LEVEL {
        
        /// <summary>
        /// NONE is the only negative member. Code that uses these values as array indexes or checks
        /// ranges from zero would miss it.
        /// </summary>
        COMPRESSION_LEVEL_NONE = -1,
        
        COMPRESSION_LEVEL_LOW = 0,
        
        COMPRESSION_LEVEL_NORMAL = 1,
        
        COMPRESSION_LEVEL_HIGH = 2,
        
        /// <summary>
        /// Copying files without compression sits at 3, after HIGH, so comparisons such as "level
        /// above NORMAL" also match this member and UNKNOW.
        /// </summary>
        COMPRESSION_COPY_FILES = 3,
        
        COMPRESSION_LEVEL_UNKNOW = 4,
        
        /// <summary>
        /// FASTEST is an alias that shares value 0 with LOW, and MEDIUM shares 1 with NORMAL. A
        /// switch cannot have a case for both names of one value, and converting 0 to text may
        /// yield either name.
        /// </summary>
        COMPRESSION_LEVEL_FASTEST = COMPRESSION_LEVEL_LOW,
        
        COMPRESSION_LEVEL_MEDIUM = COMPRESSION_LEVEL_NORMAL,
    }
    
    /// <summary>
    ///CRYPT_ALGO_TYPE Enum.
    ///</summary>
    public enum CRYPT_ALGO_TYPE {
        
        /// <summary>
        /// Zero is both the default value and "no encryption", so an unset algorithm field means
        /// nothing is encrypted.
        /// </summary>
        CRYPT_ALGO_NONE = 0,
        
        CRYPT_ALGO_OLDZIP = 1,
        
        CRYPT_ALGO_WINDOWS = 2,
        
        CRYPT_ALGO_AES = 3,
        
        CRYPT_ALGO_MD5 = 4,
        
        /// <summary>
        /// ALGO_NONE is the same value, 0, as CRYPT_ALGO_NONE; either name passes the same number
        /// to the engine.
        /// </summary>
        ALGO_NONE = CRYPT_ALGO_NONE,
    }
    
    /// <summary>
    ///ConflictResolveOptions Enum.
    ///</summary>
    public enum ConflictResolveOptions {
        
        /// <summary>
        /// Zero, the default, means existing files are left in place, so an unset option never
        /// overwrites anything.
        /// </summary>
        RO_DONOT_REPLACE = 0,
        
        RO_REPLACE_OLDER_FILES = 1,
        
        RO_ALWAYS_REPLACE = 2,
        
        RO_DELETE_TARGET_FOLDERS = 3,
        
        /// <summary>
        /// Values 0 to 7 are contiguous. Value 4 defers the decision to each file instead of
        /// applying one rule to all of them.
        /// </summary>
        RO_ASK_FOR_EACH_FILE = 4,
        
        RO_RENAME_RESTORED_FILE = 5,
        
        RO_REPLACE_SOURCE_FILE = 6,
        
        RO_REPLACE_TARGET_FILE = 7,
    }
    
    /// <summary>
    ///DRIVE_RESULT Enum.
    ///</summary>
    public enum DRIVE_RESULT {
        
        /// <summary>
        /// Codes run downward from 10 to -31. Zero and several positive codes report normal
        /// outcomes, while most failures are negative.
        /// </summary>
        DRIVE_END_PARTITION = 10,
        
        DRIVE_RESTORE_SUCCESS_PARTIAL = 9,
        
        /// <summary>
        /// This verify error is positive (8), so a "result &lt; 0" test alone does not catch every
        /// failure; check the specific codes.
        /// </summary>
        DRIVE_VOLUME_VERIFY_ERROR = 8,
        
        DRIVE_END_OF_FILE_REGION = 7,
        
        DRIVE_SKIP_FILE = 6,
        
        DRIVE_LAST_FILE = 5,
        
        DRIVE_VERIFY_SUCCESS_FILES_MODIFIED = 4,
        
        DRIVE_VERIFY_ALL_SUCCESS = 3,
        
        DRIVE_END_PROCESS = 2,
        
        DRIVE_END_FILE = 1,
        
        DRIVE_SUCCESS = 0,
        
        /// <summary>
        /// DRIVE_NULL below is also -1, so a result of -1 cannot be told apart as ERROR or NULL,
        /// and converting it to text may give either name.
        /// </summary>
        DRIVE_ERROR = -1,
        
        DRIVE_NOT_NEROIMAGE = -2,
        
        DRIVE_IMAGE_NOT_FOUND = -3,
        
        DRIVE_IMAGE_ERROR = -4,
        
        DRIVE_ACCESS_DENIED = -5,
        
        DRIVE_CANNOT_LOCK = -6,
        
        DRIVE_INVALID_POS = -7,
        
        DRIVE_WRITE_ERROR = -8,
        
        DRIVE_READ_ERROR = -9,
        
        DRIVE_CANNOT_CREATE_PRIMARY = -10,
        
        DRIVE_CANNOT_CREATE_LOGICAL = -11,
        
        DRIVE_CANNOT_CREATE_PARTITION = -12,
        
        DRIVE_OVERLAPING_WITH_EXISTING = -13,
        
        DRIVE_TARGET_HAS_SMALLER_SIZE = -14,
        
        DRIVE_INVALID_PARTITION_NUMBER = -15,
        
        DRIVE_MEMORY_ERROR = -16,
        
        DRIVE_CANNOT_UNLOCK = -17,
        
        DRIVE_VERIFY_NOT_POSIBLE = -18,
        
        DRIVE_INVALID_PARAMETERS = -19,
        
        DRIVE_PROCESS_CANCEL_BY_USER = -20,
        
        DRIVE_LETTER_NOT_FOUND = -21,
        
        DRIVE_INSUFFICIENT_FILE_SIZE = -22,
        
        DRIVE_DISK_TYPE_NOT_SUPPORTED = -23,
        
        DRIVE_IMAGE_DATA_ERROR = -24,
        
        DRIVE_CANNOT_CREATE_EXTENDED = -25,
        
        DRIVE_CREATE_LOGICAL = -26,
        
        DRIVE_CANNOT_DELETE_PARTITION = -27,
        
        /// <summary>
        /// Duplicates DRIVE_ERROR's value; see the note on DRIVE_ERROR.
        /// </summary>
        DRIVE_NULL = -1,
        
        /// <summary>
        /// Numbering continues at -28 after DRIVE_NULL's -1, so the negative codes from -1 to -31
        /// are all in use with no gaps.
        /// </summary>
        DRIVE_NOT_SUPPORTED_MBR_OVER_2TB = -28,
        
        DRIVE_RESULT_SOURCE_SIZE_GREATER_THAN_TARGET = -29,
        
        DRIVE_RESULT_SKIP_PE_RESTORE = -30,
        
        DRIVE_RESULT_CANCELLED_RESTORE = -31,
        
        /// <summary>
        /// Aliases that add longer names for existing values: DRIVE_RESULT_SUCCESS equals 0, and
        /// DRIVE_RESULT_TARGET_PARTITION_TOO_SMALL equals -14, DRIVE_TARGET_HAS_SMALLER_SIZE.
        /// </summary>
        DRIVE_RESULT_SUCCESS = DRIVE_SUCCESS,
        
        DRIVE_RESULT_TARGET_PARTITION_TOO_SMALL = DRIVE_TARGET_HAS_SMALLER_SIZE,
    }
    
    /// <summary>
    ///EMAIL_AUTH_TYPE Enum.
    ///</summary>
    public enum EMAIL_AUTH_TYPE {
        
        /// <summary>
        /// Zero, the default, means no SMTP authentication is attempted; the other four members
        /// name the SMTP auth mechanisms CRAM-MD5, LOGIN, PLAIN and NTLM.
        /// </summary>
        AUTH_NONE = 0,
        
        AUTH_CRAM_MD5 = 1,
        
        AUTH_LOGIN = 2,
        
        AUTH_PLAIN = 3,
        
        AUTH_NTLM = 4,
    }
    
    /// <summary>
    ///FILTER_TYPE Enum.
    ///</summary>
    public enum FILTER_TYPE {
        
        /// <summary>
        /// The default value 0 is the file filter, not eFilterNone, which is 5. An uninitialized
        /// field therefore selects a file filter rather than no filter.
        /// </summary>
        eFilterFile = 0,
        
        eFilterDate = 1,
        
        eFilterSize = 2,
        
        eFilterAttr = 3,
        
        eFilterWildcard = 4,
        
        /// <summary>
        /// eFilterNone and eFilterAll sit between the specific kinds, 0 to 4, and the later path
        /// and compression kinds at 7 and 8, so "all specific filters" is not one contiguous range.
        /// </summary>
        eFilterNone = 5,
        
        eFilterAll = 6,
        
        eFilterPath = 7,
        
        eFilterCompression = 8,
    }
    
    /// <summary>
    ///FTP_PROXY_SERVER_TYPE Enum.
    ///</summary>
    public enum FTP_PROXY_SERVER_TYPE {
        
        /// <summary>
        /// Zero, the default, means FTP traffic goes directly with no proxy; values 1 to 8 pick a
        /// proxy logon style.
        /// </summary>
        eProxyFtpNone = 0,
        
        eProxyFtpSiteUser = 1,
        
        eProxyFtpUserAfterLogon = 2,
        
        eProxyFtpOpen = 3,
        
        eProxyFtpTransparent = 4,
        
        /// <summary>
        /// The four user variants, 5 to 8, are distinguished only by number; the names alone do not
        /// describe how each one differs.
        /// </summary>
        eProxyFtpUser1 = 5,
        
        eProxyFtpUser2 = 6,
        
        eProxyFtpUser3 = 7,
        
        eProxyFtpUser4 = 8,
    }
    
    /// <summary>
    ///File_Compare_Option Enum.
    ///</summary>
    public enum File_Compare_Option {
        
        /// <summary>
        /// Zero, the default, compares files by modification time. Choosing CRC or the NTFS change
        /// journal needs an explicit value.
        /// </summary>
        eModifiedDateTime = 0,
        
        eCRC = 1,
        
        /// <summary>
        /// The change-journal option applies only to NTFS volumes, as its name says; for files
        /// elsewhere, one of the other two comparisons has to be chosen.
        /// </summary>
        eNTFSChangeJournal = 2,
    }
    
    /// <summary>
    ///BackupFiltersClass Class.
    ///</summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("D64D8F3F-84BE-4C0D-98EB-7CE3DD5F8980")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class BackupFiltersClass : IBackupFilters, BackupFilters {
        
        /// <summary>
        ///GetProperty Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern object GetProperty([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_PROPERTY_TYPE eType);
        
        /// <summary>
        ///SetProperty Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void SetProperty([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_PROPERTY_TYPE eType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        ///GetCollection Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern object GetCollection([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_COLLECTION_TYPE eType);
        
        /// <summary>
        ///IncludePath Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern bool IncludePath([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] FileBackupItem pFileBackupItem);
        
        /// <summary>
        ///SetCollection Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void SetCollection([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_COLLECTION_TYPE eType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pCollection);
    }
    
    /// <summary>
    ///DriveBackupItemClass Class.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("B3A0BDEC-ED32-4237-ACD4-5F84F997ED75")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class DriveBackupItemClass : IDriveBackupItem, DriveBackupItem {
        
        /// <summary>
        ///GetProperty Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern dynamic GetProperty([System.Runtime.InteropServices.InAttribute()] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType);
        
        /// <summary>
        ///SetProperty Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void SetProperty([System.Runtime.InteropServices.InAttribute()] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        ///GetCollection Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern object GetCollection([System.Runtime.InteropServices.InAttribute()] NB_DRIVEBACKUPITEM_COLLECTION_TYPE eType);
    }
    
    /// <summary>
    ///FileBackupItemClass Class.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("8F411B64-BB17-4C2E-A591-8DD22BB456D5")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class FileBackupItemClass : IFileBackupItem, FileBackupItem {
        
        /// <summary>
        ///GetProperty Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern dynamic GetProperty([System.Runtime.InteropServices.InAttribute()] NB_FILEBACKUPITEM_PROPERTY_TYPE eType);
        
        /// <summary>
        ///SetProperty Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void SetProperty([System.Runtime.InteropServices.InAttribute()] NB_FILEBACKUPITEM_PROPERTY_TYPE eType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        ///GetCollection Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern dynamic GetCollection([System.Runtime.InteropServices.InAttribute()] NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
    }
    
    /// <summary>
    ///HistoryListClass Class.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("89CE6B2D-9D20-444A-9808-F2ECA7445092")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class HistoryListClass : IHistoryList, HistoryList {
        
        /// <summary>
        ///InitSource Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern bool InitSource([System.Runtime.InteropServices.InAttribute()] NBHistoryListType eListType);
        
        /// <summary>
        ///UnInitSource Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern bool UnInitSource();
        
        /// <summary>
        ///GetPage Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern object GetPage([System.Runtime.InteropServices.InAttribute()] uint ulPageNumber);
        
        /// <summary>
        ///Delete Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern bool Delete([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] NBEngine pEngineInterface, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] JobData pData, [System.Runtime.InteropServices.InAttribute()] NBDeleteType eDeleteType);
        
        /// <summary>
        ///ReleaseCollection Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern bool ReleaseCollection([System.Runtime.InteropServices.InAttribute()] NBHistoryListType eListType);
        
        /// <summary>
        ///ImportBackUps Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern NB_ERROR_CODE ImportBackUps([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] NBEngine pEngineInterface, [System.Runtime.InteropServices.InAttribute()] NBHistoryListType eListType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vCreateThread);
        
        /// <summary>
        ///GetCollection Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern object GetCollection([System.Runtime.InteropServices.InAttribute()] NBHistoryListType eListType);
    }
    
    /// <summary>
    ///IBackupFilters Interface.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("A288AAA4-D96E-44F0-81E7-2071198B43D4")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IBackupFilters {
        
        /// <summary>
        ///GetProperty Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetProperty([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_PROPERTY_TYPE eType);
        
        /// <summary>
        ///SetProperty Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_PROPERTY_TYPE eType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        ///GetCollection Method.
        ///</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        object GetCollection([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_COLLECTION_TYPE eType);
        
        /// <summary>
        ///IncludePath Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        bool IncludePath([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] FileBackupItem pFileBackupItem);
        
        /// <summary>
        ///SetCollection Method.
        ///</summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void SetCollection([System.Runtime.InteropServices.InAttribute()] NB_BACKUPFILTERS_COLLECTION_TYPE eType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pCollection);
    }
}
