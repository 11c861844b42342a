/*
 * Base class for the barcode, button, check-button and other edit elements. It holds the comb,
 * border, extras and margin parts they share and exposes them through getters and
 * IUserInterfaceElement. Subclasses reuse the Extras and Margin getters for their own interface
 * members, so these fields are the single source for those parts.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.Interfaces;

    internal class UserInterfaceElement : TemplateElement, IUserInterfaceElement
    {
        [XFAXMLElement("comb")]
        private Comb comb;

        [XFAXMLElement("border")]
        private Border border;

        [XFAXMLElement("extras")]
        private Extras extras;

        [XFAXMLElement("margin")]
        private Margin margin;

        public UserInterfaceElement(TemplateElement parent)
            : base(parent)
        {
        }

        public UserInterfaceElement()
            : this(null)
        {
        }

        public Comb Comb
        {
            get { return this.comb; }
        }

        public Border Border 
        {
            get { return this.border; }
        }

        public Extras Extras
        {
            get { return this.extras; }
        }

        public Margin Margin 
        {
            get { return this.margin; }
        }

        /// <summary>
        /// Reports false for every element that does not override it. The explicit interface member
        /// below forwards here through virtual dispatch, so an override in a subclass is also what
        /// IUserInterfaceElement returns.
        /// </summary>
        public override bool IsSplittable
        {
            get { return false; }
        }

        #region IUserInterfaceElement

        IBorder IUserInterfaceElement.Border
        {
            get { return this.Border; }
        }
        IComb IUserInterfaceElement.Comb
        {
            get { return this.Comb; }
        }

        IExtras IUserInterfaceElement.Extras
        {
            get { return this.Extras; }
        }

        bool IUserInterfaceElement.IsSplittable
        {
            get { return this.IsSplittable; }
        }

        IMargin IUserInterfaceElement.Margin
        {
            get { return this.Margin; }
        }

        #endregion IUserInterfaceElement
    }
}
