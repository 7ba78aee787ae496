/*
 * Extension methods for WPF controls: one clips a control to a rounded rectangle the size it has
 * now, and the other walks up the visual tree to the nearest enclosing tree view item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalriZa.Common.Extensions
{
    public static class Extension
    {
        private const double RADIUS_X = 5d;
        private const double RADIUS_Y = 5d;

        public static void MakeClipRoundCorner(this Control listView)
        {
            listView.BorderThickness = new Thickness(0d);
            // The clip takes ActualWidth and ActualHeight at call time. It is a snapshot that does
            // not follow later resizes, and a call made before layout gives a zero-size clip.
            RectangleGeometry clip = new RectangleGeometry(new Rect(0d, 0d, listView.ActualWidth, listView.ActualHeight));
            clip.RadiusX = RADIUS_X;
            clip.RadiusY = RADIUS_Y;
            listView.Clip = clip;
        }

        public static TreeViewItem GetParentNode(this TreeViewItem treeItem)
        {
            DependencyObject parent = treeItem;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            while (parent != null && !(parent is TreeViewItem) && !(parent is TreeView));

            return parent as TreeViewItem;
        }
    }
}
