/*
 * Models the XFA textEdit UI element, reading allowRichText and multiLine as binary values and the
 * horizontal and vertical scroll policies from attributes. Each value is exposed through ITextEdit
 * by forwarding to its public property.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMConfig;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("textEdit")]
    class TextEdit : UserInterfaceElement, ILayoutDisplayable, ITextEdit
    {
        /// <summary>
        /// Either constructor can be used; the parameterless one passes a null parent.
        /// </summary>
        public TextEdit( TemplateElement parent ): base( parent ) 
        {
        }
        public TextEdit() : 
            this( null ) 
        {
        }
        

        [XFAXMLProperty("allowRichText")]
        BinaryValue allowRichText;
        public BinaryValue AllowRichText 
        { 
            get { return allowRichText; } 
        }

        [XFAXMLProperty("multiLine")]
        BinaryValue multiLine;
        public BinaryValue MultiLine 
        { 
            get { return multiLine; } 
        }

        [XFAXMLProperty("hScrollPolicy")]
        ScrollPolicy hScrollPolicy;
        public ScrollPolicy HScrollPolicy 
        { 
            get { return hScrollPolicy; } 
        }

        [XFAXMLProperty("vScrollPolicy")]
        ScrollPolicy vScrollPolicy;
        public ScrollPolicy VScrollPolicy 
        { 
            get { return vScrollPolicy; } 
        }

        /// <summary>
        /// These explicit members forward to the public properties, so both views read the same
        /// fields.
        /// </summary>
        BinaryValue ITextEdit.AllowRichText
        {
            get { return AllowRichText; }
        }

        ScrollPolicy ITextEdit.HScrollPolicy
        {
            get { return HScrollPolicy; }
        }

        BinaryValue ITextEdit.MultiLine
        {
            get { return MultiLine; }
        }

        ScrollPolicy ITextEdit.VScrollPolicy
        {
            get { return VScrollPolicy; }
        }
	}// end class TextEdit
}// end namespace
