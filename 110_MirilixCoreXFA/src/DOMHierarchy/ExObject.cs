/*
 * Models an XFA exObject node with four string attributes. They are read from XML, copied by the
 * clone constructor, written back when they differ from a template and exposed to scripts. Two
 * static maps tell the base class which element names map to which node types: extras as the
 * property child, and typed values or nested exData and exObject as children. An attribute that
 * was never read or set stays null and is not serialized.
 */
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class ExObject : XFANode
    {
        #region Attributes

        /// <summary>
        /// The string fields stay null until the matching attribute is read or set by script;
        /// SerializeRecur skips null values.
        /// </summary>
        public string      archive;
        public string      classId;
        public string      codeBase;
        public string      codeType;

        public override string className => "exObject";

        #endregion

        #region Serialization

        public ExObject()
        {
        }

        /// <summary>
        /// The base constructor runs first, then the four attributes are read from the same
        /// element.
        /// </summary>
        public ExObject( XElement pElem ) : base( pElem )
        {
            ApplyXAttributes( pElem );
        }

        // Clone contructor
        public ExObject( ExObject pTemplate ) : base( pTemplate )
        {
            archive          = pTemplate.archive;
            classId          = pTemplate.classId;
            codeBase         = pTemplate.codeBase;
            codeType         = pTemplate.codeType;
        }

        public override XFANode Clone()
        {
            // Create an independent copy of this node.
            return new ExObject( this );
        }

        /// <summary>
        /// Only attributes that are present are assigned, so missing ones keep their current value
        /// instead of being reset.
        /// </summary>
        public override void ApplyXAttributes( XElement pElem )
        {
            XAttribute attr = null;

            if( (attr = pElem.Attribute( "archive" )) != null )
                archive = attr.Value;

            if( (attr = pElem.Attribute( "classId" )) != null )
                classId = attr.Value;

            if( (attr = pElem.Attribute( "codeBase" )) != null )
                codeBase = attr.Value;

            if( (attr = pElem.Attribute( "codeType" )) != null )
                codeType = attr.Value;

        }

        /// <summary>
        /// Exposes the static maps, so every ExObject shares the same type tables.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get {return _childPropertyClassKeys;} }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes { get  { return _childrenClassKeys; }}

        public Extras Extras
        {
            get
            {
                // This is a direct cast, so a node returned under "extras" that is not an Extras
                // throws InvalidCastException.
                return (Extras)GetNode( "extras" );
            }
        }

        public override bool IsTransparent
        {
            get
            {
                // Transparency depends only on whether _name is null or empty.
                return string.IsNullOrEmpty(_name);
            }
        }


        public override XElement SerializeRecur()
        {
            XElement p = new XElement( "exObject" );

            // Each attribute is written when non-null, and with a template only when it differs.
            // Because of the ?., a template that is not an ExObject compares as null, so any
            // non-null value is then written.
            if( archive != null )
                if( (TemplateRef == null) || ((TemplateRef != null) && (archive != (TemplateRef as ExObject)?.archive)) )
                    p.Add( new XAttribute( "archive", archive ) );

            if( classId != null )
                if( (TemplateRef == null) || ((TemplateRef != null) && (classId != (TemplateRef as ExObject)?.classId)) )
                    p.Add( new XAttribute( "classId", classId ) );

            if( codeBase != null )
                if( (TemplateRef == null) || ((TemplateRef != null) && (codeBase != (TemplateRef as ExObject)?.codeBase)) )
                    p.Add( new XAttribute( "codeBase", codeBase ) );

            if( codeType != null )
                if( (TemplateRef == null) || ((TemplateRef != null) && (codeType != (TemplateRef as ExObject)?.codeType)) )
                    p.Add( new XAttribute( "codeType", codeType ) );

            return SerializeRecur( p );
        }
        #endregion

        #region Properties
        /// <summary>
        /// extras is the only element allowed as a single property child.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            { "extras", typeof( Extras ) }
        };

        /// <summary>
        /// Includes exObject itself, so objects can nest; unlike the Extras map, it has no extras
        /// entry among the children.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
        {
            { "boolean",   typeof( XFABoolean )   },
            { "date",      typeof( XFADate )      },
            { "dateTime",  typeof( XFADateTime )  },
            { "decimal",   typeof( XFADecimal  )  },
            { "exData",    typeof( ExData    )    },
            { "exObject",  typeof( ExObject  )    },
            { "float",     typeof( XFAFloat )     },
            { "image",     typeof( XFAImage )     },
            { "integer",   typeof( Integer )      },
            { "text",      typeof( Text )         },
            { "time",      typeof( XFATime )      }
        };

        private static List<string> _properties = new List<string> { "archive", "classId", "codeBase", "codeType" };

        #endregion

        #region properties set and gets

        /// <summary>
        /// Own names come first, then the base names.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> props = new List<string>();
            props.AddRange( _properties );
            props.AddRange( base.GetProperties() );
            return props;
        }

        /// <summary>
        /// Each handled name stores the script value as a string after logging a debug message. The
        /// base call sits outside the try, so exceptions it throws are not turned into false here.
        /// </summary>
        public override bool SetXFAProperty( string pPropertyName, JSXFAVal pValue )
        {
            try
            {
                switch( pPropertyName )
                {
                    case "archive":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        archive = pValue.JSValue.ToStr();
                        return true;

                    case "classId":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        classId = pValue.JSValue.ToStr();
                        return true;

                    case "codeBase":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        codeBase = pValue.JSValue.ToStr();
                        return true;

                    case "codeType":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        codeType = pValue.JSValue.ToStr();
                        return true;
                }
            }
            catch( Exception )
            {
                LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " set Exception thrown" );
                return false;
            }
            return base.SetXFAProperty( pPropertyName, pValue );
        }

        public override bool IsXFAProperty( string pPropertyName )
        {
            if( _properties.Contains( pPropertyName ) )
                return true;
            else
                return base.IsXFAProperty( pPropertyName );
        }

        /// <summary>
        /// An unset attribute comes back as a JSString holding null rather than an empty string.
        /// </summary>
        public override JSXFAVal GetXFAProperty( string pPropertyName )
        {
            try
            {
                switch( pPropertyName )
                {
                    case "archive":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, archive );

                    case "classId":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, classId );

                    case "codeBase":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, codeBase );

                    case "codeType":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, codeType );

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
