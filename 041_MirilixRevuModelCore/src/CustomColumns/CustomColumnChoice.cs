/*
 * Describes a choice custom column whose cells pick from a ChoiceItemCollection. The constructor
 * fixes the type to ColumnType.Choice, forwards the number formatting settings to the numeric
 * base, and keeps the item collection and the custom-text flag itself. Clone gives the copy its
 * own item collection, so adding, removing or sorting items in one column's list leaves the
 * other's alone.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    public class CustomColumnChoice : ACustomColumnNumeric
    {
        /// <summary>
        /// The base receives false in the slot where the formula and number columns pass their
        /// include-in-totals flag, so a choice column never supplies true there.
        /// </summary>
        public CustomColumnChoice(string pName,
                                  int pDisplayIndex,
                                  ColumnLoadStatus pLoadStatus,
                                  int pOriginalIndex,
                                  NumberFormat pFormat,
                                  int pPrecision,
                                  Currency pSelectedCurrency,
                                  ChoiceItemCollection pChoiceItems,
                                  bool pAllowCustomText)
            : base(pName,
                   ColumnType.Choice,
                   pDisplayIndex,
                   pLoadStatus,
                   pOriginalIndex,
                   pFormat,
                   pPrecision,
                   pSelectedCurrency,
                   false)
        {
            // The collection is kept by reference, so later changes the caller makes to it show up
            // in this column.
            ChoiceItems = pChoiceItems;
            AllowCustomText = pAllowCustomText;
        }

        /// <summary>
        ///     The choice items of the custom column
        /// </summary>
        public ChoiceItemCollection ChoiceItems { get; }

        /// <summary>
        /// Whether the custom column can hold values other than the options defined in ChoiceItems
        /// </summary>
        public bool AllowCustomText { get; }

        public override ICustomColumn Clone()
        {
            return new CustomColumnChoice(Name,
                                          DisplayIndex,
                                          LoadStatus,
                                          OriginalIndex,
                                          Format,
                                          Precision,
                                          SelectedCurrency,
                                          ChoiceItems.Clone(),
                                          AllowCustomText);
        }
    }
}
