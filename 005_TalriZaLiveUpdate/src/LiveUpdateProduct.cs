/*
 * Holds one updatable product's versions, package size and download state for display. Most
 * setters raise PropertyChanged, so bound views refresh when NLiveUpdateWrapper's callback writes
 * progress and results. Instances are built from native product records by
 * NLiveUpdateWrapper.ConvertItem. InfoPtr carries the native record's identifier back to
 * SetDownloadProduct.
 */
using System;
using System.ComponentModel;

namespace TalriZa.LiveUpdate
{
    /// <summary>
    /// Local Product Info
    /// </summary>
    public class LiveUpdateProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Native record identifier copied from pInfoID; it stays IntPtr.Zero until set, and
        /// SetDownloadProduct refuses a product whose pointer is zero.
        /// </summary>
        private IntPtr infoPtr = IntPtr.Zero;
        private string currentVersion;             // 当前版本
        private string newestVersion;              // 最新版本
        private string releaseNotesURL;            // 更新说明地址
        /// <summary>
        /// Filled from the native record's dPackageSize, in whatever units the native library
        /// reports.
        /// </summary>
        private double packageSize;                // 包体积
        /// <summary>
        /// Updated from dDownLoadSize by the progress callback, in the same units as PackageSize.
        /// </summary>
        private double downloadedSize;             // 已下载体积
        /// <summary>
        /// Percentage written by the progress callback, which truncates to a whole number before
        /// assigning, so 33.3 arrives as 33.
        /// </summary>
        private double progress;                   // 下载进度
        private bool isSetupPackage;               // true--全量安装包，false--升级包
        private bool isDownloadSuccess;            // 已下载成功
        private bool isSkipVersion;                // 忽略此版本

        /// <summary>
        /// This versioin is specified to skip
        /// </summary>
        public bool IsSkipVersion
        {
            get { return isSkipVersion; }
            // Unlike most setters here, this one does not raise PropertyChanged, so a bound view
            // is not told when the skip flag changes.
            set { isSkipVersion = value; }
        }
        /// <summary>
        /// Get Setup or Patch Package
        /// </summary>
        public bool IsSetupPackage
        {
            get { return isSetupPackage; }
            set
            {
                // ConvertItem sets this only for Setup or Patch records; for any other update type
                // it keeps its default of false.
                isSetupPackage = value;
                OnPropertyChanged("IsSetupPackage");
            }
        }
        /// <summary>
        /// Is Download Succeed
        /// </summary>
        public bool IsDownloadSuccess
        {
            get { return isDownloadSuccess; }
            set 
            { 
                isDownloadSuccess = value;
                OnPropertyChanged("IsDownloadSuccess");
            }
        }
        /// <summary>
        /// Current Version
        /// </summary>
        public string CurrentVersion
        {
            get { return currentVersion; }
            set
            {
                currentVersion = value;

                OnPropertyChanged("CurrentVersion");
            }
        }
        /// <summary>
        /// Newest version
        /// </summary>
        public string NewestVersion
        {
            get { return newestVersion; }
            set
            {
                newestVersion = value;
                OnPropertyChanged("NewestVersion");
            }
        }
        /// <summary>
        /// Release Notes Address
        /// </summary>
        public string ReleaseNotesURL
        {
            get { return releaseNotesURL; }
            set
            {
                releaseNotesURL = value;
                OnPropertyChanged("ReleaseNotesURL");
            }
        }
        /// <summary>
        /// Package size
        /// </summary>
        public double PackageSize
        {
            get { return packageSize; }
            set
            {
                packageSize = value;
                OnPropertyChanged("PackageSize");
            }
        }

        /// <summary>
        /// Downloaded size
        /// </summary>
        public double DownloadedSize
        {
            get { return downloadedSize; }
            set 
            { 
                downloadedSize = value;
                OnPropertyChanged("DownloadedSize");
            }
        }

        /// <summary>
        /// Download percentage set by NLiveUpdateWrapper's progress callback; it raises
        /// PropertyChanged so a bound progress bar updates.
        /// </summary>
        public double Progress
        {
            get { return progress; }
            set 
            { 
                progress = value;
                OnPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Native handle for this product's record; setting it raises no notification, and this
        /// class never frees it.
        /// </summary>
        public IntPtr InfoPtr
        {
            get { return infoPtr; }
            set { infoPtr = value; }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; each name string must match its property
        /// name exactly, or bindings ignore the change.
        /// </summary>
        private void OnPropertyChanged(String info)
        {
            // Copies the event to a local so that a handler removed by another thread between the
            // null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
