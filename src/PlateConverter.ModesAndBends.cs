/*
 * Holds the mode enums that pluginData settings are compared against, plus the geometry and
 * property helpers PlateConverter uses when it turns a source part into plates. The polygon
 * helpers drop points that lie on a straight run and rotate a point in XY. CopyPartProperties and
 * CopyReportPropertiesToParts carry name, material, class, numbering and report values from the
 * source to each plate, choosing per field between a plugin setting and the source value.
 * BendPlateCorners finds the facing edges of two contours and computes a fillet through
 * ComputeFilletArc inside a temporary work plane. It then shifts both edges of the lists it is
 * given in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using TSM = Tekla.Structures.Model;
using TSMUI = Tekla.Structures.Model.UI;
using pelnovel;
using LorbeVik;
using cns = pelnovel.Constants;

partial class PlateConverter
{
    public enum PartCopyMode
    {
        CopyValue = 0,
        EmptyValue = 1
    }
    /// <summary>
    /// pluginData stores these settings as ints, so the code casts each member to int before
    /// comparing.
    /// </summary>
    public enum PrefixMode
    {
        KeepPrefix = 0,
        ClearPrefix = 1
    }
    public enum AssemblyPrefixMode
    {
        KeepAssemblyPrefix = 0,
        ClearAssemblyPrefix = 1
    }
    public enum ClassMode
    {
        KeepClass = 0,
        ReplaceClass = 1
    }
    public enum NameMode
    {
        KeepName = 0,
        ReplaceName = 1
    }
    /// <summary>
    /// AssignPlacingPlane has branches only for Unplaced, FrontPlaced and BackPlaced.
    /// </summary>
    public enum PlacingMode
    {
        Unplaced = 0,
        FrontPlaced = 1,
        BackPlaced = 2,
        CenterPlaced = 3
    }
    public enum PlacingMode2
    {
        NoProfile = 0,
        SingleProfile = 1,
        MultipleProfiles = 2
    }
    public enum ReportMode
    {
        Hidden = 0,
        Shown = 1
    }

    //Полигон ------------------------------------------------------------------------------------------------------------------------

    private bool RemoveCollinearPoints(ref Polygon p)
    {
        // Builds a new polygon from the first point onward, keeping a point only if it does not
        // lie on the straight run from the last kept point to the next input point, and then
        // writes the result back through ref.
        bool delete = false;
        int deletePoint;

        Polygon result = new Polygon();
        Point pLast = new Point();
        Point pCurrent = new Point();
        Point pNext = new Point();

        result.Points.Add(p.Points[0]);
        for (int i = 1; i < p.Points.Count; i++)
        {
            pLast = (Point)result.Points[result.Points.Count - 1];
            pCurrent = (Point)p.Points[i];
            // The modulo makes the last input point compare against the first one, which closes
            // the ring.
            pNext = (Point)p.Points[(i + 1) % p.Points.Count];

            // A point is on the segment when the two partial distances add up to the direct one.
            // For (0,0),(5,0),(10,0): 5+5 equals 10, so (5,0) is dropped.
            if (Compare.EQ(Distance.PointToPoint(pLast, pCurrent) + Distance.PointToPoint(pCurrent, pNext),
                Distance.PointToPoint(pLast, pNext)))
            {
                delete = true;
            }
            else
                result.Points.Add(pCurrent);
        }
        // Сравнивает первую точку с последней
        if (result.Points.Count <= 4)
        {
            pLast = (Point)result.Points[result.Points.Count - 1];
            pCurrent = (Point)result.Points[0];
            pNext = (Point)result.Points[1];
            // Если совпадают
            if (Compare.EQ(Distance.PointToPoint(pLast, pCurrent) + Distance.PointToPoint(pCurrent, pNext),
                Distance.PointToPoint(pCurrent, pNext)))
                deletePoint = 1;
            else
                deletePoint = 0;

            // The condition above holds only when the last point and the first point coincide, so
            // deletePoint 1 trims a closing duplicate. This check runs only for results of four
            // points or fewer.
            result.Points.RemoveRange(result.Points.Count - deletePoint, deletePoint);
        }
        p = result;
        // The flag reports only points dropped in the loop; a trimmed closing duplicate does not
        // set it.
        return delete;

    }
    private Point RotatePointAround(Point pointLeft, Point pointRight, double rAngle)
    {
        // Angles of 360 or more become 0 rather than being reduced modulo 360, so 450 gives no
        // rotation.
        bool is360 = Compare.GE(rAngle, 360);
        double angle = is360 ? 0 : rAngle;
        angle = angle * Math.PI / 180;
        double sineAngle = Math.Sin(angle);
        double cosineAngle = Math.Cos(angle);

        // The rotation works on the offset from the pivot in X and Y only. Turning (1,0) about
        // (0,0) by 90 gives about (0,1).
        Point p = new Point(pointRight.X - pointLeft.X, pointRight.Y - pointLeft.Y);

        return new Point(p.X * cosineAngle - p.Y * sineAngle + pointLeft.X,
                         p.X * sineAngle + p.Y * cosineAngle + pointLeft.Y);

        
    }

    private void CopyPartProperties(Part plate, Part source)
    {
        plate.Name = UseStringOrDefault(pluginData.name, source.Name);

        plate.Material.MaterialString = UseStringOrDefault(pluginData.material, source.Material.MaterialString);

        plate.Class = UseStringOrDefault(pluginData.classString, source.Class);


        // Any prefix mode other than the two below leaves the plate's prefix as it was.
        if (pluginData.copyOrEmptyPartPrefix == (int)PrefixMode.KeepPrefix)
            plate.PartNumber.Prefix = UseStringOrDefault(pluginData.partPref, source.PartNumber.Prefix);
        else if (pluginData.copyOrEmptyPartPrefix == (int)PrefixMode.ClearPrefix)
            plate.PartNumber.Prefix = string.Empty; 
        // Start numbers go through UseIntOrDefault whatever prefix mode is set.
        plate.PartNumber.StartNumber = UseIntOrDefault(pluginData.partStNum, source.PartNumber.StartNumber);

        if (pluginData.copyOrEmptyAssemblyPrefix == (int)AssemblyPrefixMode.KeepAssemblyPrefix)
            plate.AssemblyNumber.Prefix = UseStringOrDefault(pluginData.assemblyPref, source.AssemblyNumber.Prefix);
        else if (pluginData.copyOrEmptyAssemblyPrefix == (int)AssemblyPrefixMode.ClearAssemblyPrefix)
            plate.AssemblyNumber.Prefix = string.Empty;         
        plate.AssemblyNumber.StartNumber = UseIntOrDefault(pluginData.assemblyStNum, source.AssemblyNumber.StartNumber);
    }
    /// <summary>
    /// With FrontPlaced or BackPlaced, the sign of the normal's Z chooses LEFT or RIGHT in opposite
    /// ways, and a Z of zero gives RIGHT in both. Any other setting returns without touching the
    /// plane. axisNormal is read here but never changed.
    /// </summary>
    private void AssignPlacingPlane(Beam polyPlate, ref Vector axisNormal)
    {
        if (pluginData.placing == (int)PlacingMode.Unplaced)
        {
            polyPlate.Position.Plane = TSM.Position.PlaneEnum.MIDDLE;
            return;
        }
        if (pluginData.placing == (int)PlacingMode.FrontPlaced)
        {
            if (Compare.LT(axisNormal.Z, 0))
                polyPlate.Position.Plane = TSM.Position.PlaneEnum.LEFT;
            else
                polyPlate.Position.Plane = TSM.Position.PlaneEnum.RIGHT;
            return;
        }
        if (pluginData.placing == (int)PlacingMode.BackPlaced)
        {
            if (Compare.GT(axisNormal.Z, 0))
                polyPlate.Position.Plane = TSM.Position.PlaneEnum.LEFT;
            else
                polyPlate.Position.Plane = TSM.Position.PlaneEnum.RIGHT;
            return;
        }
    }
    /// <summary>
    /// p1 is the corner and p2 and p3 end its two legs. Only X and Y are read, and margin is not
    /// used.
    /// </summary>
    private List<Point> ComputeFilletArc(Point p1, Point p2, Point p3, double amplitude, double margin)
    {
        Point v1 = new Point(p1 - p2);
        Point v2 = new Point(p1 - p3);

        double tan = Math.Abs(Math.Tan((Math.Atan2(v1.Y, v1.X) - Math.Atan2(v2.Y, v2.X)) / 2));
        // The tangent length is the radius over the tangent of the half angle. For a right angle
        // the tangent is 1, so an amplitude of 20 gives 20.
        double ctan = amplitude / tan;
        double diag = amplitude;

        double a1 = CalculateHypotenuse(v1.X, v1.Y);
        double a2 = CalculateHypotenuse(v2.X, v2.Y);
        double minA = Math.Min(a1, a2);

        // If the tangent length exceeds the shorter leg, it is clamped to that leg and the radius
        // shrinks to match. With legs of 100 and 15 and a right angle, both become 15.
        if (ctan > minA)
        {
            ctan = minA;
            diag = minA * tan;
        }

        Point pRec = OffsetPoint(p1, ctan, a1, v1.X, v1.Y);
        Point pRec1 = OffsetPoint(p1, ctan, a2, v2.X, v2.Y);

        Point vec = new Point(p1.X * 2 - pRec.X - pRec1.X, p1.Y * 2 - pRec.Y - pRec1.Y);
        double m = CalculateHypotenuse(vec.X, vec.Y);
        // The tangent length and the radius form a right triangle whose hypotenuse is the distance
        // from the corner to the arc centre along the bisector vec.
        double centerDistance = CalculateHypotenuse(ctan, diag);
        Point pRad = OffsetPoint(p1, centerDistance, m, vec.X, vec.Y);

        double x1 = Math.Min(GetAngleBetweenPoints(pRad, pRec1, false),
            GetAngleBetweenPoints(pRad, pRec, false));
        double x2 = Math.Max(GetAngleBetweenPoints(pRad, pRec1, false),
            GetAngleBetweenPoints(pRad, pRec, false));

        List<Point> res = new List<Point>();

        // Each angle a is placed at a minus 90 degrees on the circle. Index 0 and index 3 are the
        // ends of the arc, and index 1 and index 2 are intermediate points.
        List<double> as1 = new List<double>();
        as1.Add(x1);
        as1.Add(x1 - 90);
        as1.Add(x2 + 90);
        as1.Add(x2);
        as1.Add(x1 + 90);
        as1.Add(x2 - 90);

        foreach (double a in as1)
        {
            double x3 = pRad.X + Math.Cos((a * Math.PI / 180) - Math.PI / 2) * diag;
            double y3 = pRad.Y + Math.Sin((a * Math.PI / 180) - Math.PI / 2) * diag;

            res.Add(new Point(x3, y3));
        }
        // If the set at indices 4 and 5 lies nearer the corner, it replaces indices 1 and 2, so
        // the intermediate points sit on the corner's side.
        if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints2D(res[4], p1), Geo.GetDistanceBeetveenTwoPoints2D(res[1], p1)))
        {
            res[1] = res[4];
            res[2] = res[5];
        }
        return res;

    }
    /// <summary>
    /// Moves the closest edge of each contour in place so the two contours meet around a fillet of
    /// radius amplitude.
    /// </summary>
    private void BendPlateCorners(List<Point> cs1, List<Point> cs2, double amplitude)
    {
        int[] nearestPoints = FindClosestEdgePair(cs1, cs2);

        Point center1 = cs1.Aggregate((acc, next) => acc + next);
        center1 = new Point(center1.X / cs1.Count, center1.Y / cs1.Count, center1.Z / cs1.Count);

        // Wraps to index 0 when the nearest edge starts at the last point.
        int indexNext = nearestPoints[0] + 1 >= cs1.Count ? 0 : nearestPoints[0] + 1;

        LineSegment ls11 = new LineSegment(cs1[nearestPoints[0]], cs1[indexNext]);
        Point pA = Geo.GetClosestPointBetweenPointAndLineSegment3D(center1, ls11, true);
        Vector v11 = new Vector(center1 - pA);
        v11.GetLength();
        v11.Normalize();

        Point center2 = cs2.Aggregate((acc, next) => acc + next);
        center2 = new Point(center2.X / cs2.Count, center2.Y / cs2.Count, center2.Z / cs2.Count);

        int indexNext1 = nearestPoints[1] + 1 >= cs2.Count ? 0 : nearestPoints[1] + 1;
        LineSegment ls21 = new LineSegment(cs2[nearestPoints[1]], cs2[indexNext1]);
        Point pA1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(center2, ls21, true);
        Vector v12 = new Vector(center2 - pA1);
        v12.GetLength();
        v12.Normalize();

        // Intersects the two lines that run from each centroid to its edge; p1 is the point on the
        // first line.
        Point[] ptss = Geo.GetClosestPointsBetweenTwoLineSegments3D(center1, pA, center2, pA1, true);

        Point p1 = ptss[0];
        Point p2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(center2, p1, p1 + (Point)v12, true);
        Point p3 = Geo.GetClosestPointBetweenPointAndLineSegment3D(center1, p1, p1 + (Point)v11, true);

        Vector v21 = new Vector(p1 - pA);
        v21.Normalize();
        double lngthA = Geo.GetDistanceBeetveenTwoPoints3D(pA, p1);


        Vector v22 = new Vector(ptss[1] - pA1);
        v22.Normalize();
        double lngthA1 = Geo.GetDistanceBeetveenTwoPoints3D(pA1, ptss[1]);

        // The fillet is computed between Begin and End of a plane built on p1, p2 and p3, because
        // ComputeFilletArc reads only X and Y.
        SetPlane plane = new SetPlane(model);
        plane.AddPoints(new Point[] { p1, p2, p3 });
        plane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point>() { p1, p2, p3 }));
        List<Point> pps = ComputeFilletArc(p1, p2, p3, amplitude, 0);
        double d21 = 0;
        double d22 = 0;
        // d21 holds the larger of the two distances from the corner to the arc ends, and d22 holds
        // the smaller.
        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1, pps[3]),
            Geo.GetDistanceBeetveenTwoPoints3D(p1, pps[0])))
        {
            d21 = Geo.GetDistanceBeetveenTwoPoints3D(p1, pps[3]);
            d22 = Geo.GetDistanceBeetveenTwoPoints3D(p1, pps[0]);
        }
        else
        {
            d21 = Geo.GetDistanceBeetveenTwoPoints3D(p1, pps[0]);
            d22 = Geo.GetDistanceBeetveenTwoPoints3D(p1, pps[3]);
        }
        plane.End();

        // Both ends of an edge get the same offset, so the edge stays parallel. The offset carries
        // pA to p1 and then moves it toward its centroid by d22 for cs1 or by d21 for cs2.
        cs1[nearestPoints[0]] += v11 * d22 + v21 * lngthA;
        cs2[nearestPoints[1]] += v12 * d21 + v22 * lngthA1;
        cs2[indexNext1] += v12 * d21 + v22 * lngthA1;
        cs1[indexNext] += v11 * d22 + v21 * lngthA;
    }
    // Присвоение UDA пластинам по данным исходной балки
    void CopyReportPropertiesToParts(List<Part> plates, Beam beam)
    {
        string partPosUDAValue = string.Empty;
        string asmPosUDAValue = string.Empty;
        // Both report values are read once from the beam and start as empty strings.
        beam.GetReportProperty("POSITION", ref partPosUDAValue);
        beam.GetReportProperty("ASSEMBLY_POS", ref asmPosUDAValue);

        foreach (Part p in plates)
        {                                
            SetUserPropertyIfSet(p, pluginData.profileUDA, beam.Profile.ProfileString);
            SetUserPropertyIfSet(p, pluginData.partPosUDA, partPosUDAValue);
            SetUserPropertyIfSet(p, pluginData.asmPosUDA, asmPosUDAValue);
        }
    }
    void SetUserPropertyIfSet(Part p, string key, string value)
    {
        // A key equal to cns.DEF_STR writes nothing, so a plugin field left at that value adds no
        // user property.
        if (key != cns.DEF_STR)
            p.SetUserProperty(key, value);
    }
}
