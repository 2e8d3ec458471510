// Plain stand-in for the CAD host's API (a part's solid and its faces, loops and vertices), written from how the plug-in's code calls it.
// A solid is built from the part and its profile (stubs/profiles.cat) when GetSolid is called and kept in global
// coordinates; every point it gives is read in the work plane current when it is asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Solid
    {
        public enum SolidCreationTypeEnum { RAW, NORMAL, HIGH_ACCURACY, FITTED, PLANECUTTED }

        private readonly List<Body.Face> faces;

        internal Solid(Part part, SolidCreationTypeEnum type)
        {
            faces = Body.Move(Body.Build((Part)Store.Current(part), type), Store.Plane.TransformationMatrixToGlobal);
        }

        private List<Body.Face> Local()
        {
            return Body.Move(faces, Store.Plane.TransformationMatrixToLocal);
        }

        /// <summary>The smallest coordinates of the solid's vertices; the origin for a part without a solid.</summary>
        public Point MinimumPoint
        {
            get { return Corner(Math.Min); }
        }

        public Point MaximumPoint
        {
            get { return Corner(Math.Max); }
        }

        private Point Corner(Func<double, double, double> pick)
        {
            Point corner = null;
            foreach (Point p in Local().SelectMany(f => f.Loops).SelectMany(l => l))
                corner = corner == null ? new Point(p) : new Point(pick(corner.X, p.X), pick(corner.Y, p.Y), pick(corner.Z, p.Z));
            return corner ?? new Point();
        }

        public Tekla.Structures.Solid.FaceEnumerator GetFaceEnumerator()
        {
            return new Tekla.Structures.Solid.FaceEnumerator(Local().Select(f => new Tekla.Structures.Solid.Face(f.Normal,
                f.Loops.Select(l => new Tekla.Structures.Solid.Loop(l)).ToList())).ToList());
        }

        /// <summary>
        /// The section of the solid by the plane through the three points: one ArrayList for each piece of it, holding
        /// its outer polygon (counter-clockwise about the plane's normal) and then its holes, each an ArrayList of points.
        /// </summary>
        public IEnumerator IntersectAllFaces(Point point1, Point point2, Point point3)
        {
            ArrayList pieces = new ArrayList();
            Vector normal = new Vector(point2 - point1).Cross(new Vector(point3 - point1));
            if (normal.Normalize() > 0.0)
            {
                List<List<List<Point>>> section = Body.Section(Local(), point1, normal);
                // A plane on a face of the solid gives that face, whichever side of the plane the solid is on.
                if (section.Count == 0)
                    section = Body.Section(Local(), point1, normal * -1.0).Select(p => p.Select(l => Enumerable.Reverse(l).ToList()).ToList()).ToList();
                foreach (List<List<Point>> piece in section)
                    pieces.Add(new ArrayList(piece.Select(l => new ArrayList(l)).ToList()));
            }
            return pieces.GetEnumerator();
        }

        /// <summary>The points where the line through the segment enters and leaves the solid, in the segment's direction.</summary>
        public ArrayList Intersect(LineSegment line)
        {
            Vector d = new Vector(line.Point2 - line.Point1);
            List<Point> points = new List<Point>();
            foreach (Body.Face face in Local())
            {
                double along = d.Dot(face.Normal);
                if (Math.Abs(along) < 1e-9)
                    continue;
                Point p = line.Point1 + d * (face.Normal.Dot(new Vector(face.Loops[0][0] - line.Point1)) / along);
                if (Body.InFace(face, p) && !points.Contains(p))
                    points.Add(p);
            }
            return new ArrayList(points.OrderBy(p => d.Dot(new Vector(p - line.Point1))).ToList());
        }
    }

    /// <summary>
    /// Builds, clips and cuts solids. A solid is a list of planar faces, each with its outward normal and loops: the
    /// first loop is the outer one (counter-clockwise about the normal), the others are holes (clockwise).
    /// </summary>
    internal static class Body
    {
        internal class Face
        {
            internal Vector Normal;
            internal List<List<Point>> Loops;

            internal Face(Vector normal, List<List<Point>> loops)
            {
                Normal = normal;
                Loops = loops;
            }
        }

        private const double Eps = 1e-6;
        private const double Same = Point.Epsilon;

        internal static List<Face> Move(List<Face> faces, Matrix m)
        {
            Point o = m.Transform(new Point());
            return faces.Select(f => new Face(new Vector(m.Transform(f.Normal) - o), f.Loops.Select(l => l.Select(m.Transform).ToList()).ToList())).ToList();
        }

        /// <summary>The part's solid in the current plane; NORMAL and the other types apply its fittings and cut planes, FITTED only its fittings.</summary>
        internal static List<Face> Build(Part part, Solid.SolidCreationTypeEnum type)
        {
            List<Plane> fits = new List<Plane>(), cuts = new List<Plane>();
            if (type != Solid.SolidCreationTypeEnum.RAW)
            {
                foreach (ModelObject child in part.GetChildren())
                {
                    if (child is Fitting)
                        fits.Add(((Fitting)child).Plane);
                    else if (child is CutPlane && type != Solid.SolidCreationTypeEnum.FITTED)
                        cuts.Add(((CutPlane)child).Plane);
                }
            }
            List<Point> points = part.ReferencePoints();
            if (points.Count == 0)
                return new List<Face>();
            Point centre = new Point(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
            List<Face> faces = new List<Face>();
            if (part is Beam)
            {
                // A beam's fittings move its ends to their planes, so they extend it as well as shorten it.
                faces = Member(part, points[0], points[1], fits.Select(f => Tuple.Create(f.Origin, Away(f, centre))).ToList());
                fits.Clear();
            }
            else if (part is PolyBeam)
            {
                // Each segment is mitred to its neighbours at the plane halfway between their directions.
                for (int i = 0; i + 1 < points.Count; i++)
                {
                    List<Tuple<Point, Vector>> joints = new List<Tuple<Point, Vector>>();
                    Point middle = Mid(points[i], points[i + 1]);
                    if (i > 0)
                        joints.Add(Joint(points[i - 1], points[i], points[i + 1], middle));
                    if (i + 2 < points.Count)
                        joints.Add(Joint(points[i], points[i + 1], points[i + 2], middle));
                    faces.AddRange(Member(part, points[i], points[i + 1], joints.Where(j => j != null).ToList()));
                }
            }
            else if (part is ContourPlate)
                faces = Plate((ContourPlate)part);
            else if (part is BentPlate)
                faces = ((BentPlate)part).Plates.SelectMany(Plate).ToList();
            foreach (Plane fit in fits)
                faces = Clip(faces, fit.Origin, Away(fit, centre));
            foreach (Plane cut in cuts)
                faces = Clip(faces, cut.Origin, Normal(cut));
            return faces;
        }

        // A cut plane takes away the side its normal (AxisX x AxisY) points to.
        private static Vector Normal(Plane plane)
        {
            return plane.AxisX.Cross(plane.AxisY).GetNormal();
        }

        // The plane's normal turned away from the point that is kept.
        private static Vector Away(Plane plane, Point kept)
        {
            return Away(Normal(plane), plane.Origin, kept);
        }

        private static Vector Away(Vector n, Point origin, Point kept)
        {
            return n.Dot(new Vector(kept - origin)) > 0 ? n * -1.0 : n;
        }

        private static Point Mid(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2);
        }

        private static Tuple<Point, Vector> Joint(Point before, Point at, Point after, Point kept)
        {
            Vector n = new Vector(new Vector(at - before).GetNormal() + new Vector(after - at).GetNormal());
            if (n.GetLength() < 1e-6)
                return null;
            return Tuple.Create(at, Away(n.GetNormal(), at, kept));
        }

        /// <summary>A straight member: the profile's section placed by the position, swept from start to end and clipped by the end planes.</summary>
        private static List<Face> Member(Part part, Point start, Point end, List<Tuple<Point, Vector>> ends)
        {
            ProfileItem profile = ProfileItem.Find(part.Profile.ProfileString);
            double length = Distance.PointToPoint(start, end);
            if (profile == null || length < Eps)
                return new List<Face>();
            List<List<double[]>> first = Place(Section(profile, false), part.Position), last = Place(Section(profile, true), part.Position);
            if (first.Count == 0 || last.Count != first.Count)
                return new List<Face>();
            CoordinateSystem cs = Part.LineSystem(start, end);
            Vector x = cs.AxisX.GetNormal(), y = cs.AxisY.GetNormal(), z = x.Cross(y);
            double radius = first.Concat(last).SelectMany(l => l).Max(v => Math.Sqrt(v[0] * v[0] + v[1] * v[1])) + 1.0;
            double from = 0.0, to = length;
            foreach (Tuple<Point, Vector> plane in ends)
            {
                double c = plane.Item2.Dot(x);
                if (Math.Abs(c) < 1e-6)
                    continue;
                double at = plane.Item2.Dot(new Vector(plane.Item1 - start)) / c, margin = radius * Math.Sqrt(1 - c * c) / Math.Abs(c) + 1.0;
                if (c > 0)
                    to = Math.Max(to, at + margin);
                else
                    from = Math.Min(from, at - margin);
            }
            List<Face> faces = Extrude(first, last, start, y, z, x, from, to);
            foreach (Tuple<Point, Vector> plane in ends)
                faces = Clip(faces, plane.Item1, plane.Item2);
            return faces;
        }

        /// <summary>A contour plate: its contour swept through the profile's thickness, placed by the depth.</summary>
        private static List<Face> Plate(ContourPlate plate)
        {
            ProfileItem profile = ProfileItem.Find(plate.Profile.ProfileString);
            List<Point> points = Part.Points(plate.Contour);
            double[] sizes = profile == null ? new double[0] : profile.Values.Where(v => v > 0).ToArray();
            if (sizes.Length == 0 || points.Count < 3)
                return new List<Face>();
            CoordinateSystem cs = plate.OwnCoordinateSystem();
            Vector x = cs.AxisX.GetNormal(), y = cs.AxisY.GetNormal(), z = x.Cross(y);
            List<List<double[]>> loops = new List<List<double[]>> { Orient(points.Select(p => new[] { x.Dot(new Vector(p - cs.Origin)), y.Dot(new Vector(p - cs.Origin)) }).ToList(), true) };
            double thickness = sizes.Min();
            double from = plate.Position.Depth == Position.DepthEnum.FRONT ? 0.0 : plate.Position.Depth == Position.DepthEnum.BEHIND ? -thickness : -thickness / 2;
            from += plate.Position.DepthOffset;
            return Extrude(loops, loops, cs.Origin, x, y, z, from, from + thickness);
        }

        /// <summary>The section's loops at the start (or end) in profile coordinates (height, width), centred on their box.</summary>
        private static List<List<double[]>> Section(ProfileItem profile, bool atEnd)
        {
            double[] v = profile.Values;
            Func<int, double> at = i => i < v.Length ? v[i] : 0.0;
            int n = v.Length;
            List<double[]> outer;
            List<double[]> hole = null;
            switch (profile.ProfileItemType)
            {
                case ProfileItem.ProfileItemTypeEnum.PROFILE_I:
                    // h s t b | h1 h2 s t b (tapered) | h s t1 b1 t2 b2 | h1 h2 s t1 b1 t2 b2
                    int k = n == 5 || n >= 7 ? 1 : 0;
                    double h = k == 1 && atEnd ? at(1) : at(0);
                    outer = n >= 6 ? I(h, at(1 + k), at(2 + k), at(3 + k), at(4 + k), at(5 + k)) : I(h, at(1 + k), at(2 + k), at(3 + k), at(2 + k), at(3 + k));
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_T:
                    double th = at(0), ts = at(1), tt = at(2), tb = at(3);
                    outer = new List<double[]> { P(-th / 2, -ts / 2), P(-th / 2, ts / 2), P(th / 2 - tt, ts / 2), P(th / 2 - tt, tb / 2),
                        P(th / 2, tb / 2), P(th / 2, -tb / 2), P(th / 2 - tt, -tb / 2), P(th / 2 - tt, -ts / 2) };
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_L:
                    double lt1 = n >= 4 ? at(1) : at(2), lt2 = at(2), lb = n >= 4 ? at(3) : at(1), lh = at(0);
                    outer = new List<double[]> { P(-lh / 2, -lb / 2), P(-lh / 2, lb / 2), P(-lh / 2 + lt2, lb / 2), P(-lh / 2 + lt2, -lb / 2 + lt1), P(lh / 2, -lb / 2 + lt1), P(lh / 2, -lb / 2) };
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_U:
                case ProfileItem.ProfileItemTypeEnum.PROFILE_C:
                    // U: h b t | h s t b;  C: h b t | h b t s
                    bool isU = profile.ProfileItemType == ProfileItem.ProfileItemTypeEnum.PROFILE_U;
                    double uh = at(0), ub = n >= 4 && isU ? at(3) : at(1), ut = at(2), us = n >= 4 ? (isU ? at(1) : at(3)) : ut;
                    outer = new List<double[]> { P(-uh / 2, -ub / 2), P(-uh / 2, ub / 2), P(-uh / 2 + ut, ub / 2), P(-uh / 2 + ut, -ub / 2 + us),
                        P(uh / 2 - ut, -ub / 2 + us), P(uh / 2 - ut, ub / 2), P(uh / 2, ub / 2), P(uh / 2, -ub / 2) };
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_P:
                case ProfileItem.ProfileItemTypeEnum.PROFILE_HK:
                    // P: h t | h b t | h - t b;  HK: h s t b
                    bool isP = profile.ProfileItemType == ProfileItem.ProfileItemTypeEnum.PROFILE_P;
                    double ph = at(0), pb = isP ? (n == 2 ? at(0) : n == 3 ? at(1) : at(3)) : at(3);
                    double pt = isP ? (n == 2 ? at(1) : at(2)) : at(2), ps = isP ? pt : at(1);
                    outer = Rectangle(ph, pb);
                    if (ph > 2 * pt && pb > 2 * ps)
                        hole = Rectangle(ph - 2 * pt, pb - 2 * ps);
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_Z:
                    double zh = at(0), zb = at(1), zt = at(2);
                    outer = new List<double[]> { P(-zh / 2, zt / 2 - zb), P(-zh / 2, zt / 2), P(zh / 2 - zt, zt / 2), P(zh / 2 - zt, zb - zt / 2),
                        P(zh / 2, zb - zt / 2), P(zh / 2, -zt / 2), P(-zh / 2 + zt, -zt / 2), P(-zh / 2 + zt, zt / 2 - zb) };
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_PL:
                    double[] sizes = v.Where(x => x > 0).ToArray();
                    outer = sizes.Length == 0 ? null : Rectangle(sizes.Max(), sizes.Min());
                    break;
                case ProfileItem.ProfileItemTypeEnum.PROFILE_D:
                case ProfileItem.ProfileItemTypeEnum.PROFILE_PD:
                    outer = Circle(at(0) / 2);
                    if (profile.ProfileItemType == ProfileItem.ProfileItemTypeEnum.PROFILE_PD && at(0) > 2 * at(1))
                        hole = Circle(at(0) / 2 - at(1));
                    break;
                default:
                    outer = null;
                    break;
            }
            List<List<double[]>> loops = new List<List<double[]>>();
            if (outer == null || Math.Abs(Area(outer)) < Eps)
                return loops;
            loops.Add(Orient(outer, true));
            if (hole != null && Math.Abs(Area(hole)) > Eps)
                loops.Add(Orient(hole, false));
            return loops;
        }

        private static double[] P(double height, double width)
        {
            return new[] { height, width };
        }

        private static List<double[]> Rectangle(double height, double width)
        {
            return new List<double[]> { P(-height / 2, -width / 2), P(-height / 2, width / 2), P(height / 2, width / 2), P(height / 2, -width / 2) };
        }

        private static List<double[]> Circle(double radius)
        {
            return Enumerable.Range(0, 24).Select(i => P(radius * Math.Cos(i * Math.PI / 12), radius * Math.Sin(i * Math.PI / 12))).ToList();
        }

        // An I of height h and web s, with the top flange t1 by b1 and the bottom flange t2 by b2.
        private static List<double[]> I(double h, double s, double t1, double b1, double t2, double b2)
        {
            double top = h / 2, bottom = -h / 2;
            return new List<double[]> { P(bottom, -b2 / 2), P(bottom, b2 / 2), P(bottom + t2, b2 / 2), P(bottom + t2, s / 2), P(top - t1, s / 2), P(top - t1, b1 / 2),
                P(top, b1 / 2), P(top, -b1 / 2), P(top - t1, -b1 / 2), P(top - t1, -s / 2), P(bottom + t2, -s / 2), P(bottom + t2, -b2 / 2) };
        }

        /// <summary>Turns the section by the rotation and moves it to the reference line by the plane and the depth.</summary>
        private static List<List<double[]>> Place(List<List<double[]>> loops, Position position)
        {
            if (loops.Count == 0)
                return loops;
            double angle = ((int)position.Rotation * 90.0 + position.RotationOffset) * Math.PI / 180.0, cos = Math.Cos(angle), sin = Math.Sin(angle);
            loops = loops.Select(l => l.Select(p => P(p[0] * cos - p[1] * sin, p[0] * sin + p[1] * cos)).ToList()).ToList();
            List<double[]> all = loops.SelectMany(l => l).ToList();
            double minY = all.Min(p => p[0]), maxY = all.Max(p => p[0]), minZ = all.Min(p => p[1]), maxZ = all.Max(p => p[1]);
            // FRONT puts the section on the local +Y side of the line, BEHIND on the -Y side; RIGHT on +Z, LEFT on -Z.
            double dy = position.Depth == Position.DepthEnum.FRONT ? -minY : position.Depth == Position.DepthEnum.BEHIND ? -maxY : -(minY + maxY) / 2;
            double dz = position.Plane == Position.PlaneEnum.RIGHT ? -minZ : position.Plane == Position.PlaneEnum.LEFT ? -maxZ : -(minZ + maxZ) / 2;
            dy += position.DepthOffset;
            dz += position.PlaneOffset;
            return loops.Select(l => l.Select(p => P(p[0] + dy, p[1] + dz)).ToList()).ToList();
        }

        /// <summary>Sweeps the loops (u, v) of the frame along w = u x v, the first ones at w0 and the last ones at w1.</summary>
        private static List<Face> Extrude(List<List<double[]>> first, List<List<double[]>> last, Point origin, Vector u, Vector v, Vector w, double w0, double w1)
        {
            Func<double[], double, Point> at = (p, depth) => origin + u * p[0] + v * p[1] + w * depth;
            List<Face> faces = new List<Face>
            {
                new Face(w * -1.0, first.Select(l => Enumerable.Reverse(l).Select(p => at(p, w0)).ToList()).ToList()),
                new Face(new Vector(w), last.Select(l => l.Select(p => at(p, w1)).ToList()).ToList()),
            };
            for (int k = 0; k < first.Count; k++)
            {
                for (int i = 0; i < first[k].Count; i++)
                {
                    int j = (i + 1) % first[k].Count;
                    List<Point> side = new List<Point> { at(first[k][i], w0), at(first[k][j], w0), at(last[k][j], w1), at(last[k][i], w1) };
                    faces.Add(new Face(Newell(side).GetNormal(), new List<List<Point>> { side }));
                }
            }
            return faces;
        }

        private static double Area(List<double[]> loop)
        {
            double area = 0.0;
            for (int i = 0; i < loop.Count; i++)
                area += loop[i][0] * loop[(i + 1) % loop.Count][1] - loop[(i + 1) % loop.Count][0] * loop[i][1];
            return area / 2;
        }

        private static List<double[]> Orient(List<double[]> loop, bool counterClockwise)
        {
            if (Area(loop) > 0 != counterClockwise)
                loop.Reverse();
            return loop;
        }

        // The loop's normal, as long as twice its area.
        private static Vector Newell(List<Point> loop)
        {
            Vector n = new Vector();
            for (int i = 0; i < loop.Count; i++)
            {
                Point a = loop[i], b = loop[(i + 1) % loop.Count];
                n = new Vector(n.X + (a.Y - b.Y) * (a.Z + b.Z), n.Y + (a.Z - b.Z) * (a.X + b.X), n.Z + (a.X - b.X) * (a.Y + b.Y));
            }
            return n;
        }

        private static double Side(Point p, Point origin, Vector normal)
        {
            return normal.Dot(new Vector(p - origin));
        }

        // Where the edge from a kept point (below the plane) to one that is not crosses the plane; the same for both faces of the edge.
        private static Point Crossing(Point kept, double dKept, Point other, double dOther)
        {
            return Math.Abs(dOther) <= Eps ? new Point(other) : kept + new Vector(other - kept) * (dKept / (dKept - dOther));
        }

        /// <summary>The pieces of the plane's line through the face, each directed along normal x face normal. A vertex on the plane counts as above it.</summary>
        private static List<Point[]> Cut(Face face, Point origin, Vector normal)
        {
            Vector u = normal.Cross(face.Normal);
            List<Point[]> pieces = new List<Point[]>();
            if (u.GetLength() < 1e-9)
                return pieces;
            List<Point> crossings = new List<Point>();
            foreach (List<Point> loop in face.Loops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    Point a = loop[i], b = loop[(i + 1) % loop.Count];
                    double da = Side(a, origin, normal), db = Side(b, origin, normal);
                    if (da < -Eps != db < -Eps)
                        crossings.Add(da < -Eps ? Crossing(a, da, b, db) : Crossing(b, db, a, da));
                }
            }
            crossings = crossings.OrderBy(c => u.Dot(new Vector(c))).ToList();
            for (int i = 0; i + 1 < crossings.Count; i += 2)
            {
                if (Distance.PointToPoint(crossings[i], crossings[i + 1]) > Same)
                    pieces.Add(new[] { crossings[i], crossings[i + 1] });
            }
            return pieces;
        }

        /// <summary>The section by the plane: its pieces, each the outer loop (counter-clockwise about the normal) and its holes.</summary>
        internal static List<List<List<Point>>> Section(List<Face> faces, Point origin, Vector normal)
        {
            return Regions(Chain(faces.SelectMany(f => Cut(f, origin, normal)).ToList()), normal);
        }

        /// <summary>Takes away the part of the solid on the side the normal points to and closes the cut with a face.</summary>
        internal static List<Face> Clip(List<Face> faces, Point origin, Vector normal)
        {
            List<Face> result = new List<Face>();
            List<Point[]> cap = new List<Point[]>();
            foreach (Face face in faces)
            {
                List<Point[]> edges = new List<Point[]>();
                bool whole = true;
                foreach (List<Point> loop in face.Loops)
                {
                    for (int i = 0; i < loop.Count; i++)
                    {
                        Point a = loop[i], b = loop[(i + 1) % loop.Count];
                        double da = Side(a, origin, normal), db = Side(b, origin, normal);
                        whole &= da < -Eps;
                        if (da < -Eps && db < -Eps)
                            edges.Add(new[] { a, b });
                        else if (da < -Eps)
                            edges.Add(new[] { a, Crossing(a, da, b, db) });
                        else if (db < -Eps)
                            edges.Add(new[] { Crossing(b, db, a, da), b });
                    }
                }
                if (whole)
                {
                    result.Add(face);
                    continue;
                }
                List<Point[]> pieces = Cut(face, origin, normal);
                cap.AddRange(pieces);
                edges.AddRange(pieces.Select(p => new[] { p[1], p[0] }));
                result.AddRange(Regions(Chain(edges), face.Normal).Select(r => new Face(face.Normal, r)));
            }
            result.AddRange(Regions(Chain(cap), normal).Select(r => new Face(new Vector(normal), r)));
            return result;
        }

        /// <summary>Joins directed segments end to start into loops.</summary>
        private static List<List<Point>> Chain(List<Point[]> segments)
        {
            List<List<Point>> loops = new List<List<Point>>();
            List<Point[]> left = segments.Where(s => Distance.PointToPoint(s[0], s[1]) > Same).ToList();
            while (left.Count > 0)
            {
                List<Point> loop = new List<Point> { left[0][0] };
                Point end = left[0][1];
                left.RemoveAt(0);
                while (Distance.PointToPoint(end, loop[0]) > Same)
                {
                    loop.Add(end);
                    int next = left.FindIndex(s => Distance.PointToPoint(s[0], end) <= Same);
                    if (next < 0)
                        break;
                    end = left[next][1];
                    left.RemoveAt(next);
                }
                loop = Simplify(loop);
                if (loop.Count >= 3)
                    loops.Add(loop);
            }
            return loops;
        }

        // Drops repeated points and points on the line between their neighbours.
        private static List<Point> Simplify(List<Point> loop)
        {
            for (int i = 0; i < loop.Count && loop.Count >= 3; )
            {
                Point a = loop[(i + loop.Count - 1) % loop.Count], b = loop[i], c = loop[(i + 1) % loop.Count];
                Vector ac = new Vector(c - a);
                if (Distance.PointToPoint(a, b) <= Same || ac.GetLength() <= Same || new Vector(b - a).Cross(ac).GetLength() / ac.GetLength() <= 1e-4)
                {
                    loop.RemoveAt(i);
                    i = Math.Max(0, i - 1);
                }
                else
                    i++;
            }
            return loop;
        }

        /// <summary>Groups loops into pieces: each counter-clockwise loop (about the normal) with the clockwise loops inside it.</summary>
        private static List<List<List<Point>>> Regions(List<List<Point>> loops, Vector normal)
        {
            List<List<List<Point>>> regions = loops.Where(l => Newell(l).Dot(normal) > Eps).Select(l => new List<List<Point>> { l }).ToList();
            foreach (List<Point> hole in loops.Where(l => Newell(l).Dot(normal) < -Eps))
            {
                Point centre = new Point(hole.Average(p => p.X), hole.Average(p => p.Y), hole.Average(p => p.Z));
                List<List<Point>> around = regions.Where(r => Inside(r[0], centre, normal)).OrderBy(r => Newell(r[0]).Dot(normal)).FirstOrDefault();
                if (around != null)
                    around.Add(hole);
            }
            return regions;
        }

        /// <summary>True when the point, seen along the normal, lies inside the loop.</summary>
        private static bool Inside(List<Point> loop, Point p, Vector normal)
        {
            Vector e1 = normal.Cross(Math.Abs(normal.GetNormal().X) < 0.9 ? new Vector(1, 0, 0) : new Vector(0, 1, 0)).GetNormal(), e2 = normal.GetNormal().Cross(e1);
            bool inside = false;
            double px = e1.Dot(new Vector(p)), py = e2.Dot(new Vector(p));
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
            {
                double ax = e1.Dot(new Vector(loop[i])), ay = e2.Dot(new Vector(loop[i])), bx = e1.Dot(new Vector(loop[j])), by = e2.Dot(new Vector(loop[j]));
                if (ay > py != by > py && px < (bx - ax) * (py - ay) / (by - ay) + ax)
                    inside = !inside;
            }
            return inside;
        }

        internal static bool InFace(Face face, Point p)
        {
            return Inside(face.Loops[0], p, face.Normal) && !face.Loops.Skip(1).Any(h => Inside(h, p, face.Normal));
        }
    }
}

