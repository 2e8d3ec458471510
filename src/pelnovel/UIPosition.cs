using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// Keeps a form where the user left it: the place (and, if asked, the size) is saved when the
    /// form closes and brought back when it loads, as long as it lies on a screen.
    /// </summary>
    public class UIPosition
    {
        private readonly Form form;
        private readonly bool withSize;

        public UIPosition(Form form, bool withSize)
        {
            this.form = form;
            this.withSize = withSize;
            form.Load += (sender, e) => Restore();
            form.FormClosing += (sender, e) => Save();
        }

        private string FileName
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "pelnovel", form.GetType().FullName + ".position");
            }
        }

        private void Restore()
        {
            if (!File.Exists(FileName))
                return;
            int[] values = File.ReadAllText(FileName).Split(';').Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Rectangle bounds = new Rectangle(values[0], values[1], withSize ? values[2] : form.Width, withSize ? values[3] : form.Height);
            if (Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }

        private void Save()
        {
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            File.WriteAllText(FileName, string.Join(";", new[] { bounds.X, bounds.Y, bounds.Width, bounds.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }
    }
}
