using System.Windows;
using System.Windows.Controls;

namespace ZennoRo
{
    /// <summary>
    /// The column header templates that mark the sorted column of a file list. They are resources
    /// of the list's view (UCFileView.xaml); a list without them gets no mark.
    /// </summary>
    public static class FileExplorerStyle
    {
        public static DataTemplate GetSortAscStyle(ListView listView)
        {
            return listView.TryFindResource("SortAscHeaderTemplate") as DataTemplate;
        }

        public static DataTemplate GetSortDescStyle(ListView listView)
        {
            return listView.TryFindResource("SortDescHeaderTemplate") as DataTemplate;
        }
    }
}
