/*
 * Declares locale-set enumerations and pairs each member with a string through XFAXMLEnum.
 * Identifiers are capitalized, and they differ from their strings where a string is a digit or a
 * C# keyword. Each default is the first member, at value 0.
 */
namespace Mirilix.XFA.DOMLocaleSet
{
    using Mirilix.XFA.DOMAbstractFactory;

    /// <summary>
    /// Abbreviated datatype.
    /// </summary>
    public enum Abbr
    {
        /// <summary>
        /// Identifiers cannot start with a digit, so Zero and One stand for "0" and "1"; Zero is
        /// the default.
        /// </summary>
        [XFAXMLEnum("0")]
        Zero,  
        [XFAXMLEnum("1")]
        One
    }

    /// <summary>
    /// CurrencySymbolName datatype.
    /// </summary>
    public enum CurrencySymbolName
    {
        [XFAXMLEnum("symbol")]
        symbol,
        [XFAXMLEnum("isoname")]
        isoname,
        /// <summary>
        /// decimal is a C# keyword, so the member is named _decimal. NumberSymbolName can use
        /// Decimal because a capitalized name is not a keyword.
        /// </summary>
        [XFAXMLEnum("decimal")]
        _decimal
    }
    
    /// <summary>
    /// NameFormat datatype.
    /// </summary>
    public enum NameFormat
    {
        [XFAXMLEnum("full")] 
        Full,
        [XFAXMLEnum("long")] 
        Long,
        [XFAXMLEnum("med")] 
        Med,
        [XFAXMLEnum("short")] 
        Short
    }

    /// <summary>
    /// NumberNameFormat datatype.
    /// </summary>
    public enum NumberNameFormat
    {
        [XFAXMLEnum("numeric")]
        Numeric,
        [XFAXMLEnum("currency")]
        Currency,
        [XFAXMLEnum("percent")]
        Percent,
    }

    /// <summary>
    /// NumberSymbolName datatype.
    /// </summary>
    public enum NumberSymbolName
    {
        [XFAXMLEnum("decimal")]
        Decimal,
        [XFAXMLEnum("grouping")]
        Grouping,
        [XFAXMLEnum("percent")]
        Percent,
        [XFAXMLEnum("minus")]
        Minus,
        [XFAXMLEnum("zero")]
        Zero        
    }
}
