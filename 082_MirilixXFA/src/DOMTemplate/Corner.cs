/*
 * Formatting element for "corner" with inverted, join and radius attributes; radius defaults to a
 * zero measurement, while inverted and join stay null until set.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("corner")]
    class Corner : Formatting, ICorner
    {
        [XFAXMLProperty("inverted")]
        Inverted inverted = null;
        public Inverted Inverted { get { return inverted; } }

        [XFAXMLProperty("join")]
        Join join = null;
        public Join Join { get { return join; } }

        [XFAXMLProperty("radius")]
        Measurement radius = (Measurement)0.0f;
        public Measurement Radius { get { return radius; } }

        /// <summary>
        /// The Formatting parent is handed to the base constructor as a TemplateElement.
        /// </summary>
        public Corner( Formatting parent ) : base( (TemplateElement)parent )
        {
        }

        public Corner() : this( (Formatting)null )
        {
        }
    }
}
