/*
 * Describes a check-button user-interface element with its mark, shape, size and neutral-state
 * setting, and inherits border, margin, comb and extras from UserInterfaceElement. The
 * ICheckButton region hands out the inherited Extras and Margin and this class's own Size.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("checkButton")]
    internal class CheckButton : UserInterfaceElement, ILayoutDisplayable, ICheckButton
    {
        [XFAXMLProperty("mark")]
        private Mark mark;

        [XFAXMLProperty("shape")]
        private Shape shape;

        /// <summary>
        /// Defaults to 10 pt; allowNeutral below defaults to the string "0" cast to CData, while
        /// mark and shape start unset.
        /// </summary>
        [XFAXMLProperty("size")]
        private Measurement size = new Measurement(10, MeasurementUnits.pt);

        [XFAXMLProperty("allowNeutral")]
        private CData allowNeutral = (CData)"0";

        public CheckButton(TemplateElement parent)
            : base(parent)
        {
        }

        public CheckButton()
            : this(null)
        {
        }

        public Mark Mark
        {
            get { return this.mark; }
        }
        
        public Shape Shape
        {
            get { return this.shape; }
        }

        public Measurement Size
        {
            get { return this.size; }
        }
        
        public CData AllowNeutral
        {
            get { return this.allowNeutral; }
        }

        #region ICheckButton

        /// <summary>
        /// Forwards to the Extras getter inherited from UserInterfaceElement, as Margin below does
        /// for the margin.
        /// </summary>
        IExtras ICheckButton.Extras
        {
            get { return this.Extras; }
        }

        IMargin ICheckButton.Margin
        {
            get { return this.Margin; }
        }

        Measurement ICheckButton.Size
        {
            get { return this.Size; }
        }

        #endregion ICheckButton
    }
}
