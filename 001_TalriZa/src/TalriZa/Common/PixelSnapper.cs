using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalriZa.Common
{
    /// <summary>
    /// A decorator that can be used to snap the child to pixel boundaries.
    /// </summary>
    public class PixelSnapper : Decorator {
        // The transform that is used to position the child.
        private TranslateTransform _transform;

        /// <summary>
        /// Instantites a new instance.
        /// </summary>
        public PixelSnapper() {
            LayoutUpdated += PixelSnapper_LayoutUpdated;
        }

        /// <summary>
        /// See <see cref="FrameworkElement.MeasureOverride"/>.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) {
            if (Child != null) {
                // Round the measured size so that we're not too large.
                Child.Measure(constraint);
                Size desiredSize = Child.DesiredSize;
                // Sizes are floored so the snapped child never asks for a fractional extra pixel;
                // for example, 120.6 x 30.4 becomes 120 x 30.
                return new Size(Math.Floor(desiredSize.Width), Math.Floor(Child.DesiredSize.Height));
            }
            return base.MeasureOverride(constraint);
        }

        // Called after the layout is updated.
        private void PixelSnapper_LayoutUpdated(object sender, EventArgs e) {
            try {
                // Runs once per instance: the handler detaches itself and only re-attaches when
                // the element is not yet in a presentation source.
                LayoutUpdated -= PixelSnapper_LayoutUpdated;

                if (Child == null) return;

                // Remove the previous transform.
                if (_transform != null) {
                    // The old correction is cleared first so the measured offset reflects the
                    // unsnapped position.
                    _transform.X = 0d;
                    _transform.Y = 0d;
                }

                PresentationSource source = PresentationSource.FromVisual(this);
                if (source != null) {
                    // Assumes the transform to the root is a MatrixTransform; any other result
                    // makes the next line throw, which the catch swallows.
                    MatrixTransform transform = Child.TransformToVisual(source.RootVisual) as MatrixTransform;

                    // Find the offset.
                    Point offset = transform.Matrix.Transform(_zero);
                    // Shift needed to land on a whole device-independent unit; an offset of 10.3
                    // gives dx = -0.3.
                    double dx = Math.Round(offset.X) - offset.X;
                    double dy = Math.Round(offset.Y) - offset.Y;
                    if (dx != 0d || dy != 0d) {
                        // Create a transform.
                        if (_transform == null) {
                            _transform = new TranslateTransform();
                            Child.RenderTransform = _transform;
                        }

                        // Set the transform to correct for the offset used to position the control.
                        if (dx != 0d) {
                            _transform.X = dx;
                        }
                        if (dy != 0d) {
                            _transform.Y = dy;
                        }
                    }
                }
                else {
                    // Not yet connected to a root visual, so retry on the next layout pass.
                    LayoutUpdated += PixelSnapper_LayoutUpdated;
                }
            }
            catch (Exception) { }
        }

        static readonly Point _zero = new Point(0f, 0f);
    }
}
