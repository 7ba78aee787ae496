namespace BIUCore.Models
{
    /// <summary>
    /// A step the user takes that the Ellemex live guide is told about, and the screen it is taken
    /// on.
    /// </summary>
    public interface IEllemexGuideTracking
    {
        string ContextScreen { get; }
    }
}
