using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Security;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.View.Input.Text
{
    /// <summary>
    /// The text review tool: the text cursor and selection work as in text selection, and typing
    /// marks the text up instead of changing it. A character typed at the cursor inserts a caret
    /// (with selected text, a caret and a strikeout of the selection, a replacement), and the
    /// caret's popup opens with the typed character as the start of its note.
    /// </summary>
    public class ReviewText : SelectText
    {
        public ReviewText(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        public override string Message => Resources.StrReviewTextMsg;

        /// <summary>
        /// The tool adds markups, so it needs the right to comment; missing flags deny it.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
        }

        protected override bool GenericKey(Char pChar, out bool pModeSwitched, out BBRectangleF pInvalidRectPDF)
        {
            pModeSwitched = false;
            pInvalidRectPDF = BBRectangleF.Empty;

            AnnotationMarkup caret = Revu.Application.InsertOrReplaceText(true, true);
            if (caret == null)
            {
                return false;
            }

            // The popup's editor becomes the current interaction and takes the character.
            Revu.Application.ShowPopup(caret, false);
            pModeSwitched = true;
            InputManager.CurrentInteraction.KeyPress(new KeyPressEventArgs(pChar));
            return true;
        }
    }
}
