/*
 * Models an XFA exData node. It reads its attributes and content from an XElement, keeps the
 * content as a string in pcdata, writes both back to XML and exposes them to scripts by property
 * name. The XElement constructor runs the base constructor and then ApplyXAttributes, and Clone
 * goes through the copy constructor. SerializeRecur writes an attribute only when it differs from
 * the template node, or from its default when there is no template. A script write to "value" is
 * also passed to the parent container as rawValue when this node sits directly under that
 * container's value node.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class ExData : XFANode
    {
        #region Attributes

        /// <summary>
        /// Decides how ApplyXAttributes reads content: "text/html" keeps markup, "text/xml" gathers
        /// value elements, and anything else takes the plain text.
        /// </summary>
        public string      contentType      = string.Empty;
        public string      href             = string.Empty;
        /// <summary>
        /// -1 means no maximum, and SerializeRecur omits the attribute when there is no template
        /// and the value is still -1.
        /// </summary>
        public int         maxLength        = -1;
        public string      rid              = string.Empty;
        public TransferEncoding transferEncoding = TransferEncoding.none;

        #endregion

        #region Properties

        public override string className => "exData";

        /// <summary>
        /// Holds the content as one string, so for HTML content it is serialized markup rather than
        /// visible text.
        /// </summary>
        private string pcdata;
        public string PCData { get { return pcdata; } set { pcdata = value; } }

        public override string ToString()
        {
            return PCData ?? string.Empty;
        }

        public bool IsRichText
        {
            // The comparison is exact and case-sensitive, so "text/xml" or "Text/HTML" count as
            // not rich text.
            get { return contentType == "text/html"; }
        }


        public override bool IsTransparent
        {
            get
            {
                // Transparency depends only on the name: a null or empty _name makes the node
                // transparent.
                return string.IsNullOrEmpty(_name);
            }
        }

        public override bool IsVariable
        {
            get
            {
                // If we're a child node of Variables then we're a variable.
                return ((parent != null) && (parent.className == "variables"));
            }

        }

        #endregion

        #region Serialization

        public ExData()
        {
        }

        /// <summary>
        /// The base constructor runs first, then attributes and content are read from the same
        /// element.
        /// </summary>
        public ExData( XElement pElem ) : base( pElem )
        {
            ApplyXAttributes( pElem );
        }

        // Clone contructor
        public ExData( ExData pTemplate ) : base( pTemplate )
        {
            contentType      = pTemplate.contentType;
            href             = pTemplate.href;
            maxLength        = pTemplate.maxLength;
            rid              = pTemplate.rid;
            transferEncoding = pTemplate.transferEncoding;
            // All copied fields are strings or value types, and strings are immutable, so the
            // clone can change any field without affecting the template.
            pcdata = pTemplate.PCData;
        }

        public override XFANode Clone()
        {
            // Create an independent copy of this node.
            return new ExData( this );
        }


        public override void ApplyXAttributes( XElement pElem )
        {
            // Receives the parsed number; maxLength changes only on a successful parse, so "abc"
            // keeps the current value (-1 by default).
            int i = 0;

            XAttribute attr = pElem.Attribute( "transferEncoding" );
            if( attr != null )
            {
                // Enum.TryParse is case-sensitive here and also accepts numeric strings; any other
                // text resets the field to none.
                if( !Enum.TryParse( attr.Value, out transferEncoding ) )
                {
                    transferEncoding = TransferEncoding.none; //by default
                }
            }

            attr = pElem.Attribute( "maxLength" );
            if( attr != null )
                if( int.TryParse( attr.Value, NumberStyles.Integer, XFAUtil.NFI, out i ) )
                    maxLength = i;

            if( (attr = pElem.Attribute( "contentType" )) != null )
                contentType = attr.Value;

            if( (attr = pElem.Attribute( "href" )) != null )
                href = attr.Value;

            if( (attr = pElem.Attribute( "rid" )) != null )
                rid = attr.Value;

            // contentType must be read before this point because it picks the branch. For
            // "text/html", only the first child node is kept, e.g. <exData
            // contentType="text/html"><body>Hi</body></exData> gives "<body>Hi</body>". For
            // "text/xml", the text of every value descendant without a namespace is joined with
            // newlines. Otherwise the element's concatenated text is used.
            if( (contentType == "text/html") && (pElem.FirstNode != null) )
                pcdata = pElem.FirstNode.ToString( SaveOptions.DisableFormatting );
            else

            if( (contentType == "text/xml") && (pElem.FirstNode != null) )
                pcdata = string.Join( Environment.NewLine, pElem.Descendants( "value" ).Select( elem => elem.Value ) );
            else
                pcdata = pElem.Value;
        }


        public override XElement SerializeRecur()
        {
            XElement p = new XElement( "exData" );

            // With a template, the attribute is written only when it differs, so a clone with an
            // unchanged contentType omits it. Without a template, it is written only when it is
            // non-empty.
            if( (TemplateRef == null && contentType != string.Empty) || ((TemplateRef != null) && (contentType != (TemplateRef as ExData).contentType)) )
                p.Add( new XAttribute( "contentType", contentType.ToString() ) );

            if( (TemplateRef == null && href != string.Empty) || ((TemplateRef != null) && (href != (TemplateRef as ExData).href)) )
                p.Add( new XAttribute( "href", href.ToString() ) );

            if( (TemplateRef == null && maxLength != -1) || ((TemplateRef != null) && (maxLength != (TemplateRef as ExData).maxLength)) )
                p.Add( new XAttribute( "maxLength", maxLength.ToString() ) );

            if( (TemplateRef == null && rid != string.Empty) || ((TemplateRef != null) && (rid != (TemplateRef as ExData).rid)) )
                p.Add( new XAttribute( "rid", rid.ToString() ) );

            // With no template, transferEncoding is always written, even when it is still none.
            if( (TemplateRef == null) || ((TemplateRef != null) && (transferEncoding != (TemplateRef as ExData).transferEncoding)) )
                p.Add( new XAttribute( "transferEncoding", transferEncoding.GetStringValue() ) );

            try
            {
                // XElement.Parse needs exactly one root element, so "<p>x</p>" becomes a child
                // element, while plain text such as "Hello" throws and is handled by the catch.
                // Empty own content falls back to the template's content.
                if( !string.IsNullOrEmpty( pcdata ) )
                {
                    p.Add( XElement.Parse( pcdata.ToString() ) );
                }
                else if( TemplateRef != null && (TemplateRef as ExData).pcdata != null && !string.IsNullOrEmpty( (TemplateRef as ExData).pcdata.ToString() ) )
                {
                    p.Add( XElement.Parse( (TemplateRef as ExData).pcdata.ToString() ) );
                }
            }
            catch( Exception )
            {
                // Content that is not well-formed XML is written as text of the element instead,
                // so XML escapes its special characters.
                p.Value = !string.IsNullOrEmpty( pcdata ) ? pcdata : (TemplateRef as ExData).pcdata;
            }

            return SerializeRecur( p );
        }
        #endregion

        #region Properties

        /// <summary>
        /// Names reported to scripts. "{default}" is listed, but the getter and setter below only
        /// log for it.
        /// </summary>
        private static List<string> _properties = new List<string> {"{default}", "contentType", "href", "maxLength", "transferEncoding", "value"};

        #endregion

        #region properties set and gets

        /// <summary>
        /// Own names come first, then the base names; duplicates are not removed.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> props = new List<string>();
            props.AddRange( _properties );
            props.AddRange( base.GetProperties() );
            return props;
        }

        /// <summary>
        /// An exception in any case, such as int.Parse("abc") for maxLength or an unknown enum
        /// name, is logged and gives false with the field unchanged. Names not handled here go to
        /// the base class, outside the try.
        /// </summary>
        public override bool SetXFAProperty( string pPropertyName, JSXFAVal pValue )
        {
            try
            {
                switch( pPropertyName )
                {
                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " set invalid" );
                        return true;

                    case "value":
                        PCData = pValue.JSValue.ToStr();
                        // True only when this node's parent is the container's value child, i.e.
                        // the exData sits directly under the field's value node.
                        if( ParentContainer != null && ParentContainer.GetNode("value") == parent )
                            ParentContainer.SetXFAProperty( "rawValue", pValue ); // Reflect back to our parent
                        return true;

                    case "contentType":
                        contentType = pValue.JSValue.ToStr();
                        if( ParentContainer != null )
                            ParentContainer.TriggerPropertyChangeEvent();
                        return true;

                    case "href":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        href = pValue.JSValue.ToStr();
                        return true;

                    case "maxLength":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        maxLength = int.Parse( pValue.JSValue.ToStr(), XFAUtil.NFI );
                        if( ParentContainer != null )
                            ParentContainer.TriggerPropertyChangeEvent();
                        return true;

                    case "transferEncoding":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Set not implemented" );
                        // Enum.Parse is case-sensitive and throws on unknown names, which the
                        // catch turns into false.
                        transferEncoding = (TransferEncoding)Enum.Parse( typeof( TransferEncoding ), pValue.JSValue.ToStr() );
                        if( ParentContainer != null )
                            ParentContainer.TriggerPropertyChangeEvent();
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

        public override JSXFAVal GetXFAProperty( string pPropertyName )
        {
            try
            {
                switch( pPropertyName )
                {
                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " not gettable" );
                        return new JSXFAVal();

                    case "value":
                        // Only value and maxLength reads register this node with XFARoot; the
                        // other properties are returned without registering.
                        XFARoot.RegisterDependency( this );
                        return new JSXFAVal( jsXFAType.JSString, pcdata);

                    case "contentType":
                        return new JSXFAVal( jsXFAType.JSString, contentType );

                    case "href":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, href );

                    case "maxLength":
                        XFARoot.RegisterDependency( this );
                        // Returned as a string, e.g. "-1" when no maximum is set.
                        return new JSXFAVal( jsXFAType.JSString, maxLength.ToString() );

                    case "transferEncoding":
                        LOG_DEBUG_SCRIPTING_MSG( pPropertyName + " Get not implemented" );
                        return new JSXFAVal( jsXFAType.JSString, transferEncoding.ToString() );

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
