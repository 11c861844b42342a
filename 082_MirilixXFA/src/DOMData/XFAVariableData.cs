using Mirilix.XFA.PictureClause;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMRoots;
using System;

namespace Mirilix.XFA.DOMData
{
    /// <summary>
    /// Marked for data serialization; it has no children and its null type is always unknown.
    /// </summary>
    [XFAXMLDataSerializable]
    internal class XFAVariableData : XFAData
    {
        #region Public Members

        #region Public Enums
        #endregion

        #region Public Classes
        #endregion

        #region Public Structs
        #endregion

        #region Public Fields
        #endregion

        #region Public Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XFAVariableData"/> class.
        /// </summary>
        /// <param name="xmlData">The XML data.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="dataDOM">The data DOM.</param>
        public XFAVariableData(XMLData xmlData, XFAData parent, DataDOM dataDOM)
            : base(xmlData, parent, dataDOM) { }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the type of the null.
        /// </summary>
        /// <value>
        /// The type of the null.
        /// </value>
        public override NullType NullType
        {
          // This variant declares no null type.
          get { return NullType.unknown; }
        }
        #endregion

        #region Public Methods

        #region Override Methods

        /// <summary>
        /// Populates the children.
        /// </summary>
        protected override void PopulateChildren() { }

        /// <summary>
        /// Converts to canonical.
        /// </summary>
        /// <param name="pParser">The p parser.</param>
        public override void ConvertToCanonical(PictureClauseParser pParser)
        {
            throw new NotImplementedException();
        }

        public override bool IsAttribute
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        #endregion

        #endregion
    }
}
