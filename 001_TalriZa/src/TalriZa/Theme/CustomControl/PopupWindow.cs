namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// The theme's name for the popup dialog window of UIControls: a close button that goes
    /// through OnCloseWindow and CanCloseWindow.
    /// </summary>
    public class PopupWindow : UIControls.PopupWindow
    {
    }
}
