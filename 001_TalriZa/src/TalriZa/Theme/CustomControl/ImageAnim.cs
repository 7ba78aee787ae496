using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// Waiting image: turns its Source round once a second while it is loaded. Dispose stops it for
    /// good.
    /// </summary>
    public class ImageAnim : Image, IDisposable
    {
        private readonly RotateTransform rotation = new RotateTransform();

        private bool isDisposed;

        public ImageAnim()
        {
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = rotation;
            Loaded += (sender, e) => Start();
            Unloaded += (sender, e) => Stop();
        }

        public void Dispose()
        {
            isDisposed = true;
            Stop();
        }

        private void Start()
        {
            if (isDisposed)
            {
                return;
            }

            DoubleAnimation turn = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1)));
            turn.RepeatBehavior = RepeatBehavior.Forever;
            rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
        }

        private void Stop()
        {
            // A null animation removes the running one and leaves the base angle.
            rotation.BeginAnimation(RotateTransform.AngleProperty, null);
        }
    }
}
