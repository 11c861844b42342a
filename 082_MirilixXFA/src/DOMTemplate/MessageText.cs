/*
 * Template element that exposes the inherited content value read-only; the parameterless
 * constructor chains to the other one with a null parent.
 */
namespace Mirilix.XFA.DOMTemplate
{
    internal class MessageText : Mirilix.XFA.DOMTemplate.TemplateElement
    {
        public MessageText(TemplateElement parent) :base(parent) 
        {}

        public MessageText() :  this(null)
        { }

        public Common.CData Content
        {
            get
            {
                return content;
            }
        }
    }
}
