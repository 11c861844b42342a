using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Acrobat should be one of two--Acrobat 7.0 or 8.0
    // V8 is implied to be V7.
    [DOMXFAName("acrobat7")]
    internal class Acrobat7 : ConfigurationElement
    {
        /// <summary>
        /// This is null when &lt;dynamicRender&gt; is absent.
        /// </summary>
        [XFAXMLElement("dynamicRender")] private DynamicRender dynamicRender;

        public Acrobat7(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Acrobat7() : this(null)
        {
        }

        public DynamicRender DynamicRender
        {
            get => dynamicRender;
            // The setter is empty, so assignments are ignored and only the parsed child is kept.
            set
            {
            }
        }
    }
}
