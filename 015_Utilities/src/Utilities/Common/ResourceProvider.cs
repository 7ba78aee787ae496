using System.Windows;
using System.Windows.Media;

namespace Utilities.Common
{
    /// <summary>
    /// Looks strings and images up by key in the running application's resources. The string tables
    /// come with the engine or the language packs; a key that no loaded resource holds is returned as
    /// it is, so a missing string shows its id rather than nothing.
    /// </summary>
    public static class ResourceProvider
    {
        public static string AppTitle
        {
            get { return StringConstant.DisplayedApplicationName; }
        }

        public static string LoadString(string id)
        {
            return UtilityFunctions.LoadString(id);
        }

        /// <summary>
        /// Returns null when no image is stored under the key.
        /// </summary>
        public static ImageSource LoadImageSource(string id)
        {
            if (string.IsNullOrEmpty(id) || Application.Current == null)
            {
                return null;
            }

            return Application.Current.TryFindResource(id) as ImageSource;
        }
    }
}
