using System.Windows.Controls;

namespace UIControls
{
    /// <summary>
    /// Button of the window header (minimize, close); its look comes from the application's style.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
