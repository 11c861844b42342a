/*
 * Represents a labelPrinter element with four sub-elements: batch output format, label flipping,
 * font settings and an xdc entry. It uses the same BatchOutput, FontInfo and Xdc types that Pcl
 * holds.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <labelPrinter>
    internal class LabelPrinter : ConfigurationElement
    {
        [XFAXMLElement("batchOutput")] private BatchOutput batchOutput;

        /// <summary>
        /// FlipLabel reads its text as a FlipLableContent enum value through its base class.
        /// </summary>
        [XFAXMLElement("flipLabel")] private FlipLabel flipLabel;

        [XFAXMLElement("fontInfo")] private FontInfo fontInfo;

        [XFAXMLElement("xdc")] private Xdc xdc;

        public LabelPrinter(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public LabelPrinter() : this(null)
        {
        }

        public BatchOutput BatchOutput
        {
            get => batchOutput;
        }

        public FlipLabel FlipLabel
        {
            get => flipLabel;
        }

        public FontInfo FontInfo
        {
            get => fontInfo;
        }

        public Xdc Xdc
        {
            get => xdc;
        }
    }
}
