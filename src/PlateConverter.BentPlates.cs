/*
 * Builds bent-plate outline polygons from a Tekla beam and provides helpers for profile parsing,
 * bend radius, beam creation and angles. The main routine works in the beam's local coordinate
 * system. It places a temporary beam along each contour segment, copies the source beam's booleans
 * onto it, and cuts it with a plane to get a polygon. Up to two matching parallel parts are then
 * copied and cut in their own systems. The polygons they produce have their corners bent toward
 * the nearest existing polygon. The helpers rely on the shared `model` and `pluginData` fields,
 * and each `SetPlane.Begin` is paired with an `End`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tekla.Structures.Geometry3d;
using Tekla.Structures;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using T3D = Tekla.Structures.Geometry3d;
using T3DO = Tekla.Structures.Model.Operations;
using TSMV = Tekla.Structures.Model.Position;
using pelnovel;

internal partial class PlateConverter
{
  /// <summary>
  /// For each pair of consecutive contour points, a temporary beam is inserted and the source
  /// beam's booleans are copied onto it. Fittings and cut planes are copied only when
  /// `pluginData.bentCut` is 0. The first polygon from a plane intersection through the segment is
  /// kept. Non-cut booleans whose box extent equals the profile width and that lie within 2 of a
  /// temporary solid are recorded by GUID for the parallel-part pass.
  /// </summary>
  private List<List<T3D.Point>> BuildBentPlateProfiles(Beam beam, double thickness, out int cuts)
  {//Získá body ořezu z boolean primitivů

    // `cuts` counts only the parallel parts whose plane intersection returned a polygon, so it
    // ranges from 0 to 2.
    cuts = 0;
    //Dočasný profil pro ořez
    double temp_profile_height = 0;
    double temp_profile_width = 0;

    // `GetBeamContour` returns the contour points and the height and width that size every
    // temporary profile below.
    var partPositions = GetBeamContour(beam, out temp_profile_height, out temp_profile_width);

    List<string> GUIDs = new List<string>();
    // The bend radius is 1.5 times the thickness, so a 10 plate gives 15. It is used only by
    // `BendPlateCorners` further down.
    double radius = thickness * 1.5;
    SetPlane setPlane = new SetPlane(model);
    // The points are registered before `Begin`, so they are converted into the beam's coordinate
    // system. Everything below works in that system until the final `End`.
    setPlane.AddList(partPositions);
    setPlane.Begin(beam.GetCoordinateSystem());
    List<List<T3D.Point>> planes = new List<List<T3D.Point>>();
    // Only `ends[0].X` is used; it fixes the third point of every cutting plane.
    List<T3D.Point> ends = GetBeamOutlinePoints(beam, model, false);

    // This is a snapshot of the beam's booleans that the parallel-object check reuses for every
    // segment.
    List<ModelObject> mos = new List<ModelObject>();
    foreach (ModelObject o in beam.GetBooleans()) { mos.Add(o); }
    //Složim linesegmenty
    List<LineSegment> lsList = new List<LineSegment>();
    // N contour points give N-1 segments, and the contour is not closed back to its first point.
    // With fewer than two points no segment exists, and an empty list is returned.
    for (int i = 0; i < partPositions.Count - 1; i++)
    {
      LineSegment segment = new LineSegment(partPositions[i], partPositions[i + 1]);
      lsList.Add(segment);
    }

    foreach (LineSegment segment in lsList)
    {
      //Vytvořím profil pro ořezání
      Beam temp_beam = new Beam();
      // The temporary profile's rotation is FRONT when the segment's endpoints differ in local Y.
      // It is BELOW when they match within `Compare`'s tolerance.
      if (Compare.NE(segment.Point1.Y, segment.Point2.Y)) temp_beam.Position.Rotation = TSMV.RotationEnum.FRONT;
      else
        temp_beam.Position.Rotation = TSMV.RotationEnum.BELOW;
      temp_beam.Position.Depth = TSMV.DepthEnum.MIDDLE;
      temp_beam.StartPoint = new T3D.Point(segment.Point1);
      temp_beam.EndPoint = new T3D.Point(segment.Point2);
      temp_beam.Profile.ProfileString = StringResolver.GetString(130978) +
        FormatSize(temp_profile_height, temp_profile_width);
      // The temporary beam must be in the model before its solid can be read and before booleans
      // can name it as their father.
      temp_beam.Insert();

      // This solid is taken before any cuts are copied, and it is used only for the distance test
      // in the parallel check.
      Solid tempSolid = temp_beam.GetSolid();
      foreach (ModelObject item in beam.GetBooleans())
      {
        if (item is BooleanPart)
        {//Pokus o získání ořezu
          BooleanPart booleanPart = (BooleanPart)item; //+ Zkopíruji ořez z nařezávaného profilu na profil pro ořez
          if (booleanPart.Type == BooleanPart.BooleanTypeEnum.BOOLEAN_CUT)
          {
            SetPlane su = new SetPlane(model);
            T3D.CoordinateSystem cs = item.GetCoordinateSystem();
            su.Begin(cs);
            var booleans = beam.GetBooleans();
            ModelObject oppart = booleanPart;
            bool end = false;
            // A fresh enumeration is searched for the boolean with the same GUID and stops at the
            // first match. If nothing matches, `oppart` stays `booleanPart` itself.
            while (booleans.MoveNext() && !end)
            {
              if (booleans.Current.Identifier.GUID == oppart.Identifier.GUID)
              {
                oppart = booleans.Current as BooleanPart;
                end = true;
              }
            }
            // The operative part is re-classed and inserted, then the boolean is re-parented to
            // the temporary beam and inserted. The copied part exists only for the duration of
            // that insert.
            Part copy = ((BooleanPart)oppart).OperativePart;
            copy.Class = StringResolver.GetString(117983);
            copy.Insert();
            booleanPart.OperativePart = copy;
            booleanPart.Father = temp_beam;
            booleanPart.Insert();
            copy.Delete();

            // The previous work plane is restored before the next boolean, so the cut-plane
            // transforms do not stack up.
            su.End();
          }
        }
        else if (item is Fitting && pluginData.bentCut == 0)
        {
          //+ Pokud je ořez rovina, zkopíruj si body pro výpocet radiusu
          Tekla.Structures.Model.Plane plane = ((Fitting)item).Plane;
          CutPlane tempcutplane = new CutPlane();

          // The center point is the middle of the temporary solid's bounding box. Once registered
          // with `su`, it is expressed in the fitting plane's coordinates.
          T3D.Point centerPoint = Geo.GetCenterPoint3D(temp_beam.GetSolid().MinimumPoint, temp_beam.GetSolid().MaximumPoint);

          SetPlane su = new SetPlane(model);
          su.AddPoints(centerPoint);
          su.Begin(plane.Origin, plane.AxisX, plane.AxisY);
          // If the beam center lies on the positive-Z side of the fitting plane, `AxisY` is
          // negated. This reverses the orientation of the copied cut plane.
          if (Compare.GT(centerPoint.Z, 0)) plane.AxisY *= -1;
          su.End();
          su.RemoveAllPoints();
          tempcutplane.Plane = plane;
          tempcutplane.Father = temp_beam;
          tempcutplane.Insert();
        }
        else if (item is CutPlane && pluginData.bentCut == 0)
        {
          //Pokud je ořez rovina, zkopíruj si body pro výpocet radiusu
          var cutplane = (CutPlane)item;
          // The source beam's cut plane is reattached to the temporary beam with its plane
          // unchanged.
          cutplane.Father = temp_beam;
          cutplane.Insert();
        }
      }
      #region Odstranění ořezů od rovnoběžných objektů s ořezem profilu

      // Only boolean parts that are not cuts are tested here.
      foreach (var item in mos.Where(x => x is BooleanPart))
      {
        var booleanPart = (BooleanPart)item;

        if (booleanPart.Type != BooleanPart.BooleanTypeEnum.BOOLEAN_CUT)
        {
          Solid booleanSolid = booleanPart.OperativePart.GetSolid();

          SetPlane setPlane2 = new SetPlane(model);
          setPlane2.Begin(booleanPart.OperativePart.GetCoordinateSystem());
          AABB box = new AABB(booleanSolid.MinimumPoint, booleanSolid.MaximumPoint);
          // `cz` and `cy` are the part's extents along its own Z and Y axes. A match with the
          // profile width, together with a solid distance of at most 2, marks the part as parallel
          // to this segment.
          double cz = Math.Abs(box.MaxPoint.Z - box.MinPoint.Z);
          double cy = Math.Abs(box.MaxPoint.Y - box.MinPoint.Y);
          setPlane2.End();
          if (Compare.EQ(cz, temp_profile_width) || Compare.EQ(cy, temp_profile_width))
          {
            if (Compare.LE(GetMinimumSolidDistance(booleanSolid, tempSolid, model), 2)) GUIDs.Add($"{booleanPart.OperativePart.Identifier.GUID}");
          }
        }
      }
      // The same part can match several segments, so duplicate GUIDs are removed.
      GUIDs = GUIDs.Distinct().ToList();
      #endregion
      //Vybere existující body na stojině
      List<T3D.Point> outpoints = new List<T3D.Point>();
      Intersect.PlaneSolidIntersect intersect = new Intersect.PlaneSolidIntersect(model);
      // The plane passes through both segment endpoints and through a point at `ends[0].X` that
      // has `Point1`'s Y and Z. The resulting `ArrayList`s are turned into point lists.
      List<List<T3D.Point>> interpoints = intersect.PlaneIntersect(temp_beam, segment.Point1, segment.Point2,
        new T3D.Point(ends[0].X, segment.Point1.Y, segment.Point1.Z), Solid.SolidCreationTypeEnum.NORMAL).
                ToArray().
                Select(x => ((ArrayList)x).Cast<T3D.Point>().ToList()).
                ToList();

      // When the plane misses the solid, no polygon is added for this segment.
      if (interpoints.Count > 0)
      {
        outpoints = interpoints[0];
        planes.Add(outpoints);
      }
      //Prdni temporarní profil
      temp_beam.Delete();
    }

    List<ModelObject> parallelParts = new List<ModelObject>();
    List<CoordinateSystem> parallelPartSystems = new List<CoordinateSystem>();

    // At most the first two recorded GUIDs are processed, in the order they were found.
    for (int z = 0; z < GUIDs.Count && z < 2; z++)
    {
      var item = model.SelectModelObject(new Identifier(GUIDs[z]));
      parallelParts.Add(item);
      parallelPartSystems.Add(item.GetCoordinateSystem());
    }

    for (int i = 0; i < parallelParts.Count; i++)
    {
      if (parallelParts[i] != null)
      {
        Part comp = default(Part);
        // For an add boolean, `comp` is created from its operative part's type; otherwise it is
        // created from the object's own type. `Select` then fills `comp` from the model by ID, and
        // `comp` is re-classed and inserted.
        if (parallelParts[i] is BooleanPart &&
          ((BooleanPart)parallelParts[i]).Type == BooleanPart.BooleanTypeEnum.BOOLEAN_ADD) comp =
            Activator.CreateInstance(((BooleanPart)parallelParts[i]).OperativePart.GetType()) as Part;
        else comp =
          Activator.CreateInstance(parallelParts[i].GetType()) as Part;
        comp.Identifier.ID = parallelParts[i].Identifier.ID;
        comp.Select();
        comp.Class = StringResolver.GetString(117983);
        comp.Insert();
        SetPlane set1 = new SetPlane(model);
        // Working in the parallel part's system means the fixed plane through (0,0,0), (10,0,0)
        // and (0,10,0) used below is that part's local XY plane.
        set1.Begin(parallelPartSystems[i]);
        List<T3D.Point> outpoints = null;
        // `mos` is rebuilt with only boolean parts, which are copied onto `comp` the same way as
        // for the temporary beams.
        mos = new List<ModelObject>();
        foreach (ModelObject item in beam.GetBooleans())
        {
          if (item is BooleanPart) mos.Add(item);
        }
        foreach (BooleanPart item in mos)
        {
          SetPlane setPlane2 = new SetPlane(model);
          setPlane2.Begin(item.GetCoordinateSystem());
          var booleans = beam.GetBooleans();
          BooleanPart oppart = item;
          bool end = false;
          while (booleans.MoveNext() && !end)
          {
            if (booleans.Current is BooleanPart && booleans.Current.Identifier.GUID == oppart.Identifier.GUID)
            {
              oppart = booleans.Current as BooleanPart;
              end = true;
            }
          }
          // Add booleans are skipped, so only the other boolean types are copied onto `comp`.
          if (oppart.Type != BooleanPart.BooleanTypeEnum.BOOLEAN_ADD)
          {
            Part copy = ((BooleanPart)oppart).OperativePart;
            copy.Class = StringResolver.GetString(117983);
            copy.Insert();
            item.OperativePart = copy;
            item.Father = comp;
            item.Insert();
            copy.Delete();
          }
          setPlane2.End();
        }
        Intersect.PlaneSolidIntersect intersect = new Intersect.PlaneSolidIntersect(model);
        ArrayList points = intersect.PlaneIntersect(comp, new T3D.Point(0, 0, 0), new T3D.Point(10, 0, 0), new T3D.Point(0, 10, 0), Solid.SolidCreationTypeEnum.NORMAL);


        // The same three plane points are drawn as a red triangle in the model view.
        UI.DrawPolygon(new List<T3D.Point>() { new T3D.Point(0, 0, 0),
                  new T3D.Point(10, 0, 0),
                  new T3D.Point(0, 10, 0), }, new Color(1, 0, 0), UI.DrawPolygonTextType.None, "", 0, 0, 0);


        if (points.Count > 0)
        {
          // The first polygon is registered with `set1`, so `End` converts it back into the beam's
          // system before it is compared with `planes`.
          outpoints = ((ArrayList)points[0]).Cast<T3D.Point>().ToList();
          set1.AddList(outpoints);
          cuts++;
        }
        set1.End();
        if (outpoints != null)
        {
          // The corners are bent toward the nearest polygon collected so far. The polygon is then
          // appended, so the second parallel part can match against it.
          int address = FindNearestPolygonIndex(planes, outpoints);
          BendPlateCorners(planes[address], outpoints, radius);
          planes.Add(outpoints);
        }
        comp.Delete();
      }
    }
    // Registering every polygon before `End` converts all returned points from the beam's local
    // system back to the previous plane.
    setPlane.AddList(planes); //vrstvy
    setPlane.End();
    return planes;
  }
  /// <summary>
  /// Sets the operative values based on the placing mode.
  /// </summary>
  /// <param name="plate"></param>
  /// <param name="LeftBentPlate"></param>
  /// <param name="RightBentPlate"></param>
  /// <param name="TopBentPlate"></param>
  private void SelectPolygonByPlacing(ref Polygon plate, ref Polygon LeftBentPlate, ref Polygon RightBentPlate, ref Polygon TopBentPlate)
  {
    // Each placing mode maps to one of the three polygons. Any other value leaves `plate`
    // unchanged.
    switch ((PlacingMode)pluginData.placing)
    {
      case PlacingMode.Unplaced: plate = RightBentPlate; break;
      case PlacingMode.FrontPlaced: plate = LeftBentPlate; break;
      case PlacingMode.BackPlaced: plate = TopBentPlate; break;
    }


  }


  /// <summary>
  /// Finds the closest pair of edges by comparing the distance between their midpoints.
  /// </summary>
  /// <param name="planes"></param>
  /// <param name="outpoints"></param>
  /// <returns></returns>
  private int[] FindClosestEdgePair(List<T3D.Point> planes, List<T3D.Point> outpoints)
  {
    // The result stays {-1, -1} when either list is empty.
    int[] outp = new int[] { -1, -1 };

    double tempDist = double.MaxValue;
    for (int tempPlane_index = 0; tempPlane_index < planes.Count; tempPlane_index++)
    {
      // Indices wrap around, so with 4 points the edges are 0-1, 1-2, 2-3 and 3-0. Each edge is
      // represented by its midpoint.
      int p1 = tempPlane_index + 1;
      int p1m = planes.Count;
      int pointAddress11 = 0;
      if (p1 >= p1m) pointAddress11 = 0; else pointAddress11 = p1;
      T3D.Point temppoint1 = Geo.GetCenterPoint3D(planes[tempPlane_index], planes[pointAddress11]);

      for (int tempOutpoints_indexer = 0; tempOutpoints_indexer < outpoints.Count; tempOutpoints_indexer++)
      {
        int pointAddress12 = 0;

        if (tempOutpoints_indexer + 1 >= outpoints.Count) pointAddress12 = 0;
        else pointAddress12 = tempOutpoints_indexer + 1;

        T3D.Point temppoint2 = Geo.GetCenterPoint3D(outpoints[tempOutpoints_indexer], outpoints[pointAddress12]);
        double distance = Geo.GetDistanceBeetveenTwoPoints3D(temppoint1, temppoint2);
        // The comparison is strict, so on a tie the earliest pair wins. The returned values are
        // the start indices of the two edges.
        if (Compare.LT(distance, tempDist))
        {
          tempDist = distance;
          outp[0] = tempPlane_index;
          outp[1] = tempOutpoints_indexer;
        }
      }
    }
    return outp;
  }


  /// <summary>
  /// Finds the index of the closest list by comparing the distances between all their edges
  /// </summary>
  /// <param name="dynamic_list"></param>
  /// <param name="input_list"></param>
  /// <returns></returns>
  private int FindNearestPolygonIndex(List<List<T3D.Point>> dynamic_list, List<T3D.Point> input_list)
  {
    // Every closed edge of every polygon is compared with every closed edge of `input_list`. The
    // index of the polygon holding the closest edge is returned, or -1 if there is nothing to
    // compare.
    int listId = -1;
    double dist = double.MaxValue;
    int dynamic_list_index = 0;
    foreach (var list in dynamic_list)
    {
      for (int tempPlane__index = 0; tempPlane__index < list.Count; tempPlane__index++)
      {
        int pointAddress3 = 0;

        if (tempPlane__index + 1 >= list.Count) pointAddress3 = 0;
        else pointAddress3 = tempPlane__index + 1;

        LineSegment tempLine1 = new LineSegment(list[tempPlane__index], list[pointAddress3]);
        for (int tempOutpoints__indexer = 0; tempOutpoints__indexer < input_list.Count; tempOutpoints__indexer++)
        {
          int pointAddress4 = 0;

          if (tempOutpoints__indexer + 1 >= input_list.Count) pointAddress4 = 0;
          else pointAddress4 = tempOutpoints__indexer + 1;

          LineSegment tempLine2 = new LineSegment(input_list[tempOutpoints__indexer], input_list[pointAddress4]);
          double distance2 = Geo.GetDistanceBetweenTwoLineSegments3D(tempLine1, tempLine2, false);
          if (Compare.LT(distance2, dist))
          {
            dist = distance2;
            listId = dynamic_list_index;
          }
        }
      }
      dynamic_list_index++;
    }
    return listId;
  }
  /// <summary>
  /// Creates a beam based on mandatory user inputs.
  /// </summary>
  /// <param name="startPoint"></param>
  /// <param name="endPoint"></param>
  /// <param name="profileString"></param>
  /// <param name="fatherObject"></param>
  /// <param name="rotation"></param>
  /// <param name="depth"></param>
  /// <returns></returns>
  private Beam CreateBeamFromTemplate(T3D.Point startPoint, T3D.Point endPoint, string profileString, Beam fatherObject, TSMV.PlaneEnum rotation, TSMV.DepthEnum depth)
  {
    // Name, material, class and numbering come from `pluginData`. A field still at its default
    // sentinel falls back to the father beam's value.
    var beam = new Beam
    {
      StartPoint = startPoint,
      EndPoint = endPoint
    };
    beam.Profile.ProfileString = profileString;
    beam.Name = UseStringOrDefault(pluginData.name, fatherObject.Name);
    beam.Material.MaterialString = UseStringOrDefault(pluginData.material, fatherObject.Material.MaterialString);
    beam.Class = UseStringOrDefault(pluginData.classString, fatherObject.Class);
    beam.Position.Plane = rotation;
    beam.Position.Depth = depth;
    beam.PartNumber.Prefix = UseStringOrDefault(pluginData.partPref, fatherObject.PartNumber.Prefix);
    beam.PartNumber.StartNumber = UseIntOrDefault(pluginData.partStNum, fatherObject.PartNumber.StartNumber);
    beam.AssemblyNumber.Prefix = UseStringOrDefault(pluginData.assemblyPref, fatherObject.AssemblyNumber.Prefix);
    beam.AssemblyNumber.StartNumber = UseIntOrDefault(pluginData.assemblyStNum, fatherObject.AssemblyNumber.StartNumber);
    return beam;
  }


  /// <summary>
  /// Takes profile size from DataBase
  /// </summary>
  /// <param name="size"></param>
  private List<double> ReadProfileParameters(string size)
  {
    // An empty list is returned if the profile is not found. Otherwise the list always has six
    // values in the order width, height, tw, t, tf, r. A symbol that is absent stays 0, and a
    // later matching symbol overwrites an earlier one.
    List<double> size2 = new List<double>();

    double temp_width = 0;
    double temp_tw = 0;
    double temp_height = 0;
    double temp_t = 0;
    double temp_tf = 0;
    double temp_r = 0;
    Tekla.Structures.Catalogs.LibraryProfileItem profile = new Tekla.Structures.Catalogs.LibraryProfileItem();

    if (!profile.Select(size)) return size2;

    foreach (Tekla.Structures.Catalogs.ProfileItemParameter item in profile.aProfileItemParameters)
    {
      var symbol = item.Symbol;
      if (symbol == StringResolver.GetString(117895))
        temp_width = item.Value;
      else if (symbol == StringResolver.GetString(130983) || symbol == StringResolver.GetString(130977))
        temp_height = item.Value;
      else if (symbol == StringResolver.GetString(130986) || symbol == StringResolver.GetString(38776))
        temp_tw = item.Value;
      else if (symbol == StringResolver.GetString(38768))
        temp_t = item.Value;
      else if (symbol == StringResolver.GetString(130985))
        temp_tf = item.Value;
      else if (symbol == StringResolver.GetString(130988))
        temp_r = item.Value;


    }

    size2.Add(temp_width);
    size2.Add(temp_height);
    size2.Add(temp_tw);
    size2.Add(temp_t);
    size2.Add(temp_tf);
    size2.Add(temp_r);
    return size2;
  }
  private int ClassifyProfileDimensions(string profileString)
  {
    // The method is chosen by counting separators. Three '-' and two '*' give 2; two '-' and one
    // '*' give 1; three '-' and one '*' give 3. Any other combination gives 4.
    int method = 0;
    int dashCount = CountCharOccurrences(profileString, '-');
    int starCount = CountCharOccurrences(profileString, '*');

    if (dashCount == 3 && starCount == 2) method = 2;
    else if (dashCount == 2 && starCount == 1) method = 1;
    else if (dashCount == 3 && starCount == 1) method = 3;
    else method =
      4;
    return method;
  }
  private double GetBentPlateRadius(double thickness, string prompt = "#none#")
  {
    // In mode 0 `bentPlateRadius` is an absolute radius; in any other mode it multiplies the
    // thickness.
    double radius = 0;
    switch (pluginData.bentPlateRadiusMode)
    {
      case 0: radius = pluginData.bentPlateRadius; break;
      default: radius = pluginData.bentPlateRadius * thickness; break;
    }
    // A radius below 1.09 times the thickness is raised to 1.1 times it. For example, a thickness
    // of 10 with factor 1 gives 10, which is below 10.9, so the radius becomes 11. The prompt is
    // shown unless it equals the resolved string.
    if (Compare.LT(radius, 1.09 * thickness))
    {
      radius = 1.1 * thickness;
      if (prompt != StringResolver.GetString(130963)) Operation.DisplayPrompt(prompt);
    }
    return radius;

  }
  private int CountCharOccurrences(string text, char character)
  {
    int count = 0;
    foreach (var ch in text)
      if (ch == character)
        ++count;

    return count;
  }
  private CutPlane CreateCutPlane(T3D.Point point1, T3D.Point point2)
  {
    // The plane starts at `point1`, its X axis runs toward `point2` and its Y axis points down
    // local Z. The cut plane is returned uninserted and without a father.
    return new CutPlane()
    {
      Plane =
      {
        Origin = point1,
        AxisX = new T3D.Vector(point2 - point1),
        AxisY = new T3D.Vector(0, 0, -1)
      }
    };
  }
  private Fitting CreateFitting(T3D.Point origin)
  {
    // With its axes along Y and Z, this fitting plane lies perpendicular to local X at `origin`.
    // It is returned uninserted.
    return new Fitting()
    {
      Plane =
      {
        Origin = new T3D.Point(origin),
        AxisX = new T3D.Vector(0, 1, 0),
        AxisY = new T3D.Vector(0, 0, 1)
      }
    };
  }
  private List<double> ParseDimensionValues(string size)
  {
    List<double> values = new List<double>();
    // For example, "10*200-5" yields 10, 200 and 5. Empty or non-numeric pieces are dropped, and
    // parsing follows the current culture's number format.
    string[] parts = size.Split(new char[] { '-', '*' });
    for (int i = 0; i < parts.Length; i++)
    {
      double value;
      if (double.TryParse(parts[i], out value)) values.Add(value);
    }
    return values;
  }
  private double CalculateHypotenuse(double xy, double r2)
  {
    // For example, 3 and 4 give 5.
    return Math.Sqrt(xy * xy + r2 * r2);
  }
  private string UseStringOrDefault(string chosen, string older)
  {
    // `Constants.DEF_STR` marks an unset option, so the existing value is kept.
    return (chosen == Constants.DEF_STR ? older : chosen);
  }
  private int UseIntOrDefault(int chosen, int older)
  {
    return (chosen == Constants.DEF ? older : chosen);
  }
  /// <summary>
  /// Calculates the angle of the perpendicular vector
  /// </summary>
  /// <param name="startPoint"></param>
  /// <param name="endPoint"></param>
  /// <param name="isAbsolute"></param>
  /// <returns></returns>
  private double GetAngleBetweenPoints(T3D.Point startPoint, T3D.Point endPoint, bool isAbsolute = true)
  {
    // Points that coincide in 2D return 0.
    if (Geo.CompareTwoPoints2D(startPoint, endPoint)) return 0;

    // `endPoint` is rotated 90 about `startPoint`, and the direction from `startPoint` to `Q1` is
    // measured in degrees. For example, x1=-1 and y1=1 give atan -45, plus 180, so 135. For x1=1
    // and y1=-1, -45+180-180 gives -45, which becomes 315.
    T3D.Point Q1 = RotatePointAround(startPoint, endPoint, 90);
    double x1 = Q1.X - startPoint.X;
    double y1 = Q1.Y - startPoint.Y;

    double angle = (Math.Atan(y1 / x1) / Math.PI) * 180;
    if (x1 < 0 || y1 < 0)
    {
      angle += 180;
    }
    if (x1 > 0 && y1 < 0)
    {
      angle -= 180;
    }
    if (angle < 0)
    {
      angle = angle + 360;
    }
    double angle2 = angle % 360;

    // With x1=0 the atan is ±90. A negative y1 still ends at 90 after the +180 step, so this check
    // turns it into 270.
    if (Compare.EQ(angle2, 90))
    {
      if (Compare.LT(Q1.Y, startPoint.Y))
      {
        angle2 += 180;
      }
    }

    // The result is in radians when `isAbsolute` is true and in degrees otherwise.
    return angle2 * (isAbsolute ? (Math.PI / 180) : 1);
  }
}
