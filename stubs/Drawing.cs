// Stand-in for the CAD host's drawing API (Tekla.Structures.Drawing): no drawing is ever open here, so nothing is selected in one.
using System.Collections.Generic;

namespace Tekla.Structures.Drawing
{
    public class DrawingHandler
    {
        public DrawingObjectSelector GetDrawingObjectSelector()
        {
            return new DrawingObjectSelector();
        }
    }

    public class DrawingObjectSelector
    {
        /// <summary>With no drawing open the selection is always empty.</summary>
        public DrawingObjectEnumerator GetSelected()
        {
            return new DrawingObjectEnumerator(new List<DrawingObject>());
        }
    }

    public class DrawingObjectEnumerator : Tekla.Structures.Solid.ListEnumerator<DrawingObject>
    {
        public DrawingObjectEnumerator(List<DrawingObject> objects) : base(objects) { }
    }

    public class ViewBase
    {
    }

    public class DrawingObject
    {
        public ViewBase View { get; set; }

        public ViewBase GetView()
        {
            return View;
        }
    }

    /// <summary>A drawing object that shows a model object.</summary>
    public class ModelObject : DrawingObject
    {
        public Identifier ModelIdentifier { get; set; }
    }

    public class PickerInputObject
    {
        public PickerInputObject(DrawingObject drawingObject)
        {
            DrawingObject = drawingObject;
        }

        public DrawingObject DrawingObject { get; private set; }
    }

    public class PluginPickerInput : List<PickerInputObject>
    {
    }

    /// <summary>A drawing plug-in; with no drawing open it cannot be inserted.</summary>
    public class Plugin
    {
        private PluginPickerInput input;
        private string attributesFile;

        public Plugin(ViewBase view, string name)
        {
            View = view;
            Name = name;
        }

        public ViewBase View { get; private set; }
        public string Name { get; private set; }

        public void SetPickerInput(PluginPickerInput input)
        {
            this.input = input;
        }

        public bool LoadStandardValues(string fileName)
        {
            attributesFile = fileName;
            return true;
        }

        public bool Insert()
        {
            // No drawing is open to insert it into.
            return false;
        }
    }
}
