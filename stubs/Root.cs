// Plain stand-in for the CAD host's model API (root types of Tekla.Structures), written from how the plug-in's code calls it.
using System;
using System.Windows.Forms;

namespace Tekla.Structures
{
    /// <summary>Names a model object by its number in the model and by its GUID.</summary>
    public class Identifier
    {
        public int ID;
        public Guid GUID;

        public Identifier() { }

        public Identifier(int id) { ID = id; }

        public Identifier(Guid guid) { GUID = guid; }

        public Identifier(string guid) { Guid.TryParse(guid, out GUID); }

        public bool IsValid() { return ID > 0 || GUID != Guid.Empty; }
    }

    public static class TeklaStructures
    {
        /// <summary>The host's main window; the stand-in runs without one, so forms get no owner.</summary>
        public static IWin32Window MainWindow { get { return null; } }
    }
}
