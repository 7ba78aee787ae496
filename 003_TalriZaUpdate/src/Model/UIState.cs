namespace TalriZaUpdate.Model
{
    /// <summary>
    /// What the update window shows; each state but None has one action panel.
    /// </summary>
    public enum UIState
    {
        /// <summary>
        /// Nothing decided yet, while the first check runs. It is the start value, so the first
        /// real state always differs from it and is shown.
        /// </summary>
        None,
        NewVersionExist,
        Downloading,
        DownloadFailed,
        Launch,
        TalriZaAppExist,
        UpToDate,
        NetWorkError
    }
}
