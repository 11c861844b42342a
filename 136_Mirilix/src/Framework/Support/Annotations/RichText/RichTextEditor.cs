/*
 * Implements a caret-based rich text editor over a PDFRichText. It turns mouse and keyboard
 * events, clipboard and context-menu commands, and TSF text-store callbacks into edits, caret
 * moves and selection changes, and it paints the selection, spelling zigzags and TSF display
 * attributes. Text positions are indices between characters: the caret is myCursorPos and the
 * selection anchor is mySelStart, with -1 meaning no anchor. Layout questions go to a
 * DeviceRTRenderer's word-wrapped lines, and that renderer is created only when RichText is set,
 * so most members need RichText assigned first. Edits push an XML snapshot onto an undo stack
 * before changing text, and styles chosen with nothing selected wait in a queue until the next
 * inserted character.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Drawing;
using DradeZa.Util;
using RichTextCopyItem = DradeZa.Util.RichTextCopyItem;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Framework.Support.TSF;
using ITextEditor = Mirilix.Framework.Support.TSF.ITextEditor;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Utilities.Interop;
using System.Timers;
using DradeZa.Dependencies;
using DradeZa.Forms;
using Mirilix.Core.Utilities.Interop;
using FontStyleEnu = DradeZa.Fonts.Type1.Standard14.Standard14.FontStyleEnu;

namespace Mirilix.Framework.Support.Annotations.RichText
{
    /// <summary>
    /// Class that manages all richtext editing
    /// </summary>
    public class RichTextEditor : ITextEditor
    {
        #region EventHandling

        /// <summary>
        /// Delegate
        /// </summary>
        public delegate void RichTextHandler();

        /// <summary>
        /// Called anytime the style changes
        /// </summary>
        public event Action RefreshRequested
        {
            // Shares the myStyleQueueChanged delegate, which is invoked when a non-empty style
            // queue is cleared and whenever UpdateActiveElements replaces the set of active
            // elements.
            add
            {
                myStyleQueueChanged += value;
            }
            remove
            {
                myStyleQueueChanged -= value;
            }
        }

        /// <summary>
        /// Called when the editor is forced to unregister
        /// </summary>
        public event RichTextHandler OnForceUnregister
        {
            // The backing delegate is invoked only from ForceUnregister.
            add
            {
                myForceUnregisterHandler += value;
            }
            remove
            {
                myForceUnregisterHandler -= value;
            }
        }

        /// <summary>
        /// Delegate for transform text events
        /// </summary>
        public delegate bool TransformTextHandler(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);

        /// <summary>
        /// on text changed event
        /// </summary>
        public event PDFRichText.HandlerTextChange OnTextChanged
        {
            // Subscribers receive the bound PDFRichText's change notifications, forwarded by
            // OnRichText_TextChanged after it resets the Up/Down column.
            add
            {
                myChangedHandler += value;
            }
            remove
            {
                myChangedHandler -= value;
            }
        }

        /// <summary>
        /// enable changed event
        /// </summary>
        public event HandlerBool OnEnabledChanged
        {
            // Invoked from the Enabled setter with the new value, and only when the value actually
            // changes.
            add
            {
                myEnabledChangedHandler += value;
            }
            remove
            {
                myEnabledChangedHandler -= value;
            }
        }
        #endregion
        #region Members

        /// <summary>
        /// Evaluates to -0.15. Callers subtract the padded font size times this value, so the
        /// underline lands 0.15 of that size past the character's Y: for a 12-point line padded to
        /// 13.8 that is 2.07 units.
        /// </summary>
        private const float SPELLING_UNDERLINE_OFFSET = 0.85f - 1f;

        /// <summary>
        /// Bold copy of the parent window's font for spelling suggestion items. It is static, so it
        /// is created on the first right-click that has suggestions and shared by every editor
        /// instance.
        /// </summary>
        private static System.Drawing.Font sBoldFont;
        /// <summary>
        /// Backing delegate for RefreshRequested.
        /// </summary>
        private Action myStyleQueueChanged;
        private RichTextHandler myForceUnregisterHandler;
        private PDFRichText.HandlerTextChange myChangedHandler;
        private HandlerBool myEnabledChangedHandler;
        /// <summary>
        /// The container supplies the layout rectangle, the lock state, text transforms, the screen
        /// mapping and repaints.
        /// </summary>
        private IRichTextEditorContainer myContainer;
        private PDFRichText myRichText;
        /// <summary>
        /// Created by the RichText setter for each newly bound text. It is null until then and
        /// again after RichText is set to null.
        /// </summary>
        private DeviceRTRenderer myRTRenderer;
        private ARTRenderer.DisplayModeEnu myDisplayMode;
        private ARTRenderer.WordWrapModeEnu myWrapMode;
        private ContextMenuStrip myContextMenuStrip;
        private bool myEnabled;
        /// <summary>
        /// Caret index, from 0 to RichText.Count inclusive. The caret sits before the character at
        /// this index.
        /// </summary>
        private int myCursorPos;
        /// <summary>
        /// At a soft wrap one index is both the end of a line and the start of the next one. True
        /// shows the caret at the start of the next line, false at the end of the earlier line.
        /// </summary>
        private bool myCursorNextLine;
        /// <summary>
        /// Selection anchor. A value of -1 means no anchor, and an anchor equal to the caret is an
        /// empty selection (see HasSelection).
        /// </summary>
        private int mySelStart;
        /// <summary>
        /// True while the selection marks TSF composition text. Paint then skips the normal
        /// highlight and PostPaint inverts that area instead.
        /// </summary>
        private bool myInterimSelection;
        /// <summary>
        /// Set by a single left click and cleared on mouse up. MouseMoveLeft extends the selection
        /// only while it is set.
        /// </summary>
        private bool myMouseDown;
        /// <summary>
        /// Remembered X used by Up and Down so that repeated vertical moves keep one column. The
        /// value -1 means unset; horizontal moves, clicks and text changes reset it.
        /// </summary>
        private float myCursorUpDownXPos;
        /// <summary>
        /// Elements that own the characters at the caret or inside the selection, kept by
        /// UpdateActiveElements. Font style and language lookups read them.
        /// </summary>
        private List<AElement> myActiveElements;
        /// <summary>
        /// Styles chosen while nothing is selected. The next character that is inserted receives
        /// them, and the queue is then cleared.
        /// </summary>
        private List<RichTextStyleItem> myStyleQueue;
        /// <summary>
        /// Caret blink timer. Its Elapsed event toggles myCursorOn.
        /// </summary>
        private System.Timers.Timer myTimer;
        /// <summary>
        /// Current caret blink phase. While a selection exists CursorToggle hides the caret no
        /// matter what this holds.
        /// </summary>
        private bool myCursorOn;
        /// <summary>
        /// False when the system reports no caret blinking. KeyDown and PostKeyPress then leave the
        /// timer off.
        /// </summary>
        private bool myCursorBlinkEnable;
        private bool myDirty;
        /// <summary>
        /// Each entry holds the full text as XML plus the caret and anchor. Undo and Redo move the
        /// current state from one stack to the other.
        /// </summary>
        private Stack<RichTextUndoItem> myUndoStack;
        private Stack<RichTextUndoItem> myRedoStack;
        /// <summary>
        /// Set right after the baseline snapshot of a newly bound text. It keeps CanUndo false
        /// until the next TakeUndoSnapshot call clears it.
        /// </summary>
        private bool myUndoRedoReset;
        /// <summary>
        /// Misspelled words with Begin and End indices, updated by the spell checker. Paint
        /// underlines them and the context menu offers suggestions for them.
        /// </summary>
        private List<Support.SpellCheck.SpellChecker.RichTextSpellingWord> mySpellingWords;
        /// <summary>
        /// Modifier state captured at the last KeyDown. KeyPress passes these flags to the
        /// container's TransformText.
        /// </summary>
        private bool myCtrl;
        private bool myShift;
        /// <summary>
        /// Taken from a shared counter when the editor is created.
        /// </summary>
        private uint myInstanceID;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pContainer"></param>
        /// <param name="pDisplayMode"></param>
        /// <param name="pWordWrapMode"></param>
        public RichTextEditor(IRichTextEditorContainer pContainer, ARTRenderer.DisplayModeEnu pDisplayMode, ARTRenderer.WordWrapModeEnu pWordWrapMode)
        {
            myContainer = pContainer;
            myRichText = null;
            myRTRenderer = null;
            myDisplayMode = pDisplayMode;
            myWrapMode = pWordWrapMode;
            myEnabled = false;
            myCursorPos = 0;
            myCursorNextLine = false;
            mySelStart = -1;
            myInterimSelection = false;
            myMouseDown = false;
            myCursorUpDownXPos = -1;

            myActiveElements = new List<AElement>();
            myStyleQueue = new List<RichTextStyleItem>();
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no
            // SynchronizingObject is set, and none is set here. The 500 ms interval is replaced by
            // the system caret blink time when Enabled turns on.
            myTimer = new System.Timers.Timer();
            myTimer.Interval = 500;
            myTimer.Elapsed += new ElapsedEventHandler(Timer_Tick);
            myCursorOn = false;
            myCursorBlinkEnable = true;
            myDirty = false;
            myUndoStack = new Stack<RichTextUndoItem>();
            myRedoStack = new Stack<RichTextUndoItem>();
            myUndoRedoReset = true;
            // Keeps the renderer's layout rectangle in step with the container's size.
            myContainer.OnResize += OnContainerRectangleChanged;
            mySpellingWords = new List<Mirilix.Framework.Support.SpellCheck.SpellChecker.RichTextSpellingWord>();
            myCtrl = false;
            myShift = false;
            // Lets ColorsUpdated recolor the context menu after a global color change.
            Redline.Core.OnColorUpdate += new DradeZa.Handler(ColorsUpdated);
            // Post-increment, so this editor takes the counter's current value and the next editor
            // gets one more.
            myInstanceID = EditTextManager.ID_COUNTER++;
        }

        public uint ID { get { return myInstanceID; } }

        /// <summary>
        /// Raises OnForceUnregister and does nothing when no one has subscribed.
        /// </summary>
        public void ForceUnregister()
        {
            if (myForceUnregisterHandler != null)
            {
                myForceUnregisterHandler();
            }
        }

        /// <summary>
        /// The menu is built on first access and reused afterwards. Per-show items are added and
        /// removed around each display.
        /// </summary>
        internal ContextMenuStrip ContextMenuStrip
        {
            get
            {
                if (myContextMenuStrip == null)
                {
                    BuildContextMenuStrip();
                }
                return myContextMenuStrip;
            }
        }

        /// <summary>
        /// The fixed item order is Undo 0, Redo 1, separator 2, Cut 3, Copy 4, Paste 5, Paste
        /// Formatted 6, Delete 7, separator 8 and Select All 9, optionally followed by a separator
        /// and Properties. MouseDownRight enables items by these indices, so any change to the
        /// order here must be mirrored there.
        /// </summary>
        private void BuildContextMenuStrip()
        {
            myContextMenuStrip = FormsUtil.BuildContextMenu();
            myContextMenuStrip.Items.Add(Properties.Resources.StrUndo, Properties.Resources.undo, OnUndo_Click);
            myContextMenuStrip.Items.Add(Properties.Resources.StrRedo, Properties.Resources.redo, OnRedo_Click);
            myContextMenuStrip.Items.Add("-");
            myContextMenuStrip.Items.Add(Properties.Resources.StrCut, Properties.Resources.cut, OnCut_Click);
            myContextMenuStrip.Items.Add(Properties.Resources.StrCopy, Properties.Resources.copy, OnCopy_Click);
            myContextMenuStrip.Items.Add(Properties.Resources.StrPaste, Properties.Resources.paste, OnPaste_Click);
            myContextMenuStrip.Items.Add(Properties.Resources.StrPasteFormatted, Properties.Resources.paste_formatting, OnPasteFormatted_Click);
            myContextMenuStrip.Items.Add(Properties.Resources.StrDelete, Properties.Resources.delete, OnDelete_Click);
            myContextMenuStrip.Items.Add("-");
            myContextMenuStrip.Items.Add(Properties.Resources.StrSelectAll, null, OnSelectAll_Click);
            if (myContainer.ShowContextMenuProperties)
            {
                myContextMenuStrip.Items.Add("-");
                myContextMenuStrip.Items.Add(Properties.Resources.StrPropertiesPlain, Properties.Resources.properties, OnTextProperties_Click);
            }
            // The Closed handler removes the spelling and reconversion items that MouseDownRight
            // inserts at the top of the menu.
            myContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(OnContextMenuStrip_Closed);
        }

        /// <summary>
        /// Does nothing until the context menu has been built.
        /// </summary>
        private void ColorsUpdated()
        {
            if (myContextMenuStrip != null)
            {
                ColorUtil.UpdateContextMenu(myContextMenuStrip);
            }
        }

        private void OnUndo_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void OnRedo_Click(object sender, EventArgs e)
        {
            Redo();
        }

        private void OnCut_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void OnCopy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void OnPaste_Click(object sender, EventArgs e)
        {
            Paste(false);
        }

        private void OnPasteFormatted_Click(object sender, EventArgs e)
        {
            Paste(true);
        }

        private void OnDelete_Click(object sender, EventArgs e)
        {
            DeleteSelection();
        }

        private void OnSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Toggles the text direction. Switching to right-to-left first applies right
        /// justification; switching back leaves the justification unchanged.
        /// </summary>
        private void OnLTR_Click(object sender, EventArgs e)
        {
            if (myRichText != null)
            {
                myDirty = true;
                bool rightToLeft = !myRichText.RightToLeft;
                if (rightToLeft)
                {
                    myRichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Right);
                }
                myRichText.RightToLeft = rightToLeft;
            }
        }

        private void OnTextProperties_Click(object sender, EventArgs e)
        {
            if (myContainer.ShowContextMenuProperties)
            {
                myContainer.ShowProperties();
            }
        }

        /// <summary>
        /// This is false right after a new text is bound, even though the undo stack already holds
        /// that text's baseline snapshot.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return !myUndoRedoReset && myUndoStack.Count > 0;
            }
        }

        public bool CanRedo
        {
            get
            {
                return myRedoStack.Count > 0;
            }
        }

        /// <summary>
        /// Swaps states. The current XML, caret and anchor go onto the redo stack, then the top
        /// undo entry is loaded and its caret and anchor are restored. Returns false when the
        /// container is locked or nothing can be undone.
        /// </summary>
        public bool Undo()
        {
            if (myContainer.Locked)
            {
                return false;
            }
            if (this.CanUndo)
            {
                // Pending TSF compositions are ended before the text is replaced wholesale.
                Redline.Core.EditTextManager.TextStore.TerminateCompositions();
                string rawXml = myRichText.SaveXML();
                RichTextUndoItem currentReq = new RichTextUndoItem(rawXml, myCursorPos, mySelStart);
                myRedoStack.Push(currentReq);
                RichTextUndoItem item = myUndoStack.Pop();
                // LoadXML replaces the whole content, so character objects and elements from
                // before the undo are no longer part of the text.
                myRichText.LoadXML(item.RawXml);
                this.UpdateCursor(item.CursorPosition, item.SelectionPosition, true);
                myContainer.InvalidateRichText(false);
                Redline.Core.RefreshDisplay();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of Undo. It checks only the redo stack and ignores myUndoRedoReset.
        /// </summary>
        public bool Redo()
        {
            if (myContainer.Locked)
            {
                return false;
            }

            if (myRedoStack.Count > 0)
            {
                Redline.Core.EditTextManager.TextStore.TerminateCompositions();
                string rawXml = myRichText.SaveXML();
                RichTextUndoItem currentReq = new RichTextUndoItem(rawXml, myCursorPos, mySelStart);
                myUndoStack.Push(currentReq);
                RichTextUndoItem item = myRedoStack.Pop();
                myRichText.LoadXML(item.RawXml);
                this.UpdateCursor(item.CursorPosition, item.SelectionPosition, true);
                myContainer.InvalidateRichText(false);
                Redline.Core.RefreshDisplay();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Callers take the snapshot before they edit, so the top of the undo stack always holds
        /// the state from just before the latest change.
        /// </summary>
        public void TakeUndoSnapshot()
        {
            TakeUndoSnapshot(true);
        }

        /// <summary>
        /// Skips the push when the top entry already has the same XML, caret and anchor, so several
        /// calls before one edit leave only one entry. The redo stack is cleared and
        /// myUndoRedoReset dropped even when the push is skipped. Passing false for pUpdate
        /// suppresses the display refresh that otherwise happens when the stack holds exactly two
        /// entries.
        /// </summary>
        private void TakeUndoSnapshot(bool pUpdate)
        {
            // Once you undo something, and start making changes the redo stack is cleared.
            myRedoStack.Clear();
            // Clearing this here is what turns CanUndo on for the baseline after the first edit of
            // a newly bound text.
            myUndoRedoReset = false;
            string xml = myRichText.SaveXML();
            RichTextUndoItem lastRet;
            if (myUndoStack.Count > 0)
            {
                lastRet = myUndoStack.Peek();
                // The caret and anchor take part in the comparison, so a moved caret over the same
                // text still counts as a new undo step.
                if (lastRet.RawXml == xml && 
                    lastRet.CursorPosition == myCursorPos && 
                    lastRet.SelectionPosition == mySelStart)
                {
                    if (pUpdate && myUndoStack.Count == 2)
                    {
                        Redline.Core.RefreshDisplay();
                    }
                    return;
                }
            }
            RichTextUndoItem item = new RichTextUndoItem(xml, myCursorPos, mySelStart);
            myUndoStack.Push(item);
            if (pUpdate && myUndoStack.Count == 2)
            {
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Passes -1 as the location to the spell checker.
        /// </summary>
        public void CheckSpelling()
        {
            this.CheckSpelling(-1);
        }

        /// <summary>
        /// Skipped while the container is locked, when the text opts out of spell checking, or when
        /// the preference turns spell checking off. Otherwise the shared spell checker is given
        /// mySpellingWords together with the text and the location.
        /// </summary>
        private void CheckSpelling(int pLocation)
        {
            if (myContainer.Locked || myRichText.DoNotSpellCheck || !APreferences.Keg.SpellingEnableSpellCheck)
            {
                return;
            }
            Support.SpellCheck.SpellChecker.RichTextSpellCheck(mySpellingWords, myRichText, pLocation);
        }

        /// <summary>
        /// Draws a zigzag under one misspelled word, line by line. The word's absolute Begin and
        /// End are shifted by each wrapped line's starting index and clamped to that line, so a
        /// word split by wrapping gets a piece on every line it touches.
        /// </summary>
        private void DrawSpellCheckUnderLines(APDFGraphics pGraphics, Support.SpellCheck.SpellChecker.RichTextSpellingWord pWord)
        {
            List<RTLine> lines = myRTRenderer.WordWrappedLines;
            int lineStart = 0;
            using (IPDFPen linePen = pGraphics.CreatePen(myContainer.SpellCheckColor, 0.5f))
            {
                for (int x = 0; x < lines.Count; ++x)
                {
                    RTLine line = lines[x];
                    int count = line.Count;

                    // Example: with lines of 5 and 6 characters and a word from 3 to 8, the first
                    // line gets 3 to 5 and the second, with lineStart 5, gets 0 to 3.
                    int start = pWord.Begin - lineStart;
                    int end = pWord.End - lineStart;
                    if (start < 0)
                    {
                        start = 0;
                    }
                    if (end >= count)
                    {
                        end = count;
                    }
                    // An empty or negative range means the word does not touch this line.
                    if (start < end)
                    {
                        float x2 = 0;
                        RTChar last = line[start];
                        // The right end is the left edge of the first character after the word, or
                        // the right edge of the line's last character when the word runs to the
                        // line end.
                        if (end < count)
                        {
                            var end1 = line[end];
                            x2 = myRTRenderer.GetCharacterPosition(end1).X;
                        }
                        else
                        {
                            // just render to the end to the last ... character
                            var end1 = line[count - 1];
                            x2 = myRTRenderer.GetCharacterPosition(end1).X + myRTRenderer.GetCharWidth(end1);
                        }

                        BBPointF pt = myRTRenderer.GetCharacterPosition(last);
                        // Padding the line's largest font by 1.15 and applying the -0.15 offset
                        // puts y at pt.Y + 2.07 for a 12-point line.
                        float paddedMaxFontSize = line.MaxFontSize * 1.15f;
                        float y = pt.Y - (paddedMaxFontSize * SPELLING_UNDERLINE_OFFSET);
                        float x1 = pt.X;

                        // The zigzag scales with the line's largest font: at 12 points each leg is
                        // 2 units across and 2 units down, and the pen is 0.5 units wide.
                        float dotLengthAndDashDistance = line.MaxFontSize / 12;

                        float dotLength = 2 * dotLengthAndDashDistance;
                        linePen.Width = .5f * dotLengthAndDashDistance;

                        using (IPDFGraphicsPath squigglePath = pGraphics.CreateGraphicsPath())
                        {
                            // Alternates down and up legs starting at x1, and the last leg may end
                            // past x2 by up to one leg length. For example x1 10, x2 15 and legs
                            // of 2 give segments 10 to 12, 12 to 14 and 14 to 16, then the loop
                            // stops at 16.
                            for (float k = x1; k < x2; )
                            {
                                squigglePath.AddLine(new BBPointF(k, y), new BBPointF(k + dotLength, y + dotLength));
                                k += dotLength;
                                if (k > x2)
                                {
                                    break;
                                }
                                squigglePath.AddLine(new BBPointF(k, y + dotLength), new BBPointF(k + dotLength, y));
                                k += dotLength;
                            }

                            pGraphics.DrawPath(linePen, squigglePath);
                        }
                    }
                    // The full line length is added, not the clamped range, so that absolute
                    // indices stay aligned for the next line.
                    lineStart += line.Count;
                }
            }
        }

        public bool CanCopy
        {
            // Both a selection and container support for copying are required.
            get { return HasSelection && myContainer.SupportCopy; }
        }

        /// <summary>
        /// Deletes the selection after a successful copy. A container without copy support makes
        /// Cut act as Delete, while a failed clipboard write leaves the text alone.
        /// </summary>
        public void Cut()
        {
            if (Copy() || !myContainer.SupportCopy)
            {
                DeleteSelection();
            }
        }

        /// <summary>
        /// Puts up to three formats into one DataObject: the library's own copy item under its type
        /// name, which formatted paste reads back, RTF when the item can produce it, and plain
        /// text.
        /// </summary>
        public bool Copy()
        {
            if (HasSelection && myContainer.SupportCopy)
            {
                DataObject dataObj = new DataObject();
                IRichTextCopyItem rti = myRichText.Copy(myCursorPos, mySelStart);
                if (rti != null)
                {
                    dataObj.SetData("DradeZa.Fonts.RichText.RichTextCopyItem", rti);

                    String rtf = rti.GetRTF();
                    if (rtf != null)
                    {
                        dataObj.SetText(rtf, TextDataFormat.Rtf);
                    }
                }
                // The plain-text form is stored whether or not the rich copy item could be
                // created.
                string copyPlainText = myRichText.CopyPlainText(myCursorPos, mySelStart, true);
                if (copyPlainText != null)
                {
                    dataObj.SetText(copyPlainText);
                }
                try
                {
                    // The second argument keeps the data on the clipboard after the application
                    // exits. An ExternalException, raised when the clipboard cannot be opened,
                    // makes Copy return false without refreshing the display.
                    Clipboard.SetDataObject(dataObj, true);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    return false;
                }
                Redline.Core.RefreshDisplay();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indicates whether clipboard data can be pasted
        /// </summary>
        public bool CanPaste
        {
            get
            {
                bool unused;
                // Only the availability result is used; the formatted flag is discarded.
                return GetCanPaste(out unused);
            }
        }

        /// <summary>
        /// Indicates whether clipboard data can be formatted
        /// </summary>
        /// <param name="pFormatted"></param>
        /// <returns></returns>
        public bool GetCanPaste(out bool pFormatted)
        {
            // Nothing can be pasted while the container is locked or when the renderer accepts no
            // more text. pFormatted is set when the text supports rich content and the clipboard
            // holds either the library's copy item or RTF; otherwise the result depends on plain
            // text alone.
            pFormatted = false;
            if (!myContainer.Locked && myRTRenderer.CanAdd)
            {
                pFormatted = myRichText.SupportRichText &&
                    (Clipboard.ContainsData("DradeZa.Fonts.RichText.RichTextCopyItem") || Clipboard.ContainsText(TextDataFormat.Rtf));
                if (!pFormatted)
                {
                    return Clipboard.ContainsText(TextDataFormat.Text);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries the library's copy item first, then RTF, then plain text. A formatted request that
        /// finds neither rich format falls through to plain text, and an RTF parse failure is
        /// reported and also falls through to plain text.
        /// </summary>
        public bool Paste(bool pFormatted)
        {
            if (!CanPaste)
            {
                return false;
            }
            // DeleteSelection takes the undo snapshot itself, so one is taken here only when
            // nothing is selected.
            if (HasSelection)
            {
                DeleteSelection();
            }
            else
            {
                TakeUndoSnapshot();
            }
            // The copy-item and RTF paths bypass the container's TransformText and
            // PostTransformText; only the plain-text path goes through them.
            if (pFormatted &&
                Clipboard.ContainsData("DradeZa.Fonts.RichText.RichTextCopyItem") &&
                myRichText.SupportRichText)
            {
                IDataObject dataObj = Clipboard.GetDataObject();
                RichTextCopyItem rtci = dataObj.GetData("DradeZa.Fonts.RichText.RichTextCopyItem") as RichTextCopyItem;
                myRichText.Paste(rtci, myCursorPos);
                this.UpdateCursor(myCursorPos + rtci.TextLength, -1, false);
                myDirty = true;
                // When TrimExtraText reports true, the caret is moved to the end of the text that
                // remains.
                if (myRTRenderer.TrimExtraText())
                {
                    this.UpdateCursor(myRichText.Count, -1, false);
                }
                this.CheckSpelling();
                return true;
            }
            // Goes through RichTextCopyItem.AddRTF. Any exception on this path is reported and the
            // method carries on to plain text.
            if (pFormatted && Clipboard.ContainsText(TextDataFormat.Rtf) && myRichText.SupportRichText)
            {
                try
                {
                    String rtf = Clipboard.GetText(TextDataFormat.Rtf);
                    RichTextCopyItem rti = new RichTextCopyItem();
                    rti.AddRTF(rtf);
                    myRichText.Paste(rti, myCursorPos);
                    this.UpdateCursor(myCursorPos + rti.TextLength, -1, false);
                    myDirty = true;
                    if (myRTRenderer.TrimExtraText())
                    {
                        this.UpdateCursor(myRichText.Count, -1, false);
                    }
                    this.CheckSpelling();
                    return true;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
            // Plain text is pasted even for a formatted request when no rich format could be used.
            if (Clipboard.ContainsText())
            {
                string text = Clipboard.GetText();
                if (text != null && text.Length > 0)
                {
                    // Line breaks become single '\r' characters, the line end this editor checks
                    // for everywhere, and tabs are removed; for example "a\tb\r\nc" becomes
                    // "ab\rc".
                    text = text.Replace("\r\n", "\r");

                    // strip all \t's.
                    int index = text.IndexOf('\t');
                    while (index >= 0)
                    {
                        text = text.Remove(index, 1);
                        index = text.IndexOf('\t');
                    }

                    // After DeleteSelection the anchor is -1, so this range normally collapses to
                    // the caret. It is still put in order because TransformText takes a start and
                    // an end.
                    int selectionStart = (mySelStart >= 0 ? mySelStart : myCursorPos);
                    int selEnd = myCursorPos;
                    if (selectionStart > selEnd)
                    {
                        int swap = selectionStart;
                        selectionStart = selEnd;
                        selEnd = swap;
                    }
                    string textOld = text;
                    // The copy item carries the styles at the caret. If TransformText hands back a
                    // different item with unchanged text, that rich result is pasted in place of
                    // the plain text.
                    IRichTextCopyItem rtci = CreateRichTextCopyItem(text);
                    IRichTextCopyItem rtciOld = rtci;
                    // When TransformText returns false nothing is inserted, yet Paste still
                    // returns true and spelling and PostTransformText still run.
                    if (myContainer.TransformText(false, false, ref text, ref rtci, ref selectionStart, ref selEnd))
                    {
                        // if there is a richtext update our paste
                        if (rtci != null &&
                            rtciOld != rtci &&
                            textOld == text)
                        {
                            myStyleQueue.Clear();
                            myRichText.Paste(rtci, myCursorPos);
                            this.UpdateCursor(myCursorPos + rtci.TextLength, -1, false);
                        }
                        else
                        {


                            int length = text.Length;
                            int start = myCursorPos;
                            int end = myCursorPos + length;
                            int x = myCursorPos;
                            // With queued styles the last character is inserted first as a styled
                            // span at the caret, and the rest is then inserted in front of it.
                            // Pasting "abc" therefore places a styled 'c' at the caret and then
                            // "ab" before it, so only 'c' carries the queued style.
                            if (myStyleQueue.Count > 0)
                            {
                                ProcessStyleQueueChanges(myCursorPos, text[length - 1], false);
                                text = text.Remove(length - 1, 1);
                            }
                            myRichText.Insert(myCursorPos, text, false);
                            // The change is reported over the full original length, including the
                            // character inserted through the style queue.
                            myRichText.DoTextChanged(start, end, x);
                            this.UpdateCursor(myCursorPos + length, -1, false);
                        }
                        myDirty = true;
                        if (myRTRenderer.TrimExtraText())
                        {
                            this.UpdateCursor(myRichText.Count, -1, false);
                        }
                    }
                    this.CheckSpelling();
                    myContainer.PostTransformText();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets the container rewrite the existing range from pStart to pStart + pLength. A
        /// different copy item with the same text replaces the range with rich content, and changed
        /// text replaces it with plain text. If the result is unchanged the method returns false
        /// and leaves the text alone. When the container declines, the range is deleted and false
        /// is returned. After a replacement the caret sits at its end.
        /// </summary>
        public bool TransformText(int pStart, int pLength)
        {
            int end = pStart + pLength;
            // The current selection, in order, is handed to the container together with the text
            // of the range.
            int y1 = (mySelStart >= 0) ? mySelStart : myCursorPos;
            int y2 = myCursorPos;
            if (y1 > y2)
            {
                int swap = y1;
                y1 = y2;
                y2 = swap;
            }
            IRichTextCopyItem rti = myRichText.Copy(pStart, end);
            IRichTextCopyItem rtiTemp = rti;
            string text = rti.GetText();
            string textOld = text;
            if (myContainer.TransformText(false, false, ref text, ref rti, ref y1, ref y2))
            {
                int pCursorPos = end;
                int textCount = 0;
                // Comparing references shows whether the container replaced the copy item, and
                // comparing text shows whether it changed the string.
                if (rtiTemp != rti && textOld == text)
                {
                    myRichText.Delete(pStart, pLength, false);
                    textCount = rti.TextLength;
                    myStyleQueue.Clear();
                    myRichText.Paste(rti, pStart, false);
                    this.UpdateCursor(pStart + rti.TextLength, -1, false);
                }
                else if (text != textOld)
                {
                    myRichText.Delete(pStart, pLength, false);
                    textCount = text.Length;
                    // As in Paste, the last character takes the queued styles and the rest of the
                    // text is inserted before it.
                    if (myStyleQueue.Count > 0)
                    {
                        ProcessStyleQueueChanges(pStart, text[textCount - 1], false);
                        text = text.Remove(textCount - 1, 1);
                    }
                    myRichText.Insert(pStart, text, false);
                }
                else
                {
                    return false;
                }
                myRichText.DoTextChanged(pStart, pStart + textCount, pCursorPos);
                this.UpdateCursor(pStart + textCount, -1, false);
                myDirty = true;

                this.CheckSpelling();
                myContainer.PostTransformText();
                return true;
            }
            // Uses Delete's default for the change notification, unlike the replacement paths
            // above, which pass false.
            myRichText.Delete(pStart, pLength);
            return false;
        }

        /// <summary>
        /// Flips the caret phase on every tick and invalidates with true, where edits pass false.
        /// </summary>
        private void Timer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            myCursorOn = !myCursorOn;
            myContainer.InvalidateRichText(true);
        }

        /// <summary>
        /// Copies the container's rectangle to the renderer and repaints. Before a text is bound
        /// there is no renderer and nothing happens.
        /// </summary>
        private void OnContainerRectangleChanged()
        {
            if (myRTRenderer != null)
            {
                myRTRenderer.RectangleF = myContainer.RectangleF;
                myContainer.InvalidateRichText(false);
            }
        }

        /// <summary>
        /// Any text change forgets the Up/Down column. The change is forwarded to subscribers first
        /// and then, unless it came from TSF, to the TSF text store, so the store is not told about
        /// edits it made itself.
        /// </summary>
        private void OnRichText_TextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            myCursorUpDownXPos = -1;
            if (myChangedHandler != null)
            {
                myChangedHandler(pArgs);
            }
            // otherwise this need to take place lower in the stack
            if (pArgs.Source != PDFRichText.TextChangeSourceEnu.TSF)
            { 
                // Passes start, old end and new end so the text store can map its own positions
                // onto the new text.
                Redline.Core.EditTextManager.TextStore.DoTextChanged(pArgs.Start, pArgs.OldEnd, pArgs.End);
            }
        }

        /// <summary>
        /// Searches from newest to oldest, so the most recently queued value of a style wins.
        /// Returns false, with pStyleObj null, when that style is not queued.
        /// </summary>
        public bool LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu pStyleEnu, out object pStyleObj)
        {
            pStyleObj = null;
            int count = myStyleQueue.Count;
            if (count > 0)
            {
                for (int i = count - 1; i >= 0; --i)
                {
                    RichTextStyleItem item = myStyleQueue[i];
                    if (item.StyleEnu == pStyleEnu)
                    {
                        pStyleObj = item.Style;
                        return true;
                    }
                }
            }
            return false;
        }

        public List<RichTextStyleItem> StyleQueue
        {
            // Returns the live list; the TSF InsertText path reads it directly.
            get { return myStyleQueue; }
        }

        public bool MarginSet
        {
            get { return myRichText.Body.MarginSet; }
        }

        public float Margin
        {
            get { return myRichText.Body.Margin; }
            // A whole-body change: the snapshot comes first, then a zero-range DoTextChanged
            // notifies listeners and the repaint shows the new margin.
            set
            {
                TakeUndoSnapshot();
                myDirty = true;
                myRichText.Body.Margin = value;
                myRichText.DoTextChanged(0, 0, 0);
                myContainer.InvalidateRichText(false);
            }
        }
        /// <summary>
        /// Sets the style. This is generally called from Javascript/TSF
        /// </summary>
        /// <param name="pStyle"></param>
        /// <param name="pStyleObj"></param>
        public void SetStyle(PDFRichText.RichTextStyleSetEnu pStyle, object pStyleObj)
        {
            if (myContainer.Locked)
            {
                return;
            }
            // True when the whole text is empty rather than when nothing is selected. Empty text
            // is then styled directly over the range 0 to 0 instead of being queued, except for
            // justification and line height, which find no active line and are queued.
            bool selectionEmpty = (myRichText.Count == 0);
            int selStart = mySelStart;
            int selEnd = myCursorPos;
            if (selectionEmpty)
            {
                selStart = 0;
            }
            // The anchor may lie after the caret, so the two ends are put in order before use.
            if (selStart > selEnd)
            {
                int swap = selStart;
                selStart = selEnd;
                selEnd = swap;
            }
            bool needToUpdateSelectionRange = false;
            // Paragraph-level styles widen the range to whole wrapped lines touched by the caret
            // or selection. The end becomes the index of the last line's final character, which
            // leaves that character out, except at the end of the text, where Count is used so the
            // final character is included.
            if (pStyle == PDFRichText.RichTextStyleSetEnu.Justification || 
                pStyle == PDFRichText.RichTextStyleSetEnu.LineHeight)
            {
                List<RTLine> lines = this.ActiveLines;
                if (lines.Count > 0)
                {
                    RTLine first = lines[0];
                    RTLine last = lines[lines.Count - 1];
                    selStart = myRichText.IndexOf(first[0]);
                    selEnd = myRichText.IndexOf(last[last.Count - 1]);
                    if (selEnd == myRichText.Count - 1)
                    {
                        selEnd = myRichText.Count;
                    }
                }
                else
                {
                    // No active line, for example a caret after a final '\r', sends the style to
                    // the queue.
                    needToUpdateSelectionRange = true;
                }
            }
            // A range counts when the anchor is set and differs from the caret; failing that, only
            // empty text is styled directly. With text present and no selection, such as caret 5
            // with anchor -1, the style is queued.
            bool validSelectionSafe = (selStart >= 0 && selStart != selEnd ? true : selectionEmpty);
            if (validSelectionSafe == false || needToUpdateSelectionRange == true)
            {
                // An existing queue entry with the same comparer and setter is replaced. Subscript
                // and superscript replace each other so that only one of the two stays queued. Any
                // other style is appended.
                RichTextStyleItem item = myRichText.GetRichTextStyleItem(pStyle, pStyleObj);
                for (int i = 0; i < myStyleQueue.Count; ++i)
                {
                    RichTextStyleItem queue = myStyleQueue[i];
                    if (queue.Comparer == item.Comparer && queue.Setter == item.Setter)
                    {
                        myStyleQueue[i] = item;
                        return;
                    }
                    // if we have sup and sub selected
                    if (
                        (queue.StyleEnu == PDFRichText.RichTextStyleSetEnu.Subscript && pStyle == PDFRichText.RichTextStyleSetEnu.Superscript) ||
                        (queue.StyleEnu == PDFRichText.RichTextStyleSetEnu.Superscript && pStyle == PDFRichText.RichTextStyleSetEnu.Subscript))
                    {
                        // This branch refreshes the display, while an exact replacement above
                        // returns without a refresh.
                        myStyleQueue[i] = item;
                        Redline.Core.RefreshDisplay();
                        return;
                    }

                }
                myStyleQueue.Add(item);
            }
            else
            {
                // The snapshot is taken without a refresh because both outcomes below refresh
                // anyway.
                TakeUndoSnapshot(false);
                // When SetStyle on the rich text returns false, nothing is marked dirty and only
                // the display is refreshed.
                if (selStart >= 0 && myRichText.SetStyle(pStyle, pStyleObj, selStart, selEnd))
                {
                    myDirty = true;
                    this.UpdateActiveElements();
                    myContainer.InvalidateRichText(false);
                    Redline.Core.RefreshDisplay();
                }
                else
                {
                    Redline.Core.RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Clears the queue and raises RefreshRequested, but only if the queue held something, so
        /// repeated calls on an empty queue raise nothing.
        /// </summary>
        private void StyleQueueChanged()
        {
            if (myStyleQueue.Count > 0)
            {
                myStyleQueue.Clear();
                if (this.myStyleQueueChanged != null)
                {
                    this.myStyleQueueChanged();
                }
            }
        }

        /// <summary>
        /// Inserts one character at pInsertPos. Without queued styles it is a plain insert, with an
        /// undo snapshot only before a space, so that typing groups into word-sized undo steps.
        /// With queued styles the character goes into a new span created at that position, and
        /// every queued style is applied to the span. Returns false and keeps the queue when the
        /// container is locked or the renderer accepts no more text; otherwise the queue is
        /// cleared.
        /// </summary>
        internal bool ProcessStyleQueueChanges(int pInsertPos, char pChar, bool pDoTextChangedEvent)
        {
            if (myContainer.Locked)
            {
                return false;
            }

            if (!myRTRenderer.CanAdd)
            {
                return false;
            }

            myDirty = true;
            int count = myStyleQueue.Count;
            if (count == 0)
            {
                // Only spaces start a new undo step; other typed characters join the current one.
                if (pChar == ' ')
                {
                    TakeUndoSnapshot();
                }
                myRichText.Insert(pInsertPos, pChar, pDoTextChangedEvent);
                this.CheckSpelling(pInsertPos);
            }
            else
            {
                TakeUndoSnapshot();
                AElement textElement = null;
                // The new span comes from one of three places: the body itself receives a text
                // element when the text has no content at all, a span is appended when the
                // position is at or past the end, and otherwise a span is inserted before the
                // character currently at the position.
                if (myRichText.Count == 0 && myRichText.Body.Children.Count == 0)
                {
                    textElement = myRichText.Body;
                    textElement.AddTextElement();
                }
                else if (pInsertPos >= myRichText.Count)
                {
                    textElement = myRichText.AddSpan();
                }
                else
                {
                    RTChar rtchar = myRichText[pInsertPos];
                    TextElement bodyText = rtchar.Parent;
                    textElement = bodyText.InsertSpanBefore(rtchar);
                }
                if (textElement != null)
                {
                    // The character goes into the new element's first child. InsertUnsafe then
                    // places that same character object at the matching index of the rich text's
                    // character list.
                    TextElement parentElement = textElement.Children[0] as TextElement;
                    RTChar newRTChar = parentElement.Add(pChar);
                    myRichText.InsertUnsafe(pInsertPos, newRTChar, false);

                    // Styles are applied to the span, not to the single character, in queue order,
                    // so a later entry of the same kind applies last.
                    foreach (RichTextStyleItem item in myStyleQueue)
                    {
                        item.ApplyStyle(textElement);
                    }
                    if (pDoTextChangedEvent)
                    {
                        myRichText.DoTextChanged(pInsertPos, pInsertPos + 1, pInsertPos);
                    }

                    this.UpdateActiveElements();
                    myContainer.InvalidateRichText(false);
                }

                this.CheckSpelling();
            }
            // Reached on both paths, so a successful insert always consumes the queue.
            myStyleQueue.Clear();
            return true;
        }

        /// <summary>
        /// Controls the cursor that is seen visually when text property tool visual adorner is updating
        /// </summary>
        public bool Enabled
        {
            get { return myEnabled; }
            // Enabling shows the caret at once and blinks it at the system caret blink time;
            // disabling only stops the timer. The enabled-changed event fires before the word wrap
            // and repaint that follow enabling.
            set
            {
                if (myEnabled != value)
                {
                    myEnabled = value;
                    myCursorOn = myEnabled;
                    if (myEnabled)
                    {
                        // Values of zero or below turn blinking off. That covers 0 from a failed
                        // call and the Win32 INFINITE value for a caret that does not blink, which
                        // the int cast turns into -1.
                        int blink = (int)User32.GetCaretBlinkTime();
                        myCursorBlinkEnable = blink > 0;
                        if (myCursorBlinkEnable)
                        {
                            myTimer.Interval = (double)blink;
                            myTimer.Enabled = true;
                        }
                        else
                        {
                            myTimer.Enabled = false;
                        }
                    }
                    else
                    {
                        myTimer.Enabled = false;
                    }
                    if (myEnabledChangedHandler != null)
                    {
                        myEnabledChangedHandler(myEnabled);
                    }
                    // Enabling forces a fresh word wrap so that caret and selection geometry use
                    // current lines.
                    if (myEnabled && myRTRenderer != null)
                    {
                        myRTRenderer.ForceWordWrap();
                    }
                    if (myEnabled)
                    {
                        myContainer.InvalidateRichText(false);
                    }
                }
            }
        }

        public ARTRenderer RichTextRenderer
        {
            get { return myRTRenderer; }
        }

        public PDFRichText RichText
        {
            get { return myRichText; }
            // Rebinds the editor to another text object. Setting the same object does nothing, and
            // setting null drops the renderer and clears the dirty flag.
            set
            {
                // The old text's change handler is removed before anything else is rebound.
                if (myRichText != null && myRichText != value)
                {
                    myRichText.OnTextChanged -= OnRichText_TextChanged;
                }
                if (myRichText != value)
                {
                    // Spelling results belong to the previous text, so they are cleared for every
                    // change of object.
                    mySpellingWords.Clear();
                    if (value != null)
                    {
                        // Edits are carried over only between two objects of the same host, by
                        // loading the old text's XML into the new one. A different host, or no
                        // previous text, starts a fresh undo baseline instead.
                        bool diffHost = false;
                        if (myRichText != null && value != null && myRichText.Host != value.Host)
                        {
                            diffHost = true;
                        }
                        string xml = null;
                        if (myRichText != null && !diffHost)
                        {
                            xml = myRichText.SaveXML();
                        }
                        myRichText = value;
                        // The TSF input language chooses the CJK type passed to MigrateToUnicode.
                        // Any other language passes Unknown.
                        LanguageID regLang = Redline.Core.EditTextManager.TextStore.Language;
                        CJKTypeEnum cjkType = CJKTypeEnum.Unknown;
                        switch (regLang)
                        {
                            case LanguageID.Japanese:
                                cjkType = CJKTypeEnum.Japanese;
                                break;
                            case LanguageID.Korean:
                                cjkType = CJKTypeEnum.Korean;
                                break;
                            case LanguageID.ChineseSimplified:
                                cjkType = CJKTypeEnum.ChineseSimplified;
                                break;
                            case LanguageID.ChineseTraditional:
                                cjkType = CJKTypeEnum.ChineseTraditional;
                                break;
                        }
                        myRichText.MigrateToUnicode(cjkType);
                        // Texts whose document is a temporary remote copy receive neither the
                        // carried-over XML nor a baseline snapshot.
                        if (!myRichText.Host.Document.IsTempRemote)
                        {
                            if (xml != null)
                            {
                                myRichText.LoadXML(xml);
                            }
                            else
                            {
                                // The baseline is set up by clearing the dirty flag, pushing one
                                // snapshot and then setting myUndoRedoReset, so CanUndo stays
                                // false until the next snapshot. The undo stacks themselves are
                                // not cleared here.
                                myDirty = false;
                                this.TakeUndoSnapshot();
                                myUndoRedoReset = true;
                            }
                        }
                        this.CheckSpelling();
                        // The handler is attached after MigrateToUnicode and LoadXML, so any
                        // change they raise through OnTextChanged does not reach
                        // OnRichText_TextChanged. The renderer is built last, for the new text and
                        // the container's current rectangle.
                        myRichText.OnTextChanged += OnRichText_TextChanged;
                        myRTRenderer = new DeviceRTRenderer(myRichText, myContainer.RectangleF, myDisplayMode, myWrapMode);
                    }
                    else
                    {
                        myRichText = null;
                        myRTRenderer = null;
                        myDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the caret, selection, active elements, style queue and both undo stacks. The
        /// bound text, the dirty flag and myUndoRedoReset stay as they are.
        /// </summary>
        public void Reset()
        {
            myCursorOn = false;
            myActiveElements.Clear();
            myContainer.InvalidateRichText(false);
            myUndoStack.Clear();
            myRedoStack.Clear();
            myCursorPos = 0;
            myCursorNextLine = false;
            mySelStart = -1;
            myMouseDown = false;
            myCursorUpDownXPos = -1;
            myStyleQueue.Clear();
        }

        /// <summary>
        /// Contains all the elements active within this richtext editor
        /// </summary>
        public List<AElement> ActiveElements
        {
            get { return myActiveElements; }
        }

        /// <summary>
        /// List of wordwrapped lines active within this editor
        /// </summary>
        public List<RTLine> ActiveLines
        {
            // Without a selection, returns the wrapped line that holds the character at the caret;
            // for a caret at the end it returns the line that holds the last character, and a
            // caret right after a final '\r' yields no line. With a selection, returns each
            // distinct line touching a character in the range, in text order.
            get
            {
                List<RTLine> lines = new List<RTLine>();
                List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
                if (!this.HasSelection)
                {
                    int richTextCount = myRichText.Count;
                    if (myCursorPos < richTextCount)
                    {
                        RTChar active = myRichText[myCursorPos];
                        foreach (RTLine line in wordWrapList)
                        {
                            if (line.Contains(active))
                            {
                                lines.Add(line);
                                break;
                            }
                        }
                    }
                    else if (myCursorPos == richTextCount &&
                             myCursorPos > 0)
                    {
                        // check one off of that
                        int active1 = myCursorPos - 1;
                        // The character before the caret stands in for a caret at the end of the
                        // text.
                        RTChar rTChar = myRichText[active1];
                        if (rTChar.Char != '\r')
                        {
                            foreach (RTLine item in wordWrapList)
                            {
                                if (item.Contains(rTChar))
                                {
                                    lines.Add(item);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                { 
                    // find all the lines from myCursorPos to mySelStart
                    int min = mySelStart;
                    int max = myCursorPos;
                    if (min > max)
                    {
                        int swap = min;
                        min = max;
                        max = swap;
                    }
                    
                    // Every selected character is looked up in every line, so the cost grows with
                    // selection length times line count.
                    for (int i = min; i < max; ++i)
                    {
                        RTChar selected = myRichText[i];
                        foreach (RTLine item in wordWrapList)
                        {
                            if (item.Contains(selected))
                            {
                                if (lines.Contains(item))
                                {
                                    break;
                                }
                                lines.Add(item);
                                break;
                            }
                        }
                    }
                }
                return lines;
            }
        }

        public BBSizeF GetPreferredSize(ARTRenderer.WordWrapModeEnu pWordWrapMode)
        {
            return this.GetPreferredSize(pWordWrapMode, true);
        }

        /// <summary>
        /// The overload without the flag drops trailing whitespace.
        /// </summary>
        public BBSizeF GetPreferredSize(ARTRenderer.WordWrapModeEnu pWordWrapMode, bool pDropTrailingWhitespace)
        {
            if (myRTRenderer != null)
            {
                return myRTRenderer.GetPreferredSize(pWordWrapMode, pDropTrailingWhitespace);
            }
            // Without a renderer, that is with no text bound, the size is empty.
            return BBSizeF.Empty;
        }

        public bool Dirty
        {
            get { return myDirty; }
        }

        public void SetDirty()
        {
            myDirty = true;
        }

        public void ClearDirty()
        {
            myDirty = false;
        }

        public bool CursorToggle
        {
            // The caret is hidden whenever a selection exists; otherwise it follows the blink
            // phase.
            get
            {
                if (this.HasSelection)
                {
                    return false;
                }
                return myCursorOn;
            }
        }

        public IRichTextEditorContainer RichTextContainer
        {
            get
            {
                return myContainer;
            }
        }

        /// <summary>
        /// Inserts a string at the caret, replacing any selection, after offering it to the
        /// container's TransformText as Paste does. With queued styles the first character, not the
        /// last as in Paste, goes through ProcessStyleQueueChanges and the rest follows it: "abc"
        /// gives a styled 'a' at the caret and plain "bc" after it. The caret ends at the old caret
        /// plus the transformed length.
        /// </summary>
        public void InsertText(string pText)
        {
            if (myContainer.Locked)
            {
                return;
            }
            if (this.HasSelection)
            {
                this.DeleteSelection();
            }
            string text = pText;
            // After DeleteSelection this range normally collapses to the caret.
            int y1 = (mySelStart >= 0) ? mySelStart : myCursorPos;
            int y2 = myCursorPos;
            if (y1 > y2)
            {
                int swap = y1;
                y1 = y2;
                y2 = swap;
            }
            string textOld = text;
            IRichTextCopyItem rtci = CreateRichTextCopyItem(text);
            IRichTextCopyItem rtciOld = rtci;
            if (myContainer.TransformText(false, false, ref text, ref rtci, ref y1, ref y2))
            {
                // if there is a richtext update
                if (rtci != null &&
                    rtciOld != rtci &&
                    textOld == text)
                {
                    myStyleQueue.Clear();
                    myRichText.Paste(rtci, myCursorPos);
                    this.UpdateCursor(myCursorPos + rtci.TextLength, -1, false);
                }
                else
                {
                    int length = text.Length;
                    int selection = myCursorPos;
                    int forEnd = length + selection;
                    // ProcessStyleQueueChanges snapshots again, but nothing changes in between, so
                    // that call finds the same XML, caret and anchor on top of the stack and
                    // pushes nothing.
                    this.TakeUndoSnapshot();

                    int start = selection;
                    int end = start + text.Length;
                    int x = selection;
                    if (myStyleQueue.Count > 0)
                    {
                        ProcessStyleQueueChanges(selection, text[0], false);
                        text = text.Remove(0, 1);
                        ++selection;
                    }
                    myRichText.Insert(selection, text, false);

                    myRichText.DoTextChanged(start, end, x);
                    myDirty = true;
                    // forEnd was computed before the first character was taken out, so it covers
                    // the whole string.
                    this.UpdateCursor(forEnd, -1, false);
                }
                // Trimming is checked on both the rich and the plain path.
                if (myRTRenderer.TrimExtraText())
                {
                    this.UpdateCursor(myRichText.Count, -1, false);
                }
            }
            this.CheckSpelling();
            myContainer.PostTransformText();
        }

        public int CursorPos
        {
            get { return myCursorPos; }
        }

        public bool CursorOnNextLine
        {
            // Read together with CursorPos to place the caret at a soft wrap.
            get { return myCursorNextLine; }
        }

        public int SelectionPos
        {
            get { return mySelStart; }
        }

        /// <summary>
        /// True while the selection marks TSF composition text.
        /// </summary>
        public bool IsInterimSelection
        {
            get { return myInterimSelection; }
        }


        /// <summary>
        /// A click inside the text area collapses the selection to the clicked position, with caret
        /// and anchor both set to it, drops queued styles and the Up/Down column, and shows the
        /// caret. A single click starts a drag that MouseMoveLeft extends from this anchor, a
        /// double click selects the word, and further clicks change nothing more. A click outside
        /// keeps the caret and removes the selection.
        /// </summary>
        public void MouseDownLeft(MouseEventArgs e)
        {
            if (myContainer.RectangleF.Contains(e.Location.ToBB()))
            {
                bool cursorNextLine;
                int pos = this.GetCursorPositionFromPoint(e.Location, out cursorNextLine);
                this.UpdateCursor(pos, pos, cursorNextLine, true);
                this.StyleQueueChanged();
                myCursorUpDownXPos = -1;
                myCursorOn = true;
                switch (e.Clicks)
                {
                    case 1:
                        myMouseDown = true;
                        myContainer.InvalidateRichText(false);
                        break;
                    case 2:
                        this.SelectWordFromPosition();
                        return;
                    default:
                        return;
                }
            }
            else
            {
                // A click outside the text rectangle keeps the caret and drops the anchor.
                this.UpdateCursor(myCursorPos, -1, true);
            }
        }

        /// <summary>
        /// Moves the caret only when the click is inside and nothing is selected, so a right-click
        /// keeps an existing selection for Cut and Copy. The fixed items are enabled by index
        /// before any per-show items are inserted at the top, and menu.Tag then records how many
        /// were inserted so the Closed handler can remove them.
        /// </summary>
        public void MouseDownRight(MouseEventArgs e)
        {
            bool hasSelection = this.HasSelection;
            BBRectangleF rect = myContainer.RectangleF;
            bool cursorNextLine;
            if (rect.Contains(e.Location.ToBB()) && !hasSelection)
            {
                var pos = this.GetCursorPositionFromPoint(e.Location, out cursorNextLine);
                this.UpdateCursor(pos, pos, cursorNextLine, true);
                this.StyleQueueChanged();
                myCursorUpDownXPos = -1;
                myCursorOn = true;
            }
            ContextMenuStrip menu = this.ContextMenuStrip;
            bool formattedClipboard;
            bool canPaste = this.GetCanPaste(out formattedClipboard);
            // Indices 0, 1, 3, 4, 5, 6 and 7 are Undo, Redo, Cut, Copy, Paste, Paste Formatted and
            // Delete as built in BuildContextMenuStrip.
            menu.Items[0].Enabled = this.CanUndo && !myContainer.Locked;
            menu.Items[1].Enabled = this.CanRedo && !myContainer.Locked;
            menu.Items[3].Enabled = hasSelection && !myContainer.Locked;
            menu.Items[4].Enabled = hasSelection;
            // Copy is hidden rather than disabled when the container does not support copying.
            menu.Items[4].Visible = myContainer.SupportCopy;
            menu.Items[5].Enabled = canPaste;
            menu.Items[6].Enabled = formattedClipboard;
            menu.Items[7].Enabled = hasSelection && !myContainer.Locked;

            int count = 0;
            if (mySpellingWords.Count > 0)
            {
                // The bold font is built once from the parent window's font and reused for every
                // later menu.
                if (sBoldFont == null)
                {
                    sBoldFont = new System.Drawing.Font(((Control)Redline.Core.ParentWindow).Font, System.Drawing.FontStyle.Bold);
                }
                foreach (SpellChecker.RichTextSpellingWord word in mySpellingWords)
                {
                    // The caret matches a word from Begin to End inclusive, so a caret right after
                    // the word still offers suggestions. Only the first matching word is used.
                    if (myCursorPos >= word.Begin && myCursorPos <= word.End)
                    {
                        string[] suggestions = Redline.Core.SpellManager.Checker.GetSuggestions(word.Word);
                        // A word without suggestions ends the search with nothing inserted and
                        // count left at 0.
                        if (suggestions == null || suggestions.Length <= 0) { break; }
                        for (int i = 0, iEnd = suggestions.Length; i < iEnd; ++i)
                        {
                            var item = new ToolStripMenuItem(suggestions[i]);
                            item.Font = sBoldFont;
                            item.Tag = word;
                            item.Click += OnSpellingReplace_Click;
                            menu.Items.Insert(i, item);
                        }
                        // From the top the menu now holds n suggestions, a separator, Add to
                        // dictionary and another separator, so count becomes n + 3; for example 2
                        // suggestions give 5 inserted items.
                        count = suggestions.Length;

                        menu.Items.Insert(count++, new ToolStripSeparator());

                        var item2 = new ToolStripMenuItem(string.Format(Properties.Resources.StrAddToDictionary, word.Word));
                        item2.Tag = word;
                        item2.Click += OnSpellingAdd_Click;
                        menu.Items.Insert(count++, item2);
                        menu.Items.Insert(count++, new ToolStripSeparator());
                        break;
                    }
                }
            }
            // Reconversion items from the input method
            {
                // Input-method reconversion items go after any spelling items and are followed by
                // one separator. For example 2 suggestions and 1 reconversion item make menu.Tag
                // 7.
                RichTextStore.Reconverter reconverter = Redline.Core.EditTextManager.TextStore.GetReconverter(5);
                if (reconverter != null)
                {
                    List<ToolStripMenuItem> items = reconverter.CreateMenuItems(menu);
                    int menuCount = items.Count;
                    if (menuCount > 0)
                    {
                        for (int i = 0; i < menuCount; ++i)
                        {
                            menu.Items.Insert(i + count, items[i]);
                        }
                        count += menuCount;
                        menu.Items.Insert(count++, new ToolStripSeparator());
                    }
                }
            }

            // The Closed handler reads this count to know how many items to remove.
            menu.Tag = count;
            Point pt = myContainer.GetScreenPoint(e.Location);
            menu.Show(pt);
        }

        /// <summary>
        /// Replaces the word's range with the clicked suggestion's text in a single undo step and
        /// leaves the caret after it.
        /// </summary>
        private void OnSpellingReplace_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            Support.SpellCheck.SpellChecker.RichTextSpellingWord word = item.Tag as Support.SpellCheck.SpellChecker.RichTextSpellingWord;

            TakeUndoSnapshot();

            // Do the replacement
            myRichText.Delete(word.Begin, word.End - word.Begin, false);
            myRichText.Insert(word.Begin, item.Text);
            this.UpdateCursor(word.Begin + item.Text.Length, -1, false);
            myDirty = true;
            if (myRTRenderer.TrimExtraText())
            {
                this.UpdateCursor(myRichText.Count, -1, false);
            }
            this.CheckSpelling();

            // Redraw
            myContainer.InvalidateRichText(false);
        }

        /// <summary>
        /// Adds the word to the custom dictionary and removes it from the local list, so its
        /// underline is gone on the next repaint without running a new check.
        /// </summary>
        private void OnSpellingAdd_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            Support.SpellCheck.SpellChecker.RichTextSpellingWord word = item.Tag as Support.SpellCheck.SpellChecker.RichTextSpellingWord;

            Redline.Core.SpellManager.Checker.AddCustomWord(word.Word);

            mySpellingWords.Remove(word);

            // Redraw
            myContainer.InvalidateRichText(false);
        }

        /// <summary>
        /// Removes the items counted in Tag, always at index 0, because each removal shifts the
        /// remaining items up.
        /// </summary>
        private void OnContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            int count = (int)myContextMenuStrip.Tag;
            for (int i = 0; i < count; ++i)
            {
                myContextMenuStrip.Items.RemoveAt(0);
            }

            // Forces a full garbage collection and waits for pending finalizers after each close
            // of the menu.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        public void MouseUpLeft(MouseEventArgs e)
        {
            myMouseDown = false;
        }

        /// <summary>
        /// While the left button is held, moves the caret under the pointer and keeps the anchor
        /// set at mouse down, so the selection spans from the press point. Nothing happens unless
        /// the index or the next-line flag changes.
        /// </summary>
        public void MouseMoveLeft(MouseEventArgs e)
        {
            if (myMouseDown)
            {
                bool cursorNextLine;
                int pos = this.GetCursorPositionFromPoint(e.Location, out cursorNextLine);
                if (myCursorPos != pos || cursorNextLine != myCursorNextLine)
                {
                    myCursorUpDownXPos = -1;
                    this.UpdateCursor(pos, mySelStart, cursorNextLine, false);
                    this.StyleQueueChanged();
                    myContainer.InvalidateRichText(false);
                }
            }
        }

        /// <summary>
        /// Handles navigation, deletion and shortcuts; typed characters arrive through KeyPress.
        /// The blink timer is paused while the key is handled and restarted at the end with the
        /// caret visible.
        /// </summary>
        public void KeyDown(KeyEventArgs e)
        {
            myTimer.Enabled = false;
            myShift = (e.Modifiers & Keys.Shift) == Keys.Shift;
            myCtrl = (e.Modifiers & Keys.Control) == Keys.Control;
            // Holding Shift with no anchor starts a selection at the current caret before the
            // move, so Shift with an arrow key extends from where the caret was.
            if (myShift && mySelStart == -1)
            {
                mySelStart = myCursorPos;
            }
            // When cursorUpdated is set, the final UpdateCursor drops the anchor, which collapses
            // any selection after an unshifted move. styleQueueNeedsReset is false only in the
            // default cases, so keys that are not handled keep queued styles for the KeyPress that
            // follows, while Alt combinations match no case and clear the queue.
            bool cursorUpdated = false;
            bool styleQueueNeedsReset = true;
            if ((e.Modifiers & Keys.Control) != Keys.Control)
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Left:
                                this.MoveCursorLeft(false);
                                cursorUpdated = true;
                                break;
                            case Keys.Right:
                                this.MoveCursorRight(false);
                                cursorUpdated = true;
                                break;
                            case Keys.Up:
                            case Keys.Down:
                                this.MoveCursorUpDownSingle(e);
                                cursorUpdated = true;
                                break;
                            // Delete removes the selection, or else the character after the caret,
                            // with an undo snapshot first; at the end of the text it removes
                            // nothing.
                            case Keys.Delete:
                                if (this.HasSelection)
                                {
                                    this.DeleteSelection();
                                }
                                else if (!myContainer.Locked)
                                {
                                    this.TakeUndoSnapshot();
                                    if (myCursorPos < myRichText.Count)
                                    {
                                        myRichText.Delete(myCursorPos);
                                    }
                                    this.CheckSpelling();
                                    myDirty = true;
                                }
                                cursorUpdated = true;
                                break;
                            case Keys.Home:
                                this.MoveCursorHome();
                                cursorUpdated = true;
                                break;
                            case Keys.End:
                                this.MoveCursorEnd();
                                cursorUpdated = true;
                                break;
                            // Page keys are only marked handled and do not move the caret.
                            case Keys.PageUp:
                            case Keys.PageDown:
                                e.Handled = true;
                                break;
                            default:
                                styleQueueNeedsReset = false;
                                break;
                        }
                    }
                    else
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Left:
                                this.MoveCursorLeft(true);
                                break;
                            case Keys.Right:
                                this.MoveCursorRight(true);
                                break;
                            case Keys.Up:
                            case Keys.Down:
                                this.MoveCursorUpDownSingle(e);
                                break;
                            case Keys.Home:
                                this.MoveCursorHome();
                                break;
                            case Keys.End:
                                this.MoveCursorEnd();
                                break;
                            // Shift+Insert pastes plain text.
                            case Keys.Insert:
                                this.Paste(false);
                                e.Handled = true;
                                break;
                            default:
                                styleQueueNeedsReset = false;
                                break;
                        }
                    }
                }
            }
            else
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            // Toggles bold inside the current font style and keeps the other bits,
                            // so Bold|Italic becomes Italic and Italic becomes Bold|Italic.
                            case Keys.B:
                                FontStyleEnu style1 = LookupCurrentFontStyle();
                                if ((style1 & FontStyleEnu.Bold) == FontStyleEnu.Bold)
                                {
                                    style1 = style1 & ~FontStyleEnu.Bold;
                                }
                                else
                                {
                                    style1 = style1 | FontStyleEnu.Bold;
                                }
                                this.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, style1);
                                e.Handled = true;
                                break;
                            case Keys.I:
                                FontStyleEnu style2 = LookupCurrentFontStyle();
                                if ((style2 & FontStyleEnu.Italic) == FontStyleEnu.Italic)
                                {
                                    style2 = style2 & ~FontStyleEnu.Italic;
                                }
                                else
                                {
                                    style2 = style2 | FontStyleEnu.Italic;
                                }
                                this.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, style2);
                                e.Handled = true;
                                break;
                            // Always turns underline on; it does not toggle.
                            case Keys.U:
                                this.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, true);
                                e.Handled = true;
                                break;
                            // SelectAll sets its own anchor, and cursorUpdated is not set, so the
                            // selection survives the end of KeyDown.
                            case Keys.A:
                                SelectAll();
                                e.Handled = true;
                                break;
                            case Keys.V:
                                this.Paste(false);
                                e.Handled = true;
                                break;
                            case Keys.C:
                                this.Copy();
                                e.Handled = true;
                                break;
                            case Keys.X:
                                this.Cut();
                                e.Handled = true;
                                break;
                            case Keys.Y:
                                this.Redo();
                                e.Handled = true;
                                break;
                            case Keys.Z:
                                this.Undo();
                                e.Handled = true;
                                break;
                            case Keys.Left:
                                this.MoveCursorWordLeft();
                                cursorUpdated = true;
                                break;
                            case Keys.Right:
                                this.MoveCursorWordRight();
                                cursorUpdated = true;
                                break;
                            // The two-argument UpdateCursor keeps the anchor, but cursorUpdated
                            // then drops it, so Ctrl+Home collapses the caret to 0. In the
                            // Ctrl+Shift branch below the anchor stays and the selection extends
                            // instead.
                            case Keys.Home:
                                this.UpdateCursor(0, true);
                                myCursorUpDownXPos = -1;
                                cursorUpdated = true;
                                break;
                            case Keys.End:
                                this.UpdateCursor(myRichText.Count, true);
                                myCursorUpDownXPos = -1;
                                cursorUpdated = true;
                                break;
                            case Keys.Insert:
                                this.Copy();
                                e.Handled = true;
                                break;
                            default:
                                styleQueueNeedsReset = false;
                                break;
                        }
                    }
                    else
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Left:
                                this.MoveCursorWordLeft();
                                break;
                            case Keys.Right:
                                this.MoveCursorWordRight();
                                break;
                            case Keys.Home:
                                this.UpdateCursor(0, true);
                                myCursorUpDownXPos = -1;
                                break;
                            case Keys.End:
                                this.UpdateCursor(myRichText.Count, true);
                                myCursorUpDownXPos = -1;
                                break;
                            case Keys.V:
                                this.Paste(true);
                                e.Handled = true;
                                break;
                            default:
                                styleQueueNeedsReset = false;
                                break;
                        }
                    }
                }
            }
            // Collapses the selection onto the new caret after an unshifted move.
            if (cursorUpdated)
            {
                this.UpdateCursor(myCursorPos, -1, false);
            }
            if (styleQueueNeedsReset)
            {
                this.StyleQueueChanged();
            }
            myCursorOn = true;
            myContainer.InvalidateRichText(false);
            if (myCursorBlinkEnable)
            {
                myTimer.Enabled = true;
            }
        }

        private FontStyleEnu LookupCurrentFontStyle()
        {
            // A queued font style wins; otherwise the style shared by all active elements is used,
            // and None when they differ or none are active.
            FontStyleEnu result = FontStyleEnu.None;
            object item;
            if (this.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out item))
            {
                result = (FontStyleEnu)item;
            }
            else
            {
                bool check = false;
                foreach (AElement element in myActiveElements)
                {
                    FontStyleEnu fontStyle = element.FontStyle;
                    if (!check)
                    {
                        result = fontStyle;
                        check = true;
                    }
                    else if (fontStyle != result)
                    {
                        result = FontStyleEnu.None;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handles characters: 8 is backspace, 13 a paragraph break, and anything from space upward
        /// is typed text. Other control characters are marked handled and otherwise ignored. Every
        /// key clears the style queue at the end, after typed characters have consumed it.
        /// </summary>
        public void KeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
            myTimer.Enabled = false;
            int key = (int)e.KeyChar;
            bool transformed = false;
            bool update = false;
            switch (key)
            {
                case 8: // backspace
                    if (this.HasSelection)
                    {
                        this.DeleteSelection();
                    }
                    else if (!myContainer.Locked && myCursorPos > 0)
                    {
                        this.TakeUndoSnapshot();
                        // The caret moves back first, then the character now at the caret, which
                        // is the one before the old caret, is deleted. Spelling is rechecked from
                        // the position before it.
                        this.UpdateCursor(myCursorPos - 1, false);
                        myRichText.Delete(myCursorPos);
                        this.CheckSpelling(myCursorPos - 1);
                        myDirty = true;
                    }
                    update = true;
                    break;
                // Enter while locked is ignored and does not trigger the caret update.
                case 13: // return
                    if (!myContainer.Locked)
                    {
                        if (this.HasSelection)
                        {
                            this.DeleteSelection();
                        }
                        else
                        {
                            this.TakeUndoSnapshot();
                        }
                        // When the renderer refuses another line the selection is still deleted,
                        // but no break is inserted.
                        if (myRTRenderer.CanAddLineReturn)
                        {
                            myRichText.InsertParagraphBreak(myCursorPos, true);
                            this.UpdateCursor(myCursorPos + 1, false);
                            myDirty = true;
                        }
                        this.CheckSpelling();
                        update = true;
                    }
                    break;
                default:
                    // Typed characters are compared by code, so anything below a space falls
                    // through without effect.
                    if (key >= ' ' && !myContainer.Locked)
                    {
                        if (this.HasSelection)
                        {
                            this.DeleteSelection();
                        }
                        string keyString = new String(e.KeyChar, 1);
                        // After DeleteSelection this range is the caret itself. The Shift and Ctrl
                        // flags come from the last KeyDown.
                        int newStart = (mySelStart >= 0) ? mySelStart : myCursorPos;
                        int newEnd = myCursorPos;
                        if (newStart > newEnd)
                        {
                            int swap = newStart;
                            newStart = newEnd;
                            newEnd = swap;
                        }
                        transformed = true;
                        string strOld = keyString;
                        IRichTextCopyItem rtci = CreateRichTextCopyItem(keyString);
                        IRichTextCopyItem rtciOld = rtci;
                        if (myContainer.TransformText(myShift, myCtrl, ref keyString, ref rtci, ref newStart, ref newEnd))
                        {
                            int newCursorPos = myCursorPos;

                            // if there is a richtext update
                            if (rtci != null &&
                                rtciOld != rtci &&
                                strOld == keyString)
                            {
                                if (!myContainer.Locked && myRTRenderer.CanAdd)
                                {
                                    myDirty = true;
                                    myStyleQueue.Clear();
                                    // An undo step is taken before a space or a rich result longer
                                    // than one character; single rich characters join the current
                                    // step.
                                    if (rtci.IsSpaceChar || rtci.TextLength > 1)
                                    {
                                        this.TakeUndoSnapshot();
                                    }
                                    myRichText.Paste(rtci, myCursorPos);
                                    newCursorPos += rtci.TextLength;
                                    this.CheckSpelling();
                                }
                            }
                            else if (keyString.Length > 0)
                            {
                                int start = newCursorPos;
                                int end = newCursorPos + keyString.Length;
                                int x = newCursorPos;
                                // Each character goes through ProcessStyleQueueChanges, which
                                // clears the queue after the first one, so only the first
                                // character receives queued styles. The caret advances only for
                                // characters actually inserted, while DoTextChanged still reports
                                // the full intended range.
                                for (int i = 0; i < keyString.Length; ++i)
                                {
                                    char ch = keyString[i];
                                    if (this.ProcessStyleQueueChanges(newCursorPos, ch, false))
                                    {
                                        ++newCursorPos;
                                    }
                                }
                                myRichText.DoTextChanged(start, end, x);
                            }
                            // The two-argument call moves the caret; the update step below then
                            // drops the anchor.
                            this.UpdateCursor(newCursorPos, false);
                            update = true;
                        }
                    }
                    break;
            }
            if (update)
            {
                this.UpdateCursor(myCursorPos, -1, false);
            }
            // Clears the queue even when the key inserted nothing.
            this.StyleQueueChanged();
            this.PostKeyPress(false);

            // if at any point transformed happens we should post process it
            if (transformed)
            {
                myContainer.PostTransformText();
            }
        }

        /// <summary>
        /// Shows the caret, repaints and restarts blinking, recomputing the active elements first
        /// when asked to.
        /// </summary>
        public void PostKeyPress(bool pUpdateActiveElements)
        {
            if (pUpdateActiveElements)
            {
                this.UpdateActiveElements();
            }
            myCursorOn = true;
            myContainer.InvalidateRichText(false);
            if (myCursorBlinkEnable)
            {
                myTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Returns null unless the container supports rich transforms. Otherwise it wraps the text
        /// in one group carrying the styles of the element two levels above the character at the
        /// caret, or above the last character when the caret is at the end, or of the body when the
        /// text is empty. Callers keep this reference to tell whether TransformText replaced it.
        /// </summary>
        private RichTextCopyItem CreateRichTextCopyItem(string pText)
        {
            RichTextCopyItem copyItem = null;
            if (myContainer.SupporRichTextTransform)
            {
                int iMax = myRichText.Count;
                AElement parent = null;
                if (iMax == 0)
                {
                    parent = myRichText.Body;
                }
                else if (myCursorPos >= iMax)
                {
                    parent = myRichText[myRichText.Count - 1].Parent.Parent;
                }
                else
                {
                    RTChar rtchar = myRichText[myCursorPos];
                    parent = rtchar.Parent.Parent;
                }

                var groupCopyItem = new RichTextCopyItem.RichTextCopyItemItem(pText);
                groupCopyItem.Styles = parent.GetStylesForCopy();

                copyItem = new RichTextCopyItem();
                copyItem.AddGroup(groupCopyItem);
            }
            return copyItem;
        }

        /// <summary>
        /// Home and End pass mySelStart, so an anchor set by Shift survives; without Shift, KeyDown
        /// collapses it afterwards.
        /// </summary>
        private void MoveCursorHome()
        {
            bool cursorNextLine;
            int pos = this.GetCursorPositionStartOfLine(out cursorNextLine);
            myCursorUpDownXPos = -1;
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        private void MoveCursorEnd()
        {
            bool cursorNextLine;
            int pos = this.GetCursorPositionEndOfLine(out cursorNextLine);
            myCursorUpDownXPos = -1;
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        /// <summary>
        /// Unlike the other moves this keeps myCursorUpDownXPos, so repeated Up and Down follow one
        /// column.
        /// </summary>
        private void MoveCursorUpDownSingle(KeyEventArgs pKeyEvent)
        {
            bool cursorNextLine;
            int pos = this.GetCursorUpDown(pKeyEvent.KeyCode, out cursorNextLine);
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        /// <summary>
        /// In right-to-left text the Left key moves to the next index and the Right key to the
        /// previous one. Whatever the direction, MoveCursorRight_RTL computes the next index and
        /// MoveCursorLeft_LTR the previous one.
        /// </summary>
        private void MoveCursorLeft(bool pSelecting)
        {
            if (myRichText.RightToLeft)
            {
                this.MoveCursorRight_RTL(pSelecting);
                return;
            }
            this.MoveCursorLeft_LTR(pSelecting);
        }

        private void MoveCursorLeft_LTR(bool pSelecting)
        {
            bool cursorNextLine;
            int pos = this.GetPreviousCursorPosition(out cursorNextLine, pSelecting);
            myCursorUpDownXPos = -1;
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        private void MoveCursorRight(bool pSelecting)
        {
            if (myRichText.RightToLeft)
            {
                this.MoveCursorLeft_LTR(pSelecting);
                return;
            }
            this.MoveCursorRight_RTL(pSelecting);
        }

        private void MoveCursorRight_RTL(bool pSelecting)
        {
            bool cursorNextLine;
            int pos = this.GetNextCursorPosition(out cursorNextLine, pSelecting);
            myCursorUpDownXPos = -1;
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        /// <summary>
        /// Word moves follow the same swap as single-character moves in right-to-left text.
        /// </summary>
        private void MoveCursorWordLeft()
        {
            if (myRichText.RightToLeft)
            {
                this.MoveCursorWordRight_RTL();
                return;
            }
            this.MoveCursorWordLeft_LTR();
        }

        private void MoveCursorWordLeft_LTR()
        {
            bool cursorNextLine;
            int pos = this.GetPreviousWordCursorPosition(out cursorNextLine);
            myCursorUpDownXPos = -1;
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        private void MoveCursorWordRight()
        {
            if (myRichText.RightToLeft)
            {
                this.MoveCursorWordLeft_LTR();
                return;
            }
            this.MoveCursorWordRight_RTL();
        }

        private void MoveCursorWordRight_RTL()
        {
            bool cursorNextLine;
            int pos = this.GetNextWordCursorPosition(out cursorNextLine);
            myCursorUpDownXPos = -1;
            this.UpdateCursor(pos, mySelStart, cursorNextLine, true);
        }

        /// <summary>
        /// Moves only the caret; the anchor, the interim flag and the next-line flag stay as they
        /// are. Every overload recomputes active elements and refreshes the display only when
        /// HasSelection changes between true and false.
        /// </summary>
        public void UpdateCursor(int pCursorPos, bool pUpdateSpelling)
        {
            bool hadSelection = this.HasSelection;

            myCursorPos = pCursorPos;
            this.UpdateActiveElements();
            Redline.Core.EditTextManager.TextStore.DoSelectionChange();
            if (pUpdateSpelling)
            {
                this.CheckSpelling();
            }

            if (hadSelection != this.HasSelection)
            {
                Redline.Core.RefreshDisplay();
            }

        }

        /// <summary>
        /// Sets the caret and the anchor and ends any interim selection. The next-line flag is left
        /// unchanged.
        /// </summary>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pUpdateSpelling)
        {
            bool hadSelection = this.HasSelection;

            myCursorPos = pCursorPos;
            mySelStart = pSelectionStartPos;
            myInterimSelection = false;
            this.UpdateActiveElements();
            Redline.Core.EditTextManager.TextStore.DoSelectionChange();
            if (pUpdateSpelling)
            {
                this.CheckSpelling();
            }

            if (hadSelection != this.HasSelection)
            {
                Redline.Core.RefreshDisplay();
            }
        }

        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling)
        {
            this.UpdateCursor(pCursorPos, pSelectionStartPos, pCursorOnNextLine, pUpdateSpelling, false, false);
        }

        /// <summary>
        /// The form used for TSF-driven updates. pFromTSF skips notifying the text store of a
        /// selection change it caused itself, and pInterimChar marks composition text as an interim
        /// selection.
        /// </summary>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling, bool pFromTSF, bool pInterimChar)
        {

            bool hadSelection = this.HasSelection;

            myCursorPos = pCursorPos;
            mySelStart = pSelectionStartPos;
            myInterimSelection = pInterimChar;
            if (!pFromTSF)
            {
                Redline.Core.EditTextManager.TextStore.DoSelectionChange();
            }
            myCursorNextLine = pCursorOnNextLine;
            this.UpdateActiveElements();
            if (pUpdateSpelling)
            {
                this.CheckSpelling();
            }
            
            if (hadSelection != this.HasSelection)
            {
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Empty text returns early and keeps the previous list. RefreshRequested is raised only
        /// when the set of elements actually changes.
        /// </summary>
        private void UpdateActiveElements()
        {
            int count = myRichText.Count;
            if (count == 0)
            {
                return;
            }
            bool selectionVisible = mySelStart >= 0 && mySelStart != myCursorPos;
            if (selectionVisible == false)
            {
                RTChar item = null;
                if (myCursorPos < count)
                {
                    item = myRichText[myCursorPos];
                }
                else if (count > 0)
                {
                    item = myRichText[myCursorPos - 1];
                }

                // When the character at the caret is an interstitial span, the caret is not at 0
                // and the previous character is not '\r', the previous character's element is
                // used, so the style comes from the text to the left of the caret.
                if (item != null && item.CharType == RTChar.CharTypeEnu.InterstitialSpan &&
                    myCursorPos > 0)
                {
                    RTChar prevItem = myRichText[myCursorPos - 1];
                    if (prevItem.Char != '\r')
                    {
                        item = prevItem;
                    }
                }

                // The same single element means nothing changed, so the event is not raised.
                if (myActiveElements.Count == 1 &&
                    myActiveElements[0] == item.Parent)
                {
                    return;
                }
                myActiveElements.Clear();

                // Triggers the properties to change in the editor
                if (item != null)
                {
                    myActiveElements.Add(item.Parent);
                }

                if (this.myStyleQueueChanged != null)
                {
                    this.myStyleQueueChanged();
                }
            }
            // There is a selection
            else
            {
                int min = mySelStart;
                int max = myCursorPos;
                if (max < min)
                {
                    int swap = min;
                    min = max;
                    max = swap;
                }
                // Holds each distinct parent element of the selected characters with a count of
                // its characters; only the keys are used below.
                Dictionary<AElement, int> lineList = new Dictionary<AElement, int>();
                for (int i = min; i < max; ++i)
                {
                    RTChar item = myRichText[i];
                    int prevCount;
                    if (lineList.TryGetValue(item.Parent, out prevCount))
                    {
                        lineList[item.Parent] = prevCount + 1;
                    }
                    else
                    {
                        lineList.Add(item.Parent, 1);
                    }
                }
                // Prevents the additional refresh of the editor properties
                if (lineList.Count == myActiveElements.Count)
                {
                    bool allItemsInList = true;
                    foreach (AElement currentItem in myActiveElements)
                    {
                        if (!lineList.ContainsKey(currentItem))
                        {
                            allItemsInList = false;
                            break;
                        }
                    }
                    if (allItemsInList)
                    {
                        return;
                    }
                }

                myActiveElements.Clear();
                // The new list follows the dictionary's enumeration order.
                foreach (AElement element in lineList.Keys)
                {
                    myActiveElements.Add(element);
                }

                if (this.myStyleQueueChanged != null)
                {
                    this.myStyleQueueChanged();
                }
            }
        }

        /// <summary>
        /// Without pSelecting, an existing selection collapses to its later end. At a soft wrap the
        /// first press keeps the index and sets the next-line flag, and the second press moves on:
        /// with lines "ab " and "cd", caret 3 with the flag off returns 3 with the flag on, and the
        /// next call returns 4.
        /// </summary>
        public int GetNextCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;
            if (!pSelecting && this.HasSelection)
            {
                int a = myCursorPos;
                int b = mySelStart;
                if (a > b)
                {
                    return a;
                }
                return b;
            }
            int richTextCount = myRichText.Count;
            if (richTextCount == 0)
            {
                return myCursorPos;
            }
            // From Count - 1 or beyond the result is Count, without a soft-wrap check.
            if (myCursorPos >= richTextCount - 1)
            {
                return richTextCount;
            }
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int x = 0;
            for (int j = 0, jMax = wordWrapList.Count; j < jMax; ++j)
            {
                RTLine rTLine = wordWrapList[j];
                // Matches a caret at the end of a line that wraps softly; a line ending in '\r'
                // moves on normally.
                if (myCursorPos == x + rTLine.Count &&
                    rTLine[rTLine.Count - 1].Char != '\r' &&
                    !myCursorNextLine)
                {
                    pCursorOnNextLine = true;
                    return myCursorPos;
                }
                x += rTLine.Count;
            }

            return myCursorPos + 1;
        }

        /// <summary>
        /// Without pSelecting, an existing selection collapses to its earlier end. A caret shown on
        /// the next line keeps its index and loses the flag, so it moves to the end of the previous
        /// line. A caret one past a soft-wrapped line start returns that start with the flag set:
        /// with lines "ab " and "cd", caret 4 returns 3 shown on the second line, and the next call
        /// returns 3 shown at the end of the first.
        /// </summary>
        public int GetPreviousCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;
            int usePos = myCursorPos;
            bool selecting = this.HasSelection;
            if (!pSelecting)
            {
                if (selecting)
                {
                    int a = myCursorPos;
                    int b = mySelStart;
                    if (a < b)
                    {
                        usePos = a;
                    }
                    else
                    {
                        usePos = b;
                    }
                }
            }
            else
            {
                // With pSelecting set, selecting is reused to mean no collapse, so the usual
                // one-step move applies.
                selecting = false;
            }
            int richTextCount = myRichText.Count;
            if (richTextCount == 0)
            {
                return myCursorPos;
            }
            if (usePos == 0)
            {
                return 0;
            }
            // if on a line and we are on a empty clr CursorOnNextLine do not update
            if (myCursorNextLine)
            {
                return usePos;
            }
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int x = 0;
            for (int j = 0, jMax = wordWrapList.Count; j < jMax; ++j)
            {
                RTLine rTLine = wordWrapList[j];
                if (j > 0)
                {
                    RTLine prevLine = wordWrapList[j - 1];
                    // When collapsing, a selection start exactly at a soft-wrapped line start is
                    // returned as is with the flag set; otherwise the test is one index further
                    // and the result one step back.
                    int prevX = selecting ? x : (x + 1);
                    int cursor = selecting ? usePos : usePos - 1;
                    if (usePos == prevX && prevLine[prevLine.Count - 1].Char != '\r')
                    {
                        pCursorOnNextLine = true;
                        return cursor;
                    }
                }
                x += rTLine.Count;
            }
            if (selecting)
            {
                return usePos;
            }
            return usePos - 1;
        }

        /// <summary>
        /// Finds the caret's wrapped line, takes the caret's midpoint and moves its Y to the middle
        /// of the line above or below, keeping the remembered X, then hit-tests there for the new
        /// index. On the first or last line Y stays the same, so the hit test lands on the same
        /// line at the remembered X. A caret at the very end counts as being on the last line.
        /// </summary>
        public int GetCursorUpDown(System.Windows.Forms.Keys key, out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            if (myRichText.Count == 0)
            {
                return myCursorPos;
            }
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int lineCount = wordWrapList.Count;
            int x = 0;
            int cursorLine = 0;
            // The counter stops at the last line, so a caret past every line range still ends on
            // the last line.
            for (int i = 0; i < lineCount; ++i)
            {
                RTLine rTLine = wordWrapList[i];
                int richTextSize = rTLine.Count;
                if (myCursorPos >= x && myCursorPos < (x + richTextSize))
                {
                    break;
                }
                if (cursorLine < lineCount - 1)
                {
                    ++cursorLine;
                }
                x += richTextSize;
            }

            // Find the middle vertical position of the char at our x position on the currentline.
            BBPointF[] position = this.GetCursor();
            // The midpoint between the caret's top and bottom points.
            PointF pt = new PointF((position[0].X + position[1].X) / 2, (position[0].Y + position[1].Y) / 2);
            // Remember our upDown x position to keep moving in a straight line between lines
            if (myCursorUpDownXPos != -1)
            {
                pt.X = myCursorUpDownXPos;
            }
            else
            {
                myCursorUpDownXPos = pt.X;
            }

            // Keys other than Up and Down leave Y unchanged.
            if (key == Keys.Up)
            {
                if (cursorLine > 0)
                {
                    RTLine rTLine = wordWrapList[cursorLine - 1];
                    BBRectangleF lineRect = rTLine.RectangleF;
                    pt.Y = lineRect.Y + (lineRect.Height / 2);
                }
            }
            else if (key == Keys.Down)
            {
                if (cursorLine < wordWrapList.Count - 1)
                {
                    RTLine rTLine = wordWrapList[cursorLine + 1];
                    BBRectangleF lineRect = rTLine.RectangleF;
                    pt.Y = lineRect.Y + (lineRect.Height / 2);
                }
            }

            // Point.Round turns the float point into the integer Point the hit test takes.
            return this.GetCursorPositionFromPoint(Point.Round(pt), out pCursorOnNextLine);
        }

        /// <summary>
        /// Returns the first index of the caret's line and sets the next-line flag on any line but
        /// the first, so the caret shows at that line's start rather than at the previous line's
        /// end. A caret right after a '\r' is already at a line start and is returned as is. With
        /// lines "ab " and "cd", caret 4 gives 3 with the flag set.
        /// </summary>
        public int GetCursorPositionStartOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int richTextCount = myRichText.Count;
            if (richTextCount == 0)
            {
                return 0;
            }
            int x = 0;
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            for (int i = 0; i < wordWrapList.Count; ++i)
            {
                RTLine rTLine = wordWrapList[i];
                int lineCount = rTLine.Count;
                if (myCursorPos == x + lineCount && rTLine[lineCount - 1].Char == '\r')
                {
                    return myCursorPos;
                }
                else if (myCursorPos >= x && myCursorPos <= x + lineCount)
                {
                    if (i > 0)
                    {
                        pCursorOnNextLine = true;
                    }
                    return x;
                }
                x += lineCount;
            }
            return 0;
        }

        /// <summary>
        /// Returns the caret's line end, or one before a closing '\r' so the caret stays before the
        /// break. For each line, beginPos is moved up by one when the caret sits right after that
        /// line's hard break or is shown on the next line, so the inclusive bounds test picks the
        /// following line. With lines "ab\r" and "cd", caret 1 gives 2 and caret 3 gives 5.
        /// </summary>
        public int GetCursorPositionEndOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int richTextCount = myRichText.Count;
            if (richTextCount == 0)
            {
                return 0;
            }
            int x = 0;
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            for (int i = 0, iMax = wordWrapList.Count; i < iMax; ++i)
            {
                RTLine rTLine = wordWrapList[i];
                int lineCount = rTLine.Count;
                int beginPos = myCursorPos;
                if ((myCursorPos == x + lineCount && rTLine[lineCount - 1].Char == '\r')
                    || myCursorNextLine)
                {
                    ++beginPos;
                }
                if (beginPos >= x && beginPos <= x + lineCount)
                {
                    int min = x + lineCount;
                    if (rTLine[lineCount - 1].Char == '\r')
                    {
                        --min;
                    }
                    return min;
                }

                x += lineCount;
            }
            return 0;
        }

        /// <summary>
        /// Moves to the start of the next word: "foo bar" from 0 gives 4, and from 4 gives 7. On a
        /// '\r' or a space the first step examines the current character instead of advancing, so a
        /// caret on a space lands just past it. Punctuation stops the walk before the punctuation,
        /// and a '\r' stops it just after the break.
        /// </summary>
        public int GetNextWordCursorPosition(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int x = myCursorPos;
            int richTextCount = myRichText.Count;
            if (richTextCount == 0)
            {
                return myCursorPos;
            }
            bool foundWord = false;
            bool nextSkip = false;
            if (x < richTextCount)
            {
                RTChar current = myRichText[x];
                if (current.Char == '\r' || current.Char == ' ')
                {
                    nextSkip = true;
                }
            }
            while (x < richTextCount - 1)
            {
                if (nextSkip)
                {
                    nextSkip = false;
                }
                else
                {
                    ++x;
                }
                RTChar item = myRichText[x];
                if (item.Char == ' ')
                {
                    // We have a space lets find the first character in the word
                    if (x < richTextCount)
                    {
                        ++x;
                    }
                    
                    // Landing at the end of a wrapped line sets the next-line flag unless it is
                    // already set, so the caret shows at the start of the word on the next line.
                    List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
                    int lineSize = 0;
                    for (int j = 0; j < wordWrapList.Count; ++j)
                    {
                        RTLine rTLine = wordWrapList[j];
                        int lineCount = rTLine.Count;
                        if (x == lineSize + lineCount && !myCursorNextLine)
                        {
                            pCursorOnNextLine = true;
                            break;
                        }
                        lineSize += lineCount;
                    }
                    foundWord = true;
                    break;
                }
                else if (!char.IsLetterOrDigit(item.Char))
                {
                    if (item.Char == '\r' &&
                        x < richTextCount)
                    {
                        ++x;
                    }

                    foundWord = true;
                    break;
                }
            }
            // A walk that reached the last character without a stop moves one past it, to Count.
            if (foundWord == false && x < richTextCount)
            {
                ++x;
            }
            return x;
        }

        /// <summary>
        /// Moves to the start of the previous word: "foo bar" from 7 gives 4, and from 4 gives 0. A
        /// space stops the walk just after it, a '\r' likewise, and other punctuation stops at the
        /// punctuation itself. Landing at the end of a wrapped line sets the next-line flag unless
        /// it is already set.
        /// </summary>
        public int GetPreviousWordCursorPosition(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int x = myCursorPos;
            int richTextCount = myRichText.Count;
            if (richTextCount == 0)
            {
                return myCursorPos;
            }

            if (x > 0)
            {
                --x;
            }

            while (x > 0)
            {
                --x;
                RTChar item = myRichText[x];
                if (item.Char == ' ')
                {
                    ++x;
                    List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
                    int count = 0;
                    for (int j = 0; j < wordWrapList.Count; ++j)
                    {
                        RTLine rTLine = wordWrapList[j];
                        int lineCount = rTLine.Count;
                        if (x == count + lineCount)
                        {
                            if (!myCursorNextLine) 
                            {
                                pCursorOnNextLine = true;
                                break;
                            }
                        }
                        count += lineCount;
                    }
                    break;
                }
                else if (!char.IsLetterOrDigit(item.Char))
                {
                    if (item.Char == '\r' && x < richTextCount)
                    {
                        ++x;
                    }
                    break;
                }
            }
            return x;
        }

        /// <summary>
        /// Hit-tests a point against the wrapped lines from the top. The first line whose bottom,
        /// plus one unit, lies below the point is used, and inside it the first character whose
        /// horizontal midpoint is right of the point gives the index. For example a character at X
        /// 10 with width 6 splits at 13, so X 12 lands before it and X 14 after it.
        /// </summary>
        public int GetCursorPositionFromPoint(Point pPoint, out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;

            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int x = 0;

            for (int i = 0; i < wordWrapList.Count; ++i)
            {
                RTLine rTLine = wordWrapList[i];
                int count = rTLine.Count;
                BBRectangleF rect = rTLine.RectangleF;
                // Bottom of the line plus 1 point of padding
                float y = (rect.Y + rect.Height) + 1;
                float lineSpacingY = y;
                if (pPoint.Y < lineSpacingY)
                {
                    for (int j = 0; j < count; ++j)
                    {
                        RTChar rTChar = rTLine[j];
                        BBPointF pt = myRTRenderer.GetCharacterPosition(rTChar);
                        if (pPoint.X < pt.X + myRTRenderer.GetCharWidth(rTChar) / 2)
                        {
                            // The first character of a soft-wrapped continuation line shares its
                            // index with the previous line's end, so the flag asks for the caret
                            // on this line.
                            if (j == 0 && i > 0)
                            {
                                RTLine rTLine2 = wordWrapList[i - 1];
                                if (rTLine2[rTLine2.Count - 1].Char != '\r')
                                {
                                    pCursorOnNextLine = true;
                                }
                            }
                            return x + j;
                        }
                    }
                    // Past the last character the caret goes before a closing '\r', or after the
                    // line otherwise.
                    if (rTLine.Count > 0)
                    {
                        if (rTLine[count - 1].Char == '\r')
                        {
                            return x + count - 1;
                        }
                    }
                    return x + count;
                }
                // for word wrap purposes the user basically clicked on the end of this line.
                x += count;
            }
            // A point below every line gives the end of the text.
            return myRichText.Count;
        }

        /// <summary>
        /// Returns the point after the last character, at that character's Y. For empty text it
        /// asks the renderer for the starting caret point, using the auto font size when set and
        /// otherwise the body's, and letting a queued font size or justification override both.
        /// </summary>
        public BBPointF GetEndCursorPosition()
        {
            var size = myRichText.Count;
            if (size == 0)
            {
                HorizontalAlignmentEnum jEnu = myRichText.Body.Justification;
                float pFontSize = myRTRenderer.AutoFontSize != null ? myRTRenderer.AutoFontSize.Value : myRichText.Body.FontSize;
                object lookup;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out lookup))
                {
                    pFontSize = (float)lookup;
                }
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out lookup))
                {
                    jEnu = (HorizontalAlignmentEnum)lookup;
                }

                return myRTRenderer.GetInitialCursorPosition(jEnu, myRichText.Body.VJustification, pFontSize, myRichText.Body.FontItem, myRichText.Body.MarginSet);
            }
            else
            {
                var rtchar = myRichText[size - 1];
                var rtpos = myRTRenderer.GetCharacterPosition(rtchar);
                var x = rtpos.X + myRTRenderer.GetCharWidth(rtchar);
                var y = rtpos.Y;
                return new BBPointF(x, y);
            }
        }

        public BBPointF[] GetCursor()
        {
            return GetCursor(true);
        }

        /// <summary>
        /// Returns the caret as two points, top and bottom. A caret beyond the text is first pulled
        /// back to the end, or to 0 when the text is empty; with pAllowUpdating false the method
        /// returns null instead of moving it. X starts as the left of the character at the caret,
        /// else the far edge of the previous character (its X minus its width in right-to-left
        /// text), else the renderer's starting point.
        /// </summary>
        public BBPointF[] GetCursor(bool pAllowUpdating)
        {
            int size = myRichText.Count;
            if (size == 0 && myCursorPos > 0)
            {
                if (!pAllowUpdating)
                {
                    return null;
                }
                this.UpdateCursor(0, -1, false);
            }
            else if (myCursorPos > myRichText.Count)
            {
                if (!pAllowUpdating)
                {
                    return null;
                }
                this.UpdateCursor(myRichText.Count, -1, false);
            }

            float x = 0;
            float y = 0;
            RTChar right = null;
            if (myCursorPos < size)
            {
                right = myRichText[myCursorPos];
                BBPointF rPos = myRTRenderer.GetCharacterPosition(right);
                x = rPos.X;
                y = rPos.Y;
            }
            else if (myCursorPos > 0)
            {
                right = myRichText[myCursorPos - 1];
                BBPointF lPos = myRTRenderer.GetCharacterPosition(right);
                if (myRichText.RightToLeft)
                {
                    x = lPos.X - myRTRenderer.GetCharWidth(right);
                }
                else
                {
                    x = lPos.X + myRTRenderer.GetCharWidth(right);
                }
                y = lPos.Y;
            }
            else
            {
                HorizontalAlignmentEnum jEnu = myRichText.Body.Justification;
                float pFontSize = myRTRenderer.AutoFontSize != null ? myRTRenderer.AutoFontSize.Value : myRichText.Body.FontSize;
                object lookup;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out lookup))
                {
                    pFontSize = (float)lookup;
                }
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out lookup))
                {
                    jEnu = (HorizontalAlignmentEnum)lookup;
                }

                var pos = myRTRenderer.GetInitialCursorPosition(jEnu, myRichText.Body.VJustification, pFontSize, myRichText.Body.FontItem, myRichText.Body.MarginSet);
                x = pos.X;
                y = pos.Y;
            }

            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int start = 0;
            RTLine rTLine;
            // The continue skips the block below for non-empty lines, but the for header still
            // adds the line length to start.
            for (int i = 0; i < wordWrapList.Count; start += rTLine.Count, ++i)
            {
                rTLine = wordWrapList[i];
                int count = rTLine.Count;
                if (count > 0)
                {
                    // A caret at the end of a soft-wrapped line with the next-line flag off is
                    // drawn after that line's last character rather than at the next line's start.
                    if (myCursorPos > 0 &&
                        myCursorPos == (start + count) &&
                        rTLine[count - 1].Char != '\r' &&
                        myCursorNextLine == false)
                    {
                        right = myRichText[myCursorPos - 1];
                        BBPointF pos = myRTRenderer.GetCharacterPosition(right);
                        if (myRichText.RightToLeft)
                        {
                            x = pos.X - myRTRenderer.GetCharWidth(right);
                        }
                        else
                        {
                            x = pos.X + myRTRenderer.GetCharWidth(right);
                        }
                        y = pos.Y;
                        break;
                    }
                    continue;
                }
                // An empty wrapped line at the very end, after a final '\r', places the caret at
                // that line's location, with a queued justification overriding X.
                if (right != null)
                {
                    if (right.Char == '\r' &&
                        i == (wordWrapList.Count - 1) &&
                        myCursorPos == myRichText.Count)
                    {
                        x = rTLine.Location.X;
                        y = rTLine.Location.Y;
                        object lookup;
                        if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out lookup))
                        {
                            x = myRTRenderer.GetJustificationPosition((HorizontalAlignmentEnum)lookup);
                        }
                    }
                }
            }
            AElement element;
            if (right == null)
            {
                element = myRichText.Body;
            }
            else
            {
                element = right.Parent;
            }

            // Height is the auto font size when set, else the element's size. With a margin and a
            // font whose ascent is positive and descent negative, the top sits at the ascent share
            // of the height above Y: ascent 0.8, descent -0.2 and size 12 give 9.6 above and 2.4
            // below. Otherwise the height is padded by 1.15 and 85% of it goes above: 13.8 tall
            // with 11.73 above.
            float height = myRTRenderer.AutoFontSize != null ? myRTRenderer.AutoFontSize.Value : element.FontSize;
            float ascent = element.FontItem.Ascent;
            float descent = element.FontItem.Descent;
            float padding = 0;
            if (descent < 0 && ascent > 0)
            {
                padding = ascent / (ascent - descent);
            }

            BBPointF[] pts = new BBPointF[2];
            if (padding > 0 && myRichText.Body.MarginSet)
            {
                // use padding
                y -= height * padding;
            }
            else
            {
                height *= 1.15F;
                y -= height * 0.85F;
            }

            pts[0] = new BBPointF(x, y);
            pts[1] = new BBPointF(x, y + height);
            return pts;
        }

        /// <summary>
        /// The caret goes to the end and the anchor to 0, so the selection covers all text;
        /// spelling is rechecked.
        /// </summary>
        public void SelectAll()
        {
            this.UpdateCursor(myRichText.Count, 0, true);
        }

        /// <summary>
        /// Does nothing while locked, without an anchor or on empty text. An anchor equal to the
        /// caret deletes zero characters but still takes a snapshot.
        /// </summary>
        public void DeleteSelection()
        {
            if (myContainer.Locked)
            {
                return;
            }
            if (mySelStart < 0 || myRichText.Count == 0)
            {
                return;
            }
            TakeUndoSnapshot();
            int x = mySelStart;
            int pos = myCursorPos;
            if (pos < x)
            {
                int swap = x;
                x = pos;
                pos = swap;
            }
            // The caret moves to the lower end and the anchor is dropped before the delete, so
            // neither points past the shortened text.
            this.UpdateCursor(x, -1, false);
            myRichText.Delete(x, pos - x);
            myDirty = true;
            this.CheckSpelling();
        }

        public bool HasSelection
        {
            // An anchor equal to the caret counts as no selection.
            get
            {
                return mySelStart >= 0 && mySelStart != myCursorPos;
            }
        }

        internal IPDFGraphicsPath Selection(int pSelectionStart, int pSelectionEnd)
        {
            return this.GetSelectionPath(pSelectionStart, pSelectionEnd, false);
        }

        /// <summary>
        /// Builds one rectangle per wrapped line the range touches, with the same per-line clamping
        /// as the spelling underlines; the arguments are swapped when the end comes first. Winding
        /// fill makes overlapping rectangles fill as one area.
        /// </summary>
        public IPDFGraphicsPath GetSelectionPath(int pSelectionStart, int pSelectionEnd, bool pAccountForUnderline)
        {
            //If the values are reversed, then swap the start/end values
            if (pSelectionStart != -1 &&
                pSelectionEnd != -1 &&
                pSelectionEnd < pSelectionStart)
            {
                int temp = pSelectionStart;
                pSelectionStart = pSelectionEnd;
                pSelectionEnd = temp;
            }

            IPDFGraphicsPath output = new DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI();
            output.FillMode = PDFFillMode.Winding;
            bool marginSet = myRichText.Body.MarginSet;
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int lineStart = 0;
            for (int x = 0; x < wordWrapList.Count; ++x)
            {
                RTLine rTLine = wordWrapList[x];
                int count = rTLine.Count;

                int start = pSelectionStart - lineStart;
                int end = pSelectionEnd - lineStart;
                if (start < 0)
                {
                    start = 0;
                }
                if (end >= count)
                {
                    end = count;
                }
                if (start < end)
                {
                    // The height is the line's largest font size, padded by 1.15 when no margin is
                    // set.
                    float scale = rTLine.MaxFontSize;
                    if (!marginSet)
                    {
                        scale *= 1.15f;
                    }
                    float x2 = 0;
                    RTChar last = rTLine[start];
                    if (end < count)
                    {
                        var end1 = rTLine[end];
                        x2 = myRTRenderer.GetCharacterPosition(end1).X;
                    }
                    else
                    {
                        var end1 = rTLine[count - 1];
                        x2 = myRTRenderer.GetCharacterPosition(end1).X;
                        if (myRichText.RightToLeft)
                        {
                            x2 -= myRTRenderer.GetCharWidth(end1);

                        }
                        else
                        {
                            x2 += myRTRenderer.GetCharWidth(end1);

                        }
                    }

                    BBPointF pt = myRTRenderer.GetCharacterPosition(last);
                    float lineSpacingY;
                    // With a margin and a positive line offset the top is that offset above Y;
                    // otherwise it is 85% of the height above, for example 11.73 for a 12-point
                    // line without a margin.
                    if (rTLine.MaxLineOffset > 0 && marginSet != false)
                    {
                        lineSpacingY = pt.Y - rTLine.MaxLineOffset;
                    }
                    else
                    {
                        lineSpacingY = pt.Y - scale * 0.85f;
                    }
                    // For underlined text the top moves down by two zigzag legs, 2 units at 12
                    // points.
                    if (pAccountForUnderline)
                    {
                        float dotDashSize = rTLine.MaxFontSize / 12;
                        lineSpacingY += dotDashSize * 2;
                    }
                    float x1 = pt.X;
                    float width = x2 - x1;
                    float height = scale;
                    // In right-to-left text x2 lies left of x1, so width is negative; starting at
                    // x1 + width with -width gives the same span with a positive width.
                    if (myRichText.RightToLeft)
                    {
                        output.AddRectangle(new BBRectangleF(x1 + width, lineSpacingY, -width, height));
                    }
                    else
                    {
                        output.AddRectangle(new BBRectangleF(x1, lineSpacingY, width, height));
                    }
                }
                lineStart += rTLine.Count;
            }
            return output;
        }

        /// <summary>
        /// Selects the run of letters and digits around the caret. first ends one before the run
        /// and last one after it, so the selection runs from first + 1 to last: in "foo bar" with
        /// the caret at 5, first stops at 3 and last at 7, selecting 4 to 7. On punctuation first
        /// equals last and the selection is collapsed instead.
        /// </summary>
        public void SelectWordFromPosition()
        {
            int size = myRichText.Count;

            // early out zero length or empty
            if (size == 0)
            {
                return;
            }

            // A caret at the end examines the last character, and a caret on a space examines the
            // character before it.
            int index = myCursorPos;
            if (index == size)
            {
                --index;
            }
            char currentChar = myRichText[index].Char;

            // if we are a space we are at a "white space" char so back off one	
            if (currentChar == ' ')
            {
                --index;
            }

            // early out of the start is not-a-word
            if (index < 0)
            {
                return;
            }
            int first = index, last;

            char ch = myRichText[first].Char;
            // When first drops to -1 nothing more is read and the first >= 0 test ends the loop.
            while (char.IsLetterOrDigit(ch) && first >= 0)
            {
                // backwards
                --first;
                if (first >= 0)
                {
                    ch = myRichText[first].Char;
                }
            }

            // Back to the current index and look forward
            ch = myRichText[index].Char;
            last = index;
            while (char.IsLetterOrDigit(ch) && last < size)
            {
                // forward
                ++last;
                if (last < size)
                {
                    ch = myRichText[last].Char;
                }
            }

            if (first != last)
            {
                this.UpdateCursor(last, first + 1, true);
            }
            else
            {
                this.UpdateCursor(myCursorPos, -1, true);
            }

            myContainer.InvalidateRichText(false);
        }

        public void Paint(APDFGraphics pGraphics, ARTRenderer.RenderModeEnu pRenderMode)
        {
            Paint(pGraphics, pRenderMode, false);
        }

        /// <summary>
        /// Draws in layers: the selection fill, then the text through the renderer, then spelling
        /// zigzags and TSF display attributes on top. The normal fill is skipped for an interim
        /// selection, which PostPaint inverts instead.
        /// </summary>
        public void Paint(APDFGraphics pGraphics, ARTRenderer.RenderModeEnu pRenderMode, bool pClipSpellCheckUnderlines)
        {
            bool showSelection = true;
            if (myInterimSelection)
            {
                showSelection = false;
            }
            // The fill runs whenever an anchor exists; an anchor equal to the caret yields an
            // empty path.
            if (mySelStart >= 0 && showSelection)
            {
                var path = Selection(mySelStart, myCursorPos);
                using (var brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR))
                {
                    pGraphics.FillPath(brush, path);
                }
                path.Dispose();
            }
            if (myRTRenderer != null)
            {
                myRTRenderer.Render(pGraphics, pRenderMode);
            }

            // we only want to draw spellcheck lines
            // if it isn't for a preview
            // if we are drawing a preview
            // (used in AnnotationPropertyDisplayColorAndIconRichText)
            // then do not reset the clip so the squiggle line
            // doesn't bleed out.
            if (!pClipSpellCheckUnderlines)
            {
                pGraphics.ResetClip();
            }

            // Squiggles are drawn after the text, so they sit on top of it.
            foreach (var word in mySpellingWords)
            {
                DrawSpellCheckUnderLines(pGraphics, word);
            }

            // Draw TSF DisplayAttributes
            List<RichTextStore.DisplayAttributeItem> displayProperties = Redline.Core.EditTextManager.TextStore.GetDisplayProperties();
            // Display attributes come from the TSF text store on every paint.
            foreach (RichTextStore.DisplayAttributeItem item in displayProperties)
            {
                DrawDisplayAttribute(pGraphics, item);
            }
        }

        /// <summary>
        /// Needs to be done after all the selection have been refreshed on the tess-window.
        /// Otherwise the xor occurs too late and the composing text cannot be read.
        /// </summary>
        /// <param name="g">The graphics passed around the system.</param>
        public void PostPaint(System.Drawing.Graphics g)
        {
            // Inverts the interim selection's bounds on the device context, only during the
            // caret's visible phase, so the composition marker blinks with the caret. The path is
            // moved to device space with the current transform, which is reset meanwhile and
            // restored only after ReleaseHdc, because the Graphics object must not be used while
            // its HDC is held.
            if (myInterimSelection && myCursorOn)
            {
                if (mySelStart >= 0)
                {
                    BBMatrix transform = g.Transform.ToBB();
                    g.ResetTransform();

                    IPDFGraphicsPath path = Selection(mySelStart, myCursorPos);
                    path.Transform(transform);
                    // Device bounds are rounded to whole pixels for the GDI rectangle.
                    BBRectangle rect = BBRectangle.Round(path.GetBounds());
                    IntPtr hdc = g.GetHdc();

                    GDI32.BeginPath(hdc);
                    // The GDI rectangle takes left, top, right and bottom, reaching 2 pixels above
                    // and 4 below the selection bounds.
                    GDI32.Rectangle(hdc, rect.X, rect.Y - 2, rect.X + rect.Width, rect.Y + rect.Height + 4);
                    GDI32.EndPath(hdc);

                    IntPtr brush = GDI32.CreateSolidBrush(ColorTranslator.ToWin32(System.Drawing.Color.White));
                    IntPtr oldBrush = GDI32.SelectObject(hdc, brush);
                    // The XOR mix mode also applies to brush fills, so filling with white inverts
                    // the pixels under the rectangle.
                    GDI32.SetROP2(hdc, GDI32.R2_XORPEN);
                    GDI32.FillPath(hdc);
                    GDI32.SelectObject(hdc, oldBrush);

                    GDI32.DeleteObject(brush);
                    // The brush is deselected and deleted before the HDC is released.
                    g.ReleaseHdc(hdc);

                    path.Dispose();

                    g.Transform = transform.ToGDI();
                }
            }
        }

        /// <summary>
        /// Underlines the TSF range from Start to Start + Length line by line with the style the
        /// input method asked for. The pen width is 0.25, or 1 when bold, times MaxFontSize / 12.
        /// At 12 points Dot sets a dash pattern of 3 and 3 and Dash one of 6 and 3, Squiggle draws
        /// the same zigzag as spelling, and None draws nothing.
        /// </summary>
        private void DrawDisplayAttribute(APDFGraphics pGraphics, RichTextStore.DisplayAttributeItem pItem)
        {
            List<RTLine> wordWrapList = myRTRenderer.WordWrappedLines;
            int lineStart = 0;
            float lineWidth = 0.25f;
            if (pItem.LineBold)
            {
                lineWidth *= 4;
            }
            System.Drawing.Color color = pItem.LineColor;
            using (IPDFPen linePen = pGraphics.CreatePen(color.ToBBColor(), lineWidth))
            {
                RTLine line;
                for (int x = 0; x < wordWrapList.Count; lineStart += line.Count, ++x)
                {
                    line = wordWrapList[x];
                    int count = line.Count;

                    // The end is computed from the shifted start before clamping, so a range
                    // spanning several lines is split across them.
                    int start = pItem.Start - lineStart;
                    int end = start + pItem.Length;
                    if (start < 0)
                    {
                        start = 0;
                    }
                    if (end >= count)
                    {
                        end = count;
                    }
                    if (start < end)
                    {
                        // The padded size places the line the same way as the spelling zigzag.
                        float scale = line.MaxFontSize * 1.15f;
                        float x2 = 0;
                        RTChar last = line[start];
                        if (end < count)
                        {
                            var end1 = line[end];
                            x2 = myRTRenderer.GetCharacterPosition(end1).X;
                        }
                        else
                        {
                            // just render to the end to the last ... character
                            var end1 = line[count - 1];
                            x2 = myRTRenderer.GetCharacterPosition(end1).X + myRTRenderer.GetCharWidth(end1);
                        }

                        BBPointF pt = myRTRenderer.GetCharacterPosition(last);
                        float lineSpacingY = pt.Y - (scale * SPELLING_UNDERLINE_OFFSET);
                        float x1 = pt.X;

                        // At 12 points this is 1, which also scales the pen width set from
                        // lineWidth.
                        float dotLengthAndDashDistance = line.MaxFontSize / 12;
                        linePen.Width = lineWidth * dotLengthAndDashDistance;

                        float dashStyle;
                        IPDFGraphicsPath squigglePath;
                        switch (pItem.LineStyle)
                        {
                            case RichTextStore.DisplayAttributeILineStyleEnu.None:
                                break;
                            case RichTextStore.DisplayAttributeILineStyleEnu.Solid:
                                pGraphics.DrawLine(linePen, x1, lineSpacingY, x2, lineSpacingY);
                                break;
                            case RichTextStore.DisplayAttributeILineStyleEnu.Dot:
                                dashStyle = dotLengthAndDashDistance * 3;
                                linePen.SetDashPattern(new float[] { dashStyle, dotLengthAndDashDistance * 3 });
                                pGraphics.DrawLine(linePen, x1, lineSpacingY, x2, lineSpacingY);
                                break;
                            case RichTextStore.DisplayAttributeILineStyleEnu.Dash:
                                dashStyle = dotLengthAndDashDistance * 6;
                                linePen.SetDashPattern(new float[] { dashStyle, dotLengthAndDashDistance * 3 });
                                pGraphics.DrawLine(linePen, x1, lineSpacingY, x2, lineSpacingY);
                                break;
                            case RichTextStore.DisplayAttributeILineStyleEnu.Squiggle:
                                linePen.SetDashPattern(PDFDashStyle.Solid);
                                dashStyle = 2 * dotLengthAndDashDistance;
                                using (squigglePath = pGraphics.CreateGraphicsPath())
                                {
                                    for (float squiggle = x1; squiggle < x2; )
                                    {
                                        squigglePath.AddLine(new BBPointF(squiggle, lineSpacingY), new BBPointF(squiggle + dashStyle, lineSpacingY + dashStyle));
                                        squiggle += dashStyle;
                                        if (squiggle > x2)
                                        {
                                            break;
                                        }
                                        squigglePath.AddLine(new BBPointF(squiggle, lineSpacingY + dashStyle), new BBPointF(squiggle + dashStyle, lineSpacingY));
                                        squiggle += dashStyle;
                                    }

                                    pGraphics.DrawPath(linePen, squigglePath);
                                }
                                break;
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Assigns the rectangle only when it differs from the renderer's current one; without a
        /// renderer nothing happens.
        /// </summary>
        internal void UpdateRectangleF(BBRectangleF pRectangleF)
        {
            if (myRTRenderer != null)
            {
                if (myRTRenderer.RectangleF != pRectangleF)
                {
                    myRTRenderer.RectangleF = pRectangleF;
                }
            }
        }

        /// <summary>
        /// Collects candidate fonts: the queued font if there is one, else the fonts of the active
        /// elements, plus the body's font when the text is empty. It maps the language to a CJK
        /// type, with other languages giving Unknown, and applies the first better font the cache
        /// finds through SetStyle, which queues or applies it like any other style change.
        /// </summary>
        public void UpdateLanguage(LanguageID pLanguage)
        {
            List<AFontItem> fontItems = new List<AFontItem>();
            object item;
            if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out item))
            {
                fontItems.Add(item as AFontItem);
            }
            else
            {
                // A copy is taken so that adding the body below never changes ActiveElements.
                List<AElement> elements = new List<AElement>(this.ActiveElements);
                // Empty text has no active elements, so the body's font is used. This adds to a
                // copy, not the shared ActiveElements list.
                if (myRichText.Count == 0)
                {
                    elements.Add(myRichText.Body);
                }
                foreach (AElement element in elements)
                {
                    fontItems.Add(element.FontItem);
                }
            }
            AFontItem item2 = null;
            CJKTypeEnum cJKTypeEnum = CJKTypeEnum.Unknown;
            switch (pLanguage)
            {
                case LanguageID.Japanese:
                    cJKTypeEnum = CJKTypeEnum.Japanese;
                    break;
                case LanguageID.Korean:
                    cJKTypeEnum = CJKTypeEnum.Korean;
                    break;
                case LanguageID.ChineseSimplified:
                    cJKTypeEnum = CJKTypeEnum.ChineseSimplified;
                    break;
                case LanguageID.ChineseTraditional:
                    cJKTypeEnum = CJKTypeEnum.ChineseTraditional;
                    break;
            }

            // The loop stops at the first font for which the cache finds a better match.
            IFontCache fontCache = Factory.Worker.GetFontCache();
            foreach (AFontItem pFindItem in fontItems)
            {
                if (pFindItem != null && fontCache.TryFindBetterFont(pFindItem, cJKTypeEnum, out item2))
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.Font, item2);
                    break;
                }
            }
        }

        /// <summary>
        /// While this editor is enabled on that annotation, copies the flat text into it before the
        /// update: markup annotations through UpdateContentsFromRichText, others through Contents,
        /// and widgets are left alone.
        /// </summary>
        public void BeforeAnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation)
        {
            if (this.Enabled && this.RichText.Host == pAnnotation)
            {
                if (!(pAnnotation is AnnotationWidget))
                {
                    AnnotationMarkup annot;
                    if ((annot = (pAnnotation as AnnotationMarkup)) != null)
                    {
                        annot.UpdateContentsFromRichText(this.RichText.GetFlatText());
                        return;
                    }
                    pAnnotation.Contents = this.RichText.GetFlatText();
                }
            }
        }

        /// <summary>
        /// After an update, rebinds RichText to the annotation's current rich text object: a text
        /// field's or a combo box's for widgets, the markup's own otherwise. The setter carries
        /// edits over when the host stays the same.
        /// </summary>
        public void AnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation)
        {
            if (!this.Enabled || this.RichText.Host != pAnnotation)
            {
                return;
            }
            if (pAnnotation is AnnotationWidget)
            {
                AcroFormFieldText text;
                if ((text = ((pAnnotation as AnnotationWidget).FormField as AcroFormFieldText)) != null)
                {
                    this.RichText = text.RichText;
                }
                AcroFormFieldChoiceComboBox comboBox;
                if ((comboBox = ((pAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceComboBox)) != null)
                {
                    this.RichText = comboBox.RichText;
                }
            }
            else if (pAnnotation is AnnotationMarkup)
            {
                this.RichText = (pAnnotation as AnnotationMarkup).RichText;
            }
            this.RichTextContainer.InvalidateRichText(false);
        }

        #region ITextEditor

        /// <summary>
        /// Each ITextEditor style setter forwards to SetStyle, so it queues or applies a style by
        /// the same selection rules.
        /// </summary>
        void ITextEditor.SetTextColor(BBColor pColor)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
        }

        void ITextEditor.SetFont(AFontItem pFontItem)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, pFontItem);
        }

        void ITextEditor.SetFontStyle(FontStyleEnu pFontStyle)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, pFontStyle);
        }

        void ITextEditor.SetFontSize(float pFontSize)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, pFontSize);
        }

        void ITextEditor.SetFontUnderline(bool pUnderline)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, pUnderline);
        }

        void ITextEditor.SetFontStrikeThrough(bool pStrikeThrough)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, pStrikeThrough);
        }

        void ITextEditor.SetSubscript(bool pSubscript)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.Subscript, pSubscript);
        }

        void ITextEditor.SetSuperscript(bool pSuperscript)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.Superscript, pSuperscript);
        }

        void ITextEditor.SetJustification(HorizontalAlignmentEnum pJustification)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, pJustification);
        }

        void ITextEditor.SetLineHeight(float pLineHeight)
        {
            this.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, pLineHeight);
        }

        BBRectangle ITextEditor.ScreenBounds
        {
            get { return myContainer.ScreenBounds.ToBB(); }
        }

        IntPtr ITextEditor.Handle
        {
            get { return myContainer.Handle; }
        }

        bool ITextEditor.IsFocused
        {
            get { return myContainer.Focused; }
        }

        /// <summary>
        /// Count and characters come straight from the bound text, so indices match myCursorPos and
        /// the selection anchor.
        /// </summary>
        int ITextEditor.CharacterCount
        {
            get { return this.RichText.Count; }
        }

        char ITextEditor.GetChar(int pIndex)
        {
            return this.RichText[pIndex].Char;
        }

        BBPoint ITextEditor.GetScreenPoint(BBPoint pPDFPoint)
        {
            return myContainer.GetScreenPoint(pPDFPoint.ToGDI()).ToBB();
        }

        /// <summary>
        /// Passes pAllowUpdating through: false returns null rather than moving a caret that lies
        /// past the text.
        /// </summary>
        BBPointF[] ITextEditor.GetCursorPoints(bool pAllowUpdating)
        {
            return this.GetCursor(pAllowUpdating);
        }

        bool ITextEditor.TrimExtraText()
        {
            return this.RichTextRenderer.TrimExtraText();
        }

        void ITextEditor.FocusJump()
        {
            myContainer.FocusJump();
        }

        #endregion

        /// <summary>
        /// Applies a TSF replacement of the range from pStart to pEnd with pText. The new text is
        /// inserted at pEnd first and the old range deleted afterwards, so indices below pEnd stay
        /// valid: with pStart 2, pEnd 4 and "xy", "xy" is inserted at 4, then 2 characters at 2 are
        /// deleted, leaving "xy" at 2 to 4 with pEnd set to 2. With queued styles the last
        /// character goes into a new styled span at pEnd and the rest is inserted before it.
        /// Returns whether that styled insertion happened; the queue is not cleared here.
        /// </summary>
        bool ITextEditor.InsertText(string pText, uint pTextLength, int pStart, ref int pEnd, int pOldEnd)
        {
            bool inserted = false;
            if (this.StyleQueue.Count > 0)
            {
                AElement element = null;
                if (this.RichText.Count == 0 && RichText.Body.Children.Count == 0)
                {
                    element = RichText.Body;
                    element.AddTextElement();
                }
                else if (pStart >= this.RichText.Count)
                {
                    element = this.RichText.AddSpan();
                }
                else
                {
                    RTChar rtchar = this.RichText[pStart];
                    TextElement bodyText = rtchar.Parent;
                    element = bodyText.InsertSpanBefore(rtchar);
                }
                if (element != null)
                {
                    TextElement parentElement = element.Children[0] as TextElement;
                    RTChar newRTChar = parentElement.Add(pText[pText.Length - 1]);
                    // pStart + (pEnd - pStart) equals pEnd.
                    this.RichText.InsertUnsafe(pStart + (pEnd - pStart), newRTChar, false);

                    foreach (RichTextStyleItem item in this.StyleQueue)
                    {
                        item.ApplyStyle(element);
                    }
                    // Drops the styled last character. It uses pTextLength, so pText must hold
                    // exactly that many characters.
                    pText = pText.Substring(0, (int)pTextLength - 1);
                    inserted = true;
                }
            }
            // The rest of the text is inserted at pEnd, in front of any styled character already
            // placed there.
            this.RichText.Insert(pStart + (pEnd - pStart), pText, false);
            if (pStart != pEnd)
            {
                this.RichText.Delete(pStart, pEnd - pStart, false);
                pEnd = pStart;
            }
            // Marking the source as TSF stops OnRichText_TextChanged from passing this change back
            // to the text store.
            this.RichText.DoTextChanged(PDFRichText.TextChangeSourceEnu.TSF, pStart, pStart + (int)pTextLength, pOldEnd);
            this.SetDirty();
            return inserted;
        }
    }
}
