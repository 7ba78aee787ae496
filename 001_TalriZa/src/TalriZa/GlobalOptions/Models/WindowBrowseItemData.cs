namespace TalriZa.GlobalOptions.Models
{
    /// <summary>
    /// State of the remote browse window: whether a remote operation is running (no other may
    /// start meanwhile) and whether the last one reached the path.
    /// </summary>
    public class WindowBrowseItemData
    {
        public bool IsThreadRuning { get; set; }

        public bool IsSuccessfullPath { get; set; }
    }
}
