namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// The theme's name for the application's tool window (TalriZa.Common.CustomToolWindow).
    /// </summary>
    public class CustomToolWindow : TalriZa.Common.CustomToolWindow
    {
    }
}
