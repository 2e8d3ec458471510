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
        public virtual ArrayList GetRebarGeometries(bool withHooks)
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
                    geometry.BendingRadiuses.Add(current.RadiusValues.Count == 0 ? 0.0 : current.RadiusValues[Math.Min(i - 1, current.RadiusValues.Count - 1)]);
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

    /// <summary>A group of bars; the stand-in makes one bar per polygon given.</summary>
    public class RebarGroup : Reinforcement
    {
        public ArrayList Polygons = new ArrayList();

        internal override List<Polygon> BarPolygons()
        {
            List<Polygon> polygons = new List<Polygon>();
            foreach (Polygon p in Polygons)
                polygons.Add(p);
            return polygons;
        }
    }

    public class RebarMesh : Reinforcement
    {
        public enum RebarMeshCrossBarLocationEnum { LOCATION_TYPE_ABOVE, LOCATION_TYPE_BELOW }

        public RebarMeshCrossBarLocationEnum CrossBarLocation;
        public double LeftOverhangCross;
        public ArrayList CrossDistances = new ArrayList();
        public ArrayList LongitudinalDistances = new ArrayList();

        public override ArrayList GetRebarGeometries(bool withHooks)
        {
            throw new NotSupportedException("comes with the issue 'Cut angles and unfolding'");
        }

        internal override List<Polygon> BarPolygons() { return new List<Polygon>(); }
    }
}
