// Stand-in for the CAD host's dialog API (Tekla.Structures.Dialog): the plug-in dialog's base form, which binds controls to attribute keys, hands the applied values to the host and saves or loads them as named files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tekla.Structures.Dialog
{
    public class FormBase : Form
    {
        private static string attributesFolder;

        /// <summary>Control bound to each attribute key, and the property holding its value.</summary>
        private readonly Dictionary<string, KeyValuePair<Control, string>> bindings = new Dictionary<string, KeyValuePair<Control, string>>();

        /// <summary>The values of the last Apply, by attribute key; the host runs the plug-in with them.</summary>
        public static Dictionary<string, string> AppliedValues { get; set; } = new Dictionary<string, string>();

        /// <summary>Raised by Modify after the values are applied: the host changes the selected plug-ins with them.</summary>
        public static event EventHandler Modified;

        /// <summary>Folder of the saved attribute files; by default "attributes" in the model folder.</summary>
        public static string AttributesFolder
        {
            get { return attributesFolder ?? Path.Combine(new Model.Model().GetInfo().ModelPath ?? string.Empty, "attributes"); }
            set { attributesFolder = value; }
        }

        /// <summary>
        /// Binds a control to an attribute key. The value is the control's Text, a combo's
        /// SelectedIndex or a check box's Checked (1 or 0), unless another property is named.
        /// </summary>
        public void SetAttributeName(Control control, string key, string property = null)
        {
            if (property == null)
                property = control is ComboBox ? "SelectedIndex" : control is CheckBox ? "Checked" : "Text";
            bindings[key] = new KeyValuePair<Control, string>(control, property);
        }

        /// <summary>The current values of the bound controls, by attribute key.</summary>
        public Dictionary<string, string> GetAttributeValues()
        {
            var values = new Dictionary<string, string>();
            foreach (var binding in bindings)
            {
                object value = binding.Value.Key.GetType().GetProperty(binding.Value.Value).GetValue(binding.Value.Key, null);
                values[binding.Key] = value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return values;
        }

        /// <summary>Puts a value into a control, from any thread.</summary>
        public void SetAttributeValue(Control control, object value)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new Action(() => SetAttributeValue(control, value)));
                return;
            }
            var binding = bindings.Values.FirstOrDefault(b => b.Key == control);
            PropertyInfo property = control.GetType().GetProperty(binding.Key == control ? binding.Value : "Text");
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (property.PropertyType == typeof(bool))
                property.SetValue(control, text == "1" || text == bool.TrueString, null);
            else if (property.PropertyType == typeof(int))
                property.SetValue(control, int.Parse(text, CultureInfo.InvariantCulture), null);
            else
                property.SetValue(control, text, null);
        }

        private void SetAttributeValues(IDictionary<string, string> values)
        {
            foreach (var binding in bindings)
            {
                string value;
                if (values.TryGetValue(binding.Key, out value))
                    SetAttributeValue(binding.Value.Key, value);
            }
        }

        public bool Apply()
        {
            AppliedValues = GetAttributeValues();
            return true;
        }

        public bool Modify()
        {
            Apply();
            if (Modified != null)
                Modified(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Reads the applied values back into the controls.</summary>
        public bool Get()
        {
            SetAttributeValues(AppliedValues);
            return true;
        }

        /// <summary>Checks all the unbound check boxes, or unchecks them all when all are checked.</summary>
        public void ToggleSelection()
        {
            var bound = new HashSet<Control>(bindings.Values.Select(b => b.Key));
            var checks = new List<CheckBox>();
            var controls = new Stack<Control>(new Control[] { this });
            while (controls.Count > 0)
            {
                foreach (Control control in controls.Pop().Controls)
                {
                    controls.Push(control);
                    if (control is CheckBox && !bound.Contains(control))
                        checks.Add((CheckBox)control);
                }
            }
            bool check = checks.Any(c => !c.Checked);
            foreach (CheckBox box in checks)
                box.Checked = check;
        }

        /// <summary>Writes the bound values, one "key=value" line each, to the file in AttributesFolder.</summary>
        public bool SaveValues(string fileName)
        {
            Directory.CreateDirectory(AttributesFolder);
            File.WriteAllLines(Path.Combine(AttributesFolder, fileName), GetAttributeValues().Select(v => v.Key + "=" + v.Value));
            return true;
        }

        public bool LoadValues(string fileName)
        {
            if (!File.Exists(Path.Combine(AttributesFolder, fileName)))
                return false;
            SetAttributeValues(ReadValues(fileName));
            return true;
        }

        /// <summary>Reads a file written by SaveValues; the host loads plug-in attributes with it.</summary>
        public static Dictionary<string, string> ReadValues(string fileName)
        {
            var values = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AttributesFolder, fileName)))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    values[line.Substring(0, split)] = line.Substring(split + 1);
            }
            return values;
        }
    }

    public class PluginFormBase : FormBase
    {
    }
}
