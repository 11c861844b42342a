/*
 * Password entry field built on the shared text layout. It exposes the mask character and scroll
 * policy of the PasswordEdit UI element, and it is always single-line, without rich text or comb
 * cells.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class PasswordEditFLC : TextBaseFLC, IXFAPasswordEdit
    {
        protected readonly PasswordEdit _passwordEditFDE;

        public PasswordEditFLC(Field pField) : base(pField)
        {
            // Null when the UI child is not a PasswordEdit.
            _passwordEditFDE = pField.Ui.OneOfChild as PasswordEdit;
        }

        public string PasswordChar
        {
            get
            {
                return _passwordEditFDE.passwordChar;
            }
        }

        public override ScrollPolicy HScrollPolicy { get { return _passwordEditFDE.hScrollPolicy; } }

        public override Mirilix.Core.XFA.Interfaces.IBorder WidgetBorder { get { return _passwordEditFDE.Border; } }

        public override bool SupportsRichText { get { return false; } }

        public override bool MultiLine { get { return false; } }

        public override int CombCells { get { return 0; } }

    }
}
