// IPageModel.FindScaleAt returns it; 189's PDFPageModel makes it from a measure's X and Y scales and its precision,
// and 066 reads XScale, YScale and Precision back.
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Structs
{
    public class PageScaleSnapshot
    {
        public PageScaleSnapshot(Scale pXScale, Scale pYScale, APrecision pPrecision)
        {
            XScale = pXScale;
            YScale = pYScale;
            Precision = pPrecision;
        }

        public Scale XScale { get; }
        public Scale YScale { get; }
        public APrecision Precision { get; }
    }
}
