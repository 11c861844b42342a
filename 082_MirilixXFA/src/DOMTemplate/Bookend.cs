/*
 * Template element for "bookend" that holds leader and trailer references as CData attributes,
 * both null by default.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("bookend")]
    class Bookend : TemplateElement, IBookend
    {
        [XFAXMLProperty("leader")]
        CData leader = null;
        public CData Leader { get { return leader; } }

        [XFAXMLProperty("trailer")]
        CData trailer = null;
        public CData Trailer { get { return trailer; } }

        public Bookend( TemplateElement parent ) : base( parent )
        {
        }

        public Bookend() : this( (TemplateElement)null )
        {
        }

        /// <summary>
        /// Both interface members return the CData as a string, relying on CData's implicit
        /// conversion to string.
        /// </summary>
        string IBookend.Leader
        {
            get
            {
                return Leader;
            }
        }

        string IBookend.Trailer
        {
            get
            {
                return Trailer;
            }
        }
    }
}
