/*
 * Extends SortableListView with an integer TriggerIndex dependency property that works only as a
 * signal: whenever its value changes, the list scrolls its currently selected item into view.
 */
using System.Windows;

namespace TalriZa.Common
{
    public class CustomSortableListView : SortableListView
    {
        public int TriggerIndex
        {
            get { return (int)GetValue(TriggerIndexProperty); }
            set { SetValue(TriggerIndexProperty, value); }
        }
        public static readonly DependencyProperty TriggerIndexProperty =
           DependencyProperty.Register(
           "TriggerIndex",
           typeof(int),
           typeof(CustomSortableListView),
           new UIPropertyMetadata(new PropertyChangedCallback(VaulePropertyChanged)));

        private static void VaulePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CustomSortableListView menuItem = sender as CustomSortableListView;
            // Does nothing when no item is selected (SelectedIndex is -1); the new TriggerIndex
            // value is never read, so any change, such as 3 to 4, just asks for a scroll.
            if (menuItem != null && menuItem.SelectedIndex >= 0)
            {
                menuItem.ScrollIntoView(menuItem.SelectedItem);
            }
        }
    }
}
