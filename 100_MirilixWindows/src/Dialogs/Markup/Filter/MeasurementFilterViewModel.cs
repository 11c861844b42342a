using Mirilix.Core.Application;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// A measured value of a column, with its unit and precision.
    /// </summary>
    public class MeasurementFilterViewModel : FilterViewModel
    {
        public MeasurementFilterViewModel(DecimalValue pValue, string pFilterDisplay, bool forceReadOnly)
            : base(pValue, pFilterDisplay, forceReadOnly)
        {
        }

        public DecimalValue Value
        {
            get { return FilterValue as DecimalValue; }
        }
    }
}
