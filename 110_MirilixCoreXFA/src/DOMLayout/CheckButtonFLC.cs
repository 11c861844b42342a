/*
 * Adapts a check-box field for layout and drawing. Mark, shape, neutral support, border and the
 * on, off and neutral item values come from the field's CheckButton UI child. The content box is
 * sized as a square.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;
    using Mirilix.Core.XFA.Interfaces;

    internal class CheckButtonFLC : FieldLayoutContent, Interfaces.IXFACheckBoxField
    {
        protected readonly CheckButton _checkButtonFDE;

        public CheckButtonFLC(Field pField) : base(pField)
        {
            _checkButtonFDE = pField.Ui.OneOfChild as CheckButton;
        }

        #region Interfaces.IXFALogicalWidgetBorderGeometry

        /// <summary>
        /// Width and height both take the same check button size, so the content box is square;
        /// with no UI they fall back to the 10pt minimums set below.
        /// </summary>
        public override Measurement ContentW => _ui == null ? new Measurement(FIELD_MIN_WIDTH_PTS, MeasurementUnits.pt) : _ui.CheckButton.size;
        public override Measurement ContentH => _ui == null ? new Measurement(FIELD_MIN_HEIGHT_PTS, MeasurementUnits.pt) : _ui.CheckButton.size;

        #endregion Interfaces.IXFALogicalWidgetBorderGeometry
        #region Interfaces.IXFACheckBoxUi

        // size is also the height & width of the inner check box button in pts
        public float CheckSize => _checkButtonFDE.size.ValueInPoints;

        public Mark MarkType => _checkButtonFDE.mark;

        public Shape Shape => _checkButtonFDE.shape;

        public bool AllowNeutral => _checkButtonFDE.AllowNeutral;

        public override IBorder WidgetBorder => _checkButtonFDE.Border;

        /// <summary>
        /// Strings that stand for the checked, unchecked and neutral states of the field.
        /// </summary>
        public string ItemValOn => _checkButtonFDE.ItemOnValue;
        public string ItemValOff => _checkButtonFDE.ItemOffValue;
        public string ItemValNeutral => _checkButtonFDE.ItemNeutralValue;

        #endregion Interfaces.IXFACheckBoxUi

        protected override float FIELD_MIN_HEIGHT_PTS => 10f;

        protected override float FIELD_MIN_WIDTH_PTS => 10f;
    }
}
