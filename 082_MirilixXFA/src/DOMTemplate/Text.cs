/*
 * Models the XFA text content element, which adds rid and maxChars attributes to the content
 * inherited from Content and exposes all three through IText.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("text")]
    class Text : Content, ILayoutDisplayable, IText
    {
        [XFAXMLProperty( "rid" )]
        private CData rid;
        public CData Rid
        {
            get
            {
                return rid;
            }
        }

        /// <summary>
        /// Starts as an Integer of -1 rather than null, so MaxChars returns an instance even when
        /// nothing else assigns it.
        /// </summary>
        [XFAXMLProperty("maxChars")]
        private Integer maxChars = new Integer( -1 );
        public Integer MaxChars
        {
            get
            {
                return maxChars;
            }
        }

        /// <summary>
        /// Reads the content field declared in the Content base class.
        /// </summary>
        public string Content
        {
            get
            {
                return content;
            }
        }

        public Text()
        {
        }

        #region IText explicit implementations

        string IText.Content
        {
            get { return this.Content; }
        }

        IInteger IText.MaxChars
        {
            get { return this.MaxChars; }
        }

        /// <summary>
        /// Rid is a CData, so returning it as a string depends on a conversion from CData.
        /// </summary>
        string IText.Rid
        {
            get { return this.Rid; }
        }
        #endregion
    }
}
