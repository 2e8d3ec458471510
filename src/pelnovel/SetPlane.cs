using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// A stack of work planes. Begin makes a new plane current, End brings back the one before it.
    /// The points, lists of points (also nested), polygons and model objects added are carried
    /// into each new plane: points are moved in place, objects are selected again, so they read
    /// in the plane that is current. Points added while a plane is current are taken as given in it.
    /// </summary>
    public class SetPlane
    {
        private readonly Model model;
        private readonly Stack<TransformationPlane> previous = new Stack<TransformationPlane>();
        private readonly List<object> items = new List<object>();

        public SetPlane(Model model)
        {
            this.model = model;
        }

        public void Add(IEnumerable items)
        {
            this.items.Add(items);
        }

        public void AddList(IEnumerable list)
        {
            items.Add(list);
        }

        public void AddPoints(params Point[] points)
        {
            items.Add(points);
        }

        public void RemoveAllPoints()
        {
            items.Clear();
        }

        /// <summary>Makes the system current; it is given in the coordinates of the current plane.</summary>
        public void Begin(CoordinateSystem coordinateSystem)
        {
            Begin(coordinateSystem.Origin, coordinateSystem.AxisX, coordinateSystem.AxisY);
        }

        /// <summary>Makes the plane at the origin with the two axes current, given in the current plane.</summary>
        public void Begin(Point origin, Vector axisX, Vector axisY)
        {
            TransformationPlane current = model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            Matrix toGlobal = current.TransformationMatrixToGlobal;
            Point globalOrigin = toGlobal.Transform(origin);
            Vector globalX = new Vector(toGlobal.Transform(origin + axisX) - globalOrigin);
            Vector globalY = new Vector(toGlobal.Transform(origin + axisY) - globalOrigin);
            previous.Push(current);
            Change(current, new TransformationPlane(new CoordinateSystem(globalOrigin, globalX, globalY)));
        }

        /// <summary>Makes the plane through three points current: origin, a point on X and a point towards Y.</summary>
        public void Begin(Point origin, Point pointOnX, Point pointTowardsY)
        {
            Begin(origin, new Vector(pointOnX - origin), new Vector(pointTowardsY - origin));
        }

        /// <summary>Brings back the plane that was current before the last Begin.</summary>
        public void End()
        {
            if (previous.Count > 0)
                Change(model.GetWorkPlaneHandler().GetCurrentTransformationPlane(), previous.Pop());
        }

        private void Change(TransformationPlane from, TransformationPlane to)
        {
            model.GetWorkPlaneHandler().SetCurrentTransformationPlane(to);
            Carry(items, from.TransformationMatrixToGlobal, to.TransformationMatrixToLocal, new HashSet<object>(new SameObject()));
        }

        private static void Carry(object item, Matrix toGlobal, Matrix toLocal, HashSet<object> done)
        {
            if (item == null || !done.Add(item))
                return;
            Point point = item as Point;
            if (point != null)
            {
                Point moved = toLocal.Transform(toGlobal.Transform(point));
                point.X = moved.X;
                point.Y = moved.Y;
                point.Z = moved.Z;
            }
            else if (item is ModelObject)
                ((ModelObject)item).Select();
            else if (item is Polygon)
                Carry(((Polygon)item).Points, toGlobal, toLocal, done);
            else if (item is IEnumerable)
            {
                foreach (object inner in (IEnumerable)item)
                    Carry(inner, toGlobal, toLocal, done);
            }
        }

        // Points count as equal within a tolerance; each one must be moved once, so objects are told apart by reference.
        private class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object item)
            {
                return RuntimeHelpers.GetHashCode(item);
            }
        }
    }
}
