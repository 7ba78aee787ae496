// Stands in for Prism 4's Microsoft.Practices.Prism.Logging.ILoggerFacade with its Category and Priority.
namespace Microsoft.Practices.Prism.Logging
{
    /// <summary>
    /// The logger the bootstrapper writes to.
    /// </summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>
    /// Kind of a log entry.
    /// </summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    /// <summary>
    /// Importance of a log entry.
    /// </summary>
    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }
}
