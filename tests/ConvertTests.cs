/*
 * Checks that PlateConverter turns one picked beam into plates of the expected profiles and
 * positions, and that it carries the beam's cuts, fittings, booleans, bolts, welds and attributes
 * over only as its options say. Each test first calls NewBeam, which empties the shared Store and
 * builds the one beam to pick. Data then fills a PluginData from key and value pairs, and Convert
 * runs the conversion and returns only the parts it added. Several tests call Convert more than
 * once without clearing, so earlier plates stay in the model. Convert's before-set keeps each
 * call's result apart.
 */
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
    /// <summary>
    /// The beam that Convert picks. NewBeam sets it, so each test must call NewBeam before Convert.
    /// </summary>
    private Beam beam;

    private Beam NewBeam(string profile, double endY = 0)
    {
        // Store is static and shared by all tests, so clearing it and resetting the work plane
        // keeps one test's objects and plane from leaking into the next.
        Store.Objects.Clear();
        Store.Plane = new TransformationPlane();
        // An endY of 0 gives a 6000 long beam along global X. Any other value runs the beam along
        // Y to that value, so a zero-length Y beam cannot be asked for.
        beam = new Beam(new Point(0, 0, 0), endY == 0 ? new Point(6000, 0, 0) : new Point(0, endY, 0));
        beam.Profile.ProfileString = profile;
        beam.Name = "BEAM";
        beam.Material.MaterialString = "S355";
        beam.Class = "3";
        beam.PartNumber.Prefix = "b";
        beam.AssemblyNumber.Prefix = "B";
        beam.Insert();
        return beam;
    }

    /// <summary>
    /// Takes alternating keys and values. A trailing key with no value is dropped, and a repeated
    /// key keeps its last value. With no arguments the plugin's fields keep their defaults.
    /// </summary>
    private static PluginData Data(params string[] keysAndValues)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            values[keysAndValues[i]] = keysAndValues[i + 1];
        PluginData data = new PluginData();
        // Fills the PluginData through the same attribute keys that the options use, as the host
        // does.
        StructuresFieldAttribute.Fill(data, values);
        return data;
    }

    /// <summary>Converts the beam as Run does (picked at its start) and gives the parts made, as the model holds them.</summary>
    private List<Part> Convert(PluginData data)
    {
        // IDs present before the run, so the result leaves out the picked beam and the plates from
        // earlier Convert calls in the same test.
        HashSet<int> before = new HashSet<int>(Store.Objects.Keys);
        // The pick point is the beam's start, (0, 0, 0), as Run would get it from the user.
        new PlateConverter(data, new Point(0, 0, 0), new Identifier(beam.Identifier.ID), false, false).ConvertBeamsToPlates(new CSLocalization("LorbeVik.ail"));
        // Every work plane the conversion began is ended again.
        AssertPoint(1, 2, 3, Store.Plane.TransformationMatrixToGlobal.Transform(new Point(1, 2, 3)));
        // Only parts are returned, so bolt groups, welds and other new objects must be read
        // through All. The order is the order the model lists them.
        return All<Part>().Where(p => !before.Contains(p.Identifier.ID)).ToList();
    }

    /// <summary>
    /// Every object of type T in the model, old and new.
    /// </summary>
    private static List<T> All<T>() where T : ModelObject
    {
        return new Model().GetAllObjects().Cast<ModelObject>().OfType<T>().ToList();
    }

    private static List<string> Profiles(IEnumerable<Part> parts)
    {
        // Sorting makes the check independent of creation order, so expected arrays must be
        // written in sorted order, as with "PL10x360" before "PL20x300".
        return parts.Select(p => p.Profile.ProfileString).OrderBy(s => s).ToList();
    }

    private static void AssertPoint(double x, double y, double z, Point p)
    {
        // Points within 0.01 count as equal. The message shows both points when they differ.
        Assert.True(Distance.PointToPoint(new Point(x, y, z), p) < 0.01, "expected (" + x + ", " + y + ", " + z + "), got " + p);
    }

    [Fact]
    public void PickedIBeamBecomesThreePlates()
    {
        // The expected numbers fit 400 high, a 10 web and 20 by 300 flanges. The web is 400 − 2×20
        // = 360, and the flange centres sit at ±(200 − 20/2) = ±190.
        NewBeam("HI400-10-20*300");

        List<Beam> plates = Convert(Data()).Cast<Beam>().ToList();

        Assert.Equal(new[] { "PL10x360", "PL20x300", "PL20x300" }, Profiles(plates));
        Beam web = plates.Single(p => p.Profile.ProfileString == "PL10x360");
        AssertPoint(0, 0, 0, web.StartPoint);
        AssertPoint(6000, 0, 0, web.EndPoint);
        // Ordering by Z puts the bottom flange first.
        List<Beam> flanges = plates.Where(p => p != web).OrderBy(p => p.StartPoint.Z).ToList();
        AssertPoint(0, 0, -190, flanges[0].StartPoint);
        AssertPoint(6000, 0, -190, flanges[0].EndPoint);
        AssertPoint(0, 0, 190, flanges[1].StartPoint);
        AssertPoint(6000, 0, 190, flanges[1].EndPoint);
    }

    /// <summary>
    /// Each row gives the profile, then each plate's profile and start Z from bottom to top, and
    /// whether the section changes height. In the first row the bottom flange is 15, so it is
    /// centred at −200 + 7.5 = −192.5. The web spans −185 to 180, giving 365 long with its centre
    /// at −2.5.
    /// </summary>
    [Theory]
    [InlineData("HI400-10-20*300-15*250", "PL15x250", -192.5, "PL10x365", -2.5, "PL20x300", 190.0, false)]
    [InlineData("HI400-300-10-20*250", "PL20x250", -140.0, "PL10x360", 50.0, "PL20x250", 240.0, true)]
    [InlineData("HI400-300-10-20*250-15*200", "PL15x200", -142.5, "PL10x365", 47.5, "PL20x250", 240.0, true)]
    public void IModesTwoToFourGiveBottomFlangeWebAndTopFlange(string profile, string bottom, double bottomZ, string web, double webZ, string top, double topZ, bool tapered)
    {
        NewBeam(profile);

        // Sorting by start Z lines the plates up as bottom flange, web and top flange, the order
        // of the row's values.
        List<Beam> plates = Convert(Data()).Cast<Beam>().OrderBy(p => p.StartPoint.Z).ToList();

        Assert.Equal(new[] { bottom, web, top }, plates.Select(p => p.Profile.ProfileString));
        AssertPoint(0, 0, bottomZ, plates[0].StartPoint);
        AssertPoint(0, 0, webZ, plates[1].StartPoint);
        AssertPoint(0, 0, topZ, plates[2].StartPoint);
        // A tapered beam's top flange falls to the end's height; the web is cut under it and the
        // flange is fitted at both ends.
        AssertPoint(6000, 0, tapered ? topZ - 100 : topZ, plates[2].EndPoint);
        // Only a tapered beam gives the web one cut plane and the top flange two fittings. A
        // straight one gives neither.
        Assert.Equal(tapered ? 1 : 0, plates[1].GetChildren().Cast<ModelObject>().OfType<CutPlane>().Count());
        Assert.Equal(tapered ? 2 : 0, plates[2].GetChildren().Cast<ModelObject>().OfType<Fitting>().Count());
    }

    /// <summary>
    /// Options are "key=value" pairs split by spaces. Expected profiles are in sorted order, and
    /// heights are the distinct start Z values, rounded and sorted. For L100*80*10 the 90 leg fits
    /// 100 − 10. Corner options change lengths: overlap 4 with detail 2 takes 80 to 76, and overlap
    /// 5 with detail 3 takes 100 to 110.
    /// </summary>
    [Theory]
    [InlineData("T300-10-20*200", "", "PL10x280 PL20x200", "-10 140")]
    [InlineData("L100*80*10", "rectType=1 bent=1", "PL10x80 PL10x90", "-45 5")]
    [InlineData("U200*100*10", "rectType=1 bent=1", "PL10x100 PL10x100 PL10x180", "-95 0 95")]
    [InlineData("C200*100*10", "rectType=1 bent=1", "PL10x100 PL10x100 PL10x180", "-95 0 95")]
    [InlineData("L100*80*10", "rectType=1 bent=1 cornerDetail=2 cornerOverlap=4", "PL10x76 PL10x90", "-45 5")]
    [InlineData("P200*100*8", "rectType=1", "PL8x100 PL8x100 PL8x184 PL8x184", "-96 0 96")]
    [InlineData("P200*100*8", "rectType=1 cornerDetail=3 cornerOverlap=5", "PL8x110 PL8x110 PL8x184 PL8x184", "-96 0 96")]
    [InlineData("HK400-10-20*300", "", "PL10x360 PL10x360 PL20x300 PL20x300", "-190 0 190")]
    public void EachSectionTypeGivesItsFlatPlates(string profile, string options, string expected, string heights)
    {
        NewBeam(profile);

        // Splitting on both space and '=' yields the alternating keys and values Data expects. An
        // empty string gives the defaults.
        List<Part> plates = Convert(Data(options.Split(new[] { ' ', '=' }, System.StringSplitOptions.RemoveEmptyEntries)));

        Assert.Equal(expected.Split(' '), Profiles(plates));
        // The plates' centres along the profile's height (global Z here).
        Assert.Equal(heights, string.Join(" ", plates.Select(p => System.Math.Round(((Beam)p).StartPoint.Z, 3)).Distinct().OrderBy(z => z)));
        // Every plate runs the beam's full 6000 length, checked to three decimals.
        Assert.All(plates, p => Assert.Equal(6000, Distance.PointToPoint(((Beam)p).StartPoint, ((Beam)p).EndPoint), 3));
    }

    [Fact]
    public void TubeOfRectTypeZeroBecomesTwoBentPolyBeamsAcrossTheLength()
    {
        // The beam runs along Y, so its mid length is Y 3000.
        NewBeam("P200*100*8", 6000);

        List<Part> plates = Convert(Data("rectType", "0"));

        // The profile width equals the beam length, since each plate is drawn across the section
        // and runs the whole length.
        Assert.Equal(new[] { "PL6000x8", "PL6000x8" }, Profiles(plates));
        // Each is a U of four points in the cross-section at mid length of the beam (along Y here);
        // together they close the tube.
        List<Point> corners = plates.Cast<PolyBeam>().SelectMany(p => p.Contour.ContourPoints.Cast<Point>()).ToList();
        // Two poly beams with four contour points each.
        Assert.Equal(8, corners.Count);
        Assert.All(corners, c => Assert.Equal(3000, c.Y, 3));
        // The values ±96 and ±46 are 200/2 and 100/2 less half the 8 wall, so the points lie on
        // the wall midlines.
        Assert.Equal(new[] { -96.0, 96.0 }, corners.Select(c => System.Math.Round(c.Z, 3)).Distinct().OrderBy(z => z));
        Assert.Equal(new[] { -46.0, 0.0, 46.0 }, corners.Select(c => System.Math.Round(c.X, 3)).Distinct().OrderBy(x => x));
    }

    [Fact]
    public void UnknownProfileOrAPickedPlateConvertsNothingAndThrowsNothing()
    {
        // The catalog no longer knows the profile of a beam in the model.
        NewBeam("HI400-10-20*300").Profile.ProfileString = "XYZ123";
        // Writes the changed profile back into the model so the conversion reads it.
        Assert.True(beam.Modify());

        // An unknown profile gives no parts and no exception.
        Assert.Empty(Convert(Data()));

        // A picked contour plate is no beam: it stays as it is.
        ContourPlate plate = new ContourPlate();
        // A three-point triangle plate.
        foreach (Point p in new[] { new Point(0, 0, 0), new Point(100, 0, 0), new Point(100, 100, 0) })
            plate.AddContourPoint(new ContourPoint(p, null));
        plate.Profile.ProfileString = "PL10";
        Assert.True(plate.Insert());
        // Picks the plate by its ID, as the user might.
        new PlateConverter(Data(), new Point(0, 0, 0), new Identifier(plate.Identifier.ID), false, false).ConvertBeamsToPlates(new CSLocalization("LorbeVik.ail"));
        // Only the beam and the plate remain, so nothing was added or removed.
        Assert.Equal(2, All<ModelObject>().Count);
    }

    [Fact]
    public void CutsFittingsAndBooleansGoToThePlatesOnlyWithBentOrBentCut()
    {
        NewBeam("HI400-10-20*300");
        // Plane axes Y and Z make the plane square to the beam's X axis at X 5800.
        CutPlane cut = new CutPlane { Father = beam };
        cut.Plane.Origin = new Point(5800, 0, 0);
        cut.Plane.AxisX = new Vector(0, 1, 0);
        cut.Plane.AxisY = new Vector(0, 0, 1);
        cut.Insert();
        Fitting fitting = new Fitting { Father = beam };
        fitting.Plane.Origin = new Point(5900, 0, 0);
        fitting.Plane.AxisX = new Vector(0, 1, 0);
        fitting.Plane.AxisY = new Vector(0, 0, 1);
        fitting.Insert();
        // A hole through the top flange into the web, and a block added above the top flange.
        Beam hole = new Beam(new Point(2950, 0, 190), new Point(3050, 0, 190));
        hole.Profile.ProfileString = "PL40x100";
        // The hole is inserted with Type BOOLEAN_CUT.
        new BooleanPart { Father = beam, OperativePart = hole, Type = BooleanPart.BooleanTypeEnum.BOOLEAN_CUT }.Insert();
        Beam block = new Beam(new Point(1000, 0, 270), new Point(1100, 0, 270));
        block.Profile.ProfileString = "PL40x100";
        BooleanPart add = new BooleanPart { Father = beam, OperativePart = block, Type = BooleanPart.BooleanTypeEnum.BOOLEAN_ADD };
        add.Insert();
        // A hole in the block: it goes with the block.
        Beam blockHole = new Beam(new Point(1040, 0, 270), new Point(1060, 0, 270));
        blockHole.Profile.ProfileString = "PL10x20";
        // Type is left unset on this nested boolean.
        new BooleanPart { Father = add, OperativePart = blockHole }.Insert();

        // With default options the plates get none of the beam's children.
        Assert.All(Convert(Data()), p => Assert.Empty(p.GetChildren().Cast<ModelObject>()));

        foreach (string option in new[] { "bent", "bentCut" })
        {
            // Sorted by Z, index 0 is the bottom flange, 1 the web and 2 the top flange.
            List<Beam> plates = Convert(Data(option, "1")).Cast<Beam>().OrderBy(p => p.StartPoint.Z).ToList();
            Assert.Equal(3, plates.Count);
            foreach (Beam plate in plates)
            {
                // Ordered by origin X, the cut at 5800 comes before the fitting's plane at 5900.
                List<CutPlane> cuts = plate.GetChildren().Cast<ModelObject>().OfType<CutPlane>().OrderBy(c => c.Plane.Origin.X).ToList();
                // The plates end at the cut; the fitting comes as a cut plane.
                Assert.Equal(5800, Distance.PointToPoint(plate.StartPoint, plate.EndPoint), 3);
                // Two cut planes: the copied cut plus the fitting turned into a cut plane.
                Assert.Equal(2, cuts.Count);
                AssertPoint(5800, 0, 0, cuts[0].Plane.Origin);
                // The cut keeps its plane orientation, not only its origin.
                AssertPoint(0, 1, 0, cuts[0].Plane.AxisX);
                AssertPoint(5900, 0, 0, cuts[1].Plane.Origin);
            }
            // All booleans on all plates together, for checking who owns each.
            List<BooleanPart> booleans = plates.Select(p => p.GetChildren().Cast<ModelObject>().OfType<BooleanPart>().ToList()).SelectMany(b => b).ToList();
            // The hole goes to each plate it meets (once for each plate made); the block to the
            // nearest plate, with bent only.
            Assert.Equal(new[] { plates[1].Identifier.ID, plates[2].Identifier.ID }, booleans.Where(b => b.Type == BooleanPart.BooleanTypeEnum.BOOLEAN_CUT).Select(b => b.Father.Identifier.ID).Distinct());
            List<BooleanPart> adds = booleans.Where(b => b.Type == BooleanPart.BooleanTypeEnum.BOOLEAN_ADD).ToList();
            // The added block goes only to the top flange, and only under bent. Under bentCut no
            // add is carried.
            Assert.Equal(option == "bent" ? new[] { plates[2].Identifier.ID } : new int[0], adds.Select(b => b.Father.Identifier.ID));
            // Each carried add brings its own nested boolean with it, and that one must be a cut.
            Assert.All(adds, b => Assert.Equal(BooleanPart.BooleanTypeEnum.BOOLEAN_CUT, b.GetChildren().Cast<BooleanPart>().Single().Type));
        }
        // The beam keeps its own four.
        Assert.Equal(4, beam.GetChildren().GetSize());
    }

    [Fact]
    public void WithCopyHolesZeroABoltGroupMovesAsHolesToThePlateItsAxisHitsFirst()
    {
        NewBeam("HI400-10-20*300");
        // The group lies at Z 100, inside the web's span of −180 to 180, from X 1000 to 2000.
        BoltArray bolts = new BoltArray { PartToBoltTo = beam, PartToBeBolted = beam, FirstPosition = new Point(1000, 0, 100), SecondPosition = new Point(2000, 0, 100) };
        bolts.AddBoltDistX(100);
        bolts.Insert();

        // With default options no bolt group is added beside the beam's own.
        Convert(Data());
        Assert.Single(All<BoltGroup>());

        // With CopyHoles 0 a second group appears on the plates.
        List<Beam> plates = Convert(Data("CopyHoles", "0")).Cast<Beam>().ToList();
        BoltGroup moved = All<BoltGroup>().Single(b => b.Identifier.ID != bolts.Identifier.ID);
        // Bolt false makes the new group holes only.
        Assert.False(moved.Bolt);
        Assert.Equal("PL10x360", plates.Single(p => p.Identifier.ID == moved.PartToBoltTo.Identifier.ID).Profile.ProfileString);
        // The holes are bolted to the same plate they go through.
        Assert.Equal(moved.PartToBoltTo.Identifier.ID, moved.PartToBeBolted.Identifier.ID);
        // The group keeps its first position.
        AssertPoint(1000, 0, 100, moved.FirstPosition);
    }

    [Fact]
    public void WeldsJoinThePlatesWithCreateAsmZeroAndCarryTheBeamsWeldWithCopyWeldedZero()
    {
        NewBeam("HI400-10-20*300");
        // A 20 long plate just beyond the beam's end at X 6000.
        Beam endPlate = new Beam(new Point(6000, 0, 0), new Point(6020, 0, 0));
        endPlate.Profile.ProfileString = "PL20x400";
        endPlate.Insert();
        Weld weld = new Weld { MainObject = beam, SecondaryObject = endPlate };
        weld.Insert();

        // Default options leave the beam's weld as the only weld.
        List<Beam> plates = Convert(Data()).Cast<Beam>().ToList();
        Assert.Single(All<Weld>());

        // CreateAsm 0 welds the plates to each other, each weld taking size 6 above from SizeAb.
        plates = Convert(Data("CreateAsm", "0", "SizeAb", "6")).Cast<Beam>().ToList();
        List<Weld> welds = All<Weld>().Where(w => w.Identifier.ID != weld.Identifier.ID).ToList();
        // The welds join plate 0 to 1 and 1 to 2, in the order the plates and welds are listed.
        Assert.Equal(new[] { plates[0].Identifier.ID, plates[1].Identifier.ID }, welds.Select(w => w.MainObject.Identifier.ID));
        Assert.Equal(new[] { plates[1].Identifier.ID, plates[2].Identifier.ID }, welds.Select(w => w.SecondaryObject.Identifier.ID));
        Assert.All(welds, w => Assert.Equal(6, w.SizeAbove));

        // Only welds listed after this count are examined, so the carried weld must be the single
        // new one.
        int before = All<Weld>().Count;
        plates = Convert(Data("copyWeldedP", "0")).Cast<Beam>().Where(p => p.Profile.ProfileString != "PL20x400").ToList();
        Weld carried = All<Weld>().Skip(before).Single();
        // The carried weld's main part is the last plate returned.
        Assert.Equal(plates.Last().Identifier.ID, carried.MainObject.Identifier.ID);
        // Its secondary part still has the end plate's profile.
        Assert.Equal("PL20x400", ((Part)carried.SecondaryObject).Profile.ProfileString);
    }

    [Fact]
    public void NamesMaterialsClassesPrefixesAndUserAttributesAreCopied()
    {
        NewBeam("HI400-10-20*300");
        // One string, one double and one integer property, so each value type is checked.
        beam.SetUserProperty("COMMENT", "first");
        beam.SetUserProperty("FACTOR", 1.5);
        beam.SetUserProperty("ROW", 4);

        // Fixed names, material, class and prefixes, plus the user attribute names to copy into
        // and from.
        List<Part> plates = Convert(Data("Name", "PLATE", "Material", "S235", "Class", "7", "PartPref", "p", "AssemblyPref", "a",
            "ProfileUDA", "SRC_PROFILE", "PartPosUDA", "SRC_POS", "Par1UDA", "COMMENT", "Par2UDA", "FACTOR", "Par3UDA", "ROW"));

        Assert.Equal(3, plates.Count);
        foreach (Part plate in plates)
        {
            Assert.Equal(new[] { "PLATE", "S235", "7", "p", "a" }, new[] { plate.Name, plate.Material.MaterialString, plate.Class, plate.PartNumber.Prefix, plate.AssemblyNumber.Prefix });
            string text = null, position = null;
            double factor = 0;
            int row = 0;
            // All four properties must be readable on each plate.
            Assert.True(plate.GetUserProperty("COMMENT", ref text) && plate.GetUserProperty("FACTOR", ref factor) && plate.GetUserProperty("ROW", ref row) && plate.GetUserProperty("SRC_POS", ref position));
            Assert.Equal(new object[] { "first", 1.5, 4, "b1" }, new object[] { text, factor, row, position });
            Assert.True(plate.GetUserProperty("SRC_PROFILE", ref text));
            Assert.Equal("HI400-10-20*300", text);
        }

        // Unset, each comes from the beam; copyOrEmpty 1 empties the prefixes.
        foreach (Part plate in Convert(Data("copyOrEmptyP", "1", "copyOrEmptyA", "1")))
            Assert.Equal(new[] { "BEAM", "S355", "3", "", "" }, new[] { plate.Name, plate.Material.MaterialString, plate.Class, plate.PartNumber.Prefix, plate.AssemblyNumber.Prefix });
        // With no options both prefixes are copied from the beam.
        foreach (Part plate in Convert(Data()))
            Assert.Equal(new[] { "b", "B" }, new[] { plate.PartNumber.Prefix, plate.AssemblyNumber.Prefix });
    }

    [Fact]
    public void OpenSectionIsTakenThroughItsOutlineIntoOneBentPlateAlongItsMidline()
    {
        // The expected numbers fit a 200 high Z with 80 flanges and a 6 wall.
        NewBeam("Z200*80*6");

        // bent 1 takes an open section through its outline into one bent plate.
        List<Part> plates = Convert(Data("bent", "1"));

        // One poly beam whose profile width is the 6000 length.
        Assert.Equal(new[] { "PL6000x6" }, Profiles(plates));
        // The Z's midline at mid length: top flange tip, web top, web bottom, bottom flange tip.
        List<Point> midline = ((PolyBeam)plates[0]).Contour.ContourPoints.Cast<Point>().ToList();
        // Reversed when needed so the midline starts at the top flange.
        if (midline[0].Z < 0)
            midline.Reverse();
        Assert.Equal(4, midline.Count);
        // 97 is 100 − 6/2 and 77 is 80 − 6/2, the midlines of the flanges and web. The two flange
        // tips point opposite ways along Y.
        AssertPoint(3000, -77, 97, midline[0]);
        AssertPoint(3000, 0, 97, midline[1]);
        AssertPoint(3000, 0, -97, midline[2]);
        AssertPoint(3000, 77, -97, midline[3]);
    }
}
