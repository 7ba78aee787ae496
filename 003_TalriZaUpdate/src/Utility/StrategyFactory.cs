/*
 * Picks an update strategy from the caller name, ignoring case, and records the original caller
 * name on the chosen strategy. For the background caller, the choice depends on the user's
 * live-update option.
 */
using TalriZaUpdate.Model;
using TalriZaUpdate.Strategy;

namespace TalriZaUpdate.Utility
{
    internal class StrategyFactory
    {
        public static ILiveUpdateStrategy CreateLiveUpdateStrategy(ApplicationCallerParamter paramter)
        {
            ILiveUpdateStrategy strategy = null;

            // The name is lowercased before matching, so "Caller:TalriZa" and "Caller:talriza"
            // both give UserControlNoLaunchRemindStrategy.
            switch(paramter.CallerName.ToLower())
            {
                case "talriza" :
                    strategy = new UserControlNoLaunchRemindStrategy();
                    break;
                case "background" :
                    // None and Never mean no updates. Manually only checks for updates.
                    // DefineWhenToInstall downloads automatically. Any other option gets the full
                    // strategy.
                    switch (TalriZa.LiveUpdate.LiveUpdateManager.Instance.GetUserOption())
                    {
                        case TalriZa.LiveUpdate.LiveUpdateOption.None:
                            strategy = new NullUpdateStrategy();break;
                        // Letting the user decide when to download only reports a new version;
                        // the user starts the download from the window.
                        case TalriZa.LiveUpdate.LiveUpdateOption.DefineWhenToDownload:
                            strategy = new OnlyCheckForUpdateStrategy();break;
                        case TalriZa.LiveUpdate.LiveUpdateOption.DefineWhenToInstall:
                            strategy = new AutoDownloadStrategy();break;
                        case TalriZa.LiveUpdate.LiveUpdateOption.Manually:
                            strategy = new OnlyCheckForUpdateStrategy();break;
                        case TalriZa.LiveUpdate.LiveUpdateOption.Never:
                            strategy = new NullUpdateStrategy();break;
                        default :
                            strategy = new FullCustomerControlStrategy();break;
                    }
                    break;
                // Any caller other than these two names gets the full strategy.
                default :
                    strategy = new FullCustomerControlStrategy();
                    break;
            }

            // Creator keeps the name exactly as it was passed, not the lowercased form.
            strategy.Creator = paramter.CallerName;
            return strategy;
        }
    }
}
