/*
 * A plugin dialog for Tekla Structures that gathers profile, offset, position, bent and material
 * settings and lets the base form apply or read them. The constructor builds the controls, sets
 * the starting combo indexes and defaults on pluginOnSelection, then applies help, localization
 * and the version text. The button bar handlers pass Apply, Modify, Get, ToggleSelection and Close
 * through to the base form. Each combo change re-runs UpdateControlStates, which works out every
 * enabled and visible flag from the current selections. Each numeric text box change is parsed and
 * copied straight into a matching property of pluginOnSelection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using pelnovel;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Dialog;
using Tekla.Structures.Dialog.UIControls;
using Tekla.Structures.Model.UI;
using System.Collections.Generic;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace LorbeVik
{
	public partial class MainForm : PluginFormBase
	{
		/// <summary>
		/// Created in the constructor, which calls Localize on the whole form once.
		/// </summary>
		private CSLocalization localization;  //localization

		/// <summary>
		/// Container for the designer-created components; Dispose releases it only when disposing
		/// is true.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel mainLayout;
		private System.Windows.Forms.TableLayoutPanel footerLayout;
		private System.Windows.Forms.TabControl mainTabs;
		private System.Windows.Forms.TabPage generalPage;
		private System.Windows.Forms.TabPage offsetPage;
		private Tekla.Structures.Dialog.UIControls.OkApplyModifyGetOnOffCancel buttonBar;
		private System.Windows.Forms.TabControl innerTabs;
		private System.Windows.Forms.TabPage profilePage;
		private System.Windows.Forms.Label profileLabel;
		private System.Windows.Forms.CheckBox profileCheck;
		private System.Windows.Forms.ComboBox offsetModeCombo;
		private System.Windows.Forms.Label offsetModeLabel;
		private System.Windows.Forms.CheckBox offsetXCheck;
		private System.Windows.Forms.TextBox offsetZTextBox;
		private System.Windows.Forms.CheckBox offsetYCheck;
		private System.Windows.Forms.TextBox offsetYTextBox;
		private System.Windows.Forms.Label offsetZLabel;
		private System.Windows.Forms.CheckBox customOffsetCheck;
		private System.Windows.Forms.TextBox offsetXTextBox;
		private System.Windows.Forms.Label offsetXLabel;
		private System.Windows.Forms.TextBox stepOverTextBox;
		private System.Windows.Forms.CheckBox stepOverCheck;
		private System.Windows.Forms.Label stepOverLabel;
		private System.Windows.Forms.TabPage previewPage;
		private System.Windows.Forms.PictureBox previewPicture;
		private System.Windows.Forms.Label previewLabelOne;
		private System.Windows.Forms.Label previewLabelTwo;
		private System.Windows.Forms.TabPage directionPage;
		private System.Windows.Forms.TextBox directionTextBox;
		private System.Windows.Forms.Label directionLabelOne;
		private System.Windows.Forms.Label directionLabelTwo;
		private System.Windows.Forms.CheckBox directionCheckOne;
		private System.Windows.Forms.Label directionLabel;
		private System.Windows.Forms.CheckBox directionCheckTwo;
		private System.Windows.Forms.TextBox directionTextBoxTwo;
		private System.Windows.Forms.CheckBox directionCheckThree;
		private System.Windows.Forms.TextBox directionTextBoxThree;
		private System.Windows.Forms.Label directionLabelThree;
		private System.Windows.Forms.Label directionLabelFour;
		private System.Windows.Forms.Label directionLabelFive;
		private System.Windows.Forms.CheckBox directionCheckFour;
		private System.Windows.Forms.TextBox directionTextBoxFour;
		private System.Windows.Forms.CheckBox directionCheckFive;
		private System.Windows.Forms.TextBox directionTextBoxFive;
		private System.Windows.Forms.CheckBox directionCheckSix;
		private System.Windows.Forms.TextBox directionTextBoxSix;
		private System.Windows.Forms.CheckBox optionCheckSeven;
		private System.Windows.Forms.TextBox optionTextBoxSeven;
		private System.Windows.Forms.CheckBox optionCheckEight;
		private System.Windows.Forms.TextBox optionTextBoxEight;
		private System.Windows.Forms.CheckBox optionCheckNine;
		private System.Windows.Forms.TextBox optionTextBoxNine;
		private System.Windows.Forms.CheckBox optionCheckTen;
		private System.Windows.Forms.TextBox optionTextBoxTen;
		private System.Windows.Forms.CheckBox optionCheckEleven;
		private System.Windows.Forms.TextBox optionTextBoxEleven;
		private System.Windows.Forms.CheckBox optionCheckTwelve;
		private System.Windows.Forms.TextBox optionTextBoxTwelve;
		private System.Windows.Forms.CheckBox optionCheckThirteen;
		private System.Windows.Forms.TextBox optionTextBoxThirteen;
		private System.Windows.Forms.GroupBox firstGroup;
		private System.Windows.Forms.GroupBox secondGroup;
		private System.Windows.Forms.CheckBox directionCheck;
		private System.Windows.Forms.ComboBox offsetDirectionCombo;
		private System.Windows.Forms.CheckBox thirdCheck;
		private System.Windows.Forms.ComboBox thirdCombo;
		private System.Windows.Forms.Label thirdLabel;
		private System.Windows.Forms.TabPage thirdPage;
		private System.Windows.Forms.TextBox thirdTextBox;
		private System.Windows.Forms.CheckBox fourthCheck;
		private System.Windows.Forms.Label fourthLabel;
		private System.Windows.Forms.CheckBox fifthCheck;
		private System.Windows.Forms.TextBox fifthTextBox;
		private System.Windows.Forms.Label sixthLabel;
		private System.Windows.Forms.CheckBox sixthCheck;
		private System.Windows.Forms.ImageList sixthImageList;
		private System.Windows.Forms.CheckBox seventhCheck;
		private System.Windows.Forms.TextBox seventhTextBox;
		private System.Windows.Forms.CheckBox eighthCheck;
		private System.Windows.Forms.TextBox eighthTextBox;
		private System.Windows.Forms.CheckBox ninthCheck;
		private System.Windows.Forms.Label ninthLabel;
		private System.Windows.Forms.Label tenthLabel;
		private System.Windows.Forms.CheckBox tenthCheck;
		private System.Windows.Forms.ImageList tenthImageList;
		private System.Windows.Forms.CheckBox eleventhCheck;
		private System.Windows.Forms.Label eleventhLabel;
		private System.Windows.Forms.CheckBox twelfthCheck;
		private System.Windows.Forms.ImageList twelfthImageList;
		private System.Windows.Forms.CheckBox thirteenthCheck;
		private System.Windows.Forms.TextBox thirteenthTextBox;
		private System.Windows.Forms.CheckBox fourteenthCheck;
		private System.Windows.Forms.Label fourteenthLabel;
		private System.Windows.Forms.TextBox fifteenthTextBox;
		private System.Windows.Forms.CheckBox fifteenthCheck;
		private System.Windows.Forms.TextBox sixteenthTextBox;
		private System.Windows.Forms.CheckBox sixteenthCheck;
		private System.Windows.Forms.CheckBox seventeenthCheck;
		private System.Windows.Forms.Label seventeenthLabel;
		private System.Windows.Forms.TextBox seventeenthTextBox;
		private System.Windows.Forms.TextBox eighteenthTextBox;
		private System.Windows.Forms.CheckBox eighteenthCheck;
		private System.Windows.Forms.TextBox nineteenthTextBox;
		private System.Windows.Forms.CheckBox nineteenthCheck;
		private System.Windows.Forms.Label nineteenthLabel;
		private System.Windows.Forms.Label twentiethLabel;
		private System.Windows.Forms.CheckBox twentiethCheck;
		private System.Windows.Forms.ImageList twentiethImageList;
		private System.Windows.Forms.CheckBox twentyFirstCheck;
		private System.Windows.Forms.Label twentyFirstLabel;
		private System.Windows.Forms.ImageList twentySecondImageList;
		private System.Windows.Forms.Label twentySecondLabel;
		private System.Windows.Forms.TextBox twentySecondTextBox;
		private System.Windows.Forms.CheckBox twentyThirdCheck;
		private System.Windows.Forms.Label twentyThirdLabel;
		private System.Windows.Forms.ComboBox twentyFourthCombo;
		private System.Windows.Forms.CheckBox twentyFourthCheck;
		private System.Windows.Forms.CheckBox twentyFifthCheck;
		private System.Windows.Forms.Label twentyFifthLabel;
		private System.Windows.Forms.TextBox twentyFifthTextBox;
		private System.Windows.Forms.CheckBox twentySixthCheck;
		private System.Windows.Forms.Label twentySixthLabel;
		private System.Windows.Forms.TextBox twentySixthTextBox;
		private System.Windows.Forms.CheckBox twentySeventhCheck;
		private System.Windows.Forms.Label twentySeventhLabel;
		private System.Windows.Forms.TextBox twentySeventhTextBox;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.CheckBox twentyEighthCheck;
		private System.Windows.Forms.ComboBox twentyEighthCombo;
		private System.Windows.Forms.Label twentyEighthLabel;
		private System.Windows.Forms.TextBox twentyEighthTextBox;
		private System.Windows.Forms.CheckBox twentyNinthCheck;
		private System.Windows.Forms.Label twentyNinthLabel;
		private ImageListComboBox firstImageCombo;
		private ImageListComboBox secondImageCombo;
		private ImageListComboBox thirdImageCombo;
		private ImageListComboBox fourthImageCombo;
		private ImageListComboBox fifthImageCombo;
		private ImageListComboBox sixthImageCombo;
		private ImageListComboBox seventhImageCombo;
		private ImageListComboBox eighthImageCombo;
		private Tekla.Structures.Dialog.UIControls.SaveLoad saveLoad;
		private System.Windows.Forms.HelpProvider helpProvider;
		private ImageListComboBox rectangularTypeCombo;
		private System.Windows.Forms.ImageList sourceImageList;
		private System.Windows.Forms.ImageList surfaceImageList;
		private CheckBox cornerDetailCheck;
		private CheckBox surfaceFlipCheck;
		private TextBox cornerOverlapTextBox;
		private ImageListComboBox cornerDetailCombo;
		private ComboBox surfaceModeCombo;
		private ComboBox surfaceSideCombo;
		private CheckBox surfaceCheckTwo;
		private CheckBox surfaceCheckThree;
		private Label surfaceLabelOne;
		private Label surfaceLabelTwo;
		private GroupBox surfaceGroup;
		private GroupBox sideGroup;
		private GroupBox cutGroup;
		private GroupBox limitGroup;
		private ComboBox limitModeCombo;
		private ComboBox limitSideCombo;
		private Label limitLabelOne;
		private Label limitLabelTwo;
		private Label limitLabelThree;
		private TextBox materialTextBox;
		private CheckBox limitCheckOne;
		private CheckBox limitCheckTwo;
		private TextBox limitTextBoxOne;
		private TextBox limitTextBoxTwo;
		private Label limitLabelFour;
		private CheckBox limitCheckThree;
		private CheckBox limitCheckFour;
		private TextBox limitTextBoxThree;
		private TextBox limitTextBoxFour;
		private CheckBox limitCheckFive;
		private CheckBox limitCheckSix;
		private Label limitLabelFive;
		private TextBox limitTextBoxFive;
		/// <summary>
		/// MaterialSelected copies its SelectedMaterial into materialTextBox.
		/// </summary>
		private MaterialCatalog materialCatalog;
		private CheckBox materialCheck;
		private Label materialLabel;
		private TextBox materialTextBoxTwo;
		private Label materialLabelTwo;
		/// <summary>
		/// Element filter field of the pelnovel library.
		/// </summary>
		private pelnovel.Filter elementFilter;
		private CheckBox bentRadiusCheck;
		private ComboBox bentRadiusModeCombo;
		private Label extraLabel;
		private ComboBox bentCombo;
		private CheckBox optionsCheck;
		private Label optionsLabel;
		private Button pickPositionButton;
		private GroupBox modeGroup;
		private TextBox positionXTextBox;
		private Label positionXLabel;
		private CheckBox positionCheckOne;
		private CheckBox positionCheckTwo;
		private TextBox positionYTextBox;
		private Label positionYLabel;
		private TextBox positionZTextBox;
		private CheckBox positionCheckThree;
		private Label positionZLabel;
		private GroupBox offsetGroup;
		/// <summary>
		/// Receives the offset, position, step-over, direction and offset-mode values as the user
		/// edits them, without waiting for Apply.
		/// </summary>
		private CreatePluginOnSelectedAdv pluginOnSelection;
		private GroupBox stepGroup;
		private CheckBox bentCutCheck;
		private ComboBox bentCutCombo;
		private TextBox cutTextBox;
		private CheckBox cutFlagCheck;
		private Label cutLabel;
		private Panel bentRadiusPanel;
		private CheckBox panelCheck;
		private ImageList panelImageList;
		private Label panelLabelOne;
		private Label panelLabelTwo;
		private ImageListComboBox polyEdgeTypeCombo;
		private TextBox chamferXTextBox;
		private TextBox chamferYTextBox;
		private CheckBox primaryCheck;
		private CheckBox secondaryCheck;
		private ComboBox placingCombo;
		private CheckBox placingCheck;
		private Label placingLabel;

		public MainForm()
		{
			// Must run first, since every control field used below is created here and would still
			// be null before it.
			InitializeComponent();

			// Set directly on pluginOnSelection, not through stepOverTextBox, so it holds 500 only
			// until StepOverDistanceChanged parses that box on its next edit.
			pluginOnSelection.StepOverDistance = 500;
			offsetModeCombo.SelectedIndex = 0;
			offsetDirectionCombo.SelectedIndex = 0;
			// Called after both combo indexes are set to 0, so the first enabled states match
			// those selections and not the designer defaults.
			UpdateControlStates();
			
			new UIPosition(this, true);

			//help
			new UIHelp(this, helpProvider, saveLoad, "Profile_To_Drawing_Net");

			//localization			
			localization = new CSLocalization("LorbeVik.MainForm");
			// Runs after InitializeComponent, so every control to translate already exists.
			localization.Localize(this);

			// Set after Localize, so this version text is what the label keeps.
			this.versionLabel.Text = Constants.GetProtectedVersion();
		}
		#region EVENTS
		/// <summary>
		/// Apply runs before Close, so the values are read while the form and its controls are
		/// still open.
		/// </summary>
		private void ApplyAndClose(object sender, System.EventArgs e)
		{
			this.Apply();
			this.Close();
		}

		private void ApplyClicked(object sender, System.EventArgs e)
		{
			this.Apply();
		}
		/// <summary>
		/// Forwards to the base form's Modify, as ApplyClicked does for Apply.
		/// </summary>
		private void ModifyClicked(object sender, System.EventArgs e)
		{
			this.Modify();
		}
		/// <summary>
		/// Calls the base form's Get directly.
		/// </summary>
		private void GetClicked(object sender, System.EventArgs e)
		{
			base.Get();
		}
		/// <summary>
		/// Calls the base form's ToggleSelection directly.
		/// </summary>
		private void ToggleSelectionClicked(object sender, System.EventArgs e)
		{
			base.ToggleSelection();
		}
		private void CloseClicked(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#endregion

		/// <summary>
		/// Rebuilds every enabled and visible flag from the selected indexes of polyEdgeTypeCombo,
		/// bentCombo, offsetModeCombo, rectangularTypeCombo and cornerDetailCombo. It keeps no
		/// state of its own, so calling it again with the same selections gives the same result.
		/// Example: bent 1, rectangular type 2, corner detail 3 hides the bent radius panel,
		/// enables the corner detail combo and enables the flip and overlap inputs.
		/// </summary>
		private void UpdateControlStates()
        {
			// Chamfer X is enabled only for edge types 1, 2, 3, 5 and 6. Chamfer Y is enabled only
			// for the subset 1, 5 and 6, so it is never enabled without chamfer X.
			chamferXTextBox.Enabled = new List<int> { 1, 2, 3, 5, 6 }.Contains(polyEdgeTypeCombo.SelectedIndex);
			chamferYTextBox.Enabled = new List<int> { 1, 5, 6 }.Contains(polyEdgeTypeCombo.SelectedIndex);
			// This is only a first value. When bent is not 0, the rectangular type check further
			// down overwrites both Enabled and Visible of this panel.
			bentRadiusPanel.Enabled = bentCombo.SelectedIndex != 0;
			// Only index 1 enables the custom offset inputs and disables step-over; any other
			// index, including -1 when nothing is selected, does the reverse.
			if (offsetModeCombo.SelectedIndex == 1)
            {
				customOffsetCheck.Enabled = true;
				offsetYCheck.Enabled = true;
				offsetXCheck.Enabled = true;
				offsetXTextBox.Enabled = true;
				offsetYTextBox.Enabled = true;
				offsetZTextBox.Enabled = true;
				stepOverCheck.Enabled = false;
				stepOverTextBox.Enabled = false;
			}
            else
            {
				customOffsetCheck.Enabled = false;
				offsetYCheck.Enabled = false;
				offsetXCheck.Enabled = false;
				offsetXTextBox.Enabled = false;
				offsetYTextBox.Enabled = false;
				offsetZTextBox.Enabled = false;
				stepOverCheck.Enabled = true;
				stepOverTextBox.Enabled = true;
			}
			// Bent 0 enables the bent cut and placing controls and disables every rectangular type
			// and corner detail control. Any other value swaps the two sets.
			if (bentCombo.SelectedIndex == 0)
            {
				// This branch disables the bent radius check and mode but leaves
				// bentRadiusPanel.Visible as it was, so a panel shown earlier stays visible here,
				// only disabled by the line near the top.
				bentRadiusCheck.Enabled = false;
				bentRadiusModeCombo.Enabled = false;
				bentCutCheck.Enabled = true;
				bentCutCombo.Enabled = true;
				cutFlagCheck.Enabled = true;
				cutTextBox.Enabled = true;
				cornerDetailCombo.Enabled = false;
				rectangularTypeCombo.Enabled = false;
				cornerOverlapTextBox.Enabled = false;
				cornerDetailCheck.Enabled = false;
				surfaceFlipCheck.Enabled = false;
				placingCheck.Enabled = true;
				placingLabel.Enabled = true;
				placingCombo.Enabled = true;
			}
            else
            {
				// In this branch the placing and bent cut controls are always disabled, whatever
				// the rectangular type is.
				placingCheck.Enabled = false;
				placingLabel.Enabled = false;
				placingCombo.Enabled = false;

				bentCutCheck.Enabled = false;
				bentCutCombo.Enabled = false;
				cutFlagCheck.Enabled = false;
				cutTextBox.Enabled = false;
				// Rectangular type 0 shows and enables the bent radius panel and mode. Any other
				// type hides and disables them.
				if(rectangularTypeCombo.SelectedIndex == 0)
                {
					bentRadiusCheck.Enabled = true;
					bentRadiusModeCombo.Enabled = true;
					// Visible and Enabled are set together, so the panel is never shown here while
					// disabled.
					bentRadiusPanel.Visible = true;
					bentRadiusPanel.Enabled = true;
				}
                else
                {
					bentRadiusCheck.Enabled = false;
					bentRadiusModeCombo.Enabled = false;
					bentRadiusPanel.Visible = false;
					bentRadiusPanel.Enabled = false;
				}
				// With bent not 0 the rectangular type combo is always enabled, so the user can
				// still change the type that decides the rest of this branch.
				rectangularTypeCombo.Enabled = true;
				// This is overwritten a few lines below, so the corner detail combo state decides
				// the final value.
				surfaceFlipCheck.Enabled = true;
				// The corner detail only applies when the rectangular type is not index 0.
				cornerDetailCombo.Enabled = rectangularTypeCombo.SelectedIndex != 0;
				// The flip and overlap inputs are enabled only when the corner detail combo is enabled
				// and its index is 2 or higher. Indexes 0 and 1 take no extra input.
				if (cornerDetailCombo.SelectedIndex == 0 || cornerDetailCombo.SelectedIndex == 1 || !cornerDetailCombo.Enabled)
				{
					surfaceFlipCheck.Enabled = false;
					cornerOverlapTextBox.Enabled = false;
				}
				else
				{
					surfaceFlipCheck.Enabled = true;
					cornerOverlapTextBox.Enabled = true;
				}
			}
			// Index 0 disables offsetGroup and enables the mode group and offset direction
			// controls; any other index swaps them. With index 1 this agrees with the earlier
			// offset block, which enabled the offset inputs.
			if (offsetModeCombo.SelectedIndex == 0)
			{
				offsetGroup.Enabled = false;
				modeGroup.Enabled = true;
				offsetDirectionCombo.Enabled = true;
				directionCheck.Enabled = true;
			}
            else
            {
				offsetGroup.Enabled = true;
				modeGroup.Enabled = false;
				offsetDirectionCombo.Enabled = false;
				directionCheck.Enabled = false;
			}
		}

        /// <summary>
        /// Copies the catalog's material name into the text box, then gives that text box the focus
        /// with Control.Select.
        /// </summary>
        private void MaterialSelected(object sender, EventArgs e)
        {
			materialTextBox.Text = materialCatalog.SelectedMaterial;
			materialTextBox.Select();
		}

        /// <summary>
        /// Combo changes only refresh the control states; the values they hold are not copied
        /// anywhere here.
        /// </summary>
        private void RectangularTypeChanged(object sender, EventArgs e)
        {
			UpdateControlStates();
		}
        private void OffsetModeChanged(object sender, EventArgs e)
		{
			// UseOffset is true only for index 1, the same index that enables the offset inputs in
			// UpdateControlStates.
			pluginOnSelection.UseOffset = (offsetModeCombo.SelectedIndex == 1);
            UpdateControlStates();
		}
		private void BentChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void PlacingChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}


		/// <summary>
		/// Starts PickPointToFields on a new thread, so this click returns at once and the UI
		/// thread keeps handling messages while the pick runs. The thread is a foreground thread,
		/// so it keeps the process alive until it ends.
		/// </summary>
		private void PickPositionClicked(object sender, EventArgs e)
		{
			new System.Threading.Thread(PickPointToFields).Start();
		}
		private void OffsetDirectionChanged(object sender, EventArgs e)
		{
			// Stores the raw index, which is -1 when nothing is selected.
			pluginOnSelection.OffsetDirection = offsetDirectionCombo.SelectedIndex;
		}

		/// <summary>
		/// Replaces both '.' and ',' with the current culture's decimal separator, then parses with
		/// the current culture. Example: under a culture using ',', "12.5" becomes "12,5" and
		/// parses to 12.5. A text with a thousands separator such as "1,000.5" ends with two
		/// separators and fails.
		/// </summary>
		private void PositionXChanged(object sender, EventArgs e)
		{
			// Empty or partly typed text such as "-" throws on parse; the empty catch then leaves
			// PositionX at its last good value.
			try
			{
				string s = positionXTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.PositionX = double.Parse(s);
			}
			catch { }
		}

		/// <summary>
		/// Same parsing as PositionXChanged, writing PositionY; a failed parse keeps the previous
		/// value.
		/// </summary>
		private void PositionYChanged(object sender, EventArgs e)
		{
			try
			{
				string s = positionYTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.PositionY = double.Parse(s);
			}
			catch { }
		}
		/// <summary>
		/// Same parsing as PositionXChanged, writing PositionZ; a failed parse keeps the previous
		/// value.
		/// </summary>
		private void PositionZChanged(object sender, EventArgs e)
		{
			try
			{
				string s = positionZTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.PositionZ = double.Parse(s);
			}
			catch { }
		}
		/// <summary>
		/// Same parsing as PositionXChanged, writing OffsetX; the value is stored even while these
		/// inputs are disabled by offset mode.
		/// </summary>
		private void OffsetXChanged(object sender, EventArgs e)
		{

			try
			{
				string s = offsetXTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.OffsetX = double.Parse(s);
			}
			catch { }
		}

		/// <summary>
		/// Same parsing as PositionXChanged, writing OffsetY; a failed parse keeps the previous
		/// value.
		/// </summary>
		private void OffsetYChanged(object sender, EventArgs e)
		{
			try
			{
				string s = offsetYTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.OffsetY = double.Parse(s);
			}
			catch { }
		}

		/// <summary>
		/// Same parsing as PositionXChanged, writing OffsetZ; a failed parse keeps the previous
		/// value.
		/// </summary>
		private void OffsetZChanged(object sender, EventArgs e)
		{
			try
			{
				string s = offsetZTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.OffsetZ = double.Parse(s);
			}
			catch { }
		}
		/// <summary>
		/// Same parsing as PositionXChanged; the first good parse replaces the 500 set in the
		/// constructor.
		/// </summary>
		private void StepOverDistanceChanged(object sender, EventArgs e)
		{
			try
			{

				string s = stepOverTextBox.Text;
				s = s.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				s = s.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				pluginOnSelection.StepOverDistance = double.Parse(s);
			}
			catch { }
		}

		/// <summary>
		/// The bent cut selection only triggers a refresh of the control states.
		/// </summary>
		private void BentCutChanged(object sender, EventArgs e)
        {
			UpdateControlStates();
        }

        /// <summary>
        /// Corner detail index 2 or higher, with the combo enabled, turns on the flip and overlap
        /// inputs in UpdateControlStates.
        /// </summary>
        private void CornerDetailChanged(object sender, EventArgs e)
        {
			UpdateControlStates();
		}

        /// <summary>
        /// The edge type index decides which chamfer text boxes UpdateControlStates enables.
        /// </summary>
        private void PolyEdgeTypeChanged(object sender, EventArgs e)
        {
			UpdateControlStates();
        }

		/// <summary>
		/// Disposes the designer components only on an explicit dispose, then always lets the base
		/// form release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
    }
}
