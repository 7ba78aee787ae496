/*
 * Holds the XPath strings that locate the title and content nodes of normal toast templates.
 */
namespace TalriZa.Notification
{
    internal class NormalNotificationContentHelper
    {
        internal const string XPath_Content = @"Toast/Content";
        internal const string XPath_Title = @"Toast/Title";

        public NormalNotificationContentHelper() { 
        }
    }
}
