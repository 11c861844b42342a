// DecimalValue and FootAndInchValue of this part implement it over Mirilix.Types.Core.Measurements.MeasureUnit
// and MeasureParser returns it; 100's markup list cell (TLSubItemMeasure) and custom filter box
// (CustomNumberControl) read NumericValue.
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Core.Application
{
    public interface IMeasurementValue
    {
        float NumericValue { get; set; }
        string Text { get; }
        MeasureUnit Unit { get; set; }
    }
}
