/*
 * Builds the notification telling the user that backup jobs have not run for a set duration. The
 * constructor stores the job list and the duration and loads the XML template, from the Win10
 * folder when the Windows 10 form was chosen. The text is made of localized resource strings
 * looked up by key, then the job count and the duration; on Windows 10 all template tokens are
 * replaced in one chain, otherwise the Title and Content elements of the parsed template are
 * filled one by one.
 */
using BIUCore.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using ZennoRo;
using StringConstant = Utilities.Common.StringConstant;
using Utilities.Common;
using Utilities.Extensions;

namespace TalriZa.Notification
{
    internal class JobHavenotRunningToastBuilder : BaseToastBuilder
    {
        private const string PLACEHOLDER_JOB_COUNT = "JOB_COUNT";
        private const string PLACEHOLDER_PRESET_DAYS_COUNT = "PRESET_DAYS_COUNT";
        private const string PLACEHOLDER_TITLE = "IDS_NOTIFICATION_JOBHAVENOTRUNNING_LONGTIME_TITLE";
        private const string PLACEHOLDER_CONTENT = "IDS_NOTIFICATION_JOBHAVENOTRUNNING_LONGTIME_CONTENT";
        private readonly int durationOfNotRunningInMilliseconds;
        /// <summary>
        /// Only its Count is read, and the list may be null.
        /// </summary>
        private IList<BackupJob> backupJobs;

        internal JobHavenotRunningToastBuilder(IList<BackupJob> backupJobs, int durationOfNotRunningInMilliseconds ,bool? isWin10OrLater = null):base(isWin10OrLater)
        {
            this.backupJobs = backupJobs;
            this.durationOfNotRunningInMilliseconds = durationOfNotRunningInMilliseconds;

            // Runs after the base constructor, so isWin10 is settled before the template path is
            // chosen.
            using (StreamReader sReader = new StreamReader(
                Application.GetResourceStream(new Uri("pack://application:,,,/TalriZa;component/Template/Notification/" 
                + (isWin10 ? "Win10/" : string.Empty) 
                + "JobHavenotRunningTemplate.xml", UriKind.Absolute)).Stream))
            {
                this.ContentTemplate = sReader.ReadToEnd();
            }
        }

        protected override string CreateWin10Content()
        {
            if (CommonProvider.IsNullOrEmpty(this.ContentTemplate))
            {
                return null;
            }

            // The localized strings are inserted before the count tokens are replaced, so any
            // [JOB_COUNT] or [PRESET_DAYS_COUNT] inside them is filled as well; swapping the order
            // would leave those tokens in the text.
            return this.ContentTemplate
                .Replace("[IDS_NOTIFICATION_JOBHAVENOTRUNNING_LONGTIME_TITLE]", ResourceProvider.LoadString(PLACEHOLDER_TITLE))
                .Replace("[IDS_NOTIFICATION_JOBHAVENOTRUNNING_LONGTIME_CONTENT]", ResourceProvider.LoadString(PLACEHOLDER_CONTENT))
                .Replace("[IDS_OK]", ResourceProvider.LoadString(PLACEHOLDER_OK))
                .Replace("[PLACEHOLDER_IMAGE_APPLOGOOVERRIDE]", NotificationResourcesHelper.LogoOverrideReminderImgPath)
                .Replace("[JOB_COUNT]", this.backupJobs?.Count.ToString())
                .Replace("[PRESET_DAYS_COUNT]", this.durationOfNotRunningInMilliseconds.ToString());
        }

        protected override string CreateNormalTitle()
        {
            if (CreateXmlDocForNormalNotification() == false)
                return null;

            var titleNode = this.normalNotificationDoc.SelectSingleNode("Toast/Title");

            string titleUI = titleNode.InnerText;
            if (!CommonProvider.IsNullOrEmpty(titleUI))
            {
                // The title takes only the localized title string; no counts are put into it.
                return titleUI.Replace("[IDS_NOTIFICATION_JOBHAVENOTRUNNING_LONGTIME_TITLE]", ResourceProvider.LoadString(PLACEHOLDER_TITLE));
            }

            return string.Empty;
        }

        protected override string CreateNormalContent()
        {
            if (CreateXmlDocForNormalNotification() == false)
                return null;

            var contentNode = this.normalNotificationDoc.SelectSingleNode("Toast/Content");

            string contentUI = contentNode.InnerText;
            // An empty Content element gives string.Empty rather than null.
            if (!CommonProvider.IsNullOrEmpty(contentUI))
            {
                // With three jobs [JOB_COUNT] becomes "3"; with a null list the count is null and
                // Replace removes the token.
                return contentUI.Replace("[IDS_NOTIFICATION_JOBHAVENOTRUNNING_LONGTIME_CONTENT]", ResourceProvider.LoadString(PLACEHOLDER_CONTENT))
                    .Replace("[JOB_COUNT]", this.backupJobs?.Count.ToString())
                    .Replace("[PRESET_DAYS_COUNT]", this.durationOfNotRunningInMilliseconds.ToString());
            }

            return string.Empty;
        }
    }
}
