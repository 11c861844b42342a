// CustomColumnNumber, CustomColumnFormula and CustomColumnChoice pass it the number format, precision, currency and
// totals flag and read them back in Clone; 189's CustomColumnPDFDataConverter and 066's
// CustomColumnUIStringExtensions/CurrencyValueConverter read them. The two enums hold the names those callers use:
// the currencies are the engine's eleven (034's BSIColumnItemNumeric.BSIColumnItemNumberCurrency, the names stored
// in documents), then Bitcoin (the engine's next) and the others that 066's NumericPropertiesViewModel offers; the
// formats those of CustomColumnUIStringExtensions (Normal, Currency, Percent, in the engine's order Normal, Currency,
// Percentage), then Integer, Fractional and Automatic, which 066's NumericPropertiesViewModel and
// NumericFormatValueConverter offer.
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    /// <summary>
    /// Custom column whose values are numbers shown with a format, a number of decimal places and,
    /// for the Currency format, a currency.
    /// </summary>
    public abstract class ACustomColumnNumeric : ACustomColumn
    {
        public enum NumberFormat
        {
            Normal,
            Currency,
            Percent,
            Integer,
            Fractional,
            Automatic
        }

        public enum Currency
        {
            Deutschmark,
            Dollar,
            Euro,
            Franc,
            Guilder,
            Krona,
            Lira,
            Peseta,
            Pound,
            Wan,
            Yen,
            Bitcoin,
            IndianRupee,
            SwissFrank,
            AustralianDollar,
            CanadianDollar,
            ChineseYuan
        }

        protected ACustomColumnNumeric(string pName,
                                       ColumnType pType,
                                       int pDisplayIndex,
                                       ColumnLoadStatus pLoadStatus,
                                       int pOriginalIndex,
                                       NumberFormat pFormat,
                                       int pPrecision,
                                       Currency pSelectedCurrency,
                                       bool pIncludeInTotals)
            : base(pName, pType, pDisplayIndex, pLoadStatus, pOriginalIndex)
        {
            Format = pFormat;
            Precision = pPrecision;
            SelectedCurrency = pSelectedCurrency;
            IncludeInTotals = pIncludeInTotals;
        }

        public NumberFormat Format { get; }

        /// <summary>
        ///     Number of decimal places
        /// </summary>
        public int Precision { get; }

        /// <summary>
        /// Kept for every format; only the Currency format shows (and 189's converter stores) it.
        /// </summary>
        public Currency SelectedCurrency { get; }

        public bool IncludeInTotals { get; }
    }
}
