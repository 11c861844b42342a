/*
 * Holds one immutable result: a decimal value with its units, a quantity and an error message, all
 * set through the constructor.
 */
namespace Mirilix.Core.Utilities.Office
{
    public class CompleteDataItem
    {
        public CompleteDataItem(decimal decData, string errorMsg, string units, int quantity)
        {
            DecimalDataValue = decData;
            ErrorMessage = errorMsg;
            Units = units;
            Quantity = quantity;
        }

        public decimal DecimalDataValue { get; }
        public string ErrorMessage { get; }
        public string Units { get; }
        public int Quantity { get; }
    }
}
