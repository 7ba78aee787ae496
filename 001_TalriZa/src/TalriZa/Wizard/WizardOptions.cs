namespace TalriZa.Wizard
{
    /// <summary>
    /// The options a wizard is started with. A new instance starts a new job.
    /// </summary>
    public class WizardOptions
    {
        public WizardOptions()
            : this(null)
        {
        }

        public WizardOptions(object dataContext)
        {
            Mode = WizardMode.New;
            DataContext = dataContext;
        }

        public WizardMode Mode { get; set; }

        /// <summary>
        /// Set by the main window when the wizard replaces the one shown, rather than continuing
        /// it.
        /// </summary>
        public bool IsStartNew { get; set; }

        /// <summary>
        /// Extra data the starter hands to the wizard's pages, e.g. a JobWizardOptionsData.
        /// </summary>
        public object DataContext { get; set; }
    }
}
