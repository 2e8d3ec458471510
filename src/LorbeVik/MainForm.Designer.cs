using System.Windows.Forms;

namespace LorbeVik
{
	public partial class MainForm
	{
		/// <summary>
		/// Creates the dialog's controls on two tab pages, binds the plug-in's attribute keys to
		/// their controls and wires the event handlers. Handlers are wired last, so setting the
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

			this.profileTypeCombo = NewImageCombo(7);
			this.primaryTextBox = new TextBox();
			this.secondaryTextBox = new TextBox();
			this.optionsModeCombo = NewCombo(2);
			this.sourceCombo = NewImageCombo(2);
			this.optionsPanel = new Panel();
			this.extraCheck = new CheckBox();
			this.extraCombo = NewCombo(2);
			this.surfaceCombo = NewImageCombo(4);
			this.surfaceCheck = new CheckBox();
			this.surfaceFlipCheck = new CheckBox();
			this.surfaceTextBox = new TextBox();
			this.cutCheck = new CheckBox();
			this.cutCombo = NewCombo(2);
			this.cutFlagCheck = new CheckBox();
			this.cutTextBox = new TextBox();
			this.invertCheck = new CheckBox();
			this.invertLabel = new Label();
			this.invertCombo = NewCombo(2);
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
			this.runButton = new Button();
			this.offsetGroup = new GroupBox();
			this.offsetXCheck = new CheckBox();
			this.offsetYCheck = new CheckBox();
			this.customOffsetCheck = new CheckBox();
			this.offsetXTextBox = new TextBox();
			this.offsetYTextBox = new TextBox();
			this.offsetZTextBox = new TextBox();
			this.pluginOnSelection = new pelnovel.CreatePluginOnSelectedAdv();

			// general page: the conversion options
			this.generalPage.Text = "General";
			this.generalPage.Name = "generalPage";
			this.invertLabel.Text = "Invert";
			this.invertLabel.AutoSize = true;
			this.optionsPanel.Controls.Add(NewGrid(new Control[] { this.extraCheck, new Label { Text = "Extra", AutoSize = true }, this.extraCombo }));
			this.optionsPanel.AutoSize = true;
			this.optionsPanel.Dock = DockStyle.Fill;
			TableLayoutPanel generalGrid = NewGrid(
				new Control[] { null, new Label { Text = "Profile type", AutoSize = true }, this.profileTypeCombo, this.primaryTextBox, this.secondaryTextBox },
				new Control[] { null, new Label { Text = "Options", AutoSize = true }, this.optionsModeCombo },
				new Control[] { null, new Label { Text = "Source", AutoSize = true }, this.sourceCombo },
				new Control[] { null, null, this.optionsPanel },
				new Control[] { this.surfaceCheck, new Label { Text = "Surface", AutoSize = true }, this.surfaceCombo, this.surfaceTextBox, this.surfaceFlipCheck },
				new Control[] { this.cutCheck, new Label { Text = "Cut", AutoSize = true }, this.cutCombo, this.cutTextBox, this.cutFlagCheck },
				new Control[] { this.invertCheck, this.invertLabel, this.invertCombo },
				new Control[] { null, new Label { Text = "Material", AutoSize = true }, this.materialTextBox, this.materialCatalog },
				new Control[] { null, null, this.elementFilter });
			this.elementFilter.Width = 320;
			this.generalPage.Controls.Add(generalGrid);

