namespace TalriZa.Modules.Restore
{
    /// <summary>
    /// The restore module of the Prism shell. The bootstrapper adds the assembly that holds it to its
    /// catalog, so the module's exports are found.
    /// </summary>
    public class RestoreModule
    {
    }
}
