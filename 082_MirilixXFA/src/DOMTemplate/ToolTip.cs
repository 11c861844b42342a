/*
 * Template element for "toolTip" exposing an rid attribute and the inherited text content;
 * IToolTip forwards both, converting the CData rid to a string.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("toolTip")]
    class ToolTip : TemplateElement, IToolTip
    {
        /// <summary>
        /// Public field with no initializer, so it is null until assigned.
        /// </summary>
        [XFAXMLProperty("rid")]
        public CData rid;

        public CData RID { get { return rid; } }

        public string Content { get { return content; } }

        public ToolTip( TemplateElement parent ) : base( parent )
        {
        }

        public ToolTip() : this( (TemplateElement)null )
        {
        }

        string IToolTip.Content
        {
            get
            {
                return Content;
            }
        }

        string IToolTip.RID
        {
            get
            {
                return RID;
            }
        }
    }
}
