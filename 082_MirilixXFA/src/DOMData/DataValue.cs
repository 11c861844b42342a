/*
 * Represents a leaf of the data tree whose string value comes from one of three sources, checked
 * in order. The first is a value assigned in code, the second is the value of a single
 * non-attribute text child, and the third is the XML node's own data value. Null-ness combines
 * that string with the node's kind and its nil attribute. Assigning a value stores it as an
 * override and copies it down to a lone text child. Canonical conversion reads the value, runs it
 * through the picture parser and writes the result back through the same setter.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.XFA.DOMData
{
    [XFAXMLDataSerializable]
    internal class DataValue : XFAData
    {
        private const string defaultContentType1 = "text/plain";
        private const string defaultContentType2 = "";

        /// <summary>
        /// Stays null until Value is assigned, and from then on it takes priority over all XML
        /// content.
        /// </summary>
        private string modifiedValue;

        /// <summary>
        /// As with groups, the child list exists before the base constructor runs and is handed to
        /// the base Children property.
        /// </summary>
        public DataValue( XMLData xmlData, XFAData parent, DataDOM dataDOM )
        : base( xmlData, parent, dataDOM )
        {
            Children = this.children;
        }

        // Data value contains 1 element/text content, and any number of attributes
        // It is possible to have 3 nodes as children which represent the union of an 
        // attribute, an element, and a text node, all with the same name.
        List<DataValue> children = new List<DataValue>();

        /// <summary>
        /// Only an attribute node counts as metadata, and a value with no XML node counts as data.
        /// </summary>
        public DataValueSource Contains
        {
            get
            {
                if ( CorrespondingXMLDOMNode != null )
                {
                    if ( CorrespondingXMLDOMNode.IsAttribute )
                    {
                        return DataValueSource.metadata;
                    }
                }
                return DataValueSource.data;
            }
        }
        public override bool IsAttribute
        {
            get
            {
                return Contains == DataValueSource.metadata;
            }
        }

        // IsNotNull is merely to make debugging easier
        public bool IsNotNull
        {
            get
            {
                return !IsNull;
            }
        }
        /// <summary>
        /// For example, "abc" with nil="true" gives true, and plain "abc" gives false. Whitespace
        /// with nil="false", or with an attribute node (exclude), gives false. Whitespace with no
        /// nil attribute, or with nil="true", falls through and gives true.
        /// </summary>
        public bool IsNull
        {
            get
            {
                Boolean whiteSpaceValue = String.IsNullOrWhiteSpace( Value );
                if ( ! whiteSpaceValue )
                {
                    return this.NullType == NullType.xsi ? true : false;
                }

                if ( whiteSpaceValue )
                {
                    if( this.NullType == NullType.notxsi || this.NullType == NullType.exclude )
                    {
                        return false;
                    }
                }
                return whiteSpaceValue;
            }
        }

        #region TestableDOMElement members
        /// <summary>
        /// Attributes are tested first, so an attribute always reports exclude. The nil value must
        /// be exactly "true" or "false", so any other text falls through to empty. A missing node
        /// reports exclude.
        /// </summary>
        public override NullType NullType
        {
            get
            {
                if ( CorrespondingXMLDOMNode != null && CorrespondingXMLDOMNode.IsAttribute )
                {
                    return NullType.exclude;
                }
                if ( CorrespondingXMLDOMNode != null && CorrespondingXMLDOMNode.GetAttribute( "nil" ) == "true" )
                {
                    return NullType.xsi;
                }
                if ( CorrespondingXMLDOMNode != null && CorrespondingXMLDOMNode.GetAttribute( "nil" ) == "false" )
                {
                    return NullType.notxsi;
                }
                if ( CorrespondingXMLDOMNode == null )
                {
                    return NullType.exclude;
                }
                    return NullType.empty;
            }
        }
        #endregion

        public String Value
        {
            get
            {
                if ( modifiedValue != null )
                {
                    return modifiedValue;
                }

                // Attribute children are left out, so only element or text children can supply the
                // value.
                List<DataValue> nonMetadataChildren = ( from c in children where ! c.CorrespondingXMLDOMNode.IsAttribute select c ).ToList();
                // Empty null type with no children and no content short-circuits to an empty
                // string.
                if ( this.NullType == NullType.empty && nonMetadataChildren.Count == 0 && String.IsNullOrEmpty( CorrespondingXMLDOMNode?.DataValue ) )
                {
                    return String.Empty;
                }
                // For example, for <a>x</a> with one text child, the result is that child's value
                // "x".
                if ( nonMetadataChildren.Count == 1 && nonMetadataChildren[0].CorrespondingXMLDOMNode != null && nonMetadataChildren[0].CorrespondingXMLDOMNode.IsText )
                {
                    return nonMetadataChildren[0].Value;
                }
                if ( CorrespondingXMLDOMNode == null )
                {
                    return String.Empty;
                }
                return CorrespondingXMLDOMNode.DataValue;
            }
            // Null throws. Otherwise the value becomes the override, and a single text child
            // receives the same value so that the parent and child read alike.
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException();
                }

                modifiedValue = value;
                List<DataValue> nonMetadataChildren = ( from c in children where ! c.CorrespondingXMLDOMNode.IsAttribute select c ).ToList();
                if ( nonMetadataChildren.Count == 1 && nonMetadataChildren[0].CorrespondingXMLDOMNode != null && nonMetadataChildren[0].CorrespondingXMLDOMNode.IsText )
                {
                    nonMetadataChildren[0].Value = value;
                }
            }
        }
        /// <summary>
        /// Every XML child becomes a value node, with no split into groups, so attributes, elements
        /// and text all land in one list.
        /// </summary>
        protected override void PopulateChildren()
        {
            if( CorrespondingXMLDOMNode == null )
            {
                return;
            }
            foreach ( XMLData child in CorrespondingXMLDOMNode.Children )
            {
                children.Add( new DataValue( child, this, DataDOM ) );
            }
        }

        /// <summary>
        /// Because the setter stores an override, Value returns the parsed form after this call.
        /// </summary>
        public override void ConvertToCanonical( PictureClause.PictureClauseParser pParser )
        {
            Value = pParser.InputParse( Value );
        }

        /// <summary>
        /// A value is never transparent when a SOM expression part is matched against it.
        /// </summary>
        public override bool isTransparentTarget( SOMExpressionPart expressionPart, bool ignoreIndex )
        {
            return false;
        }
    }
}
