using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("margin")]
    internal class Margin : BoxModel, Interfaces.IMargin
    {
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("bottomInset")]
        Measurement bottomInset = (Measurement)0f;
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("leftInset")]
        Measurement leftInset = (Measurement)0f;
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("rightInset")]
        Measurement rightInset = (Measurement)0f;
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("topInset")]
        Measurement topInset = (Measurement)0f;

        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        [XFAXMLElement("extras")]
        public Extras extras;

        /// <param name="parent"></param>
        public Margin(BoxModel parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Margin() : base(null) { }

        /// <summary>
        /// Variables 
        /// </summary>
        public Measurement BottomInset
        {
            // Each inset defaults to 0 when its attribute is absent.
            get
            {
                return bottomInset;
            }
        }
        /// <summary>
        /// Variables 
        /// </summary>
        public Measurement LeftInset
        {
            get
            {
                return leftInset;
            }
        }
        /// <summary>
        /// Variables 
        /// </summary>
        public Measurement RightInset
        {
            get
            {
                return rightInset;
            }
        }
        /// <summary>
        /// Variables 
        /// </summary>
        public Measurement TopInset
        {
            get
            {
                return topInset;
            }
        }

        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        public Extras Extras
        {
            get
            {
                return extras;
            }
        }
    }
}
