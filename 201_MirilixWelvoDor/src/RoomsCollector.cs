using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using SelviDex;
using Mirilix.Brewery;
using PushbuttonPub = SelviDex.PushbuttonPub;
using System.Runtime.ExceptionServices;

namespace Mirilix.WelvoDor
{
    public class RoomsCollector
    {
        private const double TOLERANCE = 1e-4;
        private readonly FilteredElementCollector _collectorRooms;
        private TransformCalculator _transformCalculator;
        private readonly PrintParameters _printParameters;
        public bool RoomsExportFailed { get; set; }

        /// <summary>
        /// This overload uses a scale of 1, no offset and no sheet view.
        /// </summary>
        public RoomsCollector(Document revitDoc, View viewToPrint, PrintManager printManager, RevitPageSetup pageSetup) : this(revitDoc, viewToPrint, printManager, pageSetup, 1.0, 0.0, 0.0, null)
        {
        }

        public RoomsCollector(Document revitDoc, View viewToPrint, PrintManager printManager, RevitPageSetup pageSetup, double scaleFactor, double offsetX, double offsetY, View viewsheet)
        {
            _printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            // The collector is limited to elements visible in viewToPrint.
            _collectorRooms = new FilteredElementCollector(revitDoc, viewToPrint.Id);
            _collectorRooms.OfCategory(BuiltInCategory.OST_Rooms);
            _transformCalculator = new TransformCalculator(viewToPrint, printManager, pageSetup, scaleFactor, offsetX, offsetY, viewsheet);
        }

        private void ZoomPoints(ref PointF[] pts)
        {
            if (_printParameters.PaperPlacement == PaperPlacementType.Center)
            {
                // With centered placement the zoom has to scale about the middle of the print
                // area, so points are shifted to that centre, scaled, then shifted back. For
                // example, with a width of 100 and a zoom of 0.5, x = 60 becomes 10, then 5, then
                // 55.
                pts = pts.Select(x => new PointF((float)(x.X - _transformCalculator.PrintAreaWidth / 2.0), (float)(x.Y - _transformCalculator.PrintAreaHeight / 2.0))).ToArray();
                _transformCalculator.ZoomMatrix.TransformPoints(pts);
                pts = pts.Select(x => new PointF((float)(x.X + _transformCalculator.PrintAreaWidth / 2.0), (float)(x.Y + _transformCalculator.PrintAreaHeight / 2.0))).ToArray();
            }
            else
                _transformCalculator.ZoomMatrix.TransformPoints(pts);
        }

