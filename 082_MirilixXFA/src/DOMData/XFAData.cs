using Mirilix.XFA.Common;
using System.Text;
using System.Xml.Linq;
using Mirilix.XFA.DOMRoots;
using System;
using Mirilix.XFA.Interfaces;
using Mirilix.JavaScript;
using Mirilix.XFA.PictureClause;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA.DOMData
{
    /// <summary>
    /// Classes that implement this abstract class represent an element in the 
    /// datadom tree 
    /// </summary>
    internal abstract class XFAData : DOMElement, INameable
    {
        #region Abstract Members

        #region Abstract Fields
        #endregion

        #region Abstract Properties

        /// <summary>
        /// Gets the type of the null.
        /// </summary>
        /// <value>
        /// The type of the null.
        /// </value>
        public abstract NullType NullType { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is attribute.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is attribute; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsAttribute { get; }
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Populates the children.
        /// </summary>
        protected abstract void PopulateChildren();

        /// <summary>
        /// Converts to canonical.
        /// </summary>
        /// <param name="pParser">The p parser.</param>
        public abstract void ConvertToCanonical(PictureClauseParser pParser);

        #endregion

        #endregion

        #region Protected Members

        #region Protected Enums
        #endregion

        #region Protected Classes
        #endregion

        #region Protected Structs
        #endregion

        #region Protected Fields

        #region Protected Static Fields

        #region Protected Constant Fields
        #endregion

        #endregion

        #region Protected Instance Fields
        #endregion

        #endregion

        #region Protected Constructors
        #endregion

        #region Protected Methods
        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets or sets the corresponding XML DOM node.
        /// </summary>
        /// <value>
        /// The corresponding XML DOM node.
        /// </value>
        protected XMLData CorrespondingXMLDOMNode { get; set; }
        #endregion

        #endregion

        #region Private Members

        #region Private Fields

        #region Private Static Fields

        #region Private Constant Fields
        #endregion

        #endregion

        #region Private Instance Fields
        #endregion

        #endregion

        #region Private Constructors
        #endregion

        #region Private Methods
        #endregion

        #region Private Properties

        /// <summary>
        /// Gets or sets the data DOM.
        /// </summary>
        /// <value>
        /// The data DOM.
        /// </value>
        public DataDOM DataDOM { get; private set; }

        /// <summary>
        /// Cleared on construction; only the setter below changes it.
        /// </summary>
        bool _isBound = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is bound.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bound; otherwise, <c>false</c>.
        /// </value>
        public bool IsBound
        {
            get { return _isBound; }
            set { _isBound = value; }
        }

        /// <summary>
        /// Sets the parent and the DOM first, because PopulateChildren runs in this constructor
        /// before any subclass constructor body.
        /// </summary>
        public XFAData(XMLData correspondingXMLDOMNode, XFAData parent, DataDOM dataDOM) : base(parent)
        {
            Parent = parent;

            // Every data node must belong to a DataDOM.
            if (dataDOM == null)
                throw new ArgumentNullException();
            DataDOM = dataDOM;

            CorrespondingXMLDOMNode = correspondingXMLDOMNode;
            PopulateChildren();
        }
        #endregion

        #endregion

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override CData Name
        {
            get
            {
                // Without a backing XML node the name is empty, which also makes the node
                // transparent.
                if (CorrespondingXMLDOMNode == null)
                    return (CData)string.Empty;
                return (CData)CorrespondingXMLDOMNode.DataName;
            }
        }

        /// <summary>
        /// Gets the type of the content.
        /// </summary>
        /// <value>
        /// The type of the content.
        /// </value>
        public string ContentType
        {
            get
            {
                // Only element nodes report a content type; other kinds give an empty string.
                if (CorrespondingXMLDOMNode != null && CorrespondingXMLDOMNode.IsElement)
                    return CorrespondingXMLDOMNode.ContentType;
                else
                    return string.Empty;
            }
        }


        /// <summary>
        /// Gets or sets the children dump.
        /// </summary>
        /// <value>
        /// The children dump.
        /// </value>
        public string ChildrenDump
        {
            get
            {
                StringBuilder result = new StringBuilder();
                if (CorrespondingXMLDOMNode == null)
                    return string.Empty;

                string msg;

                // Concatenates only element children, so text and attribute children are left out
                // of the dump.
                foreach (XMLData pData in CorrespondingXMLDOMNode.Children)
                {
                    if (pData.IsElement)
                    {
                        msg = pData.ToString();
                        result.Append(msg);
                    }
                }

                return result.ToString();
            }
            set
            {
                // Blank input leaves the children as they are; other input must be well-formed XML
                // with a single root, or Parse throws.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    XElement xElement = XElement.Parse(value, LoadOptions.None);
                    CorrespondingXMLDOMNode.SetChildren(xElement);
                }
            }
        }

        /// <summary>
        /// Gets the root som expression.
        /// </summary>
        /// <value>
        /// The root som expression.
        /// </value>
        public override SOMExpression RootSOMExpression
        {
            get { return SOMExpression.DataRootNodeName; }
        }

        #region IFATreeNode Members

        string INameable.Name
        {
            get { return (string)Name; }
        }

        bool INameable.IsTransparent
        {
            // A node without a name is transparent, so addressing passes over it to its children.
            get { return string.IsNullOrWhiteSpace((string)Name); }
        }
        #endregion
    }
}
