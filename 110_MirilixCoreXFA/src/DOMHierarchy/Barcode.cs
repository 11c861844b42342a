/*
 * Models an XFA barcode node as a set of public attribute fields, with optional encrypt and extras
 * child property nodes. ApplyXAttributes fills each field from the XElement if the attribute is
 * present. Enum-typed settings go through Enum.TryParse, measurements through the Measurement
 * string constructor, and everything else is stored as the raw string. The copy constructor copies
 * each field for Clone.
 */
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMRoots;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Barcode : XFANode
    {
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>() { { "encrypt", typeof(Encrypt) }, { "extras", typeof(Extras) } };

        public override string className { get { return "barcode"; } }
        public string charEncoding;
        public Checksum checksum;
		/// <summary>
		/// These two start as empty strings, while the other string fields start as null.
		/// </summary>
		public string dataColumnCount = "";
		public string dataLength = "";
        public DataPrep dataPrep;
        public string dataRowCount;
        public string endChar;
        public string errorCorrectionLevel;
        /// <summary>
        /// If the element has no moduleHeight or moduleWidth, the module stays at 5 mm high and
        /// 0.25 mm wide.
        /// </summary>
        public Measurement moduleHeight = new Measurement(5, MeasurementUnits.mm);
        public Measurement moduleWidth = new Measurement(0.25f, MeasurementUnits.mm);
        public BinaryValue printCheckDigit;
        public string rowColumnRatio;
        public string startChar;
        public TextLocation textLocation;
        public BinaryValue truncate;
        public string type;
        public UpsMode upsMode;
        public string wideNarrowRatio;

        public Barcode() { }
        public Barcode(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Barcode(Barcode pBarcode)
            : base(pBarcode)
        {
            // The copy constructor assigns every attribute field from the source barcode.
            charEncoding = pBarcode.charEncoding;
            checksum = pBarcode.checksum;
            dataColumnCount = pBarcode.dataColumnCount;
            dataLength = pBarcode.dataLength;
            dataPrep = pBarcode.dataPrep;
            dataRowCount = pBarcode.dataRowCount;
            endChar = pBarcode.endChar;
            errorCorrectionLevel = pBarcode.errorCorrectionLevel;
            moduleHeight = pBarcode.moduleHeight;
            moduleWidth = pBarcode.moduleWidth;
            printCheckDigit = pBarcode.printCheckDigit;
            rowColumnRatio = pBarcode.rowColumnRatio;
            startChar = pBarcode.startChar;
            textLocation = pBarcode.textLocation;
            truncate = pBarcode.truncate;
            type = pBarcode.type;
            upsMode = pBarcode.upsMode;
            wideNarrowRatio = pBarcode.wideNarrowRatio;
        }

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        public Encrypt Encrypt { get { return (Encrypt)GetNode("encrypt"); } }
        public Extras Extras { get { return (Extras)GetNode("extras"); } }

        public override bool IsSplittable { get { return false; } }
		public override XFANode Clone()
		{
			return new Barcode(this);
		}
		/// <summary>
		/// Enum.TryParse matches names case-sensitively and also accepts numeric strings. When
		/// parsing fails, it sets the field to the enum's default value, so a bad attribute
		/// replaces any earlier value instead of keeping it.
		/// </summary>
		public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute lAttribute = null;
            if ((lAttribute = pElem.Attribute("checksum")) != null)
			{
				// The value gets a leading underscore before matching, so an attribute "X" is
				// looked up as the member "_X".
				System.Enum.TryParse("_" + lAttribute.Value, out this.checksum);
			}
            if ((lAttribute = pElem.Attribute("dataPrep")) != null)
            {
                System.Enum.TryParse(lAttribute.Value, out this.dataPrep);
            }            
            if ((lAttribute = pElem.Attribute("printCheckDigit")) != null)
            {
                System.Enum.TryParse(lAttribute.Value, out this.printCheckDigit);
            }            
            if ((lAttribute = pElem.Attribute("textLocation")) != null)
            {
                System.Enum.TryParse(lAttribute.Value, out this.textLocation);
            }            
            if ((lAttribute = pElem.Attribute("truncate")) != null)
            {
                System.Enum.TryParse(lAttribute.Value, out this.truncate);
            }            
            if ((lAttribute = pElem.Attribute("upsMode")) != null)
            {
                System.Enum.TryParse(lAttribute.Value, out this.upsMode);
            }            
            // The string attributes are stored exactly as written, with no checking.
            if ((lAttribute = pElem.Attribute("charEncoding")) != null)
            {
                this.charEncoding = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("dataColumnCount")) != null)
            {
                this.dataColumnCount = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("dataLength")) != null)
            {
                this.dataLength = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("dataRowCount")) != null)
            {
                this.dataRowCount = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("endChar")) != null)
            {
                this.endChar = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("errorCorrectionLevel")) != null)
            {
                this.errorCorrectionLevel = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("rowColumnRatio")) != null)
            {
                this.rowColumnRatio = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("startChar")) != null)
            {
                this.startChar = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("type")) != null)
            {
                this.type = lAttribute.Value;
            }            
            if ((lAttribute = pElem.Attribute("wideNarrowRatio")) != null)
			{
				this.wideNarrowRatio = lAttribute.Value;
			}
            if ((lAttribute = pElem.Attribute("moduleHeight")) != null)
            {
                // Measurement attributes are parsed from their text by the Measurement string
                // constructor.
                this.moduleHeight = new Measurement(lAttribute.Value);
            }
            if ((lAttribute = pElem.Attribute("moduleWidth")) != null)
            {
                this.moduleWidth = new Measurement(lAttribute.Value);
            }
        }
        public override XElement SerializeRecur()
        {
            var lElement = new XElement("barcode");
            return SerializeRecur(lElement);
        }
    }
}
