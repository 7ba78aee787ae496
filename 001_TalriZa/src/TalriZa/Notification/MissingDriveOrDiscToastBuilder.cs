/*
 * Builds the toast shown when a backup job is cancelled because its source drive or disc is
 * unavailable. The constructor stores the job name and reads the XML template from the
 * application's resources, picking the Windows 10 variant when the base class's isWin10 flag is
 * set. The Create methods then replace the bracketed tokens with localized strings and the job
 * name.
 */
using System.IO;
using System.Windows;

using Utilities.Extensions;
using Utilities.Common;

using BIUCore.Models;
using BIUCore.Error;

namespace TalriZa.Notification
{
    class MissingDriveOrDiscToastBuilder : BaseToastBuilder
    {
        string jobName = string.Empty;
        const string PLACEHOLDER_JOBNAME = "JOB_NAME";
        const string PLACEHOLDER_TITLE = "IDS_NOTIFICATION_MISSINGDRIVEORDISC_TITLE";
        const string PLACEHOLDER_CONTENT = "IDS_NOTIFICATION_MISSINGDRIVEORDISC_CONTENT";

        internal MissingDriveOrDiscToastBuilder(string jobName, bool? isWin10OrLater = null) : base(isWin10OrLater)
        {
            this.jobName = jobName;
            // The Windows 10 template sits in a Win10 subfolder beside the normal one and has the
            // same file name.
            using (StreamReader sr = new StreamReader(Application.GetResourceStream(new System.Uri("pack://application:,,,/TalriZa;component/Template/Notification/" + (isWin10 ? @"Win10/" : string.Empty) + "MissingDriveOrDiscTemplate.xml", System.UriKind.Absolute)).Stream))
            {
                ContentTemplate = sr.ReadToEnd();
            }
        }

        protected override string CreateWin10Content()
        {
            if (ContentTemplate.IsNullOrEmpty()) return null;

            // Localized strings are inserted before [JOB_NAME] is replaced, so any [JOB_NAME]
            // token they carry is filled in as well.
            return ContentTemplate.Replace("[IDS_NOTIFICATION_MISSINGDRIVEORDISC_TITLE]", ResourceProvider.LoadString(PLACEHOLDER_TITLE))
                .Replace("[IDS_NOTIFICATION_MISSINGDRIVEORDISC_CONTENT]", ResourceProvider.LoadString(PLACEHOLDER_CONTENT))
                .Replace("[IDS_OK]", ResourceProvider.LoadString(PLACEHOLDER_OK))
                .Replace("[PLACEHOLDER_IMAGE_APPLOGOOVERRIDE]", NotificationResourcesHelper.LogoOverrideFailedImgPath)
                .Replace("[JOB_NAME]", jobName);
        }

        protected override string CreateNormalTitle()
        {
            // Returns null when the base class cannot build the normal notification document; an
            // empty Title node yields an empty string instead.
            if (!CreateXmlDocForNormalNotification()) return null;
            string titleRaws = normalNotificationDoc.SelectSingleNode(@"Toast/Title").InnerText;
            if (!titleRaws.IsNullOrEmpty()) return titleRaws.Replace("[IDS_NOTIFICATION_MISSINGDRIVEORDISC_TITLE]", ResourceProvider.LoadString(PLACEHOLDER_TITLE)).Replace("[JOB_NAME]", jobName);
            return string.Empty;
        }

        protected override string CreateNormalContent()
        {
            // Follows the same rules as the title, reading the Content node.
            if (!CreateXmlDocForNormalNotification()) return null;
            string contentRaws = normalNotificationDoc.SelectSingleNode(@"Toast/Content").InnerText;
            if (!contentRaws.IsNullOrEmpty()) return contentRaws.Replace("[IDS_NOTIFICATION_MISSINGDRIVEORDISC_CONTENT]", ResourceProvider.LoadString(PLACEHOLDER_CONTENT)).Replace("[JOB_NAME]", jobName);
            return string.Empty;
        }
    }
}
