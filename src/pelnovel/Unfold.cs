using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
	/// <summary>
	/// Rebar (opened and 2d flattened reinforcing bars) and profiles (meshes or plates)!<br />
	/// Class for macros: CS_Convert_profile_to_plates_m094
	/// </summary>
	public static class Unfold
	{
		/// <summary>
		/// Rebar (automatic in 2d)!<br />
		/// Needed for macro: CS_Convert_profile_to_plates_m094
		/// </summary>
		/// <param name="reinforcements">(List&lt;Reinforcement&gt;) Reinforcements to unfold.</param>
		/// <param name="unfoldByLongest">(bool) Unfold by longest segment in meshes.</param>
		/// <param name="model">(Model) All reinforcements should be in the same model.</param>
		/// <returns>(List&lt;LineSegment&gt;) Profile axis line segment.</returns>
		public static List<LineSegment> RebarAuto(List<Reinforcement> reinforcements, bool unfoldByLongest, Model model)
		{
			// Only the first element's type chooses this path. If any element is not a RebarGroup,
			// the cast in the foreach throws and the catch falls back to handling the list one
			// item at a time.
			if (reinforcements.First() is RebarGroup)
				try
				{
					List<RebarGroup> rebarGroups = new List<RebarGroup>();
					foreach (RebarGroup rg in reinforcements) rebarGroups.Add(rg);
					return RebarGroupList(rebarGroups, model);
				}
				catch { }

			List<LineSegment> rc = new List<LineSegment>();

			foreach (Reinforcement r in reinforcements)
			{
				     if (r is SingleRebar)					rc.AddRange(RebarSingle ((SingleRebar) r, unfoldByLongest, model));
				else if (r is RebarMesh)					rc.AddRange(RebarMesh   ((RebarMesh)   r, unfoldByLongest, model));
				else if (r is RebarGroup) 					rc.AddRange(RebarGroup  ((RebarGroup)  r,                  model));
			}

			return rc;
		}

		/// <summary>
		/// Unfolds RebarGroup and returns line segments that represent coordinate system that can be applied for other parts!
		/// </summary>
		/// <param name="rebarGroup">(RebarGroup) RebarGroup to unfold.</param>
		/// <param name="model">(Model) RebarGroup should be in the same model.</param>
		/// <returns>(List&lt;LineSegment&gt;) List of line segments that represent an coordinate system<br />Index [0] = AXIS in paraller to group front<br />Index [1] = Line parallel to group creation axis that crosses with the AXIS (Index [0])</returns>
		public static List<LineSegment> RebarGroup(RebarGroup rebarGroup, Model model)
		{
			return RebarGroupList(new List<RebarGroup>() { rebarGroup }, model);
		}

		/// <summary>
		/// Unfolds RebarGroup and returns line segments that represent coordinate system that can be applyed for other parts!
		/// </summary>
		/// <param name="rebarGroupList">(List&lt;RebarGroup&gt;) List of RebarGroups to unfold.</param>
		/// <param name="model">(Model) All RebarGroups should be in the same model.</param>
		/// <returns>(List&lt;LineSegment&gt;) List of line segments that represent an coordinate system<br />Index [0] = AXIS in paraller to group front<br />Index [1] = Line parallel to group creation axis that crosses with the AXIS (Index [0])</returns>
		public static List<LineSegment> RebarGroupList(List<RebarGroup> rebarGroupList, Model model)
		{
			List<LineSegment> rc = new List<LineSegment>();


			foreach(RebarGroup rebarGroup in rebarGroupList)
			{
				ArrayList rebarGeometries = rebarGroup.GetRebarGeometries(true);
				for (int i = 0; i < rebarGeometries.Count; i++)
				{
					if(rc.Count > 0)
					{
						ArrayList points = ((RebarGeometry) rebarGeometries[i]).Shape.Points;

						double dist = double.MaxValue;
						int bestid = -1;
						for (int j = 0; j < points.Count - 1; j++)
						{
							Point P1 = (Point) points[j], P2 = (Point) points[j + 1];
							//Distance between currect group line segment and selected RebarGeometry line segment
							double d = Geo.GetDistanceBetweenTwoLineSegments3D(P1, P2, rc[rc.Count - 1].Point1, rc[rc.Count - 1].Point2, false);
							// A candidate segment must lie at an equal distance from both ends of
							// the first axis, meaning it runs parallel to rc[0]. Of those, the one
							// nearest the last axis that was added wins.
							if (d < dist && EquallyAway(P1, P2, rc[0].Point1 , rc[0].Point2))
							{
								dist = d;
								// AxisRebar takes a 1-based segment id, so the chosen segment is
								// stored as j + 1.
								bestid = j + 1;
							}
						}
						//If the AXIS was not found, check all of the segments (Looking for the closest parrent)
						if (bestid == -1)
						{
							// Fallback: every segment is compared against every axis found so far,
							// and the nearest one wins regardless of parallelism. dist still holds
							// double.MaxValue here, because the parallel pass found no candidate.
							for (int j = 0; j < points.Count - 1; j++)
								for(int k = 0; k < rc.Count; k++)
								{
									LineSegment lineSegment = rc[k];
									double d = Geo.GetDistanceBetweenTwoLineSegments3D((Point)points[j], (Point)points[j + 1], lineSegment.Point1, lineSegment.Point2, false);
									if (d < dist)
									{
										dist = d;
										bestid = j + 1;
									}
								}
						}

						//Creation of the line segment that represents the coordinate system!
						if (bestid != -1) rc.Add(AxisRebar((RebarGeometry)rebarGeometries[i], model, false, bestid));
						else              rc.Add(AxisRebar((RebarGeometry)rebarGeometries[i], model,  true));
					}
					else
					{
						//If it doesn't exist already, create a new!
						RebarGeometry rebarGeometry = (RebarGeometry) rebarGroupList[0].GetRebarGeometries(true)[0];
						rc.Add(AxisRebar(rebarGeometry, model, true));
					}
				}
			}

			return rc;
		}

		/// <summary>
		/// Unfold for RebarMesh!
		/// </summary>
		/// <param name="rebarMesh">(RebarMesh) RebarMesh to unfold.</param>
		/// <param name="model">(Model) RebarMesh should be in the same model.</param>
		/// <returns>(List&lt;LineSegment&gt;) Profile axis line segment.</returns>
		public static List<LineSegment> RebarMesh(RebarMesh rebarMesh, bool unfoldByLongest, Model model)
		{
			List<Object[]> rebarGeometryLS = new List<object[]>();
			RebarGeometry longitudinal = (RebarGeometry) rebarMesh.GetRebarGeometries(false)[0], cross = (RebarGeometry) rebarMesh.GetRebarGeometries(false)[1];

			int firstIndexingNr = 1;
			double heightY = 0, leftOverhang, upperYLast, lowerYLast;
			double upperChamferX;
			double Xo = 0, startX = 0;
			double crossChamferX;

			leftOverhang = rebarMesh.LeftOverhangCross;

			ArrayList crossRebarGeometries = rebarMesh.GetRebarGeometries(true);
			List<int> crossIds = new List<int>(), longitudinalIds = new List<int>();
			List<ArrayList> allRadiuses = new List<ArrayList>();     //All bending radiuses
			List<double> allDiameters = new List<double>();    //All diameters
			List<Point[]> allPoints = MeshSplit(crossRebarGeometries, ref crossIds, ref longitudinalIds, ref allRadiuses, ref allDiameters);



			// At least two bent (cross) bars are needed to read the mesh layout. With fewer, an
			// empty list is returned.
			if (crossIds.Count < 2) return new List<LineSegment>();
			RebarGeometry firstRebarGeometry = (RebarGeometry) crossRebarGeometries[0];


			//Get chamfer information from both ends to properly offseting X coordinate of the mesh!
			SetPlane setPlane = new SetPlane(model);
			List<Point> crossPoints = new List<Point>();
			for (int i = 0; i < firstRebarGeometry.Shape.Points.Count; i++)
				crossPoints.Add((Point) firstRebarGeometry.Shape.Points[i]);
			setPlane.Add(crossPoints);

			//Round the path in case it has chamfers (Convert to 2D)
			setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(crossPoints));
			List<Point> roundedPath = Geo.RoundPath2D(crossPoints, firstRebarGeometry.BendingRadiuses, firstRebarGeometry.Diameter);
			setPlane.RemoveAllPoints();
			setPlane.Add(roundedPath);
			setPlane.End();

			crossPoints = roundedPath;
			double crossLength  = FindLineListLength(roundedPath);					//Total cross length
			// Both ends use the same offset, the sum of the radii of the first cross bar and the
			// first longitudinal bar. RoundPoint skips any segment that is closer than this
			// offset.
			upperChamferX = RoundPoint(crossPoints.ToArray(), allPoints[longitudinalIds[0]][0], allPoints[longitudinalIds[0]][1], out upperYLast, allDiameters[crossIds[0]] / 2 + allDiameters[longitudinalIds[0]] / 2);
			crossChamferX = RoundPoint(crossPoints.ToArray(), allPoints[longitudinalIds[longitudinalIds.Count - 1]][0], allPoints[longitudinalIds[longitudinalIds.Count - 1]][1], out lowerYLast, allDiameters[crossIds[0]] / 2 + allDiameters[longitudinalIds[0]] / 2);
			
			//Smaller offset of the first and last element!
			crossChamferX = Math.Min(upperChamferX, crossChamferX);

			//Set up cross Y position (for inverted one it is at the bottom and for second case it must inverted!)
			heightY = FindSmallerAbsolute(Math.Max(upperYLast, allDiameters[crossIds[0]] / 2 + allDiameters[longitudinalIds[0]] / 2), Math.Max(lowerYLast, allDiameters[crossIds[0]] / 2 + allDiameters[longitudinalIds[0]] / 2));
			if(rebarMesh.CrossBarLocation == Tekla.Structures.Model.RebarMesh.RebarMeshCrossBarLocationEnum.LOCATION_TYPE_ABOVE) heightY *= -1.0;

			SetPlane planeReference = new SetPlane(model);
			SetPlane planeLongest = new SetPlane(model);
			planeReference.Add(cross.Shape.Points);
			planeReference.Begin(((Point) longitudinal.Shape.Points[0]), 
							     ((Point) longitudinal.Shape.Points[1]), 
							     ((Point) cross     .Shape.Points[0]));

			//Go through points in longitudinal beam and create line segments!
			crossRebarGeometries = rebarMesh.GetRebarGeometries(true);
			Point firstPLG = (Point) ((RebarGeometry) crossRebarGeometries[0]).Shape.Points[0];
			Point lastPLG = (Point) ((RebarGeometry) crossRebarGeometries[0]).Shape.Points[1];
			startX = RebarLength((RebarGeometry) crossRebarGeometries[0], 1);

			//If unfolding by the longest line, start by creating the longitudinal line to fix unfolding
			if (unfoldByLongest)
			{
				int id = FindLongestLineSegmentId(((RebarGeometry) crossRebarGeometries[0]).Shape);
				firstIndexingNr = id;
				firstPLG = (Point)((RebarGeometry)crossRebarGeometries[0]).Shape.Points[id - 1];
				lastPLG = (Point)((RebarGeometry)crossRebarGeometries[0]).Shape.Points[id    ];
				startX = RebarLength((RebarGeometry)crossRebarGeometries[0], id);

				planeLongest.Begin(firstPLG, lastPLG, (Point)((RebarGeometry)crossRebarGeometries[1]).Shape.Points[id - 1]);
				crossRebarGeometries = rebarMesh.GetRebarGeometries(true);

			}

			firstPLG = null; lastPLG = null;
			foreach (int crossId in crossIds)
			{
				LineSegment leftLS;
				leftLS = new LineSegment();
				leftLS.Point1 = (Point) ((RebarGeometry) crossRebarGeometries[crossId]).Shape.Points[firstIndexingNr - 1];
				// The start point moves back by the rounded length up to the reference segment,
				// and the segment is laid out flat with the full rounded cross length. In place,
				// this changes the point that was taken from the shape.
				leftLS.Point1.X -= startX; leftLS.Point2 = new Point(leftLS.Point1.X + crossLength, leftLS.Point1.Y, leftLS.Point1.Z);

				if (firstPLG == null) { firstPLG = leftLS.Point1; lastPLG = leftLS.Point2; }

				if (unfoldByLongest)
				{
					planeLongest.Add(new Point[] { leftLS.Point1, leftLS.Point2 });
				}
				else //Normal unfolding procedure!
				{
					leftLS.Point1.Z = 0;
					leftLS.Point2.Z = 0;
				}

				planeReference.Add(new Point[] { leftLS.Point1, leftLS.Point2 });
				rebarGeometryLS.Add(new object[] { leftLS, crossId });
			}


			//Reset checkers!
			int distanceIndex = 0, totalVerticalCount = rebarMesh.CrossDistances.Count - 1;
			ArrayList crossDistances = rebarMesh.CrossDistances;
			List<double> calculatedCrossDistances = new List<double>();
			// The two distance lists can only be compared when they have the same count. Otherwise
			// the check is skipped.
			bool NotTheSame = totalVerticalCount != rebarMesh.LongitudinalDistances.Count - 1;

			//Calculate lenghts between lines based on plugin calculation
			for(int i = 0; (i < rebarGeometryLS.Count - 1) && NotTheSame == false; i++)
			{
				Point p1 = ((LineSegment)rebarGeometryLS[i + 0][0]).Point1;
				Point p2 = ((LineSegment)rebarGeometryLS[i + 1][0]).Point1;
				calculatedCrossDistances.Add(Geo.GetDistanceBeetveenTwoPoints3D(p1, p2));
			}
			//Check for incorrect distances!

			for (int i = 0; (i < calculatedCrossDistances.Count) && (NotTheSame == false) && (i < totalVerticalCount); i++)
				if (Compare.EQ(calculatedCrossDistances[i], (double)rebarMesh.CrossDistances[i]) == false)
					NotTheSame = true;

			//If for some reason the distances are not the same, use marked ones in the plugin
			if (totalVerticalCount != rebarMesh.LongitudinalDistances.Count - 1)
				NotTheSame = rebarMesh.LongitudinalDistances.Count + 1 == rebarGeometryLS.Count;

			if (NotTheSame == false)
			{
				totalVerticalCount = rebarMesh.LongitudinalDistances.Count - 1;
				crossDistances = rebarMesh.LongitudinalDistances;
			}

			//CrossLine segemnts Calculation 
			foreach (int longitudinalId in longitudinalIds)
			{
				Point p1 = (Point) ((RebarGeometry) crossRebarGeometries[longitudinalId]).Shape.Points[0];
				Point p2 = (Point) ((RebarGeometry) crossRebarGeometries[longitudinalId]).Shape.Points[1];

				//Project first and last point into master longitudinal plane (To create parallel cross segments)
				Point p  = Intersect.IntersectionPointBetweenTwoLinesegments3D(p1, p2, firstPLG, lastPLG, true);
				// This is the X offset between this bar and the reference line at their crossing.
				// It aligns every cross segment with the first unfolded segment.
				double moveP = LineSegmentCrossing(p1, p2, p).X - firstPLG.X;

				//LineSegment We are going to create!
				LineSegment ls = new LineSegment();
				ls.Point1.X = p1.X - moveP + Xo + crossChamferX;
				ls.Point2.X = p2.X - moveP + Xo + crossChamferX;

				ls.Point1.Z = heightY;
				ls.Point2.Z = heightY;
				ls.Point1.Y = p1.Y;
				ls.Point2.Y = p2.Y;


				//Cut cross profile since mesh starts in infinity! (Spawn 1 more point in next YZ layer and cut the length to the exact one!)
				double distance = Geo.GetDistanceBeetveenTwoPoints3D(p1, p2);
				Point[] closestPoint = Geo.GetClosestPointsBetweenTwoLineSegments3D(ls.Point1, ls.Point2, firstPLG, lastPLG, false);
				SetPlane plane = new SetPlane(model);
				// Shifting Point2 by 1 in Y gives a third point that does not lie on the line, so
				// the plane is defined even when the other two points lie close to it.
				ls.Point2.Y += 1;
				plane.Begin(closestPoint[0], ls.Point2, closestPoint[1]);
				Point leftPoint  = new Point(-leftOverhang, 0, 0);
				// The segment runs from -leftOverhang and covers the bar's real length, so its end
				// is at distance - leftOverhang.
				Point rightPoint = new Point(distance + leftPoint.X, 0, 0);
				plane.Add(new Point[] { leftPoint, rightPoint });
				plane.End();

				ls.Point1 = leftPoint;
				ls.Point2 = rightPoint;

				//Move left based on actual mesh coordinates! (Look plugin - left side length)
				Xo += (double) crossDistances[Clamp(0, totalVerticalCount, distanceIndex++)];

				//IF is set to unfold by the longet line, set all the lines to the longest line position!
				if (unfoldByLongest) planeLongest.Add(new Point[] { ls.Point1, ls.Point2 });
				planeReference.Add(new Point[] { ls.Point1, ls.Point2 });
				rebarGeometryLS.Add(new object[] { ls, longitudinalId });
			}


			//If the unfolding was for longest line, terminate it!
			if (unfoldByLongest)
				planeLongest.End();

			planeReference.End();

			//Sort it from bottom left to top right
			rebarGeometryLS = rebarGeometryLS.OrderByDescending(s => (int)s[1]).ToList();
			return rebarGeometryLS.Select(s => (LineSegment)s[0]).ToList();	
		}

		/// <summary>
		/// Unfold for single rebar!
		/// </summary>
		/// <param name="rebarSingle">(SingleRebar) SingleRebar to unfold.</param>
		/// <param name="model">(Model) SingleRebar should be in the same model.</param>
		/// <returns>(List&lt;LineSegment&gt;) Profile axis line segment.</returns>
		public static List<LineSegment> RebarSingle(SingleRebar rebarSingle, bool unfoldByLongest, Model model)
		{
			return new List<LineSegment>() { AxisRebar((RebarGeometry) rebarSingle.GetRebarGeometries(true)[0], model, unfoldByLongest) };
		}


		//Private functions!
		#region Private helpers!
		//Value with the smaller absolute value of two doubles
		private static double FindSmallerAbsolute(double a, double b)
		{
			if (Compare.LT(Math.Abs(a),  Math.Abs(b))) return a;
			else                                       return b;
		}

		//Calculates rouded length of the rebar (Used in cs_m094)
		private static double RoundPoint(Point[] points, Point p1, Point p2, out double m, double widthOfLowest)
		{
			int index = 0;
			double dMin = Double.MaxValue;
			//Always the minimal distance from bottomest and upper most element
			for (int j = 0; j < points.Length - 1; j++)
			{
				//Points connecting line segments from main RebarGeometry
				LineSegment mLine = new LineSegment { Point1 = points[j], Point2 = points[j + 1] };
				//Points we are querying
				LineSegment line = new LineSegment { Point1 = p1, Point2 = p2 };
				
				//Get shortest distance between two line segments!
				double d = Geo.GetDistanceBetweenTwoLineSegments3D(line.Point1, line.Point2, mLine.Point1, mLine.Point2, true);
				// Segments that lie closer than the touching offset are ignored. If none
				// qualifies, index stays 0 and the first segment is used.
				if (Compare.LT(d, dMin) && Compare.GE(d, widthOfLowest))
				{
					index = j;
					dMin = d;
				}
			}

			Point clsPoint = Intersect.IntersectionPointBetweenTwoLinesegments3D(points[index], points[index + 1], p1, p2, true);
			Point closestPoint   = LineSegmentCrossing(points[index], points[index + 1], clsPoint);

			// m is twice the gap between the crossing and its projection on the shape segment.
			m = Geo.GetDistanceBeetveenTwoPoints3D(clsPoint, closestPoint) * 2;

			//Rebar length (2D colapsed!)
			double totalRes = 0;
			for (int i = 0; i < index; i++)
				totalRes += Geo.GetDistanceBeetveenTwoPoints3D(points[i], points[i + 1]);
			totalRes += Geo.GetDistanceBeetveenTwoPoints3D(points[index]  , closestPoint);
			return totalRes;
		}

		//Rounded rebar length from the start up to the beginning of the segment with the given id
		private static double RebarLength(RebarGeometry rebarGeometry, int id)
		{
			ArrayList radiuses = rebarGeometry.BendingRadiuses;
			double diameter = rebarGeometry.Diameter;
			double length = 0;

			// Each segment before segment id is added with its corners rounded. A corner between
			// two counted segments is handled once as the end of one segment and once as the start
			// of the next, each time with its own half of the rounding.
			for (int i = 0; i < id - 1; i++)
			{
				Point p1 = (Point)rebarGeometry.Shape.Points[i];
				Point p2 = (Point)rebarGeometry.Shape.Points[i + 1];
				length += Geo.GetDistanceBeetveenTwoPoints3D(p1, p2);

				//Corner at the start of the segment
				if (i != 0)
				{
					Point p0 = (Point)rebarGeometry.Shape.Points[i - 1];
					// The effective radius is the bending radius plus half the diameter, so the
					// arc follows the bar axis. The index is clamped, so a radius list shorter
					// than the corner count reuses its last value.
					double radius = (double)radiuses[Clamp(0, radiuses.Count - 1, i - 1)] + diameter / 2;
					double angle = Geo.VectorAngle(p1, p0, p1, p2);
					// Removes the straight part that the bend replaces, r/tan(angle/2). For a 90
					// degree corner with r = 10, tan(PI/4) = 1, so 10 is taken off the straight
					// length.
					length -= radius / Math.Tan(angle / 2);
					// Adds the arc length of the bend, 2*PI*r*((PI/2 - angle/2)/(2*PI)), which
					// reduces to r*(PI/2 - angle/2). For a 90 degree corner (angle = PI/2) with r
					// = 10 this is 10*PI/4, about 7.85.
					length += 2 * Math.PI * radius * ((Math.PI / 2 - angle / 2) / (2 * Math.PI));
				}

				//Corner at the end of the segment
				if (i + 2 < rebarGeometry.Shape.Points.Count)
				{
					Point p3 = (Point)rebarGeometry.Shape.Points[i + 2];
					double radius = (double)radiuses[Clamp(0, radiuses.Count - 1, i)] + diameter / 2;
					double angle = Geo.VectorAngle(p2, p1, p2, p3);
					length -= radius / Math.Tan(angle / 2);
					length += 2 * Math.PI * radius * ((Math.PI / 2 - angle / 2) / (2 * Math.PI));
				}
			}

			//Corner at the start of the requested segment
			if (id - 1 > 0)
			{
				double radius = (double)radiuses[Clamp(0, radiuses.Count - 1, id - 2)] + diameter / 2;
				double angle = Geo.VectorAngle((Point)rebarGeometry.Shape.Points[id - 1], (Point)rebarGeometry.Shape.Points[id - 2], (Point)rebarGeometry.Shape.Points[id - 1], (Point)rebarGeometry.Shape.Points[id]);
				length -= radius / Math.Tan(angle / 2);
				length += 2 * Math.PI * radius * ((Math.PI / 2 - angle / 2) / (2 * Math.PI));
			}
			return length;
		}

		//Finds the longest line segment id in polyline
		private static int FindLongestLineSegmentId(PolyLine poly)
		{
			// The id is 1-based, meaning the end index of the segment. Ties keep the earlier
			// segment, and a polyline with fewer than two points returns 1.
			int id = 1; double dist = double.MinValue;
			for (int i = 1; i < poly.Points.Count; i++)
			{
				double d = Geo.GetDistanceBeetveenTwoPoints3D((Point) poly.Points[i - 1], (Point) poly.Points[i]);
				if (d > dist) { dist = d; id = i; }
			}
			return id;
		}

		//Get the full length of all of the line segments in the list
		private static double FindLineListLength(List<Point> points)
		{
			double length = 0;
			for (int i = 0; i < points.Count - 1; i++)
				length = length + Geo.GetDistanceBeetveenTwoPoints3D(points[i], points[i + 1]);
			return length;
		}

		//Compare two lines and see if they are pararellel (Minimum two check pints required for both)
		private static bool EquallyAway(Point P1, Point P2, Point cp1, Point cp2)
		{
			Point cP1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(P1, cp1, cp2, true);
			Point cP2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(P2, cp1, cp2, true);
			
			// The check compares only the distances from the two endpoints to the other line. It
			// is not a full parallelism test.
			return Compare.EQ(Geo.GetDistanceBeetveenTwoPoints3D(cP1, P1), Geo.GetDistanceBeetveenTwoPoints3D(cP2, P2));
		}

		//Make sure that the required id is working!
		private static int Clamp(int a, int b, int id)
		{
			// Clamps id into the range [a, b]. This keeps list indexes valid.
			if (id < a) return a;
			else if (id > b) return b;
			else return id;
		}

		//Project the point into another line!
		private static Point LineSegmentCrossing(Point cP1, Point cP2, Point aP)
		{
			Vector toProjection = new Vector(aP - cP1);
			Vector toPlane = new Vector(cP2 - cP1);

			// This is the projection of aP onto the infinite line through cP1 and cP2. It is
			// undefined when the two points coincide.
			return cP1 + (Point) (Vector.Dot(toProjection, toPlane) / Vector.Dot(toPlane, toPlane) * toPlane);
		}

		//Get the split mesh and IDs of both HS and LS!
		private static List<Point[]> MeshSplit(ArrayList rebarGeometries, ref List<int> crossIndexes, ref List<int> longitudinalIndexes, ref List<ArrayList> allBendigRadiuses, ref List<double> allDiameters) //Point is RebarGeometry
		{
			List<Point[]> rc = new List<Point[]>();
			int counter = 0;
			foreach (RebarGeometry rebarGeometry in rebarGeometries)
			{
				allBendigRadiuses.Add(rebarGeometry.BendingRadiuses);
				allDiameters.Add(rebarGeometry.Diameter);

				// Bars with exactly two points are treated as longitudinal, and any other bar
				// counts as cross. The indexes point into the returned list, in input order.
				if (rebarGeometry.Shape.Points.Count != 2)
				{
					crossIndexes.Add(counter);
					List<Point> points = new List<Point>();
					foreach (Point p in rebarGeometry.Shape.Points) points.Add(p);
					rc.Add(points.ToArray());
				}
				else
				{
					longitudinalIndexes.Add(counter);
					rc.Add(new Point[] { (Point)rebarGeometry.Shape.Points[0], (Point)rebarGeometry.Shape.Points[1] });
				}
				counter++;
			}
			return rc;
		}

		//Create line segment from rebar using 2 center points after geometry is completed (Height taken is 1/2 representing the cover!)
		//If specified as a group, only the given part of the group will be unfolded!
		private static LineSegment AxisRebar(RebarGeometry rebarGeometry, Model model, bool unfoldByLongest, int id = 1)
		{
			//Points from 2D representation
			int total = rebarGeometry.Shape.Points.Count;
			// A straight bar is returned as is, with no plane transform.
			if (total < 3)         //Hope there is no manual error! (Straight line!)
				return new LineSegment((Point)(rebarGeometry.Shape.Points[0]), (Point)(rebarGeometry.Shape.Points[1]));

			//Bent line - convert from 2D representation back to normal 3D!
			LineSegment out3D = new LineSegment();		//3D Line needed for reference
			double roundedLength = 0;								//Rounded length
			double leftOverhang;

			//Go from 2D representation back to 3D representation!
			SetPlane plane = new SetPlane(model);

			//Go from original points to smaller 2D elongated points
			List<Point> points = new List<Point>();
			for (int i = 0; i < rebarGeometry.Shape.Points.Count; i++)
				points.Add((Point)rebarGeometry.Shape.Points[i]);
			plane.Add(points.ToArray());

			//Be 100% sure that the cross length is in correct 2D plane
			plane.Begin(Geo.GetCoordinateSystemFromPolygon(points));
			plane.RemoveAllPoints();

			//First cross length
			roundedLength = Unfold.FindLineListLength(Geo.RoundPath2D(points, rebarGeometry.BendingRadiuses, rebarGeometry.Diameter));

			//See if the option is selected for longest line, get it!
			if (unfoldByLongest)
				id = FindLongestLineSegmentId(rebarGeometry.Shape);

			//Calculate elongation up to the chosen segment (Recalculate the line segments with the radii applied!)
			leftOverhang = Unfold.RebarLength(rebarGeometry, id);

			Point pWid = new Point(points[id-1]);
			// Raising a copy of the start point by 10 in Z gives a third point off the segment.
			// This fixes the local plane orientation.
			pWid.Z += 10;
			
			//Set the origin to first point of the longest line going from left to right of the axis element!
			SetPlane innerPlane = new SetPlane(model);
			innerPlane.Add(new Point[] { points[id - 1], points[id]});
			innerPlane.Begin(points[id - 1], points[id], pWid);

			// In the local plane the segment starts at X = 0. It is then shifted left by the
			// rounded length before it, and its total length equals the rounded bar length.
			out3D.Point1 = new Point(0, points[id - 1].Y, points[id].Z);
			out3D.Point1.X -= leftOverhang;
			out3D.Point2 = new Point(roundedLength - leftOverhang, out3D.Point1.Y, out3D.Point1.Z);

			innerPlane.RemoveAllPoints();
			innerPlane.Add(new Point[] { out3D.Point1, out3D.Point2 });
			innerPlane.End();

			//Finally place everything down for reference!
			plane.Add(new Point[] { out3D.Point1, out3D.Point2 });
			// Ending both planes maps the flat segment back into model coordinates. The inner
			// plane ends first, so the outer transform is applied last.
			plane.End();

			return out3D;
		}
		#endregion
	}
}
