using System.Windows.Controls;

namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// Button of the theme's headers and wizards.
    /// </summary>
    public class WizardButton : Button
    {
    }
}
