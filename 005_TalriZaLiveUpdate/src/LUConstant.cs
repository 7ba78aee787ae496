using System;
using System.Runtime.InteropServices;

namespace TalriZa.LiveUpdate
{
    /// <summary>
    /// 產品類型
    /// </summary>
    public enum enumProductType
    {
        /// <summary>
        /// Members take implicit values 0, 1, 2. Because this enum is marshalled as an int inside
        /// the records, appending is the only change that keeps existing values intact.
        /// </summary>
        enumProductType_Nothing,
        enumProductType_App,
        enumProductType_Rescue
    }

    /// <summary>
    /// 更新種類
    /// </summary>
    public enum enumUpdateType
    {
        /// <summary>
        /// Nothing is 0, so a zero-initialised record reads as "no update".
        /// </summary>
        enumUpdateType_Nothing,
        /// <summary>
        /// 下載差異更新
        /// </summary>
        enumUpdateType_Patch,
        /// <summary>
        /// 下載全部更新
        /// </summary>
        enumUpdateType_Setup,
    }

    /// <summary>
    /// 更新回傳訊 code
    /// </summary>
    public enum enumUpdateErrorCode
    {
        /// <summary>
        /// Values are fixed ints shared with the other side of the callbacks, so never renumber
        /// them. OK is implicitly 0, the two "not started" cases are negative, and the failures use
        /// explicit values 3 to 9, so 1 and 2 match no member.
        /// </summary>
        enumUpdateErrorCodeOK,
        enumDownloadNotInit = -1,
        /// <summary>
        /// A negative value here means nothing was downloaded. It is not treated as a download
        /// failure.
        /// </summary>
        enumNeedNotToDownload = -2, // No Download Update
        enumHasDownloaded = 3,
        enumNotDownloadAddress = 4,
        enumDownloadingError = 5,
        enumErrorSaveDownloadInfo = 6,
        enumIncorrectPackage = 7,
        enumConnectURLFails = 8,
        enumUserAborted = 9,
    };

    /// <summary>
    /// 檢查更新目前狀態
    /// </summary>
    public enum enumLiveUpdateProcessState
    {
        /// <summary>
        /// The order here follows the update flow from pending to launch end. Inserting a member
        /// shifts the values of every state after it.
        /// </summary>
        StatePending,
        StateCheckNetwork,
        StateInitialize,
        StateCheckLiveUpdate,
        StateDownloading,
        StateDownloadEnd,
        StateLaunch,
        StateLaunchEnd,
        /// <summary>
        /// Cancel sits after the normal sequence, outside it, so it can be reached from any earlier
        /// state.
        /// </summary>
        StateUserCancel,
        /// <summary>
        /// The updater window is closing. Appended last so the values above stay as they are.
        /// </summary>
        StateClosingUI
    }

    #region CallBack derived
    /// <summary>
    /// CallBack function ID, 用來區分 Callback Function
    /// </summary>
    public enum enumDownloadCallback
    {
        /// <summary>
        /// These IDs tell the callbacks apart. None is 0, so an unset ID never matches a real
        /// event.
        /// </summary>
        enumDownloadCallback_None,
        /// <summary>
        /// 開始嘗試聯絡裁判中心
        /// </summary>
        enumDownloadCallback_ConnectUrlStart,
        enumDownloadCallback_ConnectUrlFinished,
        enumDownloadCallback_DownloadProgress,
        /// <summary>
        /// Per-product events come between the overall start and finish events for each phase.
        /// </summary>
        enumDownloadCallback_ProductDownloaded,
        enumDownloadCallback_DownloadFinished,
        enumDownloadCallback_ProductStartLaunch,
        enumDownloadCallback_ProductLaunched,
        enumDownloadCallback_LaunchFinished
    };

    #region NPRODUCTUPDATEINFO
    /// <summary>
    /// 最新更新的產品資訊
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NPRODUCTUPDATEINFO 
    {
        /// <summary>
        /// 產品類型
        /// </summary>
        public enumProductType eProductType;
        /// <summary>
        /// 更新種類
        /// </summary>
        public enumUpdateType eUpdateType; 
        /// <summary>
        /// 佔的容量大小
        /// </summary>
        public double dPackageSize; 
        /// <summary>
        /// 產品名稱
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szProductName;
        /// <summary>
        /// 目前的產品版本
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szCurrentVersion;
        /// <summary>
        /// 最新的產品版本
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szNewestVersion;
        /// <summary>
        /// Release Note 網站位址
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szReleaseNotesURL;
        /// <summary>
        /// 這個產品資訊是屬於哪個 app 的
        /// </summary>
        public System.IntPtr pInfoID;
    };
    #endregion

    #region NDOWNLOADEDINFO
    /// <summary>
    /// 下載的產品資訊
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NDOWNLOADEDINFO
    {
        /// <summary>
        /// 產品類型
        /// </summary>
        public enumProductType eProductType;
        /// <summary>
        /// Sequential layout makes field order part of the binary contract, so do not reorder,
        /// insert or resize fields. With the Unicode charset, each ByValTStr SizeConst counts
        /// UTF-16 chars including the terminator. For example, a 128 slot holds at most 127 visible
        /// characters and longer strings are cut off when marshalled. The 260 path slot matches the
        /// classic Windows path limit.
        /// </summary>
        public int lIndex;
        /// <summary>
        /// 这个产品信息是哪个 app 的
        /// </summary>
        public System.IntPtr pInfoID;
        /// <summary>
        /// 下載發生的錯誤
        /// </summary>
        public int lErrorCode; 
        /// <summary>
        /// 安裝檔的總大小
        /// </summary>
        public double dTotalSize; 
        /// <summary>
        /// 已下載的大小
        /// </summary>
        public double dDownLoadSize;
        /// <summary>
        /// 產品名稱
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szProductName;
        /// <summary>
        /// 下載路徑
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDownloadPath;
    };
    #endregion

    #region NLAUNCHINFO
    /// <summary>
    /// 啟動安裝的產品資訊
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NLAUNCHINFO 
    {
        /// <summary>
        /// 產品類型
        /// </summary>
        public enumProductType eProductType;
        /// <summary>
        /// Same layout rule as the downloaded record: field order and SizeConst values must match
        /// the native struct exactly. The path holds at most 259 characters plus the terminator.
        /// </summary>
        public int lIndex;
        /// <summary>
        /// 這個產品資訊是屬於哪個 app 的
        /// </summary>
        public System.IntPtr pInfoID;
        /// <summary>
        /// 安裝發生的錯誤代碼
        /// </summary>
        public int lErrorCode;
        /// <summary>
        /// 產品名稱
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szProductName;
        /// <summary>
        /// 安裝檔路徑
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDownloadPath;
    };
    #endregion

    #region NCONNECTURLINFO
    /// <summary>
    /// Notify Liveupdate singleton wants to connect URL
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NCONNECTURLINFO 
    {
        /// <summary>
        /// 產品類型
        /// </summary>
        public enumProductType eProductType;
        /// <summary>
        /// 這一次 app 輪詢在詢問裁判中心 URL 的第幾次
        /// </summary>
        public int lIndex;
        /// <summary>
        /// 連接的 url 是屬於哪個 app 的
        /// </summary>
        public System.IntPtr pInfoID;
        /// <summary>
        /// 產品名稱
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szProductName;
        /// <summary>
        /// URL
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string szURL;
        /// <summary>
        /// 「連續詢問」的次數
        /// </summary>
        public int lTryCount; 
        /// <summary>
        /// 裁判中心詢問的結果
        /// </summary>
        public enumUpdateErrorCode eErrorCode;
    };
    #endregion

    #endregion
}
