using System.Windows;

namespace TalriZa.Common.Helpers
{/// <summary>
    /// Mathematic helpers
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// Converts Degress to Radians
        /// </summary>
        /// <param name="degrees">Degrees to convert to Radians</param>
        /// <returns>Returns a Double value with Radians</returns>
        public static double DegreesToRadians(double degrees)
        {
            return degrees * (System.Math.PI / 180);
        }

        /// <summary>
        /// Converts Radians to Degrees
        /// </summary>
        /// <param name="radians">Radians to convert to Degrees</param>
        /// <returns>>Returns a Double value with Degress</returns>
        public static double RadiansToDegrees(double radians)
        {
            return radians * (180 / System.Math.PI);
        }

        /// <summary>
        /// Retreives offset from angle and distance
        /// </summary>
        /// <param name="angle">Angle to use for calculate the offset</param>
        /// <param name="distance">Distance to use for calculate the offset</param>
        /// <returns>Returns a Point with the calculated offset</returns>
        public static Point GetOffset(double angle, double distance)
        {
            // dY works out to tan(a)·cos(a)·d = sin(a)·d. For example, 30° and distance 10 give
            // (8.66, 5).
            double dX = System.Math.Cos(DegreesToRadians(angle)) * distance;
            double dY = System.Math.Tan(DegreesToRadians(angle)) * dX;
            return new Point(dX, dY);
        }

        /// <summary>
        /// Calculate angle from an offet
        /// </summary>
        /// <param name="offset">Offset to use to calculate the angle</param>
        /// <returns>>Returns a Double value with the angle in degrees</returns>
        public static double GetAngleFromOffset(Point offset)
        {
            // Returns degrees in [-90, 270]: atan(y/|x|) for the right half, mirrored to 180 minus
            // that for the left. For example, (-1,1) gives 135, (-1,-1) gives 225, (0,5) gives 90
            // because 5/0 is infinity, and (0,0) gives 0.
            double d1 = System.Math.Abs(offset.Y);
            double d2 = System.Math.Abs(offset.X);
         
            if (offset.Y < 0)
                d1 = -d1;

            double degrees = RadiansToDegrees(System.Math.Atan(d1 / d2));


            if (double.IsNaN(degrees))
                return 0;

            if (offset.X < 0)
                degrees = 90 + (90 - degrees);
            return degrees;
        }
    }
}
