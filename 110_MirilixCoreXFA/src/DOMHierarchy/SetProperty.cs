/*
 * Represents an XFA setProperty element with three string attributes, connection, ref and target.
 * They are read from XML, copied from a template, and written back only when set and different
 * from the template. Scripts can read and write connection and target. ref is not in the
 * scriptable list, so script access to it falls through to the base class.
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
    internal class SetProperty : XFANode
    {
        public string connection;
        /// <summary>
        /// Maps to the "ref" attribute; ref itself is a C# keyword.
        /// </summary>
        public string _ref;
        public string target;
        public override string className { get => "setProperty"; }

        public SetProperty () : base () { }

        public SetProperty ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        public SetProperty ( SetProperty pTemplate ) : base ( pTemplate )
        {
            connection = pTemplate.connection;
            _ref = pTemplate._ref;
            target = pTemplate.target;
        }

        public override XFANode Clone () { return new SetProperty ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
            XAttribute attr;
  
            if ( ( attr = pElem.Attribute ( "connection" ) ) != null ) { connection = attr.Value; }
            if ( ( attr = pElem.Attribute ( "ref" ) ) != null ) { _ref = attr.Value; }
            if ( ( attr = pElem.Attribute ( "target" ) ) != null ) { target = attr.Value; }
        }
        
        /// <summary>
        /// ref is left out, so GetProperties and IsXFAProperty do not report it.
        /// </summary>
        static List<string> _properties =
        new List<string>
        {
            { "connection" },
            { "target" }
        };

        public override XElement SerializeRecur ()
        {
            XElement elem = new XElement ( "setProperty" );

            
            
            // A null local value is never written, so a null value paired with a non-null template
            // value emits nothing.
            if ( connection != null )
            { 
            // If TemplateRef is not a SetProperty, the ?. yields null and the value is written.
            // With a template connection of "A", a local "A" is omitted and a local "B" is
            // written.
            if ( TemplateRef == null || connection != ( TemplateRef as SetProperty )?.connection ) { elem.Add (new XAttribute ( "connection" , connection )); }
            }
            
            if ( _ref != null )
            { 
            if ( TemplateRef == null || _ref != ( TemplateRef as SetProperty )?._ref ) { elem.Add (new XAttribute ( "ref" , _ref )); }
            }
            
            if ( target != null )
            { 
            if ( TemplateRef == null || target != ( TemplateRef as SetProperty )?.target ) { elem.Add (new XAttribute ( "target" , target )); }
            }
            

            return SerializeRecur ( elem );
        }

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
                    case "connection":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        // Stores the converted string; returning true keeps the base class from
                        // also handling the name.
                        connection = JSArgConvert.ToStr ( pValue.JSValue ); return true;
                    case "target":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Set not implemented" );
                        target = JSArgConvert.ToStr ( pValue.JSValue ); return true;
                    default: break;
                }
            }
            catch ( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " set Exception thrown" );
                return false;
            }
            // Names not handled above, including ref, go to the base class.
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
                    case "connection":
                        LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " Get not implemented" );
                        // Returns the stored string, which is null when the attribute was never
                        // set.
                        return new JSXFAVal ( jsXFAType.JSString , connection );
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
