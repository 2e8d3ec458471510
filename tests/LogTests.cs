/*
 * Exercises the log control and two dialogs through their Windows Forms surface. Each log test
 * builds a shown form with OpenLog, adds events with AddEvent, and reads back the private grid,
 * combos and window through reflection to check what a user would see. The save-load string has
 * three semicolon-separated fields: visibility, event-type filter and file mode. It ties the
 * combos to the stored settings, so tests set it and read it again after changing a combo. The
 * dialog tests click their buttons from a Shown handler because ShowDialog blocks until the dialog
 * closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;

public class LogTests
{
    /// <summary>
    /// Reads a private instance field by name through reflection. A misspelt name makes GetField
    /// return null, so the call throws a NullReferenceException. A wrong T throws an
    /// InvalidCastException.
    /// </summary>
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>A form holding a log control whose window is open, with the stored settings given.</summary>
    private static Log OpenLog(Form form, string saveLoad, Action<Log> before = null)
    {
        // Each test starts from an empty Store.Objects. A GUID-based file name keeps each test's
        // log file apart from the others in the temp folder.
        Store.Objects.Clear();
        Log log = new Log { FilePath = Path.GetTempPath(), FileName = "LogTests" + Guid.NewGuid().ToString("N") };
        // The hook runs before the control joins the form and before SetBasicParametersAndEvetns,
        // so a test can set display flags ahead of both.
        if (before != null)
            before(log);
        form.Controls.Add(log);
        form.Show();
        log.SetBasicParametersAndEvetns(new Model(), new CSLocalization(string.Empty));
        // SaveLoadProperty is set last, after the form is shown and the parameters are set, so its
        // visibility field decides whether the log window is open.
        log.SaveLoadProperty = saveLoad;
        return log;
    }

    private static DataGridView Grid(Log log)
    {
        return Field<DataGridView>(Field<LogForm>(log, "_logForm"), "dataGridView");
    }

    private static string[] Rows(Log log)
    {
        // Each row becomes type:event:colour, built from cells 0 and 2 and the colour name of cell
        // 0's fore colour, e.g. "Error:failed:Red". Cell 1 is left out.
        return Grid(log).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ":" + r.Cells[2].Value + ":" + r.Cells[0].Style.ForeColor.Name).ToArray();
    }

    private static void AddThree(Log log)
    {
        // Adds one event of each of three types, so a type filter has exactly one row per type to
        // keep or drop.
        log.AddEvent(Log.EventType.INFO, string.Empty, "read", string.Empty);
        log.AddEvent(Log.EventType.ERROR, string.Empty, "failed", "why");
        log.AddEvent(Log.EventType.WARNING, string.Empty, "odd", string.Empty);
    }

    [Fact]
    public void LogWindowShowsStartLineThenEventsColouredByType()
    {
        using (Form form = new Form())
        {
            Log log = OpenLog(form, "1;0;0");
            AddThree(log);

            Assert.True(Field<LogForm>(log, "_logForm").Visible);
            string[] rows = Rows(log);
            // Four rows: the Session start line the log adds itself, then the three events in the
            // order they were added.
            Assert.Equal(4, rows.Length);
            // Only the start and the colour of the start line are checked, because the text after
            // its prefix varies.
            Assert.StartsWith("Info:Session start:", rows[0]);
            Assert.EndsWith(":Green", rows[0]);
            Assert.Equal(new[] { "Info:read:Green", "Error:failed:Red", "Warning:odd:Orange" }, rows.Skip(1));
        }
    }

    [Fact]
    public void TypeChoiceVisibilityChoiceAndClearingFollowTheCombos()
    {
        using (Form form = new Form())
        {
            Log log = OpenLog(form, "1;0;0");
            AddThree(log);

            // The combo index equals the EventType value. Choosing ERROR leaves only the error row
            // and writes 2 into the second field of the save-load string.
            Field<ComboBox>(log, "comboBoxEventType").SelectedIndex = (int)Log.EventType.ERROR;
            Assert.Equal(new[] { "Error:failed:Red" }, Rows(log));
            Assert.Equal("1;2;0", log.SaveLoadProperty);

            Field<ComboBox>(log, "comboBoxLogVisibility").SelectedIndex = 0;
            Assert.False(Field<LogForm>(log, "_logForm").Visible);
            Assert.Equal("0;2;0", log.SaveLoadProperty);

            // Index 0 shows every type, as the first test's "1;0;0" showed, so all rows are back
            // before clearing.
            Field<ComboBox>(log, "comboBoxEventType").SelectedIndex = 0;
            // Passing true leaves one row after clearing. Calling with no argument leaves the grid
            // empty.
            log.ClearLogText(true);
            Assert.Single(Rows(log));
            log.ClearLogText();
            Assert.Empty(Rows(log));
        }
    }

    [Fact]
    public void SaveLoadStringSetsTheCombosAndMalformedFormsReadAsDefaults()
    {
        using (Form form = new Form())
        {
            // A non-zero value in every field shows that each field is read into its own combo, in
            // the order visibility, event type, file mode.
            Log log = OpenLog(form, "1;3;1");
            ComboBox[] combos = { Field<ComboBox>(log, "comboBoxLogVisibility"), Field<ComboBox>(log, "comboBoxEventType"), Field<ComboBox>(log, "comboBoxFileMode") };
            // Builds a string in the same form as SaveLoadProperty from the combos' current
            // indices, so the two can be compared directly.
            Func<string> indices = () => string.Join(";", combos.Select(c => c.SelectedIndex));
            Assert.Equal("1;3;1", indices());
            Assert.True(Field<LogForm>(log, "_logForm").Visible);

            // Another count of fields than three sets every combo to 0.
            log.SaveLoadProperty = "1;2";
            Assert.Equal("0;0;0", indices());
            Assert.False(Field<LogForm>(log, "_logForm").Visible);

            // With a malformed string a combo change stores its field alone ...
            combos[0].SelectedIndex = 1;
            // "1;2" had only two fields. After combo 0 changes, the other two fields come out
            // empty rather than being taken from their combos.
            Assert.Equal("1;;", log.SaveLoadProperty);
            log.SaveLoadProperty = "x";
            // "x" has a single field, so changing the file-mode combo fills only the third field.
            combos[2].SelectedIndex = 1;
            Assert.Equal(";;1", log.SaveLoadProperty);

            // ... and such a string loads again, its empty fields as 0.
            log.SaveLoadProperty = "1;;";
            Assert.Equal("1;0;0", indices());
        }
    }

    [Fact]
    public void LogFileHasTheChosenColumnsAndAppendsABlockInAppendMode()
    {
        using (Form form = new Form())
        {
            // File mode 1 with the process GUID and summary columns off and the parent name column
            // on. The window stays hidden because visibility is 0.
            Log log = OpenLog(form, "0;0;1", l => { l.ShowProcessGuid = false; l.ShowParentName = true; l.ShowSummary = false; });
            // Of the extra arguments only "beam" reaches the file, in the parent name column.
            log.AddEvent(Log.EventType.ERROR, "g", "failed", "why", "pg", "beam", "HEA200");
            string file = Path.Combine(log.FilePath, log.FileName + ".csv");
            try
            {
                log.WriteLogFile();
                log.WriteLogFile();
                // One write gives five lines: header, blank, start line, event line, blank. Null
                // marks the start line, whose tail varies and is matched by pattern.
                string[] block = { "Event type;Event;Parent name", "", null, "Error;failed;beam;", "" };
                string[] lines = File.ReadAllLines(file);
                // Two writes in append mode give two five-line blocks, 10 lines in all. i % 5 maps
                // each line to its place in a block.
                Assert.Equal(10, lines.Length);
                for (int i = 0; i < lines.Length; i++)
                {
                    if (block[i % 5] == null)
                        Assert.Matches("^Info;Session start:.*;;$", lines[i]);
                    else
                        Assert.Equal(block[i % 5], lines[i]);
                }

                // Mode 0 overwrites.
                log.SaveLoadProperty = "0;0;0";
                log.WriteLogFile();
                // The overwrite leaves one five-line block rather than adding a third.
                Assert.Equal(5, File.ReadAllLines(file).Length);

                // A file that can't be written is reported, not taken as written.
                log.FilePath = Path.Combine(log.FilePath, Guid.NewGuid().ToString("N"));
                // The subfolder named by a new GUID does not exist. DirectoryNotFoundException
                // derives from IOException, so ThrowsAny accepts it.
                Assert.ThrowsAny<IOException>(() => log.WriteLogFile());
            }
            finally
            {
                // Runs even when an assertion fails, so the temp file does not outlive the test.
                File.Delete(file);
            }
        }
    }

    [Fact]
    public void ChosenRowsSelectTheirObjectsAndZoomToTheFathersOfBooleans()
    {
        using (Form form = new Form())
        {
            Log log = OpenLog(form, "1;0;0");
            Beam beam = new Beam(new Point(0, 0, 0), new Point(3000, 0, 0));
            beam.Profile.ProfileString = "HEA200";
            beam.Insert();
            CutPlane cut = new CutPlane { Father = beam };
            cut.Insert();
            // Events carry the object GUID as text. Two of the rows point at the same cut plane.
            log.AddEvent(Log.EventType.INFO, beam.Identifier.GUID.ToString(), "beam", string.Empty);
            log.AddEvent(Log.EventType.ERROR, cut.Identifier.GUID.ToString(), "cut", string.Empty);
            log.AddEvent(Log.EventType.WARNING, cut.Identifier.GUID.ToString(), "cut again", string.Empty);

            DataGridView grid = Grid(log);
            grid.ClearSelection();
            // Rows 1 to 3 hold the three events. Row 0, the session start line, stays unselected.
            for (int i = 1; i < 4; i++)
                grid.Rows[i].Selected = true;

            ModelObject[] selected = new ModelObjectSelector().GetSelectedObjects().Cast<ModelObject>().ToArray();
            // The two cut rows name one object, so three rows select two objects.
            Assert.Equal(2, selected.Length);
            Assert.Contains(selected, o => o is Beam && o.Identifier.GUID == beam.Identifier.GUID);
            Assert.Contains(selected, o => o is CutPlane && o.Identifier.GUID == cut.Identifier.GUID);
            // The cut plane's father is the beam, so the zoom box equals the beam solid's bounds.
            Solid solid = beam.GetSolid();
            Assert.Equal(solid.MinimumPoint, ViewHandler.LastZoom.MinPoint);
            Assert.Equal(solid.MaximumPoint, ViewHandler.LastZoom.MaxPoint);

            // The row of a plain part leaves the view as it was.
            grid.ClearSelection();
            grid.Rows[1].Selected = true;
            Assert.Equal(solid.MaximumPoint, ViewHandler.LastZoom.MaxPoint);
        }
    }

    [Fact]
    public void MessageDialogReturnsOkWithTheBoxState()
    {
        using (MessageBoxDialog dialog = new MessageBoxDialog { MessageText = "message", EmailText = "mail" })
        {
            // ShowDialog blocks this thread, so the box is ticked and OK is clicked from the Shown
            // event once the dialog is up.
            dialog.Shown += (s, e) =>
            {
                Field<CheckBox>(dialog, "showCheckBox").Checked = true;
                Field<Button>(dialog, "ok_button").PerformClick();
            };
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.True(dialog.CheckShow);
            // MessageText appears in error_label. EmailText is set but not checked.
            Assert.Equal("message", Field<Label>(dialog, "error_label").Text);
        }
    }

    [Fact]
    public void SerialDialogShowsTheSerialWithItsCheckValueAndReturnsThePastedKey()
    {
        using (SerialNumberDialog dialog = new SerialNumberDialog())
        {
            string serialLine = null;
            dialog.Shown += (s, e) =>
            {
                // The serial line is read before the key is pasted and OK is clicked, while the
                // dialog still shows it.
                serialLine = Field<TextBox>(dialog, "TextBox_HDSerial").Text;
                Field<TextBox>(dialog, "licenkey").Text = "PASTED-KEY";
                Field<Button>(dialog, "serialOKButton").PerformClick();
            };
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal("PASTED-KEY", dialog.SerialNumber);

            // The check value is seven times the serial's last four digits.
            Match serial = Regex.Match(serialLine, @" (\d*(\d{4}))-(\d+)$");
            // serialLine is passed as the failure message, so a mismatch prints the text that was
            // read.
            Assert.True(serial.Success, serialLine);
            Assert.Equal(int.Parse(serial.Groups[2].Value) * 7, int.Parse(serial.Groups[3].Value));
        }
    }
}
