namespace TalriZa.Infrastructure
{
    /// <summary>
    /// Commands shared by the shell and its modules. The bootstrapper names this class to add the
    /// infrastructure's assembly to its MEF catalog; none of the files here uses a shared command.
    /// </summary>
    public static class TalriZaCommands
    {
    }
}
