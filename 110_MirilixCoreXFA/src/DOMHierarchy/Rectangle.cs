/*
 * Models an XFA rectangle node: it reads the hand attribute from XML, copies it from a template
 * when cloned, and writes it back only where it differs from that template. Corner, edge and fill
 * children are reached by element name through the base node lookups. ValidateDOM supplies a
 * default edge and corner when none exist. Scripts read and write hand through GetXFAProperty and
 * SetXFAProperty, and any other name falls through to the base class.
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
    internal class Rectangle : XFANode
    {
        /// <summary>
        /// Public field behind the Hand getter; SerializeRecur compares it with the template's
        /// value to decide whether to emit the attribute.
        /// </summary>
        public Hand hand;
        public override string className { get => "rectangle"; }

        public Rectangle () : base () { }

        public Rectangle ( XElement pElem ) : base ( pElem ) { ApplyXAttributes ( pElem ); }

        /// <summary>
        /// Copy constructor used by Clone; only hand is copied here, and everything else is left to
        /// the base constructor.
        /// </summary>
        public Rectangle ( Rectangle pTemplate ) : base ( pTemplate )
        {
            hand = pTemplate.hand;
        }

        public override XFANode Clone () { return new Rectangle ( this ); }

        public override void ApplyXAttributes ( XElement pElem )
        {
            XAttribute attr;
  
            // Enum.TryParse sets hand to the enum's default value when the text matches no member,
            // so an unrecognised attribute does not keep an earlier value.
            if ( ( attr = pElem.Attribute ( "hand" ) ) != null ){ Enum.TryParse ( attr.Value, out hand ); }
        }

        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "corner", typeof ( Corner ) },
            { "edge", typeof ( Edge ) },
            { "fill", typeof ( Fill ) }
        };

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get => _childPropertyClassKeys; }

        public Hand Hand { get => hand; }
        /// <summary>
        /// Each read builds a new list from the current corner children, so the result is a
        /// snapshot rather than a live view.
        /// </summary>
        public IReadOnlyList<Corner> Corners { get => GetNodes ( "corner" ).Cast<Corner>().ToList(); }
        public IReadOnlyList<Edge> Edges { get => GetNodes ( "edge" ).Cast<Edge>().ToList(); }
        public Fill Fill { get => ( Fill ) GetNode ( "fill" ); }

        public override XElement SerializeRecur ()
        {
            XElement elem = new XElement ( "rectangle" );

            // Without a template, hand is always written; with one, it is written only when it
            // differs, so a local value equal to the template's emits nothing.
            if ( TemplateRef == null || ( TemplateRef != null && hand != ( TemplateRef as Rectangle ).hand )) { elem.Add (new XAttribute ( "hand" , hand.GetStringValue() )); }
            


            return SerializeRecur ( elem );
        }

        public override void ValidateDOM ()
        {
            // Adds a default Edge and Corner only when none exist, and does so before the loop
            // that validates each child.
            if( Edges.Count == 0 ) { nodes.append ( new Edge () ); }
            if( Corners.Count == 0 ) { nodes.append ( new Corner () ); }
            foreach ( var child in XFANodes ) { child.ValidateDOM (); }
        }

        static List<string> _properties =
        new List<string>
        {
            { "hand" }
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
                    case "hand":
                        // Enum.Parse throws for a name that matches no member; the catch then logs
                        // and returns false, leaving hand unchanged. The member names that
                        // GetXFAProperty returns parse back here.
                        hand = ( Hand ) Enum.Parse ( typeof ( Hand ) , JSArgConvert.ToStr ( pValue.JSValue ) );
                        // Notifies the owning container only when one is set.
                        if ( ParentContainer != null ) { ParentContainer.TriggerPropertyChangeEvent (); }
                        return true;
                    default: break;
                }
            }
            catch ( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG ( pPropertyName + " set Exception thrown" );
                return false;
            }
            // Names not handled above are passed to the base class.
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
                    case "hand":
                        return new JSXFAVal ( jsXFAType.JSString , hand.ToString () );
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
