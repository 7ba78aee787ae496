namespace NBBridgeLib
{
    /// <summary>
    /// The bridge's task scheduler, handed out by the engine (NB_ENGINE_PROPERTY_TASKSCHEDULER and
    /// its elevated form). Tasks are named by a job file: the calls that create or update a task
    /// take the job file path, the others the task (job file) name. Its IID is not in this code
    /// base, so the interface is declared without one.
    /// </summary>
    public interface INBTaskScheduler
    {
        /// <summary>
        /// Sets the parameters (the callers pass the job file path) that the next created or updated
        /// task starts the application with.
        /// </summary>
        void SetAppParams(string lpszCommandLine);

        /// <summary>
        /// Creates a task for the job file; lpszPassword is the account password the task runs
        /// under (empty for the current user).
        /// </summary>
        bool CreateNewTask(string lpszJobFilePath, string lpszPassword);

        bool UpdateTask(string lpszJobFilePath, string lpszPassword);

        bool DeleteTask(string lpszJobFileName);

        bool IsTaskExist(string lpszJobFileName);

        /// <summary>
        /// The return value tells whether the query worked; bEnable tells whether the task is
        /// enabled.
        /// </summary>
        bool IsTaskEnable(string lpszJobFileName, out bool bEnable);

        bool EnableTask(string lpszJobFileName, bool bEnable);

        bool RunTask(string lpszJobFileName);

        bool StopTask(string lpszJobFileName);

        bool IsTaskRunning(string lpszJobFileName);

        bool IsTaskMissed(string lpszJobFileName);

        bool UpdateJobData(string lpszJobFilePath);

        /// <summary>
        /// The HRESULT of the last failed call (0 after success).
        /// </summary>
        int GetLastError();

        /// <summary>
        /// Shows the user the error of a failed call (callers pass GetLastError()).
        /// </summary>
        void ReportError(int hr);
    }
}
