namespace TalriZa.Infrastructure.Helper.ZendeskHelper
{
    public enum ZendeskErrorType
    {
        Success,
        /// <summary>
        /// The support desk could not be reached or did not take the message.
        /// </summary>
        Failed
    }
}
