/*
 * Represents an XFA signature element whose type attribute is mapped to SignatureSignatureType,
 * with border, extras, filter, manifest and margin child nodes reached by name. ValidateDOM adds a
 * default margin when none is present. There are no scripting overrides, so all property access
 * goes to the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Signature : XFANode
    {
        public SignatureSignatureType type;
        public override string className { get => "signature"; }

        public Signature () : base () { }

        public Signature ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        public Signature ( Signature pTemplate ) : base ( pTemplate )
        {
            type = pTemplate.type;
        }

        public override XFANode Clone () { return new Signature ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
            XAttribute attr;

            if ( ( attr = pElem.Attribute ( "type" ) ) != null )
            {
                // The attribute values contain dots, so they are matched as literal strings rather
                // than through Enum.TryParse. Any other value leaves type unchanged.
                if ( attr.Value == "PDF1.3" ) { type = SignatureSignatureType.PDF1_3; }
                else if ( attr.Value == "PDF1.6" ) { type = SignatureSignatureType.PDF1_6; }
            }
        }

        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "border", typeof ( Border ) },
            { "extras", typeof ( Extras ) },
            { "filter", typeof ( Filter ) },
            { "manifest", typeof ( Manifest ) },
            { "margin", typeof ( Margin ) }
        };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get => _childPropertyClassKeys; }

        public Border Border { get => ( Border ) GetNode ( "border" ); }
        public Extras Extras { get => ( Extras ) GetNode ( "extras" ); }
        public Filter Filter { get => ( Filter ) GetNode ( "filter" ); }
        public Manifest Manifest { get => ( Manifest ) GetNode ( "manifest" ); }
        public Margin Margin { get => ( Margin ) GetNode ( "margin" ); }


        public override XElement SerializeRecur ()
        {
            XElement elem = new XElement ( "signature" );

            // Without a template, type is always written; with one, it is written only when it
            // differs.
            if ( TemplateRef == null || ( TemplateRef != null && type != ( TemplateRef as Signature ).type )) { elem.Add (new XAttribute ( "type" , type.GetStringValue() )); }

            

            return SerializeRecur ( elem );
        }

        public override void ValidateDOM ()
        {
            // A missing margin is added before the loop that validates each child.
            if ( Margin == null ) { nodes.append ( new Margin () ); }
            foreach ( var child in XFANodes ) { child.ValidateDOM (); }
        }
    }
}
