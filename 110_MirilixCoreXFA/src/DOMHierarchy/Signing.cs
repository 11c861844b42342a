/*
 * Represents an XFA signing element with an OptionalRequired type and any number of certificate
 * children. The type is parsed from XML or copied from a template. It is written back whenever
 * there is no template, or when it differs from the template's value. Scripts can read and write
 * it, and other names fall through to the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Common;
using System.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Signing : XFANode
    {
        public OptionalRequired type;
        public override string className { get => "signing"; }

        public Signing () : base () { }

        public Signing ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        public Signing ( Signing pTemplate ) : base ( pTemplate )
        {
            type = pTemplate.type;
        }

        public override XFANode Clone () { return new Signing ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
            XAttribute attr;

            // An unrecognised type leaves the enum default, which Enum.TryParse sets on failure.
            if ( ( attr = pElem.Attribute ( "type" ) ) != null ){ Enum.TryParse ( attr.Value, out type ); }
        }

        /// <summary>
        /// Certificates are registered through ChildrenClassTypes rather than
        /// ChildPropertyClassTypes.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            { "certificate", typeof ( Certificate ) }
        };

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes { get => _childrenClassKeys; }

        /// <summary>
        /// Each read returns a new list, so adding or removing entries does not change the node's
        /// children.
        /// </summary>
        public List<Certificate> Certificates { get => GetNodes ( "certificate" ).Cast<Certificate>().ToList(); }

        public override XElement SerializeRecur ()
        {
            XElement elem = new XElement ( "signing" );

            // Without a template, type is always emitted.
            if ( TemplateRef == null || ( TemplateRef != null && type != ( TemplateRef as Signing ).type )) { elem.Add (new XAttribute ( "type" , type.GetStringValue() )); }
            
            return SerializeRecur ( elem );
        }

        static List<string> _properties =
        new List<string>
        {
            { "type" }
        };

        public override List<string> GetProperties ()
        {
            List<string> list = new List<string> ();
            list.AddRange ( _properties );
            list.AddRange ( base.GetProperties () );
            return list;
        }

        public override bool SetXFAProperty ( string pPropertyName , JSXFAVal pValue )
        {
            try
            {
                switch ( pPropertyName )
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        // A value that matches no member throws; the catch logs it and returns
                        // false, leaving type unchanged.
                        type = (OptionalRequired) Enum.Parse ( typeof ( OptionalRequired ) , JSArgConvert.ToStr ( pValue.JSValue ) );
                        return true;
                    default: break;
                }
            }
            catch ( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " set Exception thrown" );
                return false;
            }
            return base.SetXFAProperty ( pPropertyName , pValue );
        }
        public override bool IsXFAProperty ( string pPropertyName )
        {
            if ( _properties.Contains ( pPropertyName ) ) { return true; }
            else { return base.IsXFAProperty ( pPropertyName ); }
        }

        public override JSXFAVal GetXFAProperty ( string pPropertyName )
        {
            try
            {
                switch ( pPropertyName )
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Get not implemented" );
                        // ToString yields the member name, which the setter's Enum.Parse accepts
                        // back.
                        return new JSXFAVal ( jsXFAType.JSString , type.ToString () );
                    default: return base.GetXFAProperty ( pPropertyName );
                }
            }
            catch ( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " get Exception thrown" );
                return new JSXFAVal ( jsXFAType.JSVoid , null );
            }
        }
    }
}
