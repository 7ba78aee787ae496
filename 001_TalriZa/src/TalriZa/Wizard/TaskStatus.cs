namespace TalriZa.Wizard
{
    /// <summary>
    /// What a wizard is started for, from the command line or a job: None for a plain start.
    /// </summary>
    public enum TaskStatus
    {
        None,
        TaskJob,
        TaskConfigure,
        TaskUpdate,
        TaskStop,
        TaskSearch,
        TaskRestore,
        TaskAbout
    }
}
