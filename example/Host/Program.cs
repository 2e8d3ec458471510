// The host's part for the plug-in, in the host stand-in: builds a model from a small text file,
// shows the plug-in's dialog when asked, then runs the plug-in as the host does and prints the
// model's parts. Model file: one part a line, "profile x1 y1 z1 x2 y2 z2" ('#' starts a comment).
// Picks are read from standard input: a point as "x y z", a part by its id.
// --select selects the model's parts for the dialog's "create on selected".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tekla.Structures.Dialog;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;

namespace Host
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Host.exe <model file> [--dialog] [--select]");
                return 2;
            }
            Model model = new Model();
            var parts = new System.Collections.ArrayList();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 7 || f[0].StartsWith("#"))
                    continue;
                double[] c = f.Skip(1).Take(6).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Beam beam = new Beam(new Point(c[0], c[1], c[2]), new Point(c[3], c[4], c[5]));
                beam.Profile.ProfileString = f[0];
                beam.Material.MaterialString = "S235JR";
                beam.Insert();
                parts.Add(beam);
            }
            if (args.Contains("--select"))
                new Tekla.Structures.Model.UI.ModelObjectSelector().Select(parts);
            model.CommitChanges();

            Type pluginType = typeof(LorbeVik.TeklaModelPlugin);
            if (args.Contains("--dialog"))
            {
                Tekla.Structures.Dialog.UIControls.MaterialCatalog.Materials.AddRange(new[] { "S235JR", "S275JR", "S355J2" });
                var ui = (PluginUserInterfaceAttribute)Attribute.GetCustomAttribute(pluginType, typeof(PluginUserInterfaceAttribute));
                Form form = (Form)Activator.CreateInstance(pluginType.Assembly.GetType(ui.Description));
                Application.Run(form);
            }

            // The plug-in's data type is the one its constructor takes.
            ConstructorInfo constructor = pluginType.GetConstructors()[0];
            object data = Activator.CreateInstance(constructor.GetParameters()[0].ParameterType);
            StructuresFieldAttribute.Fill(data, FormBase.AppliedValues);
            PluginBase plugin = (PluginBase)constructor.Invoke(new[] { data });
            List<InputDefinition> input = plugin.DefineInput();
            if (input != null)
                plugin.Run(input);

            ModelObjectEnumerator all = model.GetAllObjects();
            while (all.MoveNext())
            {
                Part part = all.Current as Part;
                if (part == null)
                    continue;
                Console.Write("{0} {1} {2} {3}", part.Identifier.ID, part.GetType().Name, part.Profile.ProfileString, part.Material.MaterialString);
                Beam b = part as Beam;
                if (b != null)
                    Console.Write(" {0} {1}", b.StartPoint, b.EndPoint);
                Console.WriteLine();
            }
            return 0;
        }
    }
}
