/*
 * Models the XFA signature UI element, with a type attribute and optional filter and manifest
 * children kept in fields and exposed as read-only properties. It can be created with a parent
 * template element or without one.
 */
using System;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("signature")]
    class Signature : UserInterfaceElement, ILayoutDisplayable, ISignature
    {

        public Signature( TemplateElement parent ): base( parent ) 
        {
        }
        /// <summary>
        /// Passes a null parent to the other constructor.
        /// </summary>
        public Signature() : 
            this( null ) 
        {
        }

        [XFAXMLProperty( "type" )]
        SignatureSignatureType type;
        public SignatureSignatureType Type 
        { 
            get { return type; } 
        }
        
        [XFAXMLElement("filter")]
        Filter filter;
        public Filter Filter 
        { 
            get { return filter; } 
        }

        [XFAXMLElement("manifest")]
        Manifest manifest;
        public Manifest Manifest 
        { 
            get { return manifest; } 
        }

	}// end class Signature
}// end namespace
