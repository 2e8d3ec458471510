// Plain stand-in for the CAD host's model API (bolts and welds), written from how the plug-in's code calls it.
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>Bolts (or holes, when Bolt is false) through the parts they join.</summary>
    public abstract class BoltGroup : ModelObject
    {
        public Part PartToBoltTo;
        public Part PartToBeBolted;
        public List<ModelObject> OtherPartsToBolt = new List<ModelObject>();
        public Point FirstPosition = new Point();
        public Point SecondPosition = new Point();
        public bool Bolt = true;
        public double BoltSize;
        public string BoltStandard = string.Empty;

        /// <summary>The bolt centres in the plane the group was read in.</summary>
        public ArrayList BoltPositions
        {
            get
            {
                Matrix toPlane = MatrixFactory.FromCoordinateSystem(OwnCoordinateSystem());
                ArrayList positions = new ArrayList();
                foreach (Point p in LocalPositions())
                    positions.Add(toPlane.Transform(p));
                return positions;
            }
        }

        /// <summary>The bolt centres in the group's own system (X along first to second position, Z along the bolts).</summary>
        internal abstract List<Point> LocalPositions();

        /// <summary>Origin on the first position, X towards the second, Z along the bolts: the Z of the part bolted to.</summary>
        internal override CoordinateSystem OwnCoordinateSystem()
        {
            Vector x = new Vector(SecondPosition - FirstPosition);
            CoordinateSystem part = PartToBoltTo == null ? null : PartToBoltTo.OwnCoordinateSystem();
            Vector axis = part == null ? Store.LocalDirection(new Vector(0, 0, 1)) : part.AxisX.Cross(part.AxisY);
            Vector y = axis.Cross(x);
            if (y.GetLength() < 1e-9)
                return Part.LineSystem(FirstPosition, SecondPosition);
            return new CoordinateSystem(FirstPosition, x.GetNormal(), y.GetNormal());
        }

        internal bool Joins(int id)
        {
            return Store.IsObject(PartToBoltTo, id) || Store.IsObject(PartToBeBolted, id) || OtherPartsToBolt.Exists(p => Store.IsObject(p, id));
        }
    }

    /// <summary>Bolts in rows: the X distances step along the group from the first position, the Y distances across it about the line.</summary>
    public class BoltArray : BoltGroup
    {
        internal List<double> DistX = new List<double>();
        internal List<double> DistY = new List<double>();

        public bool AddBoltDistX(double distance) { DistX.Add(distance); return true; }

        public bool AddBoltDistY(double distance) { DistY.Add(distance); return true; }

        internal override List<Point> LocalPositions()
        {
            List<double> xs = Steps(DistX, false), ys = Steps(DistY, true);
            List<Point> points = new List<Point>();
            foreach (double x in xs)
            {
                foreach (double y in ys)
                    points.Add(new Point(x, y, 0));
            }
            return points;
        }

        private static List<double> Steps(List<double> distances, bool centred)
        {
            List<double> steps = new List<double> { 0.0 };
            foreach (double d in distances)
                steps.Add(steps[steps.Count - 1] + d);
            double shift = centred ? steps[steps.Count - 1] / 2.0 : 0.0;
            return steps.ConvertAll(s => s - shift);
        }
    }

    public abstract class BaseWeld : ModelObject
    {
        public enum WeldTypeEnum { WELD_TYPE_NONE, WELD_TYPE_EDGE_FLANGE, WELD_TYPE_SQUARE_GROOVE_SQUARE_BUTT, WELD_TYPE_BEVEL_GROOVE_SINGLE_V_BUTT, WELD_TYPE_BEVEL_GROOVE_SINGLE_BEVEL_BUTT, WELD_TYPE_SINGLE_V_BUTT_WITH_BROAD_ROOT_FACE, WELD_TYPE_SINGLE_BEVEL_BUTT_WITH_BROAD_ROOT_FACE, WELD_TYPE_U_GROOVE_SINGLE_U_BUTT, WELD_TYPE_J_GROOVE_J_BUTT, WELD_TYPE_BEVEL_BACKING, WELD_TYPE_FILLET }
        public enum WeldContourEnum { WELD_CONTOUR_NONE, WELD_CONTOUR_FLUSH, WELD_CONTOUR_CONVEX, WELD_CONTOUR_CONCAVE }
        public enum WeldFinishEnum { WELD_FINISH_NONE, WELD_FINISH_GRIND, WELD_FINISH_MACHINE, WELD_FINISH_CHIP }
        public enum WeldIntermittentTypeEnum { CONTINUOUS, CHAIN_INTERMITTENT, STAGGERED_INTERMITTENT }

        public ModelObject MainObject;
        public ModelObject SecondaryObject;
        public double SizeAbove, SizeBelow, AngleAbove, AngleBelow, LengthAbove, LengthBelow, PitchAbove, PitchBelow;
        public double RootFaceAbove, RootFaceBelow, EffectiveThroatAbove, EffectiveThroatBelow, RootOpeningAbove, RootOpeningBelow;
        public WeldTypeEnum TypeAbove, TypeBelow;
        public WeldContourEnum ContourAbove, ContourBelow;
        public WeldFinishEnum FinishAbove, FinishBelow;
        public WeldIntermittentTypeEnum IntermittentType;
        public string PrefixAboveLine = string.Empty, PrefixBelowLine = string.Empty, ReferenceText = string.Empty;
        public bool AroundWeld, ShopWeld;

        /// <summary>A weld lies in the system of its main part.</summary>
        internal override CoordinateSystem OwnCoordinateSystem() { return MainObject == null ? base.OwnCoordinateSystem() : MainObject.OwnCoordinateSystem(); }
    }

    public class Weld : BaseWeld { }
}
