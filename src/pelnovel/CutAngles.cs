/*
 * Derives saw and bevel angles, in degrees, for the start and end cuts of a Tekla part from the
 * faces of its solid. GetAllPartCutAngles is the only public entry. It seeds all sixteen angle
 * properties with 90 and works in the part's coordinate system. It reads the outer loop of each
 * solid face, drops faces lying on the bounding box, merges coplanar neighbours that share a point
 * and sorts the rest into end faces. Each kept face then becomes a temporary work plane, in which
 * FindPolyPlaneCutAngles intersects it with the raw solid's box and writes one start or end group
 * of properties. Every SetPlane begun in a method is ended in that same method, because points
 * added to a plane move with each change of work plane.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Solid;

//------------------------------
// Gets variables for CutAngles
//------------------------------
namespace pelnovel
{
    /// <summary>
    /// Holds the last computed angle set. Each call to GetAllPartCutAngles overwrites the
    /// properties, first with 90 and then with what the faces produce, so a later face in the list
    /// wins over an earlier one for the same group.
    /// </summary>
    public class CutAngles
    {
        /// <summary>
        /// Set numbers: FirstSet routes results into the End properties and SecondSet into the
        /// Start ones; the same two values also pick the 1 or 2 suffix inside a group.
        /// </summary>
        private const int FirstSet = 1;
        private const int SecondSet = 2;
        
        /// <summary>
        /// Angles in degrees. For every measured face, each Bottom value is written as 180 minus
        /// the matching Top value, e.g. a top saw of 135 gives a bottom saw of 45.
        /// </summary>
        public double StartTopSaw1 { get; private set; }

        public double StartTopSaw2 { get; private set; }

        public double StartTopBevel1 { get; private set; }

        public double StartTopBevel2 { get; private set; }

        public double StartBottomSaw1 { get; private set; }

        public double StartBottomSaw2 { get; private set; }

        public double StartBottomBevel1 { get; private set; }

        public double StartBottomBevel2 { get; private set; }


        /// <summary>
        /// End group, filled from faces whose GetPartFlangeDirection result is FirstSet; the Start
        /// group above takes SecondSet faces.
        /// </summary>
        public double EndTopSaw1 { get; private set; }

        public double EndTopSaw2 { get; private set; }

        public double EndTopBevel1 { get; private set; }

        public double EndTopBevel2 { get; private set; }

        public double EndBottomSaw1 { get; private set; }

        public double EndBottomSaw2 { get; private set; }

        public double EndBottomBevel1 { get; private set; }

        public double EndBottomBevel2 { get; private set; }

        /// <summary>
        /// Any group that no face reaches keeps 90, for example when no polygon survives the
        /// filtering below.
        /// </summary>
        public void GetAllPartCutAngles(Part selectedPart)
        {
            // these are only place holders
            StartTopBevel2 = StartTopBevel1 = 90;
            StartTopSaw2 = StartTopSaw1 = 90;
            StartBottomBevel2 = StartBottomBevel1 = 90;
            StartBottomSaw2 = StartBottomSaw1 = 90;

            EndTopBevel2 = EndTopBevel1 = 90;
            EndTopSaw2 = EndTopSaw1 = 90;
            EndBottomBevel2 = EndBottomBevel1 = 90;
            EndBottomSaw2 = EndBottomSaw1 = 90;
                       

            // Switches the work plane to the part's coordinate system, so the solid, its box and
            // all face polygons below are in part-local coordinates; later steps treat min.X and
            // max.X as the two ends.
            SetPlane pPart = new SetPlane(new Model());
            
            pPart.Begin(selectedPart.GetCoordinateSystem());
            Solid solid = selectedPart.GetSolid();
            Point max = new Point(solid.MaximumPoint);
            Point min = new Point(solid.MinimumPoint);
            // Six rectangles, one on each side of the box from min to max; they serve only as
            // reference planes for discarding faces that lie on the box.
            List<Polygon> lstPolyBound = CreateOctogon(min, max);
            List<Polygon> allPolygons = GetPolygonsFromSolid(solid.GetFaceEnumerator(), lstPolyBound);
            allPolygons = Get3DCutPolygons(allPolygons, lstPolyBound, selectedPart);
            allPolygons = GetJoinedCutPolygons(allPolygons);
            allPolygons = seperateEndPlanesFromOtherPlanes(allPolygons, min, max);
            // The RAW solid's box (maxPW, minPW) drives the angle intersections, while min and max
            // from the ordinary solid keep driving the face grouping and the inner check.
            solid = selectedPart.GetSolid(Solid.SolidCreationTypeEnum.RAW);
            Point maxPW = solid.MaximumPoint;
            Point minPW = solid.MinimumPoint;

            foreach (Polygon pgon in allPolygons)
            {
                // A face spanning the full Z height is inner, which makes both suffix pairs of its
                // group receive the same angles.
                bool isInner = getSideOfPart(pgon, max, min);

                SetPlane facePlane = new SetPlane(new Model());
                // Added so facePlane transforms these two points with its Begin and End, keeping
                // them consistent with the face coordinate system while it is active.
                facePlane.Add(new[] { maxPW, minPW });
                // reset the coordinates to the surface points we got from polygon so pointOnX will be relative to the face angles
                facePlane.Begin(ConvertPolygonPointsToPartCs(Geo.ConvertPolygon(pgon)));

                // Measured in part coordinates inside its own plane and carried back into the face
                // plane active here, so a face through the part's start edges gives set 2, any
                // other set 1.
                int setNb = GetPartFlangeDirection(selectedPart);
                // Runs with the face plane still active, so FindPolyPlaneCutAngles reads its fixed
                // origin and axis points as lying in this face.
                FindPolyPlaneCutAngles(selectedPart, setNb, maxPW, minPW, isInner);

                // Ending the face plane before the next polygon moves maxPW and minPW back, so
                // each iteration starts from the same values.
                facePlane.End();

            }
            pPart.End();
        }


        /// <summary>
        /// Will set reset coordinate system surface point
        /// </summary>
        /// <param name="part"></param>
        /// <param name="setNb"></param>
        /// <param name="maxPW"></param>
        /// <param name="minPW"></param>
        /// <param name="isInner"></param>
        private void FindPolyPlaneCutAngles(Part part, int setNb, Point maxPW, Point minPW, bool isInner)
        {
            // The origin and two points 100 units along X and Y span the XY plane of the active
            // face system; after pPartAngles.Begin they are in part coordinates, giving three
            // points of the face plane there.
            Point origin = new Point();
            Point pointOnX = new Point(100.0, 0, 0);
            Point pointOnY = new Point(0.0, 100.0, 0);

            SetPlane pPartAngles = new SetPlane(new Model());

            // minPW and maxPW are carried into part coordinates along with the three plane points.
            Point[] pointsAngles = { origin, pointOnX, pointOnY, minPW, maxPW };

            pPartAngles.Add(pointsAngles);

            pPartAngles.Begin(part.GetCoordinateSystem());

            Vector vecA = new Vector(pointOnX - origin);
            Vector vecB = new Vector(pointOnY - origin);

            GeometricPlane planeCut = new GeometricPlane(origin, vecA, vecB);
            Vector cutNormal = planeCut.Normal;
            // A unit normal makes the offsets below shift the plane by exactly one unit to either
            // side.
            cutNormal.Normalize(1.0);

            Solid solid = part.GetSolid();

            // Intersects the solid with copies of the face plane moved one unit each way; if
            // neither copy meets the solid, no angles are written for this face.
            ArrayList listOfFacePoints = Intersect.IntersectAllFaces(solid, (origin + cutNormal), (pointOnX + cutNormal), (pointOnY + cutNormal));
            ArrayList listOfFacePoints2 = Intersect.IntersectAllFaces(solid, (origin - cutNormal), (pointOnX - cutNormal), (pointOnY - cutNormal));

            if (listOfFacePoints.Count > 0 || listOfFacePoints2.Count > 0)
            {
                Point p3d1 = null;
                Point p3d2 = null;
                Point p3d3 = null;
                Point p3d4 = null;

                // Length-100 vectors on the part axes; only their directions matter for building
                // the box planes and measuring angles.
                Vector axisX = new Vector(100, 0, 0);
                Vector axisY = new Vector(0, 100, 0);
                Vector axisZ = new Vector(0, 0, 100);

                // maxYPlane is built through maxPW and minYPlane through minPW; both are XZ planes, and
                // their intersection with the cut plane gives the cut line on each side of the raw
                // box.
                GeometricPlane maxYPlane = new GeometricPlane(maxPW, axisX, axisZ);
                GeometricPlane minYPlane = new GeometricPlane(minPW, axisX, axisZ);

                // get intersection line of bevel plane to part (Line p3d1, p3d2)
                Line maxYLine = Intersection.PlaneToPlane(planeCut, maxYPlane);
                // get intersection line of solid part original bottom to bevel plane (Line p3d3, p3d4)
                Line minYLine = Intersection.PlaneToPlane(planeCut, minYPlane);

                if (maxYLine != null && minYLine != null)
                {
                    // Any exception from the intersections is swallowed and leaves the points not
                    // yet set as null, which the check below turns into skipping this face.
                    try
                    {
                        // Planes of the raw box at its max and min Z and X; they cut the two lines
                        // down to four corner points.
                        GeometricPlane maxZPlane = new GeometricPlane(maxPW, axisX, axisY);

                        GeometricPlane minZPlane = new GeometricPlane(minPW, axisX, axisY);

                        GeometricPlane minXPlane = new GeometricPlane(minPW, axisZ, axisY);
                        GeometricPlane maxXPlane = new GeometricPlane(maxPW, axisZ, axisY);

                        // p3d1 and p3d2 are where the max-Y line reaches the top and bottom Z
                        // planes, p3d3 and p3d4 where the min-Y line reaches the bottom and top,
                        // so p3d1 and p3d4 both lie on max Z.
                        p3d1 = Intersection.LineToPlane(maxYLine, maxZPlane);
                        p3d2 = Intersection.LineToPlane(maxYLine, minZPlane);

                        p3d3 = Intersection.LineToPlane(minYLine, minZPlane); 
                        p3d4 = Intersection.LineToPlane(minYLine, maxZPlane);                      


                        // A null result means the line does not cross that Z plane, for example
                        // when it runs parallel to it; the X end planes are tried instead.
                        if (p3d1 == null)
                        {
                            p3d1 = Intersection.LineToPlane(maxYLine, minXPlane);
                        }

                        if (p3d2 == null)
                        {
                            p3d2 = Intersection.LineToPlane(maxYLine, maxXPlane);
                        }

                        if (p3d3 == null)
                        {
                            p3d3 = Intersection.LineToPlane(minYLine, maxXPlane);
                        }

                        if (p3d4 == null)
                        {
                            p3d4 = Intersection.LineToPlane(minYLine, minXPlane);
                        }


                    }
                    catch (Exception)
                    {}                    
                }
                // The saw angle and the bevel both need p3d1, p3d2 and p3d4; without them this
                // face leaves every property untouched.
                if (p3d1 != null && p3d2 != null && p3d4 != null)
                {
                    // vecOne runs along the cut on the max-Y side, from the top (max Z) toward the
                    // bottom (min Z); its angle to X becomes the saw angle.
                    Vector vecOne = new Vector(p3d2 - p3d1);
                    Vector surfaceAdjVector = new Vector(100, 0, 100);

                    Vector surfaceDistanceVector = pelnovel.Geo.GetNormalVectorInPlane(vecOne, surfaceAdjVector);
                    // bevelCut crosses the cut at the top Z level, from the max-Y side to the
                    // min-Y side.
                    Vector bevelCut = new Vector(p3d4 - p3d1).GetNormal();
                    Vector cutDistanceVector = pelnovel.Geo.GetNormalVectorInPlane(vecOne, bevelCut);
                    // correct directions in case they are inverted
                    if (Compare.GT(surfaceDistanceVector.X, 0) && setNb == FirstSet)
                    {
                        surfaceDistanceVector *= -1;
                    }
                    else if (Compare.LT(surfaceDistanceVector.X, 0) && setNb == SecondSet)
                    {
                        surfaceDistanceVector *= -1;
                    }

                    // GetAngleBetween gives 0 to 180 degrees: vecOne = (10, 0, -10) gives 45, and
                    // a cut square to the axis, with vecOne along -Z, gives 90.
                    double lineEndAngle = RadToDeg(axisX.GetAngleBetween(vecOne));                    
                    double bevelSlope = getBevelSlope(cutDistanceVector, surfaceDistanceVector);

                    if (setNb == FirstSet)
                    {
                        // Mirrored for the end set, so 45 becomes 135 while 90 stays 90.
                        lineEndAngle = 180 - lineEndAngle;

                        // Which suffix pair receives the values follows the cut plane's normal; an
                        // inner face fills both pairs alike.
                        if (getPointRelationToPartCords(p3d1, p3d2, p3d3, setNb) == FirstSet)
                        {
                            EndTopSaw1 = lineEndAngle;
                            EndTopBevel1 = bevelSlope;
                            EndBottomSaw1 = 180.0 - lineEndAngle;
                            EndBottomBevel1 = 180.0 - bevelSlope;
                            
                            if(isInner)
                            {
                                EndTopSaw2 = lineEndAngle;
                                EndTopBevel2 = bevelSlope;
                                EndBottomSaw2 = 180.0 - lineEndAngle;
                                EndBottomBevel2 = 180.0 - bevelSlope;
                            }
                        }

                        else
                        {
                            EndTopSaw2 = lineEndAngle;
                            EndTopBevel2 = bevelSlope;
                            EndBottomSaw2 = 180.0 - lineEndAngle;
                            EndBottomBevel2 = 180.0 - bevelSlope;

                            if(isInner)
                            {
                                EndTopSaw1 = lineEndAngle;
                                EndTopBevel1 = bevelSlope;
                                EndBottomSaw1 = 180.0 - lineEndAngle;
                                EndBottomBevel1 = 180.0 - bevelSlope;
                            }
                        }
                    }

                    else
                    {
                        // The start set uses lineEndAngle unmirrored, so the same 45 degree line
                        // gives a start top saw of 45 and a bottom saw of 135.
                        if (getPointRelationToPartCords(p3d1, p3d2, p3d3, setNb) == FirstSet)
                        {
                            StartTopSaw1 = lineEndAngle;
                            StartTopBevel1 = bevelSlope;
                            StartBottomSaw1 = 180.0 - lineEndAngle;
                            StartBottomBevel1 = 180.0 - bevelSlope;

                            if(isInner)
                            {
                                StartTopSaw2 = lineEndAngle;
                                StartTopBevel2 = bevelSlope;
                                StartBottomSaw2 = 180.0 - lineEndAngle;
                                StartBottomBevel2 = 180.0 - bevelSlope;
                            }
                        }

                        else
                        {
                            StartTopSaw2 = lineEndAngle;
                            StartTopBevel2 = bevelSlope;
                            StartBottomSaw2 = 180.0 - lineEndAngle;
                            StartBottomBevel2 = 180.0 - bevelSlope;

                            if(isInner)
                            {
                                StartTopSaw1 = lineEndAngle;
                                StartTopBevel1 = bevelSlope;
                                StartBottomSaw1 = 180.0 - lineEndAngle;
                                StartBottomBevel1 = 180.0 - bevelSlope;
                            }
                        }
                    }
                }
            }

            // Ends the part plane begun above, so the added points return to the face coordinates.
            pPartAngles.End();
        }

        /// <summary>
        /// Function will separate end polyplanes from joined bevel plane values
        /// </summary>
        /// <param name="allPolygons"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns>end polyplanes</returns>
        private List<Polygon> seperateEndPlanesFromOtherPlanes(List<Polygon> allPolygons, Point min, Point max)
        {
            // Works on a copy so allPolygons is left as it was; each pass removes at least one
            // polygon from copyPolygons, which ends the loop.
            List<Polygon> copyPolygons = new List<Polygon>();
            copyPolygons.AddRange(allPolygons);

            List<Polygon> endSections = new List<Polygon>();

            while (copyPolygons.Count > 0)
            {
                List<Polygon> candidatePolys = new List<Polygon>();
                Polygon poly = copyPolygons[0];
                copyPolygons.RemoveAt(0);

                candidatePolys.Add(poly);

                // Pulls in at most one polygon that shares a vertex with the current one strictly
                // inside the X range.
                Get2PolygonsEnds(ref candidatePolys, ref copyPolygons, min, max);

                // A polygon with no such neighbour is kept as it is.
                if (candidatePolys.Count <= 1)
                {
                    endSections.AddRange(candidatePolys);
                    continue;
                }

                // A second pull may add a third polygon joined to either of the first two.
                Get2PolygonsEnds(ref candidatePolys, ref copyPolygons, min, max);

                // From a chain of three, only the members with a point on min.X or max.X are kept
                // and the others are dropped; a chain that stays at two polygons adds nothing to
                // the result.
                if (candidatePolys.Count == 3)
                {
                    for (int a = 0; a < candidatePolys.Count; a++)
                    {
                        Polygon pgon = candidatePolys[a];

                        foreach (Point P in pgon.Points)
                        {
                            if (Compare.EQ(P.X, min.X) || Compare.EQ(P.X, max.X))
                            {
                                endSections.Add(pgon);
                                // Removing the item and stepping a back keeps the following
                                // polygon from being skipped.
                                candidatePolys.RemoveAt(a);
                                a--;
                                break;
                            }
                        }
                    }
                }
            }

            return endSections;
        }

        /// <summary>
        /// Moves the first polygon that is joined to one of the candidates from copyPolygons to candidatePolys
        /// </summary>
        /// <param name="candidatePolys">polygons which match end point constraints</param>
        /// <param name="copyPolygons">polygons which do not match end point constraints</param>
        /// <param name="min">point position for start cutting plane</param>
        /// <param name="max">point position for max cutting plane</param>
        private void Get2PolygonsEnds( ref List<Polygon> candidatePolys, ref List<Polygon> copyPolygons, Point min, Point max)
        {
            // Moves at most one polygon, because the outer loop stops at the first match; several
            // joined neighbours need several calls.
            bool isFound = false;

            for (int a = 0; a < copyPolygons.Count; a++)
            {
                for (int i = 0; i < candidatePolys.Count; i++)
                {
                    if (ShouldPolysBeConnectedAsJoint(candidatePolys[i], copyPolygons[a], min, max))
                    {
                        candidatePolys.Add(copyPolygons[a]);
                        copyPolygons.RemoveAt(a);
                        isFound = true;
                        break;
                    }
                }

                if (isFound)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Faces in order: min Z, max Z, min Y, max Y, min X, max X; in each rectangle the first
        /// three points are distinct corners, which getGeometricPlaneFromPolygon builds its plane
        /// from.
        /// </summary>
        List<Polygon> CreateOctogon(Point start, Point end)
        {
            List<Polygon> listPoly = new List<Polygon>();

            Point originalP1 = new Point(start.X,end.Y, start.Z);
            Point originalP2 = new Point(end.X, end.Y, start.Z);
            Point originalP3 = new Point(end.X, start.Y, start.Z);
            Point originalP5 = new Point(start.X, start.Y, end.Z);
            Point originalP6 = new Point(start.X, end.Y, end.Z);
            Point originalP7 = new Point(end.X, end.Y, end.Z);
            Point originalP8 = new Point(end.X, start.Y, end.Z);


            Polygon poly = new Polygon();
            poly.Points.Add(start);
            poly.Points.Add(originalP1);
            poly.Points.Add(originalP2);
            poly.Points.Add(originalP3);


            listPoly.Add(poly);

            poly = new Polygon();
            poly.Points.Add(originalP5);
            poly.Points.Add(originalP6);
            poly.Points.Add(originalP7);
            poly.Points.Add(originalP8);

            listPoly.Add(poly);

            poly = new Polygon();
            poly.Points.Add(start);
            poly.Points.Add(originalP3);
            poly.Points.Add(originalP8);
            poly.Points.Add(originalP5);

            listPoly.Add(poly);

            poly = new Polygon();
            poly.Points.Add(originalP1);
            poly.Points.Add(originalP2);
            poly.Points.Add(originalP7);
            poly.Points.Add(originalP6);

            listPoly.Add(poly);

            poly = new Polygon();
            poly.Points.Add(start);
            poly.Points.Add(originalP1);
            poly.Points.Add(originalP6);
            poly.Points.Add(originalP5);

            listPoly.Add(poly);

            poly = new Polygon();
            poly.Points.Add(originalP3);
            poly.Points.Add(originalP2);
            poly.Points.Add(originalP7);
            poly.Points.Add(originalP8);

            listPoly.Add(poly);

            return listPoly;
        }

        /// <summary>
        /// Reads only the first loop each face yields; a loop with fewer than three vertices is
        /// skipped because no plane can be built from it.
        /// </summary>
        private List<Polygon> GetPolygonsFromSolid(FaceEnumerator fEnum, List<Polygon> listPoly)
        {
            List<Polygon> allPolygons = new List<Polygon>();

            while (fEnum.MoveNext())
            {
                LoopEnumerator loopEnum = fEnum.Current.GetLoopEnumerator();

                if (loopEnum.MoveNext())
                {
                    VertexEnumerator vEnum = loopEnum.Current.GetVertexEnumerator();
                    Polygon pPoly = new Polygon();

                    while (vEnum.MoveNext())
                    {
                        pPoly.Points.Add(vEnum.Current);
                    }

                    if(pPoly.Points.Count > 2)
                        allPolygons.Add(pPoly);
                }
            }

            return allPolygons;
        }

        /// <summary>
        /// Drops every polygon lying on one of the box faces, meaning parallel to it and at zero
        /// distance. Of the rest, a polygon whose plane contains the part X direction is kept only
        /// if its plane still cuts the part solid; all others, such as sloped end cuts, are kept
        /// without that test.
        /// </summary>
        List<Polygon> Get3DCutPolygons(List<Polygon> selectedPolygons, List<Polygon> boundPlanes, Part selectedPart)
        {
            List<Polygon> polyRet = new List<Polygon>();
            foreach (Polygon pgon in selectedPolygons)
            {
                bool onBoundPlane = false;
                GeometricPlane currentGPlane = getGeometricPlaneFromPolygon(pgon);

                foreach (Polygon pgonCheck in boundPlanes)
                {
                    GeometricPlane boundPlane = getGeometricPlaneFromPolygon(pgonCheck);
                    // polygons lying on the bounding box planes are not cut faces
                    if (Tekla.Structures.Geometry3d.Parallel.PlaneToPlane(currentGPlane, boundPlane)
                        && Compare.ZR(Distance.PointToPlane(pgon.Points[0] as Point, boundPlane)))
                    {
                        onBoundPlane = true;
                    }
                }

                if (onBoundPlane)
                {
                    continue;
                }

                GeometricPlane parPlane = getGeometricPlaneFromPolygon(pgon);
                
                if (Tekla.Structures.Geometry3d.Parallel.LineToPlane(new Line(new Point(), new Vector(100, 0, 0)), parPlane))
                {
                    // polygons parallel to the part axis are kept only if their plane intersects the part solid
                    if (!ValidatePolygonInPartEnvelope(pgon, selectedPart))
                        continue;
                }

                polyRet.Add(pgon);

            }

            return polyRet;
        }

        /// <summary>
        /// Builds the plane through the third point, spanned by the edges to the first two. It
        /// returns null when there are fewer than three points, and it needs those three points not
        /// to be collinear.
        /// </summary>
        private GeometricPlane getGeometricPlaneFromPolygon(Polygon poly)
        {
            GeometricPlane g = null;

            if (poly.Points.Count > 2)
            {                
                Point p3d1 = poly.Points[0] as Point;
                Point p3d2 = poly.Points[1] as Point;
                Point p3d3 = poly.Points[2] as Point;

                // get polyline's 3d plane 
                Vector zLine1 = new Vector(p3d1 - p3d3);
                Vector zLine2 = new Vector(p3d2 - p3d3);
                g = new GeometricPlane(p3d3, zLine1, zLine2);
            }

            return g;
        }

        /// <summary>
        /// Uses the plane of the first three points; any intersection point with a freshly fetched
        /// part solid makes the polygon valid.
        /// </summary>
        bool ValidatePolygonInPartEnvelope(Polygon poly, Part part)
        {
            bool check = false;

            Point originalP1 = poly.Points[0] as Point;
            Point originalP2 = poly.Points[1] as Point;
            Point originalP3 = poly.Points[2] as Point;
            
            if (Intersect.IntersectAllFaces(part.GetSolid(), originalP1, originalP2, originalP3).Count > 0)
            {
                check = true;
            }

            return check;
        }

        /// <summary>
        /// Each polygon is compared only with the next one in list order, wrapping from the last to
        /// the first. A pair is merged when the next lies within 1.0 of this one's plane and the
        /// two share a point. For [A, B, C] with B and C coplanar and touching, A stays, B and C
        /// become one polygon, and C is skipped, giving [A, BC].
        /// </summary>
        private List<Polygon> GetJoinedCutPolygons(List<Polygon> allPolygons)
        {
            List<Polygon> newPolygons = new List<Polygon>();
            for (int i = 0; i < allPolygons.Count; i++)
            {
                // With a single polygon ix equals i, so that polygon passes through unchanged.
                int ix = (i + 1) % allPolygons.Count;

                if (ix != i && ShouldPolysBeConnectedAsJoint(allPolygons[ix], allPolygons[i]))
                {
                    // Coplanar but not touching: this one is kept separately, and the next polygon
                    // is still examined in its own turn.
                    if(!IsAnyPointInOtherPoly(allPolygons[i], allPolygons[ix]))
                    {
                        newPolygons.Add(allPolygons[i]);
                        continue;
                    }

                    Polygon newPoly = new Polygon();
                    newPoly.Points.AddRange(allPolygons[i].Points);
                    // Wrapping back, the first polygon is taken as newPolygons holds it, which may
                    // already be joined with the second.
                    newPoly.Points.AddRange((ix == 0 ? newPolygons[0] : allPolygons[ix]).Points);
                    // The merged list repeats shared corners and leaves collinear points along the
                    // joint; CorrectPointList thins them out.
                    CorrectPointList(newPoly);
                    newPolygons.Add(newPoly);

                    // skip the polygon that was joined
                    i++;
                    // For the wrapped pair, the earlier copy of the first polygon at index 0 is
                    // removed, since the merged polygon now contains it.
                    if (ix == 0)
                        newPolygons.RemoveAt(0);
                }
                else
                {
                    newPolygons.Add(allPolygons[i]);
                }
            }

            return newPolygons;
        }

        /// <summary>
        /// For each point, the following point is removed when it lies on the segment to the point
        /// after it, within Compare's zero tolerance. A point repeated right after its twin is also
        /// removed, since its distance is zero. For (0,0,0), (50,0,0), (100,0,0), the point
        /// (50,0,0) is dropped. The count is re-read on every pass, so each removal shifts the
        /// later indices.
        /// </summary>
        private void CorrectPointList(Polygon newPoly)
        {
            for (int i = 0; i < newPoly.Points.Count; i++)
            {
                int ix1 = (i + 1) % newPoly.Points.Count;
                int ix2 = (i + 2) % newPoly.Points.Count;

                Point P1 = newPoly.Points[i] as Point;
                Point P2Check = newPoly.Points[ix1] as Point;
                Point P2 = newPoly.Points[ix2] as Point;
                LineSegment ls = new LineSegment(P1, P2);

                // delete point from list if P2Check is inbetween P1 and P2
                if (Compare.ZR(Distance.PointToLineSegment(P2Check, ls)))
                {
                    newPoly.Points.RemoveAt(ix1);
                }
            }
        }

        /// <summary>
        /// Stops at the first point of pgon2 found in pgon1's list; it is false when the lists have
        /// no common entry, including when pgon2 is empty.
        /// </summary>
        private bool IsAnyPointInOtherPoly(Polygon pgon1, Polygon pgon2)
        {
            bool anyShared = false;

            foreach (Point p in pgon2.Points)
            {
                if (pgon1.Points.Contains(p))
                {
                    anyShared = true;
                    break;
                }
            }

            return anyShared;
        }

        /// <summary>
        /// True only when the polygons share at least one point and every shared point lies
        /// strictly between min.X and max.X; the first shared point on or beyond an end returns
        /// false. With min.X 0 and max.X 3000, a shared point at X 1500 counts and one at X 0 does
        /// not.
        /// </summary>
        private bool ShouldPolysBeConnectedAsJoint(Polygon pgon1, Polygon pgon2, Point min, Point max)
        {
            bool isJoint = false;

            foreach (Point p in pgon2.Points)
            {
                if (pgon1.Points.Contains(p))
                {
                    // shared points on the min/max ends do not make a joint
                    isJoint = Compare.GT(p.X, min.X) && Compare.LT(p.X, max.X);
                    if (!isJoint)
                    {
                        break;
                    }
                }
            }

            return isJoint;
        }
        /// <summary>
        /// Checks if all points of the first polygon lie in the plane of the second polygon
        /// </summary>
        /// <param name="pgon1"></param>
        /// <param name="pgon2"></param>
        /// <returns></returns>
        private bool ShouldPolysBeConnectedAsJoint(Polygon pgon1, Polygon pgon2)
        {
            // Both polygons are added, so while the plane is active their points are expressed in
            // the system built from pgon2's first three points, where that plane is Z = 0. Any
            // point of pgon1 more than 1.0 away in Z fails the test, and End moves the points
            // back.
            bool allInPlane = true;

            SetPlane plane = new SetPlane(new Model());
            plane.Add(new[] { pgon1, pgon2 });
            plane.Begin(ConvertPolygonPointsToPartCs(Geo.ConvertPolygon(pgon2)));

            foreach (Point p in pgon1.Points)
            {
                if (Compare.GT(Math.Abs(p.Z), 1.0))
                {
                    allInPlane = false;
                    break;
                }
            }

            plane.End();

            return allInPlane;
        }

        /// <summary>
        /// Creates coordinate system from the first three points
        /// </summary>
        /// <param name="Points"></param>
        /// <returns></returns>
        private CoordinateSystem ConvertPolygonPointsToPartCs(List<Point> Points)
        {
            // Puts the origin at the second point, with X toward the first and Y toward the third,
            // so that polygon's plane is local Z = 0; returns null for fewer than three points.
            // (10,0,0), (0,0,0), (0,5,0) gives the global axes with the origin at (0,0,0).
            CoordinateSystem norm = null;

            if (Points.Count > 2)
            {

                Point origin = Points[1];
                Vector xAxis = new Vector(Points[0] - Points[1]);
                Vector yAxis = new Vector(Points[2] - Points[1]);

                norm = new CoordinateSystem(origin, xAxis, yAxis);
            }

            return norm;
        }

        /// <summary>
        /// Builds the plane through the three corner points and flips its normal so its X component
        /// is non-negative for set 1 and non-positive for set 2. It then returns SecondSet when
        /// that normal points to negative Z and FirstSet otherwise.
        /// </summary>
        private int getPointRelationToPartCords(Point p3d1, Point p3d2, Point p3d3, int setNb)
        {
            int setNbUsed = FirstSet;

            Vector vecOne = new Vector(p3d2 - p3d1);
            Vector vectorOne = new Vector(p3d3 - p3d1);

            GeometricPlane gPlane = new GeometricPlane(p3d1, vecOne, vectorOne);

            if ((setNb == FirstSet && Compare.LT(gPlane.Normal.X, 0))
                || (setNb == SecondSet && Compare.GT(gPlane.Normal.X, 0)))
            {
                gPlane.Normal *= -1;
            }

            if (Compare.LT(gPlane.Normal.Z, 0))
            {
                setNbUsed = SecondSet;
            }

            return setNbUsed;
        }

        /// <summary>
        /// Takes the unsigned 0 to 180 angle between the vectors and extends it to 0 to 360 by the
        /// Y sign of their cross product: 30 degrees with a positive Y gives 330, and with a
        /// negative or zero Y it stays 30.
        /// </summary>
        private double getBevelSlope(Vector vectorOne, Vector vectorTwo)
        {
            double anglePlaneRad = vectorOne.GetAngleBetween(vectorTwo);
            double angle2D = RadToDeg(anglePlaneRad);

            if (Compare.GT(vectorOne.GetNormal().Cross(vectorTwo.GetNormal()).GetNormal().Y, 0))
            {
                angle2D = 360.0 - angle2D;
            }

            return angle2D;
        }

        private double RadToDeg(double rad)
        {
            // Multiplies by 180/π, so π/2 becomes 90.
            return rad * 57.29577951308232;
        }

        private int GetPartFlangeDirection(Part part)
        {
            int setNb = FirstSet;

            // gPlane is the XY plane of whatever coordinate system is active at the call, which in
            // GetAllPartCutAngles is the current face.
            GeometricPlane gPlane = new GeometricPlane(new Point(), new Vector(100, 0, 0), new Vector(0, 100, 0));
            SetPlane pPart = new SetPlane(new Model());

            
            pPart.Begin(part.GetCoordinateSystem());
            // min and max come from the solid in part coordinates; the two segments run from the
            // min corner to the box limits along local Z and local Y.
            Point min = part.GetSolid().MinimumPoint;
            Point max = part.GetSolid().MaximumPoint;
            Point endAlongZ = new Point(min.X, min.Y, max.Z);
            Point endAlongY = new Point(min.X, max.Y, min.Z);
            LineSegment lsAlongZ = new LineSegment(new Point(min), endAlongZ);
            LineSegment lsAlongY = new LineSegment(new Point(min), endAlongY);

            pPart.Add(new[]{lsAlongZ.Point1, lsAlongZ.Point2, lsAlongY.Point1, lsAlongY.Point2});

            pPart.End();

            // SecondSet when either segment crosses or touches the face plane or an end of the Z
            // segment lies on it; otherwise an end of the Y segment lying on the plane also gives
            // SecondSet.
            if (Intersection.LineSegmentToPlane(lsAlongY, gPlane) != null
                || Intersection.LineSegmentToPlane(lsAlongZ, gPlane) != null
                || (Compare.ZR(lsAlongZ.Point1.Z) || Compare.ZR(lsAlongZ.Point2.Z)))
            {
                setNb = SecondSet;
            }

            else if (Compare.ZR(lsAlongY.Point1.Z))
            {
                setNb = SecondSet;
            }

            else if (Compare.ZR(lsAlongY.Point2.Z))
            {
                setNb = SecondSet;
            }
            

            return setNb;
        }


        /// <summary>
        /// Checks if the polygon has points on both the max and the min Z coordinate
        /// </summary>
        /// <param name="poly"></param>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns></returns>
        bool getSideOfPart(Polygon poly, Point max, Point min)
        {
            // Compares against the GetSolid box in part coordinates, where the polygons were
            // taken. With Z from -100 to 100, a face with corners at both -100 and 100 is inner,
            // while one spanning only 0 to 100 is not.
            bool isInner = false;
            bool onMaxZ = false;
            bool onMinZ = false;

            foreach (object value in poly.Points)
            {
                Point point = (Point)value;

                if(Compare.EQ(point.Z, max.Z))
                    onMaxZ = true;

                if(Compare.EQ(point.Z, min.Z))
                    onMinZ = true;
            }

            // points on both Z extremes mean the section is inner
            if (onMaxZ && onMinZ)
            {
                isInner = true;
            }

            return isInner;
        }
    }
}
