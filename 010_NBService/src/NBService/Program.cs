using System.ServiceProcess;
using Utilities;

namespace NBService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
#if TESTING
#else
            CrashHandler.Instance.SetMode(CrashHandlingCode.SendWithoutAsking, "YOUR_APP_NAME" /*appName*/, "YOUR_APP_KEY" /*appKey*/);
#endif
    		ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[] 
			{ 
				new NBService() 
			};
			ServiceBase.Run(ServicesToRun);
        }
    }
}
