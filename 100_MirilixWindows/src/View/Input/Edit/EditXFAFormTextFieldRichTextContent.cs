/*
 * Specializes the text-field editor for XFA fields: it reports the XFAField display mode. It keeps
 * the cursor visible on keys and typed characters when the interaction key is
 * "EditXFATextFieldContent". The base handlers check their own key, so for any interaction only
 * one of the two checks runs.
 */
using System.Windows.Forms;

using static DradeZa.Fonts.RichText.Renderers.ARTRenderer;

using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Edit;


namespace Mirilix.Windows.View.Input.Edit
{
    public class EditXFAFormTextFieldRichTextContent : EditFormTextFieldRichTextContent
    {
        public EditXFAFormTextFieldRichTextContent(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager,
            string pKey):base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            
        }

        public override DisplayModeEnu DisplayMode
        {
            get { return DisplayModeEnu.XFAField; }
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            bool bReturn = base.KeyDown(e);

            if (e.KeyData != Keys.Escape
                && e.KeyData != Keys.Tab
                && this.InputManager.CurrentInteraction.Key == "EditXFATextFieldContent")
            {
                ForceCursorVisible(e.KeyData == Keys.Delete || e.KeyData == Keys.Back);
            }

            return bReturn;
        }

        public override void KeyPress(KeyPressEventArgs e)
        {
            base.KeyPress(e);

            if (this.InputManager.CurrentInteraction.Key == "EditXFATextFieldContent")
            {
                ForceCursorVisible(e.KeyChar == (char)(8) || e.KeyChar == (char)(127));
            }
        }
    }
}
