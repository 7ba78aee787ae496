using System.IO;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Utilities.Common;

namespace TalriZa.NLogger
{
    /// <summary>
    /// The user interface's log: Log.log in the log folder, rolled over at 5 MB into Log.log.1 to
    /// Log.log.5. The logger is set up on first use and writes every level.
    /// </summary>
    public static class LogHelper
    {
        private const string LoggerName = "UILogger";
        private const string LogFileName = "Log.log";

        private static readonly object syncRoot = new object();
        private static ILog uiLogger;

        /// <summary>
        /// The file the log is written to now.
        /// </summary>
        public static string LogFilePath
        {
            get { return Path.Combine(FolderDefine.LogFolder, LogFileName); }
        }

        public static ILog UILogger
        {
            get
            {
                lock (syncRoot)
                {
                    if (uiLogger == null)
                    {
                        uiLogger = CreateLogger(LogFilePath);
                    }

                    return uiLogger;
                }
            }
        }

        private static ILog CreateLogger(string logFilePath)
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level - %message%newline%exception");
            layout.ActivateOptions();

            RollingFileAppender appender = new RollingFileAppender
            {
                File = logFilePath,
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaximumFileSize = "5MB",
                MaxSizeRollBackups = 5,
                StaticLogFileName = true,
                LockingModel = new FileAppender.MinimalLock(),
                Layout = layout
            };
            appender.ActivateOptions();

            Hierarchy repository = (Hierarchy)LogManager.GetRepository(typeof(LogHelper).Assembly);
            Logger logger = (Logger)repository.GetLogger(LoggerName);
            logger.RemoveAllAppenders();
            logger.AddAppender(appender);
            logger.Level = Level.All;
            logger.Additivity = false;
            repository.Configured = true;

            return LogManager.GetLogger(typeof(LogHelper).Assembly, LoggerName);
        }
    }
}
