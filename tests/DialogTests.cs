/*
 * Drives the plug-in's MainForm as a shown window, reaching its private controls by field name
 * through reflection. It checks what the dialog produces: bound attribute keys, enable rules,
 * position parsing, named settings, creation on selected objects and the Filter control. Every
 * test first calls NewModel, which empties the object store and selection, points
 * Model.ModelFolder at a fresh temp folder and clears FormBase's applied values, so nothing from
 * one test reaches the next. Dispose deletes that folder and restores the default folder and the
 * XS_ variables. Create presses the creation button of CreatePluginOnSelectedAdv and collects the
 * components it reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LorbeVik;
using pelnovel;
using Tekla.Structures.Dialog;
using Tekla.Structures.Dialog.UIControls;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using Xunit;

/// <summary>The plug-in's dialog, creating the plug-in on the selected objects, and the selection filter.</summary>
public class DialogTests : IDisposable
{
    /// <summary>
    /// Read once when the class loads, before any test moves the folder, so Dispose can recognise
    /// the default folder and never delete it.
    /// </summary>
    private static readonly string DefaultModelFolder = Model.ModelFolder;

    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so this cleanup runs
    /// once per test.
    /// </summary>
    public void Dispose()
    {
        // The Exists check also covers the Temp entry, which the recursive delete of the model
        // folder has usually removed already.
        foreach (string folder in new[] { Model.ModelFolder, Model.ModelFolder + @"\Temp" })
            if (folder != DefaultModelFolder && Directory.Exists(folder))
                Directory.Delete(folder, true);
        Model.ModelFolder = DefaultModelFolder;
        // XS_FIRM is set by the filter test; clearing every such variable keeps its folder out of
        // later filter lists.
        foreach (string option in new[] { "XS_SYSTEM", "XS_FIRM", "XS_PROJECT", "XS_USER" })
            Environment.SetEnvironmentVariable(option, null);
    }

    /// <summary>
    /// Returns the new model's path, which tests use to place filter files where the form and
    /// Filter look for them.
    /// </summary>
    private static string NewModel()
    {
        Store.Objects.Clear();
        new ModelObjectSelector().Select(new ArrayList());
        // The "N" format gives 32 hex digits without hyphens, so every test gets a folder name of
        // its own.
        Model.ModelFolder = Path.Combine(Path.GetTempPath(), "DialogTests" + Guid.NewGuid().ToString("N"));
        FormBase.AttributesFolder = null;
        FormBase.AppliedValues = new Dictionary<string, string>();
        return new Model().GetInfo().ModelPath;
    }

    private static MainForm ShowForm()
    {
        var form = new MainForm();
        form.Show();
        // Lets the work queued by showing the form run before a test reads the controls.
        Application.DoEvents();
        return form;
    }

    private static T Get<T>(object owner, string field)
    {
        // GetField returns null for an unknown name, so a renamed field shows up here as a
        // NullReferenceException rather than a failed assertion.
        return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    private static T Find<T>(Control parent, string name) where T : Control
    {
        // Searches every nested control by Name; Single throws on zero or several matches, so the
        // keys NewPage uses as names must be unique across the form.
        return (T)parent.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Beams are 6000 long along X and one per 1000 in Y, selected in the order given; the creation
    /// tests rely on that order when they compare positions and inputs.
    /// </summary>
    private static List<Beam> SelectBeams(params string[] profiles)
    {
        var beams = new List<Beam>();
        for (int i = 0; i < profiles.Length; i++)
        {
            var beam = new Beam(new Point(0, 1000 * i, 0), new Point(6000, 1000 * i, 0));
            beam.Profile.ProfileString = profiles[i];
            Assert.True(beam.Insert());
            beams.Add(beam);
        }
        new ModelObjectSelector().Select(new ArrayList(beams));
        return beams;
    }

    private static List<Component> Create(MainForm form)
    {
        var created = new List<Component>();
        var control = Get<CreatePluginOnSelectedAdv>(form, "pluginOnSelection");
        // The sender of AllCreationDone is the ArrayList of created components.
        EventHandler done = (s, e) => created.AddRange(((ArrayList)s).Cast<Component>());
        control.AllCreationDone += done;
        // btnCreate_Click is private, so it is invoked by reflection with a null sender in place
        // of a button press.
        typeof(CreatePluginOnSelectedAdv).GetMethod("btnCreate_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { null, EventArgs.Empty });
        // Detaching the handler keeps a later call from also filling this call's list.
        control.AllCreationDone -= done;
        return created;
    }

    [Fact]
    public void PickedPositionAndEveryBoundValueReachThePluginDataOnApply()
    {
        NewModel();
        // The picker reads the typed point from this reader; the loop below waits up to 200 rounds
        // of 10 ms for the pick to fill the Z box.
        Picker.Input = new StringReader("100.5 200 300\n");
        using (MainForm form = ShowForm())
        {
            // Two tabs are built by hand and three by NewPage.
            Assert.Equal(5, Get<TabControl>(form, "mainTabs").TabPages.Count);
            // The page text was set to the key "albl_General", so this shows the form translates
            // its texts once shown.
            Assert.Equal("General", Get<TabPage>(form, "generalPage").Text);
            Assert.NotEqual(string.Empty, Get<Label>(form, "versionLabel").Text);

            Get<TabControl>(form, "mainTabs").SelectedTab = Get<TabPage>(form, "offsetPage");
            Get<Button>(form, "pickPositionButton").PerformClick();
            var z = Get<TextBox>(form, "positionZTextBox");
            for (int i = 0; i < 200 && z.Text.Length == 0; i++)
            {
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }
            Assert.Equal("100.5", Get<TextBox>(form, "positionXTextBox").Text);
            Assert.Equal("300", z.Text);
            // The X box's TextChanged handler copies the parsed value into the creation control.
            Assert.Equal(100.5, Get<CreatePluginOnSelectedAdv>(form, "pluginOnSelection").PositionX);

            MaterialCatalog.Materials = new List<string> { "S235JR", "S355J2" };
            var catalog = Get<MaterialCatalog>(form, "materialCatalog");
            // The catalog's first child is its list, whose items are filled here by hand.
            var materials = (ComboBox)catalog.Controls[0];
            materials.Items.AddRange(MaterialCatalog.Materials.ToArray());
            materials.SelectedIndex = 1;
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // protected raiser is invoked directly to make the catalog report S355J2 as chosen.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(materials, new object[] { EventArgs.Empty });
            Find<TextBox>(form, "Name").Text = "PLATE";
            // "CreateAsm:2" made a two-item list, so index 1 stores the text "1".
            Find<ComboBox>(form, "CreateAsm").SelectedIndex = 1;
            Get<ComboBox>(form, "polyEdgeTypeCombo").SelectedIndex = 5;

            // Apply runs inside the using block; the values it put in FormBase.AppliedValues are
            // read after the form is disposed.
            Find<Button>(Get<Control>(form, "buttonBar"), "Apply").PerformClick();
        }
        // Every public field of PluginData must carry a StructuresFieldAttribute, or this cast
        // yields null and throws; the Except below fails if any key was not applied.
        var keys = typeof(PluginData).GetFields().Select(f => ((StructuresFieldAttribute)Attribute.GetCustomAttribute(f, typeof(StructuresFieldAttribute))).AttributeName);
        Assert.Empty(keys.Except(FormBase.AppliedValues.Keys));
        var data = new PluginData();
        StructuresFieldAttribute.Fill(data, FormBase.AppliedValues);
        // Fill parses the applied strings back into the typed fields.
        Assert.Equal(new[] { 100.5, 200, 300 }, new[] { data.positionX, data.positionY, data.positionZ });
        Assert.Equal("S355J2", data.material);
        Assert.Equal("PLATE", data.name);
        Assert.Equal(1, data.createAsm);
        Assert.Equal(5, data.polyEdgeType);
        // 500 is the step distance InitializeComponent writes into its box.
        Assert.Equal(500, data.distanceOffset);
        // chamferX was never typed, so its empty text comes back as Unset rather than zero.
        Assert.Equal(StructuresFieldAttribute.Unset, data.chamferX);
    }

    [Fact]
    public void ControlStatesFollowTheCombos()
    {
        NewModel();
        using (MainForm form = ShowForm())
        {
            var offsetMode = Get<ComboBox>(form, "offsetModeCombo");
            var plugin = Get<CreatePluginOnSelectedAdv>(form, "pluginOnSelection");
            // Offset mode starts at index 0, stepping: the offset group is off and the step
            // distance is on.
            Assert.False(Get<GroupBox>(form, "offsetGroup").Enabled);
            Assert.True(Get<TextBox>(form, "stepOverTextBox").Enabled);
            // Index 1 swaps them: offsets on, step distance and direction off, and the creation
            // control switches to UseOffset.
            offsetMode.SelectedIndex = 1;
            Assert.True(Get<GroupBox>(form, "offsetGroup").Enabled);
            Assert.True(Get<TextBox>(form, "offsetXTextBox").Enabled);
            Assert.False(Get<TextBox>(form, "stepOverTextBox").Enabled);
            Assert.False(Get<ComboBox>(form, "offsetDirectionCombo").Enabled);
            Assert.True(plugin.UseOffset);

            var edgeType = Get<ComboBox>(form, "polyEdgeTypeCombo");
            var chamferX = Get<TextBox>(form, "chamferXTextBox");
            var chamferY = Get<TextBox>(form, "chamferYTextBox");
            var states = new List<string>();
            // Records which chamfer boxes each of the seven edge types enables, X first, then Y.
            for (int i = 0; i < 7; i++)
            {
                edgeType.SelectedIndex = i;
                states.Add((chamferX.Enabled ? "1" : "0") + (chamferY.Enabled ? "1" : "0"));
            }
            // Types 1, 5 and 6 enable both chamfers, 2 and 3 only X, 0 and 4 none.
            Assert.Equal(new[] { "00", "11", "10", "10", "00", "11", "11" }, states);

            var bent = Get<ComboBox>(form, "bentCombo");
            var rectangularType = Get<ComboBox>(form, "rectangularTypeCombo");
            var cornerDetail = Get<ComboBox>(form, "cornerDetailCombo");
            var cornerOverlap = Get<TextBox>(form, "cornerOverlapTextBox");
            Assert.True(Get<ComboBox>(form, "bentCutCombo").Enabled);
            Assert.False(rectangularType.Enabled);
            // Bent index 1 turns off bent cut and placing, turns on the rectangular type and the
            // bend radius row, and keeps corner detail off until the rectangular type is 1.
            bent.SelectedIndex = 1;
            Assert.False(Get<ComboBox>(form, "bentCutCombo").Enabled);
            Assert.False(Get<ComboBox>(form, "placingCombo").Enabled);
            Assert.True(rectangularType.Enabled);
            Assert.True(Get<Panel>(form, "bentRadiusPanel").Visible);
            Assert.True(Get<ComboBox>(form, "bentRadiusModeCombo").Enabled);
            Assert.False(cornerDetail.Enabled);
            // Rectangular type 1 hides the radius row and opens corner detail; the overlap box
            // stays off at detail 0 and opens at detail 2.
            rectangularType.SelectedIndex = 1;
            Assert.False(Get<Panel>(form, "bentRadiusPanel").Visible);
            Assert.True(cornerDetail.Enabled);
            Assert.False(cornerOverlap.Enabled);
            cornerDetail.SelectedIndex = 2;
            Assert.True(cornerOverlap.Enabled);
            Assert.True(Get<CheckBox>(form, "surfaceFlipCheck").Enabled);
        }
    }

    [Fact]
    public void PositionFieldsReadDotAndCommaAndKeepTheLastValueOnAMistake()
    {
        NewModel();
        using (MainForm form = ShowForm())
        {
            var plugin = Get<CreatePluginOnSelectedAdv>(form, "pluginOnSelection");
            var x = Get<TextBox>(form, "positionXTextBox");
            // The comma is read as a decimal point just as the dot is.
            x.Text = "12,5";
            Assert.Equal(12.5, plugin.PositionX);
            x.Text = "7.25";
            Assert.Equal(7.25, plugin.PositionX);
            // Empty or unreadable text leaves the last good value in place, 7.25 here.
            x.Text = "";
            Assert.Equal(7.25, plugin.PositionX);
            x.Text = "abc";
            Assert.Equal(7.25, plugin.PositionX);
            // The same holds for the step distance, which keeps its starting 500.
            Get<TextBox>(form, "stepOverTextBox").Text = "";
            Assert.Equal(500, plugin.StepOverDistance);
        }
    }

    [Fact]
    public void NamedSettingsGetAndModifyRestoreEveryBoundValue()
    {
        NewModel();
        using (MainForm form = ShowForm())
        {
            var saveLoad = Get<SaveLoad>(form, "saveLoad");
            // RefText is one of NewPage's boxes, found by the key used as its name.
            Find<TextBox>(form, "RefText").Text = "ref";
            Get<ComboBox>(form, "cornerDetailCombo").SelectedIndex = 3;
            // The filter is bound through its SaveLoadProperty, an "operation;filter name" string.
            Get<Filter>(form, "elementFilter").SaveLoadProperty = "1;beams";
            Get<TextBox>(form, "positionYTextBox").Text = "42";
            // Snapshot of every bound value, compared after Get and after loading.
            Dictionary<string, string> saved = form.GetAttributeValues();
            saveLoad.SettingsName = "mine";
            // SaveSettings writes the values under the settings name "mine".
            Assert.True(saveLoad.SaveSettings());
            bool modified = false;
            EventHandler onModified = (s, e) => modified = true;
            FormBase.Modified += onModified;
            // Modify must raise FormBase.Modified.
            Find<Button>(Get<Control>(form, "buttonBar"), "Modify").PerformClick();
            FormBase.Modified -= onModified;
            Assert.True(modified);

            Find<TextBox>(form, "RefText").Text = "";
            Get<ComboBox>(form, "cornerDetailCombo").SelectedIndex = 0;
            Get<Filter>(form, "elementFilter").SaveLoadProperty = "0;";
            Get<TextBox>(form, "positionYTextBox").Text = "1";
            // Get must bring back every value as it was before the four changes above.
            Find<Button>(Get<Control>(form, "buttonBar"), "Get").PerformClick();
            Assert.Equal(saved, form.GetAttributeValues());

            Find<TextBox>(form, "RefText").Text = "";
            Get<TextBox>(form, "positionYTextBox").Text = "1";
            // LoadSettings reads the saved values back; Y 42 also reaching the creation control
            // shows loading runs the box's change handler.
            Assert.True(saveLoad.LoadSettings());
            Assert.Equal(saved, form.GetAttributeValues());
            Assert.Equal(42, Get<CreatePluginOnSelectedAdv>(form, "pluginOnSelection").PositionY);
        }
    }

    [Fact]
    public void CreateMakesOnePluginPerSelectedBeamAtSteppedPositionsWithinTheFilter()
    {
        // The filter file "hea" keeps profiles that start with HE.
        string model = NewModel();
        // The control lists the filters of the model's Temp folder, which it names with a '\\'.
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(model + @"\Temp").FullName, "hea.xml"), "PROFILE=HE*\n");
        List<Beam> beams = SelectBeams("HEA200", "IPE300", "HEB300");
        using (MainForm form = ShowForm())
        {
            Get<TabControl>(form, "mainTabs").SelectedTab = Get<TabPage>(form, "offsetPage");
            Application.DoEvents();
            // In step mode with direction +X, three beams around X 100 at step 500 give -400, 100
            // and 600.
            Get<TextBox>(form, "positionXTextBox").Text = "100";
            Get<TextBox>(form, "positionZTextBox").Text = "30";
            List<Component> created = Create(form);
            Assert.Equal(new[] { -400.0, 100, 600 }, created.Select(c => ((Point)c.Input.Inputs[0]).X));
            Assert.All(created, c => Assert.Equal(30, ((Point)c.Input.Inputs[0]).Z));
            // Each component's second input is its beam, in selection order.
            Assert.Equal(beams.Select(b => b.Identifier.ID), created.Select(c => ((ModelObject)c.Input.Inputs[1]).Identifier.ID));
            // Each component gets the dialog's values as attributes, PositionX as typed.
            Assert.All(created, c => Assert.Equal("100", c.Attributes["PositionX"]));
            Assert.All(created, c => Assert.Equal("LorbeVik", c.Name));
            Assert.Equal(3, Store.Objects.Values.OfType<Component>().Count());
            // The creation control reports its count in this label.
            Label output = Find<Label>(form, "lblPartsProcesed");
            Assert.Equal("Plug-ins created: 3", output.Text);

            var filters = Find<ComboBox>(form, "cbFilterSelection");
            // The list offers the Temp folder's file by its name without the extension.
            Assert.Contains("hea", filters.Items.Cast<object>());
            filters.SelectedItem = "hea";
            // Index 4 is "-Y"; with the filter only HEA200 and HEB300 remain, and their positions
            // fall at Y 500 then 0.
            Get<ComboBox>(form, "offsetDirectionCombo").SelectedIndex = 4;
            created = Create(form);
            Assert.Equal(new[] { beams[0].Identifier.ID, beams[2].Identifier.ID }, created.Select(c => ((ModelObject)c.Input.Inputs[1]).Identifier.ID));
            Assert.Equal(new[] { 500.0, 0 }, created.Select(c => ((Point)c.Input.Inputs[0]).Y));
            Assert.Equal("Plug-ins created: 2", output.Text);
        }
    }

    [Fact]
    public void OffsetModePlacesEachPluginAtItsPartsCentrePlusTheOffset()
    {
        NewModel();
        List<Beam> beams = SelectBeams("HEA200", "IPE300");
        using (MainForm form = ShowForm())
        {
            // Offset mode places each plug-in at the centre of its part's solid box plus the
            // offsets, with "-5,5" read as -5.5.
            Get<ComboBox>(form, "offsetModeCombo").SelectedIndex = 1;
            Get<TextBox>(form, "offsetXTextBox").Text = "10";
            Get<TextBox>(form, "offsetZTextBox").Text = "-5,5";
            List<Component> created = Create(form);
            Assert.Equal(2, created.Count);
            for (int i = 0; i < 2; i++)
            {
                Solid solid = beams[i].GetSolid();
                var centre = new Point((solid.MinimumPoint.X + solid.MaximumPoint.X) / 2 + 10, (solid.MinimumPoint.Y + solid.MaximumPoint.Y) / 2, (solid.MinimumPoint.Z + solid.MaximumPoint.Z) / 2 - 5.5);
                var position = (Point)created[i].Input.Inputs[0];
                Assert.Equal(new[] { centre.X, centre.Y, centre.Z }, new[] { position.X, position.Y, position.Z });
                // In this mode each component takes four inputs.
                Assert.Equal(4, created[i].Input.Inputs.Count);
            }

            // A contour plate, and an assembly placed by its main part.
            double assemblyX = ((Point)created[1].Input.Inputs[0]).X;
            ContourPlate plate = new ContourPlate();
            plate.Profile.ProfileString = "PL20";
            foreach (Point p in new[] { new Point(0, 5000, 0), new Point(1000, 5000, 0), new Point(1000, 6000, 0) })
                plate.AddContourPoint(new ContourPoint(p, null));
            Assert.True(plate.Insert());
            new ModelObjectSelector().Select(new ArrayList { plate, beams[1].GetAssembly() });
            // ModelObjects lets the control accept the plate and the assembly as well as beams.
            Get<CreatePluginOnSelectedAdv>(form, "pluginOnSelection").UsedOn = CreatePluginOnSelectedAdv.ModelObjectTypes.ModelObjects;
            Solid plateSolid = plate.GetSolid();
            // The assembly is placed by its main part, the IPE300 beam, so its X equals the one
            // created for that beam before.
            Assert.Equal(new[] { (plateSolid.MinimumPoint.X + plateSolid.MaximumPoint.X) / 2 + 10, assemblyX }, Create(form).Select(c => ((Point)c.Input.Inputs[0]).X));
        }
    }

    [Fact]
    public void FilterFromPluginKeepsOrDropsByOperation()
    {
        string model = NewModel();
        // The group file starts with a comment line, and its lower-case pattern still matches
        // HEA200 and HEB300.
        File.WriteAllText(Path.Combine(model, "hea.SObjGrp"), "# HE beams\nPROFILE=he*\n");
        List<Beam> beams = SelectBeams("HEA200", "IPE300", "HEB300");
        // Runs the filter on a fresh copy of the three beams and lists the profiles left.
        Func<string, string> run = filterData =>
        {
            var list = new List<Beam>(beams);
            Filter.ModelObjectsByFilterFromPlugin(list, filterData);
            return string.Join(",", list.Select(b => b.Profile.ProfileString));
        };
        // Operation 0 keeps everything, 1 keeps the matching objects and 2 drops them.
        Assert.Equal("HEA200,IPE300,HEB300", run("0;hea"));
        Assert.Equal("HEA200,HEB300", run("1;hea"));
        Assert.Equal("IPE300", run("2;hea"));
        // An unknown filter name with operation 1 keeps nothing.
        Assert.Equal("", run("1;missing"));
        // An empty name, a third field or a non-numeric operation leaves the list unchanged.
        Assert.Equal("HEA200,IPE300,HEB300", run("1;"));
        Assert.Equal("HEA200,IPE300,HEB300", run("1;hea;x"));
        Assert.Equal("HEA200,IPE300,HEB300", run("x;hea"));
    }

    [Fact]
    public void FilterControlAndItsStoredValueFollowEachOther()
    {
        string model = NewModel();
        // The firm folder is named by XS_FIRM, with a trailing semicolon as in a folder list.
        string firm = Directory.CreateDirectory(Path.Combine(model, "firm")).FullName;
        File.WriteAllText(Path.Combine(firm, "hea.SObjGrp"), "PROFILE=HE*\n");
        // The lower-case extension is listed too, so extensions are matched regardless of case.
        File.WriteAllText(Path.Combine(firm, "ipe.sobjgrp"), "PROFILE=IPE*\n");
        Environment.SetEnvironmentVariable("XS_FIRM", firm + ";");
        List<Beam> beams = SelectBeams("HEA200", "IPE300");
        using (var form = new Form())
        {
            var filter = new Filter();
            form.Controls.Add(filter);
            form.Show();
            Application.DoEvents();
            var operation = Get<ComboBox>(filter, "OperationCombo");
            var filters = Get<ComboBox>(filter, "FilterCombo");
            // The filter list starts with an empty entry and stays off while the operation is 0.
            Assert.Equal(new object[] { "", "hea", "ipe" }, filters.Items.Cast<object>());
            Assert.False(filters.Enabled);

            // Setting the stored value selects the operation and the filter and enables the list.
            filter.SaveLoadProperty = "2;hea";
            Assert.Equal(2, operation.SelectedIndex);
            Assert.Equal("hea", filters.Text);
            Assert.True(filters.Enabled);
            // Operation 2 rejects the HE beam and passes the IPE one.
            Assert.False(filter.ObjectPassFilter(beams[0]));
            Assert.True(filter.ObjectPassFilter(beams[1]));

            // Changing either list rewrites the stored value at once.
            filters.SelectedItem = "ipe";
            Assert.Equal("2;ipe", filter.SaveLoadProperty);
            operation.SelectedIndex = 1;
            Assert.Equal("1;ipe", filter.SaveLoadProperty);
            var list = new List<Beam>(beams);
            filter.ModelObjectsByFilterFromApp(list);
            Assert.Equal(new[] { beams[1].Identifier.ID }, list.Select(b => b.Identifier.ID));
            // Operation 0 passes every object.
            operation.SelectedIndex = 0;
            Assert.True(filter.ObjectPassFilter(beams[1]));

            // A value without the expected form resets the operation to 0 and empties the filter
            // name, as "1;" shows.
            filter.SaveLoadProperty = "malformed";
            Assert.Equal(0, operation.SelectedIndex);
            operation.SelectedIndex = 1;
            Assert.Equal("1;", filter.SaveLoadProperty);
        }
    }
}
