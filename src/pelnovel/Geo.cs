/*
 * Geometry helpers on the host's points and vectors: distances, point equality within the 0.001
 * tolerance of Compare.EQ, angles, closest points between points, segments and lines, an even-odd
 * inside test, a coordinate system from a polygon, and rounding of a path's corners into arcs. The
 * segment methods all clamp their line parameters through Limit, so the infinite flag alone
 * decides whether results may fall beyond the segment ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// Geometry helpers on the host's points. "2D" methods work in the XY plane of the current
    /// work plane; an "infinite" flag treats segments as the lines through them.
    /// </summary>
    public static class Geo
    {
        /// <summary>
        /// Threshold for treating a squared length or a cross product as zero, that is, for
        /// spotting degenerate segments or parallel directions.
        /// </summary>
        private const double Tiny = 1e-12;

        public static double GetDistanceBeetveenTwoPoints3D(Point p1, Point p2)
        {
            return Math.Sqrt(Square(p1.X - p2.X) + Square(p1.Y - p2.Y) + Square(p1.Z - p2.Z));
        }

        public static double GetDistanceBeetveenTwoPoints2D(Point p1, Point p2)
        {
            return Math.Sqrt(Square(p1.X - p2.X) + Square(p1.Y - p2.Y));
        }

        public static bool CompareTwoPoints3D(Point p1, Point p2)
        {
            // Each coordinate is compared on its own, so the tolerance is a box and not a sphere:
            // points 0.0009 apart in each of X, Y and Z count as equal although they lie about
            // 0.0016 apart.
            return CompareTwoPoints2D(p1, p2) && Compare.EQ(p1.Z, p2.Z);
        }

        public static bool CompareTwoPoints2D(Point p1, Point p2)
        {
            return Compare.EQ(p1.X, p2.X) && Compare.EQ(p1.Y, p2.Y);
        }

        public static Point GetCenterPoint3D(Point p1, Point p2)
        {
            return new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
        }

        /// <summary>The angle in radians between the vectors a1->a2 and b1->b2, 0 to PI.</summary>
        public static double VectorAngle(Point a1, Point a2, Point b1, Point b2)
        {
            return new Vector(a2 - a1).GetAngleBetween(new Vector(b2 - b1));
        }

        /// <summary>The angle in radians at the vertex between its two neighbours, 0 to PI.</summary>
        public static double GetAngle3D(Point p1, Point vertex, Point p2)
        {
            return VectorAngle(vertex, p1, vertex, p2);
        }

        /// <summary>The unit vector in the plane of both vectors that is square to the first and points to the side of the second.</summary>
        public static Vector GetNormalVectorInPlane(Vector vector, Vector inPlane)
        {
            // (v x w) x v equals w|v|² - v(v·w), the part of w square to v, so it points to w's
            // side. Example: v (1,0,0), w (1,1,0) give (0,1,0).
            return vector.Cross(inPlane).Cross(vector).GetNormal();
        }

        public static List<Point> ConvertPolygon(Polygon polygon)
        {
            // Throws if the polygon's list holds anything but points.
            return polygon.Points.Cast<Point>().ToList();
        }

        /// <summary>A system at the first point, X to the second, Y towards the first point off that line.</summary>
        public static CoordinateSystem GetCoordinateSystemFromPolygon(List<Point> points)
        {
            Vector axisX = new Vector(points[1] - points[0]);
            Vector axisY = new Vector(0, 0, 0);
            // Takes the first later point off the line of the first two; the test is scaled by
            // both lengths so it works at any unit size. Example: (0,0),(10,0),(20,0),(5,5) skips
            // (20,0) and takes (5,5). With all points on one line, axisY stays the zero vector.
            for (int i = 2; i < points.Count && axisY.GetLength() < Tiny; i++)
            {
                Vector candidate = new Vector(points[i] - points[0]);
                if (axisX.Cross(candidate).GetLength() > Tiny * axisX.GetLength() * candidate.GetLength())
                    axisY = candidate;
            }
            return new CoordinateSystem(points[0], axisX, axisY);
        }

        public static bool IsPointInsidePolygon2D(List<Point> polygon, Point point)
        {
            bool inside = false;
            // j trails i, so every edge is visited once, the closing edge last-to-first first.
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                Point a = polygon[i], b = polygon[j];
                // Only edges with one end above the point's Y and one not are counted, which also
                // excludes horizontal edges and so keeps the division nonzero. The edge flips the
                // result if it crosses that height right of the point. Example: the square
                // (0,0),(10,10) and the point (5,5) give one crossing, at x 10, so the point is
                // inside.
                if ((a.Y > point.Y) != (b.Y > point.Y) &&
                    point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }

        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, LineSegment segment, bool infinite)
        {
            return GetClosestPointBetweenPointAndLineSegment3D(point, segment.Point1, segment.Point2, infinite);
        }

        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, Point p1, Point p2, bool infinite)
        {
            Vector d = new Vector(p2 - p1);
            double length = d.Dot(d);
            // t is the projection of the point along p1-p2 in units of the segment, and a segment
            // shorter than Tiny gives p1. Example: (0,0,0)-(10,0,0) and the point (15,3,0) give t
            // 1.5, that is (10,0,0), or (15,0,0) when infinite.
            double t = length < Tiny ? 0.0 : Limit(new Vector(point - p1).Dot(d) / length, infinite);
            return p1 + d * t;
        }

        public static double GetDistanceBetweenTwoLineSegments3D(LineSegment line1, LineSegment line2, bool infinite)
        {
            return GetDistanceBetweenTwoLineSegments3D(line1.Point1, line1.Point2, line2.Point1, line2.Point2, infinite);
        }

        public static double GetDistanceBetweenTwoLineSegments3D(Point p1, Point p2, Point p3, Point p4, bool infinite)
        {
            Point[] closest = GetClosestPointsBetweenTwoLineSegments3D(p1, p2, p3, p4, infinite);
            return GetDistanceBeetveenTwoPoints3D(closest[0], closest[1]);
        }

        /// <summary>The closest point on p1-p2 and the closest point on p3-p4; parallel lines give the pair at p1.</summary>
        public static Point[] GetClosestPointsBetweenTwoLineSegments3D(Point p1, Point p2, Point p3, Point p4, bool infinite)
        {
            // s runs along p1-p2 and t along p3-p4. When both segments are degenerate, s and t
            // stay 0 and the result is p1 and p3.
            Vector d1 = new Vector(p2 - p1), d2 = new Vector(p4 - p3), r = new Vector(p1 - p3);
            double a = d1.Dot(d1), e = d2.Dot(d2), f = d2.Dot(r);
            double s = 0.0, t = 0.0;
            if (a < Tiny && e >= Tiny)
                t = Limit(f / e, infinite);
            else if (a >= Tiny)
            {
                double c = d1.Dot(r);
                if (e < Tiny)
                    s = Limit(-c / a, infinite);
                else
                {
                    double b = d1.Dot(d2), denominator = a * e - b * b;
                    // The denominator is |d1 x d2|², which is near zero for parallel lines.
                    s = denominator > Tiny * a * e ? Limit((b * f - c * e) / denominator, infinite) : 0.0;
                    // Example: (0,0,0)-(10,0,0) and (5,-5,2)-(5,5,2) give s 0.5 and t 0.5, the
                    // points (5,0,0) and (5,0,2), 2 apart.
                    t = (b * s + f) / e;
                    // When t falls outside the second segment, it is clamped to that end and s is
                    // computed again for the clamped point.
                    if (!infinite && t < 0.0)
                    {
                        t = 0.0;
                        s = Limit(-c / a, false);
                    }
                    else if (!infinite && t > 1.0)
                    {
                        t = 1.0;
                        s = Limit((b - c) / a, false);
                    }
                }
            }
            return new[] { p1 + d1 * s, p3 + d2 * t };
        }

        /// <summary>
        /// The path with each corner replaced by an arc of the bending radius plus half the
        /// diameter (the bar axis), in steps of at most 1 degree. A radius list shorter than the
        /// corner count reuses its last value.
        /// </summary>
        public static List<Point> RoundPath2D(List<Point> points, ArrayList radiuses, double diameter)
        {
            List<Point> rounded = new List<Point>();
            for (int i = 0; i < points.Count; i++)
            {
                if (i == 0 || i == points.Count - 1 || radiuses == null || radiuses.Count == 0)
                {
                    rounded.Add(new Point(points[i]));
                    continue;
                }
                Point corner = points[i];
                // The radius of corner i is radiuses[i - 1], plus half the diameter.
                double radius = Convert.ToDouble(radiuses[Math.Min(i - 1, radiuses.Count - 1)]) + diameter / 2;
                double angle = VectorAngle(corner, points[i - 1], corner, points[i + 1]);
                // A straight or fully folded corner keeps its point.
                if (angle < 1e-6 || Math.PI - angle < 1e-6)
                {
                    rounded.Add(new Point(corner));
                    continue;
                }
                Vector toPrevious = new Vector(points[i - 1] - corner).GetNormal();
                Vector toNext = new Vector(points[i + 1] - corner).GetNormal();
                double tangent = radius / Math.Tan(angle / 2);
                Vector bisector = new Vector(toPrevious + toNext).GetNormal();
                // Example: the L bar with corner (1000,0,500), radius 50 and diameter 20 has an
                // arc radius of 60 and a tangent of 60. Its center is 84.85 along the bisector, at
                // (940,60), so the arc runs from (940,0) to (1000,60).
                Point center = corner + bisector * (radius / Math.Sin(angle / 2));
                Point start = corner + toPrevious * tangent, end = corner + toNext * tangent;
                double startAngle = Math.Atan2(start.Y - center.Y, start.X - center.X);
                double sweep = Math.Atan2(end.Y - center.Y, end.X - center.X) - startAngle;
                // Wrapping the sweep into -PI..PI keeps the shorter arc between the tangent
                // points.
                if (sweep > Math.PI) sweep -= 2 * Math.PI;
                if (sweep < -Math.PI) sweep += 2 * Math.PI;
                // One step a degree, so the 90 degree sweep above adds 91 points. The arc points
                // are placed in XY and take the corner's Z.
                int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 180)));
                for (int k = 0; k <= steps; k++)
                {
                    double at = startAngle + sweep * k / steps;
                    rounded.Add(new Point(center.X + radius * Math.Cos(at), center.Y + radius * Math.Sin(at), corner.Z));
                }
            }
            return rounded;
        }

        private static double Limit(double value, bool infinite)
        {
            // Clamps a line parameter to 0..1, the segment itself, unless infinite.
            return infinite ? value : Math.Max(0.0, Math.Min(1.0, value));
        }

        private static double Square(double value)
        {
            return value * value;
        }
    }
}
