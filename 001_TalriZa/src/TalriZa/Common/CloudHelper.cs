/*
 * Builds links to the cloud web site and default cloud storage paths for the desktop app.
 * GetShortenerUrl turns an enum keyword into a path under the configured web URL and appends query
 * parameters taken from the signed-in account, the current UI culture and, for the register link,
 * fixed campaign tags. GetRootPath and GetDefaultPath compose storage paths from a localized cloud
 * name and the machine's host name. BrowseFolder opens a modal folder browser over the cloud
 * explorer's default data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TalriZa.ViewModels;
using System.Diagnostics;
using TalriZa.FileExplorerDatas;
using ZennoRo;
using System.Net;

namespace TalriZa.Common
{
    public static class CloudHelper
    {

        /// <summary>
        /// Each member name becomes the last path segment of a short link once underscores are
        /// turned into hyphens.
        /// </summary>
        public enum ShortenerUrlKeyword
        {
            login,
            register,
            reset_password,
            account,
            upgrade,
            webclient,
            download,
            download_android,
            download_gm,
            video_welcome,
            terms,
            privacy,
            support_tutorials,
            
        }

        public static string GetShortenerUrl(ShortenerUrlKeyword eKeyword, bool sessionID = true, bool language = false)
        {
            string keyword = eKeyword.ToString();
            if (string.IsNullOrEmpty(keyword))
            {
                throw new ArgumentNullException("Please input the Url Keyword defined in ShortenerUrlKeyword.");
            }
            // Enum names cannot contain hyphens but the link paths do, so reset_password yields
            // "r/reset-password".
            keyword = keyword.Replace('_', '-');

            StringBuilder link = new StringBuilder();
            // The session id is added only when the caller asks for it and an account exists, is
            // signed in and has a non-empty SessionID; otherwise the link is built without it.
            if (sessionID && DataManager.MyCloudInstance.MyAccount != null
                && DataManager.MyCloudInstance.MyAccount.IsSignedIn && !string.IsNullOrEmpty(DataManager.MyCloudInstance.MyAccount.SessionID ))
            {
                // The builder starts empty, so the first parameter added gets "?" and every later
                // one gets "&".
                link.Append(link.Length == 0 ? "?" : "&");
                link.Append("sid=");
                link.Append(DataManager.MyCloudInstance.MyAccount.SessionID);
            }
            // The locale value is the culture's ToString form, such as "en-US".
            if (language && System.Threading.Thread.CurrentThread != null && System.Threading.Thread.CurrentThread.CurrentUICulture !=null 
                && !string.IsNullOrEmpty(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString()))
            {
                link.Append(link.Length == 0 ? "?" : "&");
                link.Append("locale=");
                link.Append(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString());
            }
            // Only the register link carries the fixed tracking parameters, placed after sid and
            // locale if those were added.
            if (eKeyword == ShortenerUrlKeyword.register)
            {
                link.Append(link.Length == 0 ? "?" : "&");
                link.Append("utm_source=NBIU%20PC&utm_medium=link&utm_term=Sign%20up%20now%20to%20get%205GB%20free%20online%20storage&utm_campaign=NBIU%20PC%20signup");
            }
            // The base URL is joined with no separator added, so with sid "abc" and no locale,
            // register gives CloudWebUrl + "r/register?sid=abc&utm_source=...".
            string url = App.SafeSettings.CloudWebUrl + "r/" + keyword + link.ToString();

            return url;
        }

        public static string BrowseFolder(string title, string defaultPath = null)
        {
            string path = null;

            // The folder browser is fed the cloud explorer's default data set rather than the
            // local file system.
            IFileExplorerDataSource fileExplorerDataSource = new CloudExplorerDataFactory();
            List<FileExplorerData> data = fileExplorerDataSource.InitDefaultDataSource(null, false);

            WindowFolderBrowser browserWindow = new WindowFolderBrowser(data);            
            browserWindow.ShowDialog();

            return path;
        }

        public static string GetRootPath()
        {
            // The trailing backslash lets callers append a folder name directly after the
            // localized cloud name.
            return UtilityFunctions.LoadString("IDS_ELLEMEX_CLOUD_NAME") +"\\";
        }

        /// <summary>
        /// Gives "&lt;cloud name&gt;\Ellemex TalriZa\&lt;host name&gt;"; if reading the name or the
        /// host lookup throws, the warning is traced and a fixed two-folder path without the host
        /// name is returned instead.
        /// </summary>
        public static string GetDefaultPath()
        {
            string targetPath = null;
            try
            {
                targetPath = System.IO.Path.Combine(GetRootPath(), "Ellemex TalriZa", Dns.GetHostName());
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
                targetPath = System.IO.Path.Combine("Ellemex Online Storage", "Ellemex TalriZa");
            }
            return targetPath;
        }
    }



}
