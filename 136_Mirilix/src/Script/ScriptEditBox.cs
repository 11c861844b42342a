/*
 * A RichTextBox script editor that recolors its whole text as RTF on each change and offers a
 * command help list and parameter tooltips while the user types or hovers. It keeps its own
 * snapshot-based undo/redo. A change flows from OnTextChanged into ApplyFormating, which tokenizes
 * with ParseTextForTokens and writes Rtf. The Text and Rtf setters wrap each assignment in a
 * ScriptPosition that turns redraw off and afterwards restores caret, selection and vertical
 * scroll. Key and mouse handlers classify the caret's context with FormatSetupForChar and then
 * drive the help list form or the owner-drawn tooltip. CommandList filters the global command
 * table by the types set through SetSupportedCommandTypes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Script.Commands;
using Mirilix.Utilities.Interop;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Script
{
    public partial class ScriptEditBox : System.Windows.Forms.RichTextBox
    {
        /// <summary>
        /// The help list and search dialogs are created once here and bound to this box. The
        /// tooltip is owner-drawn with all delays at zero, so it shows and hides exactly when the
        /// code calls Show and Hide.
        /// </summary>
        public ScriptEditBox()
        {
            pmMouseHover = false;
            mmMousePos = Point.Empty;
            mmLastKeys = Keys.None;

            // Starting snapshot; the first recorded edit pushes it onto the undo stack.
            this.mmTextPosition = new ScriptTextPosition(this);

            this.ContextMenuStrip = null;
            this.pmScriptPosition = null;
            this.mmOriginalText = null;
            this.pmCommandList = null;

            // AcceptsTab lets Tab reach OnKeyDown instead of moving focus, which parameter
            // completion relies on.
            this.AcceptsTab = true;
            this.HideSelection = false;

            this.pmCmdTypes = ScriptCmdTypeEnum.Normal;

            this.pmUndoList = new Stack<ScriptTextPosition>();
            this.pmRedoList = new Stack<ScriptTextPosition>();
            this.WordWrap = false;

            this.Font = new Font("Courier New", 7.8f);

            this.pmFormatingText = false;
            this.pmFormatting = false;

            this.mmHelpListForm = new DialogHelpList();
            this.mmHelpListForm.Init(this);

            this.mmToolTip = new System.Windows.Forms.ToolTip();
            this.mmToolTip.OwnerDraw = true;
            this.mmToolTip.Draw += new DrawToolTipEventHandler(mmToolTip_Draw);
            this.mmToolTip.UseAnimation = false;
            this.mmToolTip.UseFading = false;
            this.mmToolTip.InitialDelay = 0;
            this.mmToolTip.AutomaticDelay = 0;
            this.mmToolTip.AutoPopDelay = 0;
            this.mmToolTipVisible = false;
            this.mmToolTipVisibleMouse = false;

            this.mmScriptSearchForm = new DialogScriptSearch();
            this.mmScriptSearchForm.Init(this);
        }
        /// <summary>
        /// Must be called once the control sits on a form. Before that, FindForm returns null and
        /// no Move handler is attached, so popups would not be hidden when the form moves.
        /// </summary>
        public void Initailize()
        {
            Form sForm = this.FindForm();
            if (sForm != null)
            {
                sForm.Move += new EventHandler(sForm_Move);
            }
        }

        #region Override Base

        /// <summary>
        /// Focus can move to the help list form while the user picks an item. Base handling and
        /// hiding the popups only happen when neither this box nor that form has focus.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (this.Focused == false &&
                this.mmHelpListForm.Focused == false)
            {
                base.OnLostFocus(e);
                this.mmHelpListForm.Hide();
                this.HideSpTt();
            }
        }

        /// <summary>
        /// The help list is placed in screen coordinates, so a moved form would leave it stranded;
        /// hiding it is simpler than moving it along.
        /// </summary>
        void sForm_Move(object sender, EventArgs e)
        {
            this.mmHelpListForm.Hide();
            this.HideSpTt();
        }
        /// <summary>
        /// ApplyFormating assigns Rtf, which raises TextChanged again. pmFormatting makes that
        /// nested call skip both reformatting and undo recording. The finally block clears the flag
        /// even if formatting throws.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (this.pmFormatting == false)
            {
                try
                {
                    this.pmFormatting = true;
                    this.ApplyFormating();

                    this.CommandHasChanged();
                }
                finally
                {
                    this.pmFormatting = false;
                }
            }
        }
        /// <summary>
        /// Declared with new, so only calls made through a ScriptEditBox reference keep caret and
        /// scroll. A call through a RichTextBox or Control reference uses the base property
        /// directly.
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
                    // A snapshot is created only if none is pending. When base.Text triggers
                    // ApplyFormating and its nested Rtf assignment, the nested setter reuses this
                    // snapshot, and its finally restores it and sets the field to null. This outer
                    // finally then finds null and does nothing more.
                    if (this.pmScriptPosition == null)
                    {
                        this.pmScriptPosition = new ScriptPosition(this);
                    }
                    // The ScriptPosition constructor has already turned redraw off, so this
                    // assignment and any reformatting it triggers happen without painting.
                    base.Text = value;
                }
                finally
                {
                    if (this.pmScriptPosition != null)
                    {
                        this.pmScriptPosition.Restore(true);
                    }
                    this.pmScriptPosition = null;
                }
            }
        }

        public new string Rtf
        {
            get
            {
                return base.Rtf;
            }
            set
            {
                // Same bracketing as the Text setter. This is the path ApplyFormating uses, so
                // reformatting keeps the caret where it was.
                try
                {
                    if (this.pmScriptPosition == null)
                    {
                        this.pmScriptPosition = new ScriptPosition(this);
                    }
                    base.Rtf = value;
                }
                finally
                {
                    if (this.pmScriptPosition != null)
                    {
                        this.pmScriptPosition.Restore(true);
                    }
                    this.pmScriptPosition = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Clearing the cache makes CommandList rebuild with the new filter the next time it is
        /// read.
        /// </summary>
        public void SetSupportedCommandTypes(ScriptCmdTypeEnum pCmdTypes)
        {
            this.pmCmdTypes = pCmdTypes;
            this.pmCommandList = null;
        }

        Dictionary<String, HelpSCmd> pmCommandList;
        /// <summary>
        /// Built lazily. A command is kept only if its gcCT flags include every flag set in
        /// pmCmdTypes, since the AND must equal pmCmdTypes. For example, with pmCmdTypes A|B, a
        /// command typed A alone is dropped and one typed A|B|C is kept. Callers lowercase tokens
        /// before looking them up.
        /// </summary>
        internal Dictionary<String, HelpSCmd> CommandList
        {
            get
            {
                if (this.pmCommandList == null)
                {
                    this.pmCommandList = new Dictionary<String, HelpSCmd>();

                    foreach (String sCmdName in Mirilix.Script.Commands.ASCmd.CommandList.Keys)
                    {
                        HelpSCmd sHelpSCmd=Mirilix.Script.Commands.ASCmd.CommandList[sCmdName];
                        if ((this.pmCmdTypes & sHelpSCmd.gcCT) == this.pmCmdTypes)
                        {
                            this.pmCommandList.Add(sCmdName, sHelpSCmd);
                        }
                    }
                }
                return this.pmCommandList;
            }
        }

        /// <summary>
        /// Two separate guards: pmFormatingText stops ApplyFormating from re-entering itself, and
        /// pmFormatting stops OnTextChanged from re-entering.
        /// </summary>
        private bool pmFormatingText;
        private bool pmFormatting;
        private DialogHelpList mmHelpListForm;

        private ToolTip mmToolTip;
        /// <summary>
        /// mmToolTipVisible is true while any tooltip is shown. mmToolTipVisibleMouse is true only
        /// for hover tooltips, which a key press or mouse movement hides.
        /// </summary>
        private bool mmToolTipVisible;
        private bool mmToolTipVisibleMouse;

        /// <summary>
        /// Set by OnMouseHover. OnMouseMove clears it after resetting hover tracking so that
        /// another hover can fire.
        /// </summary>
        private bool pmMouseHover;
        private Point mmMousePos;

        private ScriptCmdTypeEnum pmCmdTypes;

        /// <summary>
        /// Baseline text for IsDirty; it stays null until ResetDirty is called.
        /// </summary>
        private String mmOriginalText;
        /// <summary>
        /// Pending caret/scroll snapshot while a Text or Rtf assignment is in progress; otherwise
        /// null.
        /// </summary>
        private ScriptPosition pmScriptPosition;

        private ContextMenuStrip pmContextMenu;

        private DialogScriptSearch mmScriptSearchForm;

        /// <summary>
        /// Each entry holds a complete copy of the text plus caret, selection and scroll, not a
        /// diff.
        /// </summary>
        private Stack<ScriptTextPosition> pmUndoList;
        private Stack<ScriptTextPosition> pmRedoList;
        /// <summary>
        /// State as of the last recorded change; the next recorded change pushes it onto the undo
        /// stack.
        /// </summary>
        private ScriptTextPosition mmTextPosition;
        /// <summary>
        /// True while Undo or Redo is restoring a snapshot, so the text change that causes is not
        /// recorded as a new edit.
        /// </summary>
        private bool mmRecording;
        /// <summary>
        /// Key data of the key currently down. OnKeyUp clears it, and CommandHasChanged reads it.
        /// </summary>
        private Keys mmLastKeys;

        #region Script Window Scrolling

        /// <summary>
        /// Treats the horizontal bar as shown when the control's outer height exceeds its client
        /// height by at least the system scrollbar height.
        /// </summary>
        Boolean ShowScrollBarH()
        {
            Rectangle sClient = this.ClientRectangle;
            return this.Size.Height - sClient.Height >= SystemInformation.HorizontalScrollBarHeight;
        }
        Boolean ShowScrollBarV()
        {
            Rectangle sClient = this.ClientRectangle;
            return this.Size.Width - sClient.Width >= SystemInformation.VerticalScrollBarWidth;
        }
        Int32 GetHorizontalScroll()
        {
            return User32.GetScrollPos((Int32)this.Handle, (Int32)ScrollBarDirection.SB_HORZ);
        }
        /// <summary>
        /// SetScrollPos only moves the thumb. Posting WM_HSCROLL with SB_THUMBPOSITION in the low
        /// word and the position in the high word (65536 * pPos) makes the control actually scroll.
        /// For position 3 the high word holds 3, i.e. 196608 is added. Because the message is
        /// posted, the scroll happens after the current message finishes.
        /// </summary>
        void SetHorizontalScroll(Int32 pPos)
        {
            User32.SetScrollPos(this.Handle, (Int32)ScrollBarDirection.SB_HORZ, pPos, true);
            User32.PostMessageA(this.Handle, (Int32)WindowsMessages.WM_HSCROLL, (IntPtr)(((Int32)ScrollBarCommands.SB_THUMBPOSITION) | (65536 * pPos)), IntPtr.Zero);
        }
        Int32 GetVerticalScroll()
        {
            return User32.GetScrollPos((Int32)this.Handle, (Int32)ScrollBarDirection.SB_VERT);
        }
        void SetVerticalScroll(Int32 pPos)
        {
            User32.SetScrollPos(this.Handle, (int)ScrollBarDirection.SB_VERT, pPos, true);
            User32.PostMessageA(this.Handle, (Int32)WindowsMessages.WM_VSCROLL, (IntPtr)(((Int32)ScrollBarCommands.SB_THUMBPOSITION) | (65536 * pPos)), IntPtr.Zero);
        }
        #endregion

        #region Undo/Redo Support

        /// <summary>
        /// RichEdit messages that read and write the control's event notification mask.
        /// </summary>
        const Int32 EM_GETEVENTMASK = 0x043B;
        const Int32 EM_SETEVENTMASK = 0x0445;

        /// <summary>
        /// Turns redraw off and returns the current event mask, which it does not change, so that
        /// EndUndoRedoRecording can write it back. Every call must be paired with
        /// EndUndoRedoRecording, or the control never repaints.
        /// </summary>
        IntPtr BeginUndoRedoRecording()
        {
            User32.SendMessage(this.Handle, (Int32)WindowsMessages.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            return User32.SendMessage(this.Handle, EM_GETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
        }
        /// <summary>
        /// Writes the mask back, then re-enables redraw. Invalidate repaints what changed while
        /// redraw was off.
        /// </summary>
        void EndUndoRedoRecording(IntPtr pEventMask, bool pInvalidate)
        {
            User32.SendMessage(this.Handle, EM_SETEVENTMASK, IntPtr.Zero, pEventMask);
            User32.SendMessage(this.Handle, (Int32)WindowsMessages.WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            if (pInvalidate == true)
            {
                this.Invalidate();
            }
        }
        #endregion

        #region Formating
        /// <summary>
        /// Rewrites the entire document as one RTF string from tokens and assigns it once. Quoted
        /// text uses color entry 1, command names entry 2 and comments from '%' to end of line
        /// entry 4; \cf0 returns to the default color. Because the whole text is rebuilt on every
        /// change, the cost grows with document size.
        /// </summary>
        void ApplyFormating()
        {
            if (this.pmFormatingText == true)
            {
                return;
            }
            try
            {
                this.pmFormatingText = true;

                //Superfast way to change the color/format of selected text
                //Each time you would do (selection.bold = true/color=...'ect) it would refresh
                //the display.  It is now all done off screen and then refreshed once.  For very
                //large documents this was extremely slow, now it is not.
                StringBuilder vString = new StringBuilder();
                //Create header
                vString.Append("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fmodern\\fprq1\\fcharset0 Courier New;}}\\r\\n");
                // The \cfN codes written below index this table, where entry 0 is the empty
                // default before the first semicolon.
                vString.Append("{\\colortbl ;\\red128\\green0\\blue0;\\red0\\green0\\blue255;\\red255\\green0\\blue255;\\red0\\green128\\blue0;}");
                vString.Append("{\\*\\generator Msftedit 5.41.21.2508;}\\viewkind4\\uc1\\pard\\f0\\fs20 ");

                bool sInText = false;
                bool sInComment = false;

                // Tokens for the whole text. Separators come back as one-character tokens, so
                // quotes, newlines and '%' can be matched by plain equality.
                List<String> sTokens = ParseTextForTokens(false, 0);

                foreach (String sToken in sTokens)
                {
                    // The tokenizer only emits a lone "%" outside strings, and it keeps the rest
                    // of a comment line as one token. A comment therefore always ends at the next
                    // "\n" token.
                    if (sToken == "%")
                    {
                        sInComment = true;
                        vString.Append("\\" + "cf4 %");
                    }
                    else if (sInComment)
                    {
                        // The color is reset before the paragraph mark, so the next line starts
                        // uncolored.
                        if (sToken == "\n")
                        {
                            sInComment = false;
                            vString.Append("\\" + "cf0 ");
                            vString.Append("\\par ");
                        }
                        else
                        {
                            Escape(sToken, vString);
                        }
                    }
                    else if (sToken == "\"")
                    {
                        //Process double quotes
                        sInText = !sInText;
                        // An opening quote switches color before the quote is written, and a
                        // closing quote is written before switching back, so both quotes share the
                        // string color. A newline inside a string stays inside that token and
                        // becomes \par in Escape.
                        if (sInText == true)
                        {
                            vString.Append("\\" + "cf1 \"");
                        }
                        else
                        {
                            vString.Append("\"\\" + "cf0 ");
                        }
                    }
                    else if (sToken == "\n")
                    {
                        vString.Append("\\par ");
                    }
                    else if (CommandList.ContainsKey(sToken.ToLower()))
                    {
                        //command token
                        vString.Append("\\cf2 ");
                        Escape(sToken, vString);
                        vString.Append("\\cf0 ");
                    }
                    else
                    {
                        Escape(sToken, vString);
                    }
                }

                //End of document (MUST HAVE!)
                vString.Append("\\par");
                // Goes through this class's Rtf setter, so caret, selection and vertical scroll
                // survive. The pmFormatting flag set by OnTextChanged prevents another formatting
                // pass.
                this.Rtf = vString.ToString();
            }
            finally
            {
                this.pmFormatingText = false;
            }
        }
        void Escape(String pInput, StringBuilder pResult)
        {
            bool sStarted = false;
            foreach (char sChar in pInput)
            {
                switch (sChar)
                {
                    case '\n':
                        pResult.Append("\\par");
                        sStarted = true;
                        continue;
                    case '\\':
                    case '{':
                    case '}':
                        EscapeChar(sChar, pResult);
                        continue;
                }

                Int32 sCint = sChar;
                if (sCint < 32)
                {
                    EscapeChar(sChar, pResult);
                }
                else if (sCint < 128)
                {
                    if (sStarted == true)
                    {
                        pResult.Append(' ');
                        sStarted = false;
                    }
                    pResult.Append(sChar);
                }
                else if (sCint < 255) // keep extended-ascii escaped
                {
                    EscapeChar(sChar, pResult);
                }
                else //not mentioned 255+
                {
                    pResult.Append("\\u");
                    pResult.Append(sCint.ToString());
                    pResult.Append("?");
                    sStarted = false;
                }
            }
        }
        /// <summary>
        /// Only the low 8 bits are written, as two lowercase hex digits padded with zero. For
        /// example, '{' (123) gives \'7b and tab (9) gives \'09.
        /// </summary>
        void EscapeChar(Char pChar, StringBuilder pResult)
        {
            string sHex = Convert.ToString((byte)pChar, 16);
            if (sHex.Length == 1)
            {
                sHex = "0" + sHex;
            }
            pResult.Append("\\'");
            pResult.Append(sHex[0]);
            pResult.Append(sHex[1]);
        }

        /// <summary>
        /// Characters that end the current word and become tokens of their own. '"' and '%' are
        /// tested before this set, so their entries matter only to the later branch.
        /// </summary>
        static HashSet<Char> pmSplitChars = new HashSet<char> { ' ', '\r', '\n', '"', '(', '{', ')', '}', ',', '%' };

        /// <summary>
        /// Splits the text, or with pCursorOnly only the part before pCursorPos, into words and
        /// one-character separator tokens. A string up to its closing quote, and a comment up to
        /// its newline, each stay one token. Every character lands in exactly one token, so joining
        /// the tokens gives back the scanned text; ParsedParamFromPos relies on this when it sums
        /// token lengths. Empty text gives an empty list.
        /// </summary>
        internal List<String> ParseTextForTokens(bool pCursorOnly, Int32 pCursorPos)
        {
            StringBuilder sString = new StringBuilder();

            List<String> sTokens = new List<String>();

            Boolean sInString = false;
            Boolean sInComment = false;

            String sText = this.Text;
            if (pCursorOnly == true)
            {
                // pCursorPos must lie between 0 and the text length, or Substring throws.
                sText = sText.Substring(0, pCursorPos);
            }

            //Loop through each character of the string and check if the character is "special".
            foreach (char sCurrChar in sText)
            {
                // A quote toggles string state only outside comments. Any pending word is flushed
                // first so the quote is a token of its own.
                if (sCurrChar == '"' && sInComment == false)
                {
                    sInString = !sInString;

                    if (sString.Length > 0)
                    {
                        sTokens.Add(sString.ToString());
                    }

                    sTokens.Add("\"");
                    sString.Length = 0;
                }
                else if (sCurrChar == '%' && sInString == false)
                {
                    sInComment = true;

                    if (sString.Length > 0)
                    {
                        sTokens.Add(sString.ToString());
                    }

                    sTokens.Add("%");
                    sString.Length = 0;
                }
                else if (sInComment == true)
                {
                    // The closing newline becomes its own token, so both formatting and the
                    // context scans see the line break.
                    if (sCurrChar == '\n')
                    {
                        sInComment = false;
                        if (sString.Length > 0)
                        {
                            sTokens.Add(sString.ToString());
                        }
                        sTokens.Add("\n");
                        sString.Length = 0;
                    }
                    else
                    {
                        sString.Append(sCurrChar);
                    }
                }
                else if (pmSplitChars.Contains(sCurrChar) && sInString == false)
                {
                    if (sString.Length > 0)
                    {
                        sTokens.Add(sString.ToString());
                    }

                    sTokens.Add(sCurrChar.ToString());
                    sString.Length = 0;
                }
                else
                {
                    sString.Append(sCurrChar);
                }
            }

            if (sString.Length > 0)
            {
                sTokens.Add(sString.ToString());
            }

            return sTokens;
        }
        /// <summary>
        /// What the text before the caret, together with the character about to be typed, means for
        /// popups; OnKeyPress and OnMouseHover switch on it.
        /// </summary>
        enum CommandContextEnum
        {
            None = 0,
            StartCommand,
            Command,
            StartParams,
            InCommandParams,
            InString,
            EndParams,
            Comment,
        }
        CommandContextEnum FormatSetupForChar(Char pChar)
        {
            return FormatSetupForChar(pChar, this.SelectionStart);
        }

        /// <summary>
        /// Replays the tokens before pCursorPos, tracking string, comment and parenthesis depth,
        /// then classifies with pChar, which is the character about to be typed or '\0'. For
        /// example, text "foo" with 'x' gives Command, "foo " with 'x' gives StartCommand, and
        /// "foo(" with 'x' gives InCommandParams. With empty text there are no tokens and the
        /// previous character counts as a space, so a letter gives StartCommand.
        /// </summary>
        CommandContextEnum FormatSetupForChar(Char pChar, Int32 pCursorPos)
        {
            Boolean sInString = false;
            Boolean sComment = false;

            Int32 sDepth = 0;

            List<String> sTokens = ParseTextForTokens(true, pCursorPos);
            foreach (String sToken in sTokens)
            {
                // A '%' token turns comment mode on, and the following branches skip everything
                // until a "\n" token turns it off.
                if (sToken == "%")
                {
                    sComment = true;
                }
                if (sToken == "\"")
                {
                    sInString = !sInString;
                }
                else if (sComment == true)
                {
                    if (sToken == "\n")
                    {
                        sComment = false;
                        //nothing to do with the state info here
                    }
                }
                else if (sInString == false)
                {
                    // Parentheses are counted only outside strings and comments, so "(" inside
                    // quotes does not change the depth.
                    if (sToken == "(")
                    {
                        sDepth += 1;
                    }
                    else if (sToken == ")")
                    {
                        sDepth -= 1;
                    }
                }
            }

            if (sComment == true || pChar == '%')
            {
                return CommandContextEnum.Comment;
            }
            else if (sInString == true || pChar == '"')
            {
                return CommandContextEnum.InString;
            }
            else if (pChar == '(')
            {
                return CommandContextEnum.StartParams;
            }
            else if (pChar == ')')
            {
                return CommandContextEnum.EndParams;
            }
            else if (sDepth > 0) //closed depth or single parameter command
            {
                return CommandContextEnum.InCommandParams;
            }
            else
            {
                Char sPrevChar = ' ';
                // After a newline the last token is "\n", which counts as whitespace, so the next
                // letter starts a new command.
                String sLast = sTokens.Count > 0 ? sTokens[sTokens.Count - 1] : null;
                if (!String.IsNullOrEmpty(sLast))
                {
                    sPrevChar = sLast[sLast.Length - 1];
                }
               
                // Only letters, digits and control characters such as backspace get past here;
                // other punctuation and whitespace give None.
                if(Char.IsWhiteSpace(pChar) == false)
                {
                    if(Char.IsLetterOrDigit(pChar) == true || Char.IsControl(pChar) == true)
                    {
                        //must be in command
                        if(Char.IsWhiteSpace(sPrevChar) == true)
                        {
                            //want to think about new command
                            if (Char.IsControl(pChar) == true)
                            {
                                //backspace - kind of pointless
                                return CommandContextEnum.None;
                            }
                            return CommandContextEnum.StartCommand;
                        }
                        else
                        {
                            return CommandContextEnum.Command;
                        }
                    }
                }
                return CommandContextEnum.None;
            }

        }
        /// <summary>
        /// Replaces the word around the caret with pText followed by "(" and puts the caret after
        /// the parenthesis. For example, with caret inside "pri" of "print x" and pText "print",
        /// the text becomes "print( x" and the caret sits at 6. Setting SelectionStart is needed
        /// because the Text setter restores the old caret. The parameter tooltip is then forced on.
        /// </summary>
        internal void InsertTextWithAutoClosing(String pText)
        {
            Int32 sStartIndex = GetCommandStartIndexFromCaretPos();
            Int32 sEndIndex = GetTerminatePosFromCaretPos();

            String sText = this.Text;

            this.Text = sText.Substring(0, sStartIndex) + pText + "(" + sText.Substring(sEndIndex);

            this.SelectionStart = sStartIndex + pText.Length + 1;

            ShowSpTt();
        }

        /// <summary>
        /// With pBeforePos, returns from the word start up to the caret, plus pChar unless it is a
        /// control character. For example, "ab" before the caret with 'c' gives "abc", because the
        /// typed character is not yet in the text. Otherwise it returns the whole word around the
        /// caret.
        /// </summary>
        internal String ParsedTextFromPos(Boolean pBeforePos, Char pChar)
        {
            Int32 sStartIndex = GetCommandStartIndexFromCaretPos();
            if (pBeforePos == true)
            {
                if (Char.IsControl(pChar) == true)
                {
                    return this.Text.Substring(sStartIndex, this.SelectionStart - sStartIndex);
                }
                else
                {
                    return this.Text.Substring(sStartIndex, this.SelectionStart - sStartIndex) + pChar.ToString();
                }
            }
            else
            {
                Int32 sEndIndex = GetTerminatePosFromCaretPos();
                return this.Text.Substring(sStartIndex, sEndIndex - sStartIndex);
            }
        }

        /// <summary>
        /// The word containing pCursorPos, bounded by whitespace, parentheses, commas or a newline.
        /// </summary>
        internal String ParsedWordFromPos(Int32 pCursorPos)
        {
            Int32 sStartIndex = GetStartOfWordFromPos(pCursorPos, false);
            Int32 sEndIndex = GetEndOfWordFromPos(pCursorPos, false);
            return this.Text.Substring(sStartIndex, sEndIndex - sStartIndex);
        }

        private String ParsedParamFromPos(out Int32 pStartWordPos, out Int32 pParam)
        {
            return ParsedParamFromPos(this.SelectionStart, out pStartWordPos, out pParam);
        }
        /// <summary>
        /// Walks the tokens before the cursor backwards, keeping a parenthesis balance. It stops at
        /// the first "(" that no later ")" matches and counts in pParam only the commas at that
        /// level. The summed token lengths locate that "(", and the word just before it is returned
        /// as the command name. For example, "foo(a, b" with the cursor at 8 gives "foo" with
        /// pParam 1. With no open "(" the result is an empty string.
        /// </summary>
        private String ParsedParamFromPos(Int32 pCursorPos, out Int32 pStartWordPos, out Int32 pParam)
        {
            pParam = 0;
            pStartWordPos = 0;

            Int32 sStartIndex = 0;
            Int32 sParam = 0;

            List<String> sTokens = this.ParseTextForTokens(true, pCursorPos);

            for (Int32 sCnt = sTokens.Count - 1; sCnt >= 0; sCnt--)
            {
                String sToken = sTokens[sCnt];
                switch (sToken)
                {
                    case "(":
                        sParam -= 1;
                        break;
                    case ")":
                        sParam += 1;
                        break;
                    case ",":
                        if (sParam == 0)
                        {
                            pParam += 1;
                        }
                        break;
                }
                // The "(" token is counted too, so sCursorTokenPos ends up at the index of that
                // parenthesis, which is just after the command name.
                sStartIndex += sTokens[sCnt].Length;
                if (sParam == -1)
                {
                    break;
                }
            }
            Int32 sCursorTokenPos = pCursorPos - sStartIndex;
            pStartWordPos = GetStartOfWordFromPos(sCursorTokenPos, false);
            return this.Text.Substring(pStartWordPos, sCursorTokenPos - pStartWordPos);
        }
        Int32 GetCommandStartIndexFromCaretPos()
        {
            return GetStartOfWordFromPos(SelectionStart, false);
        }
        Int32 GetWordStartPosFromPos(Boolean pIncludeBracket)
        {
            return GetStartOfWordFromPos(this.SelectionStart, pIncludeBracket);
        }
        /// <summary>
        /// Moves left while the previous character is not '(', ')', ',' or newline, and not
        /// whitespace unless pIncludeBracket is true. Position 0 returns 0 without reading the
        /// text.
        /// </summary>
        Int32 GetStartOfWordFromPos(Int32 pCursorPos, Boolean pIncludeBracket)
        {
            //get the position of the start of a token
            String sText = Text;
            Int32 sCount = pCursorPos;
            if (sCount == 0)
            {
                return sCount;
            }

            Char sChar = sText[sCount - 1];
            while (sCount > 0 && ((Char.IsWhiteSpace(sChar) == false || pIncludeBracket == true) && sChar != '(' && sChar != ')' && sChar != ',' && sChar != '\n'))
            {
                sCount -= 1;
                if (sCount == 0)
                {
                    return 0; //got to the start
                }
                sChar = sText[sCount-1];
            }
            return sCount;
        }
        Int32 GetTerminatePosFromCaretPos()
        {
            return GetEndOfWordFromPos(this.SelectionStart, false);
        }
        /// <summary>
        /// With spaces included, this stops only at the next '(', ')', ',', newline or the end of
        /// text.
        /// </summary>
        Int32 GetCaretPosForCurrentLine()
        {
            return GetEndOfWordFromPos(this.SelectionStart, true);
        }
        /// <summary>
        /// Moves right to the end of a word and stops at '(', ')', ',' or a newline. At the end
        /// of the text it returns pCursorPos as it is, so indexing never goes past the last
        /// character.
        /// </summary>
        Int32 GetEndOfWordFromPos(Int32 pCursorPos, Boolean pIncludeSpace)
        {
            //get the position of the end of a token
            String sText = Text;
            Int32 sCount = pCursorPos;
            if (sCount >= sText.Length)
            {
                return sCount;
            }
            Char sChar = sText[sCount];
            while (sCount < sText.Length && ((Char.IsWhiteSpace(sChar) == false || pIncludeSpace == true) && sChar != '(' && sChar != ')' && sChar != ',' && sChar != '\n'))
            {
                sCount += 1;
                if (sCount == sText.Length)
                {
                    return sCount; //got to the end
                }
                sChar = sText[sCount];
            }
            return sCount;
        }

        /// <summary>
        /// While the help list is visible, its navigation keys go to it and are marked handled; any
        /// other key falls through. When the list is hidden, Tab and the Space shortcuts drive
        /// parameter and command help. The shortcuts in the last switch are not marked handled, so
        /// the base control still sees them.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.mmToolTipVisibleMouse == true)
            {
                this.HideSpTt();
            }

            // Saved before any handling, because CommandHasChanged reads it from OnTextChanged
            // while this key is being processed.
            this.mmLastKeys = e.KeyData;

            if (this.mmHelpListForm.Visible == true)
            {
                switch (e.KeyData)
                {
                    case Keys.Escape:
                        //hide the help window
                        this.mmHelpListForm.Hide();
                        this.HideSpTt();
                        e.Handled = true;
                        return;
                    case Keys.Down:
                        this.mmHelpListForm.HelpNextItem();
                        e.Handled = true;
                        return;
                    case Keys.Up:
                        this.mmHelpListForm.HelpPreviousItem();
                        e.Handled = true;
                        return;
                    case Keys.Tab:
                    case Keys.Enter:
                        this.mmHelpListForm.HelpSelect();
                        e.Handled = true;
                        e.SuppressKeyPress = true; //Fixes the "ding" VS adds to the tab
                        return;
                    case Keys.Control | Keys.Space:
                        this.mmHelpListForm.FastSearchForString(ParsedTextFromPos(true, '\0'));
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    case Keys.Control | Keys.Shift | Keys.Space:
                        this.ShowSpTt();
                        e.Handled = true;
                        return;
                    case Keys.PageUp:
                        this.mmHelpListForm.HelpPrevPage();
                        e.Handled = true;
                        return;
                    case Keys.PageDown:
                        this.mmHelpListForm.HelpNextPage();
                        e.Handled = true;
                        return;
                }
                //allow other command to fall though to the base class
            }
            else
            {
                switch (e.KeyData)
                {
                    // Tab never inserts a tab character here; it fills in parameter help or does
                    // nothing.
                    case Keys.Tab:
                        AutoPopParamTooltip();
                        e.Handled = true;
                        e.SuppressKeyPress = true; //Fixes the "ding" VS adds to the tab
                        return;
                    case Keys.Control | Keys.Space:
                        AutoPopCommandTooltip();
                        e.Handled = true;
                        e.SuppressKeyPress = true; //Fixes the "ding" VS adds to the tab
                        return;
                    case Keys.Control | Keys.Shift | Keys.Space:
                        this.ShowSpTt();
                        e.Handled = true;
                        e.SuppressKeyPress = true; //Fixes the "ding" VS adds to the tab
                        return;
                    case Keys.Escape:
                        //hide stool tips
                        HideSpTt();
                        e.Handled = true;
                        return;
                }
            }
            switch (e.KeyData)
            {
                case Keys.F3:
                    this.mmScriptSearchForm.FindNext();
                    break;
                case Keys.F3 | Keys.Shift:
                    this.mmScriptSearchForm.FindPrevious();
                    break;
                case Keys.F | Keys.Control:
                    ShowFind();
                    break;
                case Keys.F | Keys.Shift | Keys.Control:
                    this.mmScriptSearchForm.ShowFind(true, true);
                    break;
                case Keys.G | Keys.Control:
                    ShowGoToLine();
                    break;
                case Keys.Z | Keys.Control:
                    Undo();
                    break;
                case Keys.Y | Keys.Control:
                    Redo();
                    break;
                default:
                    //continue with base class
                    break;
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Runs before the base control inserts the character, so FormatSetupForChar sees the text
        /// without it and gets the character separately. When text is selected the key replaces the
        /// selection and no popup logic runs.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.SelectionLength > 0 )
            {
                //deleting stuff
                base.OnKeyPress(e);
                return;
            }

            CommandContextEnum sContext = FormatSetupForChar(e.KeyChar);
            switch (sContext)
            {
                case CommandContextEnum.Command:
                    if (this.mmHelpListForm.Visible == true)
                    {
                        this.mmHelpListForm.FastSearchForString(ParsedTextFromPos(true, e.KeyChar));
                    }
                    break;
                case CommandContextEnum.StartCommand:
                    // The first letter of a new word opens the help list filtered by that letter.
                    AutoPopCommandTooltip(sContext, e.KeyChar);
                    break;
                case CommandContextEnum.StartParams:
                    // Typing '(' forces the tooltip for the first parameter of the command before
                    // it.
                    FormatHelpForParam(sContext, e.KeyChar, true);
                    break;
                case CommandContextEnum.InCommandParams:
                    // Inside parameters the tooltip only updates if it is already showing; a typed
                    // ',' moves it to the next parameter.
                    FormatHelpForParam(sContext, e.KeyChar,false);
                    break;
                case CommandContextEnum.EndParams:
                    if (this.mmHelpListForm.Visible == true)
                    {
                        this.mmHelpListForm.Hide();
                    }
                    HideSpTt();
                    break;
                case CommandContextEnum.None:
                case CommandContextEnum.InString:
                    if (this.mmHelpListForm.Visible == true)
                    {
                        this.mmHelpListForm.Hide();
                    }
                    break;
            }

            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            try
            {
                // After backspace or a left/right move, the tooltip follows the new caret, but
                // only if it is already showing.
                if (this.mmHelpListForm.Visible == false)
                {
                    //display help on screen showing the options from the cursor
                    switch (e.KeyData)
                    {
                        case Keys.Back: //Backspace
                        case Keys.Right: //right arrow
                        case Keys.Left://left arrow
                            FormatHelpForCurrentToken(false);
                            break;
                        default:
                            //Nothing to do
                            break;
                    }
                }
                base.OnKeyUp(e);
            }
            finally
            {
                // Cleared in finally so later programmatic text changes are not judged by a key
                // that is no longer down.
                this.mmLastKeys = Keys.None;
            }
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            if (this.mmHelpListForm.Visible == true)
            {
                this.mmHelpListForm.Hide();
            }
            HideSpTt();

            // ContextMenuStrip was set to null in the constructor, so this handler is the only
            // context menu, built fresh on every right click.
            if (mevent.Button == MouseButtons.Right)
            {
                this.EditBox_RightMouseDownHandler(this, mevent);
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Distance from the previous mouse event, not from where the hover started. Moves of
            // one pixel or less are ignored, so jitter keeps a hover tip open.
            Int32 sDX = e.X > this.mmMousePos.X ? e.X - this.mmMousePos.X : this.mmMousePos.X - e.X;
            Int32 sDY = e.Y > this.mmMousePos.Y ? e.Y - this.mmMousePos.Y : this.mmMousePos.Y - e.Y;

            if (sDX > 1 || sDY > 1)
            {
                if (this.pmMouseHover == true)
                {
                    // Resetting hover tracking lets another MouseHover fire at the new spot.
                    FormsUtil.ResetMouseHover(this.Handle);
                    this.pmMouseHover = false;
                }
                if (this.mmToolTipVisibleMouse == true)
                {
                    this.HideSpTt();
                }
            }
            this.mmMousePos = e.Location;
        }
        /// <summary>
        /// Shows a tooltip for the character under the mouse. If that character's position is more
        /// than 32 pixels away on either axis, as past the end of a line, nothing is shown. A
        /// command word gets its summary from gcs. A spot inside parameters gets GetParamA for the
        /// comma index found by ParsedParamFromPos.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            this.pmMouseHover = true;
            base.OnMouseHover(e);

            //Pop a supertooltip over to help the user
            if (this.mmHelpListForm.Visible == false && this.mmToolTipVisible == false)
            {
                Int32 sPos = this.GetCharIndexFromPosition(this.mmMousePos);
                Point sPoint = (Point)this.GetPositionFromCharIndex(sPos);

                if (Math.Abs(this.mmMousePos.X - sPoint.X) > 32 || Math.Abs(this.mmMousePos.Y - sPoint.Y) > 32)
                {
                    //off char too much
                    return;
                }

                // '\0' stands for no typed character, so the context is that of the text before
                // sPos.
                CommandContextEnum sContext = FormatSetupForChar('\0', sPos);
                switch (sContext)
                {
                    case CommandContextEnum.StartCommand:
                    case CommandContextEnum.Command:
                        {
                            String sCommand = ParsedWordFromPos(sPos).ToLower();

                            HelpSCmd sHelpCmd;
                            if (this.CommandList.TryGetValue(sCommand, out sHelpCmd) && sHelpCmd != null)
                            {
                                Point sToolTipPos = this.GetPositionFromCharIndex(GetStartOfWordFromPos(sPos, false));

                                // Placed 24 pixels below the character's top so the tip does not
                                // cover the line. A negative X from horizontal scrolling is
                                // clamped to 0.
                                sToolTipPos.Y += 24;
                                if (sToolTipPos.X < 0)
                                {
                                    sToolTipPos.X = 0;
                                }

                                String sString = sHelpCmd.gcs();
                                this.mmToolTip.Show(sString, this, sToolTipPos);
                                this.mmToolTipVisible = true;
                                this.mmToolTipVisibleMouse = true;
                            }
                        }
                        break;
                    case CommandContextEnum.StartParams:
                    case CommandContextEnum.InCommandParams:
                    case CommandContextEnum.InString:
                    case CommandContextEnum.EndParams:
                        {
                            Int32 sParamStartPos;
                            Int32 sEnd;

                            String sCommand = ParsedParamFromPos(sPos, out sParamStartPos, out sEnd).ToLower();

                            HelpSCmd sHelpCmd;
                            if (this.CommandList.TryGetValue(sCommand, out sHelpCmd) && sHelpCmd != null)
                            {
                                Point sToolTipPos = this.GetPositionFromCharIndex(sPos);
                                sToolTipPos.X = this.GetPositionFromCharIndex(sParamStartPos).X;
                                sToolTipPos.Y += 24;
                                if (sToolTipPos.X < 0)
                                {
                                    sToolTipPos.X = 0;
                                }

                                String sString = sHelpCmd.GetParamA(sEnd);
                                this.mmToolTip.Show(sString, this, sToolTipPos);
                                this.mmToolTipVisible = true;
                                this.mmToolTipVisibleMouse = true;
                            }
                        }
                        break;
                }
            }
        }

        #endregion

        #region Form Script Characters
        /// <summary>
        /// Inserts a character at the caret and runs the same popup logic as typing. That
        /// logic expects the character to be not yet in the text, so it runs before the
        /// character is added.
        /// </summary>
        internal void InsertTextAtCursor(KeyPressEventArgs pArgs)
        {
            String sText = this.Text;
            Int32 sPos = this.SelectionStart;
            this.OnKeyPress(pArgs);
            // OnKeyPress has already run its popup logic on the text without the character. The
            // Text setter then restores the old caret, which is why it is moved past the new
            // character afterwards.
            this.Text = sText.Substring(0, sPos) + pArgs.KeyChar.ToString() + sText.Substring(sPos);
            this.SelectionStart = sPos + 1;
           
            this.Focus();
        }
        /// <summary>
        /// Applies backspace, delete, left and right to the text or caret in code, then runs
        /// OnKeyDown for its popup handling, but only when the move is possible. Up and any other
        /// key only return focus.
        /// </summary>
        internal void InsertKeyDownAtCursor(KeyEventArgs pArgs)
        {
            switch (pArgs.KeyCode)
            {
                case Keys.Back:
                    String sText = this.Text;
                    Int32 sPos = this.SelectionStart;
                    if (sPos > 0)
                    {
                        this.Text = sText.Substring(0, sPos - 1) + sText.Substring(sPos);
                        this.SelectionStart = sPos - 1;
                        this.OnKeyDown(pArgs);
                    }
                    break;
                case Keys.Delete:
                    String sText2 = this.Text;
                    Int32 sPos2 = this.SelectionStart;
                    if (sPos2 < sText2.Length)
                    {
                        this.Text = sText2.Substring(0, sPos2) + sText2.Substring(sPos2 + 1);
                        this.SelectionStart = sPos2;
                        this.OnKeyDown(pArgs);
                    }
                    break;
                case Keys.Right:
                    Int32 sPos3 = this.SelectionStart;
                    if (sPos3 < this.Text.Length)
                    {
                        this.SelectionStart = sPos3 + 1;
                        this.OnKeyDown(pArgs);
                    }
                    break;
                case Keys.Left:
                    Int32 sPos4 = this.SelectionStart;
                    if (sPos4 > 0)
                    {
                        this.SelectionStart = sPos4 - 1;
                        this.OnKeyDown(pArgs);
                    }
                    break;
                case Keys.Up:
                    break;
            }

            this.Focus();
        }
        void AutoPopCommandTooltip()
        {
            CommandContextEnum sContext = FormatSetupForChar('\0');
            AutoPopCommandTooltip(sContext, '\0');
        }

        /// <summary>
        /// Opens the help list below the caret, unless it is already visible. It is placed in
        /// screen coordinates because it is a separate form. In StartCommand or None it filters by
        /// pChar alone. In Command it filters by the word typed so far and anchors at that word's
        /// start. Any other context shows nothing.
        /// </summary>
        void AutoPopCommandTooltip(CommandContextEnum pContext, Char pChar)
        {
            HideSpTt();

            if (this.mmHelpListForm.Visible == false)
            {
                //position the window under the caret
                Point sPoint = Point.Empty;
                String sCommand = String.Empty;

                if (pContext == CommandContextEnum.StartCommand || pContext == CommandContextEnum.None)
                {
                    sCommand = pChar.ToString();
                    sPoint = this.GetPositionFromCharIndex(this.SelectionStart);
                }
                else if (pContext == CommandContextEnum.Command)
                {
                    sCommand = ParsedTextFromPos(true, pChar);
                    sPoint = this.GetPositionFromCharIndex(this.SelectionStart - sCommand.Length);
                }
                else
                {
                    //DO NOT show help
                    return;
                }

                sPoint.Y += 24;

                // The help list is its own form, so the client point is converted to screen
                // coordinates.
                sPoint = this.PointToScreen(sPoint);

                this.mmHelpListForm.Location = sPoint;
                this.mmHelpListForm.Show(this);

                this.mmHelpListForm.FastSearchForString(sCommand);
            }
        }

        /// <summary>
        /// When Tab is pressed inside parameters, inserts the help text for the current parameter.
        /// It replaces everything from the word start (skipping back over spaces) to the next
        /// delimiter. The last parameter is closed with ")" and the tooltip hidden; earlier ones
        /// get ", " and the tooltip moves on. For example, with sStart 4 and help "x", the last
        /// parameter gives " x)" at 4 and the caret at 7, right after ")". The help list is hidden
        /// in all cases.
        /// </summary>
        void AutoPopParamTooltip()
        {
            CommandContextEnum sContext = FormatSetupForChar('\0');
            if (sContext == CommandContextEnum.StartParams || sContext == CommandContextEnum.InCommandParams)
            {
                Int32 sStartWordPos;
                Int32 sParam;
                String sCommand = ParsedParamFromPos(out sStartWordPos, out sParam).ToLower();

                HelpSCmd sHelpCmd = null;
                if (this.CommandList.TryGetValue(sCommand, out sHelpCmd) && sHelpCmd != null)
                {
                    // Compares the zero-based comma count with the last index of mmActualParamHelp
                    // to decide whether this parameter closes the call.
                    Int32 sLastParam = sHelpCmd.mmActualParamHelp.Count - 1;
                    String sParamHelp = sHelpCmd.GetActualParamHelp(sParam);
                    if (!String.IsNullOrEmpty(sParamHelp))
                    {
                        Int32 sStart = GetWordStartPosFromPos(true);
                        Int32 sEnd = GetCaretPosForCurrentLine();
                        String sParamLine = this.Text;
                        if (sParam == sLastParam)
                        {
                            this.Text = sParamLine.Substring(0, sStart) + " " + sParamHelp + ")" + sParamLine.Substring(sEnd);
                            this.SelectionStart = sParamHelp.Length + sStart + 2;
                            HideSpTt();
                        }
                        else
                        {
                            this.Text = sParamLine.Substring(0, sStart) + " " + sParamHelp + ", " + sParamLine.Substring(sEnd);
                            this.SelectionStart = sParamHelp.Length + sStart + 3;
                            ShowSpTt();
                        }
                    }
                }
            }
            else
            {
                HideSpTt();
            }
            if (this.mmHelpListForm.Visible == true)
            {
                this.mmHelpListForm.Hide();
            }
        }

        /// <summary>
        /// Returns true when only spaces or tabs come before the first line break. It returns false
        /// at the first other character, or when there is no line break at all.
        /// </summary>
        Boolean pmEmptyParams(String pLine)
        {
            foreach (Char sChar in pLine)
            {
                if (Char.IsWhiteSpace(sChar) == true)
                {
                    if (sChar == '\n' || sChar == '\r')
                    {
                        //end of line
                        return true;
                    }
                    continue;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Clears both visibility flags, so keys and mouse moves treat the tooltip as closed.
        /// </summary>
        void HideSpTt()
        {
            mmToolTip.Hide(this);
            this.mmToolTipVisible = false;
            this.mmToolTipVisibleMouse = false;
        }

        /// <summary>
        /// Forces the tooltip for the caret's context, even when none is showing.
        /// </summary>
        void ShowSpTt()
        {
            CommandContextEnum sContext = FormatSetupForChar('\0');
            FormatHelpForParam(sContext, '\0', true);
        }

        void FormatHelpForCurrentToken(bool pForce)
        {
            CommandContextEnum sContext = FormatSetupForChar('0');
            FormatHelpForParam(sContext, '\0', pForce);
        }
        /// <summary>
        /// Does nothing unless a tooltip is already showing or pForce is set. For StartParams, the
        /// word before the caret is the command, because the '(' being typed is not yet in the
        /// text, and parameter 0 is shown. For parameter and string contexts, the enclosing command
        /// and comma index come from ParsedParamFromPos, plus one for a ',' being typed. Any other
        /// context hides the tooltip, and the help list is always hidden at the end.
        /// </summary>
        void FormatHelpForParam(CommandContextEnum pContext, Char pChar, Boolean pForce)
        {
            if (this.mmToolTipVisible == false && pForce == false)
            {
                return;
            }

            if (pContext == CommandContextEnum.StartParams)
            {
                String sCommandName = ParsedTextFromPos(true, '\0').ToLower();

                HelpSCmd sHelpCmd = null;
                if (this.CommandList.TryGetValue(sCommandName, out sHelpCmd) && sHelpCmd != null)
                {
                    Point sPoint = this.GetPositionFromCharIndex(GetCommandStartIndexFromCaretPos());
                    sPoint.Y += 24;
                    if (sPoint.X < 0)
                    {
                        sPoint.X = 0;
                    }

                    String sString = sHelpCmd.GetParamA(0);
                    this.mmToolTip.Show(sString, this, sPoint);
                    this.mmToolTipVisible = true;
                }
            }
            else if (pContext == CommandContextEnum.InCommandParams || pContext == CommandContextEnum.InString)
            {
                Int32 sParamStart;
                Int32 sParam;
                String sCommand = ParsedParamFromPos(out sParamStart, out sParam).ToLower();

                if (pChar == ',')
                {
                    sParam += 1;
                }

                HelpSCmd sHelpCmd = null;
                if (this.CommandList.TryGetValue(sCommand, out sHelpCmd) && sHelpCmd != null)
                {
                    Point sPoint = this.GetPositionFromCharIndex(this.SelectionStart);
                    // The tip's X is aligned with the start of the command name, and its Y follows
                    // the caret's line.
                    sPoint.X = this.GetPositionFromCharIndex(sParamStart).X;
                    sPoint.Y += 24;
                    if (sPoint.X < 0)
                    {
                        sPoint.X = 0;
                    }

                    String sString = sHelpCmd.GetParamA(sParam);
                    this.mmToolTip.Show(sString, this, sPoint);
                    this.mmToolTipVisible = true;
                }
            }
            else
            {
                HideSpTt();
            }
            if (this.mmHelpListForm.Visible == true)
            {
                this.mmHelpListForm.Hide();
            }
        }

        /// <summary>
        /// Draws each "\r\n" line as a row. Within a row, '|' separates segments drawn left to
        /// right, even-numbered segments in black and odd ones in red. For example, "a(|x|, y)"
        /// draws "a(" and ", y)" in black and "x" in red. Each row's height comes from its last
        /// segment.
        /// </summary>
        void mmToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.Graphics.Clear(Color.FromArgb(255, 255, 225));
            e.DrawBorder();

            //Load in the help text
            Rectangle sRect;
            String[] sSplitParams = e.ToolTipText.Split(new String[] { "\r\n" }, StringSplitOptions.None);
            TextFormatFlags sFormatFlags = TextFormatFlags.NoPadding;
            Int32 sLeft = 0;
            for (Int32 sCnt = 0; sCnt < sSplitParams.Length; sCnt++)
            {
                Int32 sLeftOffset = 4;
                String[] sParam = sSplitParams[sCnt].Split(new Char[] { '|' });
                Size sSize = Size.Empty;
                for (Int32 sPCnt=0;sPCnt<sParam.Length;sPCnt++){
                    sSize = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, sParam[sPCnt], e.Font, new Size(10,10), sFormatFlags);
                    sRect = new Rectangle(sLeftOffset, sLeft, sSize.Width, sSize.Height);
                    if (sPCnt % 2 == 0)
                    {
                        System.Windows.Forms.TextRenderer.DrawText(e.Graphics, sParam[sPCnt], e.Font, sRect, Color.Black, sFormatFlags);
                    }
                    else
                    {
                        System.Windows.Forms.TextRenderer.DrawText(e.Graphics, sParam[sPCnt], e.Font, sRect, Color.Red, sFormatFlags);
                    }
                    sLeftOffset += sSize.Width;
                }
                // An empty last segment can measure as an empty size, which would stack the next
                // row on top of this one. The height therefore falls back to the whole row, then
                // to the first row.
                if (sSize.IsEmpty == true) {
	                sSize = System.Windows.Forms.TextRenderer.MeasureText(sSplitParams[sCnt], e.Font);
	            }
                if (sSize.IsEmpty == true) {
	                sSize = System.Windows.Forms.TextRenderer.MeasureText(sSplitParams[0], e.Font);
	            }
                sLeft +=sSize.Height;
            }
        }
        /// <summary>
        /// Cut and Copy are enabled only with a selection, and Paste only when the clipboard holds
        /// text. The Closed handler disposes the menu and its images, so each right click builds a
        /// new one.
        /// </summary>
        internal void EditBox_RightMouseDownHandler(object sender, MouseEventArgs e)
        {
            List<ToolStripItem> sMenuList = new List<ToolStripItem>();

            ToolStripItem sItem = null;

            String sSelect =this.SelectedText;

            Bitmap sBitMap = Resources.cut;
            sItem = new ToolStripMenuItem(Resources.StrCut, sBitMap, Control_ContextMenuStrip_Cut_Click);
            sItem.Enabled = String.IsNullOrEmpty(sSelect) == false;
            sMenuList.Add(sItem);

            sBitMap = Resources.copy;
            sItem = new ToolStripMenuItem(Resources.StrCopy, sBitMap, Control_ContextMenuStrip_Copy_Click);
            sItem.Enabled = String.IsNullOrEmpty(sSelect) == false;
            sMenuList.Add(sItem);

            sBitMap = Resources.paste;
            sItem = new ToolStripMenuItem(Resources.StrPaste, sBitMap, Control_ContextMenuStrip_Paste_Click);
            sItem.Enabled = Clipboard.ContainsText() == true;
            sMenuList.Add(sItem);

            this.pmContextMenu = FormsUtil.BuildContextMenu();
            this.pmContextMenu.Items.AddRange(sMenuList.ToArray());

            ColorUtil.UpdateContextMenu(this.pmContextMenu);

            Control sControl = sender as Control;
            this.pmContextMenu.Closed += new ToolStripDropDownClosedEventHandler(pmContextMenu_Closed);
            this.pmContextMenu.Show(sControl, e.Location);
        }

        /// <summary>
        /// Disposal is deferred through BeginInvoke so the menu is not destroyed inside its own
        /// Closed event. Without a window handle BeginInvoke cannot be used, so disposal happens at
        /// once.
        /// </summary>
        void pmContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ContextMenuStrip sMenu = sender as ContextMenuStrip;
            if (sMenu != null)
            {
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(new MethodInvoker(delegate { DisposeContextMenu(sMenu); }));
                }
                else
                {
                    DisposeContextMenu(sMenu);
                }
            }
            this.pmContextMenu = null;
        }

        private void DisposeContextMenu(ContextMenuStrip pMenu)
        {
            foreach (ToolStripItem sItem in pMenu.Items)
            {
                if (sItem.Image != null)
                {
                    sItem.Image.Dispose();
                }
            }
            pMenu.Dispose();
        }

        private void Control_ContextMenuStrip_Cut_Click(object sender, EventArgs e)
        {
            this.Cut();
        }

        private void Control_ContextMenuStrip_Copy_Click(object sender, EventArgs e)
        {
            this.Copy();
        }

        private void Control_ContextMenuStrip_Paste_Click(object sender, EventArgs e)
        {
            this.Paste();
        }
        #endregion

        /// <summary>
        /// Before the first ResetDirty the baseline is null, so any text, even an empty one, counts
        /// as dirty.
        /// </summary>
        public Boolean IsDirty
        {
            get
            {
                return this.mmOriginalText != this.Text;
            }
        }

        public void ResetDirty()
        {
            this.mmOriginalText = this.Text;
        }

        public void ShowFind()
        {
            this.mmScriptSearchForm.ShowFind(false, false);
        }
        public void FindNext()
        {
            this.mmScriptSearchForm.FindNext();
        }

        /// <summary>
        /// Modal; the dialog is disposed once it closes.
        /// </summary>
        public void ShowGoToLine()
        {
            DialogGoToLine sGotoLine = new DialogGoToLine();
            sGotoLine.Init(this);
            sGotoLine.ShowDialog(this);

            sGotoLine.Dispose();
        }

        #region Undo/Redo Support

        public Boolean CanUndo
        {
            get
            {
                return pmUndoList.Count > 0;
            }
        }
        public Boolean CanRedo
        {
            get
            {
                return pmRedoList.Count > 0;
            }
        }
        /// <summary>
        /// The popped snapshot is restored with mmRecording set, so the resulting text change does
        /// not push a new undo entry or clear redo. The current state goes onto the redo stack
        /// first, and afterwards mmTextPosition is taken again so the next edit records from the
        /// restored state.
        /// </summary>
        public void Undo()
        {
            if (pmUndoList.Count > 0)
            {
                ScriptTextPosition sScriptPos = pmUndoList.Pop();
                pmRedoList.Push(new ScriptTextPosition(this));
                try
                {
                    mmRecording = true;
                    sScriptPos.Restore();
                    this.mmTextPosition = new ScriptTextPosition(this);
                }
                finally
                {
                    mmRecording = false;
                }
            }
        }
        /// <summary>
        /// Mirror image of Undo with the two stacks swapped.
        /// </summary>
        public void Redo()
        {
            if (pmRedoList.Count > 0)
            {
                ScriptTextPosition sScriptPos = pmRedoList.Pop();
                pmUndoList.Push(new ScriptTextPosition(this));
                try
                {
                    mmRecording = true;
                    sScriptPos.Restore();
                    this.mmTextPosition = new ScriptTextPosition(this);
                }
                finally
                {
                    mmRecording = false;
                }
            }
        }

        /// <summary>
        /// Records an undo step only when the last key had Ctrl or Alt, or its key code is not a
        /// letter or digit. Typing "abc" records nothing, and the following space pushes the state
        /// from before "abc", so one Undo removes the whole word. A change with no key down has key
        /// code 0, which is not a letter, so it is always recorded.
        /// </summary>
        private void CommandHasChanged()
        {
            if (!mmRecording && ((this.mmLastKeys & (Keys.Control | Keys.Alt)) != Keys.None || !Char.IsLetterOrDigit((Char)(this.mmLastKeys & Keys.KeyCode))))
            {
                // Any new recorded edit ends the redo history.
                this.pmRedoList.Clear();
                this.pmUndoList.Push(this.mmTextPosition);
                this.mmTextPosition = new ScriptTextPosition(this);
            }
        }
        /// <summary>
        /// Drops both histories and takes a new baseline.
        /// </summary>
        public void ResetUndoRedo()
        {
            this.pmUndoList.Clear();
            this.pmRedoList.Clear();
            this.mmTextPosition = new ScriptTextPosition(this);
        }

        /// <summary>
        /// Snapshot of text, caret, selection and both scroll positions; a scroll position is 0
        /// when that bar is not shown. Restore assigns Text through the editor's own setter, which
        /// reformats, and then sets caret, selection and scroll.
        /// </summary>
        class ScriptTextPosition
        {
            ScriptEditBox pmScriptEditBox;

            Int32 pmCaret;
            Int32 pmSelection;
            Int32 pmScrollPosHor;
            Int32 pmScrollPosVer;
            String pmText;

            public ScriptTextPosition(ScriptEditBox pScriptEditBox)
            {
                this.pmScriptEditBox = pScriptEditBox;

                this.pmText = pScriptEditBox.Text;
                this.pmCaret = this.pmScriptEditBox.SelectionStart;
                this.pmSelection = this.pmScriptEditBox.SelectionLength;

                this.pmScrollPosHor = this.pmScriptEditBox.ShowScrollBarH() == true ? this.pmScriptEditBox.GetHorizontalScroll() : 0;
                this.pmScrollPosVer = this.pmScriptEditBox.ShowScrollBarV() == true ? this.pmScriptEditBox.GetVerticalScroll() : 0;
            }

            public void Restore()
            {
                this.pmScriptEditBox.Text = this.pmText;
                // The Text assignment above restores the pre-assignment caret, so caret and
                // selection are set afterwards to the snapshot's values.
                this.pmScriptEditBox.SelectionStart = this.pmCaret;
                this.pmScriptEditBox.SelectionLength = this.pmSelection;

                this.pmScriptEditBox.SetVerticalScroll(this.pmScrollPosVer);
                this.pmScriptEditBox.SetHorizontalScroll(this.pmScrollPosHor);
            }
        }

        /// <summary>
        /// Brackets one Text or Rtf assignment. The constructor turns redraw off and saves the
        /// event mask, caret, selection and vertical scroll, and Restore writes them back. Restore
        /// must run exactly once per instance, since only its finally turns redraw back on.
        /// </summary>
        class ScriptPosition
        {
            ScriptEditBox pmScriptEditBox;

            Int32 pmCaret;
            Int32 pmSelection;
            Int32 pmScrollPosVer;
            /// <summary>
            /// Holds the event mask returned by BeginUndoRedoRecording, which EndUndoRedoRecording
            /// writes back.
            /// </summary>
            IntPtr pmRange;

            public ScriptPosition(ScriptEditBox pScriptEditBox)
            {
                this.pmScriptEditBox = pScriptEditBox;

                this.pmRange = this.pmScriptEditBox.BeginUndoRedoRecording();

                this.pmCaret = this.pmScriptEditBox.SelectionStart;
                this.pmSelection = this.pmScriptEditBox.SelectionLength;

                this.pmScrollPosVer = this.pmScriptEditBox.ShowScrollBarV() == true ? this.pmScriptEditBox.GetVerticalScroll() : 0;
            }

            public void Restore(bool pInvalidate)
            {
                try
                {
                    this.pmScriptEditBox.SelectionStart = this.pmCaret;
                    this.pmScriptEditBox.SelectionLength = this.pmSelection;

                    this.pmScriptEditBox.SetVerticalScroll(this.pmScrollPosVer);
                }
                finally
                {
                    this.pmScriptEditBox.EndUndoRedoRecording(this.pmRange, pInvalidate);
                }
            }
        }
        #endregion
    }
}
