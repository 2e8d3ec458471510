using System.Windows.Forms;

namespace LorbeVik
{
	public partial class MainForm
	{
		/// <summary>
		/// Creates the dialog's controls on its tab pages, binds each of the plug-in's attribute keys
		/// (PluginData) to one control and wires the event handlers. Label and tab texts are keys of
		/// the translation file. Handlers are wired last, so setting the
		/// first values does not run them before every control exists.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.helpProvider = new HelpProvider();
			this.mainLayout = new TableLayoutPanel();
			this.footerLayout = new TableLayoutPanel();
			this.mainTabs = new TabControl();
			this.generalPage = new TabPage();
			this.offsetPage = new TabPage();
			this.saveLoad = new Tekla.Structures.Dialog.UIControls.SaveLoad();
			this.buttonBar = new Tekla.Structures.Dialog.UIControls.OkApplyModifyGetOnOffCancel();
			this.versionLabel = new Label();

			this.polyEdgeTypeCombo = NewImageCombo(7);
			this.chamferXTextBox = new TextBox();
			this.chamferYTextBox = new TextBox();
			this.bentCombo = NewCombo(2);
			this.rectangularTypeCombo = NewImageCombo(2);
			this.bentRadiusPanel = new Panel();
			this.bentRadiusCheck = new CheckBox();
			this.bentRadiusModeCombo = NewCombo(2);
			this.cornerDetailCombo = NewImageCombo(4);
			this.cornerDetailCheck = new CheckBox();
			this.surfaceFlipCheck = new CheckBox();
			this.cornerOverlapTextBox = new TextBox();
			this.bentCutCheck = new CheckBox();
			this.bentCutCombo = NewCombo(2);
			this.cutFlagCheck = new CheckBox();
			this.cutTextBox = new TextBox();
			this.placingCheck = new CheckBox();
			this.placingLabel = new Label();
			this.placingCombo = NewCombo(4);
			this.materialTextBox = new TextBox();
			this.materialCatalog = new Tekla.Structures.Dialog.UIControls.MaterialCatalog();
			this.elementFilter = new pelnovel.Filter();

			this.offsetModeCombo = NewCombo(2);
			this.modeGroup = new GroupBox();
			this.directionCheck = new CheckBox();
			this.offsetDirectionCombo = NewCombo(0);
			this.stepOverCheck = new CheckBox();
			this.stepOverTextBox = new TextBox();
			this.positionXTextBox = new TextBox();
			this.positionYTextBox = new TextBox();
			this.positionZTextBox = new TextBox();
			this.pickPositionButton = new Button();
			this.offsetGroup = new GroupBox();
			this.offsetXCheck = new CheckBox();
			this.offsetYCheck = new CheckBox();
			this.customOffsetCheck = new CheckBox();
			this.offsetXTextBox = new TextBox();
			this.offsetYTextBox = new TextBox();
			this.offsetZTextBox = new TextBox();
			this.pluginOnSelection = new pelnovel.CreatePluginOnSelectedAdv();
			TextBox bentRadiusTextBox = new TextBox();

			// general page: the conversion options
			this.generalPage.Text = "albl_General";
			this.generalPage.Name = "generalPage";
			this.placingLabel.Text = "placing";
			this.placingLabel.AutoSize = true;
			this.bentRadiusPanel.Controls.Add(NewGrid(new Control[] { this.bentRadiusCheck, NewLabel("BentRadius"), this.bentRadiusModeCombo, bentRadiusTextBox }));
			this.bentRadiusPanel.AutoSize = true;
			TableLayoutPanel generalGrid = NewGrid(
				new Control[] { null, NewLabel("polyEdgeType"), this.polyEdgeTypeCombo, this.chamferXTextBox, this.chamferYTextBox },
				new Control[] { null, NewLabel("bent"), this.bentCombo },
				new Control[] { null, NewLabel("rectType"), this.rectangularTypeCombo },
				new Control[] { this.bentRadiusPanel },
				new Control[] { this.cornerDetailCheck, NewLabel("cornerDetail"), this.cornerDetailCombo, this.cornerOverlapTextBox, this.surfaceFlipCheck },
				new Control[] { this.bentCutCheck, NewLabel("bentCut"), this.bentCutCombo, this.cutTextBox, this.cutFlagCheck },
				new Control[] { this.placingCheck, this.placingLabel, this.placingCombo },
				new Control[] { null, NewLabel("Material"), this.materialTextBox, this.materialCatalog },
				new Control[] { this.elementFilter });
			this.generalPage.Controls.Add(generalGrid);

