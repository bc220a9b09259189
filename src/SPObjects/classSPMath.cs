/*
 * Small geometric helpers for Points and Rectangles.
 */
using System.Drawing;

namespace SPObjects
{
    public static class classSPMath
    {
        public static bool PointIsInsideARectangle(Point pt, Rectangle rec)
        {
            // Rectangle.Contains excludes the right and bottom edges, so (10, 0) lies outside
            // Rectangle(0, 0, 10, 10).
            return rec.Contains(pt);
        }

        public static Point AddTwoPoints(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y);
        }

        public static Point SubTwoPoints(Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y);
        }
    }
}
