/*
 * Builds a 3000 mm beam with a cutting plane near its end and prints the cut angles that CutAngles
 * reports for it, then inserts an L-shaped single rebar and prints each segment that
 * Unfold.RebarSingle returns, with its length. Both objects are inserted into the model before
 * their results are asked for.
 */
using System;
using System.Globalization;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace Library
{
    internal static class GeometryDemo
    {
        /// <summary>Prints the cut angles of a beam with one skewed end and the unfolded segments of one bent single rebar.</summary>
        public static void Run()
        {
            Model model = new Model();

            Beam beam = new Beam(new Point(0, 0, 0), new Point(3000, 0, 0));
            beam.Profile.ProfileString = "PL200*100";
            beam.Insert();
            // A vertical plane at 60 degrees to the axis; its normal points away from the beam.
            CutPlane cut = new CutPlane { Father = beam };
            // The plane passes through (2900,0,0), 100 mm short of the beam's end point, so it
            // crosses the beam near that end.
            cut.Plane.Origin = new Point(2900, 0, 0);
            // With cos and sin of PI/3, AxisX is (0.5, 0.866, 0), which lies in the XY plane at 60
            // degrees to the beam's X direction; the vertical AxisY makes the plane upright.
            cut.Plane.AxisX = new Vector(Math.Cos(Math.PI / 3), Math.Sin(Math.PI / 3), 0);
            cut.Plane.AxisY = new Vector(0, 0, 1);
            cut.Insert();

            CutAngles angles = new CutAngles();
            // The sixteen values printed below are read from this object after this call on the
            // inserted beam.
            angles.GetAllPartCutAngles(beam);
            Console.WriteLine("Cut angles (saw 1, saw 2, bevel 1, bevel 2) of a " + beam.Profile.ProfileString + " from (0,0,0) to (3000,0,0), its end cut at 60 degrees:");
            Print("start top", angles.StartTopSaw1, angles.StartTopSaw2, angles.StartTopBevel1, angles.StartTopBevel2);
            Print("start bottom", angles.StartBottomSaw1, angles.StartBottomSaw2, angles.StartBottomBevel1, angles.StartBottomBevel2);
            Print("end top", angles.EndTopSaw1, angles.EndTopSaw2, angles.EndTopBevel1, angles.EndTopBevel2);
            Print("end bottom", angles.EndBottomSaw1, angles.EndBottomSaw2, angles.EndBottomBevel1, angles.EndBottomBevel2);

            // Three polygon points make one corner at (1000,0,500), so the single radius value
            // added below belongs to that bend.
            SingleRebar bar = new SingleRebar { Size = "20" };
            bar.Polygon.Points.Add(new Point(0, 0, 500));
            bar.Polygon.Points.Add(new Point(1000, 0, 500));
            bar.Polygon.Points.Add(new Point(1000, 500, 500));
            bar.RadiusValues.Add(50.0);
            bar.Insert();
            Console.WriteLine("Unfolded segments of an L-shaped bar, legs 1000 and 500, diameter 20, bending radius 50:");
            // Each segment's length is its end-to-end distance, printed with two decimals and a
            // '.' separator in any culture.
            foreach (LineSegment segment in Unfold.RebarSingle(bar, false, model))
                Console.WriteLine("  " + segment.Point1 + " - " + segment.Point2 + ", length " + Distance.PointToPoint(segment.Point1, segment.Point2).ToString("0.00", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Needs at least four values; any beyond the fourth are not printed.
        /// </summary>
        private static void Print(string end, params double[] values)
        {
            // The end name is left-aligned in 13 characters, and each value is right-aligned in 8
            // with two decimals.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,-13}{1,8:0.00}{2,8:0.00}{3,8:0.00}{4,8:0.00}", end, values[0], values[1], values[2], values[3]));
        }
    }
}
