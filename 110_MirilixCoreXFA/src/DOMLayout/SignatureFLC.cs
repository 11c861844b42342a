/*
 * Signature field laid out through the shared text code with a fixed single-line, plain-text
 * setup. It has no comb cells and horizontal scrolling is off, while the border and signature type
 * come from the Signature UI element.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class SignatureFLC : TextBaseFLC, IXFASignatureField
    {
        protected readonly Signature _signatureFDE;

        public SignatureFLC(Field pField) : base(pField)
        {
            _signatureFDE = pField.Ui.OneOfChild as Signature;
        }

        public SignatureSignatureType SigType
        {
            get
            {
                return _signatureFDE.type;
            }
        }

        public override int CombCells { get { return 0; } }

        /// <summary>
        /// Scrolling is off regardless of the UI element.
        /// </summary>
        public override ScrollPolicy HScrollPolicy { get { return ScrollPolicy.off; } }

        public override Mirilix.Core.XFA.Interfaces.IBorder WidgetBorder { get { return _signatureFDE.Border; } }

        public override bool SupportsRichText { get { return false; } }

        public override bool MultiLine { get { return false; } }
    }
}
