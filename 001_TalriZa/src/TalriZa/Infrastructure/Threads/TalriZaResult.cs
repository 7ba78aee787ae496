using BIUCore.Error;

namespace TalriZa.Infrastructure.Threads
{
    /// <summary>
    /// What an order item's work returned: its error code and message, whether the work ran to
    /// its end, and the data it produced.
    /// </summary>
    public class TalriZaResult
    {
        public TalriZaResult(ErrorCode code)
        {
            Code = code;
        }

        public ErrorCode Code { get; set; }

        public string Message { get; set; }

        public bool IsCompleted { get; set; }

        public object DataContext { get; set; }
    }
}
