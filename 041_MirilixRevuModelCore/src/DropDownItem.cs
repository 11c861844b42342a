/*
 * Pairs a value with its display label, which ToString returns so list controls show the label.
 */
namespace Mirilix.Revu.Model.Core
{
    public class DropDownItem<T>
    {
        public DropDownItem(T pValue)
        {
            Value = pValue;
            // The label defaults to the value's own ToString, so a null reference-type value
            // throws here.
            DisplayValue = pValue.ToString();
        }
        public DropDownItem(T pValue, string pDisplayValue)
        {
            Value = pValue;
            DisplayValue = pDisplayValue;
        }
        public T Value { get; }

        public string DisplayValue { get; }

        public override string ToString() => DisplayValue;
    }
}
