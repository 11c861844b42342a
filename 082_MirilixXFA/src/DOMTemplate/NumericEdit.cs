/*
 * Describes a numeric edit user-interface element whose only own value is its horizontal scroll
 * policy; unlike the other edit elements here it is declared with INumericEdit but not
 * ILayoutDisplayable.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("numericEdit")]
    internal class NumericEdit : UserInterfaceElement, INumericEdit
    {
        [XFAXMLProperty("hScrollPolicy")]
        private ScrollPolicy hScrollPolicy;

        public NumericEdit(TemplateElement parent)
            : base(parent)
        {
        }

        public NumericEdit()
            : this(null)
        {
        }

        public ScrollPolicy HScrollPolicy
        {
            get { return this.hScrollPolicy; }
        }
    }
}
