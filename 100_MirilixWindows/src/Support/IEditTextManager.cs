/*
 * Defines the coordinator for rich text editing: editors register and unregister, one ActiveEditor
 * is exposed, activation and deactivation raise events, and controls can be registered as focus
 * stealers reported through IsFocusStolen. Formatting is applied through one setter per attribute:
 * text color, font, style, size, underline, strike-through, subscript, superscript, justification
 * and line height, so changing several attributes takes several calls. The shared RichTextStore
 * and a temporary rich text annotation are also exposed.
 */
using System;

using Mirilix.Windows.Support.TSF;
using Mirilix.Framework.Support.Annotations.RichText;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;

namespace Mirilix.Windows.Support
{
    using EditTextManager = Mirilix.Framework.Support.EditTextManager;

    public interface IEditTextManager
    {
        event EditTextManager.TextEditorHandler EditorActivated;
        event EditTextManager.TextEditorHandler EditorDeactivated;
        event Action RefreshRequested;

        RichTextStore TextStore { get; }
        ITextEditor ActiveEditor { get; }
        AnnotationMarkup TempRichTextAnnotation { get; }
        bool IsFocusStolen { get; }

        void RegisterFocusStealer(Control pControl);
        bool RegisterEditor(ITextEditor pTextEditor);
        bool UnregisterEditor(ITextEditor pTextEditor);
        void SetFocus();

        void LayoutChanged();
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
    }
}
