/*
 * Holds a wizard item, a plot file and a drawing ID together.
 */
namespace SelviDex.Batch
{
    class DeferredBatchWizardData
    {
        public WizardItem WizardItem { get; set; }
        public PlotFileData PlotFile { get; set; }
        public uint CADDrawingID { get; set; }
    }
}
