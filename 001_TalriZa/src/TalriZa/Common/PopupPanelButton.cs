using System.Windows;
using System.Windows.Controls.Primitives;

namespace TalriZa.Common
{
    /// <summary>
    /// A button of a panel that opens a popup list; it stays checked while its popup is open.
    /// IsRestricted marks a choice that the licence restricts (its style shows the mark).
    /// </summary>
    public class PopupPanelButton : ToggleButton
    {
        public static readonly DependencyProperty IsRestrictedProperty = DependencyProperty.Register(
            "IsRestricted", typeof(bool), typeof(PopupPanelButton), new UIPropertyMetadata(false));

        public bool IsRestricted
        {
            get { return (bool)GetValue(IsRestrictedProperty); }
            set { SetValue(IsRestrictedProperty, value); }
        }
    }
}
