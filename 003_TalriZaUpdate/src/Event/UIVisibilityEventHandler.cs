namespace TalriZaUpdate.Event
{
    /// <summary>
    /// Raised by a strategy, through the view model, to show or hide the window.
    /// </summary>
    public delegate void UIVisibilityEventHandler(object sender, MainWindowVisibilityEventArgs args);
}
