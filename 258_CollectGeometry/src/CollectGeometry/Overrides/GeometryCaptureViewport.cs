/*
 * Stands in for a real view so that view-dependent drawing gets fixed answers. It reports window
 * and viewport ids of zero, a camera at the origin looking toward (1,1,1), a one-unit device
 * rectangle, and identity for every eye, model and world transform. Perspective is off, and both
 * perspective conversions return their input, so points pass through unchanged.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides
{
    public class GeometryCaptureViewport : Autodesk.AutoCAD.GraphicsInterface.Viewport
    {
        public override int AcadWindowId => 0;

        public override Point3d CameraLocation => new Point3d(0, 0, 0);

        public override Point3d CameraTarget => new Point3d(1, 1, 1);

        public override Vector3d CameraUpVector => new Vector3d(-1, -1, 1);

        public override Extents2d DeviceContextViewportCorners =>
            new Extents2d(0, 0, 1, 1);

        public override Matrix3d EyeToModelTransform => Matrix3d.Identity;

        public override Matrix3d EyeToWorldTransform => Matrix3d.Identity;

        public override FrontAndBackClipping FrontAndBackClipping =>
            new FrontAndBackClipping(false, false, 1e+10, 1e-10);

        public override bool IsPerspective => false;

        public override double LinetypeGenerationCriteria => 0.0;

        public override double LinetypeScaleMultiplier => 1.0;

        public override Matrix3d ModelToEyeTransform => Matrix3d.Identity;

        public override nint ViewportId => System.IntPtr.Zero;

        public override Matrix3d WorldToEyeTransform => Matrix3d.Identity;
        public override Point3d DoInversePerspective(Point3d value)
        {
            return value;
        }

        public override Point3d DoPerspective(Point3d value)
        {
            return value;
        }

        public override Point2d GetNumPixelsInUnitSquare(Point3d givenWorldPoint)
        {
            // Reports one pixel per unit in both directions, whatever point is given.
            return new Point2d(1.0, 1.0);
        }

        /// <summary>
        /// Every layer counts as visible, so no geometry is skipped because of its layer.
        /// </summary>
        public override bool LayerVisible(ObjectId idLayer)
        {
            return true;
        }
    }
}
