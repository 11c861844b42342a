/*
 * Template element named "appearanceFilter" with one read-only "type" property that stays null
 * until assigned; the parameterless constructor creates it with no parent.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.XMLSchema;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("appearanceFilter")]
    class AppearanceFilter : TemplateElement
    {
        [XFAXMLProperty("type")]
        OptionlRequired type = null;
        public OptionlRequired Type
        {
            get { return type; }
        }

        public AppearanceFilter( Container parent ) : base( parent )
        {
        }

        public AppearanceFilter() : this( null )
        {
        }
    }
}
