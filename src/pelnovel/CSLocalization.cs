using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// Translations read from a plain text file next to this library: one "key=text" a line,
    /// lines starting with '#' and lines without '=' are skipped.<br />
    /// The file of a tool is named after the first part of the given name ("LorbeVik.MainForm"
    /// reads "LorbeVik.ail"); an empty name reads every ".ail" file there.
    /// </summary>
    public class CSLocalization
    {
        private const string Extension = ".ail";
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public CSLocalization(string name)
        {
            // The folder the library was loaded from: a shadow copy's Location lies elsewhere.
            string folder = Path.GetDirectoryName(new Uri(typeof(CSLocalization).Assembly.CodeBase).LocalPath);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;

            string[] files = string.IsNullOrEmpty(name)
                ? Directory.GetFiles(folder, "*" + Extension)
                : new[] { Path.Combine(folder, name.Split('.')[0] + Extension) };
            foreach (string file in files)
            {
                if (File.Exists(file))
                    Read(file);
            }
        }

        private void Read(string file)
        {
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int split = line.IndexOf('=');
                if (line.StartsWith("#") || split <= 0)
                    continue;
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }

        /// <summary>The text of the key, or the key itself when it has no text.</summary>
        public string GetText(string key)
        {
            return GetText(key, key);
        }

        /// <summary>
        /// The text of the key; without one, the key itself, or the Danish text that the callers
        /// pair with it ({English, Danish}) when the user interface language is Danish.
        /// </summary>
        public string GetText(string key, string danish)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text))
                return text;
            return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "da" ? danish : key;
        }

        /// <summary>Translates the texts of the control and of all controls inside it that are keys.</summary>
        public void Localize(Control control)
        {
            string text;
            if (texts.TryGetValue(control.Text ?? string.Empty, out text))
                control.Text = text;
            foreach (Control child in control.Controls)
                Localize(child);
        }
    }
}
