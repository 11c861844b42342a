/*
 * Declares what a text editing control exposes to the TSF support code. It covers identity, focus
 * and enable state, and character, selection and cursor positions. It also covers screen geometry
 * for mapping page points and building selection paths, and text insertion, transformation and
 * trimming. Spelling, undo, language and annotation hooks come next, followed by setters for
 * character and paragraph formatting.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Types.Core.Enums;


namespace Mirilix.Windows.Support.TSF
{
    public interface ITextEditor
    {
        /// <summary>
        /// Retrieves the ID this text editor instance
        /// </summary>
        UInt32 ID { get; }

        bool IsFocused { get; }

        Int32 CharacterCount { get; }
        Int32 SelectionPos { get; }

        Int32 CursorPos { get; }

        Boolean IsInterimSelection { get; }

        BBRectangle ScreenBounds { get; }

        char GetChar(int pIndex);

        BBPoint GetScreenPoint(BBPoint pPDFPoint); //Converts page coordinates to screen coordinates

        IPDFGraphicsPath GetSelectionPath(IPDFGraphicsFactory pGraphicsFactory, int pSelectionStart, int pSelectionEnd, bool pAccountForUnderline);

        BBPointF[] GetCursorPoints(bool pAllowUpdating);

        IntPtr Handle { get; }

        /// <summary>
        /// Enabled is the only read-write property here; every other property declares a getter
        /// alone.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Shorter overload of the six-argument UpdateCursor below; it omits the next-line,
        /// TSF-origin and interim-character flags.
        /// </summary>
        void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pDoUpdateSpelling);

        void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pIsCursorOnNextLine, bool pDoUpdateSpelling, bool pIsFromTSF, bool pIsInterimChar);

        void PostKeyPress(bool pUpdateActiveElements);//After a user keypress occurs, call this function.  

        /// <summary>
        /// pEnd is passed by ref, so an implementation can move the end position and the caller
        /// sees the new value, with pOldEnd carrying the prior end alongside.
        /// </summary>
        bool InsertText(string pText, UInt32 pTextLength, int pStart, ref int pEnd, int pOldEnd);

        bool TransformText(int pStart, int pLength);

        bool TrimExtraText();

        void CheckSpelling();

        void TakeUndoSnapshot();

        void UpdateLanguage(LanguageID pLanguage);

        void BeforeAnnotationUpdated(Annotation pAnnotation);

        void AnnotationUpdated(Annotation pAnnotation);

        void ForceUnregister();

        //Setters
        event Action RefreshRequested;

        /// <summary>
        /// Each setter applies one formatting attribute, and no matching getters are declared, so
        /// formatting is write-only through this interface.
        /// </summary>
        void SetTextColor(BBColor pColor);
        void SetFont(AFontItem pFontItem);
        void SetFontStyle(Standard14.FontStyleEnu pFontStyle);
        void SetFontSize(float pFontSize);
        void SetFontUnderline(bool pUnderline);
        void SetFontStrikeThrough(bool pStrikeThrough);
        void SetSubscript(bool pSubscript);
        void SetSuperscript(bool pSuperscript);
        void SetJustification(HorizontalAlignmentEnum pJustification);
        void SetLineHeight(float pLineHeight);

        void FocusJump();
    }
}
