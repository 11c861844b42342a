/*
 * Represents a button user-interface element whose only own value is an optional highlight
 * setting; borders, margins and the rest come from UserInterfaceElement.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("button")]
    internal class Button : UserInterfaceElement, ILayoutDisplayable, IButton
    {
        [XFAXMLProperty("highlight")]
        private Highlight highlight;

        public Button(TemplateElement parent)
            : base(parent)
        {
        }

        public Button()
            : this(null)
        {
        }

        public Highlight Highlight
        {
            get { return this.highlight; }
        }

        #region IButton

        /// <summary>
        /// Explicit IButton member that forwards to the public Highlight getter, so both paths
        /// return the same field.
        /// </summary>
        Highlight IButton.Highlight
        {
            get { return this.Highlight; }
        }

        #endregion IButton
    }
}
