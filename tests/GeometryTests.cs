/*
 * Checks CutAngles.GetAllPartCutAngles on a 200 by 100 plate beam cut near one end by a chosen
 * plane. It also checks Unfold's methods, which turn single bars, groups, meshes and mixed lists
 * into straight segments whose length is each bar's rounded length. The constructor empties the
 * object store and resets the work plane; xUnit makes a new instance per test, so every test
 * starts from an empty model, and tests that build twice clear the store themselves. Expected
 * lengths come from Rounded, taken with the axis radius of each bar.
 */
using System;
using System.Collections.Generic;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Xunit;

// The cut angles of a part's ends, and unfolding reinforcement into axis segments.
public class GeometryTests
{
    /// <summary>
    /// Passed to every Unfold call.
    /// </summary>
    private readonly Model model = new Model();

    public GeometryTests()
    {
        Store.Objects.Clear();
        Store.Plane = new TransformationPlane();
    }

    private static Polygon Shape(params double[] xyz)
    {
        Polygon polygon = new Polygon();
        // Takes the numbers as x, y, z triples; a count not divisible by three runs past the
        // array.
        for (int i = 0; i < xyz.Length; i += 3)
            polygon.Points.Add(new Point(xyz[i], xyz[i + 1], xyz[i + 2]));
        return polygon;
    }

    // Diameter 20, bending radius 50: the bar axis bends with radius 60.
    private static SingleRebar Bar(params double[] xyz)
    {
        SingleRebar bar = new SingleRebar { Polygon = Shape(xyz), Size = "20" };
        bar.RadiusValues.Add(50.0);
        bar.Insert();
        return bar;
    }

    // The rounded length of a bar with square bends of axis radius r.
    private static double Rounded(double straight, int bends, double r)
    {
        // Each square bend removes 2r of straight legs and adds a quarter arc of r·π/2. For legs
        // 1000 and 500 with r 60: 1500 − 120 + 94.25 = 1474.25.
        return straight - bends * 2 * r + bends * r * Math.PI / 2;
    }

