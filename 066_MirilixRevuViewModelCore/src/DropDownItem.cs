/*
 * Pairs a value with its display text, and ToString returns that text so anything that formats the
 * item shows it.
 */
namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// Generic Drop Down Item.
    /// </summary>
    public class DropDownItem<T>
    {
        public DropDownItem(T pValue)
        {
            Value = pValue;
            // Falls back to the value's own text; a null reference value throws here.
            DisplayValue = pValue.ToString();
        }

        public DropDownItem(T pValue, string pDisplayValue)
        {
            Value = pValue;
            DisplayValue = pDisplayValue;
        }

        public T Value { get; }

        public string DisplayValue { get; }

        public override string ToString()
        {
            return DisplayValue;
        }
    }
}
