/*
 * Models the XFA defaultUi element as a UserInterfaceElement with no members of its own, created
 * with a parent template element or with none.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("defaultUi")]
    class DefaultUi : UserInterfaceElement
    {
        public DefaultUi( TemplateElement parent ): base( parent ) 
        {
        }
        public DefaultUi() : 
            this( null ) 
        {
        }

    }// end class DefaultUi
}// end namespace
