// Plain stand-in for the CAD host's API (Tekla.Structures.Geometry3d), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        internal const double Epsilon = 0.001;

        public double X;
        public double Y;
        public double Z;

        public Point() { }

        public Point(double x, double y, double z = 0.0)
        {
            X = x; Y = y; Z = z;
        }

        public Point(Point point) : this(point.X, point.Y, point.Z) { }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Point operator -(Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public override bool Equals(object obj)
        {
            Point p = obj as Point;
            return p != null && Distance.PointToPoint(this, p) < Epsilon;
        }

        // Equal points lie within a tolerance, so no finer hash keeps equal points together.
        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.000}, {1:0.000}, {2:0.000})", X, Y, Z);
        }
    }

    public class Vector : Point
    {
        public Vector() { }

        public Vector(double x, double y, double z) : base(x, y, z) { }

        public Vector(Point point) : base(point) { }

        public double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>Scales the vector to the given length (1 by default) and returns its new length; a zero vector stays zero.</summary>
        public double Normalize(double newLength = 1.0)
        {
            double length = GetLength();
            if (length < 1e-12)
                return 0.0;
            X *= newLength / length; Y *= newLength / length; Z *= newLength / length;
            return GetLength();
        }

        public Vector GetNormal()
        {
            Vector normal = new Vector(this);
            normal.Normalize();
            return normal;
        }

        public Vector Cross(Vector v)
        {
            return new Vector(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        }

        public double Dot(Vector v)
        {
            return X * v.X + Y * v.Y + Z * v.Z;
        }

        public static double Dot(Vector a, Vector b)
        {
            return a.Dot(b);
        }

        /// <summary>The angle to the other vector in radians, 0 to PI.</summary>
        public double GetAngleBetween(Vector v)
        {
            double lengths = GetLength() * v.GetLength();
            if (lengths < 1e-12)
                return 0.0;
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, Dot(v) / lengths)));
        }

        public static Vector operator *(Vector v, double factor)
        {
            return new Vector(v.X * factor, v.Y * factor, v.Z * factor);
        }

        public static Vector operator *(double factor, Vector v)
        {
            return v * factor;
        }
    }

    public class Line
    {
        public Point Origin;
        public Vector Direction;

        public Line(Point origin, Vector direction)
        {
            Origin = new Point(origin);
            Direction = new Vector(direction);
        }
    }

    public class LineSegment
    {
        public Point Point1;
        public Point Point2;

        public LineSegment()
        {
            Point1 = new Point();
            Point2 = new Point();
        }

        public LineSegment(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }
    }

    public class PolyLine
    {
        public ArrayList Points = new ArrayList();

        public PolyLine(IEnumerable<Point> points)
        {
            foreach (Point p in points)
                Points.Add(p);
        }
    }

    public class GeometricPlane
    {
        public Point Origin;
        public Vector Normal;

        public GeometricPlane(Point origin, Vector axisX, Vector axisY)
        {
            Origin = new Point(origin);
            Normal = axisX.Cross(axisY).GetNormal();
        }
    }

    public class CoordinateSystem
    {
        public Point Origin;
        public Vector AxisX;
        public Vector AxisY;

        public CoordinateSystem() : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0)) { }

        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = new Point(origin);
            AxisX = new Vector(axisX);
            AxisY = new Vector(axisY);
        }
    }

    public class AABB
    {
        public Point MinPoint;
        public Point MaxPoint;

        public AABB() : this(new Point(), new Point()) { }

        public AABB(Point minPoint, Point maxPoint)
        {
            MinPoint = new Point(minPoint);
            MaxPoint = new Point(maxPoint);
        }

        /// <summary>True when the boxes overlap or touch.</summary>
        public bool Collide(AABB other)
        {
            return MinPoint.X <= other.MaxPoint.X && other.MinPoint.X <= MaxPoint.X
                && MinPoint.Y <= other.MaxPoint.Y && other.MinPoint.Y <= MaxPoint.Y
                && MinPoint.Z <= other.MaxPoint.Z && other.MinPoint.Z <= MaxPoint.Z;
        }
    }

    /// <summary>An affine transform of 4 rows and 3 columns: rows 0-2 hold the images of the axes, row 3 the translation.</summary>
    public class Matrix
    {
        internal readonly double[,] Values = new double[4, 3];

        public Point Transform(Point p)
        {
            double[] r = new double[3];
            for (int c = 0; c < 3; c++)
                r[c] = p.X * Values[0, c] + p.Y * Values[1, c] + p.Z * Values[2, c] + Values[3, c];
            return new Point(r[0], r[1], r[2]);
        }
    }

    public static class MatrixFactory
    {
        /// <summary>Maps global points into the local coordinates of the system.</summary>
        public static Matrix ToCoordinateSystem(CoordinateSystem cs)
        {
            Vector[] axes = GetAxes(cs);
            Matrix m = new Matrix();
            for (int c = 0; c < 3; c++)
            {
                m.Values[0, c] = axes[c].X; m.Values[1, c] = axes[c].Y; m.Values[2, c] = axes[c].Z;
                m.Values[3, c] = -axes[c].Dot(new Vector(cs.Origin));
            }
            return m;
        }

        /// <summary>Maps local points of the system into global coordinates.</summary>
        public static Matrix FromCoordinateSystem(CoordinateSystem cs)
        {
            Vector[] axes = GetAxes(cs);
            Point[] rows = { axes[0], axes[1], axes[2], cs.Origin };
            Matrix m = new Matrix();
            for (int r = 0; r < 4; r++)
            {
                m.Values[r, 0] = rows[r].X; m.Values[r, 1] = rows[r].Y; m.Values[r, 2] = rows[r].Z;
            }
            return m;
        }

        // Unit axes; Y is made square to X and Z completes the right-handed system.
        private static Vector[] GetAxes(CoordinateSystem cs)
        {
            Vector x = cs.AxisX.GetNormal();
            Vector z = x.Cross(cs.AxisY).GetNormal();
            return new[] { x, z.Cross(x), z };
        }
    }

    public static class Distance
    {
        public static double PointToPoint(Point a, Point b)
        {
            return new Vector(a - b).GetLength();
        }

        public static double PointToPlane(Point p, GeometricPlane plane)
        {
            return Math.Abs(new Vector(p - plane.Origin).Dot(plane.Normal.GetNormal()));
        }

        public static double PointToLineSegment(Point p, LineSegment segment)
        {
            Vector d = new Vector(segment.Point2 - segment.Point1);
            double lengthSquared = d.Dot(d);
            double t = lengthSquared < 1e-12 ? 0.0 : Math.Max(0.0, Math.Min(1.0, new Vector(p - segment.Point1).Dot(d) / lengthSquared));
            return PointToPoint(p, segment.Point1 + d * t);
        }
    }

    public static class Parallel
    {
        private const double AngleEpsilon = 1e-5;

        public static bool PlaneToPlane(GeometricPlane a, GeometricPlane b)
        {
            return a.Normal.GetNormal().Cross(b.Normal.GetNormal()).GetLength() < AngleEpsilon;
        }

        public static bool LineToPlane(Line line, GeometricPlane plane)
        {
            return Math.Abs(line.Direction.GetNormal().Dot(plane.Normal.GetNormal())) < AngleEpsilon;
        }
    }

    public static class Intersection
    {
        /// <summary>The point where the line meets the plane, or null when they are parallel.</summary>
        public static Point LineToPlane(Line line, GeometricPlane plane)
        {
            if (Parallel.LineToPlane(line, plane))
                return null;
            double t = new Vector(plane.Origin - line.Origin).Dot(plane.Normal) / line.Direction.Dot(plane.Normal);
            return line.Origin + line.Direction * t;
        }

        /// <summary>The point where the segment meets the plane, or null when it is parallel or does not reach it.</summary>
        public static Point LineSegmentToPlane(LineSegment segment, GeometricPlane plane)
        {
            Vector d = new Vector(segment.Point2 - segment.Point1);
            double length = d.GetLength();
            if (length < 1e-12)
                return null;
            Point p = LineToPlane(new Line(segment.Point1, d), plane);
            if (p == null)
                return null;
            double along = new Vector(p - segment.Point1).Dot(d) / length;
            return along < -Point.Epsilon || along > length + Point.Epsilon ? null : p;
        }

        /// <summary>The line where the planes meet, or null when they are parallel.</summary>
        public static Line PlaneToPlane(GeometricPlane a, GeometricPlane b)
        {
            if (Parallel.PlaneToPlane(a, b))
                return null;
            Vector n1 = a.Normal.GetNormal(), n2 = b.Normal.GetNormal();
            double h1 = n1.Dot(new Vector(a.Origin)), h2 = n2.Dot(new Vector(b.Origin));
            double n12 = n1.Dot(n2), det = 1.0 - n12 * n12;
            Point origin = n1 * ((h1 - h2 * n12) / det) + n2 * ((h2 - h1 * n12) / det);
            return new Line(origin, n1.Cross(n2).GetNormal());
        }
    }
}