			// offset page: where the plug-ins are created on the selected objects
			this.offsetPage.Text = "albl_Create_on_selected";
			this.offsetPage.Name = "offsetPage";
			this.offsetDirectionCombo.Items.AddRange(new object[] { "+X", "+Y", "+Z", "-X", "-Y", "-Z" });
			this.pickPositionButton.Text = "albl_Pick_position";
			this.pickPositionButton.AutoSize = true;
			this.modeGroup.Text = "albl_Step_over";
			this.modeGroup.Size = new System.Drawing.Size(620, 130);
			this.modeGroup.Controls.Add(NewGrid(
				new Control[] { this.directionCheck, NewLabel("Direction"), this.offsetDirectionCombo },
				new Control[] { this.stepOverCheck, NewLabel("DistanceOffset"), this.stepOverTextBox },
				new Control[] { null, NewLabel("PositionX"), this.positionXTextBox, this.positionYTextBox, this.positionZTextBox, this.pickPositionButton }));
			this.offsetGroup.Text = "albl_Offset_from_part";
			this.offsetGroup.Size = new System.Drawing.Size(620, 110);
			this.offsetGroup.Controls.Add(NewGrid(
				new Control[] { this.offsetXCheck, NewLabel("OffsetX"), this.offsetXTextBox },
				new Control[] { this.offsetYCheck, NewLabel("OffsetY"), this.offsetYTextBox },
				new Control[] { this.customOffsetCheck, NewLabel("OffsetZ"), this.offsetZTextBox }));
			this.pluginOnSelection.PluginName = "LorbeVik";
			this.pluginOnSelection.UsedOn = pelnovel.CreatePluginOnSelectedAdv.ModelObjectTypes.Beams;
			TableLayoutPanel offsetGrid = NewGrid(
				new Control[] { null, NewLabel("Position"), this.offsetModeCombo },
				new Control[] { this.modeGroup },
				new Control[] { this.offsetGroup },
				new Control[] { this.pluginOnSelection });
			this.offsetPage.Controls.Add(offsetGrid);
			this.stepOverTextBox.Text = "500";

			// attribute keys of PluginData bound to their controls
			this.SetAttributeName(this.positionXTextBox, "PositionX");
			this.SetAttributeName(this.positionYTextBox, "PositionY");
			this.SetAttributeName(this.positionZTextBox, "PositionZ");
			this.SetAttributeName(this.offsetXTextBox, "OffsetX");
			this.SetAttributeName(this.offsetYTextBox, "OffsetY");
			this.SetAttributeName(this.offsetZTextBox, "OffsetZ");
			this.SetAttributeName(this.materialTextBox, "Material");
			this.SetAttributeName(this.elementFilter, "FilterData", "SaveLoadProperty");
			this.SetAttributeName(this.polyEdgeTypeCombo, "polyEdgeType");
			this.SetAttributeName(this.chamferXTextBox, "chamferX");
			this.SetAttributeName(this.chamferYTextBox, "chamferY");
			this.SetAttributeName(this.bentCombo, "bent");
			this.SetAttributeName(this.rectangularTypeCombo, "rectType");
			this.SetAttributeName(this.bentRadiusModeCombo, "BentRadius");
			this.SetAttributeName(bentRadiusTextBox, "BentRadiusValue");
			this.SetAttributeName(this.cornerDetailCombo, "cornerDetail");
			this.SetAttributeName(this.cornerOverlapTextBox, "cornerOverlap");
			this.SetAttributeName(this.bentCutCombo, "bentCut");
			this.SetAttributeName(this.placingCombo, "placing");
			this.SetAttributeName(this.offsetModeCombo, "Position");
			this.SetAttributeName(this.offsetDirectionCombo, "Direction");
			this.SetAttributeName(this.stepOverTextBox, "DistanceOffset");

