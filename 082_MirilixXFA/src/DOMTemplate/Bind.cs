using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Template bind element: its match mode, its ref path and an optional picture clause.
    /// </summary>
    internal class Bind : TemplateElement
    {
        #region Constructors

        public Bind( TemplateElement parent )
        : base( parent )
        {
        }

        //required for code analysis
        public Bind()
            : this( (TemplateElement)null )
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Left null when the template gives no match, so callers supply their own default, as
        /// ExclusionGroup does with once.
        /// </summary>
        [XFAXMLProperty( "match" )]
        private BindMatch match;
        /// <summary>
        /// Returns the value of match
        /// </summary>
        public BindMatch Match
        {
            get
            {
                return match;
            }
        }

        /// <summary>
        /// Null when absent; ExclusionGroup substitutes an empty string.
        /// </summary>
        [XFAXMLProperty( "ref" )]
        private CData _ref;
        /// <summary>
        /// Returns the value of ref
        /// </summary>
        public CData Ref
        {
            get
            {
                return _ref;
            }
        }

        [XFAXMLElement( "picture" )]
        private Picture picture;
        /// <summary>
        /// Returns the value of the child element, picture
        /// </summary>
        public Picture Picture
        {
            get
            {
                return picture;
            }
        }
        #endregion
    }
}
