using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// Intersections of planes and lines with solids, and of two lines. All points are in the
    /// current work plane.
    /// </summary>
    public class Intersect
    {
        /// <summary>
        /// The polygons (each an ArrayList of points) where the plane through the three points
        /// cuts the faces of the solid.
        /// </summary>
        public static ArrayList IntersectAllFaces(Solid solid, Point p1, Point p2, Point p3)
        {
            ArrayList polygons = new ArrayList();
            IEnumerator faces = solid.IntersectAllFaces(p1, p2, p3);
            while (faces.MoveNext())
            {
                ArrayList facePolygons = faces.Current as ArrayList;
                if (facePolygons != null)
                    polygons.AddRange(facePolygons);
            }
            return polygons;
        }

        /// <summary>
        /// The point where the two lines (or segments, clamped) meet: the midpoint of their
        /// closest points, so skew lines give the point halfway across their gap. Parallel lines
        /// give null.
        /// </summary>
        public static Point IntersectionPointBetweenTwoLinesegments3D(Point p1, Point p2, Point p3, Point p4, bool infinite)
        {
            Vector d1 = new Vector(p2 - p1).GetNormal(), d2 = new Vector(p4 - p3).GetNormal();
            if (d1.Cross(d2).GetLength() < 1e-9)
                return null;
            Point[] closest = Geo.GetClosestPointsBetweenTwoLineSegments3D(p1, p2, p3, p4, infinite);
            return Geo.GetCenterPoint3D(closest[0], closest[1]);
        }

        /// <summary>Cuts parts, or bodies given by their face polygons, with a plane through three points.</summary>
        public class PlaneSolidIntersect
        {
            public PlaneSolidIntersect(Model model)
            {
            }

            /// <summary>The polygons (ArrayLists of points) where the plane cuts the part's solid.</summary>
            public ArrayList PlaneIntersect(Part part, Point p1, Point p2, Point p3, Solid.SolidCreationTypeEnum solidType)
            {
                return IntersectAllFaces(part.GetSolid(solidType), p1, p2, p3);
            }

            /// <summary>The polygons where the plane cuts the part's solid, as lists of points.</summary>
            public List<List<Point>> PlaneIntersectList(Part part, Point p1, Point p2, Point p3, Solid.SolidCreationTypeEnum solidType)
            {
                return PlaneIntersect(part, p1, p2, p3, solidType).Cast<ArrayList>().Select(p => p.Cast<Point>().ToList()).ToList();
            }

            /// <summary>
            /// The polygons (ArrayLists of points) where the plane cuts a body bounded by the given
            /// face polygons: the pieces cut from each face are joined end to end into chains.
            /// </summary>
            public ArrayList PlaneIntersect(List<List<Point>> faces, Point p1, Point p2, Point p3)
            {
                Vector normal = new Vector(p2 - p1).Cross(new Vector(p3 - p1)).GetNormal();
                List<Point[]> pieces = new List<Point[]>();
                foreach (List<Point> face in faces)
                {
                    List<Point> crossings = new List<Point>();
                    for (int i = 0; i < face.Count; i++)
                    {
                        Point a = face[i], b = face[(i + 1) % face.Count];
                        double da = normal.Dot(new Vector(a - p1)), db = normal.Dot(new Vector(b - p1));
                        // A vertex on the plane counts as above it, so a face that only touches the plane gives no piece.
                        if (IsBelow(da) != IsBelow(db))
                            crossings.Add(Compare.ZR(db) ? new Point(b) : Compare.ZR(da) ? new Point(a) : a + new Vector(b - a) * (da / (da - db)));
                    }
                    if (crossings.Count < 2)
                        continue;
                    // Along the cut line the crossings alternate entering and leaving the face.
                    Vector along = new Vector(crossings.Last() - crossings[0]);
                    crossings = crossings.OrderBy(c => along.Dot(new Vector(c - crossings[0]))).ToList();
                    for (int i = 0; i + 1 < crossings.Count; i += 2)
                        pieces.Add(new[] { crossings[i], crossings[i + 1] });
                }

                ArrayList polygons = new ArrayList();
                while (pieces.Count > 0)
                {
                    ArrayList chain = new ArrayList { pieces[0][0], pieces[0][1] };
                    pieces.RemoveAt(0);
                    for (int next = FindPiece(pieces, (Point)chain[chain.Count - 1]); next >= 0; next = FindPiece(pieces, (Point)chain[chain.Count - 1]))
                    {
                        Point[] piece = pieces[next];
                        pieces.RemoveAt(next);
                        Point end = Geo.CompareTwoPoints3D(piece[0], (Point)chain[chain.Count - 1]) ? piece[1] : piece[0];
                        if (Geo.CompareTwoPoints3D(end, (Point)chain[0]))
                            break;
                        chain.Add(end);
                    }
                    polygons.Add(chain);
                }
                return polygons;
            }

            private static bool IsBelow(double distance)
            {
                return distance < 0 && !Compare.ZR(distance);
            }

            private static int FindPiece(List<Point[]> pieces, Point end)
            {
                return pieces.FindIndex(p => Geo.CompareTwoPoints3D(p[0], end) || Geo.CompareTwoPoints3D(p[1], end));
            }
        }

        /// <summary>Cuts parts with a line.</summary>
        public class LineSolidIntersect
        {
            public LineSolidIntersect(Model model)
            {
            }

            /// <summary>The points where the line through the two points enters and leaves the part's solid, nearest to the first point first.</summary>
            public List<Point> LineIntersect(Part part, Point p1, Point p2, Solid.SolidCreationTypeEnum solidType)
            {
                return part.GetSolid(solidType).Intersect(new LineSegment(p1, p2)).Cast<Point>()
                    .OrderBy(p => Geo.GetDistanceBeetveenTwoPoints3D(p1, p)).ToList();
            }
        }
    }
}
