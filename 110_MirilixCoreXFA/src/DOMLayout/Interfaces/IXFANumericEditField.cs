namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    /// <summary>
    /// A numeric-edit field: a text edit field (single line, plain text) holding a number. It adds
    /// nothing to IXFATextEditField; it marks the field kind.
    /// </summary>
    public interface IXFANumericEditField : IXFATextEditField
    {
    }
}
