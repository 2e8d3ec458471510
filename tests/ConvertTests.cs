using System.Collections.Generic;
using System.Linq;
using LorbeVik;
using pelnovel;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;
using Xunit;

/// <summary>
/// Job 1: a picked profile becomes plates. The licence stand-in refuses, so the conversion is
/// started as Run starts it once permission is given: a PluginData filled as the host fills it.
/// </summary>
public class ConvertTests
{
    private Beam beam;

    private Beam NewBeam(string profile)
    {
        Store.Objects.Clear();
        Store.Plane = new TransformationPlane();
        beam = new Beam(new Point(0, 0, 0), new Point(6000, 0, 0));
        beam.Profile.ProfileString = profile;
        beam.Name = "BEAM";
        beam.Material.MaterialString = "S355";
        beam.Class = "3";
        beam.PartNumber.Prefix = "b";
        beam.AssemblyNumber.Prefix = "B";
        beam.Insert();
        return beam;
    }

    private static PluginData Data(params string[] keysAndValues)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            values[keysAndValues[i]] = keysAndValues[i + 1];
        PluginData data = new PluginData();
        StructuresFieldAttribute.Fill(data, values);
        return data;
    }

    /// <summary>Converts the beam as Run does (picked at its start) and gives the parts made, as the model holds them.</summary>
    private List<Part> Convert(PluginData data)
    {
        HashSet<int> before = new HashSet<int>(Store.Objects.Keys);
        new PlateConverter(data, new Point(0, 0, 0), new Identifier(beam.Identifier.ID), false, false).ConvertBeamsToPlates(new CSLocalization("LorbeVik.ail"));
        // Every work plane the conversion began is ended again.
        AssertPoint(1, 2, 3, Store.Plane.TransformationMatrixToGlobal.Transform(new Point(1, 2, 3)));
        return All<Part>().Where(p => !before.Contains(p.Identifier.ID)).ToList();
    }

    private static List<T> All<T>() where T : ModelObject
    {
        return new Model().GetAllObjects().Cast<ModelObject>().OfType<T>().ToList();
    }

    private static List<string> Profiles(IEnumerable<Part> parts)
    {
        return parts.Select(p => p.Profile.ProfileString).OrderBy(s => s).ToList();
    }

    private static void AssertPoint(double x, double y, double z, Point p)
    {
        Assert.True(Distance.PointToPoint(new Point(x, y, z), p) < 0.01, "expected (" + x + ", " + y + ", " + z + "), got " + p);
    }

    private static T Child<T>(ModelObject father) where T : ModelObject
    {
        return father.GetChildren().Cast<ModelObject>().OfType<T>().Single();
    }

    [Fact]
    public void PickedIBeamBecomesThreePlates()
    {
        NewBeam("HI400-10-20*300");

        List<Beam> plates = Convert(Data()).Cast<Beam>().ToList();

        Assert.Equal(new[] { "PL10x360", "PL20x300", "PL20x300" }, Profiles(plates));
        Beam web = plates.Single(p => p.Profile.ProfileString == "PL10x360");
        AssertPoint(0, 0, 0, web.StartPoint);
        AssertPoint(6000, 0, 0, web.EndPoint);
        List<Beam> flanges = plates.Where(p => p != web).OrderBy(p => p.StartPoint.Z).ToList();
        AssertPoint(0, 0, -190, flanges[0].StartPoint);
        AssertPoint(6000, 0, -190, flanges[0].EndPoint);
        AssertPoint(0, 0, 190, flanges[1].StartPoint);
        AssertPoint(6000, 0, 190, flanges[1].EndPoint);
    }
}
