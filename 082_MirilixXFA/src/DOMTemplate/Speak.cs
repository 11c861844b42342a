/*
 * Template element for "speak" exposing disable, priority and rid attributes plus the element's
 * text from the inherited content field. The ISpeak members forward these, converting RID to a
 * string.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("speak")]
    class Speak : TemplateElement, ISpeak
    {
        /// <summary>
        /// Null until a disable value is assigned, as is priority.
        /// </summary>
        [XFAXMLProperty("disable")]
        BinaryValue disable = null;

        public BinaryValue Disable { get { return disable; } }

        [XFAXMLProperty("priority")]
        Priority priority = null;
        public Priority Priority { get { return priority; } }

        [XFAXMLProperty("rid")]
        public CData rid = null;
        public CData RID { get { return rid; } }

        /// <summary>
        /// content is inherited rather than declared in this class.
        /// </summary>
        public string Content { get { return content; } }

        public Speak( TemplateElement parent ) : base( parent )
        {

        }

        /// <summary>
        /// Passes a null parent through the TemplateElement constructor.
        /// </summary>
        public Speak() : this( (TemplateElement)null )
        {

        }

        string ISpeak.Content
        {
            get
            {
                return Content;
            }
        }

        BinaryValue ISpeak.Disable
        {
            get
            {
                return Disable;
            }
        }

        Priority ISpeak.Priority
        {
            get
            {
                return Priority;
            }
        }

        string ISpeak.RID
        {
            get
            {
                return RID;
            }
        }
    }
}
