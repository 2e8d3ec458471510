/*
 * Converts one beam's cross-section into separate plate parts in the model. The profile type, the
 * dimension count and the plugin options choose one of four outcomes. The code either computes
 * start/end point pairs and profile strings for up to five straight plates, or collects outlines
 * for bent plates, or builds rectangular beams along a placed outline, or makes contour plates
 * from bent-plate profiles trimmed against their neighbours. The branches only set points, sizes
 * and flags; the shared tail then inserts the flagged straight plates, attaches any web cut and
 * fittings, and creates the collected bent plates. It ends by passing the parts to
 * WeldConsecutiveParts when there are at least two and copying report and user properties from the
 * beam before returning them all.
 */
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using pelnovel;

partial class PlateConverter
{
    private List<Part> CreateProfileParts(Beam beam, List<double> plDimsList, Point insPt, int mode, Point otherEnd, Point sectionEnd, bool cutFromSideplates, ProfileItem.ProfileItemTypeEnum profType, CSLocalization cSLocalization)
    {
        // Besides direct adds, outputList is passed by ref to CreateBentPlates and CreatePlates,
        // which may append to it.
        List<Part> outputList = new List<Part>();
        Beam pt43 = null,
            pt33 = null, pt23 = null, pt53 = null, pt63 = null;
        // Each pN3/pN4 pair is the start and end of straight plate N and is set only in the branch
        // that makes that plate. Unset pairs stay at the default Point; bend1–bend4 stay null
        // unless a bent outline is built.
        Point p43 = new Point(),
                p44 = new Point(),
                p33 = new Point(),
                p34 = new Point(),
                p23 = new Point(),
                p24 = new Point(),
                p53 = new Point(),
                p54 = new Point(),
                p63 = new Point(),
                p64 = new Point(),
                p42b = new Point(),
                p43a = new Point(),
                bend1 = null,
                bend2 = null,
                bend3 = null,
                bend4 = null;
        // In the tail partProf goes with plate 43, spProfL1 with 33, spProfL2 with 23, spProfL3
        // with 53 and spProfL4 with 63.
        string partProf = string.Empty,
            spProfL1 = string.Empty,
            spProfL2 = string.Empty,
            spProfL3 = string.Empty,
            spProfL4 = string.Empty,
            bentProfile = string.Empty;
        // flag23calc gates the whole straight-plate stage, so a branch sets it only after every
        // point and profile it needs is assigned.
        bool flag23calc = false;
        CutPlane webCut = null;
        Fitting fit = null, fit2 = null;
        // Of these flags only doCreateP23 is ever cleared (T and the straight-plate L case), so
        // those profiles get at most plates 43 and 33.
        bool doCreateP43 = true;
        bool doCreateP33 = true;
        bool doCreateP23 = true;
        bool doCreateP53 = true;
        bool doCreateP63 = true;
        // dimsKnown is read only by the C branch.
        bool dimsKnown = false;

        double spHt = 0;
        double spWd = 0;
        double spWdS = 0;
        double plHtTemp = 0;

        // Bend and outline points use X = halfLength, and the closed-section rectangular plates
        // run from X = 0 to 2 × halfLength, the full beam length.
        double halfLength = Distance.PointToPoint(beam.EndPoint, beam.StartPoint) / 2;
        double cornerOverlap = 0;
        double cornerOverlapPlHt = 0;
        double plateZOffset = 0;
        bool calculateOverlap;
        Polygon firstSide = new Polygon(),
                secondSide = new Polygon(),
                midline = new Polygon(),
                placedOutline = new Polygon();
        double spThk = 0;
        // The loop over the placed outline replaces uppervector per segment with a point, not a
        // direction, and hands it to AssignPlacingPlane by ref.
        Vector uppervector = new Vector(0, 0, 1000);
        Point p22;
        // rectBeamList holds beams inserted during the outline loop until they are moved into
        // outputList; bentOutlines[k] is always created with bentProfiles[k].
        List<Beam> rectBeamList = new List<Beam>();
        List<List<Point>> bentOutlines = new List<List<Point>>();
        List<string> bentProfiles = new List<string>();
        // After the loop spThk holds the thickness of the last BeamItems entry, or stays 0 when
        // the list is empty.
        for (int i = 0; i < BeamItems.Count; i++)
        {
            spThk = GetProfileThickness(BeamItems[i].Beam.Profile.ProfileString);
        }

        // For T the flange is plate 43 and the web is plate 33; plate 23 is switched off.
        if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_T)
        {
            // insPt is passed by ref, so every point below is derived from the adjusted position.
            AdjustPoint(ref insPt, beam, plDimsList[0], plDimsList[3], cutFromSideplates);
            doCreateP23 = false;

            // plate points: the flange on top of the section, whose centre is insPt, as the web's are
            p43 = new Point(insPt.X, insPt.Y + plDimsList[0] / 2 - plDimsList[2] / 2, insPt.Z);
            // Plate length is the absolute X distance, so the plate starts at insPt.X and runs
            // toward +X whichever end is larger.
            p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p43.Y, insPt.Z);
            partProf = BuildPlateName(plDimsList[3], plDimsList[2]);

