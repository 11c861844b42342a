/*
 * Models the XFA format element, which holds an optional picture child and an optional extras
 * child as read-only properties bound by XFAXMLElement attributes.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName( "format" )]
    class Format : RenderingElement
    {
        [XFAXMLElement("picture")]
        Picture picture;
        public Picture Picture
        {
            get 
            { 
                return picture; 
            }
        }

        [XFAXMLElement("extras")]
        Extras extras;
        public Extras Extras
        {
            get
            {
                return extras;
            }
        }
        /// <summary>
        /// Always passes a null parent to the base rendering element.
        /// </summary>
        public Format()
            : base( null )
        {
        }
    }
}