			// the form: settings bar, tabs, then the buttons and the version
			this.mainTabs.Controls.Add(this.generalPage);
			this.mainTabs.Controls.Add(this.offsetPage);
			// the other keys, each on a row of its own: "key" is a text box, "key:n" a list of n choices
			this.mainTabs.Controls.Add(NewPage("albl_Parts", "PlatePrefix", "Name", "Class", "PartPref", "PartStNum", "AssemblyPref", "AssemblyStNum",
				"copyOrEmptyP:2", "copyOrEmptyA:2", "copyWeldedP:2", "copyAttachedP:2", "CopyHoles:2", "CreateAsm:2", "Configuration"));
			this.mainTabs.Controls.Add(NewPage("albl_Welds", "SizeAb", "SizeBel", "TypeAb", "TypeBel", "AngleAb", "AngleBel", "ContourAb", "ContourBel",
				"FinishAb", "FinishBel", "LengthAb", "LengthBel", "PitchAb", "PitchBel", "PrefixAb", "PrefixBel", "Around:2", "Shop:2", "Stitch:2",
				"RootFace", "RefText", "EffThroat", "RootOpen"));
			this.mainTabs.Controls.Add(NewPage("albl_Attributes", "ProfileUDA", "PartPosUDA", "AsmPosUDA", "Par1UDA", "Par2UDA", "Par3UDA", "Par4UDA",
				"Par5UDA", "Par6UDA", "Par7UDA", "Par8UDA", "Par9UDA", "Par10UDA"));
			this.mainTabs.Dock = DockStyle.Fill;
			this.saveLoad.Dock = DockStyle.Fill;
			this.buttonBar.Dock = DockStyle.Fill;
			this.versionLabel.AutoSize = true;
			this.versionLabel.Anchor = AnchorStyles.Right;
			this.footerLayout.Dock = DockStyle.Fill;
			this.footerLayout.AutoSize = true;
			this.footerLayout.ColumnCount = 2;
			this.footerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.footerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.footerLayout.Controls.Add(this.buttonBar, 0, 0);
			this.footerLayout.Controls.Add(this.versionLabel, 1, 0);
			this.mainLayout.Dock = DockStyle.Fill;
			this.mainLayout.ColumnCount = 1;
			this.mainLayout.RowCount = 3;
			this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
			this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
			this.mainLayout.Controls.Add(this.saveLoad, 0, 0);
			this.mainLayout.Controls.Add(this.mainTabs, 0, 1);
			this.mainLayout.Controls.Add(this.footerLayout, 0, 2);
			this.Controls.Add(this.mainLayout);
			this.ClientSize = new System.Drawing.Size(660, 560);
			this.Name = "MainForm";
			this.Text = "LorbeVik";

