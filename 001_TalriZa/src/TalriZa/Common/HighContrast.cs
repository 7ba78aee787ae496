using System.Windows;

namespace TalriZa.Common
{
    /// <summary>
    /// Provides a DP to check for High Contrast themes.
    /// </summary>
    public static class HighContrast
    {
        /// <summary>
        /// Gets the IsHighContrastMode DP on the specified control.
        /// </summary>
        /// <param name="obj">The control on which to set the value.</param>
        /// <returns>True if high contrast mode.</returns>
        public static bool GetIsHighContrastMode(DependencyObject obj)
        {
            // Unset elements report false, the registered default.
            return (bool)obj.GetValue(IsHighContrastModeProperty);
        }

        /// <summary>
        /// Sets the IsHighContrastMode DP on the specified control.
        /// </summary>
        /// <param name="obj">The control on which to set the value.</param>
        /// <param name="value">The value to set for the IsHighContrastMode DP.</param>
        public static void SetIsHighContrastMode(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHighContrastModeProperty, value);
        }

        /// <summary>
        /// Registered as an attached property so styles and triggers on any element can read or set
        /// it; no code here detects the system setting.
        /// </summary>
        public static readonly DependencyProperty IsHighContrastModeProperty =
            DependencyProperty.RegisterAttached("IsHighContrastMode", typeof(bool), typeof(HighContrast), new UIPropertyMetadata(false));
    }
}
