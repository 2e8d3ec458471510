/*
 * Each test inserts real parts into a fresh model and builds a PlateConverter for a beam. It
 * checks the converter's results against sizes that follow from the profile strings, so the
 * expected numbers can be worked out by hand. Private members are reached by reflection: the
 * constructor resets the static PointCache, and the tests call GetBeamOutlinePoints and
 * RemoveCollinearPoints directly. xUnit makes a new instance for every test, so the constructor
 * runs each time and Store.Objects, Store.Plane and the cache never carry over between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using LorbeVik;
using Xunit;

/// <summary>
/// The plug-in's geometry rules (PlateConverter) run on the parts' solids: sections,
/// distances between solids and polygons, and the cut end points of a fitted beam.
/// </summary>
public class SolidsTests
{
    private readonly Model model = new Model();
    /// <summary>
    /// square is the 0..1000 outline at z 0, and voids holds the 400..600 hole inside it. The
    /// polygon and distance tests use both.
    /// </summary>
    private readonly List<Point> square = Square(0, 1000);
    private readonly List<List<Point>> voids = new List<List<Point>> { Square(400, 600) };

    public SolidsTests()
    {
        Store.Objects.Clear();
        Store.Plane = new TransformationPlane();
        // Setting the static PointCache to null drops outline points kept by an earlier test.
        typeof(PlateConverter).GetField("PointCache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    private static Beam NewBeam(string profile)
    {
        // Runs 6000 along x from the origin. With HI400-10-20*300 the section spans z -200..200
        // and y -150..150, as the distance tests below rely on.
        Beam beam = new Beam(new Point(0, 0, 0), new Point(6000, 0, 0));
        beam.Profile.ProfileString = profile;
        Assert.True(beam.Insert());
        return beam;
    }

    /// <summary>A PL20 plate lying on the plane z from x 0 to 6000 and y from y1 to y2.</summary>
    private static ContourPlate NewPlate(double z, double y1, double y2)
    {
        ContourPlate plate = new ContourPlate();
        foreach (Point p in new[] { new Point(0, y1, z), new Point(6000, y1, z), new Point(6000, y2, z), new Point(0, y2, z) })
            plate.AddContourPoint(new ContourPoint(p, null));
        plate.Profile.ProfileString = "PL20";
        // With Depth FRONT the 20 thickness lies on the +z side. The plate at z 250 therefore
        // keeps exactly 50 from the beam top at 200, and the plate at z 200 touches it.
        plate.Position.Depth = Position.DepthEnum.FRONT;
        Assert.True(plate.Insert());
        return plate;
    }

    private static List<Point> Square(double from, double to)
    {
        return new List<Point> { new Point(from, from, 0), new Point(to, from, 0), new Point(to, to, 0), new Point(from, to, 0) };
    }

    private static PlateConverter Converter(Beam beam)
    {
        // Only the beam's ID is passed; the plugin data is empty and both flags are false.
        return new PlateConverter(new PluginData(), new Point(), new Identifier(beam.Identifier.ID), false, false);
    }

    private static List<Point> Outline(Beam beam, bool refresh)
    {
        MethodInfo method = typeof(PlateConverter).GetMethod("GetBeamOutlinePoints", BindingFlags.NonPublic | BindingFlags.Static);
        return (List<Point>)method.Invoke(null, new object[] { beam, new Model(), refresh });
    }

    [Fact]
    public void SectionAtMidLengthIsTheIOutline()
    {
        Beam beam = NewBeam("HI400-10-20*300");

        // The three points span the plane x = 3000 across the beam's middle. With an empty void
        // list the solid itself is cut.
        ArrayList polygons = Converter(beam).GetPlaneIntersections(beam, new Point(3000, 0, 0), new Point(3000, 1, 0), new Point(3000, 0, 1), model, new List<List<Point>>());

        List<Point> outline = ((ArrayList)Assert.Single(polygons)).Cast<Point>().ToList();
        Assert.Equal(12, outline.Count);
        Assert.Equal(400, outline.Max(p => p.Z) - outline.Min(p => p.Z), 6);
        Assert.Equal(300, outline.Max(p => p.Y) - outline.Min(p => p.Y), 6);
        Assert.All(outline, p => Assert.Equal(3000, p.X, 6));
    }

    [Fact]
    public void PlaneIntersectionsTryTheVoidPolygonsFirstThenTheSolidWithThePlaneShifted()
    {
        Beam beam = NewBeam("HI400-10-20*300");
        PlateConverter converter = Converter(beam);
        // The faces of a box 100 long and 20 by 20 across, around the plane x = 3000.
        List<List<Point>> box = new List<List<Point>>();
        // Axis and side pick one of six faces: x at 3000 ± 50, and y and z at ± 10.
        foreach (int axis in new[] { 0, 1, 2 })
        {
            foreach (double side in new[] { -1.0, 1.0 })
            {
                Func<double, double, Point> at = (a, b) => axis == 0 ? new Point(3000 + 50 * side, 10 * a, 10 * b)
                    : axis == 1 ? new Point(3000 + 50 * a, 10 * side, 10 * b) : new Point(3000 + 50 * a, 10 * b, 10 * side);
                box.Add(new List<Point> { at(-1, -1), at(1, -1), at(1, 1), at(-1, 1) });
            }
        }

        ArrayList fromVoids = converter.GetPlaneIntersections(beam, new Point(3000, 0, 0), new Point(3000, 1, 0), new Point(3000, 0, 1), model, box);
        List<Point> section = ((ArrayList)Assert.Single(fromVoids)).Cast<Point>().ToList();
        Assert.Equal(4, section.Count);
        Assert.Equal(20, section.Max(p => p.Y) - section.Min(p => p.Y), 6);

        // A plane just under the bottom flange misses the solid; the shifted plane cuts the flange.
        ArrayList shifted = converter.GetPlaneIntersections(beam, new Point(0, 0, -200.1), new Point(1, 0, -200.1), new Point(0, 1, -200.1), model, new List<List<Point>>());
        List<Point> flange = ((ArrayList)Assert.Single(shifted)).Cast<Point>().ToList();
        Assert.Equal(4, flange.Count);
        Assert.All(flange, p => Assert.Equal(-199.85, p.Z, 6));
    }

    [Fact]
    public void PointsOnAStraightRunAreDroppedFromThePolygon()
    {
        Polygon polygon = new Polygon();
        // (500,0) on the bottom edge and (0,500) on the left edge lie on straight runs. Dropping
        // them leaves the four corners, which equal square.
        foreach (Point p in new[] { new Point(0, 0, 0), new Point(500, 0, 0), new Point(1000, 0, 0), new Point(1000, 1000, 0), new Point(0, 1000, 0), new Point(0, 500, 0) })
            polygon.Points.Add(p);
        object[] args = { polygon };

        // The method returns true here. The polygon is passed in args and read back from args[0]
        // afterwards.
        Assert.True((bool)typeof(PlateConverter).GetMethod("RemoveCollinearPoints", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Converter(NewBeam("HI400-10-20*300")), args));

        Assert.Equal(square, ((Polygon)args[0]).Points.Cast<Point>());
    }

    [Fact]
    public void SolidLoopsGiveEachFaceItsOuterLoopAndHoles()
    {
        Beam tube = NewBeam("P200*100*8");

        // P200*100*8 is a hollow rectangle: four outer sides, four inner sides and two ends give
        // 10 faces. Each end face has an outer loop and one hole.
        List<List<List<Point>>> faces = Converter(tube).GetSolidLoopPoints(tube.GetSolid());

        Assert.Equal(10, faces.Count);
        List<List<Point>> end = Assert.Single(faces, f => f.Count == 2 && f[0].All(p => p.X == 6000));
        Assert.Equal(200, end[0].Max(p => p.Z) - end[0].Min(p => p.Z), 6);
        // The inner height is 200 - 2 * 8 = 184.
        Assert.Equal(184, end[1].Max(p => p.Z) - end[1].Min(p => p.Z), 6);
    }

    [Fact]
    public void MinimumSolidDistanceIsTheGapBetweenTheSolids()
    {
        Beam beam = NewBeam("HI400-10-20*300");
        PlateConverter converter = Converter(beam);

        // Plate at z 250 over the top: 250 - 200 = 50. Plate at y 250..550 beside the flange: 250
        // - 150 = 100. Plate at z 200 touches the top: 0.
        Assert.Equal(50, converter.GetMinimumSolidDistance(beam.GetSolid(), NewPlate(250, -150, 150).GetSolid(), model), 6);
        Assert.Equal(100, converter.GetMinimumSolidDistance(beam.GetSolid(), NewPlate(180, 250, 550).GetSolid(), model), 6);
        Assert.Equal(0, converter.GetMinimumSolidDistance(beam.GetSolid(), NewPlate(200, -100, 100).GetSolid(), model), 6);
    }

    [Fact]
    public void SegmentsAndPolygonsCrossOnlyThroughThePolygonsArea()
    {
        PlateConverter converter = Converter(NewBeam("HI400-10-20*300"));
        Func<Point, Point, bool> crosses = (a, b) => converter.SegmentCrossesPolygon(new LineSegment(a, b), square, voids, model);

        // The first segment passes z 0 through the solid area. The segment from z 20 to 10 never
        // reaches z 0. (500,500) lies in the hole and (1200,200) lies outside.
        Assert.True(crosses(new Point(200, 200, -10), new Point(200, 200, 10)));
        Assert.False(crosses(new Point(200, 200, 20), new Point(200, 200, 10)));
        Assert.False(crosses(new Point(500, 500, -10), new Point(500, 500, 10)));
        Assert.False(crosses(new Point(1200, 200, -10), new Point(1200, 200, 10)));
        // The hole square lies wholly inside the outer square; the 2000..2100 square lies apart
        // from it.
        Assert.True(converter.IsPolygonInsidePolygon(voids[0], square, model));
        Assert.False(converter.IsPolygonInsidePolygon(Square(2000, 2100), square, model));
    }

    [Fact]
    public void DistanceToPolygonIsTheHeightOverItsAreaElseToTheNearestEdge()
    {
        PlateConverter converter = Converter(NewBeam("HI400-10-20*300"));

        // Over the area the distance is the height, 30. Beside the square at x 1100 it is 100 to
        // the edge x = 1000. Below the hole at (500,500,-30) it runs to the nearest hole edge, 100
        // across and 30 down.
        Assert.Equal(30, converter.GetDistanceToPolygon(new Point(200, 200, 30), square, voids, model), 6);
        Assert.Equal(100, converter.GetDistanceToPolygon(new Point(1100, 500, 0), square, voids, model), 6);
        Assert.Equal(Math.Sqrt(100 * 100 + 30 * 30), converter.GetDistanceToPolygon(new Point(500, 500, -30), square, voids, model), 6);
        // With only two outline points and null voids the distance comes out as 0.
        Assert.Equal(0, converter.GetDistanceToPolygon(new Point(200, 200, 30), square.Take(2).ToList(), null, model));
    }

    [Fact]
    public void OutlinePointsAreTheFittedEndsKeptPerBeamUntilRefreshed()
    {
        Beam beam = NewBeam("HI400-10-20*300");
        Fitting fitting = new Fitting { Father = beam };
        fitting.Plane.Origin = new Point(5000, 0, 0);
        fitting.Plane.AxisX = new Vector(0, 1, 0);
        fitting.Plane.AxisY = new Vector(0, 0, 1);
        fitting.Insert();

        // The end is cut at the fitting plane x = 5000, so the points are the start at 0 and the
        // fitted end at 5000, both on the beam axis.
        List<Point> points = Outline(beam, false);
        Assert.Equal(new[] { 0.0, 5000.0 }, points.Select(p => Math.Round(p.X, 6)));
        Assert.All(points, p => Assert.Equal(0, Math.Abs(p.Y) + Math.Abs(p.Z), 6));

        fitting.Plane.Origin = new Point(4000, 0, 0);
        fitting.Modify();
        // Store.Plane is shifted 1000 along x, so points come back in that plane's coordinates,
        // with x reduced by 1000.
        Store.Plane = new TransformationPlane(new CoordinateSystem(new Point(1000, 0, 0), new Vector(1, 0, 0), new Vector(0, 1, 0)));
        // Without refresh the kept points 0 and 5000 read as -1000 and 4000. With refresh the
        // fitting now at 4000 gives 3000.
        Assert.Equal(new[] { -1000.0, 4000.0 }, Outline(beam, false).Select(p => Math.Round(p.X, 6)));
        Assert.Equal(new[] { -1000.0, 3000.0 }, Outline(beam, true).Select(p => Math.Round(p.X, 6)));
    }
}
