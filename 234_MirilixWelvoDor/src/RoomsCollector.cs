/*
 * Turns the rooms visible in a Revit view into 2D point lists in printed-page coordinates, keyed
 * by a unique room name. CollectRooms slices each room's solid with a thin slab at the level
 * elevation and takes the resulting face at that elevation. ProcessFace then orients each edge
 * with GetEdgeStartPoint, tessellates curves, rejects rooms that leave the crop box or paper, and
 * runs the points through the TransformCalculator matrices in a fixed order. Rooms whose solids
 * overlap an already accepted room are dropped together with it. The constructor fixes the view,
 * print parameters and transform state used by every later call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;
using SelviDex;

namespace Mirilix.WelvoDor
{
    public class RoomsCollector
    {
        /// <summary>
        /// Tolerance for matching coordinates, in Z when testing whether a face lies on the level
        /// and in XY when matching edge endpoints.
        /// </summary>
        private const double TOLERANCE = 0.0001;
        private readonly Options _optionsView;
        /// <summary>
        /// Restricted to elements visible in the printed view and to the rooms category; it is
        /// enumerated on each CollectRooms call.
        /// </summary>
        private readonly FilteredElementCollector _collectorRooms;
        private readonly PrintParameters _printParameters;
        /// <summary>
        /// Supplies the view, sheet, scale, zoom and offset matrices, plus the paper and print area
        /// sizes used by the point pipeline.
        /// </summary>
        private TransformCalculator _transformCalculator;
        /// <summary>
        /// Set to true when a room's solid cannot be intersected with the level slab; this class
        /// never resets it, so it reports whether any room has failed since construction.
        /// </summary>
        public bool RoomsExportFailed { get; set; }
        /// <summary>
        /// For a view printed directly: scale 1, no offset and no sheet view.
        /// </summary>
        public RoomsCollector(Document revitDoc, View viewToPrint, PrintManager printManager, RevitPageSetup pageSetup)
            : this(revitDoc, viewToPrint, printManager, pageSetup, 1, 0, 0, null) { }
        /// <summary>
        /// Captures the print parameters object of the current print setting and builds the
        /// transform calculator once, from the same view, page setup, scale, offsets and sheet
        /// view.
        /// </summary>
        public RoomsCollector(Document revitDoc, View viewToPrint, PrintManager printManager, RevitPageSetup pageSetup, double scaleFactor, double offsetX, double offsetY, View viewsheet)
        {
            _printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            _optionsView = new Options { View = viewToPrint };
            _collectorRooms = new FilteredElementCollector(revitDoc, viewToPrint.Id);
            _collectorRooms.OfCategory(BuiltInCategory.OST_Rooms);
            _transformCalculator = new TransformCalculator(viewToPrint, printManager, pageSetup, scaleFactor, offsetX, offsetY, viewsheet);
        }
        /// <summary>
        /// With centred paper placement, the zoom is applied about the print area's centre: points
        /// are shifted back by half the print area, zoomed, then shifted forward again. For
        /// example, with a 200 by 100 area, (150, 50) becomes (50, 0) before zooming. Other
        /// placements zoom about the origin.
        /// </summary>
        private void ZoomPoints(ref PointF[] pts)
        {
            if (_printParameters.PaperPlacement == PaperPlacementType.Center)
            {
                pts = pts.Select(x => new PointF((float)(x.X - _transformCalculator.PrintAreaWidth / 2), (float)(x.Y - _transformCalculator.PrintAreaHeight / 2))).ToArray();
                _transformCalculator.ZoomMatrix.TransformPoints(pts);
                pts = pts.Select(x => new PointF((float)(x.X + _transformCalculator.PrintAreaWidth / 2), (float)(x.Y + _transformCalculator.PrintAreaHeight / 2))).ToArray();
            }
            else
                _transformCalculator.ZoomMatrix.TransformPoints(pts);

        }
        /// <summary>
        /// Returns the names of already accepted rooms whose solids share volume with the given
        /// solid. It intersects the solid with each stored solid and keeps those whose intersection
        /// has a positive surface area; an empty dictionary gives an empty list.
        /// </summary>
        private List<string> GetRoomIntersections(Dictionary<Solid, string> roomsSolids, Solid roomFace)
        {
            return roomsSolids.Keys.Select(f => new { f, intersect = BooleanOperationsUtils.ExecuteBooleanOperation(f, roomFace, BooleanOperationsType.Intersect) }).Where(a => a.intersect.SurfaceArea > 0).Select(a => roomsSolids[a.f]).ToList();
        }
        /// <summary>
        /// Returns, for each unique room name, a pair whose key holds the outer boundary points and
        /// whose value holds those points plus any hole loops when collectHoles is true. Rooms are
        /// left out if they have zero area, a failed intersection, no face at the elevation, a
        /// point outside the crop box or paper, or an overlap with another room.
        /// </summary>
        public Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> CollectRooms(Document doc, SpatialElementBoundaryLocation spatialElementBoundaryLocation, View view, bool collectHoles, ViewportRotation viewPortRotation)
        {
            Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> viewRooms = new Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>>();
            Dictionary<Solid, string> roomsSolidsDictionary = new Dictionary<Solid, string>();
            // Enum values at or above CoreBoundary are moved down two positions before being used
            // as the boundary location for room geometry.
            if (spatialElementBoundaryLocation >= SpatialElementBoundaryLocation.CoreBoundary)
                spatialElementBoundaryLocation = spatialElementBoundaryLocation - 2;
            var opt = new SpatialElementBoundaryOptions();
            opt.SpatialElementBoundaryLocation = spatialElementBoundaryLocation;
            foreach (Autodesk.Revit.DB.Architecture.Room r in _collectorRooms.OfType<Autodesk.Revit.DB.Architecture.Room>())
            {
                // A fresh geometry calculator is built for each room, using the same boundary
                // options.
                SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(doc, opt);
                if (r.Area == 0)
                    continue;
                SpatialElementGeometryResults sp = calculator.CalculateSpatialElementGeometry(r);
                Solid roomSolid = sp.GetGeometry();
                // The slab covers the view outline scaled by view.Scale and is mapped through the
                // view transformation in CreateLevelSolid.
                BoundingBoxUV bbox = view.Outline;
                double elevation = 0;
                // The slab's elevation comes from the view's level when the view has one,
                // otherwise from the room's own level.
                if (view.GenLevel != null)
                    elevation = view.GenLevel.ProjectElevation;
                else
                {
                    Level level = r.Document.GetElement(r.LevelId) as Level;
                    elevation = level.ProjectElevation;
                }
                // The slab is 0.1 high and starts at the elevation, so intersecting it with the
                // room leaves a thin slice whose bottom face lies at the elevation.
                var roomLevelSolid = CreateLevelSolid(bbox.Min.U * view.Scale, bbox.Max.U * view.Scale, bbox.Min.V * view.Scale, bbox.Max.V * view.Scale, elevation, 0.1);
                Solid solid = null;
                try
                {
                    solid = BooleanOperationsUtils.ExecuteBooleanOperation(roomSolid, roomLevelSolid, BooleanOperationsType.Intersect);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {

                    // A failed intersection marks the export as failed, logs the room and view
                    // names, and skips only this room.
                    RoomsExportFailed = true;
                    PushbuttonPub.log.Err(null, "Problem with room geometry: Room " + r.Name + " in view " + view.ViewName, null);
                    continue;
                }

                // Only a face whose edges all start at the elevation is used; a slice without such
                // a face is skipped without logging.
                Autodesk.Revit.DB.Face face = GetFaceAtElevation(solid.Faces, elevation);
                if (face != null)
                {
                    List<PointF> points = new List<PointF>();
                    List<PointF> markupPoints = new List<PointF>();
                    // The pair holds the two lists that ProcessFace fills after the pair is added,
                    // so the entry in viewRooms receives the points.
                    KeyValuePair<List<PointF>, List<PointF>> roomMarkUpPoints = new KeyValuePair<List<PointF>, List<PointF>>(points, markupPoints);
                    string name = r.Name;
                    string oldName = name;
                    int counter = 1;
                    // Makes the name unique among the rooms already collected by appending _1, _2
                    // and so on.
                    CheckRoomName(viewRooms, ref name, oldName, counter);
                    viewRooms.Add(name, roomMarkUpPoints);
                    // The full room solid, not the slice, is compared against the solids of rooms
                    // accepted so far.
                    List<string> similarRooms = GetRoomIntersections(roomsSolidsDictionary, roomSolid);
                    if (similarRooms.Count == 0)
                    {
                        // A room rejected by ProcessFace is removed and its solid is not stored,
                        // so it never blocks later rooms.
                        if (!ProcessFace(face, points, markupPoints, view.CropBox, view.CropBoxActive, collectHoles, view, viewPortRotation))
                            viewRooms.Remove(name);
                        else
                            roomsSolidsDictionary.Add(roomSolid, name);
                    }
                    else
                    {
                        // The overlapping room and every earlier room it overlaps are removed.
                        // Their solids stay in the dictionary, so any later room overlapping them
                        // is also dropped.
                        viewRooms.Remove(name);
                        similarRooms.ForEach(x => viewRooms.Remove(x));
                    }
                }
            }
            return viewRooms;
        }
        /// <summary>
        /// Scans for an equal key and, on a clash, retries with the original name plus the counter,
        /// recursing until the name is free. Example: with Office and Office_1 present, Office
        /// becomes Office_1, clashes, then becomes Office_2. The result comes back through
        /// roomName, and the return value repeats it.
        /// </summary>
        private string CheckRoomName(Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> viewRooms, ref string roomName, string oldRoomName, int counter)
        {
            foreach (var room in viewRooms)
            {
                if (room.Key.Equals(roomName))
                {
                    roomName = oldRoomName + "_" + counter;
                    counter++;
                    CheckRoomName(viewRooms, ref roomName, oldRoomName, counter);
                    break;
                }
            }
            return roomName;
        }
        /// <summary>
        /// Returns the first face whose every edge, judged by its point at parameter 0, lies within
        /// TOLERANCE of the elevation in Z, or null if there is none. The break leaves only the
        /// current edge loop, but faceOnLevel stays false for the rest of that face.
        /// </summary>
        private Face GetFaceAtElevation(FaceArray faces, double levelElevation)
        {
            Face roomFace = null;

            foreach (Face face in faces)
            {
                bool faceOnLevel = true;
                foreach (EdgeArray faceBoundry in face.EdgeLoops)
                {
                    foreach (Edge edge in faceBoundry)
                    {
                        if (!(Math.Abs(edge.Evaluate(0).Z - levelElevation) < TOLERANCE))
                        {
                            faceOnLevel = false;
                            break;
                        }
                    }
                }
                if (faceOnLevel)
                {
                    roomFace = face;
                    break;
                }
            }

            return roomFace;
        }
        /// <summary>
        /// Builds a box of the given height from an XY rectangle at z. The rectangle's four corners
        /// are mapped through the view transformation and the axis-aligned bounds of the results
        /// are used, so a rotated view still gets a box covering its whole outline. The Z of the
        /// mapped corners is ignored.
        /// </summary>
        private Solid CreateLevelSolid(double minX, double maxX, double minY, double maxY, double z, double height)
        {
            XYZ rpt1 = _transformCalculator.ViewTransformation.OfPoint(new XYZ(minX, minY, 0));
            XYZ rpt2 = _transformCalculator.ViewTransformation.OfPoint(new XYZ(maxX, maxY, 0));
            XYZ rpt3 = _transformCalculator.ViewTransformation.OfPoint(new XYZ(minX, maxY, 0));
            XYZ rpt4 = _transformCalculator.ViewTransformation.OfPoint(new XYZ(maxX, minY, 0));
            minX = Math.Min(rpt1.X, Math.Min(rpt2.X, Math.Min(rpt3.X, rpt4.X)));
            maxX = Math.Max(rpt1.X, Math.Max(rpt2.X, Math.Max(rpt3.X, rpt4.X)));
            minY = Math.Min(rpt1.Y, Math.Min(rpt2.Y, Math.Min(rpt3.Y, rpt4.Y)));
            maxY = Math.Max(rpt1.Y, Math.Max(rpt2.Y, Math.Max(rpt3.Y, rpt4.Y)));
            List<CurveLoop> planeCurve = new List<CurveLoop>();
            CurveLoop xBoundLoop = new CurveLoop();
            xBoundLoop.Append(Line.CreateBound(new XYZ(minX, minY, z), new XYZ(minX, maxY, z)));
            xBoundLoop.Append(Line.CreateBound(new XYZ(minX, maxY, z), new XYZ(maxX, maxY, z)));
            xBoundLoop.Append(Line.CreateBound(new XYZ(maxX, maxY, z), new XYZ(maxX, minY, z)));
            xBoundLoop.Append(Line.CreateBound(new XYZ(maxX, minY, z), new XYZ(minX, minY, z)));
            planeCurve.Add(xBoundLoop);
            XYZ extrudedDirection = new XYZ(0, 0, 1);
            double extrudedHeight = height;
            return GeometryCreationUtilities.CreateExtrusionGeometry(planeCurve, extrudedDirection, extrudedHeight);
        }
        /// <summary>
        /// Converts the face's edge loops into page points and returns false as soon as a point
        /// leaves an active crop box or the paper. Points added before a rejection stay in the
        /// lists, which CollectRooms discards along with the room. The first loop fills both lists;
        /// later loops are read only when collectHoles is true and go only into markupPoints.
        /// </summary>
        private bool ProcessFace(Autodesk.Revit.DB.Face face, List<PointF> roomPoints, List<PointF> markupPoints, BoundingBoxXYZ cropbox, bool isCropboxActive, bool collectHoles, View view, ViewportRotation viewPortRotation)
        {
            PointF startPoint = new PointF();
            int itCount = 1;
            foreach (EdgeArray edgeLoop in face.EdgeLoops)
            {
                // Declared per loop, so each loop starts with no previous end for
                // GetEdgeStartPoint.
                var previousEdgeEndPoint = new PointF();
                XYZ previousEdgeEnd = null;
                if (itCount != 1 && !collectHoles)
                    break;
                foreach (Edge edge in edgeLoop)
                {

                    XYZ edgeStartPoint = GetEdgeStartPoint(edgeLoop, ref previousEdgeEnd, edge);
                    // Coordinates are taken relative to the view origin in XY, with Z dropped.
                    var edgeStartPointCropbox = new XYZ(edgeStartPoint.X - view.Origin.X, edgeStartPoint.Y - view.Origin.Y, 0);
                    Curve crv = edge.AsCurve();
                    var points = new List<PointF>();
                    // Each edge contributes its start point; a straight line adds nothing else,
                    // because its end is the next edge's start.
                    points.Add(new PointF((float)edgeStartPoint.X - (float)view.Origin.X, (float)edgeStartPoint.Y - (float)view.Origin.Y));
                    if (!(crv is Line))
                    {
                        // The tessellation is reversed when its last point is nearer the oriented
                        // start, which keeps the points in order along the loop.
                        var tessellate = crv.Tessellate();
                        if (tessellate.Count > 1 && edgeStartPoint.DistanceTo(tessellate[0]) > edgeStartPoint.DistanceTo(tessellate[tessellate.Count - 1]))
                            tessellate = tessellate.Reverse().ToList();
                        var transformed = new List<XYZ>();
                        foreach (var xyz in tessellate)
                        {
                            double x = xyz.X - view.Origin.X;
                            double y = xyz.Y - view.Origin.Y;
                            transformed.Add(new XYZ(x, y, 0));
                        }
                        // For a curve, every tessellated point is tested against the crop box; for
                        // a line, only its start point is tested.
                        if (isCropboxActive && ArePointsOutsideCropbox(transformed, cropbox))
                            return false;
                        points.AddRange(transformed.Select(x => new PointF((float)x.X, (float)x.Y)));
                    }
                    else
                    {
                        var point = new List<XYZ>();
                        point.Add(edgeStartPointCropbox);
                        if (isCropboxActive && ArePointsOutsideCropbox(point, cropbox))
                            return false;
                    }
                    PointF[] markupEdgePoint = points.ToArray();
                    // The pipeline runs in a fixed order: inverse view transformation, viewport
                    // rotation about the origin, sheet translation, sheet scale, translation to
                    // the view origin, print scale, optional zoom, then paper offset. Reordering
                    // it changes the result, because translations, scales and rotations do not
                    // generally commute.
                    markupEdgePoint = TransformPoints(markupEdgePoint);
                    PointF[] centerArray = new PointF[] { new PointF(0, 0) };
                    markupEdgePoint = RotatePoints(viewPortRotation, markupEdgePoint, centerArray);
                    _transformCalculator.SheetTranslateMatrix.TransformPoints(markupEdgePoint);
                    _transformCalculator.SheetScaleMatrix.TransformPoints(markupEdgePoint);
                    _transformCalculator.TranslateToViewOrigin.TransformPoints(markupEdgePoint);
                    _transformCalculator.ScaleMatrix.TransformPoints(markupEdgePoint);
                    if (_printParameters.ZoomType == ZoomType.Zoom)
                        ZoomPoints(ref markupEdgePoint);
                    _transformCalculator.OffsetMatrix.TransformPoints(markupEdgePoint);
                    // Any single point off the paper rejects the whole room.
                    if (ArePointsOutsidePaper(markupEdgePoint, _transformCalculator.PaperWidth, _transformCalculator.PaperHeight))
                        return false;
                    markupPoints.AddRange(markupEdgePoint.ToList());
                    if (itCount == 1)
                        roomPoints.AddRange(markupEdgePoint.ToList());
                    // The first point of the first loop's first edge becomes the shape's start;
                    // for later loops, only the loop's own first point is kept.
                    if (itCount == 1 && edgeLoop[0] == edge)
                    {
                        startPoint = markupEdgePoint[0];
                        previousEdgeEndPoint = markupEdgePoint[0];
                    }
                    else if (edgeLoop[0] == edge)
                        previousEdgeEndPoint = markupEdgePoint[0];
                }
                // In the first loop both values are the same point, so only the start is appended
                // to close the outline. For a hole, its own first point closes the hole and the
                // outer start is then appended, returning the markup path to the outer boundary.
                if (previousEdgeEndPoint != startPoint)
                    markupPoints.Add(previousEdgeEndPoint);
                markupPoints.Add(startPoint);
                if (itCount == 1)
                {
                    if (previousEdgeEndPoint != startPoint)
                        roomPoints.Add(previousEdgeEndPoint);
                    roomPoints.Add(startPoint);
                }
                itCount++;
            }
            return true;
        }
        /// <summary>
        /// Rotates the points by 90 degrees about the first point of centerArray. Counterclockwise
        /// gives +90 and any other value except None gives -90, because the negated angle is
        /// applied through the inverse transform. Example: Counterclockwise about (0, 0) maps (1,
        /// 0) to (0, 1). With None, the array is returned unchanged.
        /// </summary>
        public static PointF[] RotatePoints(ViewportRotation viewPortRotation, PointF[] pts, PointF[] centerArray)
        { //rotate rooms if view has been rotated
            if (viewPortRotation != ViewportRotation.None)
            {
                double angle = -90.00;
                if (viewPortRotation == ViewportRotation.Counterclockwise)
                    angle = 90.00;
                var angleInRadians = angle * (System.Math.PI / 180) * -1;
                Transform t = Transform.CreateRotationAtPoint(XYZ.BasisZ, angleInRadians, new XYZ(centerArray[0].X, centerArray[0].Y, 0));
                var tList = new List<PointF>();
                foreach (var point in pts)
                {
                    var trans = t.Inverse.OfPoint(new XYZ(point.X, point.Y, 0));
                    tList.Add(new PointF((float)trans.X, (float)trans.Y));
                }
                pts = tList.ToArray();
            }
            return pts;
        }
        /// <summary>
        /// Applies the inverse view transformation with its origin replaced by (0, 0, Z of the
        /// forward transform's origin), so no XY translation is applied. The input points are
        /// already relative to the view origin, and only the XY of each result is kept.
        /// </summary>
        private PointF[] TransformPoints(PointF[] pts)
        {
            var trans = new List<PointF>();
            var transform = _transformCalculator.ViewTransformation.Inverse;
            transform.Origin = new XYZ(0, 0, _transformCalculator.ViewTransformation.Origin.Z);
            foreach (var point in pts)
            {
                var tran = transform.OfPoint(new XYZ(point.X, point.Y, 0));
                trans.Add(new PointF((float)tran.X, (float)tran.Y));
            }
            return trans.ToArray();
        }
        /// <summary>
        /// The bounds are inclusive: a point exactly on the paper edge counts as inside.
        /// </summary>
        private bool ArePointsOutsidePaper(PointF[] pts, double paperWidth, double paperHeight)
        {
            foreach (PointF p in pts)
            {
                if (p.X < 0 || p.X > paperWidth || p.Y < 0 || p.Y > paperHeight)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Maps the crop box corners through the crop box transform with its XY translation
        /// cleared, then takes their axis-aligned bounds. Points are checked in order: a point
        /// lying on a bound within EPSILON ends the check with false, so later points are not
        /// examined, while a point beyond a bound returns true.
        /// </summary>
        bool ArePointsOutsideCropbox(IList<XYZ> pts, BoundingBoxXYZ cropbox)
        {
            // The tolerance is tighter when IntPtr is 8 bytes (a 64-bit process) and looser for a
            // 32-bit process.
            double EPSILON = 0x4 == System.IntPtr.Size ? 1.0E-6 : 1.0E-11;
            var transform = cropbox.Transform;
            transform.Origin = new XYZ(0, 0, transform.Origin.Z);
            var minTrans = transform.OfPoint(cropbox.Min);
            var maxTrans = transform.OfPoint(cropbox.Max);
            var corner1Trans = transform.OfPoint(new XYZ(cropbox.Min.X, cropbox.Max.Y, 0));
            var corner2Trans = transform.OfPoint(new XYZ(cropbox.Max.X, cropbox.Min.Y, 0));
            var minX = Math.Min(minTrans.X, Math.Min(maxTrans.X, Math.Min(corner1Trans.X, corner2Trans.X)));
            var maxX = Math.Max(minTrans.X, Math.Max(maxTrans.X, Math.Max(corner1Trans.X, corner2Trans.X)));
            var minY = Math.Min(minTrans.Y, Math.Min(maxTrans.Y, Math.Min(corner1Trans.Y, corner2Trans.Y)));
            var maxY = Math.Max(minTrans.Y, Math.Max(maxTrans.Y, Math.Max(corner1Trans.Y, corner2Trans.Y)));
            foreach (XYZ p in pts)
            {
                if (NearlyEqual(p.X, minX, EPSILON) || NearlyEqual(p.X, maxX, EPSILON) || NearlyEqual(p.Y, minY, EPSILON) || NearlyEqual(p.Y, maxY, EPSILON))
                    return false;
                else if (p.X < minX || p.X > maxX || p.Y < minY || p.Y > maxY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Relative comparison: the difference divided by the sum of the magnitudes must be below
        /// epsilon. Example: 100 and 100.0000001 give 1e-7 / 200 = 5e-10, which is equal under 1e-6
        /// but not under 1e-11. When either value is zero, the absolute difference is compared with
        /// epsilon instead.
        /// </summary>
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
            else
            { // use relative error
                return diff / (absA + absB) < epsilon;
            }
        }
        /// <summary>
        /// Orients an edge so the loop reads continuously in XY, and records its far end in
        /// previousEdgeEnd for the next call. The first edge of a loop is flipped when its
        /// parameter-0 point touches either end of edgeLoop[1], so that its end meets the second
        /// edge. Later edges are flipped when their parameter-0 point does not match the previous
        /// end within TOLERANCE. It reads edgeLoop[1], so it expects loops of at least two edges.
        /// </summary>
        private static XYZ GetEdgeStartPoint(EdgeArray edgeLoop, ref XYZ previousEdgeEnd, Edge rcoledge)
        {
            XYZ edgeStartPoint = rcoledge.Evaluate(0.0);
            XYZ edgeEndPoint = rcoledge.Evaluate(1.0);
            bool firstEdgeEndOnSecondEdge = (previousEdgeEnd == null) && (((Math.Abs(edgeLoop[1].Evaluate(0.0).X - edgeStartPoint.X) < TOLERANCE) && (Math.Abs(edgeLoop[1].Evaluate(0.0).Y - edgeStartPoint.Y) < TOLERANCE))
                || (Math.Abs(edgeLoop[1].Evaluate(1.0).X - edgeStartPoint.X) < TOLERANCE) && (Math.Abs(edgeLoop[1].Evaluate(1.0).Y - edgeStartPoint.Y) < TOLERANCE));
            if (firstEdgeEndOnSecondEdge
                || ((previousEdgeEnd != null) && (!(Math.Abs(previousEdgeEnd.X - edgeStartPoint.X) < TOLERANCE) || !(Math.Abs(previousEdgeEnd.Y - edgeStartPoint.Y) < TOLERANCE))))
            {
                edgeStartPoint = rcoledge.Evaluate(1.0);
                edgeEndPoint = rcoledge.Evaluate(0.0);
            }
            previousEdgeEnd = edgeEndPoint;
            return edgeStartPoint;
        }
    }
}