    private static void Near(Point expected, Point actual, double tolerance = 0.01)
    {
        // Compares by distance, within 0.01 by default, and names both points on failure.
        Assert.True(Distance.PointToPoint(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
    }

    // A 200 by 100 bar from (0,0,0) to (3000,0,0), cut by a plane through (x,0,0).
    private static CutAngles Angles(double x, Vector axisX, Vector axisY, bool fitting = false)
    {
        Beam beam = new Beam(new Point(0, 0, 0), new Point(3000, 0, 0));
        beam.Profile.ProfileString = "PL200*100";
        beam.Insert();
        Plane plane = new Plane { Origin = new Point(x, 0, 0), AxisX = axisX, AxisY = axisY };
        // fitting picks a Fitting instead of a CutPlane; the plane's normal is AxisX × AxisY.
        if (fitting)
            new Fitting { Father = beam, Plane = plane }.Insert();
        else
            new CutPlane { Father = beam, Plane = plane }.Insert();
        CutAngles angles = new CutAngles();
        angles.GetAllPartCutAngles(beam);
        return angles;
    }

    /// <summary>
    /// Exact cosine and sine of 60 degrees.
    /// </summary>
    private static readonly double Cos60 = 0.5, Sin60 = Math.Sqrt(3) / 2;

    [Fact]
    public void SkewedEndGetsItsSawAnglesAndTheUncutStartStays90()
    {
        // A vertical plane at 60 degrees to the axis, its normal away from the beam.
        CutAngles angles = Angles(2900, new Vector(Cos60, Sin60, 0), new Vector(0, 0, 1));

        // The vertical skewed plane gives 120 on both top saws and 60 on the bottom one, while the
        // bevels stay 90.
        Assert.Equal(120, angles.EndTopSaw1, 6);
        Assert.Equal(120, angles.EndTopSaw2, 6);
        Assert.Equal(60, angles.EndBottomSaw1, 6);
        Assert.Equal(90, angles.EndTopBevel1, 6);
        Assert.Equal(90, angles.EndBottomBevel2, 6);
        // The start is not cut, so all eight of its values stay 90.
        Assert.All(new[] { angles.StartTopSaw1, angles.StartTopSaw2, angles.StartBottomSaw1, angles.StartBottomSaw2,
            angles.StartTopBevel1, angles.StartTopBevel2, angles.StartBottomBevel1, angles.StartBottomBevel2 }, a => Assert.Equal(90, a));
    }

    [Fact]
    public void StartCutGoesToTheStartAndABevelSplitsTopFromBottom()
    {
        // The same skew at X 100, made as a fitting, lands on the start: 60 on top, 120 below.
        CutAngles start = Angles(100, new Vector(Cos60, Sin60, 0), new Vector(0, 0, 1), true);
        Assert.Equal(60, start.StartTopSaw1, 6);
        Assert.Equal(120, start.StartBottomSaw2, 6);
        // The end is untouched, so its values are exactly 90, with no rounding.
        Assert.Equal(90, start.EndTopSaw1);
        Assert.Equal(90, start.EndBottomSaw2);

        Store.Objects.Clear();
        // Square to the axis in plan, leaning 30 degrees from the vertical.
        CutAngles bevel = Angles(2900, new Vector(0, 1, 0), new Vector(Cos60, 0, Sin60));
        Assert.Equal(90, bevel.EndTopSaw1, 6);
        // Leaning the plane turns the bevels into 60 on top and 120 below, while the saw stays 90.
        Assert.Equal(60, bevel.EndTopBevel1, 6);
        Assert.Equal(120, bevel.EndBottomBevel1, 6);
    }

    [Fact]
    public void CutAcrossPartOfTheWidthSetsOnlyOneOfTheTwoValues()
    {
        // Through the end point itself the skewed plane cuts only one side of the width, so Saw2
        // keeps exactly 90.
        CutAngles angles = Angles(3000, new Vector(Cos60, Sin60, 0), new Vector(0, 0, 1));

        Assert.Equal(120, angles.EndTopSaw1, 6);
        Assert.Equal(90, angles.EndTopSaw2);
        Assert.Equal(90, angles.EndBottomSaw2);
    }

    [Fact]
    public void BentSingleRebarUnfoldsIntoOneSegmentOfItsRoundedLength()
    {
        // false keeps the first segment's start: legs 1000 and 500 with axis radius 60 unfold to
        // one segment from the origin along X, 1474.25 long.
        List<LineSegment> segments = Unfold.RebarSingle(Bar(0, 0, 0, 1000, 0, 0, 1000, 500, 0), false, model);

        Assert.Single(segments);
        Near(new Point(0, 0, 0), segments[0].Point1);
        Near(new Point(Rounded(1500, 1, 60), 0, 0), segments[0].Point2);
    }

    [Fact]
    public void StraightBarStaysAndLongestSegmentKeepsItsPlace()
    {
        // A straight bar along Z comes back unchanged.
        LineSegment straight = Unfold.RebarSingle(Bar(0, 0, 0, 0, 0, 800), true, model)[0];
        Near(new Point(0, 0, 800), straight.Point2);

        // The longer second leg keeps its end; the unfolded bar runs back along it.
        SingleRebar bent = Bar(0, 0, 0, 300, 0, 0, 300, 1000, 0);
        LineSegment byLongest = Unfold.RebarSingle(bent, true, model)[0];
        // The length is 1300 − 120 + 94.25 = 1274.25, so the bar starts at Y −274.25.
        Near(new Point(300, 1000 - Rounded(1300, 1, 60), 0), byLongest.Point1);
        Near(new Point(300, 1000, 0), byLongest.Point2);

        LineSegment byFirst = Unfold.RebarSingle(bent, false, model)[0];
        // Kept at the first segment, the same bar runs from the origin along X.
        Near(new Point(Rounded(1300, 1, 60), 0, 0), byFirst.Point2);
    }

    [Fact]
    public void GroupBarsAreUnfoldedAlongTheSegmentParallelToTheFirstAxis()
    {
        RebarGroup group = new RebarGroup { Size = "20" };
        group.Polygons.Add(Shape(0, 0, 0, 300, 0, 0, 300, 1000, 0));
        group.Polygons.Add(Shape(0, 0, 200, 300, 0, 200, 300, 1000, 200));
        // Two spacings of 100 between polygons at Z 0 and 200 give three bars, at Z 0, 100 and
        // 200.
        group.Spacings.AddRange(new[] { 100.0, 100.0 });
        group.RadiusValues.Add(50.0);
        group.Insert();

        List<LineSegment> segments = Unfold.RebarGroup(group, model);

        Assert.Equal(3, segments.Count);
        for (int i = 0; i < 3; i++)
        {
            // Each bar is unfolded back along its 1000 leg to end at (300, 1000).
            Near(new Point(300, 1000 - Rounded(1300, 1, 60), 100 * i), segments[i].Point1);
            Near(new Point(300, 1000, 100 * i), segments[i].Point2);
        }
    }

    [Fact]
    public void MeshUnfoldsCrossBarsFlatAndLongitudinalBarsAtTheirDistances()
    {
        // Runs for every cross bar location, rebuilding the mesh each time.
        foreach (RebarMesh.RebarMeshCrossBarLocationEnum location in Enum.GetValues(typeof(RebarMesh.RebarMeshCrossBarLocationEnum)))
        {
            Store.Objects.Clear();
            // Bar size 10 with radius 40 gives axis radius 45; overhangs of 50 stretch the
            // longitudinal bars from Z −50 to 450.
            RebarMesh mesh = new RebarMesh { Polygon = Shape(0, 0, 0, 400, 0, 0, 400, 600, 0), Size = "10", CrossBarLocation = location, LeftOverhangCross = 50, RightOverhangCross = 50 };
            mesh.RadiusValues.Add(40.0);
            mesh.CrossDistances.AddRange(new[] { 200.0, 200.0 });
            // Longitudinal distances 200 and 150 put bars at X 0, 200 and 350; cross distances of
            // 200 put cross bars at Z 0, 200 and 400.
            mesh.LongitudinalDistances.AddRange(new[] { 200.0, 150.0 });
            mesh.Insert();

            List<LineSegment> segments = Unfold.RebarMesh(mesh, false, model);

            // Longitudinal bars first (last one first), then the cross bars, each from the top.
            Assert.Equal(6, segments.Count);
            // Longitudinal bars sit at Y −10 when the cross bars are below, else at +10.
            double side = location == RebarMesh.RebarMeshCrossBarLocationEnum.LOCATION_TYPE_BELOW ? -10 : 10;
            double[] at = { 350, 200, 0 };
            for (int i = 0; i < 3; i++)
            {
                Near(new Point(at[i], side, -50), segments[i].Point1);
                Near(new Point(at[i], side, 450), segments[i].Point2);
                Near(new Point(0, 0, 400 - 200 * i), segments[3 + i].Point1);
                // Cross bars are 1000 − 90 + 70.69 = 980.69 long.
                Near(new Point(Rounded(1000, 1, 45), 0, 400 - 200 * i), segments[3 + i].Point2);
            }

            // By the longest segment the cross bars run back along the second leg from its end.
            segments = Unfold.RebarMesh(mesh, true, model);
            // Kept at the longer 600 leg, the cross bar at Z 0 ends at (400, 600).
            Near(new Point(400, 600 - Rounded(1000, 1, 45), 0), segments[5].Point1);
            Near(new Point(400, 600, 0), segments[5].Point2);
        }
    }

    [Fact]
    public void AutoFallsBackToEachItemWhenTheListMixesKinds()
    {
        // A group of two straight bars is mixed with one bent single bar.
        RebarGroup group = new RebarGroup { Size = "20" };
        group.Polygons.Add(Shape(0, 0, 0, 1000, 0, 0));
        group.Polygons.Add(Shape(0, 500, 0, 1000, 500, 0));
        group.Insert();
        SingleRebar single = Bar(0, 0, 100, 1000, 0, 100, 1000, 500, 100);

        List<LineSegment> segments = Unfold.RebarAuto(new List<Reinforcement> { group, single }, false, model);

        // Three segments: the group's two bars, then the single bar.
        Assert.Equal(3, segments.Count);
        // The group's second straight bar keeps its own end at Y 500.
        Near(new Point(1000, 500, 0), segments[1].Point2);
        // The single bar unfolds to 1474.25 at its Z of 100.
        Near(new Point(Rounded(1500, 1, 60), 0, 100), segments[2].Point2);
    }
}
