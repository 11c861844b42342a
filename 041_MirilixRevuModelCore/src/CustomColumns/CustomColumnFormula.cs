/*
 * Describes a formula custom column: the constructor fixes the type to ColumnType.Formula, hands
 * formatting, decimal places, currency and the totals flag to the numeric base, and keeps the
 * expression text itself.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    public class CustomColumnFormula : ACustomColumnNumeric
    {
        /// <summary>
        /// pDecimalPlaces and pCurrencySymbol go into the base slots that Clone reads back as
        /// Precision and SelectedCurrency, so a copy keeps the same formatting.
        /// </summary>
        public CustomColumnFormula(string pName,
                                   int pDisplayOrder,
                                   ColumnLoadStatus pLoadStatus,
                                   int pOriginalIndex,
                                   NumberFormat pFormat,
                                   int pDecimalPlaces,
                                   Currency pCurrencySymbol,
                                   bool pIncludeInTotals,
                                   string pExpression)
            : base(pName,
                   ColumnType.Formula,
                   pDisplayOrder,
                   pLoadStatus,
                   pOriginalIndex,
                   pFormat,
                   pDecimalPlaces,
                   pCurrencySymbol,
                   pIncludeInTotals)
        {
            Expression = pExpression;
        }

        /// <summary>
        /// Stored as given with no parsing or validation here; null or empty text passes straight
        /// through.
        /// </summary>
        public string Expression { get; }

        public override ICustomColumn Clone()
        {
            return new CustomColumnFormula(Name,
                                           DisplayIndex,
                                           LoadStatus,
                                           OriginalIndex,
                                           Format,
                                           Precision,
                                           SelectedCurrency,
                                           IncludeInTotals,
                                           Expression);
        }
    }
}
