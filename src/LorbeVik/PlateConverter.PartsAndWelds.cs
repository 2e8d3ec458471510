/*
 * Moves the cuts, fittings, boolean parts, welds and bolt holes of a source beam onto a list of
 * parts. It also holds helpers that copy numbering prefixes and user properties, weld consecutive
 * parts, merge contour plates into a bent plate and test whether a bolt group involves a part.
 * ProcessPartsWithBooleansAndWelds first reads each child, bolt group and weld of the beam with
 * the work plane set to that object's own coordinate system, and stores each object with that
 * system. It then inserts them again under the same system, with the parts as fathers or as weld
 * and bolt targets. Work planes stack through SetPlane Begin and End calls, so every Begin needs a
 * matching End in reverse order. Integer switches in pluginData choose which of these steps run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Model;
using pelnovel;
using static pelnovel.Intersect;
using LorbeVik;

    internal partial class PlateConverter
    {
        /// <summary>
        /// Works in two phases. First it collects the beam's detailing objects with their local
        /// coordinate systems. Then it inserts them again on the parts, under whichever of the
        /// bentPlate, bentCut, copyWeldedParts and copyHoles options are active. An empty parts
        /// list skips everything, so no work plane is changed.
        /// </summary>
        private void ProcessPartsWithBooleansAndWelds(System.Collections.Generic.List<Tekla.Structures.Model.Part> parts, Tekla.Structures.Model.Beam beam, Tekla.Structures.Geometry3d.Point origin)
        {
            int count = parts.Count;
            if (count > 0)
            {
                // Global-aligned system at the given origin, with axes along global X and Y. It is
                // pushed as setPlane3's base plane for the whole insertion phase.
                Tekla.Structures.Geometry3d.CoordinateSystem coordinateSystem = new Tekla.Structures.Geometry3d.CoordinateSystem(origin, new Tekla.Structures.Geometry3d.Vector(1000.0, 0.0, 0.0), new Tekla.Structures.Geometry3d.Vector(0.0, 1000.0, 0.0));
                // Each saved object is paired with the coordinate system it was read in, so that
                // it can be inserted again under that same plane.
                System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.CutPlane, Tekla.Structures.Geometry3d.CoordinateSystem>> savedCuts = new System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.CutPlane, Tekla.Structures.Geometry3d.CoordinateSystem>>();
                System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.BooleanPart, Tekla.Structures.Geometry3d.CoordinateSystem>> savedBooleans = new System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.BooleanPart, Tekla.Structures.Geometry3d.CoordinateSystem>>();
                System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.BoltGroup, Tekla.Structures.Geometry3d.CoordinateSystem>> savedBoltGroups = new System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.BoltGroup, Tekla.Structures.Geometry3d.CoordinateSystem>>();
                System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.Fitting, Tekla.Structures.Geometry3d.CoordinateSystem>> savedFittings = new System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.Fitting, Tekla.Structures.Geometry3d.CoordinateSystem>>();
                System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.Weld, Tekla.Structures.Geometry3d.CoordinateSystem>> savedWelds = new System.Collections.Generic.List<System.Tuple<Tekla.Structures.Model.Weld, Tekla.Structures.Geometry3d.CoordinateSystem>>();
                // GUIDs of BOOLEAN_ADD parts that are already attached. This stops the outer loop
                // over parts from attaching the same add-boolean more than once.
                System.Collections.Generic.List<string> addedBooleanGuids = new System.Collections.Generic.List<string>();
                SetPlane setPlane = new SetPlane(this.model);
                setPlane.Begin(beam.GetCoordinateSystem());
                if (this.pluginData.bentCut == 0 || this.pluginData.bentPlate == 1)
                {
                    Tekla.Structures.Geometry3d.CoordinateSystem coordinateSystem4 = beam.GetCoordinateSystem();
                    coordinateSystem4.Origin = GetBeamOutlinePoints(beam, this.model, false)[0];
                    setPlane.Begin(coordinateSystem4);
                }
                ModelObjectEnumerator children = beam.GetChildren();
                ModelObjectEnumerator bolts = beam.GetBolts();
                ModelObjectEnumerator welds = beam.GetWelds();
                Tekla.Structures.Geometry3d.CoordinateSystem coordinateSystem3;
                // Reads each child a second time while the work plane is the child's own system,
                // so the stored copy holds geometry relative to that plane. Inserting it later
                // under the saved system puts it back at the same place.
                while (children.MoveNext())
                {
                    coordinateSystem3 = children.Current.GetCoordinateSystem();
                    setPlane.Begin(coordinateSystem3);
                    ModelObjectEnumerator children2 = beam.GetChildren();
                    ModelObject current = children.Current;
                    bool flag = false;
                    // Searches a fresh enumeration for the matching GUID. If nothing matches,
                    // current keeps the object from the first enumeration. Children that are not
                    // cuts, booleans or fittings are read but then ignored.
                    while (children2.MoveNext() && !flag)
                    {
                        if (children2.Current.Identifier.GUID == current.Identifier.GUID)
                        {
                            current = children2.Current;
                            flag = true;
                        }
                    }
                    setPlane.End();
                    if (children.Current is Tekla.Structures.Model.CutPlane)
                    {
                        savedCuts.Add(new System.Tuple<Tekla.Structures.Model.CutPlane, Tekla.Structures.Geometry3d.CoordinateSystem>(current as Tekla.Structures.Model.CutPlane, coordinateSystem3));
                    }
                    else if (children.Current is Tekla.Structures.Model.BooleanPart)
                    {
                        savedBooleans.Add(new System.Tuple<Tekla.Structures.Model.BooleanPart, Tekla.Structures.Geometry3d.CoordinateSystem>(current as Tekla.Structures.Model.BooleanPart, coordinateSystem3));
                    }
                    else if (children.Current is Tekla.Structures.Model.Fitting)
                    {
                        savedFittings.Add(new System.Tuple<Tekla.Structures.Model.Fitting, Tekla.Structures.Geometry3d.CoordinateSystem>(current as Tekla.Structures.Model.Fitting, coordinateSystem3));
                    }
                }
                // Bolt groups are collected with the same read-in-own-plane pattern as the
                // children. Only BoltGroup instances are kept.
                while (bolts.MoveNext())
                {
                    coordinateSystem3 = bolts.Current.GetCoordinateSystem();
                    setPlane.Begin(coordinateSystem3);
                    ModelObjectEnumerator bolts2 = beam.GetBolts();
                    ModelObject current2 = bolts.Current;
                    bool flag2 = false;
                    while (bolts2.MoveNext() && !flag2)
                    {
                        if (bolts2.Current.Identifier.GUID == current2.Identifier.GUID)
                        {
                            current2 = bolts2.Current;
                            flag2 = true;
                        }
                    }
                    setPlane.End();
                    if (bolts.Current is Tekla.Structures.Model.BoltGroup)
                    {
                        savedBoltGroups.Add(new System.Tuple<Tekla.Structures.Model.BoltGroup, Tekla.Structures.Geometry3d.CoordinateSystem>(current2 as Tekla.Structures.Model.BoltGroup, coordinateSystem3));
                    }
                }
                // Welds follow the same pattern. Each stored weld keeps the geometry it had in its
                // own coordinate system.
                while (welds.MoveNext())
                {
                    coordinateSystem3 = welds.Current.GetCoordinateSystem();
                    setPlane.Begin(coordinateSystem3);
                    ModelObjectEnumerator welds2 = beam.GetWelds();
                    ModelObject current3 = welds.Current;
                    bool flag3 = false;
                    while (welds2.MoveNext() && !flag3)
                    {
                        if (welds2.Current.Identifier.GUID == current3.Identifier.GUID)
                        {
                            current3 = welds2.Current;
                            flag3 = true;
                        }
                    }
                    setPlane.End();
                    if (welds.Current is Tekla.Structures.Model.Weld)
                    {
                        savedWelds.Add(new System.Tuple<Tekla.Structures.Model.Weld, Tekla.Structures.Geometry3d.CoordinateSystem>(current3 as Tekla.Structures.Model.Weld, coordinateSystem3));
                    }
                }
                if (this.pluginData.bentCut == 0 || this.pluginData.bentPlate == 1)
                {
                    setPlane.End();
                }
                setPlane.End();
                SetPlane setPlane3 = new SetPlane(this.model);
                setPlane3.Begin(coordinateSystem);
                // Cuts, fittings and booleans are copied only for bent plates or bent cuts. For
                // each part, every saved cut is inserted again with that part as father.
                if (this.pluginData.bentPlate == 1 || this.pluginData.bentCut == 1)
                {
                    foreach (Tekla.Structures.Model.Part part2 in parts)
                    {
                        foreach (System.Tuple<Tekla.Structures.Model.CutPlane, Tekla.Structures.Geometry3d.CoordinateSystem> current4 in savedCuts)
                        {
                            setPlane.Begin(current4.Item2);
                            current4.Item1.Father = part2;
                            current4.Item1.Insert();
                            setPlane.End();
                        }
                        // A fitting is not moved across. It becomes a new cut plane on the same
                        // plane as the fitting, so each part is trimmed by the fitting's plane.
                        foreach (System.Tuple<Tekla.Structures.Model.Fitting, Tekla.Structures.Geometry3d.CoordinateSystem> current5 in savedFittings)
                        {
                            setPlane.Begin(current5.Item2);
                            Tekla.Structures.Model.Plane plane = current5.Item1.Plane;
                            Tekla.Structures.Model.CutPlane cutPlane = new Tekla.Structures.Model.CutPlane();
                            // Takes the centre of the part's solid bounding box. It is registered
                            // with setPlane4 so that it is carried into the fitting plane's system
                            // when that plane begins.
                            Tekla.Structures.Geometry3d.Point centerPoint = Geo.GetCenterPoint3D(part2.GetSolid().MinimumPoint, part2.GetSolid().MaximumPoint);
                            SetPlane setPlane4 = new SetPlane(this.model);
                            setPlane4.AddPoints(new Tekla.Structures.Geometry3d.Point[]
                            {
                                centerPoint
                            });
                            setPlane4.Begin(plane.Origin, plane.AxisX, plane.AxisY);
                            // After the change, Z is the centre's offset from the fitting plane. A
                            // positive offset flips AxisY, so the cut plane's orientation depends
                            // on the side of the plane where the part lies. Example: a centre 20
                            // above the plane flips AxisY, and one 20 below leaves it unchanged.
                            if (Compare.GT(centerPoint.Z, 0.0))
                            {
                                plane.AxisY *= -1.0;
                            }
                            setPlane4.End();
                            setPlane4.RemoveAllPoints();
                            cutPlane.Plane = plane;
                            cutPlane.Father = part2;
                            cutPlane.Insert();
                            setPlane.End();
                        }
                        foreach (System.Tuple<Tekla.Structures.Model.BooleanPart, Tekla.Structures.Geometry3d.CoordinateSystem> current6 in savedBooleans)
                        {
                            setPlane.Begin(current6.Item2);
                            setPlane.Begin(beam.GetCoordinateSystem());
                            setPlane.Begin(current6.Item2);
                            Tekla.Structures.Model.ModelObjectEnumerator children3 = current6.Item1.GetChildren();
                            setPlane.End();
                            setPlane.End();
                            Tekla.Structures.Model.Part operativePart = current6.Item1.OperativePart;
                            operativePart.Class = StringResolver.GetString(117983);
                            operativePart.Insert();
                            current6.Item1.OperativePart = operativePart;
                            Tekla.Structures.Model.Solid solid = operativePart.GetSolid();
                            // The bounding box of the operative solid is used to decide which
                            // parts a cut boolean touches.
                            Tekla.Structures.Geometry3d.AABB aABB = new Tekla.Structures.Geometry3d.AABB(solid.MinimumPoint, solid.MaximumPoint);
                            if (current6.Item1.Type == Tekla.Structures.Model.BooleanPart.BooleanTypeEnum.BOOLEAN_CUT)
                            {
                                // A cut boolean is inserted on every part whose bounding box
                                // overlaps the cutting solid, so one cut can end up on several
                                // parts. A cut that touches none is not placed.
                                foreach (Tekla.Structures.Model.Part part3 in parts)
                                {
                                    Tekla.Structures.Geometry3d.AABB aABB2 = new Tekla.Structures.Geometry3d.AABB(part3.GetSolid().MinimumPoint, part3.GetSolid().MaximumPoint);
                                    if (aABB2.Collide(aABB))
                                    {
                                        current6.Item1.Father = part3;
                                        current6.Item1.Insert();
                                    }
                                }
                            }
                            else if (current6.Item1.Type == Tekla.Structures.Model.BooleanPart.BooleanTypeEnum.BOOLEAN_ADD && this.pluginData.bentPlate == 1)
                            {
                                // An add-boolean goes to the single part whose solid is nearest by
                                // GetMinimumSolidDistance. On equal distances the earliest index
                                // wins, because Compare.LT is strict.
                                int nearestIndex = -1;
                                double nearestDistance = double.MaxValue;
                                bool notYetAdded = !addedBooleanGuids.Contains(current6.Item1.Identifier.GUID.ToString());
                                // The non-short-circuit & is harmless here because both operands
                                // are plain bools. The loop is skipped entirely when the GUID is
                                // already recorded, leaving nearestIndex at -1.
                                for (int i = 0; i < parts.Count & notYetAdded; i++)
                                {
                                    double distance = this.GetMinimumSolidDistance(solid, parts[i].GetSolid(), this.model);
                                    if (Compare.LT(distance, nearestDistance))
                                    {
                                        nearestDistance = distance;
                                        nearestIndex = i;
                                    }
                                }
                                // nearestIndex stays at -1 when the GUID was already added. In
                                // that case the boolean and its children are not attached again
                                // for later outer parts.
                                if (nearestIndex >= 0)
                                {
                                    current6.Item1.Father = parts[nearestIndex];
                                    current6.Item1.Insert();
                                    foreach (Tekla.Structures.Model.ModelObject current7 in children3)
                                    {
                                        if (current7 is Tekla.Structures.Model.BooleanPart)
                                        {
                                            Tekla.Structures.Model.Part operativePart2 = ((Tekla.Structures.Model.BooleanPart)current7).OperativePart;
                                            operativePart2.Class = StringResolver.GetString(117983);
                                            operativePart2.Insert();
                                            ((Tekla.Structures.Model.BooleanPart)current7).OperativePart = operativePart2;
                                            ((Tekla.Structures.Model.BooleanPart)current7).Father = current6.Item1;
                                            ((Tekla.Structures.Model.BooleanPart)current7).Insert();
                                            operativePart2.Delete();
                                        }
                                        else if (current7 is Tekla.Structures.Model.CutPlane)
                                        {
                                            ((Tekla.Structures.Model.CutPlane)current7).Father = current6.Item1;
                                            ((Tekla.Structures.Model.CutPlane)current7).Insert();
                                        }
                                        else if (current7 is Tekla.Structures.Model.Fitting)
                                        {
                                            ((Tekla.Structures.Model.Fitting)current7).Father = current6.Item1;
                                            ((Tekla.Structures.Model.Fitting)current7).Insert();
                                        }
                                    }
                                    addedBooleanGuids.Add(current6.Item1.Identifier.GUID.ToString());
                                }
                            }
                            operativePart.Delete();
                            setPlane.End();
                        }
                    }
                }
                // Welds are rebuilt when copyWeldedParts is 0. The secondary part is read under
                // the weld's saved plane and inserted again together with the weld.
                if (this.pluginData.copyWeldedParts == 0)
                {
                    bool anyPlate = false;
                    foreach (System.Tuple<Tekla.Structures.Model.Weld, Tekla.Structures.Geometry3d.CoordinateSystem> current8 in savedWelds)
                    {
                        setPlane.Begin(current8.Item2);
                        Tekla.Structures.Model.Part part4 = (Tekla.Structures.Model.Part)current8.Item1.SecondaryObject;
                        setPlane3.Begin(current8.Item1.GetCoordinateSystem());
                        // The loop overwrites MainObject on every pass, so the weld ends up on the
                        // last part in the list. Because parts is non-empty here, anyPlate is set
                        // on the first weld.
                        foreach (Tekla.Structures.Model.Part part5 in parts)
                        {
                            current8.Item1.MainObject = part5;
                            current8.Item1.SecondaryObject = part4;
                            anyPlate = true;
                        }
                        setPlane3.End();
                        // anyPlate is never reset, so once any plate exists it stays true for all
                        // later welds.
                        if (anyPlate)
                        {
                            part4.Insert();
                            current8.Item1.Insert();
                        }
                        setPlane.End();
                    }
                }
                // Bolt groups are copied as holes only when copyHoles is 0. Only groups with at
                // least one position that involve the beam are handled.
                if (this.pluginData.copyHoles == 0)
                {
                    foreach (System.Tuple<Tekla.Structures.Model.BoltGroup, Tekla.Structures.Geometry3d.CoordinateSystem> current9 in savedBoltGroups)
                    {
                        setPlane.Begin(current9.Item2);
                        ArrayList boltPositions = current9.Item1.BoltPositions;
                        if (boltPositions.Count > 0 && this.IsBoltGroupOnBeam(current9.Item1, beam.Identifier.ID))
                        {
                            // Two copies of the first bolt position are registered with setPlane3
                            // so that they move into the bolt group's system when it begins. The Z
                            // offsets then run along the group's local Z axis.
                            Tekla.Structures.Geometry3d.Point point = new Tekla.Structures.Geometry3d.Point(boltPositions[0] as Tekla.Structures.Geometry3d.Point);
                            Tekla.Structures.Geometry3d.Point point2 = new Tekla.Structures.Geometry3d.Point(point);
                            setPlane3.AddPoints(new Tekla.Structures.Geometry3d.Point[]
                            {
                                point2,
                                point
                            });
                            setPlane3.Begin(current9.Item1.GetCoordinateSystem());
                            // Makes a probe line from 1 below the first bolt to 50000 above it,
                            // along the group's local Z. The nearest part this line pierces
                            // receives the bolt group.
                            point2.Z += 50000.0;
                            point.Z -= 1.0;
                            bool hit = false;
                            double nearestDistance = 0.0;
                            nearestDistance = double.MaxValue;
                            // For each part, the line is intersected with its solid, and the
                            // distance from the lower end to the first hit is compared. Example:
                            // hits at 12 on part A and 5 on part B give the bolt group to B.
                            foreach (Tekla.Structures.Model.Part part6 in parts)
                            {
                                LineSolidIntersect lineSolidIntersect = new LineSolidIntersect(new Tekla.Structures.Model.Model());
                                List<Tekla.Structures.Geometry3d.Point> list9 = lineSolidIntersect.LineIntersect(part6, point, point2, Tekla.Structures.Model.Solid.SolidCreationTypeEnum.NORMAL);
                                if (list9.Count > 0)
                                {
                                    double distance = Tekla.Structures.Geometry3d.Distance.PointToPoint(point, list9[0]);
                                    if (Compare.LT(distance, nearestDistance))
                                    {
                                        // The nearest part becomes both PartToBoltTo and
                                        // PartToBeBolted, and OtherPartsToBolt is cleared. A
                                        // later, closer hit replaces an earlier one.
                                        current9.Item1.OtherPartsToBolt.RemoveRange(0, current9.Item1.OtherPartsToBolt.Count);
                                        current9.Item1.PartToBoltTo = part6;
                                        current9.Item1.PartToBeBolted = part6;
                                        nearestDistance = distance;
                                        hit = true;
                                    }
                                }
                            }
                            setPlane3.End();
                            if (hit)
                            {
                                // The group is inserted with Bolt set to false, so it produces
                                // holes without bolts. A group whose line hits no part is not
                                // inserted.
                                current9.Item1.Bolt = false;
                                current9.Item1.Insert();
                            }
                        }
                        setPlane.End();
                    }
                }
                setPlane3.End();
            }
        }

        /// <summary>
        /// Sets the target beam's part and assembly prefixes separately for each, based on the two
        /// mode switches. Any mode other than keep or clear leaves that prefix as it is.
        /// </summary>
        private void CopyPartPrefixes(Tekla.Structures.Model.Beam target, Tekla.Structures.Model.Beam source)
        {
            // In keep mode, the configured prefix and the source prefix are both passed to
            // UseStringOrDefault, which returns the value to use.
            if (this.pluginData.copyOrEmptyPartPrefix == (int)PrefixMode.KeepPrefix)
            {
                target.PartNumber.Prefix = this.UseStringOrDefault(this.pluginData.partPref, source.PartNumber.Prefix);
            }
            else if (this.pluginData.copyOrEmptyPartPrefix == (int)PrefixMode.ClearPrefix)
            {
                target.PartNumber.Prefix = string.Empty;
            }
            if (this.pluginData.copyOrEmptyAssemblyPrefix == (int)AssemblyPrefixMode.KeepAssemblyPrefix)
            {
                target.AssemblyNumber.Prefix = this.UseStringOrDefault(this.pluginData.assemblyPref, source.AssemblyNumber.Prefix);
            }
            else if (this.pluginData.copyOrEmptyAssemblyPrefix == (int)AssemblyPrefixMode.ClearAssemblyPrefix)
            {
                target.AssemblyNumber.Prefix = string.Empty;
            }
        }

        /// <summary>
        /// Copies the named user properties from the beam to every part. Names equal to
        /// Constants.DEF_STR are skipped, and so are names that the beam does not have.
        /// </summary>
        private void CopyUserProperties(System.Collections.Generic.List<Tekla.Structures.Model.Part> parts, Tekla.Structures.Model.Beam beam, params string[] propertyNames)
        {
            string text = Constants.DEF_STR;
            Hashtable hashtable = new Hashtable();
            Hashtable hashtable2 = new Hashtable();
            Hashtable hashtable3 = new Hashtable();
            // The beam is selected first so that its user properties are read from the model. All
            // three typed tables are loaded before any value is copied.
            beam.Select();
            beam.GetIntegerUserProperties(ref hashtable3);
            beam.GetDoubleUserProperties(ref hashtable2);
            beam.GetStringUserProperties(ref hashtable);
            string[] array = propertyNames;

            int count = array.Length;

            for (int i = 0; i < count; i++)
            {
                string text2 = array[i];
                if (text2 != text)
                {
                    foreach (Tekla.Structures.Model.Part current in parts)
                    {
                        // When a name has a value of more than one type, string wins over double
                        // and double wins over integer. Only one value is written per part.
                        if (hashtable.ContainsKey(text2))
                        {
                            current.SetUserProperty(text2, (string)hashtable[text2]);
                        }
                        else if (hashtable2.ContainsKey(text2))
                        {
                            current.SetUserProperty(text2, (double)hashtable2[text2]);
                        }
                        else if (hashtable3.ContainsKey(text2))
                        {
                            current.SetUserProperty(text2, (int)hashtable3[text2]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates welds only when createAsm is 0. Two parts give one weld, 0 to 1. Three parts
        /// give two welds, 0 to 1 and 1 to 2. With four or more parts only 0 to 1 is welded,
        /// because the second weld requires exactly three parts.
        /// </summary>
        private void WeldConsecutiveParts(System.Collections.Generic.List<Tekla.Structures.Model.Part> parts)
        {
            if (this.pluginData.createAsm == 0)
            {
                if (parts.Count > 1)
                {
                    this.CreateWeld(parts[0], parts[1]);
                    if (parts.Count == 3)
                    {
                        this.CreateWeld(parts[1], parts[2]);
                    }
                }
            }
        }

        /// <summary>
        /// When bentPlate is 0, folds all plates left to right into one bent plate with the given
        /// radius and appends it to parts. Any other bentPlate value adds nothing.
        /// </summary>
        private void CreateBentPlates(ref System.Collections.Generic.List<Tekla.Structures.Model.ContourPlate> plates, ref System.Collections.Generic.List<Tekla.Structures.Model.Part> parts, double radius)
        {
            // A single plate is itself the result.
            Tekla.Structures.Model.Part part = plates.Count > 0 ? plates[0] : null;
            Tekla.Structures.Model.Part part2 = null;
            if (this.pluginData.bentPlate == 0)
            {
                // With a single plate the loop does not run, and plates[0] itself is appended.
                for (int i = 1; i < plates.Count; i++)
                {
                    // Both operands are selected again from the model by GUID so that the
                    // operation works on the model's current state of each plate.
                    if (i == 1)
                    {
                        part = (this.model.SelectModelObject(new Tekla.Structures.Identifier(plates[0].Identifier.GUID)) as Tekla.Structures.Model.Part);
                    }
                    part2 = (this.model.SelectModelObject(new Tekla.Structures.Identifier(plates[i].Identifier.GUID)) as Tekla.Structures.Model.Part);
                    try
                    {
                        // Each successful call joins the accumulated result with the next plate. A
                        // failed call is swallowed and leaves part as the previous result, so
                        // later plates still join that result.
                        part = Tekla.Structures.Model.Operations.Operation.CreateBentPlateByParts(part, part2, radius);
                    }
                    catch (System.Exception ex)
                    {
                        ex.ToString();
                    }
                }
                // With no plates there is no result to append.
                if (part != null)
                    parts.Add(part);
            }
        }

        /// <summary>
        /// Builds a weld between the two parts. Every weld setting comes from pluginData, with
        /// above and below sides set separately except root face, effective throat and root
        /// opening, which share one value each. The weld is then inserted.
        /// </summary>
        private void CreateWeld(Tekla.Structures.Model.Part mainPart, Tekla.Structures.Model.Part secondaryPart)
        {
            Tekla.Structures.Model.Weld weld = new Tekla.Structures.Model.Weld();
            weld.MainObject = mainPart;
            weld.SecondaryObject = secondaryPart;
            weld.SizeAbove = this.pluginData.sizeAbove;
            weld.SizeBelow = this.pluginData.sizeBelow;
            weld.TypeAbove = (Tekla.Structures.Model.BaseWeld.WeldTypeEnum)this.pluginData.typeAb;
            weld.TypeBelow = (Tekla.Structures.Model.BaseWeld.WeldTypeEnum)this.pluginData.typeBel;
            weld.AngleAbove = this.pluginData.angleAb;
            weld.AngleBelow = this.pluginData.angleBel;
            weld.ContourAbove = (Tekla.Structures.Model.BaseWeld.WeldContourEnum)this.pluginData.contourAb;
            weld.ContourBelow = (Tekla.Structures.Model.BaseWeld.WeldContourEnum)this.pluginData.contourBel;
            weld.FinishAbove = (Tekla.Structures.Model.BaseWeld.WeldFinishEnum)this.pluginData.finishAb;
            weld.FinishBelow = (Tekla.Structures.Model.BaseWeld.WeldFinishEnum)this.pluginData.finishBel;
            weld.LengthAbove = this.pluginData.lengthAb;
            weld.LengthBelow = this.pluginData.lengthBel;
            weld.PitchAbove = this.pluginData.pitchAb;
            weld.PitchBelow = this.pluginData.pitchBel;
            weld.PrefixAboveLine = this.pluginData.prefixAb;
            weld.PrefixBelowLine = this.pluginData.prefixBel;
            // around and shop are indices into BoolChoices. ShopWeld takes the negated entry, so
            // the index that gives true for AroundWeld gives false for ShopWeld.
            weld.AroundWeld = this.BoolChoices[this.pluginData.around];
            weld.ShopWeld = !this.BoolChoices[this.pluginData.shop];
            weld.RootFaceAbove = this.pluginData.rootFace;
            weld.RootFaceBelow = this.pluginData.rootFace;
            weld.IntermittentType = (Tekla.Structures.Model.BaseWeld.WeldIntermittentTypeEnum)this.pluginData.stitch;
            weld.ReferenceText = this.pluginData.refText;
            weld.EffectiveThroatAbove = this.pluginData.effThroat;
            weld.EffectiveThroatBelow = this.pluginData.effThroat;
            weld.RootOpeningAbove = this.pluginData.rootOpen;
            weld.RootOpeningBelow = this.pluginData.rootOpen;
            weld.Insert();
        }

        /// <summary>
        /// Returns true when partId is the bolted-to part, the bolted part, or any non-null entry
        /// in OtherPartsToBolt. Matching is by ID.
        /// </summary>
        private bool IsBoltGroupOnBeam(Tekla.Structures.Model.BoltGroup boltGroup, int partId)
        {
            bool flag;
            if (boltGroup.PartToBoltTo.Identifier.ID != partId)
            {
                flag = (boltGroup.PartToBeBolted.Identifier.ID == partId);
            }
            else
            {
                flag = true;
            }
            if (!flag)
            {
                // An exception while scanning OtherPartsToBolt is swallowed, and the result stays
                // false. Exceptions from the two direct checks above are not caught here.
                try
                {
                    using (System.Collections.Generic.List<Tekla.Structures.Model.ModelObject>.Enumerator enumerator = boltGroup.OtherPartsToBolt.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            Tekla.Structures.Model.ModelObject current = enumerator.Current;
                            if (current != null && current.Identifier.ID == partId)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return flag;
        }
    }
