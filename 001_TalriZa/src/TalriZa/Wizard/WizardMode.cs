namespace TalriZa.Wizard
{
    /// <summary>
    /// How the wizard treats the job file it is started with: New reads the wizard type's
    /// template, Copy and Update read the given job (Copy saves it as a new job).
    /// </summary>
    public enum WizardMode
    {
        Normal,
        New,
        Copy,
        Update
    }
}
