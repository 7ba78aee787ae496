using BIUCore.Models;

namespace TalriZa.Infrastructure.Interface
{
    /// <summary>
    /// One step the user takes, reported to the Ellemex live guide: four numbers naming the
    /// operation, two for its outcome, and the screen and extra text it happened with.
    /// </summary>
    public class EllemexGuideTracking : IEllemexGuideTracking
    {
        public EllemexGuideTracking(int operation, int subOperation, int target, int option, int result, int errorCode, string contextScreen, string extraInfo)
        {
            Operation = operation;
            SubOperation = subOperation;
            Target = target;
            Option = option;
            Result = result;
            ErrorCode = errorCode;
            ContextScreen = contextScreen;
            ExtraInfo = extraInfo;
        }

        public int Operation { get; private set; }

        public int SubOperation { get; private set; }

        public int Target { get; private set; }

        public int Option { get; private set; }

        public int Result { get; private set; }

        public int ErrorCode { get; private set; }

        public string ContextScreen { get; set; }

        public string ExtraInfo { get; private set; }
    }
}
