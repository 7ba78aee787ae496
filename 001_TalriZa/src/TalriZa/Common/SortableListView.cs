using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TalriZa.Common
{
    /// <summary>
    /// A list view whose rows are sorted by a click on a column header: the first click on a
    /// column sorts ascending, the next click on the same column reverses the order. With a
    /// CustomSortFunction set, the owner sorts its own list instead.
    /// </summary>
    public class SortableListView : ListView
    {
        /// <summary>
        /// Sorts the owner's list by the column whose header text is sortBy. reSort is true when
        /// the column changed since the last sort, false when the same column was clicked again.
        /// </summary>
        public delegate bool SortFunction(string sortBy, ListSortDirection direction, bool reSort);

        private GridViewColumn lastSortedColumn;
        private ListSortDirection lastDirection = ListSortDirection.Ascending;

        public SortableListView()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(GridViewColumnHeader_Click));
        }

        /// <summary>
        /// When set, a header click calls it instead of sorting the items view.
        /// </summary>
        public SortFunction CustomSortFunction { get; set; }

        /// <summary>
        /// Set by every header click, so a double-click handler of the list can tell a click on a
        /// header from one on a row; the handler clears it.
        /// </summary>
        public bool IsHeaderClicked { get; set; }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            // The padding header right of the last column has no column.
            if (header == null || header.Column == null)
            {
                return;
            }
            IsHeaderClicked = true;

            GridViewColumn column = header.Column;
            bool reSort = column != lastSortedColumn;
            ListSortDirection direction = ListSortDirection.Ascending;
            if (!reSort && lastDirection == ListSortDirection.Ascending)
            {
                direction = ListSortDirection.Descending;
            }

            if (CustomSortFunction != null)
            {
                string headerText = column.Header as string;
                if (headerText == null && header.Content != null)
                {
                    headerText = header.Content.ToString();
                }
                if (!CustomSortFunction(headerText, direction, reSort))
                {
                    return;
                }
            }
            else
            {
                // Columns whose cells are templates have no binding and are not sorted.
                Binding binding = column.DisplayMemberBinding as Binding;
                if (binding == null || binding.Path == null || string.IsNullOrEmpty(binding.Path.Path))
                {
                    return;
                }
                Items.SortDescriptions.Clear();
                Items.SortDescriptions.Add(new SortDescription(binding.Path.Path, direction));
            }

            lastSortedColumn = column;
            lastDirection = direction;
        }
    }
}
