namespace TalriZaUpdate.Event
{
    /// <summary>
    /// Raised by the view model with the name of an action the window carries out.
    /// </summary>
    public delegate void ActionEventHandler(object sender, ActionEventArgs args);
}