			// handlers
			this.buttonBar.OkClicked += new System.EventHandler(this.ApplyAndClose);
			this.buttonBar.ApplyClicked += new System.EventHandler(this.ApplyClicked);
			this.buttonBar.ModifyClicked += new System.EventHandler(this.ModifyClicked);
			this.buttonBar.GetClicked += new System.EventHandler(this.GetClicked);
			this.buttonBar.OnOffClicked += new System.EventHandler(this.ToggleSelectionClicked);
			this.buttonBar.CancelClicked += new System.EventHandler(this.CloseClicked);
			this.materialCatalog.SelectionDone += new System.EventHandler(this.MaterialSelected);
			this.polyEdgeTypeCombo.SelectedIndexChanged += new System.EventHandler(this.PolyEdgeTypeChanged);
			this.bentCombo.SelectedIndexChanged += new System.EventHandler(this.BentChanged);
			this.rectangularTypeCombo.SelectedIndexChanged += new System.EventHandler(this.RectangularTypeChanged);
			this.cornerDetailCombo.SelectedIndexChanged += new System.EventHandler(this.CornerDetailChanged);
			this.bentCutCombo.SelectedIndexChanged += new System.EventHandler(this.BentCutChanged);
			this.placingCombo.SelectedIndexChanged += new System.EventHandler(this.PlacingChanged);
			this.offsetModeCombo.SelectedIndexChanged += new System.EventHandler(this.OffsetModeChanged);
			this.offsetDirectionCombo.SelectedIndexChanged += new System.EventHandler(this.OffsetDirectionChanged);
			this.stepOverTextBox.TextChanged += new System.EventHandler(this.StepOverDistanceChanged);
			this.positionXTextBox.TextChanged += new System.EventHandler(this.PositionXChanged);
			this.positionYTextBox.TextChanged += new System.EventHandler(this.PositionYChanged);
			this.positionZTextBox.TextChanged += new System.EventHandler(this.PositionZChanged);
			this.offsetXTextBox.TextChanged += new System.EventHandler(this.OffsetXChanged);
			this.offsetYTextBox.TextChanged += new System.EventHandler(this.OffsetYChanged);
			this.offsetZTextBox.TextChanged += new System.EventHandler(this.OffsetZChanged);
			this.pickPositionButton.Click += new System.EventHandler(this.PickPositionClicked);
		}

		/// <summary>A page with one row a key: its label, and the control bound to it.</summary>
		private TabPage NewPage(string text, params string[] keys)
		{
			var page = new TabPage(text);
			var rows = new Control[keys.Length][];
			for (int i = 0; i < keys.Length; i++)
			{
				string[] key = keys[i].Split(':');
				Control control = key.Length > 1 ? (Control)NewCombo(int.Parse(key[1])) : new TextBox();
				control.Name = key[0];
				this.SetAttributeName(control, key[0]);
				rows[i] = new Control[] { null, NewLabel(key[0]), control };
			}
			page.Controls.Add(NewGrid(rows));
			return page;
		}

		private static Label NewLabel(string text)
		{
			return new Label { Text = text, AutoSize = true };
		}

		/// <summary>A drop-down list with numbered items, the first one selected.</summary>
		private static ComboBox NewCombo(int count)
		{
			return FillCombo(new ComboBox(), count);
		}

		private static pelnovel.ImageListComboBox NewImageCombo(int count)
		{
			return FillCombo(new pelnovel.ImageListComboBox(), count);
		}

		private static T FillCombo<T>(T combo, int count) where T : ComboBox
		{
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			for (int i = 0; i < count; i++)
				combo.Items.Add(i.ToString());
			if (count > 0)
				combo.SelectedIndex = 0;
			return combo;
		}

		/// <summary>A grid with one row per array: a check box, a label, then the inputs.</summary>
		private static TableLayoutPanel NewGrid(params Control[][] rows)
		{
			var grid = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoScroll = true, ColumnCount = 6, RowCount = rows.Length };
			for (int column = 0; column < 6; column++)
				grid.ColumnStyles.Add(column == 0 ? new ColumnStyle(SizeType.Absolute, 24F) : new ColumnStyle(SizeType.AutoSize));
			for (int row = 0; row < rows.Length; row++)
			{
				for (int column = 0; column < rows[row].Length; column++)
				{
					if (rows[row][column] != null)
						grid.Controls.Add(rows[row][column], column, row);
				}
				Control last = rows[row][rows[row].Length - 1];
				if (last is GroupBox || last is Panel || last is UserControl)
					grid.SetColumnSpan(last, 6 - (rows[row].Length - 1));
			}
			return grid;
		}
	}
}
