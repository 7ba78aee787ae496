using System.Windows.Controls;

namespace TalriZa.Wizard
{
    /// <summary>
    /// A step of the main window's wizard step list; its Tag holds the step's WizardPage.
    /// </summary>
    public class ListItemButton : Button
    {
    }
}
