using Mirilix.Core.Graphics;

namespace DradeZa.Measurement
{
    /// <summary>
    /// Returns a Measure Model object based on the provided page and point. This Model Object can get all the Measurement units and geometry of this measure markup (if one exists)
    /// </summary>
    public interface IGetMeasureModel
    {
        /// <summary>
        /// Returns a Measure Model object based on the provided page and point. This Model Object can get all the Measurement units and geometry of this measure markup (if one exists)
        /// </summary>
        /// <param name="pPage"> Page </param>
        /// <param name="pPDFPoint"> PDF Point </param>
        /// <returns> Measure or null if none can be found </returns>
        Measure GetMeasure(Page pPage, BBPointF pPDFPoint);
    }
}
