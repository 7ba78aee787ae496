using System.Windows.Controls;

namespace TalriZa.Common
{
    /// <summary>
    /// A button drawn as an image (warning, cancel and view buttons); its look comes from the
    /// application's style, and a view button opens its ContextMenu on click.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