            // The web centre sits half the flange thickness below insPt. With plDimsList[0] = 200
            // and [2] = 10, the flange centre is 95 above insPt and the web centre is 5 below it.
            p33 = new Point(insPt.X, insPt.Y - plDimsList[2] / 2, insPt.Z);
            p34 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y - plDimsList[2] / 2, insPt.Z);
            // The web size subtracts the flange thickness, 200 − 10 = 190 in that example, so the
            // two plates do not overlap.
            spProfL1 = BuildPlateName(plDimsList[0] - plDimsList[2], plDimsList[1]);

            flag23calc = true;
        }
        else if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_L && pluginData.rectangularType == 1 && pluginData.bentPlate == 1)
        {
            spHt = plDimsList[0];
            double spWdTemp, spWdTempS;
            // Three values give one width used for both legs. Otherwise [1] and [2] are the two
            // leg widths and [3] is the plate height.
            if (plDimsList.Count == 3)
            {
                plHtTemp = plDimsList[1];
                spWdTemp = plDimsList[2];
                spWdTempS = spWdTemp;
            }
            else
            {
                spWdTemp = plDimsList[1];
                spWdTempS = plDimsList[2];
                plHtTemp = plDimsList[3];
            }

            calculateOverlap = false;
            // calculateOverlap is passed by ref and decides between one bent outline (true) and
            // two straight plates (false).
            IsRectangularMatch(spWdTemp, spWdTempS, ref calculateOverlap);
            if (calculateOverlap)
            {
                // The three bend points trace the L along the lower leg and then up the side. With
                // insPt at 0, spHt 100, plHtTemp 80 and width 10, they fall at (Y, Z) = (50, −35),
                // (−45, −35) and (−45, 40).
                bend1 = new Point(halfLength, insPt.Y + spHt / 2, insPt.Z - plHtTemp / 2 + spWdTemp / 2);
                bend2 = new Point(halfLength, insPt.Y - spHt / 2 + spWdTemp / 2, insPt.Z - plHtTemp / 2 + spWdTemp / 2);
                bend3 = new Point(halfLength, insPt.Y - spHt / 2 + spWdTemp / 2, insPt.Z + plHtTemp / 2);
                bentProfile = FormatSize(System.Math.Abs(sectionEnd.X - otherEnd.X), spWdTemp);

                Point orig = new Point(insPt.X, System.Math.Abs(bend3.Y - insPt.Y) + spWdS / 2, 0);
                bentOutlines.Add(new List<Point>() { bend1 + orig, bend2 + orig, bend3 + orig });
                bentProfiles.Add(bentProfile);
            }
            else if (!calculateOverlap)
            {
                // plateZOffset is filled by ref from the leg width and the cornerOverlap setting.
                // The side plate's size below is reduced by that offset.
                SelectCornerOffset(spWdTempS, ref plateZOffset, pluginData.cornerOverlap);
                p43 = new Point(insPt.X, insPt.Y - spHt / 2 + spWdTempS / 2, insPt.Z + plateZOffset / 2 + plHtTemp / 2 - spWdTempS / 2);
                p44 = new Point(p43.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p43.Y, p43.Z);
                partProf = BuildPlateName(plHtTemp - plateZOffset, spWdTemp);
                // The bottom plate centre moves by half the side thickness while its size drops by
                // the full thickness. With spHt 100 and spWdTempS 10, it is 90 wide centred 5 past
                // insPt, next to the side plate centred at −45.
                p33 = new Point(insPt.X, insPt.Y + spWdTempS / 2, insPt.Z);
                p34 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p33.Y, insPt.Z);
                spProfL1 = BuildPlateName(spHt - spWdTempS, spWdTemp);

                flag23calc = true;
                doCreateP23 = false;
            }
        }
        else if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_U && pluginData.rectangularType == 1 && pluginData.bentPlate == 1 && (plDimsList.Count == 3 || plDimsList.Count == 6))
        {
            spHt = plDimsList[0];
            if (plDimsList.Count == 3)
            {
                plHtTemp = plDimsList[1];
                spWdS = plDimsList[2];
                spWd = spWdS;
            }
            else
            {
                spWd = plDimsList[1];
                spWdS = plDimsList[2];
                plHtTemp = plDimsList[3];
                // A zero bottom width in the six-value form means it is not given, so the side
                // width is reused.
                if (Compare.EQ(spWd, 0))
                {
                    spWd = spWdS;
                }
            }

            calculateOverlap = false;
            IsRectangularMatch(spWd, spWdS, ref calculateOverlap);
            if (calculateOverlap)
            {
                // The four bend points run down one side, across the bottom and up the other side,
                // forming an open U.
                bend4 = new Point(halfLength, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z + plHtTemp / 2);
                bend3 = new Point(halfLength, bend4.Y, insPt.Z - plHtTemp / 2 + spWd / 2);
                bend2 = new Point(halfLength, insPt.Y - spHt / 2 + spWdS / 2, bend3.Z);
                bend1 = new Point(halfLength, bend2.Y, bend4.Z);
                bentProfile = FormatSize(System.Math.Abs(sectionEnd.X - otherEnd.X), spWdS);

                // orig.Y works out to half the section height whatever insPt.Y is: spHt 100 and
                // spWdS 10 give 45 + 5 = 50. The outline is shifted by that amount and by insPt.X.
                Point orig = new Point(insPt.X, System.Math.Abs(bend3.Y - insPt.Y) + spWdS / 2, 0);
                bentOutlines.Add(new List<Point>() { bend1 + orig, bend2 + orig, bend3 + orig, bend4 + orig });
                bentProfiles.Add(bentProfile);
            }
            else
            {
                // The side plates are centred plateZOffset / 2 higher and made plateZOffset
                // shorter, so their tops stay put while their bottoms rise. With plHtTemp 200 and
                // offset 10, a side spans Z −90 to 100 around insPt.
                SelectCornerOffset(spWd, ref plateZOffset, pluginData.cornerOverlap);
                p43 = new Point(insPt.X, insPt.Y - spHt / 2 + spWdS / 2, insPt.Z + plateZOffset / 2);
                p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p43.Y, insPt.Z + plateZOffset / 2);
                partProf = BuildPlateName(plHtTemp - plateZOffset, spWdS);
                p33 = new Point(insPt.X, insPt.Y, insPt.Z - plHtTemp / 2 + spWd / 2);
                p34 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p33.Y, p33.Z);
                // The bottom plate width spHt − 2 × spWdS fits between the two side plates.
                spProfL1 = BuildPlateName(spHt - 2 * spWdS, spWd);
                // Plate 23 mirrors plate 43 on the opposite side in Y, with the same Z offset and
                // profile.
                p23 = new Point(insPt.X, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z + plateZOffset / 2);
                p24 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p23.Y, insPt.Z + plateZOffset / 2);
                spProfL2 = BuildPlateName(plHtTemp - plateZOffset, spWdS);
                flag23calc = true;
            }
        }
        else if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_P)
        {
            // Two values mean a square-like closed section with equal height and width. With four
            // or more values, index 1 is not read.
            if (plDimsList.Count == 2)
            {
                spHt = plDimsList[0];
                spWdS = plDimsList[1];
                plHtTemp = spHt;
            }
            else if (plDimsList.Count == 3)
            {
                spHt = plDimsList[0];
                plHtTemp = plDimsList[1];
                spWdS = plDimsList[2];
            }
            else
            {
                spHt = plDimsList[0];
                spWdS = plDimsList[2];
                plHtTemp = plDimsList[3];
            }
            // rectangularType 0 makes two bent U outlines at mid-length; rectangularType 1 makes
            // four straight plates. Any other value creates nothing here.
            if (pluginData.rectangularType == 0)
            {
                bend4 = new Point(halfLength, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z);
                bend3 = new Point(halfLength, bend4.Y, insPt.Z - plHtTemp / 2 + spWdS / 2);
                bend2 = new Point(halfLength, insPt.Y - spHt / 2 + spWdS / 2, bend3.Z);
                bend1 = new Point(halfLength, bend2.Y, bend4.Z);
                bentProfile = FormatSize(System.Math.Abs(sectionEnd.X - otherEnd.X), spWdS);

                // The top U points mirror the bottom U about Z = insPt.Z, so the two U shapes meet
                // at mid-height on both sides.
                Point tmpP22 = new Point(halfLength, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z);
                Point tmpP32 = new Point(halfLength, bend4.Y, insPt.Z + plHtTemp / 2 - spWdS / 2);
                Point tmpP24 = new Point(halfLength, insPt.Y - spHt / 2 + spWdS / 2, tmpP32.Z);
                Point tmpP33 = new Point(halfLength, bend2.Y, tmpP22.Z);
                // The first half is the top U and the second is the bottom U; both use the same
                // profile text, so bentProfile is added twice to keep the two collections
                // index-aligned.
                bentOutlines.Add(new List<Point>() { tmpP33, tmpP24, tmpP32, tmpP22 });
                bentOutlines.Add(new List<Point>() { bend1, bend2, bend3, bend4 });
                bentProfiles.Add(bentProfile);
                bentProfiles.Add(bentProfile);
            }
            else if (pluginData.rectangularType == 1)
            {
                // Both corner values are filled by ref. The side plates grow by cornerOverlapPlHt
                // and the top and bottom plates by cornerOverlap.
                CalculateCornerOffsets(spWdS, pluginData.cornerOverlap, ref cornerOverlapPlHt, ref cornerOverlap);
                // Plate 43 is the left side, 23 the right side, 53 the top and 63 the bottom; the
                // tail skips plate 33 for closed sections.
                p43 = new Point(0, insPt.Y - spHt / 2 + spWdS / 2, insPt.Z);
                p44 = new Point(halfLength * 2, insPt.Y - spHt / 2 + spWdS / 2, insPt.Z);
                partProf = BuildPlateName(plHtTemp + cornerOverlapPlHt, spWdS);
                p63 = new Point(0, insPt.Y, insPt.Z - plHtTemp / 2 + spWdS / 2);
                p64 = new Point(halfLength * 2, insPt.Y, insPt.Z - plHtTemp / 2 + spWdS / 2);
                spProfL4 = BuildPlateName(spHt + cornerOverlap, spWdS);
                p23 = new Point(0, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z);
                p24 = new Point(halfLength * 2, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z);
                spProfL2 = BuildPlateName(plHtTemp + cornerOverlapPlHt, spWdS);
                p53 = new Point(0, insPt.Y, insPt.Z + plHtTemp / 2 - spWdS / 2);
                p54 = new Point(halfLength * 2, insPt.Y, insPt.Z + plHtTemp / 2 - spWdS / 2);
                spProfL3 = BuildPlateName(spHt + cornerOverlap, spWdS);
                flag23calc = true;
            }
        }
        else if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_C && pluginData.rectangularType == 1 && pluginData.bentPlate == 1)
        {
            if (plDimsList.Count == 3)
            {
                spHt = plDimsList[0];
                plHtTemp = plDimsList[1];
                spWdS = plDimsList[2];
                spWd = spWdS;
                // dimsKnown is set only for 3 or 4 dimensions, so any other count creates
                // nothing in this branch.
                dimsKnown = true;
            }
            else if (plDimsList.Count == 4)
            {
                spHt = plDimsList[0];
                plHtTemp = plDimsList[1];
                spWdS = plDimsList[2];
                spWd = plDimsList[3];
                dimsKnown = true;
            }

            calculateOverlap = false;
            IsRectangularMatch(spWd, spWdS, ref calculateOverlap);
            // With a dimension count other than 3 or 4, spHt, spWd and related values stay 0 and
            // no outline or plate is prepared here.
            if (dimsKnown)
            {
                if (calculateOverlap)
                {
                    bend4 = new Point(halfLength, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z + plHtTemp / 2);
                    bend3 = new Point(halfLength, bend4.Y, insPt.Z - plHtTemp / 2 + spWd / 2);
                    bend2 = new Point(halfLength, insPt.Y - spHt / 2 + spWdS / 2, bend3.Z);
                    bend1 = new Point(halfLength, bend2.Y, bend4.Z);
                    bentProfile = FormatSize(System.Math.Abs(sectionEnd.X - otherEnd.X), spWdS);

                    // Unlike the U branch, these bend points are stored without the orig shift.
                    bentOutlines.Add(new List<Point>() { bend1, bend2, bend3, bend4 });
                    bentProfiles.Add(bentProfile);
                }
                else if (!calculateOverlap)
                {
                    SelectCornerOffset(spWd, ref plateZOffset, pluginData.cornerOverlap);
                    p43 = new Point(insPt.X, insPt.Y - spHt / 2 + spWdS / 2, insPt.Z + plateZOffset / 2);
                    p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p43.Y, insPt.Z + plateZOffset / 2);
                    partProf = BuildPlateName(plHtTemp - plateZOffset, spWdS);
                    p33 = new Point(insPt.X, insPt.Y, insPt.Z - plHtTemp / 2 + spWd / 2);
                    p34 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p33.Y, p33.Z);
                    spProfL1 = BuildPlateName(spHt - 2 * spWdS, spWd);
                    p23 = new Point(insPt.X, insPt.Y + spHt / 2 - spWdS / 2, insPt.Z + plateZOffset / 2);
                    p24 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), p23.Y, insPt.Z + plateZOffset / 2);
                    spProfL2 = BuildPlateName(plHtTemp - plateZOffset, spWdS);
                    flag23calc = true;
                }
            }
        }
        else
        {
            // Reached for I, HK and every profile type or option combination that no earlier
            // branch accepted.
            if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_I)
            {
                AdjustPoint(ref insPt, beam, plDimsList[0], plDimsList[3], cutFromSideplates);
                // Modes 1 and 5 give a symmetric section: two outer plates and one middle plate
                // centred on insPt.
                if (mode == 1 || mode == 5)
                {
                    if (plDimsList.Count == 4 || plDimsList.Count == 6)
                    {
                        // sidePlate points
                        p43 = new Point(insPt.X, insPt.Y - (plDimsList[0] / 2 - plDimsList[2] / 2), insPt.Z);
                        p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y - (plDimsList[0] / 2 - plDimsList[2] / 2), insPt.Z);
                        partProf = BuildPlateName(plDimsList[3], plDimsList[2]);

                        // plate points 
                        p33 = new Point(insPt);
                        p34 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y, insPt.Z);
                        spProfL1 = BuildPlateName(plDimsList[1], plDimsList[0] - plDimsList[2] * 2);

                        p23 = new Point(insPt.X, insPt.Y + (plDimsList[0] / 2 - plDimsList[2] / 2), insPt.Z);
                        p24 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y + (plDimsList[0] / 2 - plDimsList[2] / 2), insPt.Z);

                        // Both outer plates share one profile because the section is symmetric
                        // here.
                        spProfL2 = partProf;

                        flag23calc = true;
                    }
                }
                // Mode 2 uses different outer plates: index 4/5 for the lower one and index 2/3
                // for the upper one.
                if (mode == 2)
                {
                    if (plDimsList.Count == 6)
                    {
                        // sidePlate points
                        p43 = new Point(insPt.X, insPt.Y - (plDimsList[0] / 2 - plDimsList[4] / 2), insPt.Z);
                        p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y - (plDimsList[0] / 2 - plDimsList[4] / 2), insPt.Z);
                        partProf = BuildPlateName(plDimsList[5], plDimsList[4]);

                        // plate points
                        p33 = new Point(p43);
                        // With plDimsList[0] = 300, [2] = 20 and [4] = 30, the lower plate centre
                        // is −135. The middle width is 250, its centre −135 + 140 = 5, and the
                        // upper plate centre 5 + 135 = 140, so the plates stack from −150 to 150.
                        p33.Y = p33.Y + (plDimsList[4] + (plDimsList[0] - (plDimsList[2] + plDimsList[4]))) / 2;
                        p34 = new Point(p44);
                        p34.Y = p33.Y;
                        spProfL1 = BuildPlateName(plDimsList[1], plDimsList[0] - (plDimsList[2] + plDimsList[4]));

                        p23 = new Point(p33);
                        p23.Y = p23.Y + (plDimsList[0] - (plDimsList[2] + plDimsList[4]) + plDimsList[2]) / 2;
                        p24 = new Point(p34);
                        p24.Y = p23.Y;
                        spProfL2 = BuildPlateName(plDimsList[3], plDimsList[2]);

                        flag23calc = true;
                    }
                }
                // Mode 3 handles a height of plDimsList[0] at the start and [1] at the end. The
                // middle plate takes the larger clear height, and a cut plane trims it along the
                // sloping upper plate.
                if (mode == 3)
                {
                    if (plDimsList.Count == 5)
                    {
                        // sidePlate points
                        p43 = new Point(insPt.X, insPt.Y - (plDimsList[1] / 2 - plDimsList[3] / 2), insPt.Z);
                        p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y - (plDimsList[1] / 2 - plDimsList[3] / 2), insPt.Z);
                        partProf = BuildPlateName(plDimsList[4], plDimsList[3]);

                        // plate points
                        double offset = plDimsList[1] - plDimsList[3] * 2;
                        double spWddd = plDimsList[0] - plDimsList[3] * 2;
                        double spWdGrOff;
                        // The larger of the two clear heights is kept so the middle plate covers
                        // the taller end before the cut trims it.
                        if (Compare.GT(offset, spWddd))
                        {
                            spWdGrOff = offset;
                        }
                        else
                        {
                            spWdGrOff = spWddd;
                        }
                        p33 = new Point(p43);
                        p33.Y = p33.Y + (plDimsList[3] + spWdGrOff) / 2;
                        p34 = new Point(p44);
                        p34.Y = p33.Y;
                        spProfL1 = BuildPlateName(plDimsList[2], spWdGrOff);

                        // Part 4
                        // sidePlate points
                        Point q33 = new Point(p33);
                        Point q34 = new Point(p34);
                        // With [0] = 400, [1] = 300 and [3] = 20, the larger clear height is 360
                        // and p33.Y is 50. q33.Y is then 50 + 400 − 40 − 180 = 230 and q34.Y is
                        // 130, a line that falls toward the end.
                        q33.Y = q33.Y + plDimsList[0] - 2 * plDimsList[3] - spWdGrOff / 2;
                        q34.Y = q34.Y + plDimsList[1] - 2 * plDimsList[3] - spWdGrOff / 2;
                        // The cut plane through q33 and q34 is kept in webCut and attached to
                        // plate 33 only after that plate is inserted in the tail.
                        webCut = CreateCutPlane(q33, q34);
                        p23 = new Point(q33);
                        // The upper plate centres sit half a thickness above the cut line, 240 at
                        // the start and 140 at the end in that example, so the plate slopes.
                        p23.Y = p23.Y + plDimsList[3] / 2;
                        p24 = new Point(q34);
                        p24.Y = p24.Y + plDimsList[3] / 2;
                        spProfL2 = BuildPlateName(plDimsList[4], plDimsList[3]);

                        // The two fittings are stored here and attached to plate 23 in the tail.
                        fit = CreateFitting(p23);
                        fit2 = CreateFitting(p24);

                        flag23calc = true;
                    }
                }
                if (mode == 4)
                {
                    // Mode 4 is mode 3 with separate thicknesses: plDimsList[3] and [4] for the
                    // upper plate, [5] and [6] for the lower one.
                    if (plDimsList.Count == 7)
                    {
                        // sidePlate points
                        p43 = new Point(insPt.X, insPt.Y - (plDimsList[1] / 2 - plDimsList[5] / 2), insPt.Z);
                        p44 = new Point(insPt.X + System.Math.Abs(otherEnd.X - sectionEnd.X), insPt.Y - (plDimsList[1] / 2 - plDimsList[5] / 2), insPt.Z);
                        partProf = BuildPlateName(plDimsList[6], plDimsList[5]);

                        // Part 3
                        double offset = plDimsList[1] - (plDimsList[3] + plDimsList[5]);
                        double spWddd = plDimsList[0] - (plDimsList[3] + plDimsList[5]);
                        double spWdGrOff;
                        if (Compare.GT(offset, spWddd))
                        {
                            spWdGrOff = offset;
                        }
                        else
                        {
                            spWdGrOff = spWddd;
                        }
                        p33 = new Point(p43);
                        p33.Y = p33.Y + (plDimsList[5] + spWdGrOff) / 2;
                        p34 = new Point(p44);
                        p34.Y = p33.Y;
                        spProfL1 = BuildPlateName(plDimsList[2], spWdGrOff);

                        // Part 4
                        // sidePlate points
                        Point q33 = new Point(p33);
                        Point q34 = new Point(p34);
                        q33.Y = q33.Y + plDimsList[0] - plDimsList[5] - plDimsList[3] - spWdGrOff / 2;
                        q34.Y = q34.Y + plDimsList[1] - plDimsList[5] - plDimsList[3] - spWdGrOff / 2;
                        webCut = CreateCutPlane(q33, q34);
                        p23 = new Point(q33);
                        p23.Y = p23.Y + plDimsList[3] / 2;
                        p24 = new Point(q34);
                        p24.Y = p24.Y + plDimsList[3] / 2;
                        spProfL2 = BuildPlateName(plDimsList[4], plDimsList[3]);

                        fit = CreateFitting(p23);
                        fit2 = CreateFitting(p24);

                        flag23calc = true;
                    }
                }

            }
            else if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_HK)
            {
                // For HK the created beams go straight into the output; flag23calc stays false, so
                // only the shared steps after the straight-plate stage apply.
                outputList.AddRange(CreateBeamsAlongSection(beam, plDimsList, insPt));
            }
            else
            {
                // The three polygons are filled by ref; when TryBuildPolygons returns false
                // nothing is created in this branch.
                if (TryBuildPolygons(beam, plDimsList, ref firstSide, ref midline, ref secondSide))
                {
                    var workPlane = new SetPlane(model);
                    // One of the three polygons is chosen into placedOutline by ref and drives the
                    // segment loop below.
                    SelectPolygonByPlacing(ref placedOutline, ref firstSide, ref midline, ref secondSide);

                    if (pluginData.rectangularType == 0 && pluginData.bentPlate == 1)
                    {
                        // A single empty outline is reserved here; the segment loop fills it and
                        // its profile is added after the loop.
                        bentOutlines.Add(new List<Point>());
                    }

                    double spThicknessUda = 0;
                    List<List<Point>> plate23PointCollection = new List<List<Point>>();
                    List<CutPlane> cutList = new List<CutPlane>();
                    List<BooleanPart> fitList = new List<BooleanPart>();
                    List<Fitting> allFitList = new List<Fitting>();
                    int deletableLastPlates;
                    if (pluginData.bentPlate == 0)
                    {
                        // The bend radius is looked up from spThk and a localized text before any
                        // contour plate is trimmed.
                        spThicknessUda = GetBentPlateRadius(spThk, cSLocalization.GetText(StringResolver.GetString(131033)));
                        // Find Cutplanes, booleans and fittings
                        ModelObjectEnumerator enumerator = beam.GetChildren();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Current is CutPlane)
                            {
                                cutList.Add(enumerator.Current as CutPlane);
                            }
                            else if (enumerator.Current is BooleanPart)
                            {
                                fitList.Add(enumerator.Current as BooleanPart);
                            }
                            else if (enumerator.Current is Fitting)
                            {
                                allFitList.Add(enumerator.Current as Fitting);
                            }
                        }
                    }


                    deletableLastPlates = 0;
                    if (pluginData.bentPlate == 0)
                    {
                        // deletableLastPlates comes back as an out value and sets how many
                        // trailing profiles skip trimming against their next neighbour.
                        foreach (List<Point> ptCollections in BuildBentPlateProfiles(beam, spThicknessUda, out deletableLastPlates))
                        {
                            plate23PointCollection.Add(ptCollections);
                        }
                    }
                    else
                    {
                        // Each pair of consecutive outline points makes one segment. With four
                        // points the segments are 0–1, 1–2 and 2–3, and the third plane point is
                        // the next point, or for the last segment the point before it.
                        for (int i = 0; i < placedOutline.Points.Count - 1; i++)
                        {
                            p42b = new Point(halfLength, insPt.Y + (placedOutline.Points[i] as Point).Y, insPt.Z + (placedOutline.Points[i] as Point).Z);
                            p43a = new Point(halfLength, insPt.Y + (placedOutline.Points[i + 1] as Point).Y, insPt.Z + (placedOutline.Points[i + 1] as Point).Z);
                            if (i != placedOutline.Points.Count - 2) p22 = new Point(halfLength, insPt.Y + (placedOutline.Points[(i + 2) % placedOutline.Points.Count] as Point).Y, insPt.Z + (placedOutline.Points[(i + 2) % placedOutline.Points.Count] as Point).Z);
                            else p22 = new Point(halfLength, insPt.Y + (placedOutline.Points[(i - 1) % placedOutline.Points.Count] as Point).Y, insPt.Z + (placedOutline.Points[(i - 1) % placedOutline.Points.Count] as Point).Z);

                            // modX moves all three points so p42b lands at insPt.X plus half the
                            // converted length. With halfLength 3000, insPt.X 0 and a 4000 span,
                            // modX is 1000 and X becomes 2000.
                            double modX = p42b.X - insPt.X - (System.Math.Abs(sectionEnd.X - otherEnd.X) / 2);
                            p22 = new Point(p22.X - modX, p22.Y, p22.Z);
                            p42b = new Point(p42b.X - modX, p42b.Y, p42b.Z);
                            p43a = new Point(p43a.X - modX, p43a.Y, p43a.Z);

                            uppervector = new Vector(p42b.X + 1000, p42b.Y, p42b.Z);
                            workPlane.AddPoints(new Point[] { p42b });
                            workPlane.AddPoints(new Point[] { p43a });
                            workPlane.AddPoints(new Point[] { uppervector });
                            // The work plane opened here is closed by workPlane.End at the bottom
                            // of each pass, so Begin and End stay paired per segment.
                            workPlane.Begin(p42b, p43a, p22);

                            double angle = Geo.GetAngle3D(p43a, p42b, p22);

                            Beam bn = new Beam();
                            // An angle equal to about π means the three points are in line, which
                            // selects FRONT rotation; any bend selects BELOW.
                            if (Compare.EQ(angle, 3.14159))
                            {
                                bn.Position.Rotation = Position.RotationEnum.FRONT;
                            }
                            else
                            {
                                bn.Position.Rotation = Position.RotationEnum.BELOW;
                            }
                            AssignPlacingPlane(bn, ref uppervector);
                            if (pluginData.rectangularType == 0 && pluginData.bentPlate == 1)
                            {
                                // A point equal to one already listed is skipped, so the endpoint
                                // shared by consecutive segments is added once.
                                if (!bentOutlines[0].Contains(p42b)) bentOutlines[0].Add(p42b);
                                if (!bentOutlines[0].Contains(p43a)) bentOutlines[0].Add(p43a);
                            }
                            else
                            {
                                // The plate height comes from the Z distance between the first two
                                // outline points of the beam, with spThk as thickness.
                                List<Point> ptss = GetBeamOutlinePoints(beam, model, false);

                                bn.Position.Depth = Position.DepthEnum.MIDDLE;
                                bn.StartPoint = p42b;
                                bn.EndPoint = p43a;
                                bn.Material.MaterialString = StringResolver.GetString(131003);
                                bn.Class = beam.Class;
                                bn.Profile.ProfileString = StringResolver.GetString(130978) + FormatSize(System.Math.Abs(ptss[0].Z - ptss[1].Z), spThk);

                                CopyPartProperties(bn, beam);
                                // Each rectangular beam is inserted immediately and only gathered
                                // here; it joins outputList after the loop.
                                bn.Insert();
                                rectBeamList.Add(bn);
                            }
                            workPlane.End();
                        }
                    }
                    if (pluginData.bentPlate == 0)
                    {
                        // The contour plates are built in a plane at insPt with the global X and Y
                        // directions.
                        CoordinateSystem cs = new CoordinateSystem(insPt, new Vector(1000, 0, 0), new Vector(0, 1000, 0));
                        workPlane.Begin(cs);

                        List<ContourPlate> contourPlates = new List<ContourPlate>();
                        for (int j = 0; j < plate23PointCollection.Count; j++)
                        {
                            List<Point> tmpPly1 = plate23PointCollection[j];
                            // c1 is the centroid of the profile: the square (0,0), (10,0),
                            // (10,10), (0,10) sums to (20,20) and gives (5,5).
                            Point c1 = tmpPly1.Aggregate((p1, p2) => p1 + p2);
                            c1 = new Point(c1.X / tmpPly1.Count, c1.Y / tmpPly1.Count, c1.Z / tmpPly1.Count);

                            // Only pairs before the trailing profiles are trimmed: with 5 profiles
                            // and deletableLastPlates 1, pairs j = 0 to 2 are trimmed and profiles
                            // 3 and 4 are inserted as they are.
                            if (j + 1 < plate23PointCollection.Count - deletableLastPlates)
                            {
                                List<Point> tmpPly2 = plate23PointCollection[j + 1];
                                Point c2 = tmpPly2.Aggregate((p1, p2) => p1 + p2);
                                c2 = new Point(c2.X / tmpPly2.Count, c2.Y / tmpPly2.Count, c2.Z / tmpPly2.Count);


                                // Every edge of profile j is tested against every edge of profile
                                // j + 1, with the last point wrapping to index 0 to close each
                                // polygon.
                                for (int u = 0; u < tmpPly1.Count; u++)
                                {
                                    int s1 = u + 1;
                                    if (s1 >= tmpPly1.Count)
                                    {
                                        s1 = 0;
                                    }

                                    for (int line2p = 0; line2p < tmpPly2.Count; line2p++)
                                    {
                                        int line4p = line2p + 1;
                                        if (line4p >= tmpPly2.Count)
                                        {
                                            line4p = 0;
                                        }


                                        Point lineTestA = new Point(tmpPly1[u]);
                                        Point lineTestB = new Point(tmpPly1[s1]);
                                        Point lineTestC = new Point(tmpPly2[line2p]);
                                        Point lineTestD = new Point(tmpPly2[line4p]);
                                        var resLine = GetSegmentOverlapPoints(lineTestA, lineTestB, lineTestC, lineTestD);

                                        // More than one shared point means the two edges overlap
                                        // along a stretch, so the corner between the plates needs
                                        // room for the bend.
                                        if (resLine.Count > 1)
                                        {
                                            LineSegment l2 = new LineSegment(tmpPly2[line2p], tmpPly2[line4p]);
                                            Point line2pClosest = Geo.GetClosestPointBetweenPointAndLineSegment3D(c2, l2, true);

                                            // distVec points from the shared edge of the next
                                            // profile toward its centroid, and lgt is that
                                            // distance.
                                            Vector distVec = new Vector(c2 - line2pClosest);
                                            double lgt = distVec.GetLength();
                                            distVec.Normalize();

                                            LineSegment l1 = new LineSegment(tmpPly1[u], tmpPly1[s1]);
                                            Point line1pClosest = Geo.GetClosestPointBetweenPointAndLineSegment3D(c1, l1, true);

                                            Vector distVec2 = new Vector(c1 - line1pClosest);
                                            distVec2.GetLength();
                                            distVec2.Normalize();

                                            double distA = 0;
                                            double distB = 0;

                                            Point x2 = line1pClosest + (Point)(distVec * lgt);
                                            SetPlane setPlane = new SetPlane(model);
                                            setPlane.AddPoints(new Point[] { x2, c1, line1pClosest });
                                            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point> { x2, c1, line1pClosest }));

                                            // The fillet arc from the corner, radius
                                            // spThicknessUda, gives two candidate distances; the
                                            // smaller goes to distA and the larger to distB.
                                            List<Point> pts = ComputeFilletArc(line1pClosest, x2, c1, spThicknessUda, 0);

                                            if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(line1pClosest, pts[3]), Geo.GetDistanceBeetveenTwoPoints3D(line1pClosest, pts[0])))
                                            {
                                                distA = Geo.GetDistanceBeetveenTwoPoints3D(line1pClosest, pts[0]);
                                                distB = Geo.GetDistanceBeetveenTwoPoints3D(line1pClosest, pts[3]);
                                            }
                                            else
                                            {
                                                distA = Geo.GetDistanceBeetveenTwoPoints3D(line1pClosest, pts[3]);
                                                distB = Geo.GetDistanceBeetveenTwoPoints3D(line1pClosest, pts[0]);
                                            }

                                            setPlane.End();
                                            // The next profile's edge moves distA toward its
                                            // centroid and this profile's edge moves distB toward
                                            // its own. Because tmpPly1 is the same list, the moved
                                            // points are the ones inserted below, and j + 1 starts
                                            // from its moved points.
                                            plate23PointCollection[j + 1][line2p] += (Point)(distVec * distA);
                                            plate23PointCollection[j + 1][line4p] += (Point)(distVec * distA);
                                            plate23PointCollection[j][u] += (Point)(distVec2 * distB);
                                            plate23PointCollection[j][s1] += (Point)(distVec2 * distB);
                                        }
                                    }
                                }
                            }

                            ContourPlate contourPlate = new ContourPlate();
                            foreach (Point point in tmpPly1)
                            {
                                contourPlate.AddContourPoint(new ContourPoint(point, null));
                            }
                            // Replacing a comma with a dot keeps the thickness text the same under
                            // cultures that write decimals with a comma, for example 12,5 becomes
                            // 12.5.
                            contourPlate.Profile.ProfileString = StringResolver.GetString(130978) + spThk.ToString().Replace(',', '.');
                            CopyPartProperties(contourPlate, beam);
                            contourPlate.Insert();
                            contourPlates.Add(contourPlate);
                        }
                        // All inserted contour plates and the bend radius go to CreateBentPlates,
                        // which may append to outputList by ref before the work plane is closed.
                        CreateBentPlates(ref contourPlates, ref outputList, spThicknessUda);
                        workPlane.End();
                    }
                    else if (pluginData.rectangularType == 0 && pluginData.bentPlate == 1)
                    {
                        // The bent plate size comes from the distance between the first and last
                        // beam outline points, with spThk as thickness.
                        List<Point> ptss = GetBeamOutlinePoints(beam, model, false);
                        // One bent plate profile is recorded for the single point list added
                        // earlier, so bentOutlines and bentProfiles stay the same length.
                        bentProfiles.Add(FormatSize(Geo.GetDistanceBeetveenTwoPoints3D(ptss.First(), ptss.Last()), spThk));
                    }
                    else
                    {
                        // Now move all the previously created rectangular plates
                        foreach (Beam bsBlocks in rectBeamList)
                        {
                            outputList.Add(bsBlocks);
                        }
                    }
                }
            }
        }

        // Only branches that set flag23calc reach plate creation; the rest leave every point pair
        // unused.
        if (flag23calc)
        {
            if (doCreateP43)
            {
                // Create plate 43
                pt43 = CreateBeamFromTemplate(p43, p44, partProf, beam, Position.PlaneEnum.MIDDLE, Position.DepthEnum.MIDDLE);
                CopyPartPrefixes(pt43, beam);
                // A part joins outputList only if Insert returns true, so a failed insert leaves
                // it out of welding and property copying.
                if (pt43.Insert())
                {
                    outputList.Add(pt43);
                }
            }

            if (profType != ProfileItem.ProfileItemTypeEnum.PROFILE_P)
            {
                if (doCreateP33)
                {
                    // Create plate 33
                    pt33 = CreateBeamFromTemplate(p33, p34, spProfL1, beam, Position.PlaneEnum.MIDDLE, Position.DepthEnum.MIDDLE);
                    CopyPartPrefixes(pt33, beam);
                    // Rotation is set after the template copy and before Insert, so the inserted
                    // plate already carries it.
                    pt33.Position.Rotation = Position.RotationEnum.FRONT;
                    if (pt33.Insert())
                    {
                        if (webCut != null)
                        {
                            webCut.Father = pt33;
                            webCut.Insert();
                        }
                        outputList.Add(pt33);
                    }
                }
            }

            if (doCreateP23)
            {
                // Create plate 23
                pt23 = CreateBeamFromTemplate(p23, p24, spProfL2, beam, Position.PlaneEnum.MIDDLE, Position.DepthEnum.MIDDLE);
                CopyPartPrefixes(pt23, beam);
                if (pt23.Insert())
                {
                    if (fit2 != null && fit != null)
                    {
                        fit2.Father = pt23;
                        fit.Father = pt23;
                        fit2.Insert();
                        fit.Insert();
                    }
                    outputList.Add(pt23);
                }
            }

            // Plates 53 and 63 are prepared only by the closed-section branch with rectangularType
            // 1.
            if (profType == ProfileItem.ProfileItemTypeEnum.PROFILE_P)
            {
                if (doCreateP53)
                {
                    // Create plate 53
                    pt53 = CreateBeamFromTemplate(p53, p54, spProfL3, beam, Position.PlaneEnum.MIDDLE, Position.DepthEnum.MIDDLE);
                    pt53.Position.Rotation = Position.RotationEnum.FRONT;
                    CopyPartPrefixes(pt53, beam);
                    if (pt53.Insert())
                    {
                        outputList.Add(pt53);
                    }
                }

                if (doCreateP63)
                {
                    // Create plate 63
                    pt63 = CreateBeamFromTemplate(p63, p64, spProfL4, beam, Position.PlaneEnum.MIDDLE, Position.DepthEnum.MIDDLE);
                    pt63.Position.Rotation = Position.RotationEnum.FRONT;
                    CopyPartPrefixes(pt63, beam);
                    if (pt63.Insert())
                    {
                        outputList.Add(pt63);
                    }
                }
            }
        }

        // Runs for every branch. Empty collections give no plates, but the outline and profile lists
        // must match index by index.
        CreatePlates(bentOutlines, bentProfiles, ref outputList, beam, spHt, plHtTemp);

        // Welding needs at least two parts in the list.
        if (outputList.Count > 1)
        {
            WeldConsecutiveParts(outputList);
        }

        CopyReportPropertiesToParts(outputList, beam);

        // The ten user attribute names are passed in order par1UDA to par10UDA and applied to
        // every part in outputList.
        CopyUserProperties(outputList, beam, new string[] { pluginData.par1UDA, pluginData.par2UDA, pluginData.par3UDA, pluginData.par4UDA, pluginData.par5UDA, pluginData.par6UDA, pluginData.par7UDA, pluginData.par8UDA, pluginData.par9UDA, pluginData.par10UDA });
        return outputList;
    }

}
