/*
 * Supplies the draw object for an entity's viewport-dependent drawing, joining one collector to
 * its own fixed viewport, context, geometry sink and traits object. Reading Geometry first calls
 * AddSubEntity with the current traits, which opens or reuses a sub-entity for whatever material
 * the entity set beforehand. RawGeometry and SubEntityTraits return the same objects without that
 * call. The other members give constant answers: every id is valid, deviation is 0.5, there are
 * ten isolines, and the regen is a render command that is never aborted or dragged.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides
{
    public class GeometryCaptureViewportDraw : ViewportDraw
    {
        private Autodesk.AutoCAD.GraphicsInterface.Viewport _viewport;
        private Context _context;
        private GeometryCollector _collector;
        private ViewportGeometry _geometry;
        private SubEntityTraits _subEntityTraits;

        public GeometryCaptureViewportDraw(GeometryCollector collector)
        {
            _viewport = new GeometryCaptureViewport();
            _context = new GeometryCaptureContext();
            _collector = collector;
            // The geometry sink and the traits object share this collector, so the faces they
            // forward and the material changes they report land in the same sub-entity list.
            _geometry = new GeometryCaptureViewportGeometry(_collector);
            _subEntityTraits = new GeometryCaptureSubEntityTraits(_collector);
        }

        public override bool IsValidId(nint id)
        {
            return true;
        }

        public override double Deviation(DeviationType deviationType, Autodesk.AutoCAD.Geometry.Point3d pointOnCurve)
        {
            return 0.5;
        }

        public override ViewportGeometry Geometry
        {
            get
            {
                // Runs on every access, so the traits must be set before Geometry is read if a new
                // material is to start a new sub-entity.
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

        public override Autodesk.AutoCAD.GraphicsInterface.Context Context
        {
            get
            {
                return _context;
            }
        }

        public override Autodesk.AutoCAD.GraphicsInterface.Viewport Viewport
        {
            get
            {
                return _viewport;
            }
        }

        public override int SequenceNumber
        {
            get
            {
                return 0;
            }
        }

        public override ObjectId ViewportObjectId
        {
            get
            {
                return ObjectId.Null;
            }
        }

        public override bool IsDragging
        {
            get
            {
                return false;
            }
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

        public override RegenType RegenType
        {
            get
            {
                return RegenType.RenderCommand;
            }
        }
    }
}
