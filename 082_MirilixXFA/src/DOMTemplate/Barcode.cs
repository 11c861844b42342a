/*
 * Models a barcode user-interface element as a set of read-only values, each field tagged with the
 * XFA property or element name it corresponds to and exposed through a getter of the same shape.
 * Nothing in the class assigns the fields after initialization, so a getter returns either the
 * initializer value or whatever other code has stored in the field. Both constructors go through
 * the base UserInterfaceElement, the parameterless one with a null parent. The element's border,
 * margin, comb and extras come from that base.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using System;
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMConfig;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("barcode")]
    internal class Barcode : UserInterfaceElement, ILayoutDisplayable
    {
        [XFAXMLProperty("charEncoding")]
        private CData charEncoding;

        [XFAXMLProperty("checksum")]
        private Checksum checksum;

        /// <summary>
        /// Starts as an empty string rather than null, like dataLength, so DataColumnCount and
        /// DataLength return a non-null CData before anything else is stored in them; the other
        /// CData fields start null.
        /// </summary>
        [XFAXMLProperty("dataColumnCount")]
        private CData dataColumnCount = string.Empty;

        [XFAXMLProperty("dataLength")]
        private CData dataLength = string.Empty;
        
        [XFAXMLProperty("dataPrep")]
        private DataPrep dataPrep;

        [XFAXMLProperty("dataRowCount")]
        private CData dataRowCount;

        [XFAXMLProperty("endChar")]
        private CData endChar;

        [XFAXMLProperty("errorCorrectionLevel")]
        private CData errorCorrectionLevel;

        /// <summary>
        /// Defaults to 5 mm, and moduleWidth below to 0.25 mm, both built with explicit units; the
        /// remaining fields have no initializer.
        /// </summary>
        [XFAXMLProperty("moduleHeight")]
        private Measurement moduleHeight = new Measurement(5, MeasurementUnits.mm);

        [XFAXMLProperty("moduleWidth")]
        private Measurement moduleWidth = new Measurement(0.25f, MeasurementUnits.mm);

        [XFAXMLProperty("printCheckDigit")]
        private BinaryValue printCheckDigit;

        [XFAXMLProperty("rowColumnRatio")]
        private CData rowColumnRatio;

        [XFAXMLProperty("startChar")]
        private CData startChar;

        [XFAXMLProperty("textLocation")]
        private TextLocation textLocation;

        [XFAXMLProperty("truncate")]
        private BinaryValue truncate;

        [XFAXMLProperty("type")]
        private CData type;

        [XFAXMLProperty("upsMode")]
        private UpsMode upsMode;

        [XFAXMLProperty("wideNarrowRatio")]
        private CData wideNarrowRatio;

        /// <summary>
        /// Tagged as an XML element rather than a property, unlike every other field of this class.
        /// </summary>
        [XFAXMLElement("encrypt")]
        private Encrypt encrypt;

        public CData CharEncoding
        {
            get { return this.charEncoding; }
        }

        public Checksum Checksum
        {
            get { return this.checksum; }
        }

        public CData DataColumnCount
        {
            get { return this.dataColumnCount; }
        }

        public CData DataLength
        {
            get { return this.dataLength; }
        }

        public DataPrep DataPrep
        {
            get { return this.dataPrep; }
        }
        
        public CData DataRowCount
        {
            get { return this.dataRowCount; }
        }

        public CData EndChar
        {
            get { return this.endChar; }
        }

        public CData ErrorCorrectionLevel
        {
            get { return this.errorCorrectionLevel; }
        }

        public Measurement ModuleHeight
        {
            get { return this.moduleHeight; }
        }

        public Measurement ModuleWidth
        {
            get { return this.moduleWidth; }
        }

        public BinaryValue PrintCheckDigit
        {
            get { return this.printCheckDigit; }
        }

        public CData RowColumnRatio
        {
            get { return this.rowColumnRatio; }
        }

        public CData StartChar
        {
            get { return this.startChar; }
        }

        public TextLocation TextLocation
        {
            get { return this.textLocation; }
        }

        public BinaryValue Truncate
        {
            get { return this.truncate; }
        }

        public CData Type
        {
            get { return this.type; }
        }

        public UpsMode UpsMode
        {
            get { return this.upsMode; }
        }

        public CData WideNarrowRatio
        {
            get { return this.wideNarrowRatio; }
        }

        public Encrypt Encrypt
        {
            get { return this.encrypt; }
        }

        /// <summary>
        /// Reports false, the same value UserInterfaceElement gives, so a barcode stays
        /// unsplittable even if the base value were changed.
        /// </summary>
        public override bool IsSplittable
        {
            get { return false; }
        }

        public Barcode(TemplateElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Chains to the parent constructor with null, so the element starts with no parent.
        /// </summary>
        public Barcode()
            : this(null)
        {
        }
    }
}
