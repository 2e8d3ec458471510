using System;
using System.IO;
using System.Windows.Forms;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace Library
{
    internal static class DialogsDemo
    {
        /// <summary>
        /// A small form with the log control and its window; three events, the log file written
        /// (appended to on each run), then the message dialog and the serial dialog. Closing the
        /// form ends the example.
        /// </summary>
        public static void Run()
        {
            // A beam with a cut, so that choosing the cut's row in the log window selects it and
            // zooms to the beam.
            Beam beam = new Beam(new Point(0, 0, 0), new Point(3000, 0, 0));
            beam.Profile.ProfileString = "HEA200";
            beam.Insert();
            CutPlane cut = new CutPlane { Father = beam };
            cut.Insert();

            Form form = new Form { Text = "Library: log", ClientSize = new System.Drawing.Size(330, 100) };
            Log log = new Log { FilePath = Path.GetTempPath(), FileName = "LibraryLog", LogFormCaption = "Log" };
            form.Controls.Add(log);
            form.Show();
            log.SetBasicParametersAndEvetns(new Model(), new CSLocalization(string.Empty));
            // "visibility;type;mode": window shown, all types, append to the file.
            log.SaveLoadProperty = "1;0;1";
            log.AddEvent(Log.EventType.INFO, beam.Identifier.GUID.ToString(), "Beam read", "3000 mm");
            log.AddEvent(Log.EventType.ERROR, cut.Identifier.GUID.ToString(), "Cut not carried over", "no plate under the cut");
            log.AddEvent(Log.EventType.WARNING, string.Empty, "Nothing to weld", string.Empty);
            log.WriteLogFile();
            Console.WriteLine("Log file: " + Path.Combine(log.FilePath, log.FileName + ".csv"));

            MessageBoxDialog message = new MessageBoxDialog { MessageText = "The log file is written.", EmailText = "Questions: support@vendor.example" };
            Console.WriteLine("Message dialog: " + message.ShowDialog(form) + ", box ticked: " + message.CheckShow);

            SerialNumberDialog serial = new SerialNumberDialog();
            Console.WriteLine("Serial dialog: " + serial.ShowDialog(form) + ", pasted key: " + serial.SerialNumber);

            Application.Run(form);
        }
    }
}
