namespace LocalFileRestore
{
    /// <summary>
    /// The format version of a backup file.
    /// </summary>
    public enum DataVersion
    {
        NBI1000,
        NBI1200,
        NBI1300,
        NBI1500,
        NBI1500_SP1
    }
}
