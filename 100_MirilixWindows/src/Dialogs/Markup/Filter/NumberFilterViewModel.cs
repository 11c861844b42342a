using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// A number value of a column, shown by its display text.
    /// </summary>
    public class NumberFilterViewModel : FilterViewModel
    {
        public NumberFilterViewModel(object pFilterValue, string pDisplayText, MeasureUnit pUnit, APrecision pPrecision, string pSuffix, bool forceReadOnly)
            : base(pFilterValue, pDisplayText, forceReadOnly)
        {
        }
    }
}
