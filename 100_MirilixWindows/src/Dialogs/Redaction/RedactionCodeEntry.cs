namespace Mirilix.Windows.Dialogs.Redaction;

///////////////////////////////////////////////////
// A single code string of a RedactionCodeSet; it
// keeps a back-reference to the set it belongs to.
//
public class RedactionCodeEntry
{
    public RedactionCodeEntry(RedactionCodeSet pParent, string pValue)
    {
        Parent = pParent;
        Value = pValue;
    }

    public RedactionCodeSet Parent { get; }

    public string Value { get; set; }

    /// <summary>
    /// Returns the raw value, so lists that bind to this type display the code itself.
    /// </summary>
    public override string ToString()
    {
        return Value;
    }
}
