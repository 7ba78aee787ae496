/*
 * Wraps a native live-update manager handle and drives the update flow. Init creates the handle,
 * and DownloadConfigFile fetches the configuration. GetLiveUpdateProduct reads the native product
 * records and returns the first App product as a LiveUpdateProduct. SetDownloadProduct selects a
 * product, then Download and Launch run the native steps asynchronously. Progress and results
 * arrive through LiveUpdateCallback, which writes into the product passed to SetDownloadProduct,
 * so that call must come before Download. Handle-based methods return false or null while the
 * handle is zero, and Destory, also run by the finalizer, releases the handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;

namespace TalriZa.LiveUpdate
{
    class NLiveUpdateWrapper
    {
        /// <summary>
        /// Native manager handle from NLiveUpdate_CreateEx; IntPtr.Zero means it was never created
        /// or has been destroyed.
        /// </summary>
        private IntPtr hMgt = IntPtr.Zero;        
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays referenced; a delegate
        /// passed only as an argument could be garbage-collected while native code still calls it.
        /// </summary>
        private FUNCUPDATECALLBACK fnCallback;
        /// <summary>
        /// Product chosen by SetDownloadProduct; the progress and downloaded callbacks write
        /// Progress, DownloadedSize and IsDownloadSuccess into it.
        /// </summary>
        private LiveUpdateProduct curProductInfo;
        /// <summary>
        /// Collects every record read successfully by GetLiveUpdateProduct, up to the App record
        /// where reading stops; the list is only appended to.
        /// </summary>
        private IList<NPRODUCTUPDATEINFO> allUpdateProduct 
            = new List<NPRODUCTUPDATEINFO>();
        /// <summary>
        /// Latest outcome reported by the ConnectUrlFinished or ProductDownloaded callbacks.
        /// </summary>
        private bool isDownloadedSuccess = false;
        public NLiveUpdateWrapper()
        {
            fnCallback = new FUNCUPDATECALLBACK(LiveUpdateCallback);
        }

        public bool Init(bool isNTService)
        {
            // User data is IntPtr.Zero; the callback reaches this instance's state through the
            // delegate bound to it, not through pUserData.
            hMgt = NativeAPI.NLiveUpdate_CreateEx(isNTService, IntPtr.Zero, fnCallback);
            return (hMgt != IntPtr.Zero);
        }

        /// <summary>
        /// 检查网络环境
        /// </summary>
        /// <returns>true表示网络正常</returns>
        public bool CheckNetwork()
        {
            int result = NativeAPI.NLiveUpdate_CheckNetwork();
            // Only a 0 result counts as a working network; any other value returns false.
            if (result == 0) // 有网络
                return true;

            // 检测到当前没有网络环境，fatal !!!
            return false;
        }

        /// <summary>
        /// 下载配置文件
        /// </summary>
        /// <returns>yes or no</returns>
        public bool DownloadConfigFile()
        {
            if (hMgt == IntPtr.Zero)
                return false;

            return NativeAPI.NLiveUpdate_DownloadConfigFile(hMgt);
        }

        /// <summary>
        /// 获取Live Update Product Info
        /// </summary>
        public LiveUpdateProduct GetLiveUpdateProduct()
        {
            if (hMgt != IntPtr.Zero)
            {
                int total = NativeAPI.NLiveUpdate_GetUpdateProductsCount(hMgt);
                if (total > 0)
                {
                    // Reads records in index order and stops at the first App record. If no record
                    // is an App, the count is 0 or negative, or the handle is zero, the method
                    // returns null.
                    for (int i = 0; i < total; ++i)
                    {
                        NPRODUCTUPDATEINFO prodInfo = new NPRODUCTUPDATEINFO();
                        int result = NativeAPI.NLiveUpdate_GetUpdateProductByIndex(hMgt, i, ref prodInfo);
                        // A nonzero result skips that index, and the loop moves on to the next
                        // record.
                        if (result == 0)
                        {
                            // clone
                            allUpdateProduct.Add(prodInfo);
                            // 找到 App
                            if (prodInfo.eProductType == enumProductType.enumProductType_App)
                            {
                                return ConvertItem(prodInfo);
                            }
                        }
                    }
                }
            }
 
            return null;
        }

        /// <summary>
        /// 设置准备下载的产品信息
        /// </summary>
        /// <param name="product">产品信息</param>
        public bool SetDownloadProduct(LiveUpdateProduct product)
        {
            if (hMgt == IntPtr.Zero)
            {
                return false;
            }

            curProductInfo = product;
            // curProductInfo is replaced even when InfoPtr is zero and false is returned, so later
            // callbacks still write into this product.
            if (product.InfoPtr != IntPtr.Zero)
            {
                NativeAPI.NLiveUpdate_SetUpdateProduct(hMgt, product.InfoPtr);
                return true;
            }

            return false;
        }
        public bool Download()
        {
            if (hMgt == IntPtr.Zero)
            {
                return false;
            }

            // Passes true for bASync, so progress and the final outcome come later through
            // LiveUpdateCallback rather than through this return value.
            int result = NativeAPI.NLiveUpdate_DownloadProductsEx(hMgt, true);
            if (result == 0)
            { 
                return true;
            }

            return false;
        }

        public bool Launch()
        {
            if (hMgt == IntPtr.Zero)
            {
                return false;
            }

            // Also requests the asynchronous form; only a 0 result counts as success.
            int result = NativeAPI.NLiveUpdate_LaunchProductsEx(hMgt, true);
            return (result == 0);
        }

        public bool Cancel()
        {
            // With no handle there is nothing to cancel, so true is returned below.
            if (hMgt != IntPtr.Zero)
            {
                return NativeAPI.NLiveUpdate_Cancel(hMgt);
            }

            return true;
        }
        
        /// <summary>
        /// Call Back
        /// </summary>
        public int LiveUpdateCallback(IntPtr pUserData, int lCallBackType, IntPtr pParam1, IntPtr pParam2)
        {
            // Casts the raw code to the enum; codes not matched by a case fall to the default
            // branch and change nothing.
            enumDownloadCallback callbackType = (enumDownloadCallback)lCallBackType;
            switch (callbackType)
            {
                case enumDownloadCallback.enumDownloadCallback_ConnectUrlStart:
                    {
                        NCONNECTURLINFO urlInfoStart = (NCONNECTURLINFO)Marshal.PtrToStructure(pParam1, typeof(NCONNECTURLINFO));
                    }
                    break;
                case enumDownloadCallback.enumDownloadCallback_ConnectUrlFinished:
                    {
                        NCONNECTURLINFO urlInfoEnd = (NCONNECTURLINFO)Marshal.PtrToStructure(pParam1, typeof(NCONNECTURLINFO));
                        // The connection counts as successful when the code is either OK or
                        // enumHasDownloaded; any other code marks it failed.
                        if (urlInfoEnd.eErrorCode != enumUpdateErrorCode.enumUpdateErrorCodeOK && urlInfoEnd.eErrorCode != enumUpdateErrorCode.enumHasDownloaded)
                        {
                            isDownloadedSuccess = false;
                        }
                        else
                        {
                            isDownloadedSuccess = true;
                        }
                    }
                    break;
                case enumDownloadCallback.enumDownloadCallback_DownloadProgress:
                    {
                        NDOWNLOADEDINFO progress = (NDOWNLOADEDINFO)Marshal.PtrToStructure(pParam1, typeof(NDOWNLOADEDINFO));
                        // 更新进度条
                        if (progress.dTotalSize > 0)
                        {
                            // The total-size check above avoids dividing by zero. Example: 2.5
                            // downloaded of 10 gives 25, and 1 of 3 gives 33.33, which the long
                            // cast truncates to 33.
                            long curProgress = (long)(progress.dDownLoadSize / progress.dTotalSize * 100);

                            // Writes into the product given to SetDownloadProduct, raising
                            // PropertyChanged for Progress and then DownloadedSize.
                            curProductInfo.Progress = curProgress; 
                            curProductInfo.DownloadedSize = progress.dDownLoadSize;
                        }
                        
                    }
                    break;
                case enumDownloadCallback.enumDownloadCallback_ProductDownloaded:
                    {
                        // Only this case copies its outcome onto the product; the
                        // ConnectUrlFinished outcome stays in the private field.
                        NDOWNLOADEDINFO finish = (NDOWNLOADEDINFO)Marshal.PtrToStructure(pParam1, typeof(NDOWNLOADEDINFO));
                        if (finish.lErrorCode != 0 && finish.lErrorCode != 3) // 3表示已经存在
                        {
                            isDownloadedSuccess = false;
                        }
                        else
                        {
                            isDownloadedSuccess = true;
                        }

                        curProductInfo.IsDownloadSuccess = isDownloadedSuccess;
                    }
                    break;
                case enumDownloadCallback.enumDownloadCallback_ProductStartLaunch:
                    {
                        // Start Launch
                        NLAUNCHINFO info = (NLAUNCHINFO)Marshal.PtrToStructure(pParam1, typeof(NLAUNCHINFO));
                    }
                    break;
                case enumDownloadCallback.enumDownloadCallback_ProductLaunched:
                    {
                        // Start Finish
                        NLAUNCHINFO info = (NLAUNCHINFO)Marshal.PtrToStructure(pParam1, typeof(NLAUNCHINFO));

                    }
                    break;
                case enumDownloadCallback.enumDownloadCallback_LaunchFinished:
                    break;
                default: break;
            }

            // Returns 0 to the native caller for every callback type.
            return 0;
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Destory()
        {
            if (hMgt != IntPtr.Zero)
            {
                NativeAPI.NLiveUpdate_Destory(hMgt);
            }

            // The handle is zeroed after release, so a second Destory, or the finalizer after an
            // explicit call, does not destroy it twice.
            hMgt = IntPtr.Zero;
        }

        /// <summary>
        /// Releases the native handle if Destory was not called; it runs on the finalizer thread at
        /// a time the garbage collector chooses.
        /// </summary>
        ~NLiveUpdateWrapper()
        {
            Destory();
        }

        /// <summary>
        /// NT Services Get Current Session SID
        /// </summary>
        public static string NTGetUserSID(ref string userDomain)
        {
            Trace.WriteLine("NTGetUserSID===");
            // 512-character buffers receive the SID and domain, written as UTF-16 strings by the
            // native call.
            StringBuilder sidStr = new StringBuilder(512);
            StringBuilder domain = new StringBuilder(512);
            int result = NativeAPI.NLiveUpdate_NTServicesGetCurrentSessionSID(sidStr, domain);
            if (result == 0)
            {
                string sid = sidStr.ToString();
                userDomain = domain.ToString();
                return sid;
            }
            
            // On a nonzero result, returns an empty string and leaves userDomain unchanged.
            return string.Empty;
        }

        /// <summary>
        /// NT Services Launch App As User
        /// </summary>
        public static bool NTLaunchAsUser(string workingDir, string exeFullPath, string cmdLine)
        {
            // Passes the three strings as UTF-16 and returns true only when the native call
            // returns 0.
            int r = NativeAPI.NLiveUpdate_NTLaunchAsUser(
                workingDir,
                exeFullPath,
                cmdLine);
            if (r == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Convert NPRODUCTUPDATEINFO into local Product
        /// </summary>
        LiveUpdateProduct ConvertItem(NPRODUCTUPDATEINFO info)
        {
            // Copies size, release-notes link, both versions and the native record pointer;
            // download state, Progress and IsSkipVersion keep their defaults.
            LiveUpdateProduct pro = new LiveUpdateProduct();
            pro.PackageSize = info.dPackageSize;
            pro.ReleaseNotesURL = info.szReleaseNotesURL;
            pro.NewestVersion = info.szNewestVersion;
            pro.CurrentVersion = info.szCurrentVersion;
            pro.InfoPtr = info.pInfoID;
            
            if (info.eUpdateType == enumUpdateType.enumUpdateType_Setup)
            {
                pro.IsSetupPackage = true;
            }
            else if (info.eUpdateType == enumUpdateType.enumUpdateType_Patch)
            {
                pro.IsSetupPackage = false;
            }

            return pro;
        }
    }
}
