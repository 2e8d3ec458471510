/*
 * Builds polybeam plates from Tekla beams and fills plugin settings left at their sentinel
 * defaults. Beam geometry is read in the beam's own coordinate system, set between each
 * setPlane.Begin and End. A cross-section is cut through the middle of the beam's length, and that
 * section's point loop is split into two side lines and a midline. Those lines become contour
 * points for polybeams whose placement comes from the placing setting. Name, material, class and
 * numbering are taken from pluginData or copied from the source part. ApplyDefaults and the
 * SetDefault helpers replace values that still equal pelnovel.Constants.DEF or DEF_STR.
 */
using System;
using System.Windows.Forms;
using Tekla.Structures.Dialog;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Geometry3d;
using System.Collections.Generic;
using Tekla.Structures.Catalogs;
using System.Linq;
using Tekla.Structures;
using System.Runtime.ConstrainedExecution;
using Microsoft.CSharp;
using LorbeVik;

internal partial class PlateConverter
{
	/// <summary>
	/// Builds a polybeam through the given points in order, with attributes chosen by
	/// UseStringOrDefault/UseIntOrDefault between pluginData and the source beam. The polybeam is
	/// returned without Insert, so the caller must insert it.
	/// </summary>
	private PolyBeam CreatePolyBeam(string profileString, Beam part, Tekla.Structures.Model.Position.PlaneEnum plane, Tekla.Structures.Model.Position.DepthEnum depth, params Point[] pointList)
	{
		PolyBeam polyBeamToAdd = new PolyBeam();
		foreach (Point point in pointList)
		{
			polyBeamToAdd.AddContourPoint(new ContourPoint(point, null));
		}
		polyBeamToAdd.Profile.ProfileString = profileString;
		polyBeamToAdd.Name = UseStringOrDefault(pluginData.name, part.Name);
		polyBeamToAdd.Material.MaterialString = UseStringOrDefault(pluginData.material, part.Material.MaterialString);
		polyBeamToAdd.Class = UseStringOrDefault(pluginData.classString, part.Class);
		polyBeamToAdd.Position.Plane = plane;
		polyBeamToAdd.Position.Depth = depth;
		polyBeamToAdd.PartNumber.Prefix = UseStringOrDefault(pluginData.partPref, part.PartNumber.Prefix);
		polyBeamToAdd.PartNumber.StartNumber = UseIntOrDefault(pluginData.partStNum, part.PartNumber.StartNumber);
		polyBeamToAdd.AssemblyNumber.Prefix = UseStringOrDefault(pluginData.assemblyPref, part.AssemblyNumber.Prefix);
		polyBeamToAdd.AssemblyNumber.StartNumber = UseIntOrDefault(pluginData.assemblyStNum, part.AssemblyNumber.StartNumber);
		return polyBeamToAdd;
	}
	/// <summary>
	/// Cuts the beam at mid-length, finds the edge of the section loop whose length equals the
	/// profile thickness, then pairs points outward from that edge to build a center line. Example:
	/// an 8-point loop with the edge at index 2 pairs 2&amp;3, 1&amp;4, 0&amp;5, 7&amp;6, giving 4
	/// midpoints. It returns an empty list if there is no section or no matching edge.
	/// </summary>
	private List<Point> GetBeamContour(Beam part, out double length, out double profileValue)
	{
		pelnovel.SetPlane setPlane = new pelnovel.SetPlane(model);
		setPlane.Begin(part.GetCoordinateSystem());
		List<Point> points = GetBeamOutlinePoints(part, model, false);
		// The cutting plane is X = center, the midpoint of the first two outline points, set in
		// the beam's coordinate system.
		double center = pelnovel.Geo.GetCenterPoint3D(points[0], points[1]).X;
		length = pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(points[0], points[1]);
		profileValue = GetProfileThickness(part.Profile.ProfileString);
		pelnovel.Intersect.PlaneSolidIntersect intersect = new pelnovel.Intersect.PlaneSolidIntersect(model);
		List<List<Point>> intersectList = intersect.PlaneIntersect(part, new Point(center, 1, 0), new Point(center, 1, 1), new Point(center, 0, 0), Solid.SolidCreationTypeEnum.PLANECUTTED).ToArray().Select(x => ((System.Collections.ArrayList)x).Cast<Point>().ToList()).ToList<List<Point>>();
		
		List<Point> intersectPoints = new List<Point>();
		if (intersectList.Count > 0)
		{
			List<Point> firstIntersect = intersectList.First<List<Point>>();
			int firstIntersectPointIndex = -1;
			// This loop checks edges i to i+1 only, so the closing edge from the last point back
			// to the first is tested separately below.
			for (int i = 0; i < firstIntersect.Count - 1 && firstIntersectPointIndex == -1; i++)
			{
				Point point = firstIntersect[i];
				if (pelnovel.Compare.EQ(pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(firstIntersect[i + 1], point), profileValue))
				{
					firstIntersectPointIndex = i;
				}
			}
			if (firstIntersectPointIndex == -1)
			{
				Point lastPoint = firstIntersect[firstIntersect.Count - 1];
				if (pelnovel.Compare.EQ(pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(firstIntersect[0], lastPoint), profileValue))
				{
					firstIntersectPointIndex = firstIntersect.Count - 1;
				}
			}
			if (firstIntersectPointIndex != -1)
			{
				int left = firstIntersectPointIndex;
				int right = (firstIntersectPointIndex + 1) % firstIntersect.Count;
				// Count / 2 pairs cover the loop once. Left and right wrap around the ends, so the
				// walk can start anywhere in the loop.
				for (int n = 0; n < firstIntersect.Count / 2; n++)
				{
					intersectPoints.Add(pelnovel.Geo.GetCenterPoint3D(firstIntersect[left], firstIntersect[right]));
					left--;
					right++;
					if (left < 0)
					{
						left = firstIntersect.Count - 1;
					}
					if (right >= firstIntersect.Count)
					{
						right = 0;
					}
				}
			}
		}
		// The midpoints go to setPlane before End, so they are handled along with the restored
		// work plane.
		setPlane.AddList(intersectPoints);
		setPlane.End();
		return intersectPoints;
	}
	/// <summary>
	/// Turns each polyline into a plate profiled platePrefix + size, with the matching entry of
	/// profileSizes. Extra entries in the longer list are ignored. Only polybeams whose Insert
	/// succeeds are added to parts.
	/// </summary>
	private void CreatePlates(List<List<Point>> allPolylinesForAllObjects, List<string> profileSizes, ref List<Part> parts, Beam part, double wallSize, double wallHeight)
	{
		for (int n = 0; n < allPolylinesForAllObjects.Count && n < profileSizes.Count; n++)
		{
			PolyBeam polyBeam = new PolyBeam();
			double z = 0.0;
			// These offsets move the line to where the source beam's Plane and Depth placed it.
			// Example: Depth FRONT with wallSize 10 adds 5 to Y, and Plane LEFT with wallHeight
			// 200 subtracts 100 from Z.
			if (part.Position.Plane == Tekla.Structures.Model.Position.PlaneEnum.LEFT)
			{
				z = -wallHeight / 2.0;
			}
			else if (part.Position.Plane == Tekla.Structures.Model.Position.PlaneEnum.RIGHT)
			{
				z = wallHeight / 2.0;
			}
			double shift = 0.0;
			if (part.Position.Depth == Tekla.Structures.Model.Position.DepthEnum.FRONT)
			{
				shift = wallSize / 2.0;
			}
			else if (part.Position.Depth == Tekla.Structures.Model.Position.DepthEnum.BEHIND)
			{
				shift = -wallSize / 2.0;
			}
			// The points are changed in place, so the caller's polyline lists also hold the
			// shifted coordinates.
			foreach (Point item in allPolylinesForAllObjects[n])
			{
				item.Y += shift;
				item.Z += z;
				polyBeam.AddContourPoint(new ContourPoint(item, null));
			}
			polyBeam.Profile.ProfileString = pluginData.platePrefix + profileSizes[n];
			CopyPartProperties(polyBeam, part);
			
			// The contour point count chooses the placement. With 3 points, Depth follows the
			// placing mode and Rotation is BACK. With more than 4, Depth is reversed and Rotation
			// is FRONT. Any other count, such as 4, sets Plane to RIGHT or LEFT instead of Depth.
			if(polyBeam.Contour.ContourPoints.Count == 3)
			{
				switch ((PlacingMode)pluginData.placing)
				{
					case PlacingMode.FrontPlaced:
						polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.FRONT;
						polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
						break;
					case PlacingMode.BackPlaced:
						polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.BEHIND;
						polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
						break;
					default:
						polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
						polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
						break;
				}
				polyBeam.Position.Rotation = Tekla.Structures.Model.Position.RotationEnum.BACK;
			}
			else if(polyBeam.Contour.ContourPoints.Count > 4)
			{
				switch ((PlacingMode)pluginData.placing)
				{
					case PlacingMode.FrontPlaced:
						polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.BEHIND;
						polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
						break;
					case PlacingMode.BackPlaced:
						polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.FRONT;
						polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
						break;
					default:
						polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
						polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
						break;
				}
				polyBeam.Position.Rotation = Tekla.Structures.Model.Position.RotationEnum.FRONT;
			}
			else
			{
				switch ((PlacingMode)pluginData.placing)
				{
				case PlacingMode.FrontPlaced:
					polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
					polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.RIGHT;
					break;
				case PlacingMode.BackPlaced:
					polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
					polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.LEFT;
					break;
				default:
					polyBeam.Position.Depth = Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
					polyBeam.Position.Plane = Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
					break;
				}
			}
			
			// Each contour point gets its own Chamfer with the same X, Y and edge type from
			// pluginData.
			foreach (ContourPoint contourp in polyBeam.Contour.ContourPoints)
			{
				Chamfer chamfer = new Chamfer(pluginData.chamferX, pluginData.chamferY, (Chamfer.ChamferTypeEnum)pluginData.polyEdgeType);
				contourp.Chamfer = chamfer;
			}
			if (polyBeam.Insert())
			{
				parts.Add(polyBeam);
			}
		}
	}
	/// <summary>
	/// Both numbers go through the comma-to-dot replace, so the result does not depend on the
	/// culture. Example: 12,5 and 300 give "12.5x300".
	/// </summary>
	private string FormatSize(double width, double height)
	{
		return (width.ToString().Replace(',', '.') + "x" + height.ToString()).Replace(',', '.');
	}
	/// <summary>
	/// Cuts the beam at mid-length and splits the section into two sides and a midline. It returns
	/// false, with the outputs left as passed in, when the cut does not give exactly one loop.
	/// setPlane.End runs on every return path, so the work plane is restored each time.
	/// </summary>
	private bool TryBuildPolygons(Beam beam, List<double> profileDims, ref Polygon firstSide, ref Polygon midline, ref Polygon secondSide)
	{
		List<Point> intersectionList = new List<Point>();
		pelnovel.SetPlane setPlane = new pelnovel.SetPlane(model);
		setPlane.Begin(beam.GetCoordinateSystem());
		Solid bodySolid = beam.GetSolid();
		
		List<Point> pipePoints = GetBeamOutlinePoints(beam, model, false);
		pelnovel.Intersect.PlaneSolidIntersect inter = new pelnovel.Intersect.PlaneSolidIntersect(model);

		// The three points share the X value halfway between outline points 0 and 1, so they
		// define the plane X = const across the beam.
		List<List<Point>> planeIntersection = inter.PlaneIntersectList(beam, new Point((pipePoints[0].X + pipePoints[1].X) / 2, 0, 1000), new Point((pipePoints[0].X + pipePoints[1].X) / 2, 0, 0), new Point((pipePoints[0].X + pipePoints[1].X) / 2, 1000, 0), Solid.SolidCreationTypeEnum.NORMAL);
		
		// Заносим в Polygon битое сечение
		Polygon section = new Polygon();
		if(planeIntersection.Count == 1)
		{
			for (int i = 0; i < planeIntersection[0].Count; i++)
			{
				section.Points.Add(planeIntersection[0][i]);
			}
			firstSide = new Polygon();
			secondSide = new Polygon();
			midline = new Polygon();
			// Collinear points are removed first, so each remaining edge is a real side and the
			// thickness edges can be found by length.
			RemoveCollinearPoints(ref section);
			double thickness = 0;
			// Thickness ends as the value for the last entry in BeamItems. If the list is empty it
			// stays 0, and the split is skipped.
			for (int i = 0; i < BeamItems.Count; i++)
			{
				thickness = GetProfileThickness(BeamItems[i].Beam.Profile.ProfileString);
			}
			
			if (!pelnovel.Compare.EQ(thickness, 0) && SplitPolygonInHalves(beam, section, ref firstSide, ref secondSide, ref midline, thickness))
			{
				setPlane.End();
				return true;
			}

			setPlane.End();
			return false;
		}
		setPlane.End();
		return false;
	}
	/// <summary>
	/// The smaller dimension comes first. Example: prefix "PL", 300 and 8 give "PL8x300". Commas
	/// become dots, so the name does not depend on the culture.
	/// </summary>
	private string BuildPlateName(double thickNum, double partLength)
	{
		if (pelnovel.Compare.LE(thickNum, partLength))
		{
			return (pluginData.platePrefix + thickNum.ToString() + "x" + partLength.ToString()).Replace(',', '.');
		}
		else
		{
			return (pluginData.platePrefix + partLength.ToString() + "x" + thickNum.ToString()).Replace(',', '.');
		}
	}
	/// <summary>
	/// Moves the point back along the line direction (line1X, line1Y) by p1ToP2Dist. Example:
	/// (10,0) with direction (4,0), line1Dist 4 and p1ToP2Dist 2 gives coef 0.5 and the result
	/// (8,0). No Z is carried over from the input.
	/// </summary>
	private Point OffsetPoint(Point pointToCenter, double p1ToP2Dist, double line1Dist, double line1X, double line1Y)
	{
		double coef = p1ToP2Dist / line1Dist;
		return new Point(pointToCenter.X - (line1X * coef), pointToCenter.Y - (line1Y * coef));
	}
	/// <summary>
	/// Only the one object with partId is considered, and the plugin filter may act on that list
	/// before beams are taken from it.
	/// </summary>
	private List<BeamItem> SelectBeams(Identifier partId)
	{
		List<BeamItem> beamItemList = new List<BeamItem>();
		Tekla.Structures.Model.UI.ModelObjectSelector modelObjectSelector = new Tekla.Structures.Model.UI.ModelObjectSelector();
		List<ModelObject> modelObjectList = new List<ModelObject>();
		modelObjectList.Add(model.SelectModelObject(partId));
		// The plugin filter is applied only when ApplyFilter is set.
		if(ApplyFilter)
		{
			pelnovel.Filter.ModelObjectsByFilterFromPlugin(modelObjectList, pluginData.filterData);
		}
		// Only beams become items; any other picked part (a contour plate, say) is left out. Every
		// beam passes the profile test, as the branches for other sections need.
		foreach (Beam beam in modelObjectList.OfType<Beam>())
		{
			BeamItem item = new BeamItem(beam);
			if ((item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_I && item.IsParametric == true)
			    || item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_I
			    || item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_T
			    || item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_L
			    || item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_U
			    || item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_C
			    || item.ProfileType == ProfileItem.ProfileItemTypeEnum.PROFILE_P
			    || modelObjectList.Count != 0)
			{
				beamItemList.Add(item);
			}
		}
		return beamItemList;
	}
	/// <summary>
	/// Reads width from symbol B or W and thickness from T or Tw, trying a parametric profile first
	/// and then a library profile. Example: T=10 alone gives 10. B=200 with T=10 gives 0, because
	/// both are set and differ. B=10 alone gives 10.
	/// </summary>
	private double GetProfileThickness(string profileString)
	{
		double a = 0;
		double b = 0;
		ParametricProfileItem parProf = new ParametricProfileItem();
		LibraryProfileItem libProf = new LibraryProfileItem();
		if (parProf.Select(profileString))
		{
			foreach (ProfileItemParameter profileItemParameter in parProf.aProfileItemParameters)
			{
				switch (profileItemParameter.Symbol)
				{
					case "B":
					case "W":
						a = profileItemParameter.Value;
						break;
					case "T":
					case "Tw":
						b = profileItemParameter.Value;
						break;
				}
			}
		}
		else if (libProf.Select(profileString))
		{
			foreach (ProfileItemParameter profileItemParameter in libProf.aProfileItemParameters)
			{
				switch (profileItemParameter.Symbol)
				{
					case "B":
					case "W":
						a = profileItemParameter.Value;
						break;
					case "T":
					case "Tw":
						b = profileItemParameter.Value;
						break;
				}
			}
		}
		// Zero tells the callers that there is no single plate thickness, and they treat that
		// result as failure.
		if (pelnovel.Compare.NE(b, 0) && pelnovel.Compare.NE(a, 0) && pelnovel.Compare.NE(a, b))
		{
			return 0;
		}
		if (pelnovel.Compare.NE(b, 0))
		{
			return b;
		}
		return a;
	}
	/// <summary>
	/// Every field still equal to the DEF sentinel gets a fixed value. Most become 0, some sizes,
	/// lengths and pitches become 100, bentPlateRadiusMode and shop become 1, and platePrefix
	/// becomes "PL" when it equals DEF_STR. Values the user set are left unchanged.
	/// </summary>
	private void ApplyDefaults(ref PluginData localData)
	{
		if (localData.chamferX == pelnovel.Constants.DEF)
		{
			localData.chamferX = 0;
		}
		if (localData.chamferY == pelnovel.Constants.DEF)
		{
			localData.chamferY = 0;
		}
		if (localData.chamferY == pelnovel.Constants.DEF)
		{
			localData.chamferY = 0;
		}
		if (localData.polyEdgeType == pelnovel.Constants.DEF)
		{
			localData.polyEdgeType = 0;
		}
		if (localData.bentPlateRadiusMode == pelnovel.Constants.DEF)
		{
			localData.bentPlateRadiusMode = 1;
		}
		if (localData.position == pelnovel.Constants.DEF)
		{
			localData.position = 0;
		}
		if (localData.placing == pelnovel.Constants.DEF)
		{
			localData.placing = 0;
		}
		if (localData.platePrefix == pelnovel.Constants.DEF_STR)
		{
			localData.platePrefix = "PL";
		}
		if (localData.offsetX == pelnovel.Constants.DEF)
		{
			localData.offsetX = 0;
		}
		if (localData.offsetY == pelnovel.Constants.DEF)
		{
			localData.offsetY = 0;
		}
		if (localData.offsetZ == pelnovel.Constants.DEF)
		{
			localData.offsetZ = 0;
		}
		if (localData.positionX == pelnovel.Constants.DEF)
		{
			localData.positionX = 0;
		}
		if (localData.positionY == pelnovel.Constants.DEF)
		{
			localData.positionY = 0;
		}
		if (localData.positionZ == pelnovel.Constants.DEF)
		{
			localData.positionZ = 0;
		}
		if (localData.distanceOffset == pelnovel.Constants.DEF)
		{
			localData.distanceOffset = 0;
		}
		if (localData.direction == pelnovel.Constants.DEF)
		{
			localData.direction = 0;
		}
		if (localData.sizeAbove == pelnovel.Constants.DEF)
		{
			localData.sizeAbove = 100;
		}
		if (localData.sizeBelow == pelnovel.Constants.DEF)
		{
			localData.sizeBelow = 100;
		}
		if (localData.typeAb == pelnovel.Constants.DEF)
		{
			localData.typeAb = 0;
		}
		if (localData.typeBel == pelnovel.Constants.DEF)
		{
			localData.typeBel = 0;
		}
		if (localData.angleAb == pelnovel.Constants.DEF)
		{
			localData.angleAb = 0;
		}
		if (localData.angleBel == pelnovel.Constants.DEF)
		{
			localData.angleBel = 0;
		}
		if (localData.contourAb == pelnovel.Constants.DEF)
		{
			localData.contourAb = 0;
		}
		if (localData.contourBel == pelnovel.Constants.DEF)
		{
			localData.contourBel = 0;
		}
		if (localData.finishAb == pelnovel.Constants.DEF)
		{
			localData.finishAb = 0;
		}
		if (localData.finishBel == pelnovel.Constants.DEF)
		{
			localData.finishBel = 0;
		}
		if (localData.lengthAb == pelnovel.Constants.DEF)
		{
			localData.lengthAb = 100;
		}
		if (localData.lengthBel == pelnovel.Constants.DEF)
		{
			localData.lengthBel = 100;
		}
		if (localData.pitchAb == pelnovel.Constants.DEF)
		{
			localData.pitchAb = 100;
		}
		if (localData.pitchBel == pelnovel.Constants.DEF)
		{
			localData.pitchBel = 100;
		}
		if (localData.around == pelnovel.Constants.DEF)
		{
			localData.around = 0;
		}
		if (localData.shop == pelnovel.Constants.DEF)
		{
			localData.shop = 1;
		}
		if (localData.rootFace == pelnovel.Constants.DEF)
		{
			localData.rootFace = 0;
		}
		if (localData.stitch == pelnovel.Constants.DEF)
		{
			localData.stitch = 0;
		}
		if (localData.effThroat == pelnovel.Constants.DEF)
		{
			localData.effThroat = 0;
		}
		if (localData.rootOpen == pelnovel.Constants.DEF)
		{
			localData.rootOpen = 0;
		}
		if (localData.rectangularType == pelnovel.Constants.DEF)
		{
			localData.rectangularType = 0;
		}
		if (localData.cornerDetail == pelnovel.Constants.DEF)
		{
			localData.cornerDetail = 0;
		}
		if (localData.cornerOverlap == pelnovel.Constants.DEF)
		{
			localData.cornerOverlap = 0;
		}
		if (localData.copyOrEmptyAssemblyPrefix == pelnovel.Constants.DEF)
		{
			localData.copyOrEmptyAssemblyPrefix = 0;
		}
		if (localData.copyOrEmptyPartPrefix == pelnovel.Constants.DEF)
		{
			localData.copyOrEmptyPartPrefix = 0;
		}
	}
	/// <summary>
	/// Returns the points shared by two segments: two points for a collinear overlap of nonzero
	/// length, one point where non-parallel segments touch, and none otherwise.
	/// </summary>
	private List<Point> GetSegmentOverlapPoints(Point point, Point point2, Point point3, Point point4)
	{
		List<Point> pList = new List<Point>();
		// Equal distances from the second segment to both ends of the first mean the segments are
		// parallel. Zero distance between them then makes them collinear.
		bool parallel = ArePointsEquidistantFromSegment(point, point2, point3, point4);
		bool collinear = parallel && pelnovel.Compare.EQ(pelnovel.Geo.GetDistanceBetweenTwoLineSegments3D(point, point2, point3, point4, false), 0);
		if (collinear)
		{
			// Clamping each end of the first segment into the box of the second gives the overlap
			// ends. Equal ends mean the segments only touch, and no points are returned.
			Point overlapStart = ClampPointToBox(point, point3, point4);
			Point overlapEnd = ClampPointToBox(point2, point3, point4);
			if (pelnovel.Compare.GT(pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(overlapStart, overlapEnd), 0))
			{
				pList.Add(overlapStart);
				pList.Add(overlapEnd);
			}
		}
		else
		{
			List<Point> closest = pelnovel.Geo.GetClosestPointsBetweenTwoLineSegments3D(point, point2, point3, point4, false).ToList<Point>();
			if (pelnovel.Compare.EQ(pelnovel.Geo.GetDistanceBeetveenTwoPoints3D(closest.First<Point>(), closest.Last<Point>()), 0))
			{
				pList.Add(closest.First<Point>());
			}
		}
		return pList;
	}
	/// <summary>
	/// Returns true when start and end share X and Y, so the beam runs along Z in the current
	/// plane. The point goes through the beam's coordinate system under a global work plane, and
	/// the saved plane is set back afterwards.
	/// </summary>
	private bool ToBeamCoordinates(Beam beam, ref Point point)
	{
		bool alongZ = false;
		if (pelnovel.Compare.EQ(beam.StartPoint.X, beam.EndPoint.X))
		{
			if (pelnovel.Compare.EQ(beam.StartPoint.Y, beam.EndPoint.Y))
			{
				alongZ = true;
			}
		}
		TransformationPlane savedPlane = model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
		TransformationPlane globalPlane = new TransformationPlane();
		model.GetWorkPlaneHandler().SetCurrentTransformationPlane(globalPlane);
		Matrix matrix = MatrixFactory.FromCoordinateSystem(beam.GetCoordinateSystem());
		point = matrix.Transform(point);
		matrix = MatrixFactory.ToCoordinateSystem(beam.GetCoordinateSystem());
		point = matrix.Transform(point);
		model.GetWorkPlaneHandler().SetCurrentTransformationPlane(savedPlane);
		return alongZ;
	}
	/// <summary>
	/// Needs at least 5 points and exactly two edges as long as the thickness. It walks both ways
	/// from the first such edge to pair opposite points. Example: 8 points with the edge at 3 give
	/// the first side 3,2,1,0 and the second side 4,5,6,7. The midline holds the averages of the
	/// pairs.
	/// </summary>
	private bool SplitPolygonInHalves(Part part, Polygon polygon, ref Polygon firstSide, ref Polygon secondSide, ref Polygon midline, double thickness)
	{
		// The array has room for up to 20 matching edge indices.
		int[] thicknessEdges = new int[20];
		int edgeCount = 0;
		bool result = true;
		if (polygon.Points.Count < 5)
		{
			return false;
		}
		for (int i = 0; i < polygon.Points.Count; i++)
		{
			if (pelnovel.Compare.EQ(Distance.PointToPoint(polygon.Points[i] as Point, polygon.Points[(i + 1) % polygon.Points.Count] as Point), thickness))
			{
				thicknessEdges[edgeCount++] = i;
			}
		}
		if (edgeCount != 2)
		{
			return false;
		}
		int left = thicknessEdges[0];
		int right = thicknessEdges[0] + 1;
		// Adding Count before the modulo keeps the index from going negative as left falls below
		// zero.
		for (int i = 0; i < polygon.Points.Count / 2; i++)
		{
			firstSide.Points.Add(polygon.Points[(left + polygon.Points.Count) % polygon.Points.Count]);
			secondSide.Points.Add(polygon.Points[(right + polygon.Points.Count) % polygon.Points.Count]);
			left--;
			right++;
		}
		for (int i = 0; i < polygon.Points.Count / 2; i++)
		{
			Point centerPoint = new Point();
			centerPoint.X = ((firstSide.Points[i] as Point).X + (secondSide.Points[i] as Point).X) / 2;
			centerPoint.Y = ((firstSide.Points[i] as Point).Y + (secondSide.Points[i] as Point).Y) / 2;
			centerPoint.Z = ((firstSide.Points[i] as Point).Z + (secondSide.Points[i] as Point).Z) / 2;
			midline.Points.Add(centerPoint);
		}
		return result;
	}
	/// <summary>
	/// Only a value that still holds the DEF_STR sentinel is replaced, so a value set by the user
	/// is kept.
	/// </summary>
	private void SetDefaultString(ref string oldValue, string newValue)
	{
		if (oldValue == pelnovel.Constants.DEF_STR)
		{
			oldValue = newValue;
		}
	}
	private void SetDefaultDouble(ref double oldValue, double newValue)
	{
		if (pelnovel.Compare.EQ(oldValue, pelnovel.Constants.DEF))
		{
			oldValue = newValue;
		}
	}
	/// <summary>
	/// The int is compared with the double sentinel through pelnovel.Compare.EQ, as in
	/// SetDefaultDouble.
	/// </summary>
	private void SetDefaultInt(ref int oldValue, int defaultValue)
	{
		if (pelnovel.Compare.EQ(oldValue, pelnovel.Constants.DEF))
		{
			oldValue = defaultValue;
		}
	}
}
