/*
 * Creates AFilterDCT instances from defaults, a color transform value or a parameter dictionary;
 * quality defaults to 75.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;

namespace DradeZa.Dependencies
{
    public interface IFilterDCTFactory
    {
        AFilterDCT CreateFilterDCT();
        AFilterDCT CreateFilterDCT(int pColorTransform);
        AFilterDCT CreateFilterDCT(PDFDictionary pParams, int pQuality = 75);
    }
}
