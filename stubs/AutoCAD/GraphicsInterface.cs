// Stand-in for AutoCAD's Autodesk.AutoCAD.GraphicsInterface (acdbmgd.dll): AutoCAD is a host program and is not
// rebuilt. Only the members that the AutoCAD add-ins call or override: the drawing contexts that an entity's
// WorldDraw/ViewportDraw writes its graphics to. The bases do nothing; the add-in's overrides do the work.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum DeviationType { SurfaceTolerance = 0, ChordTolerance = 1, FacetTolerance = 2, AngleTolerance = 3 }
    public enum RegenType { InvalidRegenType = 0, StandardDisplay = 2, HideOrShadeCommand = 3, RenderCommand = 4, ForExplode = 5, SaveWorldDrawForProxy = 6 }
    public enum ArcType { ArcSimple = 0, ArcSector = 1, ArcChord = 2 }
    public enum TransparencyMode { TransparencyOff = 0, Transparency1Bit = 1, Transparency8Bit = 2 }
    public enum ImageOrg { kBitonal = 1, kPalette = 2, kGray = 3, kRGBA = 4, kBGRA = 5, kARGB = 6, kABGR = 7, kBGR = 8, kRGB = 9 }
    public enum ImageSource { FromDwg = 0, FromOleObject = 1, FromRender = 2 }
    public enum FillType { FillAlways = 1, FillNever = 2 }
    public enum ShadowFlags { ShadowsCastAndReceive = 0, ShadowsDoesNotCast = 1, ShadowsDoesNotReceive = 2, ShadowsIgnore = 3 }
    public enum OrientationBehavior { Free = 0, Screen = 1, Camera = 2 }
    public enum PositionBehavior { Free = 0, Screen = 1, Pixel = 2 }
    public enum ScaleBehavior { Free = 0, ZoomInvariant = 1, Pixel = 2 }
    public enum Projection { InheritProjection = 0, Planar = 1, Box = 2, Cylinder = 3, Sphere = 4 }

    public class Drawable : DisposableWrapper
    {
        /// <summary>The entity draws its view-independent graphics; false asks for ViewportDraw as well.</summary>
        public virtual bool WorldDraw(WorldDraw wd) => true;
        public virtual void ViewportDraw(ViewportDraw vd) { }
    }
    public class Fill { }
    public class PlotStyleDescriptor { }
    public class GdiDrawObject { }
    public class ClipBoundary { }
    public class TextStyle { }
    public class FrontAndBackClipping
    {
        public FrontAndBackClipping(bool clipFront, bool clipBack, double front, double back) { ClipFront = clipFront; ClipBack = clipBack; Front = front; Back = back; }
        public bool ClipFront { get; }
        public bool ClipBack { get; }
        public double Front { get; }
        public double Back { get; }
    }
    public class EdgeData { }
    public class FaceData { }
    public class VertexData { }
    public class ImageBGRA32 { }
    public class Polyline { }
    public class PolylineCollection : List<Polyline> { }
    public class EntityColorCollection : List<EntityColor> { }
    public class LinetypeCollection : List<int> { }
    public class TransparencyCollection : List<Transparency> { }

    /// <summary>The material mapper: how a texture is laid onto a face.</summary>
    public class Mapper
    {
        public Mapper() { Transform = Matrix3d.Identity; }
        public Projection Projection { get; set; } = Projection.Planar;
        public Matrix3d Transform { get; set; }
    }

    public abstract class Geometry { }
    public abstract class Context
    {
        public virtual Database Database { get; }
        public virtual bool IsBoundaryClipping { get; }
        public virtual bool IsPlotGeneration { get; }
        public virtual bool IsPostScriptOut { get; }
    }

    public abstract class SubEntityTraits
    {
        public virtual void SetSelectionMarker(nint markerId) { }
        public virtual short Color { get; set; }
        public virtual int DrawFlags { get; set; }
        public virtual Fill Fill { get; set; }
        public virtual FillType FillType { get; set; }
        public virtual ObjectId Layer { get; set; }
        public virtual ObjectId LineType { get; set; }
        public virtual double LineTypeScale { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.LineWeight LineWeight { get; set; }
        public virtual Mapper Mapper { get; set; }
        public virtual ObjectId Material { get; set; }
        public virtual PlotStyleDescriptor PlotStyleDescriptor { get; set; }
        public virtual bool Sectionable { get; set; }
        public virtual bool SelectionOnlyGeometry { get; set; }
        public virtual ShadowFlags ShadowFlags { get; set; }
        public virtual double Thickness { get; set; }
        public virtual Transparency Transparency { get; set; }
        public virtual EntityColor TrueColor { get; set; }
        public virtual ObjectId VisualStyle { get; set; }
    }

    public abstract class Viewport
    {
        public virtual int AcadWindowId { get; }
        public virtual Point3d CameraLocation { get; }
        public virtual Point3d CameraTarget { get; }
        public virtual Vector3d CameraUpVector { get; }
        public virtual Extents2d DeviceContextViewportCorners { get; }
        public virtual Matrix3d EyeToModelTransform { get; }
        public virtual Matrix3d EyeToWorldTransform { get; }
        public virtual FrontAndBackClipping FrontAndBackClipping { get; }
        public virtual bool IsPerspective { get; }
        public virtual double LinetypeGenerationCriteria { get; }
        public virtual double LinetypeScaleMultiplier { get; }
        public virtual Matrix3d ModelToEyeTransform { get; }
        public virtual nint ViewportId { get; }
        public virtual Matrix3d WorldToEyeTransform { get; }
        public virtual Point3d DoInversePerspective(Point3d value) => default;
        public virtual Point3d DoPerspective(Point3d value) => default;
        public virtual Point2d GetNumPixelsInUnitSquare(Point3d givenWorldPoint) => default;
        public virtual bool LayerVisible(ObjectId idLayer) => default;
    }

    public abstract class ViewportDraw
    {
        public virtual bool IsValidId(nint id) => default;
        public virtual double Deviation(DeviationType deviationType, Autodesk.AutoCAD.Geometry.Point3d pointOnCurve) => default;
        public virtual ViewportGeometry Geometry { get; }
        public virtual Autodesk.AutoCAD.GraphicsInterface.Geometry RawGeometry { get; }
        public virtual SubEntityTraits SubEntityTraits { get; }
        public virtual Autodesk.AutoCAD.GraphicsInterface.Context Context { get; }
        public virtual Autodesk.AutoCAD.GraphicsInterface.Viewport Viewport { get; }
        public virtual int SequenceNumber { get; }
        public virtual ObjectId ViewportObjectId { get; }
        public virtual bool IsDragging { get; }
        public virtual int NumberOfIsolines { get; }
        public virtual bool RegenAbort { get; }
        public virtual RegenType RegenType { get; }
    }

    public abstract class ViewportGeometry : Geometry
    {
        public virtual bool Edge(Curve2dCollection e) => default;
        public virtual bool DeviceContextPolygon(Point3dCollection points) => default;
        public virtual bool DeviceContextPolyline(Point3dCollection points) => default;
        public virtual bool DeviceContextRasterImage(Point3d origin, Vector3d u, Vector3d v, Matrix2d pixel, ObjectId entityId, ImageOrg imageOrg, int imageWidth, int imageHeight, short imageColorDepth, bool transparency, ImageSource source, Vector3d unRotated, ImageOrg originalImage, Matrix2d unRotatedPixel, int unRotatedImageWidth, int unRotatedImageHeight) => default;
        public virtual bool PolygonEye(Point3dCollection points) => default;
        public virtual bool PolylineEye(Point3dCollection points) => default;
        public virtual bool Circle(Point3d center, double radius, Vector3d normal) => default;
        public virtual bool Circle(Point3d firstPoint, Point3d secondPoint, Point3d thirdPoint) => default;
        public virtual bool CircularArc(Point3d center, double radius, Vector3d normal, Vector3d startVector, double sweepAngle, Autodesk.AutoCAD.GraphicsInterface.ArcType arcType) => default;
        public virtual bool CircularArc(Point3d start, Point3d point, Point3d endingPoint, Autodesk.AutoCAD.GraphicsInterface.ArcType arcType) => default;
        public virtual bool Draw(Drawable value) => default;
        public virtual bool EllipticalArc(Point3d center, Vector3d normal, double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads, double tiltDegreeInRads, Autodesk.AutoCAD.GraphicsInterface.ArcType arcType) => default;
        public virtual bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v) => default;
        public virtual bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v, TransparencyMode transparencyMode) => default;
        public virtual bool Mesh(int rows, int columns, Point3dCollection points, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals) => default;
        public virtual bool OwnerDraw(GdiDrawObject gdiDrawObject, Point3d position, Vector3d u, Vector3d v) => default;
        public virtual bool PolyPolygon(UInt32Collection numPolygonPositions, Point3dCollection polygonPositions, UInt32Collection numPolygonPoints, Point3dCollection polygonPoints, EntityColorCollection outlineColors, LinetypeCollection outlineTypes, EntityColorCollection fillColors, TransparencyCollection fillOpacities) => default;
        public virtual bool PolyPolyline(Autodesk.AutoCAD.GraphicsInterface.PolylineCollection polylineCollection) => default;
        public virtual bool Polygon(Point3dCollection points) => default;
        public virtual bool Polyline(Point3dCollection points, Vector3d normal, nint subEntityMarker) => default;
        public virtual bool Polyline(Autodesk.AutoCAD.GraphicsInterface.Polyline polylineObj) => default;
        public virtual bool Polyline(Autodesk.AutoCAD.DatabaseServices.Polyline value, int fromIndex, int segments) => default;
        public virtual bool Polypoint(Point3dCollection points, Vector3dCollection normals, IntPtrCollection subentityMarkers) => default;
        public virtual void PopClipBoundary() { }
        public virtual bool PopModelTransform() => default;
        public virtual bool PushClipBoundary(ClipBoundary boundary) => default;
        public virtual bool PushModelTransform(Vector3d normal) => default;
        public virtual bool PushModelTransform(Matrix3d matrix) => default;
        public virtual Matrix3d PushOrientationTransform(OrientationBehavior behavior) => default;
        public virtual Matrix3d PushPositionTransform(PositionBehavior behavior, Point3d offset) => default;
        public virtual Matrix3d PushPositionTransform(PositionBehavior behavior, Point2d offset) => default;
        public virtual Matrix3d PushScaleTransform(ScaleBehavior behavior, Point3d extents) => default;
        public virtual Matrix3d PushScaleTransform(ScaleBehavior behavior, Point2d extents) => default;
        public virtual bool Ray(Point3d point1, Point3d point2) => default;
        public virtual bool RowOfDots(int count, Point3d start, Vector3d step) => default;
        public virtual bool Shell(Point3dCollection points, IntegerCollection faces, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals) => default;
        public virtual bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message) => default;
        public virtual bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle) => default;
        public virtual bool WorldLine(Point3d startPoint, Point3d endPoint) => default;
        public virtual bool Xline(Point3d point1, Point3d point2) => default;
        public virtual Matrix3d ModelToWorldTransform { get; }
        public virtual Matrix3d WorldToModelTransform { get; }
    }

    public abstract class WorldDraw
    {
        public virtual double Deviation(DeviationType deviationType, Autodesk.AutoCAD.Geometry.Point3d pointOnCurve) => default;
        public virtual int NumberOfIsolines { get; }
        public virtual bool RegenAbort { get; }
        public virtual Context Context { get; }
        public virtual RegenType RegenType { get; }
        public virtual bool IsDragging { get; }
        public virtual WorldGeometry Geometry { get; }
        public virtual Autodesk.AutoCAD.GraphicsInterface.Geometry RawGeometry { get; }
        public virtual SubEntityTraits SubEntityTraits { get; }
    }

    public abstract class WorldGeometry : Geometry
    {
        public virtual bool Edge(Curve2dCollection e) => default;
        public virtual void SetExtents(Extents3d extents) { }
        public virtual void StartAttributesSegment() { }
        public virtual bool Circle(Point3d center, double radius, Vector3d normal) => default;
        public virtual bool Circle(Point3d firstPoint, Point3d secondPoint, Point3d thirdPoint) => default;
        public virtual bool CircularArc(Point3d center, double radius, Vector3d normal, Vector3d startVector, double sweepAngle, ArcType arcType) => default;
        public virtual bool CircularArc(Point3d start, Point3d point, Point3d endingPoint, ArcType arcType) => default;
        public virtual bool Draw(Drawable value) => default;
        public virtual bool EllipticalArc(Point3d center, Vector3d normal, double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads, double tiltDegreeInRads, ArcType arcType) => default;
        public virtual bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v) => default;
        public virtual bool Image(ImageBGRA32 imageSource, Point3d position, Vector3d u, Vector3d v, TransparencyMode transparencyMode) => default;
        public virtual bool Mesh(int rows, int columns, Point3dCollection points, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals) => default;
        public virtual bool OwnerDraw(GdiDrawObject gdiDrawObject, Point3d position, Vector3d u, Vector3d v) => default;
        public virtual bool PolyPolygon(UInt32Collection numPolygonPositions, Point3dCollection polygonPositions, UInt32Collection numPolygonPoints, Point3dCollection polygonPoints, EntityColorCollection outlineColors, LinetypeCollection outlineTypes, EntityColorCollection fillColors, TransparencyCollection fillOpacities) => default;
        public virtual bool PolyPolyline(PolylineCollection polylineCollection) => default;
        public virtual bool Polygon(Point3dCollection points) => default;
        public virtual bool Polyline(Point3dCollection points, Vector3d normal, nint subEntityMarker) => default;
        public virtual bool Polyline(Autodesk.AutoCAD.GraphicsInterface.Polyline polylineObj) => default;
        public virtual bool Polyline(Autodesk.AutoCAD.DatabaseServices.Polyline value, int fromIndex, int segments) => default;
        public virtual bool Polypoint(Point3dCollection points, Vector3dCollection normals, IntPtrCollection subentityMarkers) => default;
        public virtual void PopClipBoundary() { }
        public virtual bool PopModelTransform() => default;
        public virtual bool PushClipBoundary(ClipBoundary boundary) => default;
        public virtual bool PushModelTransform(Vector3d normal) => default;
        public virtual bool PushModelTransform(Matrix3d matrix) => default;
        public virtual Matrix3d PushOrientationTransform(OrientationBehavior behavior) => default;
        public virtual Matrix3d PushPositionTransform(PositionBehavior behavior, Point3d offset) => default;
        public virtual Matrix3d PushPositionTransform(PositionBehavior behavior, Point2d offset) => default;
        public virtual Matrix3d PushScaleTransform(ScaleBehavior behavior, Point3d extents) => default;
        public virtual Matrix3d PushScaleTransform(ScaleBehavior behavior, Point2d extents) => default;
        public virtual bool Ray(Point3d point1, Point3d point2) => default;
        public virtual bool RowOfDots(int count, Point3d start, Vector3d step) => default;
        public virtual bool Shell(Point3dCollection points, IntegerCollection faces, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals) => default;
        public virtual bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message) => default;
        public virtual bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle) => default;
        public virtual bool WorldLine(Point3d startPoint, Point3d endPoint) => default;
        public virtual bool Xline(Point3d point1, Point3d point2) => default;
        public virtual Matrix3d ModelToWorldTransform { get; }
        public virtual Matrix3d WorldToModelTransform { get; }
    }

}
