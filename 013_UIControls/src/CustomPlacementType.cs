using System.Windows;
using System.Windows.Controls;

namespace UIControls
{
    /// <summary>
    /// Names the side of the target where the popup is placed.
    /// </summary>
    public enum CustomPlacementType
    {
        /// <summary>
        /// Avalon's default Popup, Netural Placement
        /// </summary>
        Right,
        /// <summary>
        /// placed on the left edge of the target
        /// </summary>
        Left,
        /// <summary>
        /// placed on the top edge of the target
        /// </summary>
        Top,
        /// <summary>
        /// placed on the bottom edge of the target
        /// </summary>
        Bottom
    }
}
