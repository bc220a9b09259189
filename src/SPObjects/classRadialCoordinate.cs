/*
 * Holds an angle and a radius and converts them to a Cartesian Point.
 */
using System;
using System.Drawing;

namespace SPObjects
{
    public class classRadialCoordinate
    {
        double dblAngle = 0;
        double dblRadius = 0;

        public classRadialCoordinate(double dblAngle, double dblRadius)
        {
            this.dblAngle = dblAngle;
            this.dblRadius = dblRadius;
        }

        public Point toPoint()
        {
            // Math.Cos and Math.Sin take radians, and the result is rounded to the nearest pixel.
            // For example, angle π/2 with radius 10 gives (0, 10).
            return new Point((int)Math.Round(dblRadius * Math.Cos(dblAngle)), (int)Math.Round(dblRadius * Math.Sin(dblAngle)));
        }
    }
}
