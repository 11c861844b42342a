/*
 * Receives each primitive the entity draws and forwards only meshes and shells to the collector.
 * Every other primitive returns true and records nothing: curves, text, images, points, rays,
 * nested drawables and device-context output. Transform and clip calls are also accepted with no
 * effect: pushes return true or identity, and both model-world transforms are identity, so points
 * reach the collector exactly as the entity passes them. GeometryCaptureViewportDraw creates this
 * sink, and its Geometry getter opens a sub-entity before handing the sink out.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides
{
    public class GeometryCaptureViewportGeometry : ViewportGeometry
    {
        /// <summary>
        /// Target of Mesh and Shell; every face they forward goes into the collector's newest
        /// sub-entity.
        /// </summary>
        GeometryCollector _collector;
        public GeometryCaptureViewportGeometry(GeometryCollector collector)
        {
            _collector = collector;
        }

        /// <summary>
        /// Edge curves are accepted and not recorded, like all primitives other than Mesh and
        /// Shell.
        /// </summary>
        public override bool Edge(Curve2dCollection e)
        {
            return true;
        }

        /// <summary>
        /// Device-context polygons, polylines and raster images are accepted and dropped.
        /// </summary>
        public override bool DeviceContextPolygon(Point3dCollection points)
        {
            return true;
        }

        public override bool DeviceContextPolyline(Point3dCollection points)
        {
            return true;
        }

        public override bool DeviceContextRasterImage(Point3d origin, Vector3d u, Vector3d v, Matrix2d pixel, ObjectId entityId,
            ImageOrg imageOrg, int imageWidth, int imageHeight, short imageColorDepth, bool transparency, ImageSource source,
            Vector3d unRotated, ImageOrg originalImage, Matrix2d unRotatedPixel, int unRotatedImageWidth, int unRotatedImageHeight)
        {
            return true;
        }

        /// <summary>
        /// Eye-space polygons and polylines are dropped as well; only mesh and shell faces become
        /// triangles.
        /// </summary>
        public override bool PolygonEye(Point3dCollection points)
        {
            return true;
        }

        public override bool PolylineEye(Point3dCollection points)
        {
            return true;
        }

        /// <summary>
        /// Circles and arcs of both forms are dropped, so curved outlines leave nothing in the
        /// collected mesh.
        /// </summary>
        public override bool Circle(Point3d center, double radius, Vector3d normal)
        {
            return true;

        }

        public override bool Circle(Point3d firstPoint, Point3d secondPoint, Point3d thirdPoint)
        {
            return true;

        }

        public override bool CircularArc(Point3d center, double radius, Vector3d normal, Vector3d startVector, double sweepAngle, Autodesk.AutoCAD.GraphicsInterface.ArcType arcType)
        {
            return true;
        }

        public override bool CircularArc(Point3d start, Point3d point, Point3d endingPoint, Autodesk.AutoCAD.GraphicsInterface.ArcType arcType)
        {
            return true;
        }

        /// <summary>
        /// A nested drawable is not drawn, so any geometry it would emit never reaches the
        /// collector.
        /// </summary>
        public override bool Draw(Drawable value)
        {
            return true;
        }

        public override bool EllipticalArc(Point3d center, Vector3d normal, double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads, double tiltDegreeInRads, Autodesk.AutoCAD.GraphicsInterface.ArcType arcType)
        {
            return true;
        }

        /// <summary>
        /// Images are dropped whatever their transparency mode.
        /// </summary>
        public override bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v)
        {
            return true;
        }

        public override bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v, TransparencyMode transparencyMode)
        {
            return true;
        }

        /// <summary>
        /// Passes only the grid size and points. Edge, face and vertex data and the normals flag
        /// are ignored, so per-face colors or materials in faceData do not split sub-entities.
        /// </summary>
        public override bool Mesh(int rows, int columns, Point3dCollection points, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            _collector.AddFaces(rows, columns, points);
            return true;
        }

        public override bool OwnerDraw(GdiDrawObject gdiDrawObject, Point3d position, Vector3d u, Vector3d v)
        {
            return true;
        }

        /// <summary>
        /// Poly-polygons and poly-polylines are dropped together with their colors and fill
        /// settings.
        /// </summary>
        public override bool PolyPolygon(UInt32Collection numPolygonPositions, Point3dCollection polygonPositions, UInt32Collection numPolygonPoints, Point3dCollection polygonPoints, EntityColorCollection outlineColors, LinetypeCollection outlineTypes, EntityColorCollection fillColors, TransparencyCollection fillOpacities)
        {
            return true;
        }

        public override bool PolyPolyline(Autodesk.AutoCAD.GraphicsInterface.PolylineCollection polylineCollection)
        {
            return true;
        }

        /// <summary>
        /// Polygons, every polyline overload and polypoints are dropped; a filled polygon is not
        /// triangulated.
        /// </summary>
        public override bool Polygon(Point3dCollection points)
        {
            return true;
        }

        public override bool Polyline(Point3dCollection points, Vector3d normal, nint subEntityMarker)
        {
            return true;
        }

        public override bool Polyline(Autodesk.AutoCAD.GraphicsInterface.Polyline polylineObj)
        {
            return true;
        }

        public override bool Polyline(Autodesk.AutoCAD.DatabaseServices.Polyline value, int fromIndex, int segments)
        {
            return true;
        }

        public override bool Polypoint(Point3dCollection points, Vector3dCollection normals, IntPtrCollection subentityMarkers)
        {
            return true;
        }

        /// <summary>
        /// Clip boundaries are neither applied nor tracked, so a pop has nothing to undo.
        /// </summary>
        public override void PopClipBoundary()
        {

        }

        public override bool PopModelTransform()
        {
            return true;
        }

        public override bool PushClipBoundary(ClipBoundary boundary)
        {
            return true;
        }

        /// <summary>
        /// Pushed model transforms are not kept, so later mesh and shell points are stored
        /// untransformed.
        /// </summary>
        public override bool PushModelTransform(Vector3d normal)
        {
            return true;
        }

        public override bool PushModelTransform(Matrix3d matrix)
        {
            return true;
        }

        /// <summary>
        /// Orientation, position and scale pushes return identity and change nothing.
        /// </summary>
        public override Matrix3d PushOrientationTransform(OrientationBehavior behavior)
        {
            return Matrix3d.Identity;
        }

        public override Matrix3d PushPositionTransform(PositionBehavior behavior, Point3d offset)
        {
            return Matrix3d.Identity;
        }

        public override Matrix3d PushPositionTransform(PositionBehavior behavior, Point2d offset)
        {
            return Matrix3d.Identity;
        }

        public override Matrix3d PushScaleTransform(ScaleBehavior behavior, Point3d extents)
        {
            return Matrix3d.Identity;
        }

        public override Matrix3d PushScaleTransform(ScaleBehavior behavior, Point2d extents)
        {
            return Matrix3d.Identity;
        }

        public override bool Ray(Point3d point1, Point3d point2)
        {
            return true;
        }

        public override bool RowOfDots(int count, Point3d start, Vector3d step)
        {
            return true;
        }

        /// <summary>
        /// Passes the points and face list through unchanged, and AddFaces decodes the face list's
        /// count-then-indexes layout. Edge, face and vertex data are ignored.
        /// </summary>
        public override bool Shell(Point3dCollection points, IntegerCollection faces, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            _collector.AddFaces(points, faces);
            return true;
        }

        /// <summary>
        /// Text is dropped in both forms.
        /// </summary>
        public override bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message)
        {
            return true;
        }

        public override bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle)
        {
            return true;
        }

        /// <summary>
        /// World lines and xlines are dropped.
        /// </summary>
        public override bool WorldLine(Point3d startPoint, Point3d endPoint)
        {
            return true;
        }

        public override bool Xline(Point3d point1, Point3d point2)
        {
            return true;
        }

        /// <summary>
        /// Identity in both directions, matching the untransformed points the collector stores.
        /// </summary>
        public override Matrix3d ModelToWorldTransform
        {
            get
            {
                return Matrix3d.Identity;
            }
        }

        public override Matrix3d WorldToModelTransform
        {
            get
            {
                return Matrix3d.Identity;
            }
        }
    }
}
