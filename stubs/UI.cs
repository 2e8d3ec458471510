// Stand-in for the CAD host's model UI (Tekla.Structures.Model.UI): picks read from a text source the host or a test feeds, the selection of model objects, the view zoom and temporary graphics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    /// <summary>
    /// Picks from Input, one line a pick: a point as "x y z", an object as its ID number. The end
    /// of the input cancels the pick, as the user does.
    /// </summary>
    public class Picker
    {
        public enum PickObjectEnum
        {
            PICK_ONE_OBJECT,
            PICK_ONE_PART
        }

        public static TextReader Input { get; set; } = Console.In;

        public Point PickPoint(string prompt)
        {
            string[] xyz = ReadPick(prompt).Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (xyz.Length != 3)
                throw new ApplicationException("Not a point: " + string.Join(" ", xyz));
            return new Point(Parse(xyz[0]), Parse(xyz[1]), Parse(xyz[2]));
        }

        public ModelObject PickObject(PickObjectEnum type, string prompt)
        {
            string id = ReadPick(prompt).Trim();
            ModelObject picked = new Model().SelectModelObject(new Identifier(int.Parse(id, CultureInfo.InvariantCulture)));
            if (picked == null || (type == PickObjectEnum.PICK_ONE_PART && !(picked is Part)))
                throw new ApplicationException("No " + (type == PickObjectEnum.PICK_ONE_PART ? "part" : "object") + " with ID " + id);
            return picked;
        }

        private static string ReadPick(string prompt)
        {
            Console.WriteLine(prompt);
            string line = Input.ReadLine();
            if (line == null)
                throw new ApplicationException("User interrupt");
            return line;
        }

        private static double Parse(string text)
        {
            return double.Parse(text.Replace(',', '.'), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The objects selected in the model, kept for the whole session.</summary>
    public class ModelObjectSelector
    {
        private static readonly List<ModelObject> selection = new List<ModelObject>();

        public ModelObjectEnumerator GetSelectedObjects()
        {
            return new ModelObjectEnumerator(new List<ModelObject>(selection));
        }

        /// <summary>Replaces the selection with the given model objects.</summary>
        public bool Select(ArrayList objects)
        {
            selection.Clear();
            foreach (object item in objects)
                if (item is ModelObject)
                    selection.Add((ModelObject)item);
            return true;
        }
    }

    public static class ViewHandler
    {
        /// <summary>The box the views were last zoomed to.</summary>
        public static AABB LastZoom { get; private set; }

        public static bool ZoomToBoundingBox(AABB box)
        {
            LastZoom = box;
            return true;
        }
    }

    /// <summary>Temporary graphics in the model views; the stand-in has no views to draw in.</summary>
    public class GraphicsDrawer
    {
        public bool DrawLineSegment(Point start, Point end, Color color)
        {
            return true;
        }

        public bool DrawText(Point location, string text, Color color)
        {
            return true;
        }
    }

    /// <summary>A colour of temporary graphics, each part 0 to 1.</summary>
    public class Color
    {
        public Color(double red, double green, double blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public double Red { get; private set; }
        public double Green { get; private set; }
        public double Blue { get; private set; }
    }
}
