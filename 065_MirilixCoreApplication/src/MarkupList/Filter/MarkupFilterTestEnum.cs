namespace Mirilix.Core.Application.MarkupList.Filter
{
    /// <summary>
    /// The test a filter condition makes of a markup's value against its own. The numbers are stored with
    /// saved filters: the text tests keep the markup list's order (each test followed by its negation), the
    /// comparisons follow.
    /// </summary>
    public enum MarkupFilterTestEnum
    {
        Equals,
        NotEquals,
        Contains,
        NotContains,
        BeginsWith,
        NotBeginsWith,
        EndsWith,
        NotEndsWith,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        DateInRange
    }
}
