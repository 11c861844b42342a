/*
 * A RichTextBox for editing scripts that recolors its whole text after each change, offers a
 * command list and parameter tooltips while typing, and keeps its own undo history. A change that
 * reaches OnTextChanged goes to ParseText, which tokenizes the plain Text, rebuilds it as RTF with
 * commands, strings and comments colored, and assigns it back. During that assignment a
 * ScriptPosition keeps the caret and scroll in place, and AddUndo then records a
 * ScriptTextPosition snapshot. Key and mouse handlers call CurrentContext, which tokenizes the
 * text up to the caret, to choose between the DialogHelpList popup and the signature tooltip.
 * Validate, TryValidate and Run hand the plain text to a new ScriptEngine on each call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using DradeZa.Dependencies;
using Mirilix.Core.Brand;
using Mirilix.Script.Commands;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Utilities;
using Mirilix.Script.Properties;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Fonts;

namespace Mirilix.Script
{
    /// <summary>
    /// Text, Rtf, Undo, Redo, CanUndo, CanRedo and Validate are redeclared here rather than
    /// overridden. Calls made through a ScriptEditBox reference reach these members, which keep the
    /// caret in place and use the own undo stacks. Calls made through a RichTextBox or Control
    /// reference reach the base members instead.
    /// </summary>
    public class ScriptEditBox : RichTextBox
    {
        /// <summary>
        /// Pixels added to a character's top so that popups and tooltips open below the line
        /// instead of covering it.
        /// </summary>
        private const int TIP_YOFFSET = 24;

        /// <summary>
        /// The context worked out by CurrentContext for the caret plus a pending character. The
        /// key-press and hover handlers switch on it to decide which popup to show, update or hide.
        /// </summary>
        private enum CommandContextEnum
        {
            None = 0,
            StartCommand,
            Command,
            StartParams,
            InCommandParams,
            InString,
            EndParams,
            Comment
        }

        /// <summary>
        /// A full undo/redo snapshot: the plain text, the selection and both scroll positions. It
        /// is taken when constructed and written back by Restore.
        /// </summary>
        private class ScriptTextPosition
        {
            private ScriptEditBox m_oScriptEditBox = null;
            private int m_iSelectionStart = 0;
            private int m_iSelectionLength = 0;
            private int m_iVScrollBarPos = 0;
            private int m_iHScrollBarPos = 0;
            private string m_sText = null;

            /// <summary>
            /// The snapshot is taken at construction, so the stacks hold states as they were when
            /// each ScriptTextPosition was created.
            /// </summary>
            public ScriptTextPosition(ScriptEditBox pScriptEditBox)
            {
                m_oScriptEditBox = pScriptEditBox;
                m_sText = pScriptEditBox.Text;
                m_iSelectionStart = m_oScriptEditBox.SelectionStart;
                m_iSelectionLength = m_oScriptEditBox.SelectionLength;
                
                // A hidden scrollbar is stored as position 0, so restoring it cannot leave the
                // view scrolled.
                m_iVScrollBarPos = m_oScriptEditBox.VScrollVisible ? m_oScriptEditBox.VScrollPos : 0;
                m_iHScrollBarPos = m_oScriptEditBox.HScrollVisible ? m_oScriptEditBox.HScrollPos : 0;
            }

            /// <summary>
            /// Setting Text goes through the ScriptEditBox setter, so it raises OnTextChanged and
            /// re-colors the text. Undo and Redo set m_bUndoRedoLock around this call so that the
            /// restore is not recorded as a new step.
            /// </summary>
            public void Restore()
            {
                // Setting Text moves the caret, so the selection and scroll are applied only after
                // the text is in place.
                m_oScriptEditBox.Text = m_sText;

                m_oScriptEditBox.SelectionStart = m_iSelectionStart;
                m_oScriptEditBox.SelectionLength = m_iSelectionLength;

                m_oScriptEditBox.VScrollPos = m_iVScrollBarPos;
                m_oScriptEditBox.HScrollPos = m_iHScrollBarPos;
            }
        }

        /// <summary>
        /// A short-lived guard used by the Text and Rtf setters. The constructor turns off redraw
        /// and reads the caret and vertical scroll; Restore puts them back and turns redraw on
        /// again. Each instance must be restored exactly once, or the control stays without redraw.
        /// </summary>
        private class ScriptPosition
        {
            private ScriptEditBox m_oScriptEditBox = null;
            private int m_iSelectionStart = 0;
            private int m_iSelectionLength = 0;
            private int m_iVScrollBarPos = 0;
            private IntPtr m_iEventMask = IntPtr.Zero;

            public ScriptPosition(ScriptEditBox pScriptEditBox)
            {
                m_oScriptEditBox = pScriptEditBox;

                // RefreshDisable must come first so that no repaint shows the intermediate state.
                // The returned event mask is held until Restore.
                m_iEventMask = m_oScriptEditBox.RefreshDisable();
                m_iSelectionStart = m_oScriptEditBox.SelectionStart;
                m_iSelectionLength = m_oScriptEditBox.SelectionLength;
                m_iVScrollBarPos = m_oScriptEditBox.VScrollVisible ? m_oScriptEditBox.VScrollPos : 0;
            }

            /// <summary>
            /// The finally block turns redraw back on even if setting the selection or scroll
            /// throws.
            /// </summary>
            public void Restore(bool pInvalidate)
            {
                try
                {
                    m_oScriptEditBox.SelectionStart = m_iSelectionStart;
                    m_oScriptEditBox.SelectionLength = m_iSelectionLength;
                    m_oScriptEditBox.VScrollPos = m_iVScrollBarPos;
                }
                finally 
                {
                    m_oScriptEditBox.RefreshEnable(m_iEventMask, pInvalidate);
                }
            }
        }

        //Window Messages
        private const uint WM_SETREDRAW = 0x0b;
        /// <summary>
        /// The base of the custom message range. The two rich-edit event-mask messages below are
        /// offsets from it.
        /// </summary>
        private const uint WM_USER = 0x0400;

        //Event values from wParm
        private const uint EM_GETEVENTMASK = (WM_USER + 59);
        private const uint EM_SETEVENTMASK = (WM_USER + 69);

        /// <summary>
        /// Set while ParseText runs, so a nested call returns at once instead of rebuilding the RTF
        /// again.
        /// </summary>
        private bool m_bParseText = false;
        /// <summary>
        /// Set while OnTextChanged parses and records undo. Any TextChanged raised by the Rtf
        /// assignment inside ParseText then finds it set and does nothing more than the base
        /// handler.
        /// </summary>
        private bool m_bInOnTextChanged = false;

        /// <summary>
        /// The popup list of commands. It is created once in the constructor and only shown or
        /// hidden afterwards.
        /// </summary>
        private DialogHelpList m_oDialogHelpList = null;
        private ToolTip m_oToolTip = null;
        /// <summary>
        /// True while the signature tooltip is visible. ToolTipFunctionShow(false) only refreshes a
        /// tooltip when this is already true.
        /// </summary>
        private bool m_bToolTipShown = false;
        /// <summary>
        /// True when the visible tooltip was opened by mouse hover. Any key press or a mouse move
        /// of more than a pixel then hides it.
        /// </summary>
        private bool m_bToolTipHoverShown = false;
        /// <summary>
        /// Records that MouseHover fired, so OnMouseMove knows to reset hover tracking once the
        /// mouse moves away.
        /// </summary>
        private bool m_bToolTipHovered = false;
        private Point m_oMousePosition = Point.Empty; 

        /// <summary>
        /// The command types the editor accepts. It filters CommandList and is passed to the parser
        /// in Validate, TryValidate and Run.
        /// </summary>
        private ScriptCmdTypeEnum m_eSupportedCmdTypes = ScriptCmdTypeEnum.Normal;
        private Dictionary<string, HelpSCmd> m_oCommandList = null;

        /// <summary>
        /// The text saved by ResetDirty. It stays null until then, so IsDirty is true even for an
        /// empty box.
        /// </summary>
        private string m_sOriginalText = null;
        /// <summary>
        /// Non-null only inside a Text or Rtf setter. A nested setter reuses the outer snapshot
        /// instead of taking a second one.
        /// </summary>
        private ScriptPosition m_oScriptPosition = null;
        private ContextMenuStrip m_oContextMenu = null;
        private DialogScriptSearch m_oDialogScriptSearch = null;

        /// <summary>
        /// Undo holds earlier states and redo holds states undone since the last recorded edit.
        /// AddUndo clears redo whenever it records a new step.
        /// </summary>
        private Stack<ScriptTextPosition> m_oStackUndo = null;
        private Stack<ScriptTextPosition> m_oStackRedo = null;
        /// <summary>
        /// The state after the last recorded step. AddUndo pushes it onto the undo stack before it
        /// takes a new one.
        /// </summary>
        private ScriptTextPosition m_oCurrentUndoRedo = null;
        /// <summary>
        /// Set while Undo or Redo restores a snapshot, so the TextChanged that the restore raises
        /// does not push a new undo step.
        /// </summary>
        private bool m_bUndoRedoLock = false;

        /// <summary>
        /// Characters that end the current token and are emitted as single-character tokens,
        /// outside strings and comments. The quote and percent characters are also handled earlier
        /// in Tokenize, as string and comment markers.
        /// </summary>
        private static readonly HashSet<char> TOKEN_ITEMS = new HashSet<char>(){ ' ', '\r', '\n', '\"', '(', '{', ')', '}', ',', '%' };
        /// <summary>
        /// The KeyData of the key now held down. It is set in OnKeyDown, read by AddUndo during the
        /// text change that the key causes, and reset to None in OnKeyUp.
        /// </summary>
        private Keys m_eCurrentKey = Keys.None;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScriptEditBox()
        {
            m_bToolTipHovered = false;
            m_oMousePosition = Point.Empty;
            m_eCurrentKey = Keys.None;
            // The baseline snapshot of the empty box. The first recorded edit pushes it, so undo
            // can return to the starting state.
            m_oCurrentUndoRedo = new ScriptTextPosition(this);

            m_oContextMenu = null;
            m_oScriptPosition = null;
            m_sOriginalText = null;
            m_oCommandList = null;

            AcceptsTab = true;
            HideSelection = false;

            m_eSupportedCmdTypes = ScriptCmdTypeEnum.Normal;

            m_oStackUndo = new Stack<ScriptTextPosition>();
            m_oStackRedo = new Stack<ScriptTextPosition>();

            this.WordWrap = false;

            // ParseText looks up the same font name for its RTF font table, so the font stays the
            // same after each re-coloring.
            this.Font = new Font(GetMonospaceFontName(), 7.8F);

            m_bParseText = false;
            m_bInOnTextChanged = false;
            m_oDialogHelpList = new DialogHelpList();
            m_oDialogHelpList.Init(this);

            m_oToolTip = new ToolTip();
            m_oToolTip.OwnerDraw = true;
            m_oToolTip.Draw += new DrawToolTipEventHandler(ToolTip_Draw);
            m_oToolTip.UseAnimation = false;
            m_oToolTip.UseFading = false;
            m_oToolTip.InitialDelay = 0;
            m_oToolTip.AutomaticDelay = 0;
            m_oToolTip.AutoPopDelay = 0;

            m_bToolTipShown = false;
            m_bToolTipHoverShown = false;

            m_oDialogScriptSearch = new DialogScriptSearch();
            m_oDialogScriptSearch.Init(this);
        }

        /// <summary>
        /// Gets the name of the monospace font.
        /// </summary>
        private string GetMonospaceFontName()
        {
            // The name comes from the font service's name provider, which is cast to
            // WinFontNameProvider before it is asked.
            IFontServiceProvider fontServiceProvider = PDFFactory.Worker.GetFontServiceProvider();
            WinFontNameProvider fontNamer = fontServiceProvider.FontNameProvider as WinFontNameProvider;
            return fontNamer.GetMonospaceFontName();
        }

        /// <summary>
        /// Hooks the parent form's Move event so that popups are hidden when the window moves. It
        /// has effect only once the box is on a form, because FindForm returns null before that.
        /// Each call adds one more handler.
        /// </summary>
        public void Initailize()
        { 
            Form oParent = FindForm();
            if( oParent != null )
                oParent.Move += form_Move;
        }

        /// <summary>
        /// When focus moves into the help list, the base handler is skipped, so no LostFocus is
        /// raised and the popups stay open.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (!Focused && !m_oDialogHelpList.HasFocuse())
            {
                base.OnLostFocus(e);

                m_oDialogHelpList.Hide();
                ToolTipFunctionHide();
            }
        }

        /// <summary>
        /// Popups are placed in screen coordinates, so they would be left behind by a moving form.
        /// They are hidden instead.
        /// </summary>
        private void form_Move(object sender, EventArgs e)
        {
            m_oDialogHelpList.Hide();
            ToolTipFunctionHide();
        }        

        /// <summary>
        /// The base handler runs first, so subscribers see the user's text before ParseText
        /// reassigns it as RTF.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // ParseText's Rtf assignment can raise TextChanged again. The flag stops that nested
            // event from parsing and recording undo a second time.
            if (!m_bInOnTextChanged)
            {
                try
                {
                    m_bInOnTextChanged = true;
                    ParseText();
                    // Recording follows parsing, so the undo snapshot holds the text as it is
                    // after the re-coloring.
                    AddUndo();
                }
                finally
                {
                    m_bInOnTextChanged = false;
                }
            }
        }

        /// <summary>
        /// Setting Text keeps the caret and vertical scroll where they were by index. A caller that
        /// wants the caret elsewhere sets SelectionStart afterwards, as SelectedCommand and
        /// SendKeyDown do.
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                try
                {
                    // base.Text raises OnTextChanged and ParseText, which sets Rtf. That inner
                    // setter sees this snapshot, restores it and clears the field, so this finally
                    // block then finds null and does not restore twice.
                    if (m_oScriptPosition == null)
                        m_oScriptPosition = new ScriptPosition(this);

                    // Any exception still reaches the finally block, so redraw is always turned
                    // back on.
                    base.Text = value;
                }
                finally
                {
                    if (m_oScriptPosition != null)
                        m_oScriptPosition.Restore(true);

                    m_oScriptPosition = null;
                }
            }
        }

        /// <summary>
        /// Used by ParseText after each change. The snapshot lets the RTF be replaced wholesale
        /// while the user's caret, selection and scroll stay where they were.
        /// </summary>
        public new string Rtf
        {
            get
            {
                return base.Rtf;
            }
            set
            {
                try
                {
                    // Inside a Text setter the outer snapshot already exists and is reused, so the
                    // caret is restored to its state from before the outer assignment.
                    if (m_oScriptPosition == null)
                    {
                        m_oScriptPosition = new ScriptPosition(this);
                    }

                    base.Rtf = value;
                }
                finally
                {
                    if( m_oScriptPosition != null )
                        m_oScriptPosition.Restore( true );

                    m_oScriptPosition = null;
                }
            }
        }

        /// <summary>
        /// Clearing the cache makes the next CommandList read rebuild it with the new filter.
        /// </summary>
        public void SetSupportedCommandTypes(ScriptCmdTypeEnum pCmdTypes)
        {
            m_eSupportedCmdTypes = pCmdTypes;
            m_oCommandList = null;
        }

        /// <summary>
        /// A dictionary list of supported commands including a little bit of help data
        /// </summary>
        internal Dictionary<string, HelpSCmd> CommandList
        {
            // Built lazily from ASCmd.CommandList and kept until SetSupportedCommandTypes clears
            // it.
            get
            {
                if (m_oCommandList == null)
                {
                    m_oCommandList = new Dictionary<string, HelpSCmd>();

                    foreach (string eCmdName in ASCmd.CommandList.Keys)
                    {
                        HelpSCmd oHelpCommand = ASCmd.CommandList[eCmdName];

                        // A command is kept only when its type has every bit set in the supported
                        // types. For example, with supported types Normal, a command typed Normal
                        // or Normal combined with another flag is kept, and one without Normal is
                        // not.
                        if ((m_eSupportedCmdTypes & oHelpCommand.CmdType) == m_eSupportedCmdTypes)
                        {
                            m_oCommandList.Add(eCmdName, oHelpCommand);
                        }
                    }
                }

                return m_oCommandList;
            }
        }

        /// <summary>
        /// A scrollbar is taken as visible when the outer size exceeds the client area by at least
        /// the scrollbar's system thickness, so no window style has to be read.
        /// </summary>
        private bool HScrollVisible
        {
            get
            {
                Rectangle clientRect = ClientRectangle;
                // The border also counts toward this difference, so the test relies on the
                // scrollbar being thicker than the border.
                return (Size.Height - clientRect.Height >= SystemInformation.HorizontalScrollBarHeight);
            }
        }

        private bool VScrollVisible
        {
            get
            {
                Rectangle clientRect = ClientRectangle;
                return (Size.Width - clientRect.Width >= SystemInformation.VerticalScrollBarWidth);
            }
        }

        /// <summary>
        /// The position setters move the scrollbar thumb and then post a scroll message so that the
        /// text scrolls to match.
        /// </summary>
        private int HScrollPos
        {
            get
            {
                return (int) User32.GetScrollPos((int)Handle, (int)ScrollBarType.SBHORZ);
            }
            set
            {
                User32.SetScrollPos(this.Handle, (int)ScrollBarType.SBHORZ, value, true);
                // The position goes into the upper 16 bits of the message parameter. For value 3
                // the parameter is 4 + 196608 = 196612.
                User32.PostMessageA(this.Handle, 276, (IntPtr)(4 + (65536 * value)), IntPtr.Zero);
            }
        }

        private int VScrollPos
        {
            get
            {
                return (int)User32.GetScrollPos((int)Handle, (int)ScrollBarType.SBVERT);
            }
            set
            {
                User32.SetScrollPos(this.Handle, (int)ScrollBarType.SBVERT, value, true);
                User32.PostMessageA(this.Handle, 277, (IntPtr)(4 + (65536 * value)), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Returns the event mask so that RefreshEnable can write it back. The mask is only read
        /// here and is not changed.
        /// </summary>
        private IntPtr RefreshDisable()
        {
            // Suspend redrawing, then extract and return the current event mask
            User32.SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            return User32.SendMessage(Handle, EM_GETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Writes back the saved event mask, turns redraw on and, if asked, repaints, because
        /// changes made while redraw was off were not drawn.
        /// </summary>
        private void RefreshEnable( IntPtr pEventMask, bool pInvalidate )
        {
            User32.SendMessage(Handle, EM_SETEVENTMASK, IntPtr.Zero, pEventMask);
            User32.SendMessage(Handle, WM_SETREDRAW, new IntPtr( 1 ), IntPtr.Zero);

            if (pInvalidate)
                Invalidate();
        }

        #region ParseText
        /// <summary>
        /// Builds a complete RTF document from the plain Text on each change. Color index 1 is dark
        /// red for strings, 2 is blue for commands and 4 is green for comments. It relies on the
        /// same Tokenize rules as CurrentContext, so the colors match what the popups assume.
        /// </summary>
        private void ParseText()
        {
            // A nested call is ignored. Only the outermost run builds and assigns the RTF.
            if (m_bParseText)
                return;

            try
            {
                m_bParseText = true;

                StringBuilder oStringBuilder = new StringBuilder();

                // The font table holds one entry, f0, and the body selects it with \f0.
                oStringBuilder.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fmodern\fprq1\fcharset0 ");
                oStringBuilder.Append(GetMonospaceFontName() + @";}}\r\n");
                // The color table starts with an empty entry, so \cf0 means the default text color
                // and \cf1 to \cf4 pick the listed colors in order.
                oStringBuilder.Append(@"{\colortbl ;\red128\green0\blue0;\red0\green0\blue255;\red255\green0\blue255;\red0\green128\blue0;}");
                // \fs20 is in half-points, so the text is drawn at 10 points.
                oStringBuilder.Append(@"{\*\generator Msftedit 5.41.21.2508;}\viewkind4\uc1\pard\f0\fs20 ");

                Boolean bIsInString = false;
                Boolean pInComment = false;

                List<string> oList = Tokenize(false, 0);

                int iCount = 0;
                foreach( string sTest in oList )
                {
                    if( sTest == "\"" )
                        iCount++;
                }


                // Each token switches color by itself, so the RTF depends on Tokenize keeping a
                // comment body and a quoted string as single tokens.
                foreach (string sToken in oList)
                {
                    // A comment turns green up to the next newline token. Tokenize only emits a
                    // percent token outside strings, so a percent sign inside quotes stays part of
                    // the string.
                    if (sToken == "%")
                    {
                        pInComment = true;
                        oStringBuilder.Append(@"\cf4 %");
                    }
                    else if (pInComment)
                    {
                        // The newline that ends a comment resets the color before the paragraph
                        // break, so the next line starts in the default color.
                        if (sToken == "\n")
                        {
                            pInComment = false;
                            oStringBuilder.Append(@"\cf0 \par ");
                        }
                        else
                        {
                            AddText( sToken, oStringBuilder );
                        }
                    }
                    else if (sToken == "\"")
                    {
                        // The opening quote is drawn in the string color and the closing quote
                        // before the reset, so both quotes share the string's color.
                        iCount--;
                        bIsInString = !bIsInString;

                        if (bIsInString)
                            oStringBuilder.Append(@"\cf1 " + "\"");
                        else
                            oStringBuilder.Append("\"" + @"\cf0 ");
                    }
                    else if (sToken == "\n" )
                    {
                        // Newlines inside a quoted string are part of the string token and reach
                        // AddText instead, which writes its own paragraph break.
                        oStringBuilder.Append(@"\par ");
                    }
                    else if (CommandList.ContainsKey(sToken.ToLower()))
                    {
                        // The lookup lowercases the token, and the dictionary uses the default
                        // case-sensitive comparer. Only lowercase keys can therefore match, and
                        // any casing of a command in the text is colored.
                        oStringBuilder.Append(@"\cf2 ");
                        AddText(sToken, oStringBuilder);
                        oStringBuilder.Append(@"\cf0 ");
                    }
                    else
                    {
                        AddText(sToken, oStringBuilder);
                    }
                }

                // A final paragraph mark closes the document body.
                oStringBuilder.Append(@"\par");

                // The assignment uses this class's Rtf setter, so the caret and scroll survive the
                // full replacement of the content.
                Rtf = oStringBuilder.ToString();
            }
            finally
            {
                m_bParseText = false;
            }
        }
        #endregion

        #region AddText
        /// <summary>
        /// Escapes one token for RTF. Backslash and braces become hex escapes because they are RTF
        /// syntax, control characters and characters up to 254 become hex byte escapes, and higher
        /// characters become Unicode escapes with '?' as the fallback.
        /// </summary>
        private void AddText(string pToken, StringBuilder pStringBuilder)
        {
            // RTF control words end at the first non-letter. After \par, a printable character
            // gets a space first, which RTF consumes as the delimiter, so "\nabc" becomes "\par
            // abc" and not the unknown word "\parabc".
            bool bLastWasCR = false;

            foreach (char cChar in pToken)
            {
                switch (cChar)
                {
                    case '\n':
                        pStringBuilder.Append("\\par");
                        bLastWasCR = true;
                        break;
                    case '\\':
                    case '{':
                    case '}':
                        AppendHex(cChar, pStringBuilder);
                        break;
                    default:
                        int iChar = (int)cChar;

                        if (iChar < 32)
                        {
                            AppendHex(cChar, pStringBuilder);
                        }
                        else if (iChar < 128)
                        {
                            // Only this branch needs the space. Hex and Unicode escapes start with
                            // a backslash and so already end the \par control word.
                            if (bLastWasCR)
                            {
                                pStringBuilder.Append(' ');
                                bLastWasCR = false;
                            }
                            pStringBuilder.Append(cChar);
                        }
                        else if (iChar < 255)
                        {
                            // Characters from 128 to 254 fit in one byte. For example, 'é' (233)
                            // becomes \'e9, which the ANSI code page in the header maps back.
                            AppendHex(cChar, pStringBuilder);
                        }
                        else
                        {
                            pStringBuilder.Append('\\');
                            pStringBuilder.Append('u');
                            pStringBuilder.Append(iChar.ToString());
                            pStringBuilder.Append('?');
                            bLastWasCR = false;
                        }
                        break;
                }
            }
        }
        #endregion

        #region AppendHex
        /// <summary>
        /// Writes a character as an RTF hex escape with exactly two lowercase digits. The cast to
        /// Byte keeps only the low byte of the character.
        /// </summary>
        private void AppendHex(char c, StringBuilder pStringBuilder)
        {
            // Single-digit values are padded, so a tab (9) becomes "09" and the escape \'09.
            string sValue = Convert.ToString((Byte)c, 16);

            if (sValue.Length == 1)
                sValue = "0" + sValue;

            pStringBuilder.Append('\\');
            pStringBuilder.Append('\'');
            pStringBuilder.Append(sValue[0]);
            pStringBuilder.Append(sValue[1]);
        }
        #endregion

        #region Tokenize
        /// <summary>
        /// Splits the text into tokens, optionally only the part before pCurrsorPosition. Each
        /// delimiter, quote and percent sign is its own token, a quoted body is one token, and a
        /// comment body runs to the newline as one token. Every character lands in some token, so
        /// the token lengths add up to the length of the scanned text, which GetFunction relies on.
        /// </summary>
        internal List<string> Tokenize(bool pToCursor, int pCurrsorPosition)
        {
            StringBuilder oStringBuilder = new StringBuilder();
            List<string> oArgumentList = new List<string>();
            bool bQuoteCalled = false;
            bool bCommentCalled = false;

            string sText = Text;

            // pCurrsorPosition must be between 0 and the text length when pToCursor is true, or
            // Substring throws.
            if( pToCursor )
                sText = sText.Substring( 0, pCurrsorPosition );

            foreach (char c in sText)
            { 
                // Each quote toggles string mode, even an escaped-looking one, so a string ends at
                // the next quote. Inside a comment, quotes are ordinary comment text.
                if (c == '\"' && !bCommentCalled)
                {
                    bQuoteCalled = !bQuoteCalled;

                    if (oStringBuilder.Length > 0)
                        oArgumentList.Add(oStringBuilder.ToString());

                    oArgumentList.Add("\"");
                    oStringBuilder.Length = 0;
                }
                else if (c == '%' && !bQuoteCalled)
                {
                    // Once a comment starts, every character up to the next newline is appended to
                    // a single token. A further percent sign still splits that token.
                    bCommentCalled = true;

                    if (oStringBuilder.Length > 0)
                        oArgumentList.Add(oStringBuilder.ToString());

                    oArgumentList.Add("%");
                    oStringBuilder.Length = 0;
                }
                else if( bCommentCalled )
                {
                    // The newline is emitted as its own token, so both ParseText and
                    // CurrentContext see the end of the comment.
                    if( c == '\n' )
                    {
                        bCommentCalled = false;
                        if( oStringBuilder.Length > 0 )
                            oArgumentList.Add( oStringBuilder.ToString() );

                        oArgumentList.Add("\n");
                        oStringBuilder.Length = 0;
                    }
                    else
                    {
                        oStringBuilder.Append( c );
                    }
                }
                else if (TOKEN_ITEMS.Contains(c) && !bQuoteCalled)
                {
                    // Inside quotes, delimiters such as spaces and commas are kept in the string
                    // token. For example, "a, b" yields three tokens: a quote, the text a, b and a
                    // quote.
                    if(oStringBuilder.Length > 0)
                        oArgumentList.Add(oStringBuilder.ToString());

                    oArgumentList.Add(c.ToString());
                    oStringBuilder.Length = 0;
                }
                else
                {
                    oStringBuilder.Append(c);
                }
            }

            // Text left after the last delimiter, or an unclosed string or comment, is flushed as
            // a final token.
            if (oStringBuilder.Length > 0)
                oArgumentList.Add(oStringBuilder.ToString());

            return oArgumentList;
        }
        #endregion

        #region TooltipListFunction
        /// <summary>
        /// Uses the caret as the position.
        /// </summary>
        private CommandContextEnum CurrentContext(char pNewChar)
        {
            return CurrentContext(pNewChar, SelectionStart);
        }

        /// <summary>
        /// Works out the context from the tokens before pCursorPosition, with pNewChar as a
        /// character about to be inserted; '\0' means none. A comment wins over a string, and both
        /// win over a pending parenthesis. Then comes the open-parenthesis depth, and last whether
        /// the character starts or continues a word.
        /// </summary>
        private CommandContextEnum CurrentContext(char pNewChar, int pCursorPosition)
        {
            bool isInString = false;
            bool inComment = false;
            int paramCount = 0;

            // Tokens from the text before the position are enough, because the context depends
            // only on what has been typed so far.
            List<string> oArgumentList = Tokenize(true, pCursorPosition);

            foreach (string sToken in oArgumentList)
            {
                // No continue follows here, so the percent token also runs through the checks
                // below, where it matches none of them.
                if (sToken == "%")
                {
                    inComment = true;
                }

                if (sToken == "\"")
                {
                    isInString = !isInString;
                }
                else if(inComment)
                {
                    if (sToken == "\n")
                        inComment = false;
                }
                else if (!isInString)
                {
                    if (sToken == "(")
                    {
                        paramCount++;
                    }
                    else if (sToken == ")")
                    {
                        paramCount--;
                    }
                }
            }

            // The pending character is tested after the scan because it is not in the text yet. A
            // key press of '%' or '"' switches the context before the character appears.
            if (inComment || pNewChar == '%')
                return CommandContextEnum.Comment;

            if (isInString || pNewChar == '\"')
                return CommandContextEnum.InString;

            if (pNewChar == '(')
                return CommandContextEnum.StartParams;

            if (pNewChar == ')')
                return CommandContextEnum.EndParams;

            // Depth counts unmatched '(' outside strings and comments. For example, "foo(a, (b"
            // gives 2 and so InCommandParams.
            if( paramCount > 0 )
                return CommandContextEnum.InCommandParams;

            // When there are no tokens, lastChar stays a space, so a letter typed into an empty
            // box or after whitespace counts as starting a command.
            char lastChar = ' ';

            string lastArgument = oArgumentList.Count > 0 ? oArgumentList[oArgumentList.Count - 1] : null;

            if (!string.IsNullOrEmpty(lastArgument))
            {
                lastChar = lastArgument[lastArgument.Length - 1];
            }

            // A letter or digit after whitespace starts a command and after anything else
            // continues one. For example, typing 'p' after "x " gives StartCommand and typing 'd'
            // after "ab" gives Command. A control character after whitespace gives None, and
            // punctuation always gives None.
            if( !char.IsWhiteSpace( pNewChar ) && (char.IsLetterOrDigit( pNewChar ) || char.IsControl(pNewChar))) 
            {
                if (char.IsWhiteSpace(lastChar))
                {
                    if( char.IsControl( pNewChar ) )
                        return CommandContextEnum.None;

                    return CommandContextEnum.StartCommand;
                }
                else
                {
                    return CommandContextEnum.Command;
                }
            }

            return CommandContextEnum.None;
        }

        /// <summary>
        /// Replaces the whitespace-bounded word around the caret with the chosen command and an
        /// opening parenthesis. It then puts the caret after the parenthesis and opens the
        /// signature tooltip.
        /// </summary>
        internal void SelectedCommand(string pCommand)
        {
            int iStartWordIndex = GetWordStart();
            int iEndWordIndex = GetWordEnd();

            string sText = Text;
            // For example, with "pri x", the caret at 3 and the command "print", the word spans 0
            // to 3 and the text becomes "print( x".
            Text = sText.Substring(0, iStartWordIndex) + pCommand + "(" + sText.Substring(iEndWordIndex);

            // The Text setter put the caret back at its old index, so it is moved here. In the
            // example it becomes 5 + 0 + 1 = 6, just after "(".
            SelectionStart = pCommand.Length + iStartWordIndex + 1;

            ToolTipFunctionShow();
        }

        /// <summary>
        /// With pPrefixOnly, returns the word from its start up to the caret plus the pending
        /// character, unless that character is a control character. For example, "ab" with the
        /// caret at 2 and key 'c' gives "abc". Otherwise it returns the whole whitespace-bounded
        /// word around the caret.
        /// </summary>
        internal string GetCurrentWord(bool pPrefixOnly, char pNewChar)
        {
            int iStart = GetWordStart();

            if (pPrefixOnly)
            {
                // '\0' and other control characters are not part of the word, so callers pass '\0'
                // to get only the text already typed.
                if (char.IsControl(pNewChar))
                    return Text.Substring(iStart, SelectionStart - iStart);

                return Text.Substring(iStart, SelectionStart - iStart) + pNewChar;
            }

            int iEnd = GetWordEnd();
            return Text.Substring(iStart, iEnd - iStart);
        }

        /// <summary>
        /// Returns the whitespace-bounded word around any index. OnMouseHover uses it for the
        /// character under the mouse.
        /// </summary>
        internal string GetWord(int pCursorPosition)
        {
            int iStart = GetWordStart(pCursorPosition, false);
            int iEnd = GetWordEnd(pCursorPosition, false);
            return Text.Substring(iStart, iEnd - iStart);
        }

        /// <summary>
        /// Uses the caret as the position.
        /// </summary>
        private string GetCurrentFunction(out int pStartAt, out int pParamCount)
        {
            return GetFunction(SelectionStart, out pStartAt, out pParamCount);
        }

        /// <summary>
        /// Finds the command whose parentheses enclose pCursorPosition. pParamCount receives the
        /// index of the argument being typed and pStartAt receives where the command name starts.
        /// If no unmatched '(' lies before the position, the name comes out empty and lookups in
        /// CommandList fail.
        /// </summary>
        private string GetFunction(int pCursorPosition, out int pStartAt, out int pParamCount)
        {
            pParamCount = 0;
            pStartAt = 0;

            int iSkippedLength = 0;
            int iParamCount = 0;

            List<string> oArgumentList = Tokenize( true, pCursorPosition );

            // Walks the tokens backwards. Each ')' raises the count and each '(' lowers it, so
            // nested calls balance out, and the first '(' that takes the count to -1 is the
            // enclosing one.
            for( int i = oArgumentList.Count - 1; i >= 0; i-- )
            {
                string sSubString = oArgumentList[i];

                switch( sSubString )
                {
                    case "(":
                        iParamCount--;
                        break;
                    case ")":
                        iParamCount++;
                        break;
                    // Only commas at the enclosing level count as argument separators. Commas
                    // inside nested parentheses are skipped, and commas inside strings never reach
                    // here, because they are part of a string token.
                    case ",":
                        if (iParamCount == 0)
                            pParamCount++;
                        break;
                }

                // The length is added before the break, so the '(' itself is included in the
                // skipped length.
                iSkippedLength += sSubString.Length;

                if( iParamCount == -1 )
                    break;
            }

            // Worked example: "foo(a, b" with the position at 8 gives tokens "foo", "(", "a", ",",
            // " ", "b". The walk back over "b", " ", ",", "a" and "(" skips 5, so iStart is 3, the
            // index of "(", and pParamCount is 1.
            int iStart = pCursorPosition - iSkippedLength;
            pStartAt = GetWordStart(iStart, false);

            // The name is the run of non-whitespace characters that ends at the '('. In the
            // example that is "foo", starting at 0.
            return Text.Substring(pStartAt, iStart - pStartAt);
        }

        private int GetWordStart()
        {
            return GetWordStart(SelectionStart, false);
        }

        private int GetWordStart(bool pAllowWhiteSpace)
        {
            return GetWordStart(SelectionStart, pAllowWhiteSpace);
        }

        /// <summary>
        /// Moves left from pIndex while the previous character belongs to the word. A word normally
        /// ends at whitespace. With pAllowWhiteSpace it ends only at '(', ')', ',' or a newline, so
        /// a whole argument slot, spaces included, is taken.
        /// </summary>
        private int GetWordStart(int pIndex, bool pAllowWhiteSpace)
        {
            string sText = Text;
            int iSelectionStart = pIndex;
            
            // Index 0 returns at once, because there is no previous character to read.
            if (iSelectionStart == 0)
                return iSelectionStart;

            Char cStart = sText[iSelectionStart - 1];

            // The character tested is always the one before iSelectionStart, so the result is the
            // index of the word's first character.
            while (iSelectionStart > 0 && (pAllowWhiteSpace ? (cStart != '(' && cStart != ')' && cStart != ',' && cStart != '\n') : Char.IsWhiteSpace(cStart) == false))
            {
                iSelectionStart--;

                if (iSelectionStart == 0)
                    return 0;

                cStart = sText[iSelectionStart - 1];
            }

            return iSelectionStart;
        }

        private int GetWordEnd()
        {
            return GetWordEnd(SelectionStart, false);
        }

        private int GetWordEnd(bool pAllowWhiteSpace)
        {
            return GetWordEnd(SelectionStart, pAllowWhiteSpace);
        }

        /// <summary>
        /// Moves right from pIndex while the character at the index is not whitespace, and returns
        /// the first index past the word or the text length.
        /// </summary>
        private int GetWordEnd(int pIndex, bool pAllowWhiteSpace)
        {
            string sText = Text;
            int iSelectionStart = pIndex;

            // An index at or past the end returns unchanged, so indexing below stays in range.
            if (iSelectionStart >= sText.Length)
                return iSelectionStart;

            Char cStart = sText[iSelectionStart];

            while (iSelectionStart < sText.Length && (Char.IsWhiteSpace(cStart) == false || pAllowWhiteSpace && cStart != '(' && cStart != ')' && cStart != ',' && cStart != '\n'))
            {
                iSelectionStart++;

                if (iSelectionStart == sText.Length)
                    return iSelectionStart;

                cStart = sText[iSelectionStart];
            }

            return iSelectionStart;
        }
        #endregion

        #region Events
        /// <summary>
        /// While the help list is open, navigation and accept keys go to it and are consumed.
        /// Otherwise Tab, Ctrl+Space and Ctrl+Shift+Space drive the completion helpers. Each
        /// handled case returns before the shared shortcuts and the base handler run.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (m_bToolTipHoverShown)
                ToolTipFunctionHide();

            // Stored before any handling, because AddUndo reads it during the text change that
            // this key causes.
            m_eCurrentKey = e.KeyData;

            // Process key if function list is visible
            if (m_oDialogHelpList.Visible)
            {
                // Each case sets Handled and returns early, so the control never sees keys meant
                // for the list.
                switch (e.KeyData)
                {
                    case Keys.Escape:
                        m_oDialogHelpList.Hide();
                        ToolTipFunctionHide();
                        e.Handled = true;
                        return;
                    case Keys.Down:
                        m_oDialogHelpList.ItemDown();
                        e.Handled = true;
                        return;
                    case Keys.Up:
                        m_oDialogHelpList.ItemUp();
                        e.Handled = true;
                        return;
                    case Keys.Return:
                    case Keys.Tab:
                        m_oDialogHelpList.ItemSelected();
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    // Prior and Next are the Page Up and Page Down keys.
                    case Keys.Prior:
                        m_oDialogHelpList.ItemPageUp();
                        e.Handled = true;
                        return;
                    case Keys.Next:
                        m_oDialogHelpList.ItemPageDown();
                        e.Handled = true;
                        return;
                    // Ctrl+Space with the list open selects the entry that matches the prefix
                    // typed so far, without inserting a space.
                    case Keys.Space | Keys.Control:
                        m_oDialogHelpList.SelecItem(GetCurrentWord(true,'\0'));
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    case Keys.Space | Keys.Control | Keys.Shift :
                        ToolTipFunctionShow();
                        e.Handled = true;
                        return;
                }
            }
            else
            {
                // Tab is always consumed here, so it never inserts a tab character while the list
                // is closed.
                switch (e.KeyData)
                {
                        // Tab used to fill in function parameters when assumed to be optional
                        // Will add in defaults, don't fill in if no defaults
                    case Keys.Tab:
                        ToolTipFunctionDefault();
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                        // Causes the function list to be displayed.
                    case Keys.Space | Keys.Control:
                        TooltipListFunctionShow();
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    case Keys.Space | Keys.Control | Keys.Shift :
                        ToolTipFunctionShow();
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    case Keys.Escape:
                        ToolTipFunctionHide();
                        e.Handled = true;
                        return;
                }
            }

            // The search and go-to-line shortcuts fall through to the base handler after running.
            switch (e.KeyData)
            {
                    //Find
                case Keys.F | Keys.Control:
                    ShowFind();
                    break;
                case Keys.F | Keys.Shift | Keys.Control:
                    m_oDialogScriptSearch.ShowSearch( true, true );
                    break;
                case Keys.F3:
                    m_oDialogScriptSearch.FindNext();
                    break;
                case Keys.F3 | Keys.Shift:
                    m_oDialogScriptSearch.FindPrevious();
                    break;
                case Keys.G | Keys.Control:
                    ShowGoToLine();
                    break;
                // These call this class's Undo and Redo, which work on the own snapshot stacks.
                case Keys.Z | Keys.Control:
                    Undo();
                    break;
                case Keys.Y | Keys.Control:
                    Redo();
                    break;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Runs before the typed character is inserted, so CurrentContext is given the character
        /// separately.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // With text selected the key replaces the selection, so the completion helpers are
            // skipped.
            if (SelectionLength > 0)
            {
                base.OnKeyPress(e);
                return;
            }

            // The result decides whether the key opens, updates or hides the command list or the
            // signature tooltip.
            CommandContextEnum oContext = CurrentContext(e.KeyChar);

            switch (oContext)
            {
                    //Dialog list
                case CommandContextEnum.Command:
                    if (m_oDialogHelpList.Visible)
                    {
                        m_oDialogHelpList.SelecItem(GetCurrentWord(true, e.KeyChar));
                    }
                    break;

                case CommandContextEnum.StartCommand:
                    TooltipListFunctionShow(oContext, e.KeyChar);
                    break;
                    //Tool tip
                case CommandContextEnum.StartParams:
                    ToolTipFunctionShow(oContext, e.KeyChar, true);
                    break;

                case CommandContextEnum.InCommandParams:
                    ToolTipFunctionShow(oContext, e.KeyChar, false);
                    break;

                case CommandContextEnum.EndParams:
                    if (m_oDialogHelpList.Visible)
                    {
                        m_oDialogHelpList.Hide();
                    }
                    ToolTipFunctionHide();
                    break;

                case CommandContextEnum.None:
                case CommandContextEnum.InString:
                    if (m_oDialogHelpList.Visible)
                        m_oDialogHelpList.Hide();
                    break;
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Backspace and the arrow keys move the caret between arguments, so a tooltip that is
        /// already shown is refreshed for the new position. It is not opened if it was not shown.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            try
            {
                // While the list is open the tooltip is hidden, so it is not refreshed.
                if (!m_oDialogHelpList.Visible)
                {
                    switch (e.KeyData)
                    {
                        case Keys.Back:
                        case Keys.Right:
                        case Keys.Left:
                            ToolTipFunctionShow(false);
                            break;
                    }
                }

                base.OnKeyUp( e );
            }
            finally
            {
                // Reset in finally, so a later text change made outside a key press, such as a
                // menu paste, is always recorded by AddUndo.
                m_eCurrentKey = Keys.None;
            }

        }

        /// <summary>
        /// Any click moves the caret away from where the popups were placed, so both are closed.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);

            if (m_oDialogHelpList.Visible == true)
            {
                m_oDialogHelpList.Hide();
            }
            ToolTipFunctionHide();

            if (mevent.Button == MouseButtons.Right)
            {
                ShowContextMenu(this, mevent);
            }
        }


        /// <summary>
        /// A move of at most one pixel on both axes counts as staying put, so small jitter does not
        /// close a hover tooltip or restart hover tracking.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove( e );

            int iXDiff = e.X > m_oMousePosition.X ? e.X - m_oMousePosition.X : m_oMousePosition.X - e.X; 
            int iYDiff = e.Y > m_oMousePosition.Y ? e.Y - m_oMousePosition.Y : m_oMousePosition.Y - e.Y ;
            
            // The distances are absolute values computed by hand. For example, a move from (10,
            // 10) to (12, 10) gives 2 and counts as leaving.
            if( iXDiff > 1 || iYDiff > 1 )
            {
                if (m_bToolTipHovered)
                {
                    FormsUtil.ResetMouseHover(this.Handle);
                    m_bToolTipHovered = false;
                }

                if (m_bToolTipHoverShown)
                    ToolTipFunctionHide();
            }

            m_oMousePosition = e.Location;
        }

        protected override void OnMouseHover(EventArgs e)
        {
            m_bToolTipHovered = true;

            base.OnMouseHover(e);

            if (m_oDialogHelpList.Visible == false && m_bToolTipShown == false )
            {
                // Need to y off the character hot spot for the mouse position
                int iIndex = GetCharIndexFromPosition( m_oMousePosition );
                // The index is of the character nearest to the mouse, which can be far away when
                // the mouse is past a line's end or below the text.
                Point oPosition = GetPositionFromCharIndex( iIndex );

                // A mouse more than 32 pixels from that character's position is over empty space,
                // so no tooltip is shown.
                if( Math.Abs( m_oMousePosition.X - oPosition.X ) > 32 || Math.Abs( m_oMousePosition.Y - oPosition.Y ) > 32 )
                    return;

                // '\0' means no pending character, so the context is that of the text up to the
                // hovered index.
                CommandContextEnum oContext = CurrentContext('\0', iIndex);

                switch (oContext)
                {
                    case CommandContextEnum.StartCommand:
                    case CommandContextEnum.Command:

                        {
                            string sCommand = GetWord(iIndex).ToLower();
                            HelpSCmd oHelpCommand;

                            if (CommandList.TryGetValue(sCommand, out oHelpCommand) == true && oHelpCommand != null)
                            {
                                // The tooltip is placed under the start of the hovered word,
                                // clamped to the left edge when the word is scrolled out of view.
                                Point oCommandPosition = GetPositionFromCharIndex(GetWordStart(iIndex, false));
                                oCommandPosition.Y += TIP_YOFFSET;
                                if (oCommandPosition.X < 0)
                                    oCommandPosition.X = 0;

                                string sSignature = oHelpCommand.GetSignature();
                                m_oToolTip.Show(sSignature, this, oCommandPosition);
                                m_bToolTipShown = true;
                                m_bToolTipHoverShown = true;
                            }
                        }
                        break;
                    case CommandContextEnum.StartParams:
                    case CommandContextEnum.InCommandParams:
                    case CommandContextEnum.InString:
                    case CommandContextEnum.EndParams:
                        {
                            int iStartWordIndex;
                            int iParamCount;

                            // Inside parentheses, the enclosing command and the index of the
                            // argument under the mouse choose which parameter the signature
                            // highlights.
                            string sCommand = GetFunction(iIndex, out iStartWordIndex, out iParamCount).ToLower();
                            HelpSCmd oHelpCommand;

                            if (CommandList.TryGetValue(sCommand, out oHelpCommand) == true && oHelpCommand != null)
                            {
                                Point oCommandPosition = GetPositionFromCharIndex(iIndex);
                                // The height comes from the hovered line and the horizontal
                                // position from the command name, so the tooltip lines up with the
                                // command.
                                oCommandPosition.X = GetPositionFromCharIndex(iStartWordIndex).X;
                                oCommandPosition.Y += TIP_YOFFSET;
                                if (oCommandPosition.X < 0)
                                    oCommandPosition.X = 0;

                                m_oToolTip.Show(oHelpCommand.GetSignature(iParamCount), this, oCommandPosition);
                                m_bToolTipShown = true;
                                m_bToolTipHoverShown = true;
                            }
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Runs the key-press handling, which expects the character not yet in the text, then
        /// inserts the character at the caret, moves the caret past it and gives focus back to the
        /// editor.
        /// </summary>
        internal void SendKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // The text and caret are read before OnKeyPress, because that handler can open popups
            // but does not insert the character.
            string sText = Text;
            int iPosition = SelectionStart;

            OnKeyPress(e);

            Text = sText.Substring( 0, iPosition ) + e.KeyChar.ToString() + sText.Substring( iPosition );

            SelectionStart = iPosition + 1;

            Focus();
        }

        /// <summary>
        /// Applies Backspace, Delete, Right and Left to the text and caret directly, then runs the
        /// key-down handling for that key. At either end of the text, where the key would do
        /// nothing, the key-down handling is skipped as well. Focus goes back to the editor in
        /// every case.
        /// </summary>
        internal void SendKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            Keys oKeyCode = e.KeyCode;
            switch (oKeyCode)
            {
                case Keys.Back:
                    {
                        string sText = Text;
                        int iPosition = this.SelectionStart;

                        // Backspace at position 0 does nothing. Otherwise it removes the character
                        // before the caret, so for "abc" with the caret at 2 the text becomes "ac"
                        // and the caret 1.
                        if (iPosition > 0)
                        {
                            Text = sText.Substring(0, iPosition - 1) + sText.Substring(iPosition);
                            SelectionStart = iPosition - 1;

                            // OnKeyDown runs after the edit, so any popup handling sees the
                            // changed text.
                            OnKeyDown(e);
                        }
                    }
                    break;
                case Keys.Delete:
                    {
                        string sText = Text;
                        int iPosition = this.SelectionStart;

                        if (iPosition < sText.Length)
                        {
                            Text = sText.Substring(0, iPosition) + sText.Substring(iPosition + 1);
                            SelectionStart = iPosition;

                            OnKeyDown(e);
                        }
                    }
                    break;
                case Keys.Right:
                    {
                        int iPosition = this.SelectionStart;
                        if (iPosition < Text.Length)
                        {
                            SelectionStart = iPosition+1;

                            OnKeyDown(e);
                        }
                    }
                    break;
                case Keys.Left:
                    {
                        int iPosition = this.SelectionStart;
                        if (iPosition > 0)
                        {
                            SelectionStart = iPosition - 1;

                            OnKeyDown(e);
                        }
                    }
                    break;
            }

            Focus();
        }


        #endregion

        #region TooltipListFunction
        /// <summary>
        /// Finds the context with no pending character, as for Ctrl+Space, then opens the list.
        /// </summary>
        private void TooltipListFunctionShow()
        {
            CommandContextEnum eContext = CurrentContext('\0');
            TooltipListFunctionShow(eContext, '\0');
        }

        /// <summary>
        /// Opens the command list below the caret, or below the start of a partly typed word, and
        /// preselects the entry matching what has been typed. Any other context leaves the list
        /// closed.
        /// </summary>
        private void TooltipListFunctionShow(CommandContextEnum pCurrentContext, char pKeyPressed)
        {
            // The tooltip is hidden first, so the list and the tooltip are never open together.
            ToolTipFunctionHide();

            if (m_oDialogHelpList.Visible == false)
            {
                Point oStartPoint = Point.Empty;

                string sCurrentWord = string.Empty;

                // At the start of a command the only text is the key being pressed, which is not
                // in the text yet, so the list opens at the caret.
                if (pCurrentContext == CommandContextEnum.StartCommand ||
                    pCurrentContext == CommandContextEnum.None)
                {
                    sCurrentWord = pKeyPressed.ToString();
                    oStartPoint = GetPositionFromCharIndex(SelectionStart);
                }
                else if (pCurrentContext == CommandContextEnum.Command)
                {
                    // The list opens at the start of the typed prefix, which begins prefix-length
                    // characters before the caret. With "pr" typed and 'i' pending at caret 10,
                    // the word is "pri" and the list opens at index 7.
                    sCurrentWord = GetCurrentWord(true, pKeyPressed);
                    oStartPoint = GetPositionFromCharIndex(SelectionStart - sCurrentWord.Length);
                }
                else
                    return;

                oStartPoint.Y += TIP_YOFFSET;
                // The list is a separate window, so its location must be in screen coordinates.
                oStartPoint = PointToScreen(oStartPoint);

                m_oDialogHelpList.Location = oStartPoint;

                m_oDialogHelpList.Show( this );
                m_oDialogHelpList.SelecItem(sCurrentWord);
            }
        }
        #endregion
        #region ToolTipFunction

        /// <summary>
        /// Handles Tab inside parentheses by filling in the current argument with its default, when
        /// the command defines one. For the last parameter it also closes the call, and for any
        /// other it adds ", " and moves on to the next parameter's tooltip. Outside parentheses it
        /// only hides the popups.
        /// </summary>
        private void ToolTipFunctionDefault()
        {
            CommandContextEnum oContext = CurrentContext('\0');

            if (oContext == CommandContextEnum.StartParams || oContext == CommandContextEnum.InCommandParams)
            {
                int iStartIndex;
                int iArgumentIndex;

                // iArgumentIndex receives the zero-based index of the argument at the caret,
                // counted from the commas before it.
                string sCurrentCommand = GetCurrentFunction(out iStartIndex, out iArgumentIndex).ToLower();


                HelpSCmd oHelpCommand = null;

                if (CommandList.TryGetValue(sCurrentCommand, out oHelpCommand) && oHelpCommand != null)
                {
                    // The index of the last parameter. Only that one is closed with ")".
                    int iLastIndex = oHelpCommand.Parameters.Count - 1;
                    string sDefaultArgument = oHelpCommand.GetDefault(iArgumentIndex);

                    if (string.IsNullOrEmpty(sDefaultArgument) == false )
                    {
                        int iWordStart = GetWordStart(true);
                        int iWordEnd = GetWordEnd(true);
                        string sText = Text;

                        string sCommand = sText.Substring(iWordStart, iWordEnd - iWordStart);

                        int iSelectionStart;

                        if (iArgumentIndex == iLastIndex)
                        {
                            Text = sText.Substring(0, iWordStart) + " " + sDefaultArgument + ")" + sText.Substring(iWordEnd);

                            // The caret goes after the inserted text. With default "10" and the
                            // slot starting at 4, the text gets " 10)" and the caret moves to 4 +
                            // 2 + 2 = 8, just past ")".
                            iSelectionStart = sDefaultArgument.Length + iWordStart + 2;
                            SelectionStart = iSelectionStart;
                            ToolTipFunctionHide();
                        }
                        else
                        {
                            Text = sText.Substring(0, iWordStart) + " " + sDefaultArgument + ", " + sText.Substring(iWordEnd);

                            // Here the text gets " 10, ", so the caret is at 4 + 2 + 3 = 9, after
                            // the space that follows the comma.
                            iSelectionStart = sDefaultArgument.Length + iWordStart + 3;
                            SelectionStart = iSelectionStart;
                            ToolTipFunctionShow();
                        }
                    }
                }
            }
            else
                ToolTipFunctionHide();

            // The list is closed on every path, so a Tab never leaves it open.
            if (m_oDialogHelpList.Visible)
                m_oDialogHelpList.Hide();
        }

        /// <summary>
        /// Returns true when a carriage return or newline appears before the first non-whitespace
        /// character. For example, "  \r\nx" gives true, while "  x" and an empty string give
        /// false.
        /// </summary>
        private bool StartsWithCarageReturn(string pText)
        {
            foreach (char c in pText)
            {
                if (Char.IsWhiteSpace(c))
                {
                    if (c == '\n' || c == '\r')
                        return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears both flags, so later refreshes through ToolTipFunctionShow(false) do nothing
        /// until the tooltip is forced open again.
        /// </summary>
        private void ToolTipFunctionHide()
        {
            m_oToolTip.Hide(this);
            m_bToolTipShown = false;
            m_bToolTipHoverShown = false;
        }

        /// <summary>
        /// Forces the tooltip for the caret's current context, as for Ctrl+Shift+Space and after a
        /// command is chosen.
        /// </summary>
        private void ToolTipFunctionShow()
        {
            CommandContextEnum eContext = CurrentContext('\0');
            ToolTipFunctionShow( eContext, '\0', true );
        }

        /// <summary>
        /// With pForceShow false this only refreshes a tooltip that is already shown, which OnKeyUp
        /// relies on.
        /// </summary>
        private void ToolTipFunctionShow(bool pForceShow)
        {
            CommandContextEnum eContext = CurrentContext('0');
            ToolTipFunctionShow(eContext, '\0', pForceShow);
        }

        /// <summary>
        /// Shows or refreshes the signature tooltip for the command at the caret. pKeyPressed is a
        /// character that is about to be inserted and is not in the text yet. Contexts outside
        /// parentheses hide the tooltip, and the help list is closed afterwards in every case.
        /// </summary>
        private void ToolTipFunctionShow(CommandContextEnum pCommandContext, char pKeyPressed, bool pForceShow)
        {
            // don't show if not already shown and not forced
            if( !m_bToolTipShown && !pForceShow )
                return;

            if (pCommandContext == CommandContextEnum.StartParams)
            {
                // At StartParams the '(' has not been typed yet, so the word before the caret is
                // the command name, and argument 0 is highlighted.
                string sCommand = GetCurrentWord(true, '\0').ToLower();
                HelpSCmd oHelpCommand = null;

                if (CommandList.TryGetValue(sCommand, out oHelpCommand) && oHelpCommand != null)
                {
                    Point oCommandPosition = GetPositionFromCharIndex(GetWordStart());
                    oCommandPosition.Y += TIP_YOFFSET;
                    if (oCommandPosition.X < 0)
                        oCommandPosition.X = 0;

                    m_oToolTip.Show(oHelpCommand.GetSignature(0), this, oCommandPosition);
                    m_bToolTipShown = true;
                }
            }
            else if (pCommandContext == CommandContextEnum.InCommandParams || pCommandContext == CommandContextEnum.InString )
            {
                int iStartWordIndex;
                int iParamCount;

                string sCommand = GetCurrentFunction(out iStartWordIndex, out iParamCount).ToLower();

                // A pending comma is not in the text yet, so the argument index is raised by one
                // to highlight the argument that the comma starts.
                if (pKeyPressed == ',')
                    iParamCount++;

                HelpSCmd oHelpCommand = null;

                if (CommandList.TryGetValue(sCommand, out oHelpCommand) && oHelpCommand != null)
                {
                    Point oCommandPosition = GetPositionFromCharIndex(SelectionStart);
                    // As for hover, the height comes from the caret's line and the horizontal
                    // position from the command name.
                    oCommandPosition.X = GetPositionFromCharIndex(iStartWordIndex).X;
                    oCommandPosition.Y += TIP_YOFFSET;
                    if (oCommandPosition.X < 0)
                        oCommandPosition.X = 0;

                    string sSignature = oHelpCommand.GetSignature(iParamCount);
                    m_oToolTip.Show(sSignature, this, oCommandPosition);

                    m_bToolTipShown = true;
                }
            }
            else
            {
                ToolTipFunctionHide();
            }

            if (m_oDialogHelpList.Visible)
                m_oDialogHelpList.Hide();
        }

        /// <summary>
        /// Draws the tooltip on a pale yellow background. Each line is split at '|', and the
        /// segments alternate black and red, so for "Print(|text|, count)" only "text" is red.
        /// Segments are placed side by side from x = 4, and each line moves down by the measured
        /// height.
        /// </summary>
        private void ToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.Graphics.Clear(Color.FromArgb(255, 255, 225));
            e.DrawBorder();

            // Lines are split only on "\r\n", so a bare '\n' stays inside one drawn line.
            string[] allLines = e.ToolTipText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TextFormatFlags flags = TextFormatFlags.NoPadding;

            Rectangle rect;
            int height = 0;
            for (int i = 0; i < allLines.Length; ++i)
            {
                // Each line starts 4 pixels from the left edge, after the border.
                int width = 4;
                string[] lineParts = allLines[i].Split(new char[] { '|' });
                Size size = Size.Empty;

                for (int j = 0; j < lineParts.Length; ++j)
                {
                    size = TextRenderer.MeasureText(e.Graphics, lineParts[j], e.Font, new Size(10, 10), flags);
                    rect = new Rectangle(width, height, size.Width, size.Height);

                    // Even segments lie outside the '|' pairs and odd segments inside them.
                    if (j % 2 == 0)
                    {
                        TextRenderer.DrawText(e.Graphics, lineParts[j], e.Font, rect, Color.Black, flags);
                    }
                    else
                    {
                        TextRenderer.DrawText(e.Graphics, lineParts[j], e.Font, rect, Color.Red, flags);
                    }
                    width = width + size.Width;
                }

                // When the last segment measured as empty, the whole line is measured so that an
                // empty line still moves the next one down. If that also measures empty, the first
                // line's height is used.
                if (size.IsEmpty)
                    size = TextRenderer.MeasureText(allLines[i], e.Font);

                if (size.IsEmpty)
                    size = TextRenderer.MeasureText(allLines[0], e.Font);

                height = height + size.Height;
            }
        }
        #endregion

        #region ContextMenu
        /// <summary>
        /// Builds a new context menu on each right click. Cut and Copy are enabled only when text
        /// is selected, and Paste only when the clipboard holds text.
        /// </summary>
        internal void ShowContextMenu(object sender, MouseEventArgs e)
        {
            List<ToolStripItem> oMenus = new List<ToolStripItem>();
            ToolStripItem oMenuItem = null;

            string sText = this.SelectedText;

            oMenuItem = new NorraReltripMenuItem(Resources.StrCut, "Cut", MenuItemCut);
            oMenuItem.Enabled = !string.IsNullOrEmpty(sText);
            oMenus.Add(oMenuItem);

            oMenuItem = new NorraReltripMenuItem(Resources.StrCopy, "Copy", MenuItemCopy);
            oMenuItem.Enabled = !string.IsNullOrEmpty(sText);
            oMenus.Add(oMenuItem);

            oMenuItem = new NorraReltripMenuItem(Resources.StrPaste, "Paste", MenuItemPaste);
            oMenuItem.Enabled = Clipboard.ContainsText();
            oMenus.Add(oMenuItem);

            // The field is overwritten on each open, and ContextMenu_Closed clears it again.
            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(oMenus.ToArray());
            Control oControl = sender as Control;

            // The Closed handler disposes the menu, so each menu built here lives only until it
            // closes.
            m_oContextMenu.Closed += ContextMenu_Closed;
            m_oContextMenu.Show(oControl, e.Location);
        }

        private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Disposed once the click that closed the menu has been handled.
            BeginInvoke(new MethodInvoker(((ToolStripDropDown)sender).Dispose));
            m_oContextMenu = null;
        }

        private void MenuItemCut(object sender, EventArgs e)
        {
            Cut();
        }

        private void MenuItemCopy(object sender, EventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Pasting raises TextChanged, so ParseText rebuilds the content from plain Text. Any
        /// formatting that came with the clipboard is replaced by the script coloring.
        /// </summary>
        private void MenuItemPaste(object sender, EventArgs e)
        {
            base.Paste();
        }
        #endregion

        #region IsDirty
        /// <summary>
        /// Compares the current text with the text saved by ResetDirty. The comparison is by string
        /// value, so edits that are undone back to the saved text clear the dirty state.
        /// </summary>
        public bool IsDirty
        {
            get 
            {
                return m_sOriginalText != Text;
            }
        }

        /// <summary>
        /// Call after loading or saving so that IsDirty starts as false.
        /// </summary>
        public void ResetDirty()
        {
            m_sOriginalText = Text;
        }
        #endregion

        #region Find
        public void ShowFind()
        {
            m_oDialogScriptSearch.ShowSearch(false, false);
        }

        public void FindNext()
        {
            m_oDialogScriptSearch.FindNext();
        }
        #endregion Find

        #region GoToLine
        public void ShowGoToLine()
        {
            DialogGoToLine oDialog = new DialogGoToLine();
            oDialog.Init(this);
            oDialog.ShowDialog(this);
            oDialog.Dispose();
        }
        #endregion GoToLine

        /// <summary>
        /// Parses the text with a new ScriptEngine and the given arguments. It returns the success
        /// resource string, the parser's message, or the exception message with pErrorLine set to
        /// -1.
        /// </summary>
        public string Validate(List<string> pArguments, out int pErrorLine )
        {
            ScriptEngine oScriptEngine = new ScriptEngine();

            try
            {
                string sMessage = string.Empty;

                oScriptEngine.ScriptParser.UpdateArguments(pArguments);
                // Parsing uses m_eSupportedCmdTypes, the same filter as CommandList, so the editor
                // and the parser agree on which commands exist.
                if (oScriptEngine.ScriptParser.TryParse(Text, m_eSupportedCmdTypes, out sMessage, out pErrorLine))
                {
                    return Resources.StrSuccess;
                }
                else
                {
                    return sMessage;
                }
            }
            catch (Exception ex)
            {
                pErrorLine = -1;
                return ex.Message;
            }
        }

        /// <summary>
        /// The same parse as Validate, but it reports success as a bool and returns the message
        /// only on failure.
        /// </summary>
        public bool TryValidate(List<string> pArguments, out int pErrorLine, out string pMessage)
        {
            pMessage = null;
            ScriptEngine oScriptEngine = new ScriptEngine();

            try
            {
                string sMessage = string.Empty;

                oScriptEngine.ScriptParser.UpdateArguments(pArguments);
                if (oScriptEngine.ScriptParser.TryParse(Text, m_eSupportedCmdTypes, out sMessage, out pErrorLine))
                    return true;

                pMessage = sMessage;
                return false;
            }
            catch (Exception ex)
            {
                pErrorLine = -1;
                pMessage = ex.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Parses the text and then runs the parsed commands on a new ScriptEngine. On failure
        /// pErrorLine is a 1-based line number, or -1 when no command can be blamed.
        /// </summary>
        public string Run(List<string> pArguments, out int pErrorLine )
        {
            ScriptEngine oScriptEngine = new ScriptEngine();

            int iCommandIndex = -1;
            List<ASCmd> oCommandList = null;

            try
            {
                string sMessage = string.Empty;

                oScriptEngine.ScriptParser.UpdateArguments(pArguments);
                bool bParseFlag;
                // This overload also returns the parsed commands, so a failing command index can
                // be mapped back to its place in the text.
                if (oScriptEngine.ScriptParser.TryParse(Text, m_eSupportedCmdTypes, out oCommandList, out bParseFlag, out sMessage, out pErrorLine))
                {
                    try
                    {
                        // A return value of 0 means success. Any other value leaves iCommandIndex
                        // pointing at the failing command when it is in range.
                        if (oScriptEngine.ScriptParser.Run(oCommandList, out iCommandIndex) == 0)
                        {
                            return Resources.StrSuccess;
                        }
                        else
                        {
                            if (iCommandIndex > -1 && iCommandIndex < oCommandList.Count)
                            {
                                ASCmd oCommand = oCommandList[iCommandIndex];
                                pErrorLine = GetLineFromCharIndex(oCommand.StartIndex) + 1;
                                return Resources.StrFailed + " Ln " + pErrorLine.ToString() + " : " + oCommand.ToString();
                            }
                            else
                            {
                                pErrorLine = -1;
                                return Resources.StrScriptFailed;
                            }
                        }
                    }
                    finally
                    {
                        // CloseAll runs whenever the parse succeeded, whether the run returned,
                        // failed or threw.
                        oScriptEngine.CloseAll();
                    }
                }
                else
                {
                    return sMessage;
                }
            }
            catch (Exception ex)
            {
                pErrorLine = -1;
                // An exception during the run still reports the command reached, if the index was
                // set. Exceptions during parsing leave oCommandList null and report a general
                // failure.
                if (oCommandList != null && iCommandIndex > -1 && iCommandIndex < oCommandList.Count)
                {
                    ASCmd oCommand = oCommandList[iCommandIndex];
                    pErrorLine = GetLineFromCharIndex(oCommand.StartIndex) + 1;
                    return Resources.StrFailed +" Ln " + pErrorLine.ToString() + " : " + oCommand.Name + "() " + ex.Message;
                }
                else
                {
                    pErrorLine = -1;
                    return Resources.StrScriptFailed + " : " + ex.Message;
                }
            }
        }

        #region Undo/Redo
        /// <summary>
        /// Reports on the own undo stack, not the native rich-edit undo buffer.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return m_oStackUndo.Count > 0;
            }
        }

        public bool CanRedo
        {
            get
            {
                return m_oStackRedo.Count > 0;
            }
        }

        /// <summary>
        /// Moves the current state onto the redo stack before restoring the popped snapshot, so
        /// Redo can return to it.
        /// </summary>
        public void Undo()
        {
            if (m_oStackUndo.Count > 0)
            {
                ScriptTextPosition oScriptTextPosition =  m_oStackUndo.Pop();
                // The snapshot is taken before Restore changes the text, so it holds the state
                // being undone.
                m_oStackRedo.Push(new ScriptTextPosition(this));

                try
                {
                    m_bUndoRedoLock = true;
                    oScriptTextPosition.Restore();

                    // The baseline is taken again after the restore, so the next recorded edit
                    // pushes the restored state.
                    m_oCurrentUndoRedo = new ScriptTextPosition(this);
                }
                finally
                {
                    m_bUndoRedoLock = false;
                }
            }
        }

        /// <summary>
        /// Mirrors Undo with the stacks swapped, so alternating Undo and Redo moves one snapshot
        /// back and forth.
        /// </summary>
        public void Redo()
        {
            if (m_oStackRedo.Count > 0)
            {
                ScriptTextPosition oScriptTextPosition =  m_oStackRedo.Pop();
                m_oStackUndo.Push(new ScriptTextPosition(this));

                try
                {
                    m_bUndoRedoLock = true;
                    oScriptTextPosition.Restore();

                    m_oCurrentUndoRedo = new ScriptTextPosition(this);
                }
                finally
                {
                    m_bUndoRedoLock = false;
                }
            }
        }

        /// <summary>
        /// m_oCurrentUndoRedo holds the state after the last recorded step. Letter and digit keys
        /// are not recorded, so a typed word is undone together with the next non-letter edit.
        /// Keys held with Ctrl or Alt, such as Ctrl+V, are recorded. Outside a key press
        /// m_eCurrentKey is None, so a paste from the menu is recorded.
        /// </summary>
        private void AddUndo()
        {
            // While Undo or Redo restores a snapshot, the resulting text change is not recorded.
            if (m_bUndoRedoLock == false )
            {
                // Only add on a key not making a char
                if ((m_eCurrentKey & (Keys.Control | Keys.Alt)) != Keys.None || char.IsLetterOrDigit((char)(m_eCurrentKey & Keys.KeyCode)) == false )
                {
                    // A new recorded edit clears the redo history. For example, Keys.Space gives '
                    // ' and is recorded, while Keys.A gives 'A' and is skipped.
                    m_oStackRedo.Clear();
                    m_oStackUndo.Push(m_oCurrentUndoRedo);
                    m_oCurrentUndoRedo = new ScriptTextPosition(this);
                }
            }
        }

        /// <summary>
        /// Clears both stacks and takes the current text as the new baseline, so undo cannot go
        /// back past it, such as to before a loaded script.
        /// </summary>
        public void ResetUndoRedo()
        {
            m_oStackUndo.Clear();
            m_oStackRedo.Clear();

            m_oCurrentUndoRedo = new ScriptTextPosition(this);
        }
        #endregion
    }
}
