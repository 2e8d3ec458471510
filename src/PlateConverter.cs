/*
 * Converts selected beams into plates and measures distances between polygons and solids. The
 * constructor picks the beams and stores the plugin data. For each beam, ConvertBeamsToPlates
 * reads its cached outline extremes, picks a base point, opens a SetPlane span on the beam's
 * coordinate system and builds parts from the profile dimensions. The distance helpers layer on
 * each other: GetMinimumSolidDistance walks face loops and calls
 * GetMinimumDistanceBetweenPolygons. That method uses SegmentCrossesPolygon, which calls
 * IntersectRayWithPolygonPlane, and GetDistanceToPolygon, each inside its own SetPlane Begin/End
 * span. GetBeamOutlinePoints keeps a static per-beam point cache that all instances share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LorbeVik;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Solid;
using g3 = Tekla.Structures.Geometry3d;

internal partial class PlateConverter
{
    const string PlateCode = "PL";
    const double PlateThicknessLimit = 50000.0;
    /// <summary>
    /// GetDistanceToPolygon returns 0 at once for a polygon with fewer points than this.
    /// </summary>
    const int MinPolygonPointCount = 3;
    const int DefaultSampleCount = 3;
    const string BllCode = "BLL";
    const string LengthCode = "L";
    const string TCode = "T";
    const string WiCode = "WI";
    const int StartIndex = 1;
    const int ProbeDirectionCount = 4;
    const int PairSize = 2;
    const int SearchBudget = 6;
    const int TriangleVertexCount = 3;
    /// <summary>
    /// Number of shifted retries in each retry loop of GetPlaneIntersections; with a 0.25 step the
    /// shift grows 0.25, 0.5, 0.75, 1.0, 1.25 on every axis.
    /// </summary>
    const int IntersectionProbeCount = 5;
    const int FaceSideCount = 4;
    const int ExtendedLimit = 7;
    const int PlaneSampleCount = 5;
    const int OffsetCount = 6;
    const int AxisCount = 3;
    const int HexagonCount = 6;

    /// <summary>
    /// Holds the two values true and false, in that order.
    /// </summary>
    private List<bool> BoolChoices;
    private PluginData pluginData;
    private g3.CoordinateSystem WorkingCoordinateSystem;
    private Model model;
    private bool UseOffsetPoint;
    /// <summary>
    /// Fixed base point for every beam when UseOffsetPoint is false; otherwise overwritten with
    /// each beam's computed base point.
    /// </summary>
    private g3.Point ReferencePoint;
    private List<BeamItem> BeamItems;
    private bool ApplyFilter;
    /// <summary>
    /// Static, so beam outline points cached by one converter are reused by every later one; each
    /// entry pairs a beam ID with that beam's points.
    /// </summary>
    private static List<Tuple<int, List<g3.Point>>> PointCache;
    /// <summary>
    /// Incremented once per beam before its parts are built, so the first beam sees 0.
    /// </summary>
    private int CurrentBeamIndex = -1;

    /***********************************************************************************************************/
    //Constructor, constructs object PlateConverter
    public PlateConverter(PluginData _data, g3.Point _point, Tekla.Structures.Identifier beamGuid, bool useOffsetPoint, bool applyFilter)
    {
        model = new Model();

        BoolChoices = new List<bool>() { true, false };

        WorkingCoordinateSystem = new g3.CoordinateSystem();

        // The defaults are applied to the caller's data by reference before it is stored, so the
        // stored PluginData already has them.
        ApplyDefaults(ref _data);

        pluginData = _data;
        ReferencePoint = _point;
        // Beam selection runs here in the constructor, so BeamItems is fixed for the object's
        // lifetime.
        BeamItems = SelectBeams(beamGuid);
        UseOffsetPoint = useOffsetPoint;
        ApplyFilter = applyFilter;
    }

    /***********************************************************************************************************/

    public void ConvertBeamsToPlates(pelnovel.CSLocalization csl)
    {
        if (BeamItems != null && BeamItems.Count > 0)
        {
            for (int i = 0; i < BeamItems.Count; i++)
            {
                Beam beam = BeamItems[i].Beam;
                beam.Select();

                List<Part> createdParts = new List<Part>();

                // The cached outline is read without refresh; its first point is used as the
                // minimum and its last as the maximum.
                List<g3.Point> ptMinMax = GetBeamOutlinePoints(beam, model, false);

                g3.Point ptMin = ptMinMax.First(), ptMax = ptMinMax.Last();

                g3.Point basePoint;//Base point

                if (!UseOffsetPoint)
                {
                    basePoint = new g3.Point(ReferencePoint);
                }
                else
                {
                    // With offsets, the base point is the beam's minimum outline point shifted by
                    // the plugin offsets; for example, min (100, 0, 0) with offsets (10, 20, 0)
                    // gives (110, 20, 0).
                    basePoint = new g3.Point(ptMin.X + pluginData.offsetX, ptMin.Y + pluginData.offsetY, ptMin.Z + pluginData.offsetZ);

                    // The computed base point is written back so ReferencePoint keeps the last
                    // beam's value after the loop.
                    ReferencePoint = new g3.Point(basePoint);
                }

                //draw base plane
                pelnovel.SetPlane sp = new pelnovel.SetPlane(model);
                // The base point and both extremes go into the plane before Begin, and the span
                // stays open until End at the bottom of the loop body, after all parts are built.
                sp.AddPoints(basePoint, ptMin, ptMax);
                sp.Begin(beam.GetCoordinateSystem());

                CurrentBeamIndex++;

                // basePoint is changed by reference; the returned flag is passed on to part
                // creation as runsAlongZ.
                bool runsAlongZ = ToBeamCoordinates(beam, ref basePoint);

                if (BeamItems[i].IsParametric)
                {
                    int profileMode = ClassifyProfileDimensions(((Part)beam).Profile.ProfileString);
                    // The profile prefix is stripped from the front before parsing, so only the
                    // dimension text is parsed.
                    List<double> dimensions = ParseDimensionValues(((Part)beam).Profile.ProfileString.Remove(0, BeamItems[i].ProfilePrefix.Length));
                    createdParts = CreateProfileParts(beam, dimensions, basePoint, profileMode, ptMin, ptMax, runsAlongZ, BeamItems[i].ProfileType, csl);
                }
                else
                {
                    List<double> dimensions = ReadProfileParameters(((Part)beam).Profile.ProfileString);
                    // Non-parametric profiles take their dimensions from the profile parameters
                    // and use a fixed mode of 5 instead of a classified one.
                    createdParts = CreateProfileParts(beam, dimensions, basePoint, 5, ptMin, ptMax, runsAlongZ, BeamItems[i].ProfileType, csl);
                }

                if (createdParts != null && createdParts.Count > 0)
                {
                    // Booleans and welds run only when at least one part was created.
                    ProcessPartsWithBooleansAndWelds(createdParts, beam, basePoint);
                }

                sp.End();
            }
            return;
        }

        // When no beams were selected, a temporary beam with a resolved profile string is inserted
        // and, if insertion succeeds, deleted again.
        Beam testBeam = new Beam();
        testBeam.Profile.ProfileString = StringResolver.GetString(131031);
        testBeam.StartPoint = new g3.Point();
        testBeam.EndPoint = new g3.Point(10, 10, 10);
        if (testBeam.Insert())
        {
            testBeam.Delete();
        }
    }

    /***********************************************************************************************************/
    public double GetDistanceToPolygon(g3.Point point, List<g3.Point> polygon, List<List<g3.Point>> voidPts, Model model)
    {
        if (polygon.Count < MinPolygonPointCount)
        {
            return 0.0;
        }

        // The voids, the polygon and the point all go into one SetPlane whose system comes from
        // the polygon, so they are read together in that plane between Begin and End.
        pelnovel.SetPlane sp = new pelnovel.SetPlane(model);
        if (voidPts != null)
        {
            foreach (List<g3.Point> voidPolygon in voidPts)
            {
                sp.AddList(voidPolygon);
            }
        }
        sp.AddList(polygon);
        sp.AddPoints(point);

        sp.Begin(pelnovel.Geo.GetCoordinateSystemFromPolygon(polygon));

        double dist = 0.0;

        //Check if point is inside the cross-section
        bool inVoid = false;
        // Stops at the first void that holds the point.
        for (int i = 0; voidPts != null && i < voidPts.Count && inVoid == false; i++)
        {
            inVoid = pelnovel.Geo.IsPointInsidePolygon2D(voidPts[i], point);
        }


        if (inVoid == false && pelnovel.Geo.IsPointInsidePolygon2D(polygon, point))
        {
            // Inside the outer polygon and outside all voids, the point's Z, read in the polygon's
            // plane, is taken as its distance.
            dist = point.Z;
        }
        else
        {
            //when point is outside the cross-section
            dist = double.MaxValue;
            // Otherwise the result is the smallest distance to any edge of the closed outline; the
            // index wraps so the last vertex joins the first. For example, with square (0,0)
            // (10,0) (10,10) (0,10) and point (15,5,0), the nearest edge x = 10 gives 5.
            for (int i = 0; i < polygon.Count; i++)
            {
                //take two points from cross-section polygon
                int ii = (i + 1);
                if (ii >= polygon.Count)
                {
                    ii = 0;
                }

                //calculate the distance between point and polygon path(cross-section outer path) 
                g3.Point lpt = pelnovel.Geo.GetClosestPointBetweenPointAndLineSegment3D(point, polygon[i], polygon[ii], false);
                dist = Math.Min(dist, pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(lpt, point));
            }

            // The void edges count too, so a point over a void gets its distance to the void's edge.
            for (int v = 0; voidPts != null && v < voidPts.Count; v++)
            {
                for (int i = 0; i < voidPts[v].Count; i++)
                {
                    //take two points from cross-section void's polygon
                    int ii = (i + 1);
                    if (ii >= voidPts[v].Count)
                    {
                        ii = 0;
                    }

                    //calculate the distance between point and void polygon path(cross-section's void path) 
                    g3.Point lpt = pelnovel.Geo.GetClosestPointBetweenPointAndLineSegment3D(point, voidPts[v][i], voidPts[v][ii], false);
                    dist = Math.Min(dist, pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(lpt, point));
                }
            }
        }

        sp.End();
        // Abs makes a point below the plane give a positive distance too.
        return Math.Abs(dist);
    }

    /***********************************************************************************************************/
    public double GetMinimumDistanceBetweenPolygons(List<g3.Point> lstPolygon, List<List<g3.Point>> hole, List<g3.Point> lstPolygonB, List<List<g3.Point>> holeB, Model model)
    {
        // Both directions are tested, B's edges against A and then A's against B, because only one
        // polygon's edges might pierce the other; either loop stops on the first crossing.
        bool retVal = false;

        //check whether an edge of one polygon crosses the other polygon
        for (int i = 0; i < lstPolygonB.Count && !retVal; i++)
        {
            int ii = (i + 1);
            if (ii >= lstPolygonB.Count)
            {
                ii = 0;
            }

            g3.LineSegment lineSegment = new g3.LineSegment(lstPolygonB[i], lstPolygonB[ii]);

            retVal = SegmentCrossesPolygon(lineSegment, lstPolygon, hole, model);
        }

        for (int i = 0; i < lstPolygon.Count && !retVal; i++)
        {
            int ii = (i + 1);
            if (ii >= lstPolygon.Count)
            {
                ii = 0;
            }

            g3.LineSegment lineSegment = new g3.LineSegment(lstPolygon[i], lstPolygon[ii]);

            retVal = SegmentCrossesPolygon(lineSegment, lstPolygonB, holeB, model);
        }

        //return if intersects
        if (retVal == true)
        {
            // Any crossing counts as touching, so the distance is 0.
            return 0.0;
        }

        //return the minimum distance between polygon's all point with other polygon

        double closestDistance = Double.MaxValue;

        // With no crossing, the minimum is found from the vertices alone: every vertex of A and of
        // A's holes against B, then every vertex of B and of B's holes against A.
        foreach (g3.Point p in lstPolygon)
        {
            closestDistance = Math.Min(closestDistance, GetDistanceToPolygon(p, lstPolygonB, holeB, model));
        }

        if (hole != null)
        {
            for (int v = 0; v < hole.Count; v++)
            {
                foreach (g3.Point p in hole[v])
                {
                    closestDistance = Math.Min(closestDistance, GetDistanceToPolygon(p, lstPolygonB, holeB, model));
                }
            }
        }


        foreach (g3.Point p in lstPolygonB)
        {
            closestDistance = Math.Min(closestDistance, GetDistanceToPolygon(p, lstPolygon, hole, model));
        }

        for (int v = 0; holeB != null && v < holeB.Count; v++)
        {
            foreach (g3.Point p in holeB[v])
            {
                closestDistance = Math.Min(closestDistance, GetDistanceToPolygon(p, lstPolygon, hole, model));
            }
        }

        // Stays Double.MaxValue only if neither polygon nor its holes has any vertex.
        return closestDistance;
    }

    /***********************************************************************************************************/
    public List<List<List<g3.Point>>> GetSolidLoopPoints(Solid solid)
    {
        // Builds a nested list: one entry per face, each a list of loops, each loop a list of
        // vertices in enumerator order.
        FaceEnumerator faceEnumerator = solid.GetFaceEnumerator();

        List<List<List<g3.Point>>> lstAllLoops = new List<List<List<g3.Point>>>();

        while (faceEnumerator.MoveNext())
        {
            LoopEnumerator loops = faceEnumerator.Current.GetLoopEnumerator();
            List<List<g3.Point>> faceLoops = new List<List<g3.Point>>();

            while (loops.MoveNext())
            {
                VertexEnumerator vertices = loops.Current.GetVertexEnumerator();
                List<g3.Point> loopPoints = new List<g3.Point>();

                while (vertices.MoveNext())
                {
                    loopPoints.Add(vertices.Current);
                }
                faceLoops.Add(loopPoints);
            }
            lstAllLoops.Add(faceLoops);
        }

        return lstAllLoops;
    }

    /***********************************************************************************************************/
    public double GetMinimumSolidDistance(Solid bSolid1, Solid bSolid2, Model model)
    {
        List<List<List<g3.Point>>> bFaces = GetSolidLoopPoints(bSolid1);

        List<List<List<g3.Point>>> bFacesB = GetSolidLoopPoints(bSolid2);

        double closestDistance = Double.MaxValue;

        foreach (List<List<g3.Point>> loops in bFaces)
        {
            // Each face starts from its first loop and moves to any later loop that holds a vertex
            // of the current choice, so the chosen outline ends as the enclosing loop found in
            // that pass; holes are passed as null below.
            List<g3.Point> lstPolygonPts = loops[0];

            for (int o = 1; o < loops.Count; o++)
            {
                if (IsPolygonInsidePolygon(lstPolygonPts, loops[o], model))
                {
                    lstPolygonPts = loops[o];
                }
            }

            // Every face of the first solid is measured against every face of the second, so the
            // work grows with the product of the face counts.
            foreach (List<List<g3.Point>> loopsB in bFacesB)
            {
                List<g3.Point> lstPolygonPtsB = loopsB[0];
                for (int o = 1; o < loopsB.Count; o++)
                {
                    if (IsPolygonInsidePolygon(lstPolygonPtsB, loopsB[o], model))
                    {
                        lstPolygonPtsB = loopsB[o];
                    }
                }

                closestDistance = Math.Min(closestDistance, GetMinimumDistanceBetweenPolygons(lstPolygonPts, null, lstPolygonPtsB, null, model));

            }
        }
        // Double.MaxValue comes back when either solid has no faces.
        return closestDistance;
    }

    /***********************************************************************************************************/
    public bool SegmentCrossesPolygon(g3.LineSegment lineSeg, List<g3.Point> lstPolygon, List<List<g3.Point>> holes, Model model)
    {
        //Retrieve the normalized direction
        g3.Vector normalized = new g3.Vector(lineSeg.Point2 - lineSeg.Point1);
        normalized.Normalize();

        // The segment is treated as a ray from Point1; null means the ray is parallel to the
        // polygon's plane or meets it only at or behind Point1.
        g3.Point pt = IntersectRayWithPolygonPlane(lineSeg.Point1, normalized, lstPolygon);

        if (pt == null)
        {
            return false;
        }

        // Clamping the hit into the box spanned by the two endpoints changes it only when it lies
        // beyond the segment's extent, so a changed point means the segment stops short of the
        // plane.
        if (!pelnovel.Geo.CompareTwoPoints3D(ClampPointToBox(pt, lineSeg.Point1, lineSeg.Point2), pt))
        {
            return false;
        }

        //To draw the cross section polygon
        pelnovel.SetPlane sp = new pelnovel.SetPlane(model);
        sp.AddPoints(pt);
        sp.AddList(lstPolygon);

        if (holes != null)
        {
            for (int v = 0; v < holes.Count; v++)
            {
                sp.AddList(holes[v]);
            }
        }
        sp.Begin(pelnovel.Geo.GetCoordinateSystemFromPolygon(lstPolygon));

        bool bInters = false;
        //the point must lie inside the polygon and outside its holes
        bInters = pelnovel.Geo.IsPointInsidePolygon2D(lstPolygon, pt);
        for (int v = 0; (holes != null) && (v < holes.Count) && (bInters == true); v++)
        {
            bInters = bInters && (!pelnovel.Geo.IsPointInsidePolygon2D(holes[v], pt));
        }

        sp.End();

        return bInters;
    }

    /***********************************************************************************************************/
    public bool IsPolygonInsidePolygon(List<g3.Point> lstInner, List<g3.Point> lstOuter, Model model)
    {
        // True as soon as any single vertex of lstInner lies inside lstOuter, so a polygon that
        // only overlaps also counts.
        bool bRetval = false;

        pelnovel.SetPlane sp = new pelnovel.SetPlane(model);

        sp.AddList(lstInner);
        sp.AddList(lstOuter);

        // Both polygons are read in the outer polygon's plane for the 2D test.
        sp.Begin(pelnovel.Geo.GetCoordinateSystemFromPolygon(lstOuter));

        //check whether a point of the first polygon lies inside the second one
        for (int i = 0; !bRetval && i < lstInner.Count; i++)
        {
            bRetval = pelnovel.Geo.IsPointInsidePolygon2D(lstOuter, lstInner[i]);
        }

        sp.End();
        return (bRetval);
    }

    /***********************************************************************************************************/
    public g3.Point IntersectRayWithPolygonPlane(g3.Point origin, g3.Vector direction, List<g3.Point> lstPolygon)
    {
        if (lstPolygon.Count > 2)
        {
            // The normal is the normalized sum of the cross products of consecutive vertex
            // position vectors, wrapping at the end.
            g3.Vector polygonN = new g3.Vector();

            for (int i = 0; i < lstPolygon.Count; i++)
            {
                polygonN = new g3.Vector(polygonN + new g3.Vector(lstPolygon[i]).Cross(new g3.Vector(lstPolygon[((i + 1) % lstPolygon.Count)])));
            }
            polygonN.Normalize();

            // The vertex average serves as a point on the plane.
            g3.Point center = new g3.Point(0, 0, 0);
            foreach (g3.Point p in lstPolygon)
            {
                center += p;
            }
            center.X /= lstPolygon.Count;
            center.Y /= lstPolygon.Count;
            center.Z /= lstPolygon.Count;

            //Determine the distance
            double denominator = polygonN.Dot(direction);

            //Ray parallel to the plane, avoid division by zero
            if (Math.Abs(denominator) <= 0.0)
            {
                return null;
            }

            //find distance of lstPolygon from origin
            double distanceOfPolygonFromOrigin = new g3.Vector(center - origin).Dot(polygonN) / denominator;

            // Only a strictly positive t is kept, so a plane through the origin or behind it gives
            // null.
            if (distanceOfPolygonFromOrigin > 0.0)
            {
                // return the intersection point of the ray with the polygon's plane
                return new g3.Point(origin + (direction * distanceOfPolygonFromOrigin));
            }
        }
        return null;
    }

    /***********************************************************************************************************/
    public bool HasPolygonWithMoreThanTwoPoints(ArrayList goPolyline)
    {
        // Each element must be an ArrayList, since foreach casts every item to one.
        foreach (ArrayList lst in goPolyline)
        {
            if (lst.Count > 2)
            {
                return true;
            }
        }
        return false;
    }

    /***********************************************************************************************************/
    public bool ArePointsEquidistantFromSegment(g3.Point a, g3.Point b, g3.Point c, g3.Point d)
    {
        // Both points are projected onto segment c-d, and their distances to it are compared with
        // the library's equality test.
        g3.Point p1 = pelnovel.Geo.GetClosestPointBetweenPointAndLineSegment3D(a, c, d, true);
        g3.Point p2 = pelnovel.Geo.GetClosestPointBetweenPointAndLineSegment3D(b, c, d, true);

        return (pelnovel.Compare.EQ(pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(p1, a), pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(p2, b)));
    }

    /***********************************************************************************************************/
    public ArrayList GetPlaneIntersections(Part part, g3.Point origin, g3.Point planePoint1, g3.Point planePoint2, Model model, List<List<g3.Point>> voidPolygons)
    {
        // Tried in order: the void planes as given, then the plane shifted five times by a growing
        // offset of 0.25 on each axis, then the part solid, then the solid with the plane shifted. The first
        // result holding a polygon of at least three points is returned.
        double extraNormalOffset = 0.25;

        pelnovel.Intersect.PlaneSolidIntersect intersect = new pelnovel.Intersect.PlaneSolidIntersect(model);

        ArrayList goPolyline = intersect.PlaneIntersect(voidPolygons, origin, planePoint1, planePoint2);

        //if we have points 
        if (goPolyline.Count > 0)
        {
            //we have polygon
            if (HasPolygonWithMoreThanTwoPoints(goPolyline))
            {
                return goPolyline;
            }
        }//no polygon yet, shifting plane a tiny amount and try again

        // The first result is cleared before the shifted retries fill it again.
        goPolyline.Clear();
        g3.Vector dirOffset = new g3.Vector(extraNormalOffset, extraNormalOffset, extraNormalOffset);
        for (int i = 0; i < IntersectionProbeCount; i++)
        {
            // Each retry shifts the origin and both plane points by the same vector, so the plane
            // keeps its orientation.
            goPolyline = intersect.PlaneIntersect(voidPolygons, origin + dirOffset, planePoint1 + dirOffset, planePoint2 + dirOffset);
            //got polygon
            if (goPolyline.Count != 0 && HasPolygonWithMoreThanTwoPoints(goPolyline))
            {
                break;
            }

            dirOffset = new g3.Vector(dirOffset.X + extraNormalOffset, dirOffset.Y + extraNormalOffset, dirOffset.Z + extraNormalOffset);

        }

        // After the loop goPolyline holds the last attempt's result, so it is checked again here.
        if (goPolyline.Count != 0 && HasPolygonWithMoreThanTwoPoints(goPolyline))
        {
            return goPolyline;
        }

        goPolyline.Clear();
        Solid solid = part.GetSolid();

        ArrayList lst;

        IEnumerator sldEnumerator = solid.IntersectAllFaces(origin, planePoint1, planePoint2);
        // Every face intersection is an ArrayList, and its items are added flat to one list.
        while (sldEnumerator.MoveNext())
        {
            lst = sldEnumerator.Current as ArrayList;
            goPolyline.AddRange(lst);
        }

        //got polygon
        if (goPolyline.Count != 0 && HasPolygonWithMoreThanTwoPoints(goPolyline))
        {
            return goPolyline;
        }

        goPolyline.Clear();

        dirOffset = new g3.Vector(extraNormalOffset, extraNormalOffset, extraNormalOffset);
        // This retry shifts the plane as the first one does and stops on any result, even one
        // without a three point polygon.
        for (int i = 0; i < IntersectionProbeCount; i++)
        {
            sldEnumerator = solid.IntersectAllFaces(origin + dirOffset, planePoint1 + dirOffset, planePoint2 + dirOffset);
            while (sldEnumerator.MoveNext())
            {
                lst = sldEnumerator.Current as ArrayList;
                goPolyline.AddRange(lst);
            }

            //got polygon
            if (goPolyline.Count != 0)
            {
                break;
            }
            dirOffset = new g3.Vector(dirOffset.X + extraNormalOffset, dirOffset.Y + extraNormalOffset, dirOffset.Z + extraNormalOffset);
        }
        // May be empty if none of the attempts found anything.
        return goPolyline;
    }

    /***********************************************************************************************************/
    private static List<g3.Point> GetBeamOutlinePoints(Beam beam, Model model, bool refresh = false)
    {
        List<g3.Point> outlinePoints = new List<g3.Point>();

        // The cache is created on first use; refresh drops only this beam's entry, which the miss
        // branch below then rebuilds.
        if (PointCache == null)
        {
            PointCache = new List<Tuple<int, List<g3.Point>>>();
        }
        else if (refresh)
        {
            //drop the cached points of this beam
            PointCache = PointCache.Where(t => t.Item1 != beam.Identifier.ID).ToList();
        }

        if (!refresh && PointCache.Any(t => t.Item1 == beam.Identifier.ID))
        {
            int cacheIndex = -1;
            // Finds the index of the first entry with this beam's ID; the Any check above
            // guarantees that one exists.
            for (int i = 0; i < PointCache.Count && cacheIndex == -1; i++)
            {
                cacheIndex = PointCache[i].Item1 == beam.Identifier.ID ? i : -1;
            }

            pelnovel.SetPlane sp = new pelnovel.SetPlane(model);
            sp.Begin(beam.GetCoordinateSystem());
            // Copies of the cached points are returned, so changes made to them do not reach the
            // cache.
            List<g3.Point> cachedPoints = PointCache[cacheIndex].Item2.Select(p => new g3.Point(p)).ToList();
            sp.AddList(cachedPoints);
            sp.End();

            outlinePoints = cachedPoints;
        }
        else
        {
            pelnovel.SetPlane sp = new pelnovel.SetPlane(model);
            sp.Begin(beam.GetCoordinateSystem());
            List<g3.Point> cutPoints = GetCutEndPoints(beam, model);
            // The cut end points themselves are stored, and the caller gets copies.
            PointCache.Add(new Tuple<int, List<g3.Point>>(beam.Identifier.ID, cutPoints));
            outlinePoints = cutPoints.Select(p => new g3.Point(p)).ToList();
            // In both branches the points are added after Begin and before End.
            sp.AddList(outlinePoints);
            sp.End();
        }

        return outlinePoints;
    }
}
