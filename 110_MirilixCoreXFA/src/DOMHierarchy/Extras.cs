/*
 * Models an XFA extras node: a named or transparent container with no attributes of its own. Its
 * allowed children are typed value nodes, exData and nested extras. ApplyXAttributes is empty, so
 * the XElement and clone constructors add nothing beyond the base class work. Scripts see one
 * extra name, "type", which is accepted for get and set but stores and returns no data.
 */
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Extras : XFANode
    {
    // CONST_Extras: Occur / NumericEdit name the child element by it (as Occur.CONST_Occur, Oid.CONST_Oid do)
    public const string CONST_Extras = "extras";
        #region Properties

        public override string className => "extras";

        #endregion

        #region Serialization

        public Extras()
        {
        }

        /// <summary>
        /// The call to ApplyXAttributes has no effect because that method is empty.
        /// </summary>
        public Extras( XElement pElem ) : base( pElem )
        {
            ApplyXAttributes( pElem );
        }

        // Clone contructor
        public Extras( Extras pTemplate ) : base( pTemplate )
        {
        }

        public override bool IsTransparent
        {
            get
            {
                // As in the sibling nodes, a null or empty _name makes the node transparent.
                return string.IsNullOrEmpty(_name);
            }
        }


        public override XFANode Clone()
        {
            // Create an independent copy of this node.
            return new Extras( this );
        }


        public override void ApplyXAttributes( XElement pElem )
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Allows nested extras but, unlike the ExObject map, no exObject children.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>() {
            { "boolean", typeof( XFABoolean ) },
            { "date", typeof( XFADate ) },
            { "dateTime", typeof( XFADateTime ) },
            { "decimal", typeof( XFADecimal ) },
            { "exData", typeof( ExData ) },
            { "extras", typeof( Extras ) },
            { "float", typeof( XFAFloat ) },
            { "image", typeof( XFAImage ) },
            { "integer", typeof( Integer ) },
            { "text", typeof( Text ) },
            { "time", typeof( XFATime ) }
        };

        private static List<string> _properties = new List<string>{ "type" };

        /// <summary>
        /// Only the children map is overridden, so property-child lookup uses the base class's
        /// table.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes { get { return _childrenClassKeys; } }

        #endregion

        #region properties set and gets

        public override List<string> GetProperties()
        {
            List<string> props = new List<string>();
            props.AddRange( _properties );
            props.AddRange( base.GetProperties() );
            return props;
        }

        /// <summary>
        /// Unlike the sibling classes, the base call is inside the try, so exceptions from the base
        /// class are also logged and returned as false.
        /// </summary>
        public override bool SetXFAProperty( string pPropertyName, JSXFAVal pValue )
        {
            try
            {
                switch( pPropertyName )
                {
                    // Returns true without storing anything, so a later get of "type" still gives
                    // an empty value.
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        return true;
                }
                return base.SetXFAProperty( pPropertyName, pValue );
            }
            catch( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " set Exception thrown" );
                return false;
            }
        }

        public override bool IsXFAProperty( string pPropertyName )
        {
            if( _properties.Contains( pPropertyName ) )
                return true;
            else
                return base.IsXFAProperty( pPropertyName );
        }

        public override JSXFAVal GetXFAProperty( string pPropertyName )
        {
            try
            {
                switch( pPropertyName )
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        // Always returns an empty JSXFAVal, whatever was set.
                        return new JSXFAVal();

                    default:
                        return base.GetXFAProperty( pPropertyName );
                }
            }
            catch( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " get Exception thrown" );
                return new JSXFAVal();
            }
        }

        #endregion
    }
}
