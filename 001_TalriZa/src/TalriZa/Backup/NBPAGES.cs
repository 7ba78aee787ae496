namespace TalriZa.Backup
{
    /// <summary>
    /// The wizard pages of the verify wizard under the numbers the wizard host keys its pages by
    /// (NBEngineLib.WizardPage).
    /// </summary>
    public enum NBPAGES
    {
        PAGE_NONE = NBEngineLib.WizardPage.WizardPageNone,
        PAGE_VERIFY = NBEngineLib.WizardPage.Verify_Backup_SourceSelection
    }
}
