using System.Windows;

namespace Utilities
{
    /// <summary>
    /// Helpers shared by the product's programs.
    /// </summary>
    public static partial class UtilityFunctions
    {
        /// <summary>
        /// The string resource of the running application with this key. The strings come from the
        /// application's localized dictionary; without an application or without that key the key
        /// itself is returned.
        /// </summary>
        public static string LoadString(string resourceKey)
        {
            object value = Application.Current == null ? null : Application.Current.TryFindResource(resourceKey);
            return value == null ? resourceKey : value.ToString();
        }
    }
}
