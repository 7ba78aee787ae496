namespace TalriZa.Wizard
{
    /// <summary>
    /// The buttons a wizard page can offer; a page lists the ones it shows in its Buttons, and the
    /// host shows the main window's button of the same type.
    /// </summary>
    public enum WizardButtonType
    {
        Back,
        Next,
        Finish,
        Turnoff,
        Browse
    }
}
