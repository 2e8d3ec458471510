/*
 * Tests the model plugin against scripted picks read line by line from a reader. Each test resets
 * the stored objects and pick input, builds a plugin from freshly filled data, then checks
 * DefineInput's result and what the model holds after Run.
 */
using System.IO;
using LorbeVik;
using Tekla.Structures;
using Tekla.Structures.Dialog;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using Xunit;

public class PluginTests
{
    private static TeklaModelPlugin NewPlugin(string picks)
    {
        // Clearing stored objects first keeps one test's beam out of the next, since the tests
        // share one process.
        Store.Objects.Clear();
        Picker.Input = new StringReader(picks);
        var data = new PluginData();
        StructuresFieldAttribute.Fill(data, FormBase.AppliedValues = new System.Collections.Generic.Dictionary<string, string>());
        return new TeklaModelPlugin(data);
    }

    [Fact]
    public void RunAsTheHostDoesChangesNothingWhileTheLicenceRefuses()
    {
        var plugin = NewPlugin("");
        var beam = new Beam(new Point(0, 0, 0), new Point(6000, 0, 0));
        beam.Profile.ProfileString = "HI400-10-20*300";
        Assert.True(beam.Insert());
        // Picks are set after the insert so the beam's identifier can be written in as the second
        // pick.
        Picker.Input = new StringReader("0 0 0\n" + beam.Identifier.ID + "\n");

        var input = plugin.DefineInput();
        Assert.Equal(2, input.Count);
        Assert.Equal(beam.Identifier.ID, ((Identifier)input[1].GetInput()).ID);
        Assert.True(plugin.Run(input));

        // A single object with its original profile shows that Run returned true yet neither added
        // nor changed anything.
        var all = new Model().GetAllObjects();
        Assert.Equal(1, all.GetSize());
        Assert.True(all.MoveNext());
        Assert.Equal("HI400-10-20*300", ((Beam)all.Current).Profile.ProfileString);
    }

    [Fact]
    public void CancelledPickGivesNoInput()
    {
        // With only the point line supplied, the object pick has nothing to read, and DefineInput
        // is expected to return null.
        Assert.Null(NewPlugin("0 0 0\n").DefineInput());
    }
}
