/*
 * Models an XFA execute node with a connection string and two enum attributes, executeType and
 * runAt. Attributes are read from XML by name, copied by the clone constructor and serialized
 * against a template. The enums are written with GetStringValue but returned to scripts with
 * ToString. Script reads and writes of the three names are handled here; every other name goes to
 * the base class.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Execute : XFANode
    {
        #region Attributes

        public string      connection;
        /// <summary>
        /// Until an attribute is parsed, both enums hold their zero value.
        /// </summary>
        public ExecuteType executeType;
        public Runat       runAt;

        public override string className => "execute";

        #endregion

        #region Serialization

        public Execute()
        {
        }

        public Execute( XElement pElem ) : base( pElem )
        {
            // The base constructor runs first, then the attributes are read from the same element.
            ApplyXAttributes( pElem );
        }

        // Clone contructor
        public Execute( Execute pTemplate ) : base( pTemplate )
        {
            connection       = pTemplate.connection;
            executeType      = pTemplate.executeType;
            runAt            = pTemplate.runAt;
        }

        public override XFANode Clone()
        {
            // Create an independent copy of this node.
            return new Execute( this );
        }

        public override void ApplyXAttributes( XElement pElem )
        {
            XAttribute attr = null;

            // On failure, Enum.TryParse sets the out parameter to default, so an unrecognized
            // value resets executeType to zero rather than keeping the old value; runAt behaves
            // the same way.
            if( (attr = pElem.Attribute( "executeType" )) != null )
                Enum.TryParse( attr.Value, out executeType );

            if( (attr = pElem.Attribute( "runAt" )) != null )
                Enum.TryParse( attr.Value, out runAt );

            if( (attr = pElem.Attribute( "connection" )) != null )
                connection = attr.Value;
        }

        public override XElement SerializeRecur()
        {
            XElement p = new XElement( "execute" );

            // connection is written only when non-null and, with a template, only when it differs.
            if( connection != null )
                if( (TemplateRef == null) || ((TemplateRef != null) && (connection != (TemplateRef as Execute)?.connection)) )
                    p.Add( new XAttribute( "connection", connection ) );

            // The enums have no null state, so without a template they are always written, even at
            // their zero value. With a template they are compared through ?., which lifts the
            // comparison to nullable.
            if( (TemplateRef == null) || ((TemplateRef != null) && (executeType != (TemplateRef as Execute)?.executeType)) )
                p.Add( new XAttribute( "executeType", executeType.GetStringValue() ) );

            if( (TemplateRef == null) || ((TemplateRef != null) && (runAt != (TemplateRef as Execute)?.runAt)) )
                p.Add( new XAttribute( "runAt", runAt.GetStringValue() ) );

            return SerializeRecur( p );
        }
        #endregion

        #region Properties

        private static List<string> _properties = new List<string> {"connection", "executeType", "runAt"};

        #endregion

        #region properties set and gets

        public override List<string> GetProperties()
        {
            List<string> props = new List<string>();
            props.AddRange( _properties );
            props.AddRange( base.GetProperties() );
            return props;
        }

        public override bool SetXFAProperty( string pPropertyName, JSXFAVal pValue )
        {
            try
            {
                switch( pPropertyName )
                {
                    case "connection":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        connection = pValue.JSValue.ToStr();
                        return true;

                    case "executeType":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        // Enum.Parse throws on unknown or wrongly cased names, and the catch below
                        // returns false with the field unchanged.
                        executeType = (ExecuteType)Enum.Parse( typeof( ExecuteType ), pValue.JSValue.ToStr() );
                        return true;

                    case "runAt":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        runAt = (Runat)Enum.Parse( typeof( Runat ), pValue.JSValue.ToStr() );
                        return true;
                }
            }
            catch( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " set Exception thrown" );
                return false;
            }
            // Unhandled names go to the base class outside the try, so exceptions from there
            // propagate.
            return base.SetXFAProperty( pPropertyName, pValue );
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
                    case "connection":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, connection );

                    case "executeType":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        // Returns the enum member name from ToString, not the GetStringValue text
                        // used in serialization.
                        return new JSXFAVal( jsXFAType.JSString, executeType.ToString() );

                    case "runAt":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, runAt.ToString() );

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
