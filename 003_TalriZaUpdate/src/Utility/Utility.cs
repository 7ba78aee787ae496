/*
 * Static helpers for the updater. They look up resource strings and fall back to the key, check
 * whether a process named talriza is running, read the Caller value from "key:value" arguments,
 * build the UAC shield icon as a WPF image, and bring a window to the foreground.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using TalriZaUpdate.Model;
using Application = System.Windows.Application;

namespace TalriZaUpdate.Utility
{
    class Utility
    {
        /// <summary>得到资源中的字符串
        /// 
        /// </summary>
        public static string LoadString(string resource)
        {
            try
            {
                // With no running Application, a missing resource or a null key, the key itself is
                // returned. For example, LoadString("Title") returns "Title" when no such resource
                // exists.
                if (Application.Current != null)
                {
                    var obj = Application.Current.TryFindResource(resource);

                    if (obj != null)
                    {
                        obj = Application.Current.FindResource(resource);

                        return obj.ToString();
                    }
                }
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            return resource;
        }

        /// <summary>检查TalriZa主应用程序是否存在
        /// 
        /// </summary>
        public static bool DoesTalriZaAppExist()
        {
            var result = false;

            // The check is true if at least one running process has this name.
            Process[] processes = System.Diagnostics.Process.GetProcessesByName("talriza");
            result = (processes.Length > 0);

            return result;
        }

        /// <summary>得到参数中调用程序的信息
        /// 
        /// </summary>
        public static ApplicationCallerParamter GetApplicationCallerParamter(string[] paramters)
        {
            var para = new ApplicationCallerParamter();

            for (var index = 0; index < paramters.Length; index++)
            {
                var p = paramters[index];

                if (!String.IsNullOrEmpty(p))
                {
                    // Only arguments that split into exactly two parts count. "Caller:Background"
                    // sets CallerName to "Background", while "Caller:C:\x" splits into three parts
                    // and is skipped. Keys are matched with case, and a later Caller argument
                    // overwrites an earlier one.
                    string[] parameter = Regex.Split(p, ":");

                    if (2 == parameter.Length)
                    {
                        var key = parameter[0];
                        var value = parameter[1];

                        switch (key)
                        {
                            case "Caller":
                                para.CallerName = value;

                                break;
                        }
                    }
                }
            }

            return para;
        }

        /// <summary>获取UAC图标
        /// 
        /// </summary>
        public static BitmapSource GetUACIcon()
        {
            BitmapSource bs = null;

            if (Environment.OSVersion.Version.Major >= 6) // Windows Vista or higher
            {
                SHSTOCKICONINFO sii = new SHSTOCKICONINFO();
                sii.cbSize = (UInt32)Marshal.SizeOf(typeof(SHSTOCKICONINFO));

                // ThrowExceptionForHR throws if SHGetStockIconInfo returns a failure HRESULT. On
                // success, sii.hIcon holds a small shield icon.
                Marshal.ThrowExceptionForHR(UACAPI.SHGetStockIconInfo(SHSTOCKICONID.SIID_SHIELD, SHGSI.SHGSI_ICON | SHGSI.SHGSI_SMALLICON, ref sii));

                bs = (BitmapSource)Imaging.CreateBitmapSourceFromHIcon(sii.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                // The icon handle from the shell is destroyed after the BitmapSource has been
                // built from it.
                UACAPI.DestroyIcon(sii.hIcon);
            }
            else
            {
                // On systems older than major version 6, the shield comes from System.Drawing's
                // SystemIcons instead of the shell.
                bs = (BitmapSource)Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Shield.Handle,
                                                                       Int32Rect.Empty,
                                                                       System.Windows.Media.Imaging.BitmapSizeOptions.
                                                                           FromEmptyOptions());
            }

            return bs;
        }

        public static void BringWindowToTop(Window window)
        {
            try
            {
                var source = (HwndSource) PresentationSource.FromVisual(window);

                // A window that has no HwndSource yet, for example one that has never been shown,
                // is left as it is. Failures in the Win32 calls are ignored.
                if (source == null)
                {
                    return;
                }

                var handle = source.Handle;

                WinAPI.SetForegroundWindow(handle);

                WinAPI.SetFocus(handle);

            }
            catch
            {
            }
        }
    }
}
