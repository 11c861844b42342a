/*
 * Builds the data-tree nodes that hold other nodes, turning each child of the underlying XML node
 * into a leaf value or a nested group. Attributes and text nodes always become values, and an
 * element becomes a value when it has no children or has text content. Only elements with child
 * nodes and no text content recurse into further groups. Groups carry no value of their own, so
 * canonical conversion does nothing, and the record flag is only stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMData
{
    internal class DataGroup : XFAData
    {
        public DataGroup( XMLData xmlData, XFAData parent, DataDOM dataDOM )
        : base( xmlData, parent, dataDOM )
        {
            // The field initializer runs before the base constructor, so the list is already
            // non-null when it is handed to the base Children property here.
            Children = this.children;
        }

        // Data Child Elements and Attributes may be declared with repeated names...
        List<XFAData> children = new List<XFAData>();

        /// <summary>
        /// A group has no value to convert, so the picture parser is ignored and nothing changes.
        /// </summary>
        public override void ConvertToCanonical( PictureClauseParser pParser )
        {
        }
        protected override void PopulateChildren()
        {
            // A group with no XML node stays childless.
            if( CorrespondingXMLDOMNode == null )
            {
                return;
            }

            // Children are added in the same order as the XML node's children.
            foreach ( XMLData child in CorrespondingXMLDOMNode.Children )
            {
                if ( child.IsAttribute )
                {
                    children.Add( new DataValue( child, this, this.DataDOM ) );
                }
                else if ( child.IsElement )
                {
                    // An open element (containing other elements and/or pcdata) is a dataGroup
                    // An element that contains only a Text node child is a dataValue
                    Int32 numChildren = child.Children.ToList().Count;
                    // For example, <a/> has zero children and becomes a value, <a>x</a> has text
                    // content and becomes a value, and <a><b/></a> becomes a group when it reports
                    // no text content.
                    if( child.IsElement && numChildren == 0)
                    {
                        children.Add( new DataValue( child, this, DataDOM ) );
                    }
                    else if( child.IsElement && numChildren != 0 && child.HasTextContent )
                    {
                        children.Add( new DataValue( child, this, DataDOM ) );
                    }
                    else
                    {
                        children.Add( new DataGroup( child, this, DataDOM ) );
                    }
                }
                else if ( child.IsText )
                {
                    // A bare text node under a group becomes a value of its own.
                    children.Add( new DataValue( child, this, DataDOM ) );
                }
            }
        }

        #region Properties

        /// <summary>
        /// Defaults to false, and nothing here sets it.
        /// </summary>
        private bool isRecord;
        public bool IsRecord
        {
            get
            {
                return isRecord;
            }
            set
            {
                isRecord = value;
            }
        }

        /// <summary>
        /// A group is never reported as an attribute, whatever kind of XML node it wraps.
        /// </summary>
        public override bool IsAttribute
        {
            get { return false; }
        }
        #endregion
    }
}
