using System.Collections.Generic;

namespace BIUCore.Helpers.FilterHelpers
{
    /// <summary>
    /// What a common dialog shows: its title and its buttons, in order.
    /// </summary>
    public class CommonDialogStructure
    {
        public string Title { get; set; }

        public IList<CommonDialogButtonStructure> Buttons { get; set; }
    }

    public class CommonDialogButtonStructure
    {
        public CommonDialogButtonType Type { get; set; }

        public object Content { get; set; }

        /// <summary>
        /// The button's height in pixels, as text ("30"); empty or unreadable leaves the default.
        /// </summary>
        public string Height { get; set; }
    }

    /// <summary>
    /// Assist is the side button (such as Cancel); Close is the main one.
    /// </summary>
    public enum CommonDialogButtonType
    {
        Assist,
        Close
    }

    /// <summary>
    /// How a common dialog was left. A dialog closed by other means than its buttons reports
    /// Assist, like a cancel.
    /// </summary>
    public class CommonDialogResult
    {
        public CommonDialogButtonType PressedButton { get; set; }
    }
}
