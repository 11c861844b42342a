/*
 * Describes a number custom column with an optional default, minimum and maximum. The constructor
 * fixes the type to ColumnType.Number and forwards formatting, precision, currency and the totals
 * flag to the numeric base. Each of the three settings is a pair of a Has flag and a float, and
 * Clone passes all six back into the constructor so a copy keeps the same flags and values.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    public class CustomColumnNumber : ACustomColumnNumeric
    {
        public CustomColumnNumber(
            string pName,
            int pDisplayIndex,
            ColumnLoadStatus pLoadStatus,
            int pOriginalIndex,
            NumberFormat pFormat,
            int pPrecision,
            Currency pSelectedCurrency,
            bool pIncludeInTotals,
            bool pHasDefault,
            float pDefaultValue,
            bool pHasMin,
            float pMin,
            bool pHasMax,
            float pMax)
            : base(pName,
                   ColumnType.Number,
                   pDisplayIndex,
                   pLoadStatus,
                   pOriginalIndex,
                   pFormat,
                   pPrecision,
                   pSelectedCurrency,
                   pIncludeInTotals)
        {
            // A Has flag stays false unless its argument is true, which gives the same result as
            // assigning the argument directly.
            if (pHasDefault)
            {
                HasDefault = true;
            }
            // The value is stored even when its flag is false, so a reader should check
            // HasDefault, HasMin or HasMax before using DefaultValue, Min or Max.
            DefaultValue = pDefaultValue;
            if (pHasMin)
            {
                HasMin = true;
            }

            Min = pMin;
            if (pHasMax)
            {
                HasMax = true;
            }

            // Min and Max are not compared here, nor is DefaultValue checked against them; for
            // example Min 10 with Max 5 is kept as given.
            Max = pMax;
        }

        /// <summary>
        ///     Default value of the number column
        /// </summary>
        public bool HasDefault { get; }

        public float DefaultValue { get; }

        /// <summary>
        ///     Minimum value of the number column
        /// </summary>
        public bool HasMin { get; }

        public float Min { get; }

        /// <summary>
        ///     Maximum value of the number column
        /// </summary>
        public bool HasMax { get; }

        public float Max { get; }

        public override ICustomColumn Clone()
        {
            return new CustomColumnNumber(Name,
                                          DisplayIndex,
                                          LoadStatus,
                                          OriginalIndex,
                                          Format,
                                          Precision,
                                          SelectedCurrency,
                                          IncludeInTotals,
                                          HasDefault,
                                          DefaultValue,
                                          HasMin,
                                          Min,
                                          HasMax,
                                          Max);
        }
    }
}
