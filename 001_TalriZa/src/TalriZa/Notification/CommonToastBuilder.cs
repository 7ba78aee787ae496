/*
 * Builds a notification from a title and content string given by the caller. The constructor loads
 * an XML template from the application resources, taking it from the Win10 folder when the base
 * class chose the Windows 10 form. For Windows 10 the whole template is filled by replacing
 * bracketed tokens; otherwise the Title and Content elements of the parsed template are filled one
 * by one.
 */
using System;
using System.Windows;
using Utilities.Common;

namespace TalriZa.Notification
{
    class CommonToastBuilder : BaseToastBuilder
    {
        private const string PLACEHOLDER_TITLE = "TITLE";
        private const string PLACEHOLDER_CONTENT = "CONTENT";

        private readonly string realTitle;
        private readonly string realContent;

        #region Constructor Method

        internal CommonToastBuilder(string title, string content, bool? isWin10OrLater = null) : base(isWin10OrLater)
        {
            this.realTitle = title;
            this.realContent = content;

            // isWin10 is already set here because the base constructor runs first; with true the
            // template comes from .../Template/Notification/Win10/CommonToastTemplate.xml.
            using (System.IO.StreamReader sReader = new System.IO.StreamReader(
                Application.GetResourceStream(new Uri("pack://application:,,,/TalriZa;component/Template/Notification/" + (isWin10 ? "Win10/" : string.Empty) + "CommonToastTemplate.xml", UriKind.Absolute)).Stream))
            {
                this.ContentTemplate = sReader.ReadToEnd();
            }
        }

        #endregion

        protected override string CreateWin10Content()
        {
            if (string.IsNullOrEmpty(this.ContentTemplate))
            {
                return null;
            }

            // String.Replace with a null value removes the token, so a null title leaves [TITLE]
            // empty instead of throwing.
            return this.ContentTemplate
                .Replace("[TITLE]", realTitle)
                .Replace("[CONTENT]", realContent)
                .Replace("[IDS_OK]", ResourceProvider.LoadString(PLACEHOLDER_OK))
                .Replace("[PLACEHOLDER_IMAGE_APPLOGOOVERRIDE]", NotificationResourcesHelper.LogoOverrideReminderImgPath);
        }

        protected override string CreateNormalTitle()
        {
            if (CreateXmlDocForNormalNotification() == false)
                return null;

            var titleNode = this.normalNotificationDoc.SelectSingleNode("Toast/Title");

            string titleUI = titleNode.InnerText;
            // An empty Title element gives string.Empty rather than null, and the base class keeps
            // that value.
            if (!string.IsNullOrEmpty(titleUI))
            {
                return titleUI.Replace("[TITLE]", realTitle);
            }

            return string.Empty;
        }

        protected override string CreateNormalContent()
        {
            if (CreateXmlDocForNormalNotification() == false)
                return null;

            var contentNode = this.normalNotificationDoc.SelectSingleNode("Toast/Content");

            string contentUI = contentNode.InnerText;
            if (!string.IsNullOrEmpty(contentUI))
            {
                return contentUI.Replace("[CONTENT]", realContent);
            }

            return string.Empty;
        }
    }
}
