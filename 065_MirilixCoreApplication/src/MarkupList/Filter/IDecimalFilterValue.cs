namespace Mirilix.Core.Application.MarkupList.Filter
{
    /// <summary>
    /// A filter operand that stands for a decimal value; a condition tests the markups against the value it gives.
    /// </summary>
    public interface IDecimalFilterValue
    {
        DecimalValue GetValue();
    }
}
