/*
 * Declares the exports of NLiveUpdateService.dll and the callback signature that library invokes,
 * for use by NLiveUpdateWrapper. Every import uses the StdCall convention. Bool parameters and
 * returns marked I1 are marshaled as single bytes rather than the default four-byte BOOL, and
 * string parameters as UTF-16. Most functions take the manager handle returned by
 * NLiveUpdate_Create or NLiveUpdate_CreateEx; the network check and the two NT service helpers do
 * not.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalriZa.LiveUpdate
{
    /// <summary>
    /// Native code calls this through a function pointer with the user-data pointer, a numeric
    /// callback type and two parameters; the wrapper reads pParam1 as a structure chosen by that
    /// type and returns 0.
    /// </summary>
    public delegate int FUNCUPDATECALLBACK(IntPtr pUserData, int lCallBackType, IntPtr pParam1, IntPtr pParam2);

    /// <summary>
    /// Static P/Invoke declarations only; the DLL is loaded on the first call to any of them, and a
    /// missing DLL then raises DllNotFoundException.
    /// </summary>
    public class NativeAPI
    {
        /// <summary>
        /// 检查网络环境
        /// </summary>
        [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        public extern static int NLiveUpdate_CheckNetwork();

        /// <summary>
        /// 创建管理实例
        /// </summary>
        [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        public extern static IntPtr NLiveUpdate_Create(IntPtr pUserData, FUNCUPDATECALLBACK pCallback);

        /// <summary>
        /// Same as NLiveUpdate_Create with an extra one-byte flag for running as an NT service;
        /// this is the form the wrapper's Init uses.
        /// </summary>
        [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        public extern static IntPtr NLiveUpdate_CreateEx([MarshalAs(UnmanagedType.I1)] bool bIsNTServices, IntPtr pUserData, FUNCUPDATECALLBACK pCallback);

        /// <summary>
        /// 下载配置文件
        /// </summary>
        [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public extern static bool NLiveUpdate_DownloadConfigFile(IntPtr hMgt);

        /// <summary>
        /// 取消所有操作
        /// </summary>
        [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public extern static bool NLiveUpdate_Cancel(IntPtr hMgt);

        /// <summary>
        /// 销毁
        /// </summary>
        [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        public extern static void NLiveUpdate_Destory(IntPtr hMgt);

        /// <summary>
        /// 获取所有可更新产品个数
        /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
        public extern static int NLiveUpdate_GetUpdateProductsCount(IntPtr hMgt);

         /// <param name="lIndex">0 ~ N-1</param>
         /// <param name="pProductInfo">返回的产品信息</param>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_GetUpdateProductByIndex(IntPtr hMgt, int lIndex, ref NPRODUCTUPDATEINFO pProductInfo);

         /// <summary>
         /// Receives the pInfoID value carried in LiveUpdateProduct.InfoPtr; the wrapper ignores
         /// the int it returns.
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_SetUpdateProduct(IntPtr hMgt, IntPtr pInfoID);

         /// <summary>
         /// 下载产品包
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_DownloadProducts(IntPtr hMgt);

         /// <summary>
         /// 启动产品安装程序
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_LaunchProducts(IntPtr hMgt);

         /// <summary>
         /// bASync is marshaled as a one-byte bool; the wrapper calls this and the launch form with
         /// true and treats a 0 return as success.
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_DownloadProductsEx(IntPtr hMgt, [MarshalAs(UnmanagedType.I1)] bool bASync);

         /// <summary>
         /// Launch counterpart of NLiveUpdate_DownloadProductsEx, with the same one-byte
         /// asynchronous flag and the same 0-means-success check in the wrapper.
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_LaunchProductsEx(IntPtr hMgt, [MarshalAs(UnmanagedType.I1)] bool bASync);

         /// <summary>
         /// NT服务获取当前登陆SID
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_NTServicesGetCurrentSessionSID([MarshalAs(UnmanagedType.LPWStr)] StringBuilder szSID,[MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDomainName);

         /// <summary>
         /// NT服务创建进程
         /// </summary>
         [DllImport("NLiveUpdateService.dll", CallingConvention = CallingConvention.StdCall)]
         public extern static int NLiveUpdate_NTLaunchAsUser([MarshalAs(UnmanagedType.LPWStr)] string szWorkingDir, [MarshalAs(UnmanagedType.LPWStr)] string szExeFullPath, [MarshalAs(UnmanagedType.LPWStr)] string szCndLine);
    }
}
