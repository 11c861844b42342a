/*
 * Describes a password edit user-interface element with a horizontal scroll policy and a password
 * character, both starting unset; the remaining parts come from UserInterfaceElement.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("passwordEdit")]
    internal class PasswordEdit : UserInterfaceElement, ILayoutDisplayable
    {
        [XFAXMLProperty("hScrollPolicy")]
        private ScrollPolicy hScrollPolicy;

        [XFAXMLProperty("passwordChar")]
        private CData passwordChar;

        public PasswordEdit(TemplateElement parent)
            : base(parent)
        {
        }

        public PasswordEdit()
            : this(null)
        {
        }

        public ScrollPolicy HScrollPolicy
        { 
            get { return this.hScrollPolicy; }
        }

        public CData PasswordChar
        {
            get { return this.passwordChar; }
        }
    }
}
