/*
 * Numeric entry field built on the shared text layout. It takes its border, comb cell count and
 * horizontal scroll policy from the NumericEdit UI element, and it is always single-line without
 * rich text.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class NumericEditFLC : TextBaseFLC, IXFANumericEditField
    {
        protected readonly NumericEdit _numericEditFDE;

        public NumericEditFLC(Field pField) : base(pField)
        {
            _numericEditFDE = pField.Ui.OneOfChild as NumericEdit;
        }

        public override Mirilix.Core.XFA.Interfaces.IBorder WidgetBorder { get { return _numericEditFDE.Border; } }

        public override int CombCells
        {
            get
            {
                // Without a comb element the cell count is 0.
                if (_numericEditFDE.Comb != null)
                {
                    return _numericEditFDE.Comb.numberOfCells;
                }
                return 0;
            }
        }

        public override ScrollPolicy HScrollPolicy { get { return _numericEditFDE.hScrollPolicy; } }

        public override bool SupportsRichText { get { return false; } }

        public override bool MultiLine { get { return false; } }
    }
}
