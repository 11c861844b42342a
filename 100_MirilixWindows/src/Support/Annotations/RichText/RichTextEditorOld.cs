using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

using Mirilix.Core;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Fonts;
using Mirilix.Types.Core.Enums;

using DradeZa;
using DradeZa.Util;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Fonts.Type1.Standard14;
using static DradeZa.Fonts.Type1.Standard14.Standard14;

using Mirilix.Windows.Support.TSF;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Support.Annotations.RichText
{
    /// <summary>
    /// Rich Text Editor for PDF Rich Text
    /// </summary>
    public class RichTextEditorOld : ITextEditor
    {
        /// <summary>Clipboard format used when copying rich text between rich text boxes</summary>
        private const string RICH_TEXT_CLIPBOARD_FORMAT = "DradeZa.Fonts.RichText.RichTextCopyItem";

        #region RTF member variables

        /// <summary>Its container, who hosts the rich text</summary>
        private IRichTextEditorContainer m_oContainer;

        /// <summary>The PDF rich text</summary>
        private PDFRichText m_oRichText;
        /// <summary>Device-based rich text renderer</summary>
        private DeviceRTRenderer m_oRichTextRenderer;

        /// <summary>Display mode for the renderer</summary>
        private ARTRenderer.DisplayModeEnu m_eDisplayMode;
        /// <summary>Word wrap mode for the renderer</summary>
        private ARTRenderer.WordWrapModeEnu m_eWordWrapMode;

        /// <summary>The context menu strip that is shown when right clicking in the text for a field</summary>
        private ContextMenuStrip m_oContextMenuStrip;

        /// <summary>If the rich text editor is enabled</summary>
        private bool m_bEnabled;

        #region Cursor member variables

        /// <summary>Current cursor position within the rich text</summary>
        /// <remarks>
        /// <para>Note that this is not the same as RTFlib's editingIndex because <c>this.editingIndex</c>
        /// indicates the index after which the text is to be inserted, so even if the rich text is blank, 
        /// editingIndex will be zero (to add before) or one (to add after), thereby indicating two possible
        /// positions within the blank rich text.</para>
        /// <para><c>this.cursorPos</c>, however, is limited to the positions within the rich text, so even if
        /// the rich text is blank, cursorPos will be zero.</para>
        /// </remarks>
        private int m_iCursorPos;
        /// <summary>Indicates if the cursor should be drawn at the beginning of the next line</summary>
        private bool m_bCursorOnNextLine;

        /// <summary>Starting point of the current text selection</summary>
        private int m_iSelectionStartPos;
        /// <summary>If there is a interim selection being made by the mouse</summary>
        private bool m_bInterimSelection;
        /// <summary>If the mouse is selecting text within the field</summary>
        private bool m_bMouseSelecting;
        /// <summary>The cached x position that is use when moving up or down</summary>
        private float m_fCachedUpDownX;

        /// <summary>Elements that are found in the editing region</summary>
        private List<AElement> m_oActiveElements;
        /// <summary>The style queue that is used when inserting new characters or doing text transformations</summary>
        private List<RichTextStyleItem> m_oStyleQueue;

        /// <summary>The time used for the flashing cursor</summary>
        private System.Timers.Timer m_oCursorTimer;
        /// <summary>Used for the flashing of the cursor</summary>
        private bool m_bCursorToggle;
        /// <summary>True if the cursor is being displayed as enabled</summary>
        private bool m_bCursorEnabled;

        /// <summary>If there have been changes that are pending to be saved</summary>
        private bool m_bDirty;

        /// <summary>Undo stack</summary>
        private Stack<Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem> m_oUndoStack;
        /// <summary>Redo stack</summary>
        private Stack<Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem> m_oRedoStack;
        /// <summary>Indicates whether the undo snapshot was just taken (therefore CanUndo will be false)</summary>
        private bool m_bUndoSnapshotInitial;

        /// <summary>The words that could be tagged for spell check</summary>
        private List<SpellChecker.RichTextSpellingWord> m_oSpellingWords;

        #endregion

        /// <summary>If the CTRL key is down</summary>
        private bool m_bCTRLDown;
        /// <summary>If the shift key is down</summary>
        private bool m_bSHIFTDown;

        #endregion


        #region Events

        /// <summary>Raised when a refresh is requested</summary>
        public event Action RefreshRequested;

        /// <summary>Forces the editor to unregister itself as a text editor</summary>
        public event RichTextDelegates.RichTextHandler OnForceUnregister;

        /// <summary>If the value of the text changes</summary>
        public event PDFRichText.HandlerTextChange OnTextChanged;
        /// <summary>If the enabled status of the text box changes</summary>
        public event HandlerBool OnEnabledChanged;

        #endregion

        /// <summary>The ID given to the instance of the field that is created</summary>
        private uint m_iID;

        /// <summary>The ID assigned to this edit session instance for instantiating the tree of edit events</summary>
        public uint ID
        {
            get { return m_iID; }
        }

        /// <summary>
        ///     Sends a forced unregister event to the timer.
        ///     Needs to be done when the field is being transformed into a regular
        ///     field from a currently editing field.
        /// </summary>
        public void ForceUnregister()
        {
            if (OnForceUnregister != null)
                OnForceUnregister();
        }

        #region Context Menu Strip Initialization

        /// <summary>The Context Menu Strip</summary>
        internal ContextMenuStrip ContextMenuStrip
        {
            get
            {
                if (m_oContextMenuStrip == null)
                    BuildContextMenu();
                // The menu is built on first use, because BuildContextMenu reads
                // ShowContextMenuProperties from the container.
                return m_oContextMenuStrip;
            }
        }

        /// <summary>
        /// Creates the context menu 
        /// </summary>
        private void BuildContextMenu()
        {
            m_oContextMenuStrip = new BBContextMenuStrip();

            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUndo, "Undo", OnUndo));
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrRedo, "Redo", OnRedo));
            m_oContextMenuStrip.Items.Add(new NorraReltripSeparator());
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCut, "Cut", OnCut));
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, "Copy", OnCopy));
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrPaste, "Paste", OnPaste));
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrPasteFormatted, "PasteInPlace", OnPasteFormatted));
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrDelete, "Delete", OnDelete));
            m_oContextMenuStrip.Items.Add(new NorraReltripSeparator());
            m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureSelectAll, null, OnSelectAll));

            if (m_oContainer.ShowContextMenuProperties)
            {
                m_oContextMenuStrip.Items.Add(new NorraReltripSeparator());
                m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrEditFieldProperties, "DocumentProperties", OnProperties));
            }

            m_oContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(m_oContextMenuStrip_Closed);
        }

        #region Context Menu Event Handlers
        private void OnUndo(object pSender, EventArgs e)
        {
            Undo();
        }

        private void OnRedo(object pSender, EventArgs e)
        {
            Redo();
        }

        private void OnCut(object pSender, EventArgs e)
        {
            Cut();
        }

        private void OnCopy(object pSender, EventArgs e)
        {
            Copy();
        }

        private void OnPaste(object pSender, EventArgs e)
        {
            Paste(false);
        }

        private void OnPasteFormatted(object pSender, EventArgs e)
        {
            Paste(true);
        }

        private void OnDelete(object pSender, EventArgs e)
        {
            DeleteSelection();
        }

        private void OnSelectAll(object pSender, EventArgs e)
        {
            SelectAll();
        }

        private void OnRightToLeft(object pSender, EventArgs e)
        {
            if (m_oRichText != null)
            {
                m_bDirty = true;
                bool rightToLeft = !m_oRichText.RightToLeft;
                if (rightToLeft)
                    m_oRichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Right);
                m_oRichText.RightToLeft = rightToLeft;
            }
        }

        private void OnProperties(object pSender, EventArgs e)
        {
            if (m_oContainer.ShowContextMenuProperties)
                m_oContainer.ShowProperties();
        }
        #endregion

        #endregion

        /// <summary>Creates a rich text editor for PDF Rich Text</summary>
        public RichTextEditorOld(
            IRichTextEditorContainer pContainer,
            ARTRenderer.DisplayModeEnu pDisplayMode,
            ARTRenderer.WordWrapModeEnu pWordWrapMode)
        {
            m_oContainer = pContainer;

            m_oRichText = null;
            m_oRichTextRenderer = null;

            m_eDisplayMode = pDisplayMode;
            m_eWordWrapMode = pWordWrapMode;

            m_bEnabled = false;

            m_iCursorPos = 0;
            m_bCursorOnNextLine = false;

            // -1 means no selection. HasSelection also treats a selection start equal to the
            // cursor as none.
            m_iSelectionStartPos = -1;
            m_bInterimSelection = false;
            m_bMouseSelecting = false;
            // -1 means no cached column. The next Up or Down records one.
            m_fCachedUpDownX = -1;

            m_oActiveElements = new List<AElement>();
            m_oStyleQueue = new List<RichTextStyleItem>();

            m_oCursorTimer = new System.Timers.Timer();
            m_oCursorTimer.Interval = 500;
            m_oCursorTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_oCursorTimer_Elapsed);
            m_bCursorToggle = false;
            m_bCursorEnabled = true;

            m_bDirty = false;

            m_oContainer.OnResize += new RichTextDelegates.RichTextHandler(m_oContainer_OnResize);

            m_oUndoStack = new Stack<Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem>();
            m_oRedoStack = new Stack<Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem>();
            m_bUndoSnapshotInitial = true;

            m_oSpellingWords = new List<SpellChecker.RichTextSpellingWord>();

            m_bCTRLDown = false;
            m_bSHIFTDown = false;

            // Each editor takes the next value of the shared counter as its ID, so no two editors
            // created in this process share one.
            m_iID = EditTextManager.ID_COUNTER++;
        }

        #region Undo/Redo Handling

        /// <summary>True if there is an item on the undo stack</summary>
        public bool CanUndo { get { return !m_bUndoSnapshotInitial && m_oUndoStack.Count > 0; } }
        /// <summary>True if there is an item on the redo stack</summary>
        public bool CanRedo { get { return m_oRedoStack.Count > 0; } }

        /// <summary>Performs an Undo operation to return to the last operation</summary>
        public bool Undo()
        {
            if (m_oContainer.Locked)
                return false;

            // Take action only if undo is possible.
            if (CanUndo)
            {
                // Any open input-method composition is ended before the text is replaced.
                // Otherwise composition ranges would point into text that no longer exists.
                m_oContainer.TerminateTSFCompositions();

                // The current state must be saved to the redo stack for redos to be possible.
                Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem redo = new Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem(
                    m_oRichText.SaveXML(), m_iCursorPos, m_iSelectionStartPos);
                m_oRedoStack.Push(redo);

                Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem pop = m_oUndoStack.Pop();

                m_oRichText.LoadXML(pop.RawXml);
                
                // Return the cursor to its original location, so it never lies past the end of the restored text
                UpdateCursor(pop.CursorPosition, pop.SelectionPosition, true);

                // Indicate a redraw of the field is needed
                m_oContainer.InvalidateRichText(false);
                m_oContainer.RefreshDisplay();


                return true;
            }

            return false;
        }

        /// <summary>Performs a Redo operation to return to the last undo operation</summary>
        public bool Redo()
        {
            if (m_oContainer.Locked)
                return false;

            if (m_oRedoStack.Count > 0)
            {
                m_oContainer.TerminateTSFCompositions();

                // The current state must be saved to the undo stack for undos to be possible.
                Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem undo = new Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem(
                    m_oRichText.SaveXML(), m_iCursorPos, m_iSelectionStartPos);
                m_oUndoStack.Push(undo);

                Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem pop = m_oRedoStack.Pop();
                
                m_oRichText.LoadXML(pop.RawXml);
                // Return the cursor to its original location, so it never lies past the end of the restored text
                UpdateCursor(pop.CursorPosition, pop.SelectionPosition, true);

                // Indicate a redraw of the field is needed
                m_oContainer.InvalidateRichText(false);
                m_oContainer.RefreshDisplay();

                return true;
            }

            return false;
        }
        #endregion

        #region Undo Snapshot Handling
        /// <summary>Takes a snapshot that gets stored within the undo stack</summary>
        public void TakeUndoSnapshot()
        {
            TakeUndoSnapshot(true);
        }

        /// <summary>Takes a snapshot that gets stored within the undo stack</summary>
        private void TakeUndoSnapshot(bool pRefreshDisplay)
        {
            // Any new snapshot starts a new branch of edits, so states that were undone can no
            // longer be redone.
            m_oRedoStack.Clear();

            // After this, CanUndo depends only on the stack count. The RichText setter sets the
            // flag again right after its baseline snapshot.
            m_bUndoSnapshotInitial = false;

            string xml = m_oRichText.SaveXML();

            // avoid duplicates
            if (m_oUndoStack.Count > 0)
            {
                Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem peek = m_oUndoStack.Peek();
                if (peek.RawXml == xml &&
                    peek.CursorPosition == m_iCursorPos &&
                    peek.SelectionPosition == m_iSelectionStartPos)
                {
                    // The duplicate check stops repeated snapshots of an unchanged state from
                    // stacking up. The refresh at a count of 2 still runs, because that is the
                    // point where the first real change sits above the baseline.
                    if (pRefreshDisplay && m_oUndoStack.Count == 2)
                        m_oContainer.RefreshDisplay();

                    return;
                }
            }
            
            Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem undo = new Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts.RichTextUndoItem(
                xml, m_iCursorPos, m_iSelectionStartPos);
            m_oUndoStack.Push(undo);

            // The undo stack reaches 2 entries only when a change is pushed on top of the baseline
            // snapshot. That is when CanUndo can first turn true, so the display is refreshed once
            // to update undo availability.
            if (pRefreshDisplay && m_oUndoStack.Count == 2)
                m_oContainer.RefreshDisplay();
        }
        #endregion

        #region Spell Check

        /// <summary>Checks the rich text for potential spelling mistakes that may exist</summary>
        public void CheckSpelling()
        {
            CheckSpelling(-1);
        }

        /// <summary>Checks the spelling of the text</summary>
        /// <param name="pSkipPosition">
        /// When the user is typing, the position of the character inserted should be skipped, in case it
        /// is in the middle of a word, we wouldn't want that checked yet, as it may
        /// not interpret as spelled correctly.
        /// </param>
        private void CheckSpelling(int pSkipPosition)
        {
            // Nothing is checked when the field is locked, the text opts out of spell checking, or
            // the preference is off.
            if (m_oContainer.Locked || m_oRichText.DoNotSpellCheck || !APreferences.Keg.SpellingEnableSpellCheck)
                return;

            m_oContainer.CheckSpelling(m_oSpellingWords, m_oRichText, pSkipPosition);
        }

        private void PaintSpellingUnderline(APDFGraphics pGraphics, SpellChecker.RichTextSpellingWord pWord)
        {
            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int consumedChars = 0;

            PDFGraphicsTypes.IPDFPen pen = pGraphics.CreatePen(m_oContainer.SpellCheckColor, 0.5f);

            for (int i = 0; i < lines.Count; i++)
            {
                RTLine line = lines[i];
                int lineCount = line.Count;

                int startChar = pWord.Begin - consumedChars;
                int endChar = pWord.End - consumedChars;

                if (startChar < 0)
                    startChar = 0;

                if (endChar >= lineCount)
                    endChar = lineCount;

                if (startChar < endChar)
                {
                    float fontHeight = line.MaxFontSize * 1.15f;

                    float xEnd = 0;

                    RTChar rtChar = line[startChar];

                    // A word that runs to the end of the line stops at the right edge of the
                    // line's last character. Otherwise it stops where the next character begins.
                    if (endChar < lineCount)
                    {
                        RTChar where = line[endChar];
                        xEnd = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(where).X;
                    }
                    else
                    {
                        RTChar where = line[lineCount - 1];
                        xEnd = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(where).X
                            + ((ARTRenderer)m_oRichTextRenderer).GetCharWidth(where);
                    }

                    BBPointF location = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(rtChar);

                    // fontHeight * (1 - 1.15) is negative, so y lies 0.15 × fontHeight below the
                    // baseline. At 12 points fontHeight is 13.8 and the underline is 2.07 below
                    // the baseline.
                    float y = location.Y - fontHeight * (1 - 1.15f);

                    float x = location.X;

                    // The zigzag scales with the line's largest font, with 12 points as the unit.
                    // At 24 points each zig is 4 wide and 4 deep, and the pen width is 1.
                    float scaleFactor = line.MaxFontSize / 12;
                    float zagOffset = 2 * scaleFactor;

                    pen.Width = 0.5f * scaleFactor;
                    PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                    // Each pass draws a down stroke and an up stroke, so sz advances twice per
                    // pass. The break stops the up stroke from starting past the word's end.
                    for (float sz = x; sz < xEnd; sz += zagOffset)
                    {
                        path.AddLine(
                            new BBPointF(sz, y),
                            new BBPointF(sz + zagOffset, y + zagOffset)
                        );
                        sz += zagOffset;
                        if (sz > xEnd)
                            break;
                        path.AddLine(
                            new BBPointF(sz, y + zagOffset),
                            new BBPointF(sz + zagOffset, y)
                        );                        
                    }

                    pGraphics.DrawPath(pen, path);
                    path.Dispose();
                }

                consumedChars += line.Count;
            }

            pen.Dispose();
        }
        #endregion

        #region Cut/Copy/Paste Handling

        /// <summary>True if the text can be copied</summary>
        public bool CanCopy
        {
            get
            {
                return HasSelection &&
                    m_oContainer.SupportCopy;
            }
        }
        /// <summary>Cuts the text from the text field</summary>
        public void Cut()
        {
            if (Copy() || !m_oContainer.SupportCopy)
                DeleteSelection();
        }

        /// <summary>Copies the text from the text field, replicating it to the clipboard</summary>
        /// <remarks>Note that if it cannot be put on the clipboard, for any reason, it fails silently</remarks>
        public bool Copy()
        {
            // Three formats are placed on the clipboard: the native copy item for pasting between
            // these editors, RTF for other editors, and plain text.
            if (HasSelection && m_oContainer.SupportCopy)
            {
                //To be used when pasting/ transferring between field objets of the same type:
                DataObject data = new DataObject();

                IRichTextCopyItem copyItem;
                copyItem = m_oRichText.Copy(m_iCursorPos, m_iSelectionStartPos);
                if (copyItem != null)
                {
                    // Try to set the data for when copying between rich text boxes
                    data.SetData(RICH_TEXT_CLIPBOARD_FORMAT, copyItem);

                    string rtf = copyItem.GetRTF();
                    if (rtf != null)
                        data.SetText(rtf, TextDataFormat.Rtf);
                }

                string text = m_oRichText.CopyPlainText(m_iCursorPos, m_iSelectionStartPos, true);
                if (text != null)
                    data.SetText(text);

                // Passing true keeps the data on the clipboard after the application exits.
                try
                {
                    Clipboard.SetDataObject(data, true);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    return false;
                }

                m_oContainer.RefreshDisplay();

                return true;
            }

            return false;
        }


        /// <summary>True if the text can be pasted from the clipboard</summary>
        public bool CanPaste 
        { 
            get 
            {
                bool throwaway;
                return GetCanPaste(out throwaway); 
            } 
        }

        /// <summary>Returns true if the text can be pasted from the clipboard, exposing whether the formated clipboard item is valid</summary>
        public bool GetCanPaste(out bool pFormatted)
        {
            pFormatted = false;
            if (!m_oContainer.Locked)
            {
                if (m_oRichTextRenderer.CanAdd)
                {
                    // A formatted paste needs a field that supports rich text plus either the
                    // native format or RTF on the clipboard.
                    pFormatted = m_oRichText.SupportRichText &&
                        (Clipboard.ContainsData(RICH_TEXT_CLIPBOARD_FORMAT) || Clipboard.ContainsText(TextDataFormat.Rtf));
                    return pFormatted || Clipboard.ContainsText(TextDataFormat.Text);
                }
            }

            return false;
        }

        /// <summary>Pastes the text from the clipboard, if any.</summary>
        public bool Paste(bool pFormatted)
        {
            if (!CanPaste)
                return false;

            // Deleting a selection takes its own undo snapshot, so one is taken here only when
            // nothing was selected.
            if (HasSelection)
                DeleteSelection();
            else
                TakeUndoSnapshot();
            // To be used when pasting/ transferring between field objets of the same type:
            if (pFormatted && Clipboard.ContainsData(RICH_TEXT_CLIPBOARD_FORMAT) && m_oRichText.SupportRichText)
            {
                //the item
                RichTextCopyItem richTemp = Clipboard.GetDataObject().GetData(RICH_TEXT_CLIPBOARD_FORMAT) as RichTextCopyItem;

                // 'Paste' the rich text to the current cursor position
                m_oRichText.Paste(richTemp, m_iCursorPos);

                //move cursor to the end of pasted text
                UpdateCursor(m_iCursorPos + richTemp.TextLength, -1, false);

                m_bDirty = true;

                // Make sure the text does not exceed the field's area
                if (m_oRichTextRenderer.TrimExtraText())
                    UpdateCursor(m_oRichText.Count, -1, false);

                CheckSpelling();

                return true;

            }
            // to be used when copying/ transfering from a text editor; rich text is appended
            else if (pFormatted && Clipboard.ContainsText(TextDataFormat.Rtf) && m_oRichText.SupportRichText)
            {
                RichTextCopyItem items;
                try
                {
                    //raw text
                    string rtf = Clipboard.GetText(TextDataFormat.Rtf);
                    items = new RichTextCopyItem();
                    items.AddRTF(rtf);

                    // 'Paste' the rich text to the current cursor position
                    m_oRichText.Paste(items, m_iCursorPos);

                    //move cursor to the end of pasted text
                    UpdateCursor(m_iCursorPos + items.TextLength, -1, false);

                    m_bDirty = true;

                    // Make sure the text does not exceed the field's area
                    if (m_oRichTextRenderer.TrimExtraText())
                        UpdateCursor(m_oRichText.Count, -1, false);

                    CheckSpelling();

                    return true;

                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }

            // To be used when pasting/ transferring between field of different types
            if (Clipboard.ContainsText())
            {
                string text = Clipboard.GetText();

                if (text != null && text.Length > 0)
                {
                    // Paragraph breaks are single '\r' characters in this text, so CRLF from the
                    // clipboard is collapsed first. Each pasted line break then becomes one
                    // character.
                    text = text.Replace("\r\n", "\r");

                    // Tabs are dropped from pasted text, so they never reach the rich text.
                    int t = text.IndexOf('\t');
                    while (t >= 0)
                    {
                        text = text.Remove(t, 1);
                        t = text.IndexOf('\t');
                    }

                    int start = m_iSelectionStartPos >= 0 ? m_iSelectionStartPos : m_iCursorPos;
                    int end = m_iCursorPos;
                    if (start > end)
                    {
                        int temp = start;
                        start = end;
                        end = temp;
                    }

                    string oldText = text;
                    IRichTextCopyItem richTextChange = BuildRichTextChange(text);
                    
                    IRichTextCopyItem originalRichText = richTextChange;
                    //overriding subclasses may do a "OnPasteFormatted" which can change element count (i.e. AutoNumber)
                    //These will likely NULL this out, indicating the richtext has been handled

                    if (m_oContainer.TransformText(false, false, ref text, ref richTextChange, ref start, ref end))
                    {
                        // A changed copy-item reference with the text left alone means the
                        // container supplied its own styled replacement, which is pasted as-is.
                        // Otherwise the plain text is inserted.
                        if (richTextChange != null && originalRichText != richTextChange && oldText == text)
                        {
                            // Clear out style queue
                            m_oStyleQueue.Clear();
                            m_oRichText.Paste(richTextChange, m_iCursorPos);

                            UpdateCursor(m_iCursorPos + richTextChange.TextLength, -1, false);
                        }
                        else
                        {
                            int newCursorPos = text.Length;
                            int oldCursorPos = m_iCursorPos;
                            int afterCursorPos = m_iCursorPos + newCursorPos;

                            int start2 = m_iCursorPos;

                            if (m_oStyleQueue.Count > 0)
                            {
                                // With queued styles, the first pasted character goes through
                                // ProcessStyleQueue to carry them. The rest follows at the next
                                // index.
                                ProcessStyleQueue(m_iCursorPos, text[0], false);
                                m_oRichText.Insert(m_iCursorPos + 1, text.Substring(1), false);
                            }
                            else
                            {
                                // Transform the text into properly styled rich text here
                                m_oRichText.Insert(m_iCursorPos, text, false);
                            }

                            m_oRichText.DoTextChanged(oldCursorPos, afterCursorPos, start2);


                            //new cursor pos: length of pasted text + start position
                            UpdateCursor(m_iCursorPos + newCursorPos, -1, false);
                        }
                        m_bDirty = true;

                        // Make sure the text does not exceed the field's area
                        if (m_oRichTextRenderer.TrimExtraText())
                            UpdateCursor(m_oRichText.Count, -1, false);
                    }

                    CheckSpelling();

                    m_oContainer.PostTransformText();
                }

                // True is returned whenever the clipboard held text, even when it was empty or the
                // container rejected the change.
                return true;
            }

            return false;
        }
        #endregion

        #region Text Transformation Handling

        /// <summary>Performs a text transformation</summary>
        public bool TransformText(int pStart, int pLength)
        {
            int pEnd = pStart + pLength;

            int start = m_iSelectionStartPos >= 0 ? m_iSelectionStartPos : m_iCursorPos;
            int end = m_iCursorPos;
            if (start > end)
            {
                int temp = start;
                start = end;
                end = temp;
            }

            IRichTextCopyItem copyItem = m_oRichText.Copy(pStart, pEnd) as RichTextCopyItem;
            if (copyItem == null)
                return false;

            IRichTextCopyItem originalRichText = copyItem;

            string text = copyItem.GetText();
            string oldText = text;

            if (m_oContainer.TransformText(false, false, ref text, ref copyItem, ref start, ref end))
            {
                int oldCursorPosition = pEnd;
                int newCursorPosition = 0;
                // See if we have a replacement rich text item
                if (originalRichText != copyItem && oldText == text)
                {
                    m_oRichText.Delete(pStart, pLength, false);

                    newCursorPosition = copyItem.TextLength;

                    // Clear out style queue
                    m_oStyleQueue.Clear();
                    m_oRichText.Paste(copyItem, pStart, false);

                    UpdateCursor(pStart + copyItem.TextLength, -1, false);
                }
                else if (text != oldText)
                {
                    m_oRichText.Delete(pStart, pLength, false);

                    newCursorPosition = text.Length;

                    if (m_oStyleQueue.Count > 0)
                    {
                        // With queued styles, the last character of the transformed text is
                        // inserted styled at pStart and removed from the string. The remaining
                        // text is inserted at pStart as well, which pushes the styled character to
                        // the end.
                        ProcessStyleQueue(pStart, text[newCursorPosition - 1], false);
                        text = text.Remove(newCursorPosition - 1, 1);
                    }

                    m_oRichText.Insert(pStart, text, false);
                }
                else
                    return false;


                m_oRichText.DoTextChanged(pStart, pStart + newCursorPosition, oldCursorPosition);

                UpdateCursor(pStart + newCursorPosition, -1, false);
                m_bDirty = true;

                CheckSpelling();

                m_oContainer.PostTransformText();

                return true;
            }

            // When the container declines, the given range is still deleted.
            m_oRichText.Delete(pStart, pLength);
            return false;
        }
        #endregion

        #region Cursor Toggle Event Handling
        /// <summary>Event to allow flashing of the cursor</summary>
        private void m_oCursorTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_bCursorToggle = !m_bCursorToggle;
            m_oContainer.InvalidateRichText(true);
        }
        #endregion

        #region Field Event Handling
        /// <summary>Handler for when we are resized</summary>
        private void m_oContainer_OnResize()
        {
            if (m_oRichTextRenderer != null)
            {
                m_oRichTextRenderer.RectangleF = m_oContainer.RectangleF;
                m_oContainer.InvalidateRichText(false);
            }
        }

        /// <summary>Called when the rich text has been changed</summary>
        private void m_oRichText_OnTextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            // Any text change drops the cached up/down column, because the line layout may have
            // changed.
            m_fCachedUpDownX = -1;
            if (OnTextChanged != null)
                OnTextChanged(pArgs);
            m_oContainer.OnTextChanged(pArgs);
        }
        #endregion

        #region Style Queue Handling

        /// <summary>
        /// Loops through all existing items in style queue to see if there were any styles related to the
        /// specified enumerated style with defined value
        /// </summary>
        /// <param name="pStyleEnu">Style to look for</param>
        /// <param name="pStyleObj">The item to return</param>
        /// <returns>True if it has the item set, false otherwise</returns>
        public bool LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu pStyleEnu, out object pStyleObj)
        {
            pStyleObj = null;

            int count = m_oStyleQueue.Count;
            if (count > 0)
            {
                for (int i = count - 1; i >= 0; i--)
                {
                    RichTextStyleItem rtsi = m_oStyleQueue[i];
                    if (rtsi.StyleEnu == pStyleEnu)
                    {
                        pStyleObj = rtsi.Style;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>Returns the current style queue</summary>
        public List<RichTextStyleItem> StyleQueue
        {
            get { return m_oStyleQueue; }
        }
        #endregion
        #region Editor Wide Styles

        #region MarginSet
        /// <summary>True if margins are custom, false otherwise</summary>
        public bool MarginSet
        {
            get { return m_oRichText.Body.MarginSet; }
        }
        #endregion

        #region Margin
        /// <summary><c>Margin</c> - The margin of the text field</summary>
        public float Margin
        {
            get { return m_oRichText.Body.Margin; }
            set
            {
                TakeUndoSnapshot();
                m_bDirty = true;
                m_oRichText.Body.Margin = value;
                m_oRichText.DoTextChanged(0, 0, 0);
                m_oContainer.InvalidateRichText(false);
            }
        }
        #endregion

        #endregion

        #region Set Style Handling With Style Parameter

        /// <summary>Sets the style of the currently selected text</summary>
        /// <param name="pStyle">Style to be set (i.e. bold or underline) </param>
        /// <param name="pStyleObj">Inner value of style</param>
        public void SetStyle(PDFRichText.RichTextStyleSetEnu pStyle, object pStyleObj)
        {
            if (m_oContainer.Locked)                                            // If the field is locked it should not let
                return;                                                         // the user modify the field any

            #region Var Set Up

            bool textEmpty = (m_oRichText.Count == 0);              // Saving this case for futher along reference

            int start = m_iSelectionStartPos;
            int end = m_iCursorPos;

            //If the text field is blank start at the beginning no matter what
            if(textEmpty)
                start = 0;

            #endregion

            #region Bad start or end string assignment (start > end)
            if(start > end) 
            {
                int temp = start;
                start = end;
                end = temp;
            }
            #endregion

            #region Fully styled text body check
            bool forcedNotHighlighted = false;                      // Set when no lines are found for a paragraph-wide style

            // Special case for paragraph-wide styles (justification and line spacing)
            if (pStyle == PDFRichText.RichTextStyleSetEnu.Justification
                || pStyle == PDFRichText.RichTextStyleSetEnu.InterlineSpace)
            {
                List<RTLine> lines = ActiveLines;                   // Get the current displayed lines of text
                if (lines.Count > 0)
                {
                    RTLine first = lines[0];                        // Choose the first line and the last line to insert into
                    RTLine last = lines[lines.Count - 1];
                    start = m_oRichText.IndexOf(first[0]);          // The index of the first lines start to rewrite into
                    end = m_oRichText.IndexOf(last[last.Count - 1]);// The index of the last lines end to rewrite into
                    // IndexOf returns the index of the last character. When that is the final
                    // character, end moves to Count so the range covers it.
                    if (end == m_oRichText.Count - 1)               // If the lines reach the end of the text
                        end = m_oRichText.Count;                    // include the last character as well
                }
                else
                    forcedNotHighlighted = true;
            }
            #endregion

            #region Processing
            // && binds tighter than ||: queue the style when nothing is selected and there is
            // text, or when a paragraph style found no lines. With empty text and no paragraph
            // style, the else branch applies the style to the body from 0.
            if (!(start >= 0 && start != end) &&    // Nothing is selected
                !textEmpty ||                       // and there is text, so queue the style for the next typed text
                forcedNotHighlighted)               // or no lines were found for a paragraph-wide style
            {
                //Save this RTFStyleItem
                RichTextStyleItem rtsi = m_oRichText.GetRichTextStyleItem(pStyle, pStyleObj);
                for (int i = 0; i < m_oStyleQueue.Count; i++)
                {
                    RichTextStyleItem rtsiTemp = m_oStyleQueue[i];
                    // Avoid conflicting styles in the queue: replace the same type of style change
                    if (rtsiTemp.Comparer == rtsi.Comparer &&
                        rtsiTemp.Setter == rtsi.Setter)
                    {
                        m_oStyleQueue[i] = rtsi;
                        return;
                    }
                    else if (rtsiTemp.StyleEnu == PDFRichText.RichTextStyleSetEnu.Subscript &&
                        pStyle == PDFRichText.RichTextStyleSetEnu.Superscript ||
                        rtsiTemp.StyleEnu == PDFRichText.RichTextStyleSetEnu.Superscript &&   //
                        pStyle == PDFRichText.RichTextStyleSetEnu.Subscript)                   // Check for opposite style change
                    {
                        m_oStyleQueue[i] = rtsi;

                        // Recalculate positions of elements         
                        m_oContainer.RefreshDisplay();
                        return;
                    }
                }

                //Add new style if nothing has changed
                m_oStyleQueue.Add(rtsi);
            }
            #endregion

            #region Selection Cases
            else
            {
                TakeUndoSnapshot(false);
                
                 // The snapshot is taken without a refresh, because both paths below refresh the
                 // display anyway.
                 if (start >= 0 && m_oRichText.SetStyle(pStyle, pStyleObj, start, end))
                {
                    m_bDirty = true;
                    UpdateActiveElements();

                    m_oContainer.InvalidateRichText(false);

                     m_oContainer.RefreshDisplay();
                     return;
                }

                 m_oContainer.RefreshDisplay();
            }
            #endregion
        }

        /// <summary>Clears the style queue</summary>
        private void ClearStyleQueue()
        {
            if (m_oStyleQueue.Count > 0)
            {
                // Listeners are told only when something was actually removed.
                m_oStyleQueue.Clear();
                if (RefreshRequested != null)
                    RefreshRequested();
            }
        }
        #endregion

        #region Text Characters And Style Queue Integration
        /// <summary>
        /// Inserts the character at the cursor position </summary>
        /// <param name="pCursorPos">Cursor position</param>
        /// <param name="pChar">Character being inserted at the cursor position, auto converts to string</param>
        /// <param name="pTriggerEvent">true to send a text change event, false otherwise</param>
        /// <returns>
        /// Returns true if the character was added, false otherwise.</returns>
        internal bool ProcessStyleQueue(int pCursorPos, char pChar, bool pTriggerEvent)
        {
            if (m_oContainer.Locked)                                // If the field is locked don't modify the text
                return false;

            // The renderer refuses new characters when the field is full. Returning false tells
            // callers the index did not move.
            if (!m_oRichTextRenderer.CanAdd)
            {
                return false;
            }

            m_bDirty = true;                                        // Field has been changed

            if (m_oStyleQueue.Count == 0)                           // If I don't have to do special styling processes
            {
                // Without queued styles, a snapshot is taken only at spaces, so undo steps back a
                // word at a time instead of a character at a time.
                if (pChar == ' ')                                   // If its a space save at the end of the word
                    TakeUndoSnapshot();

                m_oRichText.Insert(pCursorPos, pChar, pTriggerEvent);                  // Insert the text normally, to the index and trigger events (false for spellcheck)
                // The position just typed is skipped, so a word still being typed is not marked as
                // misspelled.
                CheckSpelling(pCursorPos);
            }
            else         // Special cases when the style is processed in a non normal way
            {
                 TakeUndoSnapshot();//I want to save the undo state in case the user does something bad in style queue
                
                AElement parent = null;

                // Body.Children.Count is checked as well: an empty text can still hold a text
                // element, and a second one must not be added.
                if (m_oRichText.Count == 0 && m_oRichText.Body.Children.Count == 0)
                {
                    parent = m_oRichText.Body;      // if rich text is empty
                    parent.AddTextElement();
                }
                else if (pCursorPos >= m_oRichText.Count)                           // if cursor is at the end of the element list
                {
                    parent = m_oRichText.AddSpan();
                }
                else
                {
                    parent = m_oRichText.InsertSpanAt(pCursorPos);
                }

                if (parent != null)
                {
                    // Add in new rich text with the new styles
                    RTChar rtc = ((TextElement)parent.Children[0]).Add(pChar);
                    m_oRichText.InsertUnsafe(pCursorPos, rtc, false);
                    foreach (RichTextStyleItem style in m_oStyleQueue)
                        style.ApplyStyle(parent);
                    if (pTriggerEvent)                              // When not using the style queue to type, calls the listener to spell check
                        m_oRichText.DoTextChanged(pCursorPos, pCursorPos + 1, pCursorPos);

                    UpdateActiveElements();

                    m_oContainer.InvalidateRichText(false);
                }

                CheckSpelling();
            }
            // A queued style applies to one insertion only and is cleared afterwards.
            m_oStyleQueue.Clear();
            return true;
        }
        #endregion

        #region Display Member Variable Handling

        #region Enabled
        /// <summary>
        /// <c>Enabled</c> - Indicates if the rich text is enabled (e.g. shows the caret)
        /// </summary>
        /// <remarks>
        /// When set to true, one should wait for the repaint of the rich text field, and possibly
        /// for the rich text editor to be placed over the rich text field once the refresh is completed. To achieve
        /// this, you'll need to do something like the following:
        /// <code>
        /// richTextEditor.Enabled = true;
        /// form.Refresh();
        /// form.Invalidate();
        /// </code>
        /// (Notice the two refreshes: the first forces a repaint of the whole form, and the second forces a repaint
        ///  of the rich text editor).
        /// </remarks>
        public bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled != value)
                {
                    m_bEnabled = value;
                    // The caret becomes visible as soon as the editor is enabled, instead of
                    // waiting for the first timer tick.
                    m_bCursorToggle = m_bEnabled;
                    if (m_bEnabled)
                    {
                        // GetCaretBlinkTime returns INFINITE when blinking is turned off, which
                        // becomes -1 after the cast. In that case the timer stays off and the
                        // caret is drawn steadily.
                        int time = (int)User32.GetCaretBlinkTime();
                        m_bCursorEnabled = time > 0;
                        if (m_bCursorEnabled)
                        {
                            m_oCursorTimer.Interval = time;
                            m_oCursorTimer.Enabled = true;
                        }
                        else
                            m_oCursorTimer.Enabled = false;
                    }
                    else
                        m_oCursorTimer.Enabled = false;

                    if (OnEnabledChanged != null)
                        OnEnabledChanged(m_bEnabled);

                    if (m_bEnabled && m_oRichTextRenderer != null)
                    {
                        m_oRichTextRenderer.ForceWordWrap();
                    }


                    if (m_bEnabled)
                        m_oContainer.InvalidateRichText(false);
                }
            }
        }
        #endregion

        #region RichTextRenderer
        /// <summary><c>RichTextRenderer</c> - Returns the device-based rich text renderer</summary>
        public ARTRenderer RichTextRenderer { get { return m_oRichTextRenderer; } }
        #endregion

        #region RichText
        /// <summary>The rich text we are displaying for editing</summary>
        public PDFRichText RichText
        {
            get { return m_oRichText; }
            set
            {
                if (m_oRichText != null && m_oRichText != value)
                {
                    // The handler is detached from the old rich text before the switch, so edits
                    // to an object that is no longer being edited do not raise this editor's
                    // text-changed events.
                    m_oRichText.OnTextChanged -= new PDFRichText.HandlerTextChange(m_oRichText_OnTextChanged);
                }

                //don't need to do this on the same field
                if (m_oRichText != value)
                {
                    m_oSpellingWords.Clear();

                    if (value != null)
                    {
                        //shallow copy do not use RichText.Clone here, we need actual text
                        bool crossFieldTransfer = false;
                        if (m_oRichText != null && value != null && m_oRichText.Host != value.Host)
                            crossFieldTransfer = true;

                        string rtStr = null;
                        if (m_oRichText != null && !crossFieldTransfer)
                        {
                            if (m_oRichText.SupportRichText)
                                rtStr = m_oRichText.SaveXML();
                            else
                                rtStr = m_oRichText.GetFlatText();
                        }

                        m_oRichText = value;

                        // For a temporary remote document, nothing is loaded into the new text and
                        // no baseline undo snapshot is taken.
                        if (!m_oRichText.Host.Document.IsTempRemote)
                        {
                            if (rtStr != null)
                            {
                                //Load the rich text we have
                                if (m_oRichText.SupportRichText)
                                    m_oRichText.LoadXML(rtStr);
                                else
                                    m_oRichText.LoadFlatText(rtStr);
                            }
                            else
                            {
                                // A freshly loaded text has no unsaved changes, so the dirty flag
                                // is cleared before the baseline snapshot.
                                m_bDirty = false;
                                // This baseline snapshot is the state Undo returns to. Setting the
                                // initial flag afterwards keeps CanUndo false until a later
                                // snapshot is taken on top of it.
                                TakeUndoSnapshot();
                                m_bUndoSnapshotInitial = true;
                            }
                        }

                        CheckSpelling();

                        m_oRichText.OnTextChanged += new PDFRichText.HandlerTextChange(m_oRichText_OnTextChanged);

                        // The renderer is bound to one rich text instance, so a new one is built
                        // for every assigned text.
                        m_oRichTextRenderer = new DeviceRTRenderer(m_oRichText, m_oContainer.RectangleF, m_eDisplayMode, m_eWordWrapMode);
                    }
                    else
                    {
                        m_oRichText = null;
                        m_oRichTextRenderer = null;

                        m_bDirty = false;
                    }
                }
            }
        }
        #endregion

        #region Reset Editor
        /// <summary>
        /// Resets the rich text editor to the ending if text position
        /// </summary>
        public void Reset()
        {
            m_bCursorToggle = false;
            m_oActiveElements.Clear();
            m_oContainer.InvalidateRichText(false);
            m_oUndoStack.Clear();
            m_oRedoStack.Clear();
            m_iCursorPos = 0;
            m_bCursorOnNextLine = false;
            m_iSelectionStartPos = -1;
            m_bMouseSelecting = false;
            m_fCachedUpDownX = -1;
            m_oStyleQueue.Clear();
        }

        #endregion

        #region ActiveElements
        /// <summary>
        /// The elements of the rich text, that are active in the editing region
        /// </summary>
        public List<AElement> ActiveElements
        {
            get { return m_oActiveElements; }
        }
        #endregion

        #region ActiveLines
        /// <summary>
        /// The lines of text, that are active in the editing region
        /// </summary>
        public List<RTLine> ActiveLines
        {
            get
            {
                List<RTLine> lines = new List<RTLine>();
                List<RTLine> rtfLines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

                // Without a selection, the active line is the one holding the character at the
                // caret. At the end of the text it is the one holding the last character, except
                // when that is '\r', which leaves the list empty.
                if (!HasSelection)
                {
                    int count = m_oRichText.Count;
                    if (m_iCursorPos < count)
                    {
                        RTChar where = m_oRichText[m_iCursorPos];
                        foreach (RTLine rtfLine in rtfLines)
                        {
                            if (rtfLine.Contains(where))
                            {
                                lines.Add(rtfLine);
                                break;
                            }
                        }
                    }
                    else if (m_iCursorPos == count && m_iCursorPos > 0)
                    {
                        int pos = m_iCursorPos - 1;
                        RTChar where = m_oRichText[pos];

                        if (where.Char != '\r')
                        {
                            foreach (RTLine rtfLine in rtfLines)
                            {
                                if (rtfLine.Contains(where))
                                {
                                    lines.Add(rtfLine);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    int start = m_iSelectionStartPos;
                    int end = m_iCursorPos;
                    if (start > end)
                    {
                        int temp = start;
                        start = end;
                        end = temp;
                    }

                    for (int i = start; i < end; i++)
                    {
                        RTChar rtChar = m_oRichText[i];
                        foreach (RTLine line in rtfLines)
                        {
                            if (line.Contains(rtChar))
                            {
                                // Each line is added only once, even when several selected
                                // characters are on it.
                                if (lines.Contains(line))
                                    break;

                                lines.Add(line);
                                break;
                            }
                        }
                    }
                }

                return lines;
            }
        }
        #endregion

        #region PreferredSize
        /// <summary>
        /// Returns the preferred size of the text within the rich text region, given the specified word wrap mode.
        /// </summary>
        /// <param name="pWordWrapMode">Wrapping mode with which to compute text height</param>
        /// <returns>Preferred bounding box of the text in pixels (or Size.Empty if it has more text than will fit in the area</returns>
        public BBSizeF GetPreferredSize(ARTRenderer.WordWrapModeEnu pWordWrapMode)
        {
            return GetPreferredSize(pWordWrapMode, true);
        }

        public BBSizeF GetPreferredSize(ARTRenderer.WordWrapModeEnu pWordWrapMode, bool pDropTrailingWhitespace)
        {
            if (m_oRichTextRenderer != null)
            {
                return m_oRichTextRenderer.GetPreferredSize(pWordWrapMode, pDropTrailingWhitespace);
            }

            return BBSizeF.Empty;
        }
        #endregion

        #region Dirty
        /// <summary>True if there are any changes to the text that need to be saved</summary>
        public bool Dirty
        {
            get { return m_bDirty; }
        }

        /// <summary>Marks the editor as dirty (changes to the text that need to be saved)</summary>
        public void SetDirty()
        {
            m_bDirty = true;
        }

        /// <summary>Clears the editor as dirty (changes to the text that need to be saved)</summary>
        public void ClearDirty()
        {
            m_bDirty = false;
        }
        #endregion

        #region CursorToggle
        /// <summary>Indicates if the cursor should be drawn as opaque or transparent.</summary>
        public bool CursorToggle
        {
            get
            {
                if (HasSelection)               // If text is selected, don't draw a blinking cursor
                    return false;

                return m_bCursorToggle;         // Otherwise just return the current blink state
            }
        }
        #endregion

        #region RichTextContainer
        /// <summary>Returns its container</summary>
        public IRichTextEditorContainer RichTextContainer { get { return m_oContainer; } }
        #endregion

        #region InsertText
        /// <summary>Will insert text at the current cursor position</summary>
        /// <param name="pText">The text to be inserted to cursor position </param>
        public void InsertText(string pText)
        {
            if (m_oContainer.Locked)                                        // Don't allow the user to insert into
                return;

            if (HasSelection)
                DeleteSelection();

            string text = pText;

            int start = m_iSelectionStartPos >= 0 ? m_iSelectionStartPos : m_iCursorPos;
            int end = m_iCursorPos;
            if (start > end)
            {
                int temp = start;
                start = end;
                end = temp;
            }

            string oldText = text;

            IRichTextCopyItem copyItem = BuildRichTextChange(text);

            //overriding subclasses may do a "OnPasteFormatted" which can change element count (i.e. AutoNumber)
            //These will likely NULL this out, indicating the richtext has been handled
            IRichTextCopyItem originalCopyItem = copyItem;
            
            if (m_oContainer.TransformText(false, false, ref text, ref copyItem, ref start, ref end))
            {
                //replace rich text if we have a subclass REPLACE it
                if (copyItem != null && originalCopyItem != copyItem && oldText == text)
                {
                    // Clear out style queue
                    m_oStyleQueue.Clear();
                    m_oRichText.Paste(copyItem, m_iCursorPos);

                    UpdateCursor(m_iCursorPos + copyItem.TextLength, -1, false);
                }
                else
                {
                    int newCursorPos = text.Length;
                    int oldCursorPos = m_iCursorPos;
                    int afterCursorPos = newCursorPos + oldCursorPos;

                    TakeUndoSnapshot();

                    int start2 = oldCursorPos;
                    int end2 = start2 + text.Length;

                    int oldCursorPosition = oldCursorPos;

                    if (m_oStyleQueue.Count > 0)
                    {
                        ProcessStyleQueue(oldCursorPos, text[0], false);
                        text = text.Remove(0, 1);
                        oldCursorPos++;
                    }

                    // Transform the text into properly styled rich text here
                    m_oRichText.Insert(oldCursorPos, text, false);

                    m_oRichText.DoTextChanged(start2, end2, oldCursorPosition);

                    m_bDirty = true;
                    UpdateCursor(afterCursorPos, -1, false);
                }

                // Make sure the text does not exceed the field's area
                if (m_oRichTextRenderer.TrimExtraText())
                    UpdateCursor(m_oRichText.Count, -1, false);
            }

            CheckSpelling();

            m_oContainer.PostTransformText();
        }
        #endregion

        #region CursorPos
        /// <summary>returns the cursor position</summary>
        public int CursorPos { get { return m_iCursorPos; } }
        #endregion

        #region CursorOnNextLine
        /// <summary>returns true if the cursor is on the next line</summary>
        public bool CursorOnNextLine { get { return m_bCursorOnNextLine; } }
        #endregion

        #region SelectionPos
        /// <summary>returns position of selection, -1 if no selection</summary>
        public int SelectionPos { get { return m_iSelectionStartPos; } }
        #endregion

        #region IsInterimSelection
        /// <summary>Interim Selection is when the user is selecting text but hasn't released the mouse yet</summary>
        public bool IsInterimSelection
        {
            get { return m_bInterimSelection; }
        }
        #endregion

        #endregion

        #region Event Handling

        #region MouseDownLeft
        /// <summary>Handler for when the left mouse button is down</summary>
        /// <param name="e">The mouse event arguments</param>
        public void MouseDownLeft(MouseEventArgs e)
        {
            // A click outside the text rectangle keeps the caret but clears the selection.
            if (m_oContainer.RectangleF.Contains((BBPointF)e.Location.ToBB()))
            {
                bool cursorAtEndOfLine;
                int cursorPos = GetCursorPositionFromPoint(e.Location, out cursorAtEndOfLine);
                UpdateCursor(cursorPos, cursorPos, cursorAtEndOfLine, true);
                ClearStyleQueue();

                m_fCachedUpDownX = -1;
                m_bCursorToggle = true;

                // One click starts a drag selection, two select a word, three select the line.
                switch (e.Clicks)
                {
                    case 1:
                        m_bMouseSelecting = true;
                        m_oContainer.InvalidateRichText(false);
                        break;

                    case 2:
                        SelectWordFromPosition();
                        break;

                    case 3:
                        SelectLine();
                        break;
                }
            }
            else
                UpdateCursor(m_iCursorPos, -1, true);
        }
        #endregion

        #region MouseDownRight
        /// <summary>Handler for when the right mouse button is down</summary>
        /// <param name="e">The mouse event arguments</param>
        public void MouseDownRight(MouseEventArgs e)
        {
            bool hasSelection = HasSelection;
            if (m_oContainer.RectangleF.Contains((BBPointF)e.Location.ToBB()))
            {
                // A right click keeps an existing selection, so Cut, Copy and Delete act on it.
                // Without one, the caret moves to the click point.
                if (!hasSelection)
                {
                    bool cursorAtEndOfLine;
                    int cursorPos = GetCursorPositionFromPoint(e.Location, out cursorAtEndOfLine);
                    UpdateCursor(cursorPos, cursorPos, cursorAtEndOfLine, true);
                    ClearStyleQueue();

                    m_fCachedUpDownX = -1;
                    m_bCursorToggle = true;
                }
            }

            bool paste;
            bool richTextPaste;

            ContextMenuStrip contextMenuStrip = this.ContextMenuStrip;
            richTextPaste = GetCanPaste(out paste);
            // These indices follow the order in BuildContextMenu: 0 Undo, 1 Redo, 2 separator, 3
            // Cut, 4 Copy, 5 Paste, 6 Paste Formatted, 7 Delete. They are set before any
            // suggestion items are inserted at the top, so the indices still point at the fixed
            // items. Adding or reordering items in BuildContextMenu means changing these indices
            // too.
            contextMenuStrip.Items[0].Enabled = CanUndo && !m_oContainer.Locked;
            contextMenuStrip.Items[1].Enabled = CanRedo && !m_oContainer.Locked;
            contextMenuStrip.Items[3].Enabled = hasSelection && !m_oContainer.Locked;
            contextMenuStrip.Items[4].Enabled = hasSelection;
            contextMenuStrip.Items[4].Visible = m_oContainer.SupportCopy;
            // The return value of GetCanPaste (any text can be pasted) enables plain Paste. The
            // out value (a formatted item is on the clipboard) enables Paste Formatted.
            contextMenuStrip.Items[5].Enabled = richTextPaste;
            contextMenuStrip.Items[6].Enabled = paste;
            contextMenuStrip.Items[7].Enabled = hasSelection && !m_oContainer.Locked;

            int insertPosition = 0;
            if (m_oSpellingWords.Count > 0)
            {
                foreach (SpellChecker.RichTextSpellingWord item in m_oSpellingWords)
                {
                    // The caret belongs to a misspelled word when it lies between its begin and
                    // end, both included. Only the first such word gets suggestions.
                    if (m_iCursorPos >= item.Begin && m_iCursorPos <= item.End)
                    {
                        string[] suggestions = Redline.Core.SpellManager.Checker.GetSuggestions(item.Word);     // Use the client code library to get suggestions

                        if (suggestions == null || suggestions.Length == 0)
                            break;

                        for (int i = 0; i < suggestions.Length; i++)
                        {
                            ToolStripMenuItem menuItem = new ToolStripMenuItem(suggestions[i]);
                            menuItem.Font = m_oContainer.BoldFont;
                            menuItem.Tag = item;
                            menuItem.Click += new EventHandler(spellingWordItem_Click);
                            // Suggestions are inserted from index 0, so they appear above Undo in
                            // suggestion order.
                            contextMenuStrip.Items.Insert(i, menuItem);
                        }

                        insertPosition = suggestions.Length;
                        contextMenuStrip.Items.Insert(insertPosition++, new ToolStripSeparator());

                        ToolStripMenuItem addToDictionaryItem = new ToolStripMenuItem(
                            String.Format(CoreLoc.Translated.StrAddToDictionary, item.Word));
                        addToDictionaryItem.Tag = item;
                        addToDictionaryItem.Click += new EventHandler(addToDictItem_Click);
                        contextMenuStrip.Items.Insert(insertPosition++, addToDictionaryItem);

                        contextMenuStrip.Items.Insert(insertPosition++, new ToolStripSeparator());

                        break;
                    }
                }
            }

            List<ToolStripMenuItem> reconverterItems
              = m_oContainer.CreateReconverterMenuItems(5, contextMenuStrip);

            if (reconverterItems.Any())
            {
                int added = reconverterItems.Count;
                if (added > 0)
                {
                    for (int i = 0; i < added; i++)
                    {
                        contextMenuStrip.Items.Insert(i + insertPosition, reconverterItems[i]);
                    }

                    insertPosition += added;
                    contextMenuStrip.Items.Insert(insertPosition++, new ToolStripSeparator());
                }
            }           

            // Every insertion above went in at index insertPosition or below, so this count is
            // exactly what the Closed handler must remove from the top.
            contextMenuStrip.Tag = insertPosition;

            Point p = m_oContainer.GetScreenPoint(e.Location);
            contextMenuStrip.Show(p);
        }
        #endregion

        #region Spell Check Event Handling

        private void spellingWordItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            SpellChecker.RichTextSpellingWord clickedSpell = menuItem.Tag as SpellChecker.RichTextSpellingWord;

            TakeUndoSnapshot();
            // The misspelled range is replaced by the suggestion, and the cursor goes to the end
            // of the inserted word.
            m_oRichText.Delete(clickedSpell.Begin, clickedSpell.End - clickedSpell.Begin, false);
            m_oRichText.Insert(clickedSpell.Begin, menuItem.Text);

            UpdateCursor(clickedSpell.Begin + menuItem.Text.Length, -1, false);
            m_bDirty = true;

            // Make sure the text does not exceed the field's area
            if (m_oRichTextRenderer.TrimExtraText())
                UpdateCursor(m_oRichText.Count, -1, false);

            CheckSpelling();

            m_oContainer.InvalidateRichText(false);
        }

        private void addToDictItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            SpellChecker.RichTextSpellingWord clickedSpell = menuItem.Tag as SpellChecker.RichTextSpellingWord;

            m_oContainer.AddCustomWordToSpellingDictionary(clickedSpell.Word);

            // The word is dropped from the underline list right away, without running a new
            // spelling check.
            m_oSpellingWords.Remove(clickedSpell);

            m_oContainer.InvalidateRichText(false);
        }
        #endregion

        #region Context Menu Strip Event Handling

        /// <summary>
        /// Handles clean up of the context menu strip when it is closed.
        /// </summary>
        private void m_oContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {

            // The Tag holds the number of items that MouseDownRight put at the top of the menu
            // (suggestions, separators, reconversion entries). Removing index 0 that many times
            // leaves only the fixed items from BuildContextMenu, so the next right click starts
            // from the same layout.
            int itemsToRemove = (int)m_oContextMenuStrip.Tag;
            for (int i = 0; i < itemsToRemove; i++)
            {
                m_oContextMenuStrip.Items.RemoveAt(0);
            }

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
        #endregion
        #endregion

        #region MouseUpLeft
        /// <summary>Handler for when the left mouse button is up</summary>
        /// <param name="e">The mouse event arguments</param>
        public void MouseUpLeft(MouseEventArgs e)
        {
            m_bMouseSelecting = false;
        }
        #endregion

        #region MouseMoveLeft
        /// <summary>Handler for when the left mouse button is down, and the mouse is moving</summary>
        /// <param name="e">The mouse event arguments</param>
        public void MouseMoveLeft(MouseEventArgs e)
        {
            if (m_bMouseSelecting)
            {
                bool cursorAtEndOfLine;
                int cursorPos = GetCursorPositionFromPoint(e.Location, out cursorAtEndOfLine);
                if (m_iCursorPos != cursorPos || cursorAtEndOfLine != m_bCursorOnNextLine)
                {
                    m_fCachedUpDownX = -1;
                    UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, false);
                    ClearStyleQueue();
                    m_oContainer.InvalidateRichText(false);
                }
            }
        }
        #endregion

        #region KeyDown
        /// <summary>Handler for when a key is pressed down</summary>
        /// <param name="e">Event arguments for a key down event</param>
        /// <remarks>
        /// This method handles special cursor positioning keys, and calls the KeyPress event for the rest of the keys.
        /// </remarks>
        public void KeyDown(KeyEventArgs e)
        {
            // The blink timer is paused while a key is handled and restarted at the end, so the
            // caret stays visible while typing or moving.
            m_oCursorTimer.Enabled = false;
            m_bSHIFTDown = (e.Modifiers & Keys.Shift) == Keys.Shift;
            m_bCTRLDown = (e.Modifiers & Keys.Control) == Keys.Control;

            // Shift anchors a selection at the caret the first time it is pressed. Later Shift
            // moves extend from that anchor.
            if (m_bSHIFTDown && m_iSelectionStartPos == -1)
            {
                m_iSelectionStartPos = m_iCursorPos;
            }

            bool updateCursor = false;
            bool clearStyleQueue = true;

            if ((e.Modifiers & Keys.Control) != Keys.Control)
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                        case Keys.Left:
                            LeftKey(false);
                            updateCursor = true;
                            break;

                        case Keys.Right:
                            RightKey(false);
                            updateCursor = true;
                            break;

                        case Keys.Up:
                        case Keys.Down:
                            UpDownKey(e);
                            updateCursor = true;
                            break;

                        case Keys.Delete:
                            if (HasSelection)
                            {
                                DeleteSelection();
                            }
                            else if (!m_oContainer.Locked)
                            {
                                TakeUndoSnapshot();
                                if (m_iCursorPos < m_oRichText.Count)
                                    m_oRichText.Delete(m_iCursorPos);

                                CheckSpelling();
                                m_bDirty = true;
                            }

                            updateCursor = true;
                            break;

                        case Keys.Home:
                            HomeKey();
                            updateCursor = true;
                            break;

                        case Keys.End:
                            EndKey();
                            updateCursor = true;
                            break;

                        case Keys.PageUp:
                        case Keys.PageDown:
                            // Page Up and Page Down are consumed without moving the caret.
                            e.Handled = true;
                            break;
                        default:
                            clearStyleQueue = false;
                            break;
                        }
                    }
                    else // shift is down
                    {
                        switch (e.KeyCode)
                        {
                        case Keys.Left:
                            LeftKey(true);
                            break;

                        case Keys.Right:
                            RightKey(true);
                            break;

                        case Keys.Up:
                        case Keys.Down:
                            UpDownKey(e);
                            break;

                        case Keys.Home:
                            HomeKey();
                            break;

                        case Keys.End:
                            EndKey();
                            break;

                        case Keys.Insert:
                            Paste(false);
                            e.Handled = true;
                            break;
                        default:
                            clearStyleQueue = false;
                            break;
                        }
                    }
                }
            }
            else // if ctrl is down
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        // This case is to assign Ctrl+B, +I, +U, and A
                        switch (e.KeyCode)
                        {
                        case Keys.B:
                            FontStyleEnu fontStyle = GetFontStyle();

                            // Bold is toggled against the current style. A mixed selection yields
                            // no style from GetFontStyle, so Ctrl+B then sets bold.
                            if ((fontStyle & FontStyleEnu.Bold) == FontStyleEnu.Bold)
                                fontStyle &= ~FontStyleEnu.Bold;
                            else
                                fontStyle |= FontStyleEnu.Bold;
                            SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
                            e.Handled = true;
                            break;

                        case Keys.I:
                            fontStyle = GetFontStyle();

                            if ((fontStyle & FontStyleEnu.Italic) == FontStyleEnu.Italic)
                                fontStyle &= ~FontStyleEnu.Italic;
                            else
                                fontStyle |= FontStyleEnu.Italic;
                            SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
                            e.Handled = true;
                            break;

                        case Keys.U:
                            SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, true);
                            e.Handled = true;
                            break;

                        case Keys.A:
                            SelectAll();
                            e.Handled = true;
                            break;

                        case Keys.V:
                            Paste(false);
                            e.Handled = true;
                            break;

                        case Keys.C:
                            Copy();
                            e.Handled = true;
                            break;

                        case Keys.X:
                            Cut();
                            e.Handled = true;
                            break;

                        case Keys.Y:
                            Redo();
                            e.Handled = true;
                            break;

                        case Keys.Z:
                            Undo();
                            e.Handled = true;
                            break;

                        case Keys.Left:
                            LeftCTRLKey();
                            updateCursor = true;
                            break;

                        case Keys.Right:
                            RightCTRLKey();
                            updateCursor = true;
                            break;

                        case Keys.Home:
                            // The one-argument-pair UpdateCursor leaves the selection start as it
                            // is. Ctrl+Home and Ctrl+End therefore extend a selection when Shift
                            // is held, and the final UpdateCursor clears it when it is not.
                            UpdateCursor(0, true);
                            m_fCachedUpDownX = -1;
                            updateCursor = true;
                            break;

                        case Keys.End:
                            UpdateCursor(m_oRichText.Count, true);
                            m_fCachedUpDownX = -1;
                            updateCursor = true;
                            break;

                        case Keys.Insert:
                            Copy();
                            e.Handled = true;
                            break;
                        default:
                            clearStyleQueue = false;
                            break;
                        }
                    }
                    else // shift is down
                    {
                        // This case is only when we add shift to ctrl.
                        switch (e.KeyCode)
                        {
                            case Keys.Left:
                                LeftCTRLKey();
                                break;

                            case Keys.Right:
                                RightCTRLKey();
                                break;

                            case Keys.Home:
                                UpdateCursor(0, true);
                                m_fCachedUpDownX = -1;
                                break;

                            case Keys.End:
                                UpdateCursor(m_oRichText.Count, true);
                                m_fCachedUpDownX = -1;
                                break;

                            case Keys.V:
                                Paste(true);
                                e.Handled = true;
                                break;
                            default:
                                clearStyleQueue = false;
                                break;
                        }
                    }
                }
            }

            // Movement keys without Shift end any selection by resetting the selection start to
            // -1.
            if (updateCursor)
                UpdateCursor(m_iCursorPos, -1, false);
            
            if (clearStyleQueue)
                ClearStyleQueue();

            m_bCursorToggle = true;

            m_oContainer.InvalidateRichText(false);

            if (m_bCursorEnabled)
                m_oCursorTimer.Enabled = true;
        }

        private FontStyleEnu GetFontStyle()
        {
            FontStyleEnu fontStyle = default(FontStyleEnu);

            // Lookup in our style queue
            object style;
            if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out style))
            {
                fontStyle = (FontStyleEnu)style;
            }
            else
            {
                bool set = false;
                foreach (AElement ae in m_oActiveElements)
                {
                    FontStyleEnu getCurrentFontStyle = ae.FontStyle;
                    if (!set)
                    {
                        fontStyle = getCurrentFontStyle;
                        set = true;
                    }
                    else if (getCurrentFontStyle != fontStyle)
                    {
                        // When the active elements differ in font style, the result is the default
                        // style and not any one element's.
                        fontStyle = default(FontStyleEnu);
                        break;
                    }
                }
            }

            return fontStyle;
        }

        #endregion

        #region KeyPress
        /// <summary>Handler for key pressing</summary>
        /// <remarks>Text entry occurs through this handler</remarks>
        public void KeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
            m_oCursorTimer.Enabled = false;
            int newKey = e.KeyChar;

            //Whether we should call the post transform method
            bool doSpellCheck = false;

            bool updateCursor = false;
            switch (newKey)
            {
                case '\b':              //Backspace key
                    if (HasSelection)
                    {
                        DeleteSelection();
                    }
                    else if (!m_oContainer.Locked && m_iCursorPos > 0)
                    {
                        TakeUndoSnapshot();
                        // The caret steps back first and the character at the new index is
                        // deleted, which removes the one before the old caret.
                        UpdateCursor(m_iCursorPos - 1, false);
                        m_oRichText.Delete(m_iCursorPos);
                        CheckSpelling(m_iCursorPos - 1);
                        m_bDirty = true;
                    }

                    updateCursor = true;
                    break;

                case '\r':              //Enter Key
                    if (!m_oContainer.Locked)
                    {
                        if (HasSelection)
                            DeleteSelection();
                        else
                            TakeUndoSnapshot();
                        // only insert carriage return if we're in rich text mode!
                        if (m_oRichTextRenderer.CanAddLineReturn)
                        {
                            if (m_oRichText.SupportRichText)
                                m_oRichText.InsertParagraphBreak(m_iCursorPos, true);
                            else
                                m_oRichText.Insert(m_iCursorPos, '\r');

                            UpdateCursor(m_iCursorPos + 1, false);
                            m_bDirty = true;
                        }

                        CheckSpelling();
                        updateCursor = true;
                    }

                    break;

                default:
                    // Control characters below 32 are not inserted. Backspace and Enter are
                    // handled above.
                    if (newKey >= 32 &&                 // Only allow entry of visible characters
                        !m_oContainer.Locked)           // text not locked
                    {
                        if (HasSelection)
                            DeleteSelection();

                        string text = new string(e.KeyChar, 1);

                        int start = m_iSelectionStartPos >= 0 ? m_iSelectionStartPos : m_iCursorPos;
                        int end = m_iCursorPos;
                        if (start > end)
                        {
                            int temp = start;
                            start = end;
                            end = temp;
                        }

                        doSpellCheck = true;        // Indicates that it may be possible to check the text for spelling
                        string oldText = text;
                        IRichTextCopyItem richTextChange = BuildRichTextChange(text);

                        IRichTextCopyItem originalRichText = richTextChange;
                        //overriding subclasses may do a "OnPasteFormatted" which can change element count (i.e. AutoNumber)
                        //These will likely NULL this out, indicating the richtext has been handled

                        if (m_oContainer.TransformText(m_bSHIFTDown, m_bCTRLDown, ref text, ref richTextChange, ref start, ref end))
                        {
                            int oldCursorPosition = m_iCursorPos;

                            //replace rich text if we have a subclass REPLACE it
                            if (richTextChange != null && originalRichText != richTextChange && oldText == text)
                            {
                                if (!m_oContainer.Locked &&  m_oRichTextRenderer.CanAdd)
                                {
                                    m_bDirty = true;

                                    // Clear out style queue
                                    m_oStyleQueue.Clear();

                                    // In the replacement path, a snapshot is taken only at a space
                                    // or a multi-character replacement, matching the
                                    // word-at-a-time undo of plain typing.
                                    if (richTextChange.IsSpaceChar || richTextChange.TextLength > 1)
                                        TakeUndoSnapshot();
                                    m_oRichText.Paste(richTextChange, m_iCursorPos);

                                    oldCursorPosition += richTextChange.TextLength;

                                    CheckSpelling();
                                }
                            }
                            // use style queue and process the string
                            else if (text.Length > 0)
                            {
                                int start2 = oldCursorPosition;
                                int end2 = oldCursorPosition + text.Length;

                                int oldCursorPosition2 = oldCursorPosition;
                                for (int i = 0; i < text.Length; i++)
                                {
                                    char c = text[i];

                                    // The cursor advances only when ProcessStyleQueue actually
                                    // added the character, so a full field leaves it in place.
                                    if (ProcessStyleQueue(oldCursorPosition, c, false))
                                        oldCursorPosition++;
                                }

                                m_oRichText.DoTextChanged(start2, end2, oldCursorPosition2);
                            }

                            UpdateCursor(oldCursorPosition, false);

                            updateCursor = true;
                        }
                    }

                    break;
            }

            if (updateCursor)
                UpdateCursor(m_iCursorPos, -1, false);

            ClearStyleQueue();

            PostKeyPress(false);


            //if this is an appointed character to invoke text change we need to call
            //and do the actual transformation located in transformation class
            if (doSpellCheck)
            {
                m_oContainer.PostTransformText();
            }
        }

        /// <summary>Processes a key text input.</summary>
        /// <param name="pUpdateActiveElements">true to update active elements, false otherwise</param>
        public void PostKeyPress(bool pUpdateActiveElements)
        {
            if (pUpdateActiveElements)
            {
                UpdateActiveElements();
            }
            
            m_bCursorToggle = true;
            m_oContainer.InvalidateRichText(false);
            if (m_bCursorEnabled)
                m_oCursorTimer.Enabled = true;
        }
        #endregion

        #region Key Handling Helper Methods
        /// <summary>
        /// Take text coming in and replicate it to a RichTextCopyItem to be paste upon
        /// Get element based on cursor position-common knowledge, if the cursor is in (0,0) the body is valid,
        /// However, if the cursor is somewhere in the bn element we can use that as our base, 
        /// to get element properties we need 1-that element, 2-a previous element, or 3- the parent of our text element
        /// </summary>
        /// <param name="pText"></param>
        private RichTextCopyItem BuildRichTextChange(string pText)
        {
            RichTextCopyItem lhOldWayOfPasting = null;
            // When the container does not support rich text transforms, null is returned and
            // callers fall back to plain text insertion.
            if (m_oContainer.SupporRichTextTransform)
            {
                int count = m_oRichText.Count;
                AElement element = null;
                if (count == 0)
                {
                    element = m_oRichText.Body;
                }
                else if (m_iCursorPos >= count)
                {
                    //we are base 0, so this is where elements are seperated *inside*, which is what we need
                    element = m_oRichText[m_oRichText.Count - 1].Parent.Parent;
                }
                else
                {
                    element = m_oRichText[m_iCursorPos].Parent.Parent;
                }

                RichTextCopyItem.RichTextCopyItemItem newItem = new RichTextCopyItem.RichTextCopyItemItem(pText);

                //this creates our stylistic influences
                newItem.Styles = element.GetStylesForCopy();

                //add our now stylistic text and pasting will work
                lhOldWayOfPasting = new RichTextCopyItem();
                lhOldWayOfPasting.AddGroup(newItem);
            }
            return lhOldWayOfPasting;
        }

        /// <summary>Handler for when the home key is pressed</summary>
        private void HomeKey()
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetCursorPositionStartOfLine(out cursorAtEndOfLine);
            m_fCachedUpDownX = -1;
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        /// <summary>Handler for when the end key is pressed</summary>
        private void EndKey()
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetCursorPositionEndOfLine(out cursorAtEndOfLine);
            m_fCachedUpDownX = -1;
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        /// <summary>Handler for when the up or down key is pressed</summary>
        private void UpDownKey(KeyEventArgs e)
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetCursorUpDown(e.KeyCode, out cursorAtEndOfLine);
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        /// <summary>Handler for when the left key is pressed</summary>
        private void LeftKey(bool pSelecting)
        {
            // In right-to-left text, the arrow keys move the cursor the opposite way through the
            // character order.
            if (m_oRichText.RightToLeft)
            {
                Direct_RightKey(pSelecting);
            }
            else
            {
                Direct_LeftKey(pSelecting);
            }
        }

        private void Direct_LeftKey(bool pSelecting)
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetPreviousCursorPosition(out cursorAtEndOfLine, pSelecting);
            m_fCachedUpDownX = -1;
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        /// <summary>Handler for when the right key is pressed</summary>
        private void RightKey(bool pSelecting)
        {
            if (m_oRichText.RightToLeft)
            {
                Direct_LeftKey(pSelecting);
            }
            else
            {
                Direct_RightKey(pSelecting);
            }
        }

        private void Direct_RightKey(bool pSelecting)
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetNextCursorPosition(out cursorAtEndOfLine, pSelecting);
            m_fCachedUpDownX = -1;
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        /// <summary>Handler for when the CTRL + left key is pressed</summary>
        private void LeftCTRLKey()
        {
            if (m_oRichText.RightToLeft)
            {
                Direct_RightCTRLKey();
            }
            else
            {
                Direct_LeftCTRLKey();
            }
        }

        private void Direct_LeftCTRLKey()
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetPreviousWordCursorPosition(out cursorAtEndOfLine);
            m_fCachedUpDownX = -1;
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        /// <summary>Handler for when the CTRL + right key is pressed</summary>
        private void RightCTRLKey()
        {
            if (m_oRichText.RightToLeft)
            {
                Direct_LeftCTRLKey();
            }
            else
            {
                Direct_RightCTRLKey();
            }
        }

        private void Direct_RightCTRLKey()
        {
            bool cursorAtEndOfLine;
            int cursorPos = GetNextWordCursorPosition(out cursorAtEndOfLine);
            m_fCachedUpDownX = -1;
            UpdateCursor(cursorPos, m_iSelectionStartPos, cursorAtEndOfLine, true);
        }

        #region UpdateCursor
        /// <summary>Updates the cursor position</summary>
        /// <param name="pCursorPos">New cursor position</param>
        /// <param name="pUpdateSpelling">true to update spelling, false otherwise</param>
        public void UpdateCursor(int pCursorPos, bool pUpdateSpelling)
        {
            bool oldSel = HasSelection;
            m_iCursorPos = pCursorPos;
            UpdateActiveElements();

            m_oContainer.OnCursorUpdated(false);

            if (pUpdateSpelling)
                CheckSpelling();

            if (oldSel != HasSelection)
                m_oContainer.RefreshDisplay();
        }

        /// <summary>Updates the cursor position</summary>
        /// <param name="pCursorPos">New cursor position</param>
        /// <param name="pSelectionStartPos">The selection start position</param>
        /// <param name="pUpdateSpelling">true to update spelling, false otherwise</param>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pUpdateSpelling)
        {
            bool oldSel = HasSelection;
            m_iCursorPos = pCursorPos;
            m_iSelectionStartPos = pSelectionStartPos;
            m_bInterimSelection = false;
            UpdateActiveElements();

            m_oContainer.OnCursorUpdated(false);

            if (pUpdateSpelling)
                CheckSpelling();

            if (oldSel != HasSelection)
                m_oContainer.RefreshDisplay();
        }

        /// <summary>Updates the cursor position</summary>
        /// <param name="pCursorPos">New cursor position</param>
        /// <param name="pSelectionStartPos">New selection start point</param>
        /// <param name="pCursorOnNextLine">Boolean stating whether the cursor be at the end of the line
        /// or the beginning of the following line (if text wraps on that character)</param>
        /// <param name="pUpdateSpelling">true to update the spelling, false otherwise</param>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling)
        {
            UpdateCursor(pCursorPos, pSelectionStartPos, pCursorOnNextLine, pUpdateSpelling, false, false);
        }

        public void UpdateCursor(int pCursorPos, int pSelectionStartPos,
            bool pCursorOnNextLine, bool pUpdateSpelling,
            bool pFromTSF, bool pInterimChar)
        {
            bool oldSel = HasSelection;
            m_iCursorPos = pCursorPos;
            m_iSelectionStartPos = pSelectionStartPos;
            m_bInterimSelection = pInterimChar;

            m_oContainer.OnCursorUpdated(pFromTSF);

            m_bCursorOnNextLine = pCursorOnNextLine;

            UpdateActiveElements();

            if (pUpdateSpelling)
                CheckSpelling();

            if (oldSel != HasSelection)
                m_oContainer.RefreshDisplay();
        }
        #endregion

        #region UpdateActiveElements
        /// <summary>Updates the active elements within the current editing region</summary>
        private void UpdateActiveElements()
        {
            // With empty text the active elements are left as they were. UpdateLanguage adds the
            // body itself in that case.
            int curCount = m_oRichText.Count;
            if (curCount == 0)
                return;

            if (m_iSelectionStartPos < 0 || m_iSelectionStartPos == m_iCursorPos)
            {
                RTChar curRtc = null;
                if (m_iCursorPos < curCount)
                    curRtc = m_oRichText[m_iCursorPos];
                else if (curCount > 0)
                    curRtc = m_oRichText[m_iCursorPos - 1];

                // With the caret after a normal character, the character before it supplies the
                // active element, so the style shown is the one new typing continues. A previous
                // '\r' is not used, because that belongs to the paragraph above.
                if (curRtc != null &&
                    curRtc.CharType == RTChar.CharTypeEnu.Char &&
                    m_iCursorPos > 0)
                {
                    RTChar rtc = m_oRichText[m_iCursorPos - 1];
                    if (rtc.Char != '\r')
                        curRtc = rtc;
                }

                // When the active element is unchanged, nothing happens and RefreshRequested is
                // not raised. This keeps cursor moves inside one span cheap.
                if (m_oActiveElements.Count == 1 &&
                    m_oActiveElements[0] == curRtc?.Parent)
                    return;

                m_oActiveElements.Clear();
                if (curRtc != null)
                    m_oActiveElements.Add(curRtc.Parent);

                if(RefreshRequested != null)
                    RefreshRequested();

                return;
            }

            int start = m_iSelectionStartPos;
            int end = m_iCursorPos;
            if (end < start)
            {
                int temp = start;
                start = end;
                end = temp;
            }

            // With a selection, the active elements are the distinct parents of the selected
            // characters. The counts are collected but only the keys are used.
            Dictionary<AElement, int> parents = new Dictionary<AElement, int>();
            for (int i = start; i < end; i++)
            {
                RTChar rtc = m_oRichText[i];

                int count;
                if (parents.TryGetValue(rtc.Parent, out count))
                    parents[rtc.Parent] = count + 1;
                else
                    parents.Add(rtc.Parent, 1);
            }

            // The list is rebuilt and listeners notified only when the set of parents has changed.
            if (parents.Count == m_oActiveElements.Count)
            {
                bool found = true;
                foreach (AElement ae in m_oActiveElements)
                {
                    if (!parents.ContainsKey(ae))
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                    return;
            }

            m_oActiveElements.Clear();
            foreach (AElement ae in parents.Keys)
                m_oActiveElements.Add(ae);

            if (RefreshRequested != null)
                RefreshRequested();
        }
        #endregion

        #region GetCursorPosition* Methods #1


        /// <summary>
        /// Returns the next cursor position within the rich text being edited
        /// </summary>
        /// <returns>The new cursor position</returns>
        public int GetNextCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;
            if (!pSelecting)
            {
                if (HasSelection)           // Only do this when not selecting
                {
                    int cp = m_iCursorPos;
                    int si = m_iSelectionStartPos;
                    // Without Shift, Right collapses a selection to its later end and does not
                    // move past it.
                    if (cp > si)
                    {
                        return cp;
                    }
                    else
                    {
                        return si;
                    }
                }
            }

            int count = m_oRichText.Count;
            if (count == 0)
                return m_iCursorPos;

            // From the last character, or past it, Right always lands on Count, the position after
            // the final character.
            if (m_iCursorPos >= count - 1)
                return count;

            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int consumedChars = 0;

            for (int i = 0; i < lines.Count; i++)
            {
                RTLine line = lines[i];

                // When the cursor sits exactly at a soft wrap (the line does not end in '\r'), the
                // first Right press keeps the same index and only moves the caret to the start of
                // the next line. The next press then advances normally. For example, with a first
                // line of 10 characters and the cursor at 10, the first press returns 10 with the
                // next-line flag set.
                if (m_iCursorPos == consumedChars + line.Count &&
                    line[line.Count - 1].Char != '\r' && !m_bCursorOnNextLine)
                {
                    pCursorOnNextLine = true;
                    return m_iCursorPos;
                }

                consumedChars += line.Count;
            }

            return m_iCursorPos + 1;
        }
        #endregion

        #region GetCursorPosition* Methods #2
        /// <summary>
        /// Returns the previous cursor position within the rich text being edited
        /// </summary>
        /// <returns>The new cursor position</returns>
        public int GetPreviousCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;
            int cp = m_iCursorPos;
            bool hasSelection = HasSelection;
            if (!pSelecting)
            {
                if (hasSelection)           // Only do this when not selecting
                {
                    int si = m_iSelectionStartPos;
                    // Without Shift, Left collapses a selection to its earlier end.
                    if (cp < si)
                    {
                        cp = m_iCursorPos;
                    }
                    else
                    {
                        cp = si;
                    }
                }
            }
            else
                hasSelection = false;

            if (m_oRichText.Count == 0)
                return m_iCursorPos;

            if (cp == 0)
                return 0;

            // A caret drawn at the start of a wrapped line goes back to the end of the previous
            // line at the same index, so the index stays and the next-line flag is cleared.
            if (m_bCursorOnNextLine)
                return cp;

            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int consumedChars = 0;

            for (int i = 0; i < lines.Count; i++)
            {
                RTLine line = lines[i];

                if (i > 0)
                {
                    RTLine prevLine = lines[i - 1];

                    // With a selection, the collapse point itself is compared against the wrap
                    // boundary. Otherwise the position one step back is compared, so stepping left
                    // onto a soft wrap puts the caret at the start of the following line.
                    int testVal = hasSelection ? consumedChars : consumedChars + 1;
                    int temp = hasSelection ? cp : cp - 1;

                    if (cp == testVal && prevLine[prevLine.Count - 1].Char != '\r')
                    {
                        pCursorOnNextLine = true;
                        return temp;
                    }
                }

                consumedChars += line.Count;
            }

            if (hasSelection)
            {

                return cp;
            }
            return cp - 1;
        }
        #endregion

        #region GetCursorPosition* Methods #3
        /// <summary>Returns the cursor position on the line above or below</summary>
        /// <returns>The new cursor position</returns>
        public int GetCursorUpDown(Keys key, out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            if (m_oRichText.Count == 0)
                return m_iCursorPos;

            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;
            int count = lines.Count;

            int processed = 0;
            int line;
            int n = 0;
            for (line = 0; line < count; line++)
            {
                int consumedChars = lines[line].Count;
                if (m_iCursorPos >= processed && m_iCursorPos < processed + consumedChars)
                    break;          // located cursor at specified position

                // n follows the cursor's line but never passes the last line. A cursor at Count,
                // after every line, therefore counts as being on the last line.
                if (n < count - 1)
                    n++;

                processed += consumedChars;
            }

            BBPointF[] src = GetCursor();
            // The start x is the middle of the caret's top and bottom points, which are vertical,
            // so it is the caret's x.
            PointF newPos = new PointF((src[0].X + src[1].X) / 2.0F, (src[0].Y + src[1].Y) / 2.0F);

            // The first Up or Down caches the caret's x, and later moves reuse it. Moving through
            // a short line and back keeps the original column instead of drifting to the short
            // line's end. Any horizontal move or edit resets the cache to -1.
            if (m_fCachedUpDownX != -1)
                newPos.X = m_fCachedUpDownX;
            else
                m_fCachedUpDownX = newPos.X;

            if (key == Keys.Up)
            {
                if (n > 0)
                {
                    BBRectangleF rect = lines[n - 1].RectangleF;
                    // The target point is the vertical middle of the line above or below. The
                    // character under it is found with the same hit test the mouse uses.
                    newPos.Y = rect.Y + rect.Height / 2.0F;
                }
            }
            else if (key == Keys.Down)
            {
                if (n < lines.Count - 1)
                {
                    BBRectangleF rect = lines[n + 1].RectangleF;
                    newPos.Y = rect.Y + rect.Height / 2.0F;
                }
            }

            return GetCursorPositionFromPoint(Point.Round(newPos), out pCursorOnNextLine);
        }
        #endregion

        #region GetCursorPosition* Methods #4
        /// <summary>Returns the position of the cursor at the beginning of the line</summary>
        /// <returns>The new cursor position</returns>
        public int GetCursorPositionStartOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            if (m_oRichText.Count == 0)
                return 0;

            int processed = 0;
            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            for (int i = 0; i < lines.Count; i++)
            {
                RTLine rtLine = lines[i];
                int consumedChars = rtLine.Count;
                if (m_iCursorPos == processed + consumedChars && rtLine[consumedChars - 1].Char == '\r')
                    return m_iCursorPos;

                if (m_iCursorPos >= processed && m_iCursorPos <= processed + consumedChars)
                {
                    if (i > 0)
                    {
                        pCursorOnNextLine = true;
                    }

                    return processed;
                }

                processed += consumedChars;
            }

            return 0;
        }
        #endregion

        #region GetCursorPosition* Methods #5
        /// <summary>Returns the position of the cursor at the end of the line</summary>
        /// <returns>The new cursor position</returns>
        public int GetCursorPositionEndOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            if (m_oRichText.Count == 0)
                return 0;

            int processed = 0;
            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            for (int i = 0; i < lines.Count; i++)
            {
                RTLine rtLine = lines[i];
                int consumedChars = rtLine.Count;
                int curPos = m_iCursorPos;

                if ((curPos == processed + consumedChars && rtLine[consumedChars - 1].Char == '\r') || m_bCursorOnNextLine)
                    curPos++;

                if (curPos >= processed && curPos <= processed + consumedChars)
                {
                    int retVal = processed + consumedChars;
                    if (rtLine[consumedChars - 1].Char == '\r')
                        retVal--;

                    return retVal;
                }

                processed += consumedChars;
            }

            return 0;
        }
        #endregion

        #region GetCursorPosition* Methods #6
        /// <summary>Returns the next cursor position within the rich text being edited (for CTRL+RIGHT)</summary>
        /// <returns>The new cursor position</returns>
        public int GetNextWordCursorPosition(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int processed = m_iCursorPos;
            int consumedChars = m_oRichText.Count;

            if (consumedChars == 0)
                return m_iCursorPos;

            bool found = false;
            bool skipSomeSpaces = false;
            if (processed < consumedChars)
            {
                RTChar curChar = m_oRichText[processed];
                if (curChar.Char == '\r' || curChar.Char == ' ')
                {
                    skipSomeSpaces = true;
                }
            }

            while (processed < consumedChars - 1)
            {
                if (!skipSomeSpaces)
                {
                    processed++;
                }
                else
                {
                    skipSomeSpaces = false;
                }
                RTChar curChar = m_oRichText[processed];
                if (curChar.Char == ' ')
                {
                    if (processed < consumedChars)
                        processed++;

                    List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

                    int consumedWhiteSpace = 0;

                    for (int i = 0; i < lines.Count; i++)
                    {
                        RTLine line = lines[i];

                        if (processed == consumedWhiteSpace + line.Count && !m_bCursorOnNextLine)
                        {
                            pCursorOnNextLine = true;
                            break;
                        }

                        consumedWhiteSpace += line.Count;
                    }

                    found = true;
                    break;
                }

                if (!char.IsLetterOrDigit(curChar.Char))
                {
                    if (curChar.Char == '\r' && processed < consumedChars)
                        processed++;

                    found = true;
                    break;
                }
            }

            if (!found && processed < consumedChars)
                processed++;

            return processed;
        }
        #endregion

        #region GetCursorPosition* Methods #7
        /// <summary>
        /// Returns the previous cursor position within the rich text being edited 
        /// (for CTRL+LEFT)
        /// </summary>
        /// <returns>The new cursor position</returns>
        public int GetPreviousWordCursorPosition(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int curPos = m_iCursorPos;
            int consumedChars = m_oRichText.Count;

            if (consumedChars == 0)
                return m_iCursorPos;

            // Step over the character directly before the cursor
            if (curPos > 0)
                curPos--;

            while (curPos > 0)
            {
                curPos--;
                RTChar rtc = m_oRichText[curPos];
                if (rtc.Char == ' ')
                {
                    curPos++;

                    List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

                    int consumedWhiteSpace = 0;

                    for (int i = 0; i < lines.Count; i++)
                    {
                        RTLine line = lines[i];

                        if (curPos == consumedWhiteSpace + line.Count && !m_bCursorOnNextLine)
                        {
                            pCursorOnNextLine = true;
                            break;
                        }

                       consumedWhiteSpace += line.Count;
                    }
                   
                    break;
                }

                if (!char.IsLetterOrDigit(rtc.Char))
                {
                    if (rtc.Char == '\r' && curPos < consumedChars)
                        curPos++;

                    break;
                }
            }

            return curPos;
        }
        #endregion

        #region GetCursorPosition* Methods #8
        /// <summary>Returns the cursor position given a point from the click of a mouse</summary>
        /// <param name="pPoint">Point used for a mouse</param>
        /// <returns> Returns the index into rich text</returns>
        public int GetCursorPositionFromPoint(Point pPoint, out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int consumedChars = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                RTLine line = lines[i];
                int count = line.Count;

                BBRectangleF rect = line.RectangleF;
                // The 1 unit below each line's rectangle is padding, so clicks on the antialiased
                // bottom edge still count as that line.
                float lineMin = rect.Y + rect.Height + 1;       // 1 is for padding for aliasing

                if (pPoint.Y < lineMin)
                {
                    // It could be in this line...
                    for (int j = 0; j < count; j++)
                    {
                        RTChar rtChar = line[j];

                        BBPointF characterPosition = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(rtChar);

                        // A click left of a character's midpoint puts the cursor before that
                        // character, otherwise the test moves on. For a 6-wide character at x =
                        // 100, clicks below 103 land before it.
                        if (pPoint.X < characterPosition.X + ((ARTRenderer)m_oRichTextRenderer).GetCharWidth(rtChar) / 2.0F)
                        {
                            // A hit before the first character of a soft-wrapped line draws the
                            // caret at that line's start rather than after the previous line's
                            // last character.
                            if (j == 0 && i > 0)
                            {
                                RTLine prevLine = lines[i - 1];
                                if (prevLine[prevLine.Count - 1].Char != '\r')
                                {
                                    pCursorOnNextLine = true;
                                }
                            }
                            return consumedChars + j;
                        }
                    }

                    // On a line ending in '\r', a click past the text lands before the break, so
                    // the caret stays on that line.
                    if (line.Count > 0 && line[count - 1].Char == '\r')
                        return consumedChars + count - 1;

                    return consumedChars + count;
                }

                consumedChars += count;
            }

            // Seems to be on the last line, or past it... in this case, return rt.Count
            return m_oRichText.Count;
        }
        #endregion

        #region GetEndCursorPosition
        /// <summary>
        /// Returns the rectangle that defines the cursor, 
        /// returns the position it should be in generically if it's empty.
        /// </summary>
        /// <remarks>This is being used in Saving Annotations to a file</remarks>
        /// <returns>The rectangle of the ending cursor position.</returns>
        public BBPointF GetEndCursorPosition()
        {
            int count = m_oRichText.Count;
            if (count == 0)
            {
                HorizontalAlignmentEnum justification = m_oRichText.Body.Justification;
                float fontSize = m_oRichTextRenderer.AutoFontSize != null ?
                    m_oRichTextRenderer.AutoFontSize.Value :
                    m_oRichText.Body.FontSize;

                object val;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out val))
                {
                    fontSize = (float)val;
                }

                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out val))
                {
                    justification = (HorizontalAlignmentEnum)val;
                }

                return m_oRichTextRenderer.GetInitialCursorPosition(
                    justification,
                    m_oRichText.Body.VJustification,
                    fontSize,
                    m_oRichText.Body.FontItem,
                    m_oRichText.Body.MarginSet);
            }

            RTChar rtc = m_oRichText[count - 1];
            BBPointF position = m_oRichTextRenderer.GetCharacterPosition(rtc);
            float x = position.X + m_oRichTextRenderer.GetCharWidth(rtc);
            float y = position.Y;

            return new BBPointF(x, y);
        }
        #endregion

        #region GetCursor
        /// <summary>Returns a top-bottom cursor at the current cursor position</summary>
        /// <returns>An array with the top and bottom points</returns>
        public BBPointF[] GetCursor()
        {
            return GetCursor(true);
        }

        /// <summary>
        /// Returns a top-bottom cursor, to the specified character, if invalid index, just returns to end of rich text
        /// </summary>
        /// <param name="pAllowUpdating">Used to get the cursor during the GDI stack trace (preventing bad calls to change what's drawn)</param>
        /// <returns>An array with the top and bottom points. If null, then we are mid-GDI event. </returns>
        public BBPointF[] GetCursor(bool pAllowUpdating)
        {
            int count = m_oRichText.Count;
            // With empty text the caret must be at 0. A larger position is moved to 0 here.
            if (count == 0 && m_iCursorPos > 0)
            {
                // During painting the cursor is not moved. Null is returned instead, and callers
                // must handle it.
                if (!pAllowUpdating)
                    return null;
                UpdateCursor(0, -1, false);
            }
            else if (m_iCursorPos > m_oRichText.Count)
            {
                if (!pAllowUpdating)
                    return null;
                UpdateCursor(m_oRichText.Count, -1, false);
            }

            float x = 0;
            float y = 0;
            RTChar rtc = null;

            //normal cases
            if (m_iCursorPos < count)
            {
                rtc = m_oRichText[m_iCursorPos];
                BBPointF pos = m_oRichTextRenderer.GetCharacterPosition(rtc);
                x = pos.X;
                y = pos.Y;
            }
            else if (m_iCursorPos > 0)
            {
                rtc = m_oRichText[m_iCursorPos - 1];
                BBPointF pos = m_oRichTextRenderer.GetCharacterPosition(rtc);
                if(m_oRichText.RightToLeft)
                {
                    // In right-to-left text, the caret after a character is on its left side.
                    x = pos.X - m_oRichTextRenderer.GetCharWidth(rtc);          
                }
                else
                {
                    x = pos.X + m_oRichTextRenderer.GetCharWidth(rtc);
                }
                y = pos.Y;
            }
            else
            {
                //Edge cases
                HorizontalAlignmentEnum justification = m_oRichText.Body.Justification;
                float fontSize = m_oRichTextRenderer.AutoFontSize != null ? m_oRichTextRenderer.AutoFontSize.Value : m_oRichText.Body.FontSize;

                object val;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out val))
                {
                    fontSize = (float)val;
                }

                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out val))
                {
                    justification = (HorizontalAlignmentEnum)val;
                }

                BBPointF p = m_oRichTextRenderer.GetInitialCursorPosition(
                    justification, 
                    m_oRichText.Body.VJustification,
                    fontSize,
                    m_oRichText.Body.FontItem, 
                    m_oRichText.Body.MarginSet);
                x = p.X;
                y = p.Y;
            }

            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int processed = 0;
            for (int n = 0; n < lines.Count; n++)
            {
                RTLine line = lines[n];
                int consumedChars = line.Count;
                if (consumedChars > 0)
                {
                    // if we are not on the first character at the very end of the string 
                    if (m_iCursorPos > 0 &&
                        m_iCursorPos == processed + consumedChars &&
                        line[consumedChars - 1].Char != '\r' && !m_bCursorOnNextLine)
                    {
                        rtc = m_oRichText[m_iCursorPos - 1];
                        BBPointF pos = m_oRichTextRenderer.GetCharacterPosition(rtc);
                        if(m_oRichText.RightToLeft)
                        {
                            x = pos.X - m_oRichTextRenderer.GetCharWidth(rtc);
                        }
                        else
                        {
                            x = pos.X + m_oRichTextRenderer.GetCharWidth(rtc);
                        }                        
                        y = pos.Y;
                        break;
                    }
                }
                else if (rtc.Char == '\r' && n == lines.Count - 1 && m_iCursorPos == m_oRichText.Count)
                {
                    x = line.Location.X;
                    y = line.Location.Y;
                    
                    //Edge case: if we are at the extreme end of the string
                    //and its a carriage return, go to the linemargin we have for this
                    //line

                    object val;
                    if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out val))
                    {
                        // An empty last line after a paragraph break takes the x of any queued
                        // justification, so the caret shows where the next typed text will start.
                        x =  m_oRichTextRenderer.GetJustificationPosition((HorizontalAlignmentEnum)val);
                    }
                }

                processed += consumedChars;
            }

            AElement parent;
            if (rtc == null)
                parent = m_oRichText.Body;
            else
                parent = rtc.Parent;

            float fontSize2 = m_oRichTextRenderer.AutoFontSize != null ?
                m_oRichTextRenderer.AutoFontSize.Value :
                parent.FontSize;

            float ascent = parent.FontItem.Ascent;
            float descent = parent.FontItem.Descent;
            float offset = 0;
            if (descent < 0 && ascent > 0)
            {
                // Descent is negative, so ascent - descent is the full font height and offset is
                // the part above the baseline. For ascent 800 and descent -200, offset is 0.8, and
                // at size 10 the caret top is 8 units above the baseline.
                offset = ascent / (ascent - descent);
            }

            BBPointF[] points = new BBPointF[2];

            if (offset > 0 && m_oRichText.Body.MarginSet)
            {
                y -= fontSize2 * offset;
            }
            else
            {
                // Without custom margins, the caret is 1.15 times the font size, with 85% of that
                // above the baseline. At size 10 it is 11.5 tall and its top is 9.775 above the
                // baseline.
                fontSize2 *= 1.15f;
                y -= fontSize2 * 0.85f;
            }
            points[0] = new BBPointF(x, y);
            points[1] = new BBPointF(x, y + fontSize2);

            return points;
        }

        #endregion
        #endregion

        #region SelectAll
        /// <summary>Selects all the text within this field</summary>
        public void SelectAll()
        {
            UpdateCursor(m_oRichText.Count, 0, true);
        }
        #endregion

        #region DeleteSelection
        /// <summary>Deletes the selected text, if any</summary>
        public void DeleteSelection()
        {
            if (m_oContainer.Locked)                    // Don't allow deletion of text if the field is locked
                return;

            // With no selection start or empty text nothing is deleted, and no undo snapshot is
            // taken.
            if (m_iSelectionStartPos < 0 || m_oRichText.Count == 0)
                return;

            TakeUndoSnapshot();
            int start = m_iSelectionStartPos;
            int end = m_iCursorPos;
            if (end < start)
            {
                int temp = start;
                start = end;
                end = temp;
            }

            // The cursor is moved to the selection start before the delete, so it never points
            // past the shortened text.
            UpdateCursor(start, -1, false);

            m_oRichText.Delete(start, end - start);
            m_bDirty = true;
            CheckSpelling();
        }
        #endregion

        #region HasSelection
        /// <summary>True if text is selected, false otherwise</summary>
        public bool HasSelection { get { return m_iSelectionStartPos >= 0 && m_iSelectionStartPos != m_iCursorPos; } }
        #endregion

        #region GetSelectionPath
        /// <summary>Gets the graphics path representing the selected text</summary>
        public PDFGraphicsTypes.IPDFGraphicsPath GetSelectionPath(IPDFGraphicsFactory pGraphicsFactory, int pSelectionStart, int pSelectionEnd, bool pAccountForUnderline = false)
        {
            if (pSelectionStart != -1 && pSelectionEnd != -1)
            {
                if (pSelectionEnd < pSelectionStart)
                {
                    //swap
                    int temp = pSelectionStart;
                    pSelectionStart = pSelectionEnd;
                    pSelectionEnd = temp;
                }
            }

            PDFGraphicsTypes.IPDFGraphicsPath path = pGraphicsFactory.CreateGraphicsPath();
            path.FillMode = PDFGraphicsTypes.PDFFillMode.Winding;
            bool marginSet = m_oRichText.Body.MarginSet;

            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int consumedChars = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                RTLine line = lines[i];
                int lineCount = line.Count;

                // The selection is cut per line against each line's character range. A line with
                // startChar not below endChar gets no rectangle.
                int startChar = pSelectionStart - consumedChars;
                int endChar = pSelectionEnd - consumedChars;

                if (startChar < 0)
                    startChar = 0;

                if (endChar >= lineCount)
                    endChar = lineCount;

                if (startChar < endChar)
                {
                    float fontHeight = line.MaxFontSize;

                    if (!marginSet)
                        fontHeight *= 1.15f;

                    float xEnd = 0;

                    RTChar rtChar = line[startChar];
                    if (endChar < lineCount)
                    {
                        RTChar where = line[endChar];
                        xEnd = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(where).X;
                    }
                    else
                    {
                        RTChar where = line[lineCount - 1];
                        xEnd = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(where).X;
                        if (m_oRichText.RightToLeft)
                        {
                            xEnd -= ((ARTRenderer)m_oRichTextRenderer).GetCharWidth(where);
                        }
                        else
                        {
                            xEnd += ((ARTRenderer)m_oRichTextRenderer).GetCharWidth(where);
                        }
                    }

                    BBPointF location = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(rtChar);
                   
                   
                    float y;
                    // With custom margins and a known line offset, the selection top follows the
                    // line's real offset. Otherwise it uses the same 85% above the baseline as the
                    // caret.
                    if (line.MaxLineOffset > 0f && marginSet)
                    {
                        y = location.Y - line.MaxLineOffset;
                    }
                    else
                    {
                        y = location.Y - fontHeight * 0.85f;
                    }

                    if (pAccountForUnderline)
                    {
                        // For underline, the selection is moved down by 2 units per 12 points of
                        // the largest font. A 24 point line moves it by 4.
                        float scaleFactor = line.MaxFontSize / 12;
                        y += scaleFactor * 2;
                    }

                    float x = location.X;

                    float width = xEnd - x;

                    float height = fontHeight;

                    if (m_oRichText.RightToLeft)
                    {
                        // In right-to-left text width is negative. Starting at x + width with
                        // -width gives a rectangle with positive width.
                        path.AddRectangle(
                            new BBRectangleF(
                                x + width,
                                y,
                                -width,
                                height)
                            );
                    }
                    else
                    {
                        path.AddRectangle(
                            new BBRectangleF(
                                x,
                                y,
                                width,
                                height)
                            );
                    }
                }

                consumedChars += line.Count;
            }

            return path;
        }
        #endregion

        #region Selection Handling

        #region SelectLine
        /// <summary>Method to select the contents of the current line</summary>
        public void SelectLine()
        {
            bool cursorAtEndOfLine;
            int startPos = GetCursorPositionStartOfLine(out cursorAtEndOfLine);
            int endPos = GetCursorPositionEndOfLine(out cursorAtEndOfLine);
            UpdateCursor(startPos, endPos, false);
            m_oContainer.InvalidateRichText(false);
        }
        #endregion

        #region SelectWordFromPosition
        /// <summary>Method to select the word the cursor is currently in</summary>
        public void SelectWordFromPosition()
        {
            int getRTCLength = m_oRichText.Count;
            if (getRTCLength == 0)
                return;

            int index = m_iCursorPos;

            //back up index (pretend just moved too far)
            if (index == getRTCLength)
                --index;

            if (m_oRichText[index].Char == ' ')
                --index; //just always back off if we have a space

            if (index < 0)
                return; //just exit, because we just right clicked on nothing

            //find word start
            int start = index;
            char getChar = m_oRichText[start].Char;
            // The loop stops one position before the word, or at -1, so the selection start is
            // start + 1.
            while (Char.IsLetterOrDigit(getChar) && start >= 0)
            {
                --start;

                if (start >= 0)
                    getChar = m_oRichText[start].Char;
            }

            //find word end
            getChar = m_oRichText[index].Char;
            while (Char.IsLetterOrDigit(getChar) && index < getRTCLength)
            {
                ++index;

                if (index < getRTCLength)
                    getChar = m_oRichText[index].Char;
            }

            //if we didn't find a word, just set the cursor where it is
            if (start != index)
            {
                //select the word
                UpdateCursor(index, start + 1, true);
            }
            else
            {
                UpdateCursor(m_iCursorPos, -1, true);
            }

            m_oContainer.InvalidateRichText(false);
        }
        #endregion
        #endregion

        #region Rendering Handling

        #region Paint
        /// <summary>Paints the rich text using the graphics to draw to</summary>
        public void Paint(APDFGraphics pGraphics, ARTRenderer.RenderModeEnu pRenderMode)
        {
            if (!m_bInterimSelection &&
                    m_iSelectionStartPos >= 0)
            {
                PDFGraphicsTypes.IPDFGraphicsPath path = GetSelectionPath(pGraphics.PDFGraphicsFactory, m_iSelectionStartPos, m_iCursorPos);
                PDFGraphicsTypes.IPDFBrush brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR);
                pGraphics.FillPath(brush, path);
                brush.Dispose();
                path.Dispose();
            }

            //Paint the stuff in all cases
            if (m_oRichTextRenderer != null)
            {
                m_oRichTextRenderer.Render(pGraphics, pRenderMode);
            }

            foreach (SpellChecker.RichTextSpellingWord item in m_oSpellingWords)
                PaintSpellingUnderline(pGraphics, item);

            foreach (var rdai in m_oContainer.GetTSFDisplayAttributes())
                PaintDisplayAttributes(pGraphics, rdai);
        }

        #endregion

        #region PostPaint
        public void PostPaint(Graphics g)
        {
            //actually draw the current selection
            if (m_bInterimSelection &&
                m_bCursorToggle &&
                m_iSelectionStartPos >= 0)
            {
                // Raw GDI calls on the HDC ignore the Graphics transform. The transform is saved,
                // applied to the path by hand, reset while the HDC is in use, and restored at the
                // end.
                BBMatrix savedMatrix = g.Transform.ToBB();
                g.ResetTransform();

                PDFGraphicsTypes.IPDFGraphicsPath path = GetSelectionPath(PDFGraphicsFactoryGDI.Instance, m_iSelectionStartPos, m_iCursorPos);

                path.Transform(savedMatrix);

                BBRectangle r = BBRectangle.Round(path.GetBounds());

                // Between GetHdc and ReleaseHdc the Graphics object must not be used. The brush is
                // selected out and deleted before the handle is released.
                IntPtr hdc = g.GetHdc();
                GDI32.BeginPath(hdc);
                // The rectangle is widened by 2 above and by 4 at the bottom (2 above plus 2
                // below) around the rounded selection bounds.
                GDI32.Rectangle(hdc, r.X, r.Y - 2, r.X + r.Width, r.Y + r.Height + 4);
                GDI32.EndPath(hdc);

                IntPtr brush = GDI32.CreateSolidBrush(ColorTranslator.ToWin32(Color.White));
                IntPtr oldBrush = GDI32.SelectObject(hdc, brush);

                // With R2_XORPEN, filling with white inverts the pixels under the rectangle.
                // Drawing the same rectangle again restores them, which is how the interim
                // selection is shown without repainting the text.
                GDI32.SetROP2(hdc, 7);     // R2_XORPEN
                GDI32.FillPath(hdc);
                GDI32.SelectObject(hdc, oldBrush);
                GDI32.DeleteObject(brush);
                g.ReleaseHdc(hdc);
                path.Dispose();

                g.Transform = savedMatrix.ToGDI();
            }
        }
        #endregion

        #region PaintDisplayAttributes
        private void PaintDisplayAttributes(APDFGraphics pGraphics, BBTextStore.DisplayAttributeItem pDAI)
        {
            List<RTLine> lines = ((ARTRenderer)m_oRichTextRenderer).WordWrappedLines;

            int consumedChars = 0;
            // Display-attribute lines are 0.25 wide, or 1 when bold, before scaling by font size
            // over 12.
            float cf = 0.25f;
            if (pDAI.LineBold)
                cf *= 4;
            PDFGraphicsTypes.IPDFPen pen = pGraphics.CreatePen(pDAI.LineColor.ToBBColor(), cf);
            for (int i = 0; i < lines.Count; i++)
            {
                RTLine line = lines[i];
                int lineCount = line.Count;

                int startChar = pDAI.Start - consumedChars;
                // Display attributes give a start and a length, so the end is found from the
                // start, unlike the spelling words, which give a begin and an end.
                int endChar = startChar + pDAI.Length;

                if (startChar < 0)
                    startChar = 0;

                if (endChar >= lineCount)
                    endChar = lineCount;

                if (startChar < endChar)
                {
                    float fontHeight = line.MaxFontSize * 1.15f;

                    float xEnd = 0;

                    RTChar rtChar = line[startChar];
                    if (endChar < lineCount)
                    {
                        RTChar where = line[endChar];
                        xEnd = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(where).X;
                    }
                    else
                    {
                        RTChar where = line[lineCount - 1];
                        xEnd = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(where).X
                            + ((ARTRenderer)m_oRichTextRenderer).GetCharWidth(where);
                    }

                    BBPointF location = ((ARTRenderer)m_oRichTextRenderer).GetCharacterPosition(rtChar);
                    float y = location.Y - fontHeight * (1 - 1.15f);
                    float x = location.X;
                    float scaleFactor = line.MaxFontSize / 12;
                    pen.Width = cf * scaleFactor;
                    switch (pDAI.LineStyle)
                    {
                        case BBTextStore.DisplayAttributeILineStyleEnu.None:
                            break;
                        case BBTextStore.DisplayAttributeILineStyleEnu.Solid:
                            pGraphics.DrawLine(pen, x, y, xEnd, y);
                            break;
                        case BBTextStore.DisplayAttributeILineStyleEnu.Dot:
                            pen.SetDashPattern(new float[] { scaleFactor * 3, scaleFactor * 3 }, 0f, 0f);
                            pGraphics.DrawLine(pen, x, y, xEnd, y);
                            break;
                        case BBTextStore.DisplayAttributeILineStyleEnu.Dash:
                            pen.SetDashPattern(new float[] { scaleFactor * 6, scaleFactor * 3 }, 0f, 0f);
                            pGraphics.DrawLine(pen, x, y, xEnd, y);
                            break;
                        case BBTextStore.DisplayAttributeILineStyleEnu.Squiggle:
                            // The dash pattern is reset because an earlier Dot or Dash attribute
                            // may have left one on the shared pen.
                            pen.SetDashPattern(default(PDFGraphicsTypes.PDFDashStyle));

                            float zagOffset = 2 * scaleFactor;
                            PDFGraphicsTypes.IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                            for (float sz = x; sz < xEnd; sz += zagOffset)
                            {
                                path.AddLine(
                                    new BBPointF(sz, y),
                                    new BBPointF(sz + zagOffset, y + zagOffset)
                                );
                                sz += zagOffset;
                                if (sz > xEnd)
                                    break;
                                path.AddLine(
                                    new BBPointF(sz, y + zagOffset),
                                    new BBPointF(sz + zagOffset, y)
                                );
                            }
                            
                            pGraphics.DrawPath(pen, path);
                            path.Dispose();
                            break;
                    }
                }

                consumedChars += line.Count;
            }

            pen.Dispose();
        }
        #endregion

        internal void UpdateRectangle(BBRectangleF pRectangleF)
        {
            if (m_oRichTextRenderer != null && m_oRichTextRenderer.RectangleF != pRectangleF)
            {
                m_oRichTextRenderer.RectangleF = pRectangleF;
            }
        }
        #endregion

        #region Language Stuff
        public void UpdateLanguage(LanguageID pLanguage)
        {
            List<AFontItem> afiToTry = new List<AFontItem>();
            object val;
            if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out val))
            {
                afiToTry.Add(val as AFontItem);
            }
            else
            {
                List<AElement> aeList = new List<AElement>(this.ActiveElements);
                if (m_oRichText.Count == 0)
                {
                    // With empty text, the body's font is tried as well. The body is added to a
                    // copy, not the list returned by ActiveElements.
                    aeList.Add(this.m_oRichText.Body);
                }
                foreach (AElement ae in aeList)
                {
                    afiToTry.Add(ae.FontItem);
                }
            }

            // Determine language flags to use when looking for a new font if the language changed
            FontLanguageEnu flags = default(FontLanguageEnu);
            switch (pLanguage)
            {
                case LanguageID.Japanese:
                    flags = FontLanguageEnu.Japanese;
                    break;

                case LanguageID.Korean:
                    flags = FontLanguageEnu.Korean;
                    break;

                case LanguageID.PRC_Chinese:
                    flags = FontLanguageEnu.ChsChinese;
                    break;

                case LanguageID.Taiwan_Chinese:
                    flags = FontLanguageEnu.ChtChinese;
                    break;
            }

            IFontCache cache = PDFFactory.Worker.GetFontCache();
            foreach (AFontItem fontInUse in afiToTry)
            {
                AFontItem found;
                if (fontInUse != null && cache.TryFindFont(fontInUse, flags, out found))
                {
                    // The first font found that is not a symbol font is applied. Candidates that
                    // are null or not found are skipped.
                    if (!found.IsSymbol)
                    {
                        this.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, found);
                        return;
                    }
                }
            }
        }

        public void BeforeAnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation)
        {
            // For the edited non-widget annotation, the flat text of the editor is copied into the
            // annotation's contents before the update.
            if (this.Enabled && Object.ReferenceEquals(this.RichText.Host, pAnnotation) &&
                !(pAnnotation is DradeZa.Annotations.AnnotationWidget))
            {
                var markup = pAnnotation as DradeZa.Annotations.AnnotationMarkup;
                if (markup != null)
                {
                    markup.UpdateContentsFromRichText(this.RichText.GetFlatText());
                }
                else
                {
                    pAnnotation.Contents = this.RichText.GetFlatText();
                }
            }
        }

        public void AnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation)
        {
            if (this.Enabled && Object.ReferenceEquals(this.RichText.Host, pAnnotation))
            {
                // just keep in synch with the PDF document
                if (pAnnotation is DradeZa.Annotations.AnnotationWidget)
                {
                    var f1 = (pAnnotation as DradeZa.Annotations.AnnotationWidget).FormField as DradeZa.Forms.AcroFormFieldText;
                    if (f1 != null) this.RichText = f1.RichText;
                    var f2 = (pAnnotation as DradeZa.Annotations.AnnotationWidget).FormField as DradeZa.Forms.AcroFormFieldChoiceComboBox;
                    if (f2 != null) this.RichText = f2.RichText;
                }
                else if (pAnnotation is DradeZa.Annotations.AnnotationMarkup)
                    this.RichText = (pAnnotation as DradeZa.Annotations.AnnotationMarkup).RichText;

                this.RichTextContainer.InvalidateRichText(false);
            }
        }

        #endregion

        #region Transform methods
        void ITextEditor.SetTextColor(BBColor pColor)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
        }

        void ITextEditor.SetFont(AFontItem pFontItem)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.Font, pFontItem);
        }

        void ITextEditor.SetFontStyle(FontStyleEnu pFontStyle)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, pFontStyle);
        }

        void ITextEditor.SetFontSize(float pFontSize)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, pFontSize);
        }

        void ITextEditor.SetFontUnderline(bool pUnderline)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, pUnderline);
        }

        void ITextEditor.SetFontStrikeThrough(bool pStrikeThrough)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, pStrikeThrough);
        }

        void ITextEditor.SetSubscript(bool pSubscript)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.Subscript, pSubscript);
        }

        void ITextEditor.SetSuperscript(bool pSuperscript)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.Superscript, pSuperscript);
        }

        void ITextEditor.SetJustification(HorizontalAlignmentEnum pJustification)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, pJustification);
        }

        void ITextEditor.SetLineHeight(float pLineHeight)
        {
            SetStyle(PDFRichText.RichTextStyleSetEnu.InterlineSpace, pLineHeight);
        }

        BBRectangle ITextEditor.ScreenBounds
        {
            get { return m_oContainer.ScreenBounds.ToBB(); }
        }

        IntPtr ITextEditor.Handle
        {
            get { return m_oContainer.Handle; }
        }

        bool ITextEditor.IsFocused
        {
            get { return m_oContainer.Focused; }
        }

        int ITextEditor.CharacterCount
        {
            get { return this.RichText.Count; }
        }

        Char ITextEditor.GetChar(int pIndex)
        {
            return this.RichText[pIndex].Char;
        }

        BBPoint ITextEditor.GetScreenPoint(BBPoint pPDFPoint)
        {
            return m_oContainer.GetScreenPoint(pPDFPoint.ToGDI()).ToBB();
        }

        BBPointF[] ITextEditor.GetCursorPoints(bool pAllowUpdating)
        {
            return GetCursor(pAllowUpdating);
        }

        bool ITextEditor.TrimExtraText()
        {
            return RichTextRenderer.TrimExtraText();
        }

        void ITextEditor.FocusJump()
        {
            m_oContainer.FocusJump();
        }

        bool ITextEditor.InsertText(string pText, uint pTextLength, int pStart, ref int pEnd, int pOldEnd)
        {
            bool replacingStyles = false;
            if (StyleQueue.Count > 0)
            {
                //most general way to do this...
                AElement element = null;
                if (this.RichText.Count == 0 && this.RichText.Body.Children.Count == 0)
                {
                    element = this.RichText.Body;
                    element.AddTextElement();
                }
                else if (pStart >= this.RichText.Count)
                {
                    element = this.RichText.AddSpan();
                }
                else
                {
                    RTChar rtc = this.RichText[pStart];
                    element = rtc.Parent.InsertSpanBefore(rtc);
                }

                if (element != null)
                {
                    // Add in new rich text with the new styles
                    RTChar rtc = ((TextElement)element.Children[0]).Add(pText[pText.Length - 1]);
                    this.RichText.InsertUnsafe(pStart + (pEnd - pStart), rtc, false);
                    foreach (RichTextStyleItem style in StyleQueue)
                        style.ApplyStyle(element);
                    
                    // pTextLength is the length reported by the caller, so the string is cut to
                    // that length minus the styled last character.
                    pText = pText.Substring(0, (int)pTextLength - 1);
                    ClearStyleQueue();
                    replacingStyles = true;
                }
            }
            
            //handle existing highlighted text as well
            this.RichText.Insert(pStart + (pEnd - pStart), pText, false);
            // The new text is inserted at pEnd before the old range is deleted, so the indices
            // before pEnd stay valid for the Delete call. Afterwards pEnd equals pStart, the
            // collapsed end reported back to the caller.
            if (pStart != pEnd)
            {
                this.RichText.Delete(pStart, pEnd - pStart, false);
                pEnd = pStart;
            }

            // The change is tagged as coming from the text services framework, so listeners can
            // tell input-method edits from keyboard ones.
            this.RichText.DoTextChanged(PDFRichText.TextChangeSourceEnu.TSF, pStart, pStart + (int)pTextLength,
                    pOldEnd);

            SetDirty();
            return replacingStyles;
        }
        #endregion
    }
}
