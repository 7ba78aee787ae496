/*
 * Records which process started the updater and turns that name into a strategy code. Only the
 * CallerName setter changes StrategyCode, and its setter is private, so the code always follows
 * the last name assigned.
 */
using System;
namespace TalriZaUpdate.Model
{
    public class ApplicationCallerParamter
    {
        /// <summary>
        /// The field initializer bypasses the setter, so StrategyCode keeps its default 0 until
        /// CallerName is assigned. Assigning "talrizaupdate" then gives 1.
        /// </summary>
        private string callerName = PROCESS_TALRIZAUPDATE_NAME;

        public const String PROCESS_TALRIZAUPDATE_NAME = "talrizaupdate";
        public const String PROCESS_TALRIZA_NAME = "talriza";
        public const String PROCESS_BACKGROUND_NAME = "background";

        public String CallerName 
        {
            get
            {
                return callerName;
            }
            set
            {
                callerName = value;
                // Matching is exact and case-sensitive. Only "talriza" gives 0; every other name,
                // including "talrizaupdate" and null, gives 1.
                switch (callerName)
                {
                    case PROCESS_TALRIZA_NAME:
                        StrategyCode = 0;
                        break;
                    case PROCESS_BACKGROUND_NAME:
                    default:
                        StrategyCode = 1;
                        break;
                }
            }
        }

        private Int32 strategyCode;
        public Int32 StrategyCode 
        {
            get
            {
                return strategyCode;
            }
            private set
            {
                strategyCode = value;
            }
        }
    }
}
