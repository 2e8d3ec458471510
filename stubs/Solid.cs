// Plain stand-in for the CAD host's API (a part's solid and its faces, loops and vertices), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Solid
    {
        public enum SolidCreationTypeEnum { RAW, NORMAL, HIGH_ACCURACY, FITTED, PLANECUTTED }

        private const string NotYet = "Solids come with the issue 'Solids and intersections'";

        private readonly Part part;
        private readonly SolidCreationTypeEnum type;

        internal Solid(Part part, SolidCreationTypeEnum type)
        {
            this.part = part;
            this.type = type;
        }

        public Point MinimumPoint
        {
            get { throw new NotSupportedException(NotYet); }
        }

        public Point MaximumPoint
        {
            get { throw new NotSupportedException(NotYet); }
        }

        public Tekla.Structures.Solid.FaceEnumerator GetFaceEnumerator()
        {
            throw new NotSupportedException(NotYet);
        }

        /// <summary>One ArrayList of points for each polygon where the plane through the three points cuts the faces.</summary>
        public IEnumerator IntersectAllFaces(Point point1, Point point2, Point point3)
        {
            throw new NotSupportedException(NotYet);
        }

        /// <summary>The points where the line through the segment enters and leaves the solid.</summary>
        public ArrayList Intersect(LineSegment line)
        {
            throw new NotSupportedException(NotYet);
        }
    }
}

namespace Tekla.Structures.Solid
{
    public class Face
    {
        public Vector Normal;
        private readonly List<Loop> loops;

        public Face(Vector normal, List<Loop> loops)
        {
            Normal = normal;
            this.loops = loops;
        }

        public LoopEnumerator GetLoopEnumerator()
        {
            return new LoopEnumerator(loops);
        }
    }

    public class Loop
    {
        private readonly List<Point> vertices;

        public Loop(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public VertexEnumerator GetVertexEnumerator()
        {
            return new VertexEnumerator(vertices);
        }
    }

    /// <summary>Walks a list: MoveNext before the first Current, as IEnumerator does.</summary>
    public class ListEnumerator<T> : IEnumerator
    {
        private readonly List<T> items;
        private int index = -1;

        protected ListEnumerator(List<T> items)
        {
            this.items = items;
        }

        public T Current
        {
            get { return items[index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            if (index < items.Count)
                index++;
            return index < items.Count;
        }

        public void Reset()
        {
            index = -1;
        }
    }

    public class FaceEnumerator : ListEnumerator<Face>
    {
        public FaceEnumerator(List<Face> faces) : base(faces) { }
    }

    public class LoopEnumerator : ListEnumerator<Loop>
    {
        public LoopEnumerator(List<Loop> loops) : base(loops) { }
    }

    public class VertexEnumerator : ListEnumerator<Point>
    {
        public VertexEnumerator(List<Point> vertices) : base(vertices) { }
    }
}
