namespace ZennoRo.Shell
{
    /// <summary>
    /// Enum defining the types of special folders available
    /// </summary>
    public enum SpecialFolderType
    {
        /// <summary>
        /// None is listed first, so it is the zero default value.
        /// </summary>
        None,

        // Special Folders

        MyComputerControlPanel,
        Internet,
        RecycleBin,
        MyComputer,
        Network,
        SharedDocuments,
        MyDocuments,
        DesktopControlPanel,
        CurrentUserProfile
    }
}
