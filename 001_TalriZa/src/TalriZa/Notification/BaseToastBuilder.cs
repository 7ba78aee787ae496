/*
 * Builds the text of a notification in one of two forms, a Windows 10 form or an older form, fixed
 * by isWin10. Content and Title compute their value on first read through GetContent and GetTitle
 * and keep it; those dispatch on isWin10 to the virtual Create methods that derived classes
 * override. The older form parses ContentTemplate into normalNotificationDoc, so a derived
 * constructor must set ContentTemplate before Content or Title is read. Any exception from the
 * Create methods is logged and becomes a null result.
 */
using TalriZa.NLogger;
using BIUCore.Cloud;
using System;
using System.Xml;
using Utilities.Common;
using Utilities.Extensions;
using StringConstant = Utilities.Common.StringConstant;

namespace TalriZa.Notification
{
    class BaseToastBuilder
    {
        /// <summary>
        /// Raw template text, filled by derived constructors and read back through ContentTemplate.
        /// </summary>
        protected string contentTemplate;
        protected const string PLACEHOLDER_OK = "IDS_OK";
        protected const string PLACEHOLDER_IMAGE_APPLOGOOVERRIDE = "PLACEHOLDER_IMAGE_APPLOGOOVERRIDE";
        protected const string PLACEHOLDER_IMAGE_MAIN = "PLACEHOLDER_IMAGE_MAIN";

        /// <summary>
        /// Set once in the constructor and not changed after, so one builder produces only one
        /// form.
        /// </summary>
        protected bool isWin10 = false;
        /// <summary>
        /// Parsed template for the older form, created on first need and shared by title and
        /// content creation.
        /// </summary>
        protected XmlDocument normalNotificationDoc;

        public string ContentTemplate
        {
            get
            {
                return contentTemplate;
            }
            protected set
            {
                contentTemplate = value;
            }
        }

        protected string content = null;

        /// <summary>
        /// Get the notification content.
        /// </summary>
        public string Content
        {
            get 
            {
                // A null result from GetContent is stored as null, so the next read calls
                // GetContent again.
                if (content.IsNull())
                {
                    content = GetContent();
                }
                return content;
            }
        }

        protected string title = null;
        /// <summary>
        /// Get the notification title, if need it.
        /// </summary>
        public string Title
        {
            get 
            {
                if (title.IsNull())
                {
                    title = GetTitle();
                }
                return title;
            }
        }

        /// <summary>
        /// Create a ToastBuilder for showing the notification.
        /// </summary>
        /// <param name="isWin10OrLater">
        /// A value specifying whether running on Win 10 or later OS.
        /// If null, queries in real time; otherwise, just use the given value.
        /// </param>
        internal BaseToastBuilder(bool? isWin10OrLater = null)
        {
            if (isWin10OrLater.IsNull())
            {
                isWin10 = Utility.IsWin10;
            }
            else
            {
                isWin10 = (bool)isWin10OrLater;
            }
        }

        /// <summary>
        /// Get the title of the notification
        /// </summary>
        protected virtual string GetTitle()
        {
            try
            {
                // On Windows 10 the title is empty, so the whole toast text comes from Content.
                var title = isWin10 ? string.Empty : CreateNormalTitle();

                return title;
            }
            catch (Exception ex)
            {
                // Logging at debug level and returning null means a bad template gives a null
                // title instead of an exception at the caller.
                LogHelper.UILogger.Debug(ex);
                return null;
            }
        }

        /// <summary>
        /// Get the content of the notification
        /// </summary>
        protected virtual string GetContent()
        {
            try
            {
                return isWin10 ? CreateWin10Content() : CreateNormalContent();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
                return null;
            }
        }

        protected bool CreateXmlDocForNormalNotification()
        {
            // Without template text nothing is parsed and false is returned, and the derived
            // Create methods then return null.
            if(ContentTemplate.IsNullOrEmpty())
            {
                return false;
            }

            // The template is parsed only on the first call; later calls reuse the same document.
            if (normalNotificationDoc.IsNull())
            {
                normalNotificationDoc = new XmlDocument();
                normalNotificationDoc.LoadXml(ContentTemplate);
            }

            return true;
        }

        protected virtual string CreateWin10Content()
        {
            return null;
        }

        protected virtual string CreateNormalContent()
        {
            return null;
        }

        protected virtual string CreateNormalTitle()
        {
            return null;
        }       
    }
}
