/*
 * Represents a pcl element that groups eight sub-elements: batch output, fonts, jog, medium info,
 * output bin, page offset, staple and xdc. Each is held in a field tagged with its XML name and
 * returned through a property of the same name.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <pcl>
    [DOMXFAName("pcl")]
    internal class Pcl : ConfigurationElement
    {
        /// <summary>
        /// Only batchOutput is private; the other seven fields are public, so they can be set
        /// directly as well as read through their properties.
        /// </summary>
        [XFAXMLElement("batchOutput")] private BatchOutput batchOutput;

        [XFAXMLElement("fontInfo")] public FontInfo fontInfo;

        [XFAXMLElement("jog")] public Jog jog;

        /// <summary>
        /// MediumInfo holds a map of equates; PageOffset holds x and y values that start at "0".
        /// </summary>
        [XFAXMLElement("mediumInfo")] public MediumInfo mediumInfo;

        [XFAXMLElement("outputBin")] public OutputBin outputBin;

        [XFAXMLElement("pageOffset")] public PageOffset pageOffset;

        [XFAXMLElement("staple")] public Staple staple;

        [XFAXMLElement("xdc")] public Xdc xdc;

        public Pcl(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Pcl() : this(null)
        {
        }

        public BatchOutput BatchOutput
        {
            get => batchOutput;
        }

        public FontInfo FontInfo
        {
            get => fontInfo;
        }

        public Jog Jog
        {
            get => jog;
        }

        public MediumInfo MediumInfo
        {
            get => mediumInfo;
            set
            {
            }
        }

        public OutputBin OutputBin
        {
            get => outputBin;
        }

        public PageOffset PageOffset
        {
            get => pageOffset;
        }

        public Staple Staple
        {
            get => staple;
        }

        public Xdc Xdc
        {
            get => xdc;
            set
            {
            }
        }
    }
}
