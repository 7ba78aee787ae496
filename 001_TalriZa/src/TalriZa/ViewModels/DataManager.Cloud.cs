namespace TalriZa.ViewModels
{
    using Ellemex.TalriZa.Models;

    /// <summary>
    /// The cloud account and the engine's job notices, shared by every page.
    /// </summary>
    internal partial class DataManager
    {
        private static readonly object cloudSyncRoot = new object();
        private static IMyCloud myCloudInstance;
        private static INBInstanceManagerWrapper instanceManager;

        /// <summary>
        /// The cloud account, created on first use from the saved account settings.
        /// </summary>
        public static IMyCloud MyCloudInstance
        {
            get
            {
                lock (cloudSyncRoot)
                {
                    if (myCloudInstance == null)
                    {
                        myCloudInstance = new MyCloud();
                    }

                    return myCloudInstance;
                }
            }
        }

        /// <summary>
        /// Job status, progress and dialog notices of the engine's instance manager.
        /// </summary>
        public static INBInstanceManagerWrapper InstanceManager
        {
            get
            {
                lock (cloudSyncRoot)
                {
                    if (instanceManager == null)
                    {
                        instanceManager = new NBInstanceManagerWrapper();
                    }

                    return instanceManager;
                }
            }
        }
    }
}
