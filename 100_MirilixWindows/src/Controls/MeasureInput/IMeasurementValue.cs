/*
 * Contract for a measurement entry holding a float value, read-only text and a unit.
 */
using Mirilix.Windows.Tabs.Measurement;

namespace Mirilix.Windows.Controls.MeasureInput
{
    public interface IMeasurementValue
    {
        float NumericValue { get; set; }
        string Text { get; }
        MeasureUnit Unit { get; set; }
    }   
}
