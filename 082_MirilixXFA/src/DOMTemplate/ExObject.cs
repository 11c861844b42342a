using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// This element is used to identify object types from data sources which can appear anywhere a subform may be placed.
    /// <para>Element: exObject</para><para>
    /// XFA default name: exObject</para>
    /// </summary>
    [DOMXFAName("exObject")]
    class ExObject : TemplateElement
    {
        /// <summary>
        /// Text value which references an archived set of files that make up a Java applet.
        /// </summary>
        [XFAXMLProperty("archive")]
        private CData archive;

        /// <summary>
        /// Text value which defines the class type of the Java applet object.
        /// </summary>
        [XFAXMLProperty("classId")]
        private CData classId;

        /// <summary>
        /// Text value which defines the base directory for Java applets specified in the object. If the @href is a relative URL, the value of the property is assumed to be relative to the codeBase.
        /// </summary>
        [XFAXMLProperty("codeBase")]
        private CData codeBase;

        /// <summary>
        /// 	Text value which specifies the media type (also known as mime type) for use with the classId Java applets. This element need not be supplied if the content type is specific in the operating system or in the HTTP header.
        /// </summary>
        [XFAXMLProperty("codeType")]
        private CData codeType;

        /// <summary>
        /// Text value that represents additional data capture methods that are not explicitly defined in this specification.
        /// </summary>
        [XFAXMLElement("extras")]
        private Extras extras;

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type boolean.
        /// </summary>
        [XFAXMLChild("boolean")]
        private Children<XFABoolean> booleans = new Children<XFABoolean>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type date.
        /// </summary>
        [XFAXMLChild("date")]
        private Children<XFADate> dates = new Children<XFADate>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type dateTime.
        /// </summary>
        [XFAXMLChild("dateTime")]
        private Children<XFADateTime> dateTimes = new Children<XFADateTime>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type decimal.
        /// </summary>
        [XFAXMLChild("decimal")]
        private Children<XFADecimal> decimals = new Children<XFADecimal>();

        /// <summary>
        /// Embedded exData elements.
        /// </summary>
        [XFAXMLChild("exData")]
        private Children<ExData> exDatas = new Children<ExData>();

        /// <summary>
        /// This element is used to identify object types from data sources which can appear anywhere a subform may be placed.
        /// <para> The exObject element makes it possible to nest representations of a datanode. For example, an exData </para><para>
        /// element with a contentType of "application/pdf" has an exObject similarly marked on one of its child nodes. In 
        /// </para><para>
        /// this example, there is a PDF package reference at the second level that is contained in another PDF package 
        /// </para><para>
        /// reference at the first level. These techniques can be used to create nested PDF packages.
        /// </para>
        /// </summary>
        [XFAXMLChild("exObject")]
        private Children<ExObject> exObjects = new Children<ExObject>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type float.
        /// </summary>
        [XFAXMLChild("float")]
        private Children<XFAFloat> floats = new Children<XFAFloat>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type hexBinary.
        /// </summary>
        [XFAXMLChild("image")]
        private Children<XFAImage> images = new Children<XFAImage>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type integer.
        /// </summary>
        [XFAXMLChild("integer")]
        private Children<Integer> integers = new Children<Integer>();

        /// <summary>
        /// This element is used to identify the contents of an element as a XML Schema type string.
        /// </summary>
        [XFAXMLChild("text")]
        private Children<Text> texts = new Children<Text>();

        /// <summary>
        /// 	This element is used to identify the contents of an element as a XML Schema type time.
        /// </summary>
        [XFAXMLChild("time")]
        private Children<XFATime> times = new Children<XFATime>();

        /// <summary>
        /// Every typed child collection starts empty, so callers may enumerate it without null
        /// checks.
        /// </summary>
        public ExObject(TemplateElement parent) : base(parent) { }
        public ExObject() : this(null) { }

        public CData Archive { get { return archive; } }
        /// <summary>
        /// Holds the classId attribute as raw text.
        /// </summary>
        public CData ClassID { get { return classId; } }
        public CData CodeBase { get { return codeBase; } }
        public CData CodeType { get { return codeType; } }
        public Extras Extras { get { return extras; } }

        public Children<XFABoolean> Booleans { get { return booleans; } }
        public Children<XFADate> Dates { get { return dates; } }
        public Children<XFADateTime> DateTimes { get { return dateTimes; } }
        public Children<XFADecimal> Decimals { get { return decimals; } }
        public Children<ExData> ExDatas { get { return exDatas; } }
        /// <summary>
        /// Nested exObject children allow recursive trees, so walking them needs no fixed depth
        /// limit in this type.
        /// </summary>
        public Children<ExObject> ExObjects { get { return exObjects; } }
        public Children<XFAFloat> XFAFloats { get { return floats; } }
        /// <summary>
        /// Holds the children mapped from image elements.
        /// </summary>
        public Children<XFAImage> Images { get { return images; } }
        public Children<Integer> Integers { get { return integers; } }
        public Children<Text> Texts { get { return texts; } }
        public Children<XFATime> Times { get { return times; } }
    }
}
