// Plain stand-in for the CAD host's model API (reinforcement), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>The shape of one bar: its points, the radius at each bend and the bar diameter.</summary>
    public class RebarGeometry
    {
        public PolyLine Shape;
        public ArrayList BendingRadiuses = new ArrayList();
        public double Diameter;
    }

    public abstract class Reinforcement : ModelObject
    {
        public ModelObject Father;
        public string Size = string.Empty;
        public string Grade = string.Empty;
        public ArrayList RadiusValues = new ArrayList();

        /// <summary>One geometry per bar polygon, in the current plane; the stand-in adds no hooks.</summary>
        public ArrayList GetRebarGeometries(bool withHooks)
        {
            Reinforcement current = (Reinforcement)Store.Current(this);
            double diameter;
            double.TryParse(current.Size, NumberStyles.Float, CultureInfo.InvariantCulture, out diameter);
            ArrayList geometries = new ArrayList();
            foreach (Polygon polygon in current.BarPolygons())
            {
                List<Point> points = new List<Point>();
                foreach (Point p in polygon.Points)
                    points.Add(new Point(p));
                RebarGeometry geometry = new RebarGeometry { Shape = new PolyLine(points), Diameter = diameter };
                for (int i = 1; i < points.Count - 1; i++)
                    geometry.BendingRadiuses.Add(current.RadiusValues.Count == 0 ? 0.0 : Convert.ToDouble(current.RadiusValues[Math.Min(i - 1, current.RadiusValues.Count - 1)], CultureInfo.InvariantCulture));
                geometries.Add(geometry);
            }
            return geometries;
        }

        internal abstract List<Polygon> BarPolygons();
    }

    public class SingleRebar : Reinforcement
    {
        public Polygon Polygon = new Polygon();

        internal override List<Polygon> BarPolygons() { return new List<Polygon> { Polygon }; }
    }

    /// <summary>
    /// A group of bars: the first and the last bar's polygons, and the distances between the bars
    /// from the first towards the last; each bar is the first polygon blended into the last one by its
    /// distance. With no distances there is one bar per polygon.
    /// </summary>
    public class RebarGroup : Reinforcement
    {
        public ArrayList Polygons = new ArrayList();
        public ArrayList Spacings = new ArrayList();

        internal override List<Polygon> BarPolygons()
        {
            List<Polygon> polygons = new List<Polygon>();
            foreach (Polygon p in Polygons)
                polygons.Add(p);
            if (Spacings.Count == 0 || polygons.Count < 2)
                return polygons;
            Polygon first = polygons[0], last = polygons[polygons.Count - 1];
            double total = Distance.PointToPoint((Point)first.Points[0], (Point)last.Points[0]), at = 0;
            polygons = new List<Polygon> { first };
            foreach (object spacing in Spacings)
            {
                at += Convert.ToDouble(spacing, CultureInfo.InvariantCulture);
                if (at > total + Point.Epsilon)
                    break;
                Polygon bar = new Polygon();
                for (int i = 0; i < first.Points.Count; i++)
                {
                    Point a = (Point)first.Points[i];
                    bar.Points.Add(a + new Vector((Point)last.Points[i] - a) * (at / total));
                }
                polygons.Add(bar);
            }
            return polygons;
        }
    }

    /// <summary>
    /// A bent mesh. Polygon is the shape of the first cross bar; the next cross bars follow at
    /// CrossDistances along the normal of its plane. The straight longitudinal bars lie along that
    /// normal at LongitudinalDistances along the shape from its start, touching the cross bars on the
    /// side the cross-bar location leaves them (below the cross bars: on the side of the shape's
    /// direction crossed with the normal), and reach LeftOverhangCross before the first cross bar and
    /// RightOverhangCross past the last. Cross bars come first in the geometries; all bars have Size.
    /// </summary>
    public class RebarMesh : Reinforcement
    {
        public enum RebarMeshCrossBarLocationEnum { LOCATION_TYPE_ABOVE, LOCATION_TYPE_BELOW }

        public Polygon Polygon = new Polygon();
        public RebarMeshCrossBarLocationEnum CrossBarLocation;
        public double LeftOverhangCross;
        public double RightOverhangCross;
        public ArrayList CrossDistances = new ArrayList();
        public ArrayList LongitudinalDistances = new ArrayList();

        internal override List<Polygon> BarPolygons()
        {
            List<Point> shape = new List<Point>();
            foreach (Point p in Polygon.Points)
                shape.Add(p);
            Vector normal = new Vector();
            for (int i = 2; i < shape.Count && normal.GetLength() < 1e-9; i++)
                normal = new Vector(shape[1] - shape[0]).Cross(new Vector(shape[i] - shape[0])).GetNormal();
            double diameter, offset = 0;
            double.TryParse(Size, NumberStyles.Float, CultureInfo.InvariantCulture, out diameter);

            List<Polygon> bars = new List<Polygon>();
            for (int k = 0; k <= CrossDistances.Count; k++)
            {
                Polygon bar = new Polygon();
                foreach (Point p in shape)
                    bar.Points.Add(p + normal * offset);
                bars.Add(bar);
                if (k < CrossDistances.Count)
                    offset += Convert.ToDouble(CrossDistances[k], CultureInfo.InvariantCulture);
            }

            double along = 0, side = CrossBarLocation == RebarMeshCrossBarLocationEnum.LOCATION_TYPE_BELOW ? diameter : -diameter;
            for (int k = 0; k <= LongitudinalDistances.Count; k++)
            {
                // The point at this length along the shape, and the direction of its segment there.
                int j = 0;
                double rest = along;
                for (; j < shape.Count - 2 && rest > Distance.PointToPoint(shape[j], shape[j + 1]) - Point.Epsilon; j++)
                    rest -= Distance.PointToPoint(shape[j], shape[j + 1]);
                Vector direction = new Vector(shape[j + 1] - shape[j]).GetNormal();
                Point start = shape[j] + direction * rest + direction.Cross(normal) * side - normal * LeftOverhangCross;
                Polygon bar = new Polygon();
                bar.Points.Add(start);
                bar.Points.Add(start + normal * (LeftOverhangCross + offset + RightOverhangCross));
                bars.Add(bar);
                if (k < LongitudinalDistances.Count)
                    along += Convert.ToDouble(LongitudinalDistances[k], CultureInfo.InvariantCulture);
            }
            return bars;
        }
    }
}
