namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Export metadata of a quick task: the start-page group it belongs to and its priority in
    /// that group.
    /// </summary>
    public interface IQuickTaskMetadata : IPriorityMetadata
    {
        string GroupContractName
        {
            get;
        }
    }
}
