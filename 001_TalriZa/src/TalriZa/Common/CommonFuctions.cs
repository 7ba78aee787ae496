/*
 * Runs type-to-select for item lists: each key press is added to a prefix buffer, and the first
 * item after the current selection whose text starts with that prefix becomes the new selection.
 * The prefix buffer and the time it was started are held in static fields, so every caller of
 * SelectItemOnKeyPress shares the same buffer. A gap of 2000 or more timestamp units since the
 * buffer was started clears it and starts a new prefix.
 */
using System.Windows.Controls;

namespace TalriZa.Common
{
    /// <summary>
    /// Keyboard selection helper for item collections
    /// </summary>
    public static class CommonFuctions
    {
        #region Static members

        /// <summary>
        /// Zero means no key has been seen yet; the first call replaces it with that call's
        /// timestamp.
        /// </summary>
        static int lastTimestamp = 0;
        static string lastPressedKey = string.Empty;

        #endregion

        #region Public Methods

        /// <summary>
        /// ListBox KeyBoardUp functionality
        /// </summary>
        public static void SelectItemOnKeyPress(ItemCollection source, int timestamp, string sKey, ref int selectedIndex)
        {
            if (CommonFuctions.lastTimestamp == 0)
            {
                CommonFuctions.lastTimestamp = timestamp;
                CommonFuctions.lastPressedKey = string.Empty;
            }

            // Integer division truncates. For example, a stored 5000 and a new 6500 give 1, so the
            // key is appended; a new 7000 gives 2, so the prefix restarts with just this key.
            int increment = (timestamp - CommonFuctions.lastTimestamp) / 1000;

            if (increment >= 2)
            {
                CommonFuctions.lastTimestamp = timestamp;
                CommonFuctions.lastPressedKey = string.Empty;
            }

            string sCurrentKey = sKey.ToString();

            if (increment < 2)
                CommonFuctions.lastPressedKey = CommonFuctions.lastPressedKey + sCurrentKey;
            else
                CommonFuctions.lastPressedKey = sCurrentKey;

            string sItem = string.Empty;

            if (source != null)
            {
                // The search starts one item past the selection and wraps to 0 only when the last
                // item is selected. If nothing matches between there and the end, selectedIndex is
                // left unchanged.
                int itemIndex = selectedIndex == source.Count - 1 ? 0 : selectedIndex + 1;

                for (int i = itemIndex; i < source.Count; i++)
                {
                    if (source.GetItemAt(i) != null)
                    {
                        sItem = source.GetItemAt(i).ToString();

                        // StartsWith with ignoreCase true and a null culture compares without
                        // case, using the current culture.
                        if (!string.IsNullOrEmpty(sItem)
                            && sItem.StartsWith(CommonFuctions.lastPressedKey, true, null))
                        {
                            selectedIndex = i;
                            return;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
