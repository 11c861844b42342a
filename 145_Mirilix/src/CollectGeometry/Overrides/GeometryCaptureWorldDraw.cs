/*
 * Stands in for AutoCAD's WorldDraw so that an entity's drawing routine sends its geometry to a
 * GeometryCollector instead of the screen. The constructor builds a geometry sink and a sub-entity
 * traits object, and both share the one collector passed in. Each read of Geometry first registers
 * the traits object with the collector and then hands back the shared sink. The remaining
 * properties report fixed answers: a 0.5 deviation, 10 isolines, a render-command regeneration,
 * and no dragging or abort.
 */
using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides {
    public class GeometryCaptureWorldDraw : WorldDraw {
        private Context _context;
        private GeometryCollector _collector;
        private WorldGeometry _geometry;
        private SubEntityTraits _subEntityTraits;

        public GeometryCaptureWorldDraw(GeometryCollector collector) {
            _context = new GeometryCaptureContext();
            _collector = collector;
            _geometry = new GeometryCaptureWorldGeometry(_collector);
            _subEntityTraits = new GeometryCaptureSubEntityTraits(_collector);
        }

        /// <summary>
        /// The same 0.5 tolerance is returned for every deviation type and point, so curves are
        /// tessellated to one fixed tolerance.
        /// </summary>
        public override double Deviation(DeviationType deviationType, Point3d pointOnCurve) => 0.5;

        public override WorldGeometry Geometry {
            get {
                // This runs on every read, so a drawable that reads Geometry twice registers the
                // traits twice. RawGeometry returns the same sink without registering.
                _collector.AddSubEntity(_subEntityTraits);
                return _geometry;
            }
        }

        public override Autodesk.AutoCAD.GraphicsInterface.Geometry RawGeometry => _geometry;
        public override Context Context => _context;
        public override SubEntityTraits SubEntityTraits => _subEntityTraits;
        public override int NumberOfIsolines => 10;
        public override bool RegenAbort => false;
        public override RegenType RegenType => RegenType.RenderCommand;
        public override bool IsDragging => false;
    }
}
