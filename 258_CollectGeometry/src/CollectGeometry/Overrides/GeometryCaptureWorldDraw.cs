/*
 * Supplies the draw object for an entity's view-independent drawing, joining one collector to a
 * context, geometry sink and traits object as the viewport version does, but with no viewport.
 * Each read of Geometry first calls AddSubEntity with the current traits, while RawGeometry and
 * SubEntityTraits return the same objects without that call. Deviation, isolines, regen type and
 * the abort and drag flags are fixed, so the output does not depend on the display.
 */
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides
{
    public class GeometryCaptureWorldDraw : WorldDraw
    {
        private Context _context;
        private GeometryCollector _collector;
        private WorldGeometry _geometry;
        private SubEntityTraits _subEntityTraits;

        public GeometryCaptureWorldDraw(GeometryCollector collector)
        {
            _context = new GeometryCaptureContext();
            _collector = collector;
            _geometry = new GeometryCaptureWorldGeometry(_collector);
            _subEntityTraits = new GeometryCaptureSubEntityTraits(_collector);
        }
        public override double Deviation(DeviationType deviationType, Autodesk.AutoCAD.Geometry.Point3d pointOnCurve)
        {
            return 0.5;
        }

        public override int NumberOfIsolines
        {
            get
            {
                return 10;
            }
        }

        public override bool RegenAbort
        {
            get
            {
                return false;
            }
        }

        public override Context Context
        {
            get
            {
                return _context;
            }
        }

        public override RegenType RegenType
        {
            get
            {
                return RegenType.RenderCommand;
            }
        }

        public override bool IsDragging
        {
            get
            {
                return false;
            }
        }

        public override WorldGeometry Geometry
        {
            get
            {
                // Opens or reuses a sub-entity for the traits' current material before the entity
                // can draw into the sink; this runs on every access.
                _collector.AddSubEntity(_subEntityTraits);
                return _geometry;
            }
        }

        public override Autodesk.AutoCAD.GraphicsInterface.Geometry RawGeometry
        {
            get
            {
                return _geometry;
            }
        }

        public override SubEntityTraits SubEntityTraits
        {
            get
            {
                return _subEntityTraits;
            }
        }
    }
}
