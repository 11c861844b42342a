using System;
using System.Globalization;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// A number value of a column. Without a display text the number is shown in the unit and
    /// precision given, or as it is, followed by the suffix.
    /// </summary>
    public class NumberFilterViewModel : FilterViewModel
    {
        public NumberFilterViewModel(object pFilterValue, string pDisplayText, MeasureUnit pUnit, APrecision pPrecision, string pSuffix, bool forceReadOnly)
            : base(pFilterValue, pDisplayText ?? FormatNumber(pFilterValue, pUnit, pPrecision, pSuffix), forceReadOnly)
        {
        }

        private static string FormatNumber(object pValue, MeasureUnit pUnit, APrecision pPrecision, string pSuffix)
        {
            if (pValue == null)
                return null;

            string text;
            if (pUnit != null && pValue is IConvertible)
                text = pUnit.Format(Convert.ToSingle(pValue, CultureInfo.CurrentCulture), (pPrecision ?? pUnit.Precision).Precision, false);
            else
                text = Convert.ToString(pValue, CultureInfo.CurrentCulture);

            return pSuffix == null ? text : text + pSuffix;
        }
    }
}
