/*
 * Content element holding the parsed PCData and its inner XML. It serves as a nameable,
 * never-transparent item, as its own content holder, and as an IContent that exposes both values
 * as strings. FixedContent is a marker subtype that also implements IFixedContent.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;
    using Interfaces;

    internal class Content : TemplateElement, INameable, IContentHolder, IContent
    {
        [XFAXMLPCData]
        private CData pcData;
        [XFAXMLPCDataInnerXML]
        private CData pcDataInnerXML;

        public CData PCData { get { return pcData; } private set { pcData = value; } }
        public CData PCDataInnerXML { get { return pcDataInnerXML; } private set { pcDataInnerXML = value; } }

        public Content() : base(null) { }

        /// <summary>
        /// Wraps the given string as CData through the explicit conversion.
        /// </summary>
        public Content(string data) : base(null)
        {
            PCData = (CData)data;
        }

        /// <summary>
        /// Calls ToString on PCData directly, unlike IContent.PCData below, which returns null when
        /// no PCData is set.
        /// </summary>
        public override string ToString()
        {
            return PCData.ToString();
        }

        string INameable.Name
        {
            get
            {
                return (string)Name;
            }
        }

        bool INameable.IsTransparent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns itself, so code that asks an IContentHolder for its content handles a bare
        /// Content the same way.
        /// </summary>
        Content IContentHolder.Content
        {
            get
            {
                return this;
            }
        }

        string IContent.PCData
        {
            get
            {
                return PCData == null ? null : PCData.ToString();
            }
        }

        string IContent.PCDataInnerXML
        {
            get
            {
                return (string)PCDataInnerXML;
            }
        }
    }

    internal class FixedContent : Content, IFixedContent
    {
        /// <summary>
        /// base(null) binds to Content(string), the only constructor taking an argument, so PCData
        /// is assigned from a null string through the CData conversion.
        /// </summary>
        public FixedContent() : base(null) { }
    }
}
