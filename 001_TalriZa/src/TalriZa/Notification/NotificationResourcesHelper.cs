/*
 * Copies the failed and reminder icons from the theme assembly's embedded resources into the
 * application's resource folder, so that toast templates can refer to them by file path. Init sets
 * both path properties and copies each file, while Uninit does nothing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using Utilities.Common;

namespace TalriZa.Notification
{
    internal static class NotificationResourcesHelper
    {
        internal const string FILENAME_NOTIFICATION_LOGOOVERRIDE_FAILED = "Common_Icon_Failed.png";
        internal const string FILENAME_NOTIFICATION_LOGOOVERRIDE_REMINDER = "Common_Icon_Reminder.png";

        /// <summary>
        /// Set by Init even when the copy fails; MissingDriveOrDiscToastBuilder puts it into the
        /// Windows 10 template's logo token.
        /// </summary>
        internal static string LogoOverrideFailedImgPath { get; private set; }

        internal static string LogoOverrideReminderImgPath { get; private set; }

        internal static void Init()
        {
            CreateLocalResources();
        }

        internal static void Uninit()
        {
            // 当前不考虑删除
        }

        private static void CreateLocalResources()
        {
            LogoOverrideFailedImgPath = Path.Combine(FolderDefine.ResourceFolder, FILENAME_NOTIFICATION_LOGOOVERRIDE_FAILED);
            CopyResource(new Uri($@"pack://application:,,,/TalriZa.Theme;Component/Resources/Default/Images/Common/{FILENAME_NOTIFICATION_LOGOOVERRIDE_FAILED}"), LogoOverrideFailedImgPath);
            LogoOverrideReminderImgPath = Path.Combine(FolderDefine.ResourceFolder, FILENAME_NOTIFICATION_LOGOOVERRIDE_REMINDER);
            CopyResource(new Uri($@"pack://application:,,,/TalriZa.Theme;Component/Resources/Default/Images/Common/{FILENAME_NOTIFICATION_LOGOOVERRIDE_REMINDER}"), LogoOverrideReminderImgPath);
        }

        private static bool CopyResource(Uri uri, string targetFilePath)
        {
            // Returns false for a null URI, an empty path or any exception. It returns true when
            // the file already exists, in which case the file is left untouched, and also when the
            // resource is not found.
            if (null == uri || string.IsNullOrEmpty(targetFilePath)) return false;

            try
            {
                // ttp://msdn.microsoft.com/en-us/library/aa970069.aspx(详细参考地址，Extracting Resources from an Assembly)
                if (!File.Exists(targetFilePath))
                {
                    //使用Pack URI自动引用资源文件
                    StreamResourceInfo info = Application.GetResourceStream(uri);
                    if (null != info)
                    {
                        // The resource is read into a buffer sized to the stream length and then
                        // written out in a single call.
                        Stream stream = info.Stream;
                        byte[] datas = new byte[stream.Length];
                        stream.Read(datas, 0, datas.Length);
                        // OpenOrCreate with Write access creates the file here, since the check
                        // above found that it does not exist.
                        FileStream fs = System.IO.File.Open(targetFilePath, FileMode.OpenOrCreate, FileAccess.Write);
                        fs.Write(datas, 0, datas.Length);
                        fs.Flush();
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                NLogger.LogHelper.UILogger.Debug(ex);
                return false;
            }

            return true;
        }
    }
}
