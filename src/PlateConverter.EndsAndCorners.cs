/*
 * Works out where a beam's ends lie once its cuts are applied, chooses corner offsets and
 * placement from plugin settings, clamps points to a box, and creates plate parts along a beam's
 * section. GetCutEndPoints inserts a temporary copy of the beam, gives it the beam's cut planes,
 * fittings and overlapping boolean cuts, projects the copy's solid onto the center line, and then
 * deletes the copy. CreateBeamsAlongSection intersects the beam with a plane in its local
 * coordinate system and inserts one plate for each slice plus two side plates. The helpers switch
 * on pluginData fields and leave their outputs unchanged for values their cases do not cover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using LorbeVik;
using Beam = Tekla.Structures.Model.Beam;
using Model = Tekla.Structures.Model.Model;
using Point = Tekla.Structures.Geometry3d.Point;
using Solid = Tekla.Structures.Model.Solid;
using Vector = Tekla.Structures.Geometry3d.Vector;


internal partial class PlateConverter
{
    /// <summary>
    /// Returns the two points on the beam's center line that bound its solid after cutting, with
    /// the point nearer the center line start first. If the temporary copy cannot be inserted, it
    /// returns the uncut center line instead.
    /// </summary>
    private static List<Point> GetCutEndPoints(Beam beam, Model activeModel)
    {
        var endPoints = new List<Point>();
        // The copy is created from the beam's runtime type and given the beam's ID before Select,
        // so Select loads the beam's properties into it before it is inserted as a separate part.
        var tempCopy = Activator.CreateInstance(beam.GetType()) as Beam;
        tempCopy.Identifier.ID = beam.Identifier.ID;
        tempCopy.Select();

        var setplane = new pelnovel.SetPlane(activeModel);
        if (tempCopy.Insert())
        {
            var children = beam.GetChildren();
            while (children.MoveNext())
            {
                if (children.Current is CutPlane || children.Current is Fitting || children.Current is BooleanPart)
                {
                    // Each child is handled between Begin and End with the work plane set to that
                    // child's coordinate system.
                    setplane.Begin(children.Current.GetCoordinateSystem());
                    // The children are enumerated a second time and the object with the same GUID
                    // is taken, so the object that gets reparented is a fresh instance rather than
                    // the one the outer loop holds.
                    var childrenAgain = beam.GetChildren();

                    var child = children.Current;
                    var found = false;
                    while (childrenAgain.MoveNext() && !found)
                    {
                        if (childrenAgain.Current.Identifier.GUID == child.Identifier.GUID)
                        {
                            child = childrenAgain.Current;
                            found = true;
                        }
                    }

                    var cutPlane = child as CutPlane;
                    if (cutPlane != null)
                    {
                        // Setting the copy as father and inserting adds a matching cut to the
                        // copy, so the copy's solid reflects it.
                        cutPlane.Father = tempCopy;
                        cutPlane.Insert();
                    }
                    var fitting = child as Fitting;
                    if (fitting != null)
                    {
                        fitting.Father = tempCopy;
                        fitting.Insert();
                    }
                    var booleanPart = child as BooleanPart;
                    if (booleanPart != null)
                    {
                        // The operative part is inserted under the class from StringResolver so
                        // that GetSolid can return its box. It is deleted afterwards whether or
                        // not the cut was applied.
                        var operativePart = booleanPart.OperativePart;

                        operativePart.Class = StringResolver.GetString(117983);
                        operativePart.Insert();
                        booleanPart.OperativePart = operativePart;
                        var operativeSolid = operativePart.GetSolid();

                        var operativeBox = new AABB(operativeSolid.MinimumPoint, operativeSolid.MaximumPoint);

                        // Only BOOLEAN_CUT parts whose bounding box overlaps the beam's bounding
                        // box are inserted on the temporary copy, as its cuts and fittings are.
                        if (booleanPart.Type == BooleanPart.BooleanTypeEnum.BOOLEAN_CUT)
                        {
                            var beamBox = new AABB(beam.GetSolid().MinimumPoint,
                                                             beam.GetSolid().MaximumPoint);

                            if (beamBox.Collide(operativeBox))
                            {
                                booleanPart.Father = tempCopy;
                                booleanPart.Insert();
                            }
                        }
                        operativePart.Delete();
                    }


                    setplane.End();
                }
            }
            var cutSolid = tempCopy.GetSolid();
            // Both corners of the cut solid are projected onto the center line segment. For
            // example, with a center line from X 0 to X 1000 and projections at 20 and 980, the
            // projection at 20 is nearer the start, so the result is {20, 980}.
            var l = beam.GetCenterLine(true).Cast<Point>().ToList();
            var intersection1 = pelnovel.Geo.GetClosestPointBetweenPointAndLineSegment3D(cutSolid.MinimumPoint, l[0],
                                                                                l[1], true);
            var intersection2 = pelnovel.Geo.GetClosestPointBetweenPointAndLineSegment3D(cutSolid.MaximumPoint, l[0],
                                                                                l[1], true);

            if (pelnovel.Compare.LT(pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(intersection1, l[0]),
                                   pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(intersection1, l[1])))
            {
                endPoints = new List<Point> {intersection1, intersection2};
            }
            else
            {
                endPoints = new List<Point> {intersection2, intersection1};
            }

            // The temporary copy is deleted once its solid has been measured, so it is not left in
            // the model.
            tempCopy.Delete();
        }
        else
        {
            endPoints = beam.GetCenterLine(true).Cast<Point>().ToList();
        }
        return endPoints;
    }

    static int PositiveModulo(int value, int modulus)
    {
        // Adding the modulus and taking the remainder again keeps negative results in range. For
        // example, value -1 and modulus 4 give -1 % 4 = -1, then -1 + 4 = 3, and 3 % 4 = 3. A
        // modulus of 0 throws DivideByZeroException.
        return ((value % modulus) + modulus) % modulus;
    }

    private void AdjustPoint(ref Point point, Beam beam, double leftLength, double rightLength, bool isStart)
    {
    }

    /// <summary>
    /// Both placing branches move the start and end points along X by their own offsets. Any other
    /// placing value leaves the beam's points as they are. The ref points themselves are never
    /// reassigned.
    /// </summary>
    private void ApplyBeamPlacement(Beam beam, ref Point start, ref Point end, double startOffset, double endOffset)
    {
        switch (pluginData.placing)
        {
            case 0:
                {
                    beam.StartPoint = start + new Point(startOffset, 0, 0);
                    beam.EndPoint = end + new Point(endOffset, 0, 0);
                    break;
                }
            case 1:
            case 2:
                beam.StartPoint = start + new Point(startOffset, 0, 0);
                beam.EndPoint = end + new Point(endOffset, 0, 0);
                break;
        }
    }

    /// <summary>
    /// For example, with cornerDetail 1 and primary 5, both offset and extension become -10. With
    /// cornerDetail 0, only extension is set to -2 * primary and offset stays at 0.
    /// </summary>
    private void CalculateCornerOffsets(double primary, double secondary, ref double offset, ref double extension)
    {
        SetDefaultDouble(ref secondary, primary);
        switch (pluginData.cornerDetail)
        {
            case 0:
                offset = 0;
                extension = -2 * primary;
                break;
            case 1:
                offset = -2 * primary;
                extension = -2 * primary;
                break;
            case 2:
                offset = -2 * secondary;
                extension = -2 * primary;
                break;
            case 3:
                offset = 2 * secondary;
                extension = -2 * primary;
                break;
        }
    }

    /// <summary>
    /// For example, with cornerDetail 3 and shortenValue 12, offset becomes -12. With cornerDetail
    /// 1, the extend value is used unchanged.
    /// </summary>
    private void SelectCornerOffset(double extendValue, ref double offset, double shortenValue)
    {
        switch (pluginData.cornerDetail)
        {
            case 0:
                offset = 0;
                break;
            case 1:
                offset = extendValue;
                break;
            case 2:
                offset = shortenValue;
                break;
            case 3:
                offset = -shortenValue;
                break;
        }
    }

    /// <summary>
    /// The corners can be given in any order, because each axis finds its own minimum and maximum,
    /// and every comparison goes through the Compare tolerance helpers. For example, corners
    /// (10,0,0) and (0,5,5) with point (12,-1,3) give (10,0,3).
    /// </summary>
    private Point ClampPointToBox(Point point, Point corner1, Point corner2)
    {
        Point result = new Point();

        double minX, minY, minZ, maxX, maxY, maxZ;
        if (pelnovel.Compare.LE(corner1.X, corner2.X))
        {
            minX = corner1.X;
            maxX = corner2.X;
        }
        else
        {
            minX = corner2.X;
            maxX = corner1.X;
        }

        if (pelnovel.Compare.LE(corner1.Y, corner2.Y))
        {
            minY = corner1.Y;
            maxY = corner2.Y;
        }
        else
        {
            minY = corner2.Y;
            maxY = corner1.Y;
        }

        if (pelnovel.Compare.LE(corner1.Z, corner2.Z))
        {
            minZ = corner1.Z;
            maxZ = corner2.Z;
        }
        else
        {
            minZ = corner2.Z;
            maxZ = corner1.Z;
        }

        result.X = pelnovel.Compare.LT(point.X, minX) ? minX : pelnovel.Compare.GT(point.X, maxX) ? maxX : point.X;
        result.Y = pelnovel.Compare.LT(point.Y, minY) ? minY : pelnovel.Compare.GT(point.Y, maxY) ? maxY : point.Y;
        result.Z = pelnovel.Compare.LT(point.Z, minZ) ? minZ : pelnovel.Compare.GT(point.Z, maxZ) ? maxZ : point.Z;

        return result;
    }

    private bool IsRectangularMatch(double startValue, double endValue, ref bool isInside)
    {
        // Unlike the tolerance comparisons used elsewhere, this is an exact double comparison, so
        // values that differ only by rounding count as unequal and set isInside to false.
        if (startValue != endValue)
        {
            isInside = false;
        }
        else
        {
            // With equal values, rectangularType 0 gives true and 1 gives false. For any other
            // type, isInside keeps its incoming value, and the method returns whatever isInside
            // holds.
            switch (pluginData.rectangularType)
            {
                case 0:
                    isInside = true;
                    break;
                case 1:
                    isInside = false;
                    break;
            }
        }

        return isInside;
    }

    /// <summary>
    /// Builds one plate per section slice found by the plane intersection, plus two more at ±sideOffset
    /// in local Y. Each plate gets the length of the beam in local X.
    /// </summary>
    private List<Beam> CreateBeamsAlongSection(Beam beam, List<double> dimensions, Point origin)
    {
        // The beam and origin are registered with the plane helper before Begin switches to the
        // beam's coordinate system, so the coordinates used below are local to the beam.
        var setplane = new pelnovel.SetPlane(model);
        setplane.Add(new ModelObject[] {beam});
        setplane.Add(new Point[] {origin});

        setplane.Begin(beam.GetCoordinateSystem());
        var inter = new pelnovel.Intersect.PlaneSolidIntersect(model);

        var len = Math.Abs(beam.StartPoint.X - beam.EndPoint.X);

        var newLine = new List<Beam>();
        // The cutting plane passes through the local origin and is spanned by X and Z. Each list
        // returned holds the points of one slice through the raw solid.
        var newPoints = inter.PlaneIntersectList(beam, new Point(),
                                                 new Point(1, 0, 0), new Point(0, 0, 1),
                                                 Solid.SolidCreationTypeEnum.RAW);

        // The count is taken before the two side entries are added and goes down by one per plate,
        // so only the entries after the original slices reach zero. For example, with 2 slices,
        // entries 0 and 1 get FRONT rotation and the two side entries get TOP.
        var count = newPoints.Count();

        // For example, dimensions[0] 200 and dimensions[2] 10 give sideOffset = 90, so the two added
        // plates sit at Y = ±90.
        var sideOffset = dimensions[0] / 2 - dimensions[2] / 2;
        newPoints.Add(
            new List<Point> { new Point(0, sideOffset, 0) });
        newPoints.Add(
            new List<Point> { new Point(0, -sideOffset, 0) });

        foreach (var item1 in newPoints)
        {
            // Each plate is placed at the average Y and Z of its slice's points, at local X 0, and
            // runs in +X for the length measured above.
            Point placing = new Point(0, item1.Sum(p => p.Y) / item1.Count(),
                                 item1.Sum(p => p.Z) / item1.Count());

            // For example, dimensions[0] 200 and dimensions[2] 10 give a plate width of 200 - 2 *
            // 10 = 180, with the height taken from dimensions[1].
            var inAW = dimensions[0] - dimensions[2] * 2;
            var inAH = dimensions[1];
            var ro = Position.RotationEnum.FRONT;
            if (count <= 0)
            {
                inAH = dimensions[2];
                inAW = dimensions[3];
                ro = Position.RotationEnum.TOP;
            }

            Beam abscBeam = new Beam();
            abscBeam.StartPoint = origin + placing;
            abscBeam.EndPoint = origin + placing + new Point(len, 0, 0);
            abscBeam.Profile.ProfileString = BuildPlateName(inAW, inAH);
            abscBeam.Name = UseStringOrDefault(pluginData.name, beam.Name);
            abscBeam.Material.MaterialString = UseStringOrDefault(pluginData.material, beam.Material.MaterialString);
            abscBeam.Class = UseStringOrDefault(pluginData.classString, beam.Class);
            abscBeam.Position.Rotation = ro;
            abscBeam.Position.Plane = Position.PlaneEnum.MIDDLE;
            abscBeam.Position.Depth = Position.DepthEnum.MIDDLE;
            abscBeam.PartNumber.Prefix = UseStringOrDefault(pluginData.partPref, beam.PartNumber.Prefix);
            abscBeam.PartNumber.StartNumber = UseIntOrDefault(pluginData.partStNum, beam.PartNumber.StartNumber);
            abscBeam.AssemblyNumber.Prefix = UseStringOrDefault(pluginData.assemblyPref, beam.AssemblyNumber.Prefix);
            abscBeam.AssemblyNumber.StartNumber = UseIntOrDefault(pluginData.assemblyStNum, beam.AssemblyNumber.StartNumber);

            CopyPartPrefixes(abscBeam, beam);

            abscBeam.Insert();
            newLine.Add(abscBeam);
            count--;
        }

        // The new plates are registered with the plane helper before End restores the previous
        // work plane, along with the beam and origin added earlier.
        setplane.Add(newLine);
        setplane.End();

        return newLine;
    }
}
