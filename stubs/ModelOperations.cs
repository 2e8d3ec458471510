// Plain stand-in for the CAD host's model API (components and operations), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>The input of a component: positions and objects in the order added.</summary>
    public class ComponentInput
    {
        internal ArrayList Inputs = new ArrayList();

        public bool AddOneInputPosition(Point position)
        {
            Inputs.Add(new Point(position));
            return true;
        }

        public bool AddInputObject(ModelObject modelObject)
        {
            Inputs.Add(modelObject);
            return true;
        }
    }

    public abstract class BaseComponent : ModelObject
    {
        public string Name = string.Empty;
        public int Number;
        internal string AttributeFile;
        internal Dictionary<string, string> Attributes = new Dictionary<string, string>();

        /// <summary>Loads the saved attributes (a file of FormBase.SaveValues) the component is to be created with.</summary>
        public bool LoadAttributesFromFile(string attributeFile)
        {
            AttributeFile = attributeFile;
            if (!string.IsNullOrEmpty(attributeFile) && File.Exists(Path.Combine(Dialog.FormBase.AttributesFolder, attributeFile)))
                Attributes = Dialog.FormBase.ReadValues(attributeFile);
            return !string.IsNullOrEmpty(attributeFile);
        }
    }

    /// <summary>A component (or plug-in) stored with its input; the stand-in host runs nothing on insert.</summary>
    public class Component : BaseComponent
    {
        internal ComponentInput Input;

        public Component() { }

        public Component(ComponentInput input) { Input = input; }

        internal override CoordinateSystem OwnCoordinateSystem()
        {
            if (Input != null)
            {
                foreach (object input in Input.Inputs)
                {
                    if (input is Point)
                        return new CoordinateSystem((Point)input, new Vector(1, 0, 0), new Vector(0, 1, 0));
                }
            }
            return base.OwnCoordinateSystem();
        }
    }
}

namespace Tekla.Structures.Model.Operations
{
    public static class Operation
    {
        internal static string LastPrompt = string.Empty;

        /// <summary>The host shows the text in its prompt line; the stand-in keeps it and writes it out.</summary>
        public static void DisplayPrompt(string message)
        {
            LastPrompt = message;
            Console.WriteLine(message);
        }

        /// <summary>
        /// Tests the object against the selection filter file "name.SObjGrp" (any case) in the model folder or its
        /// "attributes" or "system" folder. The stand-in's filter file holds lines "PROPERTY=value" ('*' matches any
        /// text, case is ignored); the object matches when it reports every property so. A missing filter matches nothing,
        /// but for the host's own "standard" filter, which has no conditions. The file may also be "name.xml" (the filter
        /// kind that CreatePluginOnSelectedAdv lists), in the model's "Temp" folder or in a folder of the XS_SYSTEM,
        /// XS_FIRM, XS_PROJECT and XS_USER options.
        /// </summary>
        public static bool ObjectMatchesToFilter(ModelObject modelObject, string filterName)
        {
            string file = FindFilter(filterName);
            if (modelObject == null || file == null)
                return modelObject != null && filterName == "standard";
            foreach (string line in File.ReadAllLines(file))
            {
                int equals = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || equals < 0)
                    continue;
                string property = line.Substring(0, equals).Trim(), wanted = line.Substring(equals + 1).Trim();
                string text = string.Empty;
                double number = 0.0;
                if (!modelObject.GetReportProperty(property, ref text))
                {
                    if (!modelObject.GetReportProperty(property, ref number))
                        return false;
                    text = number.ToString(CultureInfo.InvariantCulture);
                }
                if (!Regex.IsMatch(text, "^" + Regex.Escape(wanted).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase))
                    return false;
            }
            return true;
        }

        private static string FindFilter(string filterName)
        {
            if (string.IsNullOrEmpty(filterName))
                return null;
            string folder = new Model().GetInfo().ModelPath;
            // The callers join the model folder and "\system" or "\Temp" with a '\': without MONO_IOMAP that is a folder
            // of its own under Linux, so both spellings are searched.
            List<string> dirs = new List<string> { folder, Path.Combine(folder, "attributes"), Path.Combine(folder, "system"), Path.Combine(folder, "Temp"), folder + @"\system", folder + @"\Temp" };
            foreach (string option in new[] { "XS_SYSTEM", "XS_FIRM", "XS_PROJECT", "XS_USER" })
            {
                string paths = string.Empty;
                if (TeklaStructuresSettings.GetAdvancedOption(option, ref paths))
                    dirs.AddRange(paths.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            foreach (string dir in dirs)
            {
                if (!Directory.Exists(dir))
                    continue;
                foreach (string file in Directory.GetFiles(dir))
                {
                    string name = Path.GetFileName(file);
                    if (string.Equals(name, filterName + ".SObjGrp", StringComparison.OrdinalIgnoreCase) || string.Equals(name, filterName + ".xml", StringComparison.OrdinalIgnoreCase))
                        return file;
                }
            }
            return null;
        }

        /// <summary>
        /// Joins two plates (contour plates or bent plates) into one bent plate with the given radius: the new
        /// plate takes the first part's properties, and the two parts leave the model.
        /// </summary>
        public static BentPlate CreateBentPlateByParts(Part part1, Part part2, double radius)
        {
            List<ContourPlate> plates = new List<ContourPlate>();
            foreach (Part part in new[] { part1, part2 })
            {
                ModelObject stored = part == null ? null : Store.Find(part.Identifier);
                if (!(stored is ContourPlate || stored is BentPlate))
                    throw new ArgumentException("only plates in the model can be bent together");
                Part current = (Part)Store.CopyOut(stored);
                if (current is BentPlate)
                    plates.AddRange(((BentPlate)current).Plates);
                else
                    plates.Add((ContourPlate)current);
            }
            foreach (ContourPlate plate in plates)
                plate.Identifier = new Identifier();
            Part first = (Part)Store.CopyOut(Store.Find(part1.Identifier));
            BentPlate bent = new BentPlate
            {
                Plates = plates, Radius = radius, Profile = first.Profile, Material = first.Material, Name = first.Name,
                Class = first.Class, PartNumber = first.PartNumber, AssemblyNumber = first.AssemblyNumber, Position = first.Position,
            };
            bent.UserProperties = first.UserProperties;
            part1.Delete();
            part2.Delete();
            bent.Insert();
            return bent;
        }
    }
}
