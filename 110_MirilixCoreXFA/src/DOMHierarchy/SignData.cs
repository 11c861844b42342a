/*
 * Represents an XFA signData element: an operation enum plus ref and target strings, with filter
 * and manifest child nodes reached by element name. Values come from XML attributes or from a
 * template copy. SerializeRecur writes operation whenever there is no template, and writes each
 * string only when it is set and differs from the template. Scripts can read and write operation
 * and target, while ref is not scriptable here and falls through to the base class.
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
    internal class SignData : XFANode
    {
        public SignDataOperation operation;
        public string _ref;
        public string target;
        public override string className { get => "signData"; }

        public SignData () : base () { }

        public SignData ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        public SignData ( SignData pTemplate ) : base ( pTemplate )
        {
            operation = pTemplate.operation;
            _ref = pTemplate._ref;
            target = pTemplate.target;
        }

        public override XFANode Clone () { return new SignData ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
            XAttribute attr;
  
            // An operation text that matches no member leaves operation at the enum default,
            // because Enum.TryParse sets it on failure.
            if ( ( attr = pElem.Attribute ( "operation" ) ) != null ){ Enum.TryParse ( attr.Value, out operation ); }
            if ( ( attr = pElem.Attribute ( "ref" ) ) != null ) { _ref = attr.Value; }
            if ( ( attr = pElem.Attribute ( "target" ) ) != null ) { target = attr.Value; }
        }

        /// <summary>
        /// Maps the filter and manifest element names to their node types; the Filter and Manifest
        /// getters look them up by the same names.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "filter", typeof ( Filter ) },
            { "manifest", typeof ( Manifest ) }
        };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get => _childPropertyClassKeys; }

        public Filter Filter { get => ( Filter ) GetNode ( "filter" ); }
        public Manifest Manifest { get => ( Manifest ) GetNode ( "manifest" ); }


        public override XElement SerializeRecur ()
        {
            XElement elem = new XElement ( "signData" );

            // The comparison is against a nullable value, so a template that is not a SignData
            // yields null and operation is written.
            if ( TemplateRef == null || ( TemplateRef != null && operation != ( TemplateRef as SignData )?.operation )) { elem.Add (new XAttribute ( "operation" , operation.GetStringValue() )); }
            // Null strings are never written, whatever the template holds.
            if ( _ref != null )
            { 
            if ( TemplateRef == null || _ref != ( TemplateRef as SignData )?._ref ) { elem.Add (new XAttribute ( "ref" , _ref )); }
            }
            
            if ( target != null )
            { 
            if ( TemplateRef == null || target != ( TemplateRef as SignData )?.target ) { elem.Add (new XAttribute ( "target" , target )); }
            }
            

            return SerializeRecur ( elem );
        }

        /// <summary>
        /// ref is not listed, so this class neither reports it nor handles it for scripts.
        /// </summary>
        static List<string> _properties =
        new List<string>
        {
            { "operation" },
            { "target" }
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
                    case "operation":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        // Unknown names throw in Enum.Parse; the catch returns false and operation
                        // stays as it was.
                        operation = (SignDataOperation) Enum.Parse ( typeof ( SignDataOperation ) , JSArgConvert.ToStr ( pValue.JSValue ) );

                        return true;
                    case "target":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        target = JSArgConvert.ToStr ( pValue.JSValue );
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
                    case "operation":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Get not implemented" );
                        // ToString gives the member name, which Enum.Parse in SetXFAProperty
                        // accepts, so a value that has been read can be written back.
                        return new JSXFAVal ( jsXFAType.JSString , operation.ToString () );
                    case "target":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Get not implemented" );
                        return new JSXFAVal ( jsXFAType.JSString , target );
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
