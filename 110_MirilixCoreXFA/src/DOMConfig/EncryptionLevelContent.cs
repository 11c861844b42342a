using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Two key sizes named _40bit and _128bit because identifiers cannot start with digits.
    /// unknown, which is 0, carries no XFAXMLEnum string.
    /// </summary>
    public enum EncryptionLevelContent
    {
        unknown,
        [XFAXMLEnum("40bit")]
        _40bit,
        [XFAXMLEnum("128bit")]
        _128bit
    }
}
