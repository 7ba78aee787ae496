using System.Windows;
using System.Windows.Controls;

namespace TalriZa.Wizard
{
    /// <summary>
    /// A button of the main window's wizard bar. ButtonType says which of the current page's
    /// Buttons it stands for.
    /// </summary>
    public class WizardButton : Button
    {
        public static readonly DependencyProperty ButtonTypeProperty =
            DependencyProperty.Register(
                    "ButtonType",
                    typeof(WizardButtonType),
                    typeof(WizardButton),
                    new PropertyMetadata(WizardButtonType.Back));

        public WizardButtonType ButtonType
        {
            get { return (WizardButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }
    }
}
