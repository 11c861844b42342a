/*
 * Acts as the geometry sink for GeometryCaptureWorldDraw. Mesh and Shell are the only primitives
 * whose data reaches the collector: their vertices and topology are forwarded unchanged. Every
 * other primitive, clip call and transform call is accepted and then dropped. Transforms are never
 * tracked and both model and world matrices are identity, so points reach the collector exactly as
 * the drawable passes them.
 */
using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides {
    public class GeometryCaptureWorldGeometry : WorldGeometry {
        /// <summary>
        /// This is the same collector that the owning GeometryCaptureWorldDraw gave its traits
        /// object, so sub-entity registrations and faces land in one place.
        /// </summary>
        private GeometryCollector _collector;
        public GeometryCaptureWorldGeometry(GeometryCollector collector) {
            _collector = collector;
        }

        public override bool Edge(Curve2dCollection e) => true;
        /// <summary>
        /// Extents are ignored, and the collector never sees them.
        /// </summary>
        public override void SetExtents(Extents3d extents) { }
        public override void StartAttributesSegment() { }
        public override bool Circle(Point3d center, double radius, Vector3d normal) => true;
        public override bool Circle(Point3d firstPoint, Point3d secondPoint, Point3d thirdPoint) => true;
        public override bool CircularArc(Point3d center, double radius, Vector3d normal, Vector3d startVector, double sweepAngle, ArcType arcType) => true;
        public override bool CircularArc(Point3d start, Point3d point, Point3d endingPoint, ArcType arcType) => true;
        /// <summary>
        /// A nested drawable is not drawn here, so its geometry is never captured.
        /// </summary>
        public override bool Draw(Drawable value) => true;
        public override bool EllipticalArc(Point3d center, Vector3d normal, double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads, double tiltDegreeInRads, ArcType arcType) => true;
        public override bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v) => true;
        public override bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v, TransparencyMode transparencyMode) => true;
        /// <summary>
        /// The mesh is a rows by columns vertex grid in row order. For example, rows 2 and columns
        /// 3 means six points and two quads per row pair. Edge, face and vertex data and the
        /// normals flag are ignored.
        /// </summary>
        public override bool Mesh(int rows, int columns, Point3dCollection points, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals) {
            // Only the grid size and the points are passed on, so the collector builds the faces
            // from the grid shape.
            _collector.AddFaces(rows, columns, points);
            return true;
        }
        /// <summary>
        /// Text, images, curves, polylines and GDI drawing all fall through below without being
        /// recorded, so the captured result holds surface faces only.
        /// </summary>
        public override bool OwnerDraw(GdiDrawObject gdiDrawObject, Point3d position, Vector3d u, Vector3d v) => true;
        public override bool PolyPolygon(UInt32Collection numPolygonPositions, Point3dCollection polygonPositions, UInt32Collection numPolygonPoints, Point3dCollection polygonPoints, EntityColorCollection outlineColors, LinetypeCollection outlineTypes, EntityColorCollection fillColors, TransparencyCollection fillOpacities) => true;
        public override bool PolyPolyline(PolylineCollection polylineCollection) => true;
        public override bool Polygon(Point3dCollection points) => true;
        public override bool Polyline(Point3dCollection points, Vector3d normal, nint subEntityMarker) => true;
        public override bool Polyline(Autodesk.AutoCAD.GraphicsInterface.Polyline polylineObj) => true;
        public override bool Polyline(Autodesk.AutoCAD.DatabaseServices.Polyline value, int fromIndex, int segments) => true;
        public override bool Polypoint(Point3dCollection points, Vector3dCollection normals, IntPtrCollection subentityMarkers) => true;
        public override void PopClipBoundary() { }
        /// <summary>
        /// Push and pop calls below keep no stack, so mismatched push and pop counts from a
        /// drawable cause no error.
        /// </summary>
        public override bool PopModelTransform() => true;
        public override bool PushClipBoundary(ClipBoundary boundary) => true;
        public override bool PushModelTransform(Vector3d normal) => true;
        public override bool PushModelTransform(Matrix3d matrix) => true;
        /// <summary>
        /// Returning identity tells the caller that no orientation, position or scale change took
        /// effect.
        /// </summary>
        public override Matrix3d PushOrientationTransform(OrientationBehavior behavior) => Matrix3d.Identity;
        public override Matrix3d PushPositionTransform(PositionBehavior behavior, Point3d offset) => Matrix3d.Identity;
        public override Matrix3d PushPositionTransform(PositionBehavior behavior, Point2d offset) => Matrix3d.Identity;
        public override Matrix3d PushScaleTransform(ScaleBehavior behavior, Point3d extents) => Matrix3d.Identity;
        public override Matrix3d PushScaleTransform(ScaleBehavior behavior, Point2d extents) => Matrix3d.Identity;
        public override bool Ray(Point3d point1, Point3d point2) => true;
        public override bool RowOfDots(int count, Point3d start, Vector3d step) => true;
        /// <summary>
        /// The faces list uses the shell layout of a vertex count followed by that many indices
        /// into points. For example, 3,0,1,2 is one triangle over the first three points.
        /// </summary>
        public override bool Shell(Point3dCollection points, IntegerCollection faces, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals) {
            // The points and the face list are forwarded as given, and edge, face and vertex data
            // are ignored.
            _collector.AddFaces(points, faces);
            return true;
        }
        public override bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message) => true;
        public override bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle) => true;
        public override bool WorldLine(Point3d startPoint, Point3d endPoint) => true;
        public override bool Xline(Point3d point1, Point3d point2) => true;
        /// <summary>
        /// Both matrices are identity, so model and world coordinates are treated as the same.
        /// </summary>
        public override Matrix3d ModelToWorldTransform => Matrix3d.Identity;
        public override Matrix3d WorldToModelTransform => Matrix3d.Identity;
    }
}