        bool HasRoomIntersections(Dictionary<Face, string> roomsFaces, Face roomFace, Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> viewRooms)
        {
            bool result = false;
            foreach (Face face in roomsFaces.Keys)
            {
                if (roomFace.Intersect(face) == FaceIntersectionFaceResult.Intersecting)
                {
                    string roomName = roomsFaces[face];
                    if (!string.IsNullOrEmpty(roomName))
                        viewRooms.Remove(roomName);
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Collects the rooms.
        /// </summary>
        /// <returns>A list of KeyValuePairs of rooms with points of boundaries</returns>
        public Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> CollectRooms(Document doc, SpatialElementBoundaryLocation spatialElementBoundaryLocation, View view, bool collectHoles, ViewportRotation viewPortRotation, AConversionSettings globalConversionSettings)
        {
            //create return variable
            Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> viewRooms = new Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>>();

            var rooms = _collectorRooms.OfType<Room>();

            // An empty view returns an empty dictionary before any geometry work is done.
            if (rooms.Count() == 0)
                return viewRooms;

            bool includeRoomArea = globalConversionSettings.GetBool("TransferIncludeRoomArea");
            Dictionary<Face, string> roomsFaces = new Dictionary<Face, string>();
            //map to spatial element boundary option where face = center, core = finish
            if (spatialElementBoundaryLocation > SpatialElementBoundaryLocation.Center)
                spatialElementBoundaryLocation = spatialElementBoundaryLocation - 2;

            SpatialElementBoundaryOptions boundOptions = new SpatialElementBoundaryOptions();
            boundOptions.SpatialElementBoundaryLocation = spatialElementBoundaryLocation;

            SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(doc, boundOptions);
            double minx, maxx, miny, maxy;
            if (view.CropBoxActive)
            {
                var cb = view.CropBox;
                minx = cb.Min.X;
                maxx = cb.Max.X;
                miny = cb.Min.Y;
                maxy = cb.Max.Y;
            }
            else
            {
                var ob = view.Outline;
                // Without an active crop box, the view outline is multiplied by view.Scale so that
                // it can stand in for the crop extents.
                minx = ob.Min.U * view.Scale;
                maxx = ob.Max.U * view.Scale;
                miny = ob.Min.V * view.Scale;
                maxy = ob.Max.V * view.Scale;
            }

            //As part of the cut to a single level operation, we would like to clip same "extents" as
            //the inbound view. We will upgrade our mere bounding box of the 2d view to a crop region
            //in 3d by creating a prism.
            Solid intersectionSolid = null;
            if (view.GenLevel != null)
            {
                double elevation = view.GenLevel.ProjectElevation;
                // With a generated level, the same slab serves every room. Otherwise each room
                // gets its own slab at its own level.
                intersectionSolid = CreateLevelSolid(minx, maxx, miny, maxy, elevation, 0.1);
            }

            try
            {
                foreach (var room in rooms)
                {
                    // This is a cheap XY bounding-box test, run before any solid geometry is computed.
                    if (IsElementCompletelyOutsideCropBox(room, view))
                        continue;

                    // Rooms with zero area are not placed in the view's phase and have no geometry to
                    // trace.
                    if (room.Area == 0) //dont add unplaced rooms
                        continue; // room not at correct phase

                    Solid roomGeometry = calculator.CalculateSpatialElementGeometry(room).GetGeometry();

                    double levelElevation;
                    Solid intersectionSolidCut = null;

                    //use different mechanism if we are not associated to some genlevel, but the intrinsic room regions.
                    if (view.GenLevel == null)
                    {
                        levelElevation = room.Level.ProjectElevation;
                        intersectionSolidCut = CreateLevelSolid(minx, maxx, miny, maxy, levelElevation, 0.1);
                    }
                    else
                    {
                        levelElevation = view.GenLevel.ProjectElevation;
                        intersectionSolidCut = intersectionSolid;
                    }

                    Solid solidIntersection;
                    try
                    {
                        // Intersecting with the thin slab keeps only the part of the room at the
                        // level's elevation.
                        solidIntersection = BooleanOperationsUtils.ExecuteBooleanOperation(roomGeometry, intersectionSolidCut, BooleanOperationsType.Intersect);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                    {
                        /* This code is being used here because there are rooms in the model to which
                         * Revit plugin hangs because of the Intersection operation being a point. With wide open
                         * source of Revit plugins and NO error handling due to design, this seems to be the only
                         * way to error handle. Catch the error and the use the previous method of generating geometry
                         * if that method doesnt work then flag the failure and skip the room.
                         */
                        try
                        {
                            // As a fallback, the room is cut by the view's sketch plane instead of the
                            // slab.
                            var levelPlane = view.SketchPlane.GetPlane();
                            solidIntersection = BooleanOperationsUtils
                              .CutWithHalfSpace(
                                roomGeometry,
                                levelPlane
                              );
                        }
                        catch
                        {
                            // A failed room is skipped, and the flag tells the caller that the export
                            // is incomplete.
                            RoomsExportFailed = true;
                            PushbuttonPub.log.Err(null, "Problem with room geometry: Room " + room.Name + " in view " + view.Title, null);
                            continue; // skip to next room
                        }
                    }

                    // The slab starts at levelElevation and extends upward, so the cut face of the
                    // room lies exactly at the level. This picks the face whose edges all start at
                    // that height. If no such face exists, the room is skipped silently.
                    Face f = GetFaceAtElevation(solidIntersection.Faces, levelElevation);

                    if (f != null)
                    {
                        var roomPoints = new List<PointF>();
                        var markupPoints = new List<PointF>();
                        if (ProcessFace(f, roomPoints, markupPoints, collectHoles, view, viewPortRotation))
                        {
                            string roomName = string.Empty;
                            // When this face overlaps one that was already collected, the earlier room
                            // is removed from the result and this room is not added either. It is
                            // still recorded, with an empty name, so that later overlaps with it
                            // remove nothing.
                            if (!HasRoomIntersections(roomsFaces, f, viewRooms))
                            {
                                roomName = room.Name;
                                var pair = new KeyValuePair<List<PointF>, List<PointF>>(roomPoints, markupPoints);
                                string oldRoomName = roomName;
                                // CheckRoomName returns the unique name through ref, and its return
                                // value is not used. "*Cut*" is appended after this uniqueness
                                // check, and the suffixed name is then checked again.
                                CheckRoomName(viewRooms, ref roomName, oldRoomName, 1);
                                if (includeRoomArea)
                                {
                                    // The partial test uses the same crop-box-local bounding box as
                                    // the full test, with a tolerance so that an edge lying on the
                                    // crop boundary does not count as cut.
                                    if (IsElementPartiallyOutsideCropBox(room, view))
                                    {
                                        roomName += "*Cut*";
                                        CheckRoomName(viewRooms, ref roomName, roomName, 1);
                                    }
                                }

                                viewRooms.Add(roomName, pair);
                            }
                            // Faces are recorded even when they are not exported, so that later rooms
                            // are still tested against them.
                            roomsFaces.Add(f, roomName);
                        }
                    }
                }
            }
            finally
            {
                // The calculator is disposed whether or not the loop throws.
                calculator.Dispose();
            }

            return viewRooms;
        }

        bool IsElementCompletelyOutsideCropBox(Element element, View view)
        {
            if (view.CropBoxActive)
            {
                var viewBox = view.CropBox;
                var elementBox = element.get_BoundingBox(view);
                // The bounding box is brought into crop-box coordinates so it can be compared with
                // CropBox.Min/Max. Only X and Y are compared.
                var transform = view.CropBox.Transform.Inverse;
                elementBox.Max = transform.OfPoint(elementBox.Max);
                elementBox.Min = transform.OfPoint(elementBox.Min);

                return (elementBox.Min.X > viewBox.Max.X ||
                    elementBox.Max.X < viewBox.Min.X ||
                    elementBox.Min.Y > viewBox.Max.Y ||
                    elementBox.Max.Y < viewBox.Min.Y);
            }
            return false;
        }

        bool IsElementPartiallyOutsideCropBox(Element element, View view)
        {
            if (view.CropBoxActive)
            {
                var viewBox = view.CropBox;
                var elementBox = element.get_BoundingBox(view);
                var transform = view.CropBox.Transform.Inverse;
                elementBox.Max = transform.OfPoint(elementBox.Max);
                elementBox.Min = transform.OfPoint(elementBox.Min);
                // On 32-bit processes a looser tolerance is used.
                double epsilon = (IntPtr.Size == 4) ? 1e-6 : 1e-11;
                return (elementBox.Min.X < viewBox.Min.X && !NearlyEqual(elementBox.Min.X, viewBox.Min.X, epsilon)) ||
                    (elementBox.Max.X > viewBox.Max.X && !NearlyEqual(elementBox.Max.X, viewBox.Max.X, epsilon)) ||
                    (elementBox.Min.Y < viewBox.Min.Y && !NearlyEqual(elementBox.Min.Y, viewBox.Min.Y, epsilon)) ||
                    (elementBox.Max.Y > viewBox.Max.Y && !NearlyEqual(elementBox.Max.Y, viewBox.Max.Y, epsilon));
            }
            return false;
        }

        string CheckRoomName(Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> viewRooms, ref string roomName, string oldRoomName, int counter)
        {
            // This revit room has the same name as a previous one,
            // so this room will be renamed using the roomName_index format.
            // This part was added because bakebeams rooms with the same name
            // while revit rooms with name ids are unique.
            foreach (var item in viewRooms)
            {
                var key = item.Key;
                if (key.Equals(roomName))
                {
                    // Suffixes always come from the original name and count up until a free key is
                    // found. For example, if "Office" and "Office_1" are already taken, the result
                    // is "Office_2".
                    roomName = oldRoomName + "_" + counter.ToString();
                    counter++;
                    CheckRoomName(viewRooms, ref roomName, oldRoomName, counter);
                    break;
                }
            }
            return roomName;
        }

        Face GetFaceAtElevation(FaceArray faces, double levelElevation)
        {
            Face foundFace = null;
            foreach (Face f in faces)
            {
                bool foundMatch = true;
                foreach (EdgeArray edgeArray in f.EdgeLoops)
                {
                    foreach (Edge edge in edgeArray)
                    {
                        // Only the start point of each edge is checked, to within TOLERANCE (1e-4)
                        // of the level.
                        if (!(Math.Abs(edge.Evaluate(0).Z - levelElevation) < TOLERANCE))
                        {
                            foundMatch = false;
                            break;
                        }
                    }
                }
                if (foundMatch)
                {
                    foundFace = f;
                    break;
                }
            }
            return foundFace;
        }

        public Solid CreateLevelSolid(double minX, double maxX, double minY, double maxY, double z, double height)
        {
            //get the transform of the view..
            // - this includes panning, zooming & rotating the "camera"
            XYZ tr, bl, tl, br;
            var tf = _transformCalculator.ViewTransformation;
            tr = tf.OfPoint(new XYZ(minX, minY, 0));
            bl = tf.OfPoint(new XYZ(maxX, maxY, 0));
            tl = tf.OfPoint(new XYZ(minX, maxY, 0));
            br = tf.OfPoint(new XYZ(maxX, minY, 0));
            // The view transform may rotate the rectangle, so the prism is built on the
            // axis-aligned box that encloses all four transformed corners.
            minX = Math.Min(tr.X, Math.Min(bl.X, Math.Min(tl.X, br.X)));
            maxX = Math.Max(tr.X, Math.Max(bl.X, Math.Max(tl.X, br.X)));
            minY = Math.Min(tr.Y, Math.Min(bl.Y, Math.Min(tl.Y, br.Y)));
            maxY = Math.Max(tr.Y, Math.Max(bl.Y, Math.Max(tl.Y, br.Y)));

            // Create the prism as a solid simple cuboid in the XY plane
            List<CurveLoop> loops = new List<CurveLoop>();
            CurveLoop face;
            face = new CurveLoop();
            face.Append(Line.CreateBound(new XYZ(minX, minY, z), new XYZ(minX, maxY, z)));
            face.Append(Line.CreateBound(new XYZ(minX, maxY, z), new XYZ(maxX, maxY, z)));
            face.Append(Line.CreateBound(new XYZ(maxX, maxY, z), new XYZ(maxX, minY, z)));
            face.Append(Line.CreateBound(new XYZ(maxX, minY, z), new XYZ(minX, minY, z)));
            loops.Add(face);

            XYZ dir = new XYZ(0, 0, 1);
            double ht = height;
            // The prism is extruded upward by height (0.1) from z. Its bottom face therefore sits
            // on the level.
            return GeometryCreationUtilities.CreateExtrusionGeometry(loops, dir, ht);
        }

        /// <summary>
        /// This method process face of a room to collect points and transform coordinates appropriately for export.
        /// </summary>
        /// <param name="face">Face of a room</param>
        /// <param name="roomPoints">List of pts collected</param>
        /// <param name="markupPoints">List of pts converted from pts</param>
        /// <param name="collectHoles">flag: set to true to collect hole boundaries</param>
        /// <param name="view">Current view</param>
        /// <returns>Return true for successsful collection of points</returns>
        private bool ProcessFace(Face face, List<PointF> roomPoints, List<PointF> markupPoints, bool collectHoles, View view, ViewportRotation viewPortRotation)
        {
            PointF firstConvAPoint = new PointF();
            // Rotation is always about (0,0), which is the view origin after the subtraction
            // above.
            PointF[] centerArray = new PointF[] { new PointF(0, 0) };
            var loopCount = 1;
            // iterate through the edge loops..
            //rooms will most likely have one edgeloop but multiple
            //edges based on how many vertices there are. this also will happen for rooms with holes
            foreach (EdgeArray edgeArray in face.EdgeLoops)
            {
                PointF firstPoint = new PointF(0, 0);
                // ignore loops (holes) if setting in drop down to collectholes == false
                if (loopCount > 1 && !collectHoles)
                    break;

                XYZ prevEdgeEnd = null;
                foreach (Edge edge in edgeArray)
                {

                    //get start point of curve
                    XYZ xyzPt = GetEdgeStartPoint(edgeArray, ref prevEdgeEnd, edge);

                    PointF projectedPoint = new PointF((float)xyzPt.X - (float)view.Origin.X, (float)xyzPt.Y - (float)view.Origin.Y);
                    List<PointF> convAPoints = new List<PointF>() { projectedPoint };

                    var curve = edge.AsCurve();
                    if (!(curve is Line))
                    {
                        IList<XYZ> tesselatedPoints = curve.Tessellate();
                        if (tesselatedPoints.Count > 1 && xyzPt.DistanceTo(tesselatedPoints[0]) > xyzPt.DistanceTo(tesselatedPoints[tesselatedPoints.Count - 1]))
                            tesselatedPoints = tesselatedPoints.Reverse().ToList();
                        List<XYZ> rawConvCurvePoints = new List<XYZ>();
                        foreach (XYZ pt in tesselatedPoints)
                        {
                            double x = pt.X - view.Origin.X;
                            double y = pt.Y - view.Origin.Y;
                            rawConvCurvePoints.Add(new XYZ(x, y, 0));
                        }
                        convAPoints.AddRange(rawConvCurvePoints.Select(x => new PointF((float)x.X, (float)x.Y)));
                    }
                    PointF[] convPts = convAPoints.ToArray();

                    // The order of these steps matters because the matrices do not commute. The
                    // points are projected onto the view plane, rotated for the viewport, mapped
                    // onto the sheet, scaled into print space, zoomed, and finally offset.
                    convPts = TransformPoints(convPts);

                    //Room points are stored and transformed according to viewport rotation
                    convPts = RotatePoints(viewPortRotation, convPts, centerArray);
                    _transformCalculator.SheetTranslateMatrix.TransformPoints(convPts);
                    _transformCalculator.SheetScaleMatrix.TransformPoints(convPts);

                    _transformCalculator.TranslateToViewOrigin.TransformPoints(convPts);
                    _transformCalculator.ScaleMatrix.TransformPoints(convPts);

                    if (_printParameters.ZoomType == ZoomType.Zoom)
                        ZoomPoints(ref convPts);

                    _transformCalculator.OffsetMatrix.TransformPoints(convPts);

                    // A single point off the paper rejects the whole room. Points already added to
                    // markupPoints for this room stay in the lists, but the caller discards them
                    // on false.
                    if (ArePointsOutsidePaper(convPts, _transformCalculator.PaperWidth, _transformCalculator.PaperHeight))
                        return false;

                    //combine
                    markupPoints.AddRange(convPts.ToList());

                    if (loopCount == 1)
                    {
                        // roomPoints holds the outer boundary only. markupPoints also holds the
                        // holes.
                        roomPoints.AddRange(convPts.ToList());
                    }

                    //if we hare looking at the FIRST edge, remember the point
                    //so we can make sure the loop is closed'
                    if (edgeArray[0] == edge)
                    {
                        firstPoint = convPts[0];
                        // if this is the first loop (i.e. the true boundary)
                        if (loopCount == 1)
                        {
                            firstConvAPoint = convPts[0];
                        }
                    }
                }

                //close our polygons
                if (firstPoint != firstConvAPoint)
                {
                    markupPoints.Add(firstPoint);
                }
                markupPoints.Add(firstConvAPoint);

                if (loopCount == 1)
                {
                    if (firstPoint != firstConvAPoint)
                        roomPoints.Add(firstPoint);
                    roomPoints.Add(firstConvAPoint);
                }

                loopCount++;
            }

            return true;
        }

        public static PointF[] RotatePoints(ViewportRotation viewPortRotation, PointF[] pts, PointF[] centerArray)
        {
            // Counterclockwise uses -90°, and any other non-None value uses +90°. The inverse is
            // then applied, so the net turn is 90° counterclockwise or clockwise respectively.
            if (viewPortRotation != ViewportRotation.None)
            {
                double rotAngle = -90.0;
                if (viewPortRotation == ViewportRotation.Counterclockwise)
                    rotAngle = 90;

                var angle = rotAngle * Math.PI / 180.0 * -1;
                // Define the coordinate transformation
                Transform transform = Transform.CreateRotationAtPoint(XYZ.BasisZ, angle, new XYZ(centerArray[0].X, centerArray[0].Y, 0));
                // Apply the mapping to obtain [smaller] image
                var tmpPts = new List<PointF>();
                foreach (var item in pts)
                {
                    var xyz = transform.Inverse.OfPoint(new XYZ(item.X, item.Y, 0));
                    tmpPts.Add(new PointF((float)xyz.X, (float)xyz.Y));
                }
                pts = tmpPts.ToArray();
            }
            return pts;
        }

        private PointF[] TransformPoints(PointF[] pts)
        {
            //project points from the 3d model onto the plane of the view
            List<PointF> roomsInView = new List<PointF>();

            // do not translate in z -- that would eliminate the visibility test
            Transform trFlat = _transformCalculator.ViewTransformation.Inverse;
            // The XY translation is dropped because the caller has already subtracted view.Origin
            // from the points. Only Z is kept from the view transform.
            trFlat.Origin = new XYZ(0.0, 0.0, _transformCalculator.ViewTransformation.Origin.Z);

            foreach (PointF item in pts)
            {
                XYZ apt = trFlat.OfPoint(new XYZ(item.X, item.Y, 0));
                roomsInView.Add(new PointF((float)apt.X, (float)apt.Y));
            }
            return roomsInView.ToArray();
        }
        private bool ArePointsOutsidePaper(PointF[] pts, double paperWidth, double paperHeight)
        {
            foreach (var pt in pts)
            {
                if (pt.X < 0 || pt.X > paperWidth || pt.Y < 0 || pt.Y > paperHeight)
                {
                    //this point not on the paper ignore it.
                    return true;
                }
            }
            return false;
        }
        public bool NearlyEqual(double a, double b, double epsilon)
        {
            double absA = Math.Abs(a);
            double absB = Math.Abs(b);
            double diff = Math.Abs(a - b);

            if (a == b)
            { // shortcut, handles infinities
                return true;
            }
            else if (a == 0 || b == 0 || diff < Double.Epsilon)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return diff < epsilon;
            }

            // This is a relative difference. For example, 100 and 100.0001 give 1e-4 / 200 = 5e-7.
            var result = diff / (absA + absB);
            return result < epsilon;
        }

        private static XYZ GetEdgeStartPoint(EdgeArray edgeLoop, ref XYZ previousEdgeEnd, Edge rcoledge)
        {
            XYZ curveFirstPoint = rcoledge.Evaluate(0);
            XYZ curveEndPoint = rcoledge.Evaluate(1);

            // try determine in what order they are stored
            XYZ nextEdgeStart = edgeLoop[1].Evaluate(0.0);
            XYZ nextEdgeEnd = edgeLoop[1].Evaluate(1.0);

            // The first edge is taken as reversed when its parameter-0 end touches either end of
            // the second edge in the loop. Every later edge is taken as reversed when its
            // parameter-0 end does not match the previous edge's end. Only X and Y are compared,
            // within TOLERANCE, and the loop must hold at least two edges for edgeLoop[1] to
            // exist.
            if ((null == previousEdgeEnd
              && (TOLERANCE > Math.Abs(nextEdgeStart.X - curveFirstPoint.X)
                && TOLERANCE > Math.Abs(nextEdgeStart.Y - curveFirstPoint.Y)
                || (TOLERANCE > Math.Abs(nextEdgeEnd.X - curveFirstPoint.X)
                  && TOLERANCE > Math.Abs(nextEdgeEnd.Y - curveFirstPoint.Y))))
            ||
            (null != previousEdgeEnd
              && (!(TOLERANCE > Math.Abs(previousEdgeEnd.X - curveFirstPoint.X))
                || !(TOLERANCE > Math.Abs(previousEdgeEnd.Y - curveFirstPoint.Y)))))
            {
                // the edge is stored in reverse order, swap its ends
                XYZ tmp = curveFirstPoint;
                curveFirstPoint = curveEndPoint;
                curveEndPoint = tmp;
            }
            // else keep them as they were..

            previousEdgeEnd = curveEndPoint;
            return curveFirstPoint;
        }
    }
}
