namespace Mirilix.XFA.DOMData
{
    using Mirilix.XFA.DOMAbstractFactory;
    
    /// <summary>
    /// DataValueSource datatype: whether a data value comes from metadata or data.
    /// </summary>
    public enum DataValueSource
    {
        /// <summary>
        /// The default is metadata, since it is the zero value.
        /// </summary>
        [XFAXMLEnum("metadata")]
        metadata,
        [XFAXMLEnum("data")]
        data
    }

    /// <summary>
    /// NullType datatype.
    /// </summary>
    public enum NullType
    {
        /// <summary>
        /// unknown is last, so the zero value and default is xsi.
        /// </summary>
        [XFAXMLEnum("xsi")]
        xsi,
        [XFAXMLEnum("notxsi")]
        notxsi,
        [XFAXMLEnum("empty")]
        empty,
        [XFAXMLEnum("exclude")]
        exclude,
        [XFAXMLEnum("unknown")]
        unknown
    }
}
