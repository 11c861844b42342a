using System;

namespace Mirilix.Core.Utilities.Office
{
    /// <summary>
    /// CompleteDataItem represents a single databar's complete data
    /// </summary>
    public class CompleteDataItem
    {
        /// <summary>
        /// CompleteDataItem constructor
        /// </summary>
        /// <param name="decData"></param>
        /// <param name="errorMsg"></param>
        /// <param name="units"></param>
        /// <param name="quantity"></param>
        public CompleteDataItem(decimal decData, string errorMsg, string units, int quantity)
        {
            // Values are stored as given; null strings and zero or negative quantities are not
            // checked, so callers must handle them when reading.
            DecimalDataValue = decData;
            ErrorMessage = errorMsg;
            Units = units;
            Quantity = quantity;
        }

        /// <summary>
        /// The decimal value of the databar data
        /// </summary>
        public decimal DecimalDataValue { get; }

        /// <summary>
        /// Any error that has occured
        /// </summary>
        public String ErrorMessage { get; }

        /// <summary>
        /// String representing the Units in which the data is measure
        /// </summary>
        public String Units { get; }

        /// <summary>
        /// The quantity of the databar
        /// </summary>
        public int Quantity { get; }
    }
}
