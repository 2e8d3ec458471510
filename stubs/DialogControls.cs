// Stand-in for the CAD host's dialog controls (Tekla.Structures.Dialog.UIControls): the button bar of a plug-in dialog, the save/load bar of named settings and the material catalog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Tekla.Structures.Dialog.UIControls
{
    /// <summary>The OK, Apply, Modify, Get, On/off and Cancel buttons of a dialog.</summary>
    public class OkApplyModifyGetOnOffCancel : UserControl
    {
        public event EventHandler OkClicked;
        public event EventHandler ApplyClicked;
        public event EventHandler ModifyClicked;
        public event EventHandler GetClicked;
        public event EventHandler OnOffClicked;
        public event EventHandler CancelClicked;

        public OkApplyModifyGetOnOffCancel()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            AddButton(panel, "OK", (s, e) => Raise(OkClicked));
            AddButton(panel, "Apply", (s, e) => Raise(ApplyClicked));
            AddButton(panel, "Modify", (s, e) => Raise(ModifyClicked));
            AddButton(panel, "Get", (s, e) => Raise(GetClicked));
            AddButton(panel, "On/off", (s, e) => Raise(OnOffClicked));
            AddButton(panel, "Cancel", (s, e) => Raise(CancelClicked));
            Controls.Add(panel);
            Height = 32;
        }

        internal static Button AddButton(Control parent, string text, EventHandler click)
        {
            var button = new Button { Text = text, Name = text, AutoSize = true };
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Saves the bound values of its form under a name, and loads them back. Each name is a file
    /// "name.FormTypeName" in the form's attributes folder.
    /// </summary>
    public class SaveLoad : UserControl
    {
        private readonly ComboBox nameCombo = new ComboBox { Text = "standard", Width = 150 };

        public SaveLoad()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(nameCombo);
            OkApplyModifyGetOnOffCancel.AddButton(panel, "Save", (s, e) => SaveSettings());
            OkApplyModifyGetOnOffCancel.AddButton(panel, "Load", (s, e) => LoadSettings());
            nameCombo.DropDown += (s, e) => ListNames();
            Controls.Add(panel);
            Height = 32;
        }

        /// <summary>The name the settings are saved and loaded under.</summary>
        public string SettingsName
        {
            get { return nameCombo.Text; }
            set { nameCombo.Text = value; }
        }

        private string Extension
        {
            get { return "." + ParentForm.GetType().Name; }
        }

        public bool SaveSettings()
        {
            var form = ParentForm as FormBase;
            return form != null && SettingsName.Trim().Length > 0 && form.SaveValues(SettingsName.Trim() + Extension);
        }

        public bool LoadSettings()
        {
            var form = ParentForm as FormBase;
            return form != null && form.LoadValues(SettingsName.Trim() + Extension);
        }

        private void ListNames()
        {
            nameCombo.Items.Clear();
            if (ParentForm != null && Directory.Exists(FormBase.AttributesFolder))
                nameCombo.Items.AddRange(Directory.GetFiles(FormBase.AttributesFolder, "*" + Extension)
                    .Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray());
        }
    }

    /// <summary>Chooses a material from the host's material list, which the host fills.</summary>
    public class MaterialCatalog : UserControl
    {
        /// <summary>
        /// A drop-down list filled from the static Materials list stands in for the host's control,
        /// which opens the host's material catalog dialog from a button.
        /// </summary>
        private readonly ComboBox materialCombo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public static List<string> Materials { get; set; } = new List<string>();

        public event EventHandler SelectionDone;

        public MaterialCatalog()
        {
            materialCombo.DropDown += (s, e) =>
            {
                materialCombo.Items.Clear();
                materialCombo.Items.AddRange(Materials.ToArray());
            };
            materialCombo.SelectionChangeCommitted += (s, e) =>
            {
                SelectedMaterial = Convert.ToString(materialCombo.SelectedItem);
                if (SelectionDone != null)
                    SelectionDone(this, EventArgs.Empty);
            };
            Controls.Add(materialCombo);
            Height = 24;
        }

        public string SelectedMaterial { get; set; }
    }
}
