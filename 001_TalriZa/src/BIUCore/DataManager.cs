using BIUCore.Cloud;

namespace BIUCore
{
    /// <summary>
    /// The backup core's shared objects: the cloud account, the jobs, their restore points and the
    /// stored settings.
    /// </summary>
    public static class DataManager
    {
        private static readonly UIJobManager uiJobManager = new UIJobManager();
        private static readonly RestorePointManager restorePointManager = new RestorePointManager(uiJobManager);
        private static IMyCloud myCloud;

        /// <summary>
        /// The same cloud account the rest of the program signs in with.
        /// </summary>
        public static IMyCloud MyCloudInstance
        {
            get
            {
                if (myCloud == null)
                {
                    myCloud = new MyCloudAccount(TalriZa.ViewModels.DataManager.MyCloudInstance);
                }

                return myCloud;
            }
        }

        public static UIJobManager UIJobManagerInstance
        {
            get { return uiJobManager; }
        }

        public static RestorePointManager RestorePointManager
        {
            get { return restorePointManager; }
        }

        /// <summary>
        /// Whole-number settings, kept with the program's other settings.
        /// </summary>
        public static class AppSettings
        {
            /// <summary>
            /// A missing value or one that is no whole number gives defaultValue.
            /// </summary>
            public static int GetInt(string key, int defaultValue)
            {
                int value;
                string text = global::Utilities.AppSettings.Instance.GetString(key);
                return text != null && int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
            }

            public static void SetSetting(string key, int value)
            {
                global::Utilities.AppSettings.Instance.SetSetting(key, value);
            }
        }
    }
}
