// Stands in for the link to the live guide of Ellemex KnowHow PLUS, a separate program that is
// not part of this one: nothing reaches the guide, what would be sent to it is logged, and the
// guide is never reported on.
using System;
using TalriZa.NLogger;

namespace BIUCore.Models
{
    /// <summary>
    /// Tells the Ellemex live guide what the user does, and tells the user interface when the
    /// guide goes off.
    /// </summary>
    public class EllemexGuideHelper
    {
        private static readonly EllemexGuideHelper instance = new EllemexGuideHelper();

        private Action uiCallback;

        public static EllemexGuideHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Whether the live guide is on; the guide never reports here, so it counts as off.
        /// </summary>
        public bool GetLiveGuideStatus()
        {
            return false;
        }

        /// <summary>
        /// To be called when the guide goes off; set by the header, which then unchecks its guide
        /// button.
        /// </summary>
        public void SetUICallback(Action callback)
        {
            uiCallback = callback;
        }

        public void InactiveEllemexGuide()
        {
            LogHelper.UILogger.Debug("Live guide: turn off");
        }

        /// <summary>
        /// Lets go of the guide on exit; the user interface is no longer called.
        /// </summary>
        public void DeleteEllemexGuideHelperResources()
        {
            uiCallback = null;
        }

        /// <summary>
        /// Tells the guide which operation the user picked, with the same numbers an
        /// EllemexGuideTracking carries.
        /// </summary>
        public void Select(int operation, int subOperation, int target, int option, int result, int errorCode, string contextScreen, string extraInfo)
        {
            LogHelper.UILogger.DebugFormat("Live guide: select {0}.{1}.{2}.{3}, result {4}, error {5}, screen '{6}' {7}",
                operation, subOperation, target, option, result, errorCode, contextScreen, extraInfo);
        }

        /// <summary>
        /// Tells the guide about a step the user took; null (a view that reports no steps) is
        /// ignored.
        /// </summary>
        public static void SendEllemexGuideTracking(IEllemexGuideTracking tracking)
        {
            if (tracking == null)
            {
                return;
            }

            LogHelper.UILogger.DebugFormat("Live guide: step on screen '{0}'", tracking.ContextScreen);
        }
    }
}
