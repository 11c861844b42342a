/*
 * Describes a date/time edit user-interface element with a horizontal scroll policy and a picker
 * setting, and exposes the inherited Extras and Margin through IDateTimeEdit.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("dateTimeEdit")]
    internal class DateTimeEdit : UserInterfaceElement, ILayoutDisplayable, IDateTimeEdit
    {
        [XFAXMLProperty("hScrollPolicy")]
        private ScrollPolicy hScrollPolicy;

        [XFAXMLProperty("picker")]
        private Picker picker;

        public DateTimeEdit(TemplateElement parent)
            : base(parent)
        {
        }

        public DateTimeEdit()
            : this(null)
        {
        }

        public ScrollPolicy HScrollPolicy
        {
            get { return this.hScrollPolicy; }
        }

        public Picker Picker
        {
            get { return this.picker; }
        }

        #region IDateTimeEdit

        /// <summary>
        /// Explicit members forward to the getters inherited from UserInterfaceElement, so the
        /// interface and the base return the same Extras and Margin objects.
        /// </summary>
        IExtras IDateTimeEdit.Extras
        {
            get { return this.Extras; }
        }

        IMargin IDateTimeEdit.Margin
        {
            get { return this.Margin; }
        }

        #endregion IDateTimeEdit
    }
}
