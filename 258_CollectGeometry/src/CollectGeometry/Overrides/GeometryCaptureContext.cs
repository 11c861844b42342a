/*
 * Fixed draw context that reports the working database and says boundary clipping, plot generation
 * and PostScript output are all off.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry.Overrides
{
    public class GeometryCaptureContext : Context
    {
        public override Database Database => HostApplicationServices.WorkingDatabase;

        public override bool IsBoundaryClipping => false;
        public override bool IsPlotGeneration => false;
        public override bool IsPostScriptOut => false;
    }
}
