/*
 * Holds the traits the entity sets while drawing as plain properties, so
 * GeometryCollector.AddSubEntity can later read Material and TrueColor from them. Only Mapper has
 * a side effect: setting it stores the value and at once pushes its projection and transform into
 * the collector's newest sub-entity. The selection marker is stored but not read anywhere in this
 * class.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides
{
    public class GeometryCaptureSubEntityTraits : SubEntityTraits
    {
        private nint _markerId;
        private Mapper _mapper;

        private GeometryCollector _collector;
        public GeometryCaptureSubEntityTraits(GeometryCollector collector) : base()
        {
            _collector = collector;
        }

        public override void SetSelectionMarker(nint markerId)
        {
            _markerId = markerId;
        }

        public override short Color { get; set; }
        public override int DrawFlags { get; set; }
        public override Fill Fill { get; set; }
        public override FillType FillType { get; set; }
        public override ObjectId Layer { get; set; }
        public override ObjectId LineType { get; set; }
        public override double LineTypeScale { get; set; }
        public override Autodesk.AutoCAD.DatabaseServices.LineWeight LineWeight { get; set; }

        public override Mapper Mapper
        {
	        get => _mapper;
	        // A mapper set before any sub-entity exists is kept here but changes nothing in the
	        // collector.
	        set
	        {
		        _mapper = value;
		        _collector.SetMapper(_mapper);
	        }
        }

        public override ObjectId Material { get; set; }
        public override PlotStyleDescriptor PlotStyleDescriptor { get; set; }
        public override bool Sectionable { get; set; }
        public override bool SelectionOnlyGeometry { get; set; }
        public override ShadowFlags ShadowFlags { get; set; }
        public override double Thickness { get; set; }
        public override Transparency Transparency { get; set; }
        public override EntityColor TrueColor { get; set; }
        public override ObjectId VisualStyle { get; set; }
    }
}
