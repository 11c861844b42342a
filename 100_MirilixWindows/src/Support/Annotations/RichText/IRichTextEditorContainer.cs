/*
 * Defines what a rich text editor needs from the control that hosts it: bounds and screen point
 * mapping, focus, handle, invalidation and refresh, a resize event, a text transform hook,
 * spelling suggestions and checks, a custom dictionary, and Text Services Framework composition
 * and display attribute support. RichTextDelegates holds the parameterless resize handler and a
 * transform handler whose signature matches TransformText.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Windows.Support.TSF;

namespace Mirilix.Windows.Support.Annotations.RichText
{
    public interface IRichTextEditorContainer
    {
        event RichTextDelegates.RichTextHandler OnResize;


        BBRectangleF RectangleF { get; }
        System.Drawing.Rectangle ScreenBounds { get; }

        void InvalidateRichText(bool pForCursor);
        void FocusJump();

        Point GetScreenPoint(Point pPoint);

        bool Locked { get; }

        bool ShowContextMenuProperties { get; }
        void ShowProperties();

        bool SupportCopy { get; }
        /// <summary>
        /// The text, the rich text item and both selection ends are passed by ref, so an
        /// implementation can rewrite the text and move the selection in place before returning its
        /// bool.
        /// </summary>
        bool TransformText(bool pShift, bool pCtrl, ref string pText,
            ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);

        bool SupporRichTextTransform { get; }
        void PostTransformText();

        BBColor SpellCheckColor { get; }

        /// <summary>
        /// Handle and Focused match System.Windows.Forms.Control members, so a Control subclass
        /// supplies them by inheritance.
        /// </summary>
        System.IntPtr Handle { get; }
        bool Focused { get; }
        void RefreshDisplay();
        void TerminateTSFCompositions();
        void OnTextChanged(PDF.Fonts.RichText.PDFRichText.TextChangeArgs pArgs);
        void OnCursorUpdated(bool pFromTSF);

        Mirilix.Core.Utilities.LanguageID CurrentLanguage { get; }

        Font BoldFont { get; }


        string[] GetSuggestions(string word);

        void AddCustomWordToSpellingDictionary(string word);

        List<ToolStripMenuItem> CreateReconverterMenuItems(int maxItems, ContextMenuStrip contextMenuStrip);

        List<BBTextStore.DisplayAttributeItem> GetTSFDisplayAttributes();

        void CheckSpelling(List<SpellChecker.RichTextSpellingWord> spellingWords, PDFRichText richText, int skipPosition);
    }

    public static class RichTextDelegates
    {


        /// <summary>
        /// Carries no data, so OnResize handlers read the new geometry from RectangleF or
        /// ScreenBounds.
        /// </summary>
        public delegate void RichTextHandler();

        /// <summary>
        /// Has the same parameters and return type as TransformText, so that method can be bound to
        /// this delegate directly.
        /// </summary>
        public delegate bool TransformTextHandler(bool pShift, bool pCtrl, ref string pText,
            ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);
    }
}
