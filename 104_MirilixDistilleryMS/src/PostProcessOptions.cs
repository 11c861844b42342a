/*
 * Holds the post-processing choices as plain properties that mirror the dialog's fields.
 */
namespace Mirilix.DistilleryMS
{
    public class PostProcessOptions
    {
        public PostProcessOptions()
        {
            // All six flags start false; only the version gets a default.
            Version = PDFVersion.v1_5;
        }

        public PDFVersion Version { get; set; }

        public bool ProcessWipeouts { get; set; }

        public bool FixStripedImage { get; set; }

        public bool CombineAdjacentImages { get; set; }

        public bool OptimizeSolidImage { get; set; }

        public bool RemoveTextClipping { get; set; }

        public bool SimplifyClippingPaths { get; set; }
    }
}
