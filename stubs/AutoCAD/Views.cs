// Stand-in for AutoCAD's views, viewports' lighting, lights, the sun and the home view (Autodesk.AutoCAD.
// DatabaseServices, GraphicsInterface; acdbmgd.dll), and the entity kinds the 3D export tells apart by type:
// AutoCAD is a host program and is not rebuilt. Only the members that the AutoCAD add-ins' 3D export (145's Exporter)
// calls; plain holders that a test (playing the host) fills in the in-memory Database.
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum DrawableType
    {
        Geometry = 0, DistantLight = 1, PointLight = 2, SpotLight = 3, AmbientLight = 4, SolidBackground = 5, GradientBackground = 6,
        ImageBackground = 7, GroundPlaneBackground = 8, Viewport = 9, WebLight = 10, SkyBackground = 11, ImageBasedLightingBackground = 12
    }

    public enum AttenuationType { None = 0, InverseLinear = 1, InverseSquare = 2 }

    /// <summary>The sky of a sun: its glow and the direction the sunlight comes from.</summary>
    public class SkyParameters
    {
        public double GlowIntensity { get; set; } = 1.0;
        public Vector3d SunDirection { get; set; } = Vector3d.ZAxis;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DefaultLightingType { OneDistantLight = 0, TwoDistantLights = 1, BackLighting = 2 }

    /// <summary>What views and viewports share: where the view looks from and at, its size and its user coordinate system.</summary>
    public abstract class AbstractViewTableRecord : SymbolTableRecord
    {
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        public Point3d Target { get; set; }
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; } = 1.0;
        /// <summary>The view's turn about its direction, in radians.</summary>
        public double ViewTwist { get; set; }
        public CoordinateSystem3d Ucs { get; set; } = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
    }

    /// <summary>A model space viewport: its sun and whether the default lighting lights it.</summary>
    public class ViewportTableRecord : AbstractViewTableRecord
    {
        public ObjectId SunId { get; set; }
        public bool DefaultLightingOn { get; set; } = true;
        public DefaultLightingType DefaultLightingType { get; set; }
    }

    public class Sun : DBObject
    {
        public bool IsOn { get; set; } = true;
        public Autodesk.AutoCAD.Colors.Color SunColor { get; set; } = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
        public double Intensity { get; set; } = 1.0;
        public SkyParameters SkyParameters { get; set; } = new SkyParameters();
    }

    public class Light : Entity
    {
        public bool IsOn { get; set; } = true;
        public DrawableType LightType { get; set; } = DrawableType.PointLight;
        public double HotspotAngle { get; set; }
        public Autodesk.AutoCAD.Colors.Color LightColor { get; set; } = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
        public double Intensity { get; set; } = 1.0;
        public AttenuationType AttenuationType { get; set; }
        public Point3d Position { get; set; }
        public Point3d TargetLocation { get; set; }
    }

    /// <summary>The drawing's home view: where the camera stands, what it looks at and which way is up.</summary>
    public class DbHomeView
    {
        public Point3d Eye { get; set; }
        public Point3d Center { get; set; }
        public Vector3d Up { get; set; } = Vector3d.ZAxis;
    }

    public class Camera : Entity { }
    public class Hatch : Entity { }
    public abstract class Dimension : Entity { }
    public class Arc : Curve { }
    public class Polyline2d : Curve { }
}

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A coordinate system: its origin and axes (Z is X cross Y).</summary>
    public struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis) { Origin = origin; Xaxis = xAxis; Yaxis = yAxis; _zAxis = null; }
        /// <summary>The system of a matrix: its Z axis is the matrix's third column, not X cross Y (a scaling keeps its own Z).</summary>
        internal CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis) { Origin = origin; Xaxis = xAxis; Yaxis = yAxis; _zAxis = zAxis; }
        private readonly Vector3d? _zAxis;
        public Point3d Origin { get; }
        public Vector3d Xaxis { get; }
        public Vector3d Yaxis { get; }
        public Vector3d Zaxis => _zAxis ?? Xaxis.CrossProduct(Yaxis);
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>An object's runtime class: here its DXF name.</summary>
    public class RXClass
    {
        public RXClass(string dxfName) { DxfName = dxfName; }
        public string DxfName { get; }
    }
}
