/*
 * Adapts a date-time field on top of the shared text layout, taking scroll policy, picker and
 * border from the DateTimeEdit UI child.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;
    using Mirilix.Core.XFA.Interfaces;

    internal class DateTimeEditFLC : TextBaseFLC, Interfaces.IXFADateTimeField
    {
        protected readonly DateTimeEdit _dteFDE;

        public DateTimeEditFLC(Field pField) : base(pField)
        {
            _dteFDE = pField.Ui.OneOfChild as DateTimeEdit;
        }

        public override ScrollPolicy HScrollPolicy => _dteFDE.hScrollPolicy;
        public Picker Picker => _dteFDE.picker;
        public override IBorder WidgetBorder => _dteFDE.Border;

        /// <summary>
        /// Rich text, multiple lines and comb cells are forced off here, whatever the UI child
        /// declares.
        /// </summary>
        public override bool SupportsRichText => false;               // must be false for dtes
        public override bool MultiLine => false;                      // must be false for dtes
        public override int CombCells => 0;                           // can't have both
    }
}
