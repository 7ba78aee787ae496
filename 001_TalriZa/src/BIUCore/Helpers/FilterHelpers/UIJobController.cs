using TalriZa.NLogger;

namespace BIUCore.Helpers.FilterHelpers
{
    /// <summary>
    /// Connects the user interface to the backup core's jobs while the main window lives: Init
    /// when it is built, Uninit when it goes.
    /// </summary>
    public class UIJobController
    {
        private static readonly UIJobController instance = new UIJobController();

        public static UIJobController Instance
        {
            get { return instance; }
        }

        public bool IsInitialized { get; private set; }

        public void Init()
        {
            IsInitialized = true;
            LogHelper.UILogger.DebugFormat("UIJobController.Init: {0} backup jobs, {1} sync jobs",
                DataManager.UIJobManagerInstance.BackupJobList.Count, DataManager.UIJobManagerInstance.SyncJobList.Count);
        }

        public void Uninit()
        {
            IsInitialized = false;
        }
    }
}
