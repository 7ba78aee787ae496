using System;
using System.IO;
using System.Xml.Serialization;
using TalriZa.NLogger;
using Utilities.Common;

namespace TalriZa.Infrastructure.Configurations
{
    /// <summary>
    /// Keeps the last feedback message that could not be sent in FailedFeedback.xml in the data
    /// folder, so the feedback page can offer it again. At most one message is kept.
    /// </summary>
    public sealed class ExtensionManager
    {
        private const string FileName = "FailedFeedback.xml";

        private static readonly ExtensionManager instance = new ExtensionManager(Path.Combine(FolderDefine.DataFolder, FileName));

        private readonly string filePath;

        internal ExtensionManager(string filePath)
        {
            this.filePath = filePath;
        }

        public static ExtensionManager Instance
        {
            get { return instance; }
        }

        public bool IsConfigurationFileExist()
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// The kept message; an empty one when the file cannot be read.
        /// </summary>
        public Models.Feedback GetFailedFeedback()
        {
            try
            {
                using (FileStream stream = File.OpenRead(filePath))
                {
                    return (Models.Feedback)new XmlSerializer(typeof(Models.Feedback)).Deserialize(stream) ?? new Models.Feedback();
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("GetFailedFeedback", ex);
                return new Models.Feedback();
            }
        }

        public void AddNewChachedFeedback(Models.Feedback feedback)
        {
            using (FileStream stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(Models.Feedback)).Serialize(stream, feedback);
            }
        }

        public void DeleteConfigurationFileExist()
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
