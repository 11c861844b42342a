/*
 * Defines what a rich-text editor needs from its host: bounds and a resize event, redraw, focus
 * and screen-point calls, and switches for locking, copying, the properties menu, text transforms
 * and spell-check color.
 */
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Fonts.RichText;
using Mirilix.Redline.View.Controls;

namespace Mirilix.Redline.Support.Annotations.RichText {
    public interface IRichTextEditorContainer {
        event RichTextEditor.RichTextHandler OnResize;
        System.Drawing.RectangleF         RectangleF               { get; }

        void InvalidateRichText(bool pForCursor);
        void FocusJump();
        Point GetScreenPoint(Point pPoint);

        bool  Locked               { get; }
        bool  ShowContextMenuProperties { get; }
        bool  SupportCopy          { get; }
        /// <summary>
        /// Text, rich copy and selection bounds pass by ref so the host can change them in place.
        /// </summary>
        bool  TransformText(bool pShift, bool pCtrl, ref string pText, ref RichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);
        bool  SupporRichTextTransform { get; }
        void  PostTransformText();
        Color SpellCheckColor      { get; }
    }
}
