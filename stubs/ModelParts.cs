// Plain stand-in for the CAD host's model API (parts, assemblies, cuts), written from how the plug-in's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Profile { public string ProfileString = string.Empty; }

    public class Material { public string MaterialString = string.Empty; }

    public class NumberingSeries
    {
        public string Prefix = string.Empty;
        public int StartNumber = 1;
    }

    public class Position
    {
        public enum PlaneEnum { MIDDLE, LEFT, RIGHT }
        public enum RotationEnum { FRONT, TOP, BACK, BELOW }
        public enum DepthEnum { MIDDLE, FRONT, BEHIND }

        public PlaneEnum Plane;
        public double PlaneOffset;
        public RotationEnum Rotation;
        public double RotationOffset;
        public DepthEnum Depth;
        public double DepthOffset;
    }

    public class Chamfer
    {
        public enum ChamferTypeEnum { CHAMFER_NONE, CHAMFER_LINE, CHAMFER_ROUNDING, CHAMFER_ARC, CHAMFER_ARC_POINT }

        public double X;
        public double Y;
        public ChamferTypeEnum Type;

        public Chamfer() { }

        public Chamfer(double x, double y, ChamferTypeEnum type) { X = x; Y = y; Type = type; }
    }

    public class ContourPoint : Point
    {
        public Chamfer Chamfer;

        public ContourPoint() { Chamfer = new Chamfer(); }

        public ContourPoint(Point point, Chamfer chamfer) : base(point) { Chamfer = chamfer ?? new Chamfer(); }
    }

    public class Contour { public ArrayList ContourPoints = new ArrayList(); }

    public abstract class Part : ModelObject
    {
        public Profile Profile = new Profile();
        public Material Material = new Material();
        public string Name = string.Empty;
        public string Class = string.Empty;
        public NumberingSeries PartNumber = new NumberingSeries();
        public NumberingSeries AssemblyNumber = new NumberingSeries();
        public Position Position = new Position();

        public Solid GetSolid() { return new Solid(this, Solid.SolidCreationTypeEnum.NORMAL); }

        public Solid GetSolid(Solid.SolidCreationTypeEnum type) { return new Solid(this, type); }

        /// <summary>A part whose profile the catalog does not know is refused, as the host refuses it.</summary>
        public override bool Insert() { return Tekla.Structures.Catalogs.ProfileItem.Find(Profile.ProfileString) != null && base.Insert(); }

        /// <summary>The part's cut planes, fittings and boolean parts.</summary>
        public ModelObjectEnumerator GetBooleans() { return GetChildren(); }

        public ModelObjectEnumerator GetBolts()
        {
            int id = Identifier.ID;
            return Store.Where(o => o is BoltGroup && ((BoltGroup)o).Joins(id));
        }

        public ModelObjectEnumerator GetWelds()
        {
            int id = Identifier.ID;
            return Store.Where(o => o is BaseWeld && (Store.IsObject(((BaseWeld)o).MainObject, id) || Store.IsObject(((BaseWeld)o).SecondaryObject, id)));
        }

        /// <summary>The assembly holding the part; a part in none gets its own assembly with it as the main part.</summary>
        public Assembly GetAssembly()
        {
            int id = Identifier.ID;
            ModelObjectEnumerator found = Store.Where(o => o is Assembly && ((Assembly)o).Holds(id));
            if (found.MoveNext())
                return (Assembly)found.Current;
            Assembly assembly = new Assembly { MainPart = this };
            assembly.Insert();
            return assembly;
        }

        /// <summary>The reference line in the current plane (the stand-in applies no cuts to it).</summary>
        public ArrayList GetCenterLine(bool withCutsFittings)
        {
            // Tekla returns the line through the centre of the profile, which the position
            // settings can move off the reference line; this stub returns the stored reference
            // points as they are, whatever withCutsFittings says.
            return new ArrayList(((Part)Store.Current(this)).ReferencePoints());
        }

        internal abstract List<Point> ReferencePoints();

        internal override object Report(string name)
        {
            switch (name)
            {
                case "PROFILE": return Profile.ProfileString;
                case "MATERIAL": return Material.MaterialString;
                case "NAME": return Name;
                case "CLASS": return Class;
                case "PART_PREFIX": return PartNumber.Prefix;
                case "ASSEMBLY_PREFIX": return AssemblyNumber.Prefix;
                // The stand-in numbers nothing, so a position is its series' prefix and start number.
                case "PART_POS":
                case "POSITION": return PartNumber.Prefix + PartNumber.StartNumber;
                case "ASSEMBLY_POS": return AssemblyNumber.Prefix + AssemblyNumber.StartNumber;
                // This stub adds up the lengths between the reference points, so no cut or fitting
                // shortens the part, unlike Tekla, whose LENGTH takes cuts and fittings into
                // account; a contour plate gets no length here and falls through to the base
                // report.
                case "LENGTH":
                    if (this is ContourPlate)
                        break;
                    List<Point> points = ReferencePoints();
                    double length = 0.0;
                    for (int i = 1; i < points.Count; i++)
                        length += Distance.PointToPoint(points[i - 1], points[i]);
                    return length;
            }
            return base.Report(name);
        }

        /// <summary>A system on a line: X along it, Y towards global Z made square to X (global X for a line along Z).</summary>
        internal static CoordinateSystem LineSystem(Point start, Point end)
        {
            Vector x = new Vector(end - start);
            Vector up = Store.LocalDirection(new Vector(0, 0, 1));
            if (x.GetLength() < 1e-9)
                return new CoordinateSystem(start, Store.LocalDirection(new Vector(1, 0, 0)), Store.LocalDirection(new Vector(0, 1, 0)));
            Vector z = x.Cross(up);
            if (z.GetLength() < 1e-9 * x.GetLength())
                return new CoordinateSystem(start, x.GetNormal(), Store.LocalDirection(new Vector(1, 0, 0)));
            return new CoordinateSystem(start, x.GetNormal(), z.Cross(x).GetNormal());
        }

        internal static List<Point> Points(Contour contour)
        {
            List<Point> points = new List<Point>();
            foreach (Point p in contour.ContourPoints)
                points.Add(new Point(p));
            return points;
        }
    }

    public class Beam : Part
    {
        public enum BeamTypeEnum { BEAM, PANEL, SLAB, COLUMN, STRIP_FOOTING, PAD_FOOTING }

        public Point StartPoint = new Point();
        public Point EndPoint = new Point();
        public BeamTypeEnum Type;

        public Beam() { }

        public Beam(BeamTypeEnum type) { Type = type; }

        public Beam(Point startPoint, Point endPoint) { StartPoint = new Point(startPoint); EndPoint = new Point(endPoint); }

        internal override CoordinateSystem OwnCoordinateSystem() { return LineSystem(StartPoint, EndPoint); }

        internal override List<Point> ReferencePoints() { return new List<Point> { new Point(StartPoint), new Point(EndPoint) }; }
    }

    public class PolyBeam : Part
    {
        public Contour Contour = new Contour();

        public bool AddContourPoint(ContourPoint point)
        {
            Contour.ContourPoints.Add(point);
            return true;
        }

        internal override CoordinateSystem OwnCoordinateSystem()
        {
            List<Point> points = Points(Contour);
            return points.Count < 2 ? new CoordinateSystem() : LineSystem(points[0], points[1]);
        }

        internal override List<Point> ReferencePoints() { return Points(Contour); }
    }

    public class ContourPlate : Part
    {
        public Contour Contour = new Contour();

        public bool AddContourPoint(ContourPoint point)
        {
            Contour.ContourPoints.Add(point);
            return true;
        }

        /// <summary>Origin on the first point, X along the first edge, Z along the contour's normal.</summary>
        internal override CoordinateSystem OwnCoordinateSystem()
        {
            List<Point> points = Points(Contour);
            if (points.Count < 3)
                return new CoordinateSystem();
            Vector normal = new Vector();
            for (int i = 0; i < points.Count; i++)
            {
                Point a = points[i], b = points[(i + 1) % points.Count];
                normal = new Vector(normal.X + (a.Y - b.Y) * (a.Z + b.Z), normal.Y + (a.Z - b.Z) * (a.X + b.X), normal.Z + (a.X - b.X) * (a.Y + b.Y));
            }
            Vector x = new Vector(points[1] - points[0]);
            return new CoordinateSystem(points[0], x.GetNormal(), normal.Cross(x).GetNormal());
        }

        internal override List<Point> ReferencePoints() { return Points(Contour); }
    }

    /// <summary>A plate bent from plates; it keeps the joined plates and the bending radius.</summary>
    public class BentPlate : Part
    {
        internal List<ContourPlate> Plates = new List<ContourPlate>();
        public double Radius;

        internal override CoordinateSystem OwnCoordinateSystem() { return Plates.Count == 0 ? new CoordinateSystem() : Plates[0].OwnCoordinateSystem(); }

        internal override List<Point> ReferencePoints()
        {
            List<Point> points = new List<Point>();
            foreach (ContourPlate plate in Plates)
                points.AddRange(plate.ReferencePoints());
            return points;
        }
    }

    public class Assembly : ModelObject
    {
        public string Name = string.Empty;
        internal ModelObject MainPart;
        internal List<ModelObject> Secondaries = new List<ModelObject>();
        internal List<ModelObject> SubAssemblies = new List<ModelObject>();

        /// <summary>Adds a part as a secondary, an assembly as a sub-assembly; Modify stores the change.</summary>
        public bool Add(ModelObject modelObject)
        {
            if (modelObject is Assembly)
                SubAssemblies.Add(modelObject);
            else if (modelObject is Part)
                Secondaries.Add(modelObject);
            else
                return false;
            return true;
        }

        public bool SetMainPart(Part part)
        {
            MainPart = part;
            return true;
        }

        public ModelObject GetMainPart() { return ((Assembly)Store.Current(this)).MainPart; }

        public ArrayList GetSecondaries() { return new ArrayList(((Assembly)Store.Current(this)).Secondaries); }

        public ArrayList GetSubAssemblies() { return new ArrayList(((Assembly)Store.Current(this)).SubAssemblies); }

        /// <summary>The assembly this one is a sub-assembly of, or null.</summary>
        public Assembly GetAssembly()
        {
            int id = Identifier.ID;
            ModelObjectEnumerator found = Store.Where(o => o is Assembly && ((Assembly)o).SubAssemblies.Exists(a => Store.IsObject(a, id)));
            return found.MoveNext() ? (Assembly)found.Current : null;
        }

        internal bool Holds(int id) { return Store.IsObject(MainPart, id) || Secondaries.Exists(p => Store.IsObject(p, id)); }

        internal override CoordinateSystem OwnCoordinateSystem() { return MainPart == null ? base.OwnCoordinateSystem() : MainPart.OwnCoordinateSystem(); }

        internal override object Report(string name) { return name == "NAME" ? Name : base.Report(name); }
    }

    /// <summary>An object that changes its father part: cut plane, fitting or boolean part.</summary>
    public abstract class Boolean : ModelObject
    {
        public ModelObject Father;
    }

    public class Plane
    {
        public Point Origin = new Point();
        public Vector AxisX = new Vector(1, 0, 0);
        public Vector AxisY = new Vector(0, 1, 0);
    }

    public class CutPlane : Boolean
    {
        public Plane Plane = new Plane();

        internal override CoordinateSystem OwnCoordinateSystem() { return new CoordinateSystem(Plane.Origin, Plane.AxisX, Plane.AxisY); }
    }

    public class Fitting : Boolean
    {
        public Plane Plane = new Plane();

        internal override CoordinateSystem OwnCoordinateSystem() { return new CoordinateSystem(Plane.Origin, Plane.AxisX, Plane.AxisY); }
    }

    public class BooleanPart : Boolean
    {
        public enum BooleanTypeEnum { BOOLEAN_ADD = 1, BOOLEAN_CUT, BOOLEAN_WELDPREP }

        public Part OperativePart;
        public BooleanTypeEnum Type = BooleanTypeEnum.BOOLEAN_CUT;

        public bool SetOperativePart(Part part)
        {
            OperativePart = part;
            return true;
        }

        internal override CoordinateSystem OwnCoordinateSystem() { return OperativePart == null ? base.OwnCoordinateSystem() : OperativePart.OwnCoordinateSystem(); }
    }
}