namespace Tekla.Structures.Solid
{
    public class Face
    {
        public Vector Normal;
        private readonly List<Loop> loops;

        public Face(Vector normal, List<Loop> loops)
        {
            Normal = normal;
            this.loops = loops;
        }

        public LoopEnumerator GetLoopEnumerator()
        {
            return new LoopEnumerator(loops);
        }
    }

    public class Loop
    {
        private readonly List<Point> vertices;

        public Loop(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public VertexEnumerator GetVertexEnumerator()
        {
            return new VertexEnumerator(vertices);
        }
    }

    /// <summary>Walks a list: MoveNext before the first Current, as IEnumerator does.</summary>
    public class ListEnumerator<T> : IEnumerator
    {
        private readonly List<T> items;
        private int index = -1;

        protected ListEnumerator(List<T> items)
        {
            this.items = items;
        }

        public T Current
        {
            get { return items[index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            if (index < items.Count)
                index++;
            return index < items.Count;
        }

        public void Reset()
        {
            index = -1;
        }
    }

    public class FaceEnumerator : ListEnumerator<Face>
    {
        public FaceEnumerator(List<Face> faces) : base(faces) { }
    }

    public class LoopEnumerator : ListEnumerator<Loop>
    {
        public LoopEnumerator(List<Loop> loops) : base(loops) { }
    }

    public class VertexEnumerator : ListEnumerator<Point>
    {
        public VertexEnumerator(List<Point> vertices) : base(vertices) { }
    }
}
