// Plain stand-in for the CAD host's model API (Tekla.Structures.Model), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>A handle to the one model held in memory; every instance shares the same store.</summary>
    public class Model
    {
        /// <summary>The model folder (settings, filters, attribute files); a folder under the temp path unless set.</summary>
        public static string ModelFolder = Path.Combine(Path.GetTempPath(), "TeklaStandInModel");

        public bool GetConnectionStatus() { return true; }

        public ModelInfo GetInfo()
        {
            Directory.CreateDirectory(ModelFolder);
            return new ModelInfo { ModelPath = ModelFolder, ModelName = Path.GetFileName(ModelFolder) };
        }

        public WorkPlaneHandler GetWorkPlaneHandler() { return new WorkPlaneHandler(); }

        /// <summary>The object with this ID (or GUID) read in the current plane, or null.</summary>
        public ModelObject SelectModelObject(Identifier id)
        {
            ModelObject stored = Store.Find(id);
            return stored == null ? null : Store.CopyOut(stored);
        }

        /// <summary>Every object in the model, read in the current plane (the host example lists the parts with it).</summary>
        public ModelObjectEnumerator GetAllObjects() { return Store.Where(o => true); }

        /// <summary>The store applies every change at once, so there is nothing left to send.</summary>
        public bool CommitChanges() { return true; }
    }

    /// <summary>The host's advanced options; the stand-in reads them from environment variables of the same name.</summary>
    public static class TeklaStructuresSettings
    {
        public static bool GetAdvancedOption(string name, ref string value)
        {
            string found = string.IsNullOrEmpty(name) ? null : Environment.GetEnvironmentVariable(name);
            if (found == null)
                return false;
            value = found;
            return true;
        }
    }

    public class ModelInfo
    {
        public string ModelPath;
        public string ModelName;
    }

    public class WorkPlaneHandler
    {
        public TransformationPlane GetCurrentTransformationPlane() { return Store.Plane; }

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            if (plane == null)
                return false;
            Store.Plane = plane;
            return true;
        }
    }

    /// <summary>A work plane given by a coordinate system in global coordinates; the default one is the global system.</summary>
    public class TransformationPlane
    {
        public Matrix TransformationMatrixToGlobal { get; private set; }
        public Matrix TransformationMatrixToLocal { get; private set; }

        public TransformationPlane() : this(new CoordinateSystem()) { }

        public TransformationPlane(CoordinateSystem coordinateSystem)
        {
            TransformationMatrixToGlobal = MatrixFactory.FromCoordinateSystem(coordinateSystem);
            TransformationMatrixToLocal = MatrixFactory.ToCoordinateSystem(coordinateSystem);
        }

        public TransformationPlane(Point origin, Vector axisX, Vector axisY) : this(new CoordinateSystem(origin, axisX, axisY)) { }
    }

    public class Polygon
    {
        public ArrayList Points = new ArrayList();
    }

    /// <summary>Walks model objects; each is read from the store, in the current plane, when reached (one no longer there is skipped).</summary>
    public class ModelObjectEnumerator : IEnumerator, IEnumerable
    {
        private readonly List<ModelObject> objects;
        private int index = -1;
        private ModelObject current;

        internal ModelObjectEnumerator(IEnumerable<ModelObject> objects) { this.objects = new List<ModelObject>(objects); }

        /// <summary>Kept for callers that ask for the selected objects only; the store has no instances to add.</summary>
        public bool SelectInstances { get; set; }

        public ModelObject Current { get { return current; } }

        object IEnumerator.Current { get { return current; } }

        public bool MoveNext()
        {
            while (++index < objects.Count)
            {
                ModelObject stored = Store.Find(objects[index].Identifier);
                if (stored != null || !objects[index].Identifier.IsValid())
                {
                    current = stored == null ? objects[index] : Store.CopyOut(stored);
                    return true;
                }
            }
            current = null;
            return false;
        }

        public void Reset() { index = -1; current = null; }

        public int GetSize() { return objects.Count; }

        public IEnumerator GetEnumerator() { return this; }
    }

    /// <summary>
    /// The base of every model object. Coordinates held by an object are in the work plane that was current
    /// when it was read or written; the store keeps them in global coordinates.
    /// </summary>
    public abstract class ModelObject
    {
        public Identifier Identifier = new Identifier();
        internal Hashtable UserProperties = new Hashtable();

        public virtual bool Insert() { return Store.Insert(this); }
        public virtual bool Select() { return Store.Select(this); }
        public virtual bool Modify() { return Store.Modify(this); }
        public virtual bool Delete() { return Store.Delete(this); }

        /// <summary>The object's local system in the current plane, read from the model when the object is in it.</summary>
        public CoordinateSystem GetCoordinateSystem() { return Store.Current(this).OwnCoordinateSystem(); }

        internal virtual CoordinateSystem OwnCoordinateSystem() { return new CoordinateSystem(); }

        /// <summary>The cut planes, fittings and boolean parts whose father is this object.</summary>
        public ModelObjectEnumerator GetChildren()
        {
            int id = Identifier.ID;
            return Store.Where(o => o is Boolean && Store.IsObject(((Boolean)o).Father, id));
        }

        public bool GetUserProperty(string name, ref string value) { return Read(Store.Current(this).UserProperties[name], ref value); }
        public bool GetUserProperty(string name, ref int value) { return Read(Store.Current(this).UserProperties[name], ref value); }
        public bool GetUserProperty(string name, ref double value) { return Read(Store.Current(this).UserProperties[name], ref value); }

        public bool SetUserProperty(string name, string value) { return Write(name, value); }
        public bool SetUserProperty(string name, int value) { return Write(name, value); }
        public bool SetUserProperty(string name, double value) { return Write(name, value); }

        public bool GetStringUserProperties(ref Hashtable values) { return Fill<string>(ref values); }
        public bool GetIntegerUserProperties(ref Hashtable values) { return Fill<int>(ref values); }
        public bool GetDoubleUserProperties(ref Hashtable values) { return Fill<double>(ref values); }

        public bool GetReportProperty(string name, ref string value) { return Read(Store.Current(this).Report(name), ref value); }
        public bool GetReportProperty(string name, ref int value) { return Read(Store.Current(this).Report(name), ref value); }
        public bool GetReportProperty(string name, ref double value) { return Read(Store.Current(this).Report(name), ref value); }

        /// <summary>A report property by name; names the object doesn't report fall back to its user properties.</summary>
        internal virtual object Report(string name)
        {
            switch (name)
            {
                case "ID": return Identifier.ID;
                case "GUID": return Identifier.GUID.ToString();
                default: return UserProperties[name];
            }
        }

        private bool Write(string name, object value)
        {
            UserProperties[name] = value;
            ModelObject stored = Store.Find(Identifier);
            if (stored != null)
                stored.UserProperties[name] = value;
            return true;
        }

        private bool Fill<T>(ref Hashtable values)
        {
            if (values == null)
                values = new Hashtable();
            foreach (DictionaryEntry entry in Store.Current(this).UserProperties)
            {
                if (entry.Value is T)
                    values[entry.Key] = entry.Value;
            }
            return true;
        }

        private static bool Read<T>(object found, ref T value)
        {
            if (found is int && typeof(T) == typeof(double))
                found = (double)(int)found;
            if (!(found is T))
                return false;
            value = (T)found;
            return true;
        }
    }

    /// <summary>
    /// The model held in memory: objects by ID in global coordinates and the current work plane. Objects are
    /// copied in and out; a reference to another stored object is kept by its ID and read afresh, a reference
    /// to an object not in the model (or since deleted) travels with the copy.
    /// </summary>
    internal static class Store
    {
        internal static readonly SortedDictionary<int, ModelObject> Objects = new SortedDictionary<int, ModelObject>();
        internal static TransformationPlane Plane = new TransformationPlane();
        private static int lastId;

        internal static ModelObject Find(Identifier id)
        {
            ModelObject stored;
            if (id == null)
                return null;
            if (id.ID > 0)
                return Objects.TryGetValue(id.ID, out stored) ? stored : null;
            if (id.GUID != Guid.Empty)
            {
                foreach (ModelObject o in Objects.Values)
                {
                    if (o.Identifier.GUID == id.GUID)
                        return o;
                }
            }
            return null;
        }

        /// <summary>A global direction turned into the current plane.</summary>
        internal static Vector LocalDirection(Vector global)
        {
            Matrix m = Plane.TransformationMatrixToLocal;
            return new Vector(m.Transform(global) - m.Transform(new Point()));
        }

        internal static bool IsObject(ModelObject o, int id) { return o != null && id > 0 && o.Identifier.ID == id; }

        internal static ModelObjectEnumerator Where(Func<ModelObject, bool> pick)
        {
            List<ModelObject> found = new List<ModelObject>();
            foreach (ModelObject o in Objects.Values)
            {
                if (pick(o))
                    found.Add(o);
            }
            return new ModelObjectEnumerator(found);
        }

        /// <summary>The object as the model holds it, read in the current plane; the object itself when it is not in the model.</summary>
        internal static ModelObject Current(ModelObject o)
        {
            ModelObject stored = Find(o.Identifier);
            return stored == null ? o : CopyOut(stored);
        }

        internal static ModelObject CopyOut(ModelObject stored)
        {
            return (ModelObject)Copy(stored, Plane.TransformationMatrixToLocal, false, NewMemo(), true);
        }

        /// <summary>Every insert makes a new object with a new ID and GUID, also for an object read from the model.</summary>
        internal static bool Insert(ModelObject o)
        {
            o.Identifier.ID = ++lastId;
            o.Identifier.GUID = Guid.NewGuid();
            Objects[o.Identifier.ID] = CopyIn(o);
            return true;
        }

        internal static bool Modify(ModelObject o)
        {
            ModelObject stored = Find(o.Identifier);
            if (stored == null)
                return false;
            o.Identifier.ID = stored.Identifier.ID;
            o.Identifier.GUID = stored.Identifier.GUID;
            Objects[o.Identifier.ID] = CopyIn(o);
            return true;
        }

        /// <summary>Reads the object of the identifier into o; an ID of a boolean part read as a part gives its operative part.</summary>
        internal static bool Select(ModelObject o)
        {
            ModelObject stored = Find(o.Identifier);
            if (stored == null)
                return false;
            ModelObject read = CopyOut(stored);
            BooleanPart boolean = read as BooleanPart;
            if (read.GetType() != o.GetType() && boolean != null && boolean.OperativePart != null)
                read = boolean.OperativePart;
            if (read.GetType() != o.GetType())
                return false;
            foreach (FieldInfo field in Fields(o.GetType()))
            {
                if (field.FieldType != typeof(Identifier))
                    field.SetValue(o, field.GetValue(read));
            }
            o.Identifier.ID = stored.Identifier.ID;
            o.Identifier.GUID = stored.Identifier.GUID;
            return true;
        }

        /// <summary>Removes the object with the cut planes, fittings and boolean parts under it.</summary>
        internal static bool Delete(ModelObject o)
        {
            ModelObject stored = Find(o.Identifier);
            if (stored == null)
                return false;
            int id = stored.Identifier.ID;
            Objects.Remove(id);
            List<ModelObject> children = new List<ModelObject>();
            foreach (ModelObject child in Objects.Values)
            {
                Boolean boolean = child as Boolean;
                if (boolean != null && IsObject(boolean.Father, id))
                    children.Add(child);
            }
            foreach (ModelObject child in children)
                Delete(child);
            return true;
        }

        private static ModelObject CopyIn(ModelObject o)
        {
            return (ModelObject)Copy(o, Plane.TransformationMatrixToGlobal, true, NewMemo(), true);
        }

        private static Dictionary<object, object> NewMemo() { return new Dictionary<object, object>(new SameObject()); }

        // A deep copy that moves every point by the matrix (vectors turn only). Host types are copied field by
        // field, lists item by item; other objects are shared.
        private static object Copy(object o, Matrix matrix, bool toStore, Dictionary<object, object> memo, bool root = false)
        {
            if (o == null || o is string || o.GetType().IsValueType)
                return o;
            object done;
            if (memo.TryGetValue(o, out done))
                return done;
            ModelObject modelObject = o as ModelObject;
            if (modelObject != null && !root)
            {
                ModelObject stored;
                if (modelObject.Identifier.ID > 0 && Objects.TryGetValue(modelObject.Identifier.ID, out stored))
                    return toStore ? stored : Copy(stored, matrix, false, memo, true);
                return Copy(o, matrix, toStore, memo, true);
            }
            Type type = o.GetType();
            if (o is Array)
                return ((Array)o).Clone();
            if (o is Hashtable)
                return new Hashtable((Hashtable)o);
            if (o is IList)
            {
                IList list = (IList)Activator.CreateInstance(type);
                memo[o] = list;
                foreach (object item in (IList)o)
                    list.Add(Copy(item, matrix, toStore, memo));
                return list;
            }
            if (type.Namespace == null || !type.Namespace.StartsWith("Tekla.Structures"))
                return o;
            object copy = FormatterServices.GetUninitializedObject(type);
            memo[o] = copy;
            foreach (FieldInfo field in Fields(type))
                field.SetValue(copy, Copy(field.GetValue(o), matrix, toStore, memo));
            Point point = copy as Point;
            if (point != null)
            {
                Point moved = matrix.Transform(point);
                if (point is Vector)
                    moved = moved - matrix.Transform(new Point());
                point.X = moved.X;
                point.Y = moved.Y;
                point.Z = moved.Z;
            }
            return copy;
        }

        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (; type != null && type != typeof(object); type = type.BaseType)
                fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fields;
        }

        private class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
