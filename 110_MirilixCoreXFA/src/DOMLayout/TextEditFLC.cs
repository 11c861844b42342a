/*
 * General text entry field. Multi-line mode, rich text permission, comb cell count, scroll policy
 * and border all come from the TextEdit UI element and feed the inherited text measuring and
 * splitting code.
 */
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class TextEditFLC : TextBaseFLC, IXFATextEditField
    {
        protected readonly TextEdit _textEditFDE;

        public TextEditFLC(Field pField) : base(pField)
        {
            _textEditFDE = pField.Ui.OneOfChild as TextEdit;
        }

        public override ScrollPolicy HScrollPolicy { get { return _textEditFDE.hScrollPolicy; } }

        /// <summary>
        /// Only the value _1 enables multiple lines, which makes measuring use the current or
        /// maximum height instead of one line of the font.
        /// </summary>
        public override bool MultiLine { get { return _textEditFDE.multiLine == BinaryValue._1; } }

        public override int CombCells
        {
            get
            {
                // Without a comb element the cell count is 0.
                if (_textEditFDE.Comb != null)
                {
                    return _textEditFDE.Comb.numberOfCells;
                }
                return 0;
            }
        }

        public override bool SupportsRichText
        {
            get
            {
                return _textEditFDE.allowRichText == AllowRichText._1;
            }
        }

        public override Mirilix.Core.XFA.Interfaces.IBorder WidgetBorder { get { return _textEditFDE.Border; } }
    }
}
