using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Invisible grips along the edges and corners of a window that draws its own frame; dragging one
    /// resizes the window, no smaller than its MinWidth and MinHeight. Nothing is done while the
    /// window is maximized or cannot be resized.
    /// </summary>
    public class ResizeBorder : Grid
    {
        private const double GripSize = 4;

        public ResizeBorder()
        {
            AddGrip(HorizontalAlignment.Left, VerticalAlignment.Stretch, Cursors.SizeWE);
            AddGrip(HorizontalAlignment.Right, VerticalAlignment.Stretch, Cursors.SizeWE);
            AddGrip(HorizontalAlignment.Stretch, VerticalAlignment.Top, Cursors.SizeNS);
            AddGrip(HorizontalAlignment.Stretch, VerticalAlignment.Bottom, Cursors.SizeNS);
            AddGrip(HorizontalAlignment.Left, VerticalAlignment.Top, Cursors.SizeNWSE);
            AddGrip(HorizontalAlignment.Right, VerticalAlignment.Bottom, Cursors.SizeNWSE);
            AddGrip(HorizontalAlignment.Right, VerticalAlignment.Top, Cursors.SizeNESW);
            AddGrip(HorizontalAlignment.Left, VerticalAlignment.Bottom, Cursors.SizeNESW);
        }

        private void AddGrip(HorizontalAlignment horizontal, VerticalAlignment vertical, Cursor cursor)
        {
            // A transparent (not empty) background keeps the grip under the mouse.
            FrameworkElementFactory face = new FrameworkElementFactory(typeof(Border));
            face.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            Thumb grip = new Thumb
            {
                HorizontalAlignment = horizontal,
                VerticalAlignment = vertical,
                Cursor = cursor,
                Template = new ControlTemplate(typeof(Thumb)) { VisualTree = face }
            };

            if (horizontal != HorizontalAlignment.Stretch)
            {
                grip.Width = GripSize;
            }

            if (vertical != VerticalAlignment.Stretch)
            {
                grip.Height = GripSize;
            }

            grip.DragDelta += (sender, e) => Resize(horizontal, vertical, e.HorizontalChange, e.VerticalChange);
            Children.Add(grip);
        }

        private void Resize(HorizontalAlignment horizontal, VerticalAlignment vertical, double horizontalChange, double verticalChange)
        {
            Window window = Window.GetWindow(this);
            if (window == null || window.WindowState == WindowState.Maximized
                || window.ResizeMode == ResizeMode.NoResize || window.ResizeMode == ResizeMode.CanMinimize)
            {
                return;
            }

            if (horizontal == HorizontalAlignment.Left)
            {
                double width = Math.Max(window.MinWidth, window.ActualWidth - horizontalChange);
                window.Left += window.ActualWidth - width;
                window.Width = width;
            }
            else if (horizontal == HorizontalAlignment.Right)
            {
                window.Width = Math.Max(window.MinWidth, window.ActualWidth + horizontalChange);
            }

            if (vertical == VerticalAlignment.Top)
            {
                double height = Math.Max(window.MinHeight, window.ActualHeight - verticalChange);
                window.Top += window.ActualHeight - height;
                window.Height = height;
            }
            else if (vertical == VerticalAlignment.Bottom)
            {
                window.Height = Math.Max(window.MinHeight, window.ActualHeight + verticalChange);
            }
        }
    }
}
