using Microsoft.Practices.Prism.Logging;
using TalriZa.NLogger;

namespace TalriZa.Infrastructure.PrismLogger
{
    /// <summary>
    /// Writes Prism's messages into the user interface's log, at the level of their category.
    /// </summary>
    public class LoggerFacadeImpl : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Exception:
                    LogHelper.UILogger.Error(message);
                    break;
                case Category.Warn:
                    LogHelper.UILogger.Warn(message);
                    break;
                case Category.Info:
                    LogHelper.UILogger.Info(message);
                    break;
                default:
                    LogHelper.UILogger.Debug(message);
                    break;
            }
        }
    }
}
