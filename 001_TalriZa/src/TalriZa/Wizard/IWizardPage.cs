using System;
using System.Collections.Generic;
using System.ComponentModel;
using NBEngineLib;

namespace TalriZa.Wizard
{
    /// <summary>
    /// A page of the wizard host. The host loads the page when it is shown, validates and saves it
    /// when the user moves on, and shows the main window's buttons the page lists in Buttons.
    /// </summary>
    public interface IWizardPage : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Short title of the step.
        /// </summary>
        string StepOverview { get; }

        /// <summary>
        /// The text the host shows as the title of the step.
        /// </summary>
        string StepDescription { get; }

        /// <summary>
        /// Number of the step shown before the description; null for a page without a number.
        /// </summary>
        string CurrentPageNumber { get; }

        bool IsVisited { get; set; }

        bool IsDataLoaded { get; set; }

        /// <summary>
        /// Whether the page takes the keyboard focus when it is shown.
        /// </summary>
        bool SetFocus { get; set; }

        WizardPage CurrentPageId { get; }

        /// <summary>
        /// The page the Next button leads to.
        /// </summary>
        WizardPage NextPageID { get; }

        IWizardHost WizardHost { get; set; }

        Dictionary<WizardButtonType, WizardButtonInfo> Buttons { get; }

        /// <summary>
        /// Fills the page from the host's job data.
        /// </summary>
        bool LoadData();

        /// <summary>
        /// Checks the user's input; false keeps the wizard on the page.
        /// </summary>
        bool ValidateData();

        /// <summary>
        /// Writes the page's input to the host's job data; with isExecute the job is also created
        /// and run.
        /// </summary>
        bool SaveData(bool isExecute);
    }
}