			// offset page: where the plug-ins are created on the selected objects
			this.offsetPage.Text = "Create on selected";
			this.offsetPage.Name = "offsetPage";
			this.offsetDirectionCombo.Items.AddRange(new object[] { "+X", "+Y", "+Z", "-X", "-Y", "-Z" });
			this.runButton.Text = "Pick position";
			this.runButton.AutoSize = true;
			this.modeGroup.Text = "Step over";
			this.modeGroup.AutoSize = true;
			this.modeGroup.Dock = DockStyle.Fill;
			this.modeGroup.Controls.Add(NewGrid(
				new Control[] { this.directionCheck, new Label { Text = "Direction", AutoSize = true }, this.offsetDirectionCombo },
				new Control[] { this.stepOverCheck, new Label { Text = "Step over", AutoSize = true }, this.stepOverTextBox },
				new Control[] { null, new Label { Text = "Position", AutoSize = true }, this.positionXTextBox, this.positionYTextBox, this.positionZTextBox, this.runButton }));
			this.offsetGroup.Text = "Offset from part";
			this.offsetGroup.AutoSize = true;
			this.offsetGroup.Dock = DockStyle.Fill;
			this.offsetGroup.Controls.Add(NewGrid(
				new Control[] { this.offsetXCheck, new Label { Text = "X", AutoSize = true }, this.offsetXTextBox },
				new Control[] { this.offsetYCheck, new Label { Text = "Y", AutoSize = true }, this.offsetYTextBox },
				new Control[] { this.customOffsetCheck, new Label { Text = "Z", AutoSize = true }, this.offsetZTextBox }));
			this.pluginOnSelection.PluginName = "LorbeVik";
			this.pluginOnSelection.UsedOn = pelnovel.CreatePluginOnSelectedAdv.ModelObjectTypes.Beams;
			this.pluginOnSelection.Width = 320;
			TableLayoutPanel offsetGrid = NewGrid(
				new Control[] { null, new Label { Text = "Mode", AutoSize = true }, this.offsetModeCombo },
				new Control[] { null, null, this.modeGroup },
				new Control[] { null, null, this.offsetGroup },
				new Control[] { null, null, this.pluginOnSelection });
			this.offsetPage.Controls.Add(offsetGrid);

			// attribute keys of PluginData bound to their controls
			this.SetAttributeName(this.positionXTextBox, "PositionX");
			this.SetAttributeName(this.positionYTextBox, "PositionY");
			this.SetAttributeName(this.positionZTextBox, "PositionZ");
			this.SetAttributeName(this.offsetXTextBox, "OffsetX");
			this.SetAttributeName(this.offsetYTextBox, "OffsetY");
			this.SetAttributeName(this.offsetZTextBox, "OffsetZ");
			this.SetAttributeName(this.materialTextBox, "Material");
			this.SetAttributeName(this.elementFilter, "FilterData", "SaveLoadProperty");

			// the form: settings bar, tabs, then the buttons and the version
			this.mainTabs.Controls.Add(this.generalPage);
			this.mainTabs.Controls.Add(this.offsetPage);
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
			this.ClientSize = new System.Drawing.Size(560, 600);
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
			this.profileTypeCombo.SelectedIndexChanged += new System.EventHandler(this.ThicknessChanged);
			this.optionsModeCombo.SelectedIndexChanged += new System.EventHandler(this.OptionsChanged);
			this.sourceCombo.SelectedIndexChanged += new System.EventHandler(this.SourceChanged);
			this.surfaceCombo.SelectedIndexChanged += new System.EventHandler(this.SurfaceChanged);
			this.cutCombo.SelectedIndexChanged += new System.EventHandler(this.CutChanged);
			this.invertCombo.SelectedIndexChanged += new System.EventHandler(this.MirrorChanged);
			this.offsetModeCombo.SelectedIndexChanged += new System.EventHandler(this.OffsetModeChanged);
			this.offsetDirectionCombo.SelectedIndexChanged += new System.EventHandler(this.OffsetDirectionChanged);
			this.stepOverTextBox.TextChanged += new System.EventHandler(this.StepOverDistanceChanged);
			this.positionXTextBox.TextChanged += new System.EventHandler(this.PositionXChanged);
			this.positionYTextBox.TextChanged += new System.EventHandler(this.PositionYChanged);
			this.positionZTextBox.TextChanged += new System.EventHandler(this.PositionZChanged);
			this.offsetXTextBox.TextChanged += new System.EventHandler(this.OffsetXChanged);
			this.offsetYTextBox.TextChanged += new System.EventHandler(this.OffsetYChanged);
			this.offsetZTextBox.TextChanged += new System.EventHandler(this.OffsetZChanged);
			this.runButton.Click += new System.EventHandler(this.RunClicked);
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
			var grid = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 6, RowCount = rows.Length };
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
