namespace TalriZa.Infrastructure.Helper.ZendeskHelper
{
    /// <summary>
    /// The result of sending a feedback message, with the reason when it failed.
    /// </summary>
    public class ZendeskError
    {
        public ZendeskError(ZendeskErrorType type, string message)
        {
            Type = type;
            Message = message;
        }

        public ZendeskErrorType Type { get; private set; }

        public string Message { get; private set; }
    }
}
