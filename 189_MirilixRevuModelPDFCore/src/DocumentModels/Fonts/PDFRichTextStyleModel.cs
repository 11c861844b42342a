using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;
using Mirilix.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.Type1.Standard14;
using RTLine = DradeZa.Fonts.RichText.RTLine; // Letting the compiler identify the context right
using PDFRichText = DradeZa.Fonts.RichText.PDFRichText;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts
{
    /// <summary>
    /// Editing state for one rich text body: cursor index, selection anchor, soft-wrap flag, queued
    /// styles and XML undo/redo history. Positions are indices into the flat char list of RichText,
    /// from 0 to Count. A SelectionPos of -1 means there is no anchor. Most members need RichText
    /// and its renderer to be assigned first.
    /// </summary>
    public class PDFRichTextStyleModel : BasePDFModel, ITextStyleExtendedModel
    {
        #region Class's variables

        private readonly IDocumentsCollection _documentsCollection;

        private IRichTextEditor m_oRichTextEditor;
        private int m_iCursorPos;               // Index in rich text body - insert txt at this pos
        /// <summary>
        /// When the cursor index is the end of a soft-wrapped line, the same index can be shown at
        /// the end of that line or at the start of the next; true picks the next line.
        /// </summary>
        private bool m_bCursorOnNextLine;
        /// <summary>
        /// The anchor end, opposite CursorPos. -1, or a value equal to CursorPos, means no
        /// selection.
        /// </summary>
        private int m_iSelectionStartPos;           // Current end of highlighted selection
        private bool m_bInterimSelection;
        
        private List<AElement> m_oActiveElements;   // List of selected elements - or elements occupied by the insert point
        /// <summary>
        /// Applies to the next typed or composed char only, then is cleared.
        /// </summary>
        private List<RichTextStyleItem> m_oStyleQueue;  // The styles to be applied at the insert point

        private bool m_bDirty;
            
        private PDFRichText _richText;          // The rich text body

        // Renderer & associated variables
        private DeviceRTRenderer m_oRichTextRenderer;

        private ARTRenderer.DisplayModeEnu m_eDisplayMode;
        private ARTRenderer.WordWrapModeEnu m_eWordWrapMode;

        /// <summary>
        /// Entries hold the body XML with cursor and anchor; restoring one reloads the whole body.
        /// </summary>
        private Stack<RichTextUndoItem> m_oUndoStack;
        private Stack<RichTextUndoItem> m_oRedoStack;
    
            
        /// <summary>
        /// True right after a baseline snapshot, keeping CanUndo false until another snapshot.
        /// </summary>
        private bool m_bUndoSnapshotInitial;
    

		#endregion

		#region Class's constructor
        public PDFRichTextStyleModel(ARTRenderer.DisplayModeEnu pDisplayMode, ARTRenderer.WordWrapModeEnu pWordWrapMode, IRichTextEditor pRichTextHelper, IDocumentsCollection pDocumentsCollection)
        {
            _documentsCollection = pDocumentsCollection;
            m_oRichTextEditor = pRichTextHelper;
            _richText = null;
            // m_iCursorPos is already 0, so this returns early and the editor is not called.
            CursorPos = 0;
            m_bCursorOnNextLine = false;
            SelectionPos = -1;
            m_oRichTextRenderer = null;
            
            m_eDisplayMode = pDisplayMode;
            m_eWordWrapMode = pWordWrapMode;
            m_bInterimSelection = false;

            m_oUndoStack = new Stack<RichTextUndoItem>();
            m_oRedoStack = new Stack<RichTextUndoItem>();
            m_bUndoSnapshotInitial = true;

            m_oActiveElements = new List<AElement>();
            m_oStyleQueue = new List<RichTextStyleItem>();

            m_bDirty = false;
        }

        /// <summary>
        /// null when there is no collection, body, host or document, or no model with that key.
        /// </summary>
        internal IDocumentModel DocumentModel => _documentsCollection?.FindKey(RichText?.Host?.Document?.Key);
        #endregion

		#region Class's methods
        
        /// <summary>
        /// Looks up a given style and returns it's object value - if it exists
        /// </summary>
        /// <param name="pStyleEnu"></param>
        /// <param name="pStyleObj"></param>
        /// <returns></returns>
        public bool LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu pStyleEnu, out object pStyleObj)
        {
            // Searches newest first, so the latest entry for an enum wins. Sub- and superscript
            // share one slot, so a lookup for one misses while the other is queued.
            pStyleObj = null;
            int iNumItems = m_oStyleQueue.Count;
            if (iNumItems > 0)
            {
                for (int i = iNumItems - 1; i >= 0; i--)
                {
                    RichTextStyleItem rtsi = m_oStyleQueue[i];
                    if (rtsi.StyleEnu == pStyleEnu)
                    {
                        pStyleObj = rtsi.Style;
                        return true;
                    }
                }	// For loop
            }	// Num items > 0
            return false;
        }

        /// <summary>
        /// TRUE if we have a margin
        /// </summary>
        public bool MarginSet => RichText.Body.MarginSet;

        /// <summary>
        /// The Margin of the text
        /// </summary>
        public float? Margin
        {
            get { return RichText.Body.Margin; }
            set
            {
                // Don't set it if there is no value or they are the same
                if (!value.HasValue || value == Margin)
                    return;

                // The snapshot precedes the change, so Undo restores the old margin.
                TakeUndoSnapshot();
                m_bDirty = true;
                RichText.Body.Margin = value.Value;
                // This doesn't actually change the text in the body - but the call is needed to update the location rect for the body
                RichText.DoTextChanged(0, 0, 0);
                NotifyPropertyChanged();	
            }            
        }

        /// <summary>
        /// Sets the StyleEnu to the pStyleObj for the current selected range or insertion point.
        /// At an insertion point the style is queued for the next typed character.
        /// If we are empty, the style is applied directly.
        /// </summary>
        /// <param name="pStyle"></param>
        /// <param name="pStyleObj"></param>
        private void SetStyle(PDFRichText.RichTextStyleSetEnu pStyle, object pStyleObj)
        {
            // A locked editor ignores the request, and nothing is queued.
            if (m_oRichTextEditor.Locked)
                return;

            int iTextCount = RichText.Count;
            bool bEmpty = (iTextCount == 0);

            int iStart = SelectionPos;
            int iEnd = CursorPos;

            // For empty text, bEmpty forces the direct branch below. The exception is Justify and
            // LineHeight, which find no lines and are queued.
            if (bEmpty)
            {
                // If we are empty, we don't have a selection - but we pretend we do.
                iStart = 0;
            }

            if (iStart > iEnd)
            {
                // Swap - we want it ascending
                int iTemp = iStart;
                iStart = iEnd;
                iEnd = iTemp;
            }

            // If the style to set is Justify or LineHeight, and we are not in a selection, we have to set that style for the entire line (see bug 423919)
            bool bStyleHack = false;    // TRUE if we can't work via the style queue
            // Justify and LineHeight work on whole lines. Example: two lines covering chars 0–4
            // and 5–9 with the cursor at 7 give start 5 and end 9, raised to 10 because 9 is the
            // last char of the text.
            if (pStyle == PDFRichText.RichTextStyleSetEnu.Justification || pStyle == PDFRichText.RichTextStyleSetEnu.LineHeight)
            {
                List<RTLine> oActiveLines = ActiveLines;
                if (oActiveLines.Count > 0)
                {
                    RTLine rtstart = oActiveLines[0];
                    RTLine rtlast = oActiveLines[oActiveLines.Count - 1];
                    iStart = RichText.IndexOf(rtstart[0]);
                    iEnd = RichText.IndexOf(rtlast[rtlast.Count - 1]);
                    if (iEnd == (RichText.Count - 1))
                        iEnd = RichText.Count;   // Add the char at the end
                }
                else
                    bStyleHack = true;
            }

            // Queued when non-empty text has no non-empty range, or when a line style found no
            // lines. Otherwise applied straight from iStart to iEnd. Empty text with any other
            // style is applied from 0 to CursorPos rather than queued.
            if (!(((iStart >= 0) && (iStart != iEnd)) || bEmpty) || bStyleHack)
            {
                // Add it to our pending queue, or reset it if it's there.
                RichTextStyleItem oNewQueueItem = RichText.GetRichTextStyleItem(pStyle, pStyleObj);
                bool bFound = false;
                for (int i = 0; i < m_oStyleQueue.Count; i++)
                {
                    RichTextStyleItem rtsi = m_oStyleQueue[i];
                    // Keeps one queue entry per Comparer/Setter pair. A repeated style replaces
                    // its entry in place and keeps that entry's position in the queue.
                    if ((rtsi.Comparer == oNewQueueItem.Comparer) && (rtsi.Setter == oNewQueueItem.Setter))
                    {
                        m_oStyleQueue[i] = oNewQueueItem;
                        bFound = true;
                        break;
                    }
                    // Subscript and superscript exclude each other - replace the queued one in this case
                    if (((rtsi.StyleEnu == PDFRichText.RichTextStyleSetEnu.Subscript) && (pStyle == PDFRichText.RichTextStyleSetEnu.Superscript)) ||
                        ((rtsi.StyleEnu == PDFRichText.RichTextStyleSetEnu.Superscript) && (pStyle == PDFRichText.RichTextStyleSetEnu.Subscript)))
                    {
                        m_oStyleQueue[i] = oNewQueueItem;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                    m_oStyleQueue.Add(oNewQueueItem);
            }
            else
            {
                // No refresh here; the public setters call NotifyPropertyChangedRefresh after
                // SetStyle.
                TakeUndoSnapshot(false);
                // Should we just apply the needed tag?
                if ((iStart >= 0) && RichText.SetStyle(pStyle, pStyleObj, iStart, iEnd))
                {
                    m_bDirty = true;
                    UpdateActiveElements();
                }
            }
        }

        /// <summary>
        /// Get the font's style - based on all the elements selected
        /// </summary>
        /// <returns></returns>
        private Standard14.FontStyleEnu GetFontStyle()
        {
            // A queued FontStyle wins. Otherwise the result is the style shared by all active
            // elements, and mixed styles or no active elements give Regular. Setting Bold on a
            // range mixing italic and plain text therefore yields Bold without Italic.
            Standard14.FontStyleEnu eFontStyle = Standard14.FontStyleEnu.None;
            object o;
            if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out o))
            {
                eFontStyle = (Standard14.FontStyleEnu)o;
            }
            else
            {
                bool bFirst = false;
                foreach (AElement e in m_oActiveElements)
                {
                    Standard14.FontStyleEnu fs = e.FontStyle;
                    if (bFirst)
                    {
                        if (fs != eFontStyle)
                            return Standard14.FontStyleEnu.None;
                    }
                    eFontStyle = fs;
                    bFirst = true;                    
                }
            }
            return eFontStyle;
        }

        /// <summary>
        /// The live list; changes made through it skip the refresh that ClearStyleQueue requests.
        /// </summary>
        public List<RichTextStyleItem> StyleQueue
        {
            get
            {
                return m_oStyleQueue;
            }
        }

        /// <summary>
        /// Clear the advanced style queue
        /// </summary>
        public void ClearStyleQueue()
        {
            // Refreshes only when something was removed.
            if (m_oStyleQueue.Count > 0)
            {
                m_oStyleQueue.Clear();
                m_oRichTextEditor?.RefreshRequest();
            }
        }

        /// <summary>
        /// Inserts one typed char at pCursorPos, wrapping it in a new styled span when styles are
        /// queued. Returns false only when the editor is locked or the renderer refuses more text.
        /// The queue is cleared after every accepted char.
        /// </summary>
        public bool ProcessStyleQueue(int pCursorPos, char pChar, bool pTriggerEvent)
        {
            if (m_oRichTextEditor.Locked)
                return false;
            if (!m_oRichTextRenderer.CanAdd)
                return false;

            m_bDirty = true;
            if (m_oStyleQueue.Count == 0)
            {
                // Without queued styles, a snapshot is taken only before a space, so a typed word
                // undoes as one step. Example: after typing "ab cd", Undo returns to "ab".
                if (pChar == ' ')
                    TakeUndoSnapshot();
                RichText.Insert(pCursorPos, pChar, pTriggerEvent);
                // Only pCursorPos is rechecked here; the styled path below rechecks everything.
                m_oRichTextEditor?.CheckSpelling(pCursorPos);
            }
            else
            {
                TakeUndoSnapshot();
                // Apply the pending styles on the new char
                AElement eNew = null;
                // An empty, childless body is itself used as the span. AddTextElement gives it the
                // TextElement read below.
                if ((RichText.Count == 0) && (RichText.Body.Children.Count == 0))
                {
                    // If we're empty - add a text span to it
                    eNew = RichText.Body;
                    eNew.AddTextElement();
                }
                else if (pCursorPos >= RichText.Count)
                {
                    // Append
                    eNew = RichText.AddSpan();
                }
                else
                    eNew = RichText.InsertSpanAt(pCursorPos);       // Insert      

                if (eNew != null)
                {
                    // The span's first child is taken as its TextElement. The char is added there
                    // and then placed in the flat char list at pCursorPos without raising an
                    // event.
                    TextElement te = eNew.Children[0] as TextElement;
                    RTChar rtAdded = te.Add(pChar);
                    RichText.InsertUnsafe(pCursorPos, rtAdded, false);

                    foreach (RichTextStyleItem r in m_oStyleQueue)
                    {
                        r.ApplyStyle(eNew);
                    }
                    
                    // One change event covers the single char, from pCursorPos to pCursorPos + 1.
                    if (pTriggerEvent)
                        RichText.DoTextChanged(pCursorPos, pCursorPos + 1, pCursorPos);
                    UpdateActiveElements(); // Update our active status
                    NotifyPropertyChanged(null);
                }
                m_oRichTextEditor?.CheckSpelling();
            }
            // Cleared even when no span could be created, so queued styles never outlive one
            // accepted char.
            m_oStyleQueue.Clear();
            return true;
        }

        /// <summary>
        /// Raised when the body of the rich text is changed
        /// </summary>
        /// <param name="pArgs"></param>
        private void TextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            m_oRichTextEditor.DoTextChanged(pArgs);
        }

        /// <summary>
        /// Returns m_oRichText
        /// </summary>
        public PDFRichText RichText
        {
            get 
            {
                return _richText;
            }
            set
            {
                // The old body is unhooked before it is replaced, so it stops forwarding change
                // events here.
                if (_richText != null && _richText != value)
                    _richText.OnTextChanged -= TextChanged;

                if (_richText != value)
                {
                    m_oRichTextEditor?.ClearSpellingWords();

                    if(value != null)
                    { 
                        // Copy the old annotation's text to the new one, if we have an assigned one.
                        bool bDifferentDocuments = false;
                        // A body with a different Host gets no copied text. One with the same Host
                        // receives the old body's XML, or its flat text when the old body has no
                        // rich text support.
                        if ((_richText != null) && (value != null) && (_richText.Host != value.Host))
                        {
                            // Different document means we need to convert
                            bDifferentDocuments = true;
                        }
                        string strXML = null;
                    if ((_richText != null) && (!bDifferentDocuments))
                    {
                        if (_richText.SupportRichText)
                        {
                            strXML = _richText.SaveXML();
                        }
                        else
                        {
                            strXML = _richText.GetFlatText();
                        }
                    }
                    // From here _richText is the new body. Temporary remote documents get neither
                    // the copied text nor a baseline snapshot.
                    _richText = value;
                    // populate the rich text with the formatted text - but don't do this for temporary document view annotations
                    if (!_richText.Host.Document.IsTempRemote)
                        {
                            if (strXML != null)
                            {
                                if (_richText.SupportRichText)
                                {
                                    // insert the original rich text XML here
                                    _richText.LoadXML(strXML);
                                }
                                else
                                {
                                    // insert the original text (no rich text so only insert flat text) to the desired rich text type
                                    // get flat text for the annotation source and set it to the target
                                    _richText.LoadFlatText(strXML);
                                }
                            }
                        else
                            {
                                // No old text to copy
                            m_bDirty = false;
                                // Nothing was copied, so the fresh text becomes the clean
                                // baseline. Older undo entries are kept; Reset clears them.
                                TakeUndoSnapshot();
                            // Must come after TakeUndoSnapshot, which clears this flag. The
                            // snapshot just taken is the baseline of the fresh text, and CanUndo
                            // stays false until the next snapshot.
                            m_bUndoSnapshotInitial = true;
                            }
                        }
                        m_oRichTextEditor?.CheckSpelling();
                        // Hooked after loading, so any change event raised by the load itself is
                        // not forwarded to the editor.
                        _richText.OnTextChanged += TextChanged;

                        // Each new body gets its own renderer, sized to the editor's current
                        // Bounds.
                        m_oRichTextRenderer = new DeviceRTRenderer(_richText, m_oRichTextEditor.Bounds, m_eDisplayMode, m_eWordWrapMode);
                    }
                    else
                    {
                        // Clearing the body also drops the renderer; cursor, style and navigation
                        // members need a body again before use.
                        _richText = null;
                        m_oRichTextRenderer = null;
                        m_bDirty = false;
                    }

                    NotifyPropertyChanged(null);	
                }
            }
        }

        /// <summary>
        /// Returns m_oDeviceRTRenderer
        /// </summary>
        public ARTRenderer RichTextRenderer
        {
            get
            {
                return m_oRichTextRenderer;
            }
        }

        /// <summary>
        /// Clears history, selection, active elements and queue, and puts the cursor at 0 without
        /// reporting it as user interaction. The body, renderer and dirty flag are kept.
        /// </summary>
        public void Reset()
        {
            m_oUndoStack.Clear();
            m_oRedoStack.Clear();
            m_oActiveElements.Clear();
            SetCursorPos(0, false);
            m_bCursorOnNextLine = false;
            SelectionPos = -1;
            m_oStyleQueue.Clear();
        }


        /// <summary>
        /// Returns m_oActiveElements
        /// </summary>
        public List<AElement> ActiveElements
        {
            get
            {
                return m_oActiveElements;
            }
        }

        /// <summary>
        /// Returns a list of the lines that are covered by the current range
        /// selection
        /// </summary>
        public List<RTLine> ActiveLines
        {
            get
            {
                // Each char is matched by a linear search of WordWrappedLines, so a range costs
                // chars × lines. The list is empty when the renderer has no lines.
                List<RTLine> oResults = new List<RTLine>();
                List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
                if (wordWrappedLines == null)
                    return oResults;

                if (!HasSelection)
                {
                    // Cursor at the end
                    int iCount = RichText.Count;
                    // Without a selection, the line holding the char at the cursor is used. At the
                    // end of the text it is the line of the last char, unless that char is '\r',
                    // in which case the list stays empty.
                    if (CursorPos < iCount)
                    { 
                        RTChar rtChar = RichText[CursorPos];
                        foreach (RTLine l in wordWrappedLines)
                        {
                            if (l.Contains(rtChar))
                            {
                                oResults.Add(l);
                                break;
                            }
                        }                        
                    }
                    else if ((CursorPos == iCount) && (CursorPos > 0))
                    {
                        int iRTIndex = CursorPos - 1;
                        RTChar rtChar = RichText[iRTIndex];
                        
                        // We don't want to register the return char as something on the next line
                        if (rtChar.Char != '\r')
                        {
                            foreach (RTLine l in wordWrappedLines)
                            {
                                if (l.Contains(rtChar))
                                {
                                    oResults.Add(l);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    int iStart = SelectionPos;
                    int iEnd = CursorPos;
                    if (iStart > iEnd)
                    {
                        // Swap - we want it ascending
                        int iTemp = iStart;
                        iStart = iEnd;
                        iEnd = iTemp;
                    }

                    // Each line is added once, in the order its first char is met.
                    for (int i = iStart; i < iEnd; i++)
                    {
                        RTChar rtChar = RichText[i];
                        // Get the line that contains this character
                        foreach (RTLine l in wordWrappedLines)
                        {                            
                            if (l.Contains(rtChar))
                            {
                                if (oResults.Contains(l))
                                    break;
                                oResults.Add(l);
                                break;
                            }
                        }
                    }
                }
                return oResults;
            }
        }

        /// <summary>
        /// Returns or sets m_bDirty
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return m_bDirty;
            }
            set
            {
                // Notifies only on a real change; other members write m_bDirty directly and raise
                // no notification for it.
                if (m_bDirty == value)
                    return;

                m_bDirty = value;

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Sets the text as dirty
        /// </summary>
        public void SetDirty()
        {
            IsDirty = true;
        }

        /// <summary>
        /// Clears the dirty flag
        /// </summary>
        public void ClearDirty()
        {
            IsDirty = false;
        }

        /// <summary>
        /// Returns or sets m_iCursorPos - we can adjust this if the IME changes the cursor!
        /// </summary>
        public int CursorPos
        {
            get
            {
                return m_iCursorPos;
            }
            set
            {
                SetCursorPos(value, true);
            }
        }

        /// <summary>
        /// Does the actual set of the cursor position - with the knowledge from the caller
        /// if it was due to user interaction (for accessibility).
        /// </summary>
        /// <param name="pCursorPos"></param>
        /// <param name="pFromUserInteraction"></param>
        /// <returns></returns>
        public void SetCursorPos(int pCursorPos, bool pFromUserInteraction)
        {
            // An unchanged position raises neither DoCursorUpdated nor a property change.
            if (CursorPos == pCursorPos)
                return;

            m_iCursorPos = pCursorPos;

            // Tells the editor whether the move came from the user.
            m_oRichTextEditor.DoCursorUpdated(pFromUserInteraction);

            NotifyPropertyChanged("CursorPos");	
        }


        /// <summary>
        /// Returns m_bCursorOnNextLine
        /// </summary>
        public bool CursorOnNextLine
        {
            get
            {
                return m_bCursorOnNextLine;
            }
        }

        /// <summary>
        /// Returns or sets m_iSelectionStartPos
        /// </summary>
        public int SelectionPos
        {
            get
            {
                return m_iSelectionStartPos;
            }
            set
            {
                if (m_iSelectionStartPos == value)
                    return;

                m_iSelectionStartPos = value;

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True if interim selection
        /// </summary>
        public bool IsInterimSelection
        {
            get { return m_bInterimSelection; }
        }

        /// <summary>
        /// Updates ONLY the cursor and spell check it but doesn't move the caret location - this is used by read-only views
        /// </summary>
        /// <param name="pCursorPos"></param>
        /// <param name="pUpdateSpelling"></param>
        public void UpdateCursor(int pCursorPos, bool pUpdateSpelling)
        {
            try
            {
                // Notifications are held until the finally block, so listeners see the finished
                // state once, even if a step throws.
                SuspendPropertyChanged(null);

                // This overload leaves SelectionPos as it is, so an existing anchor now spans to
                // the new cursor.
                bool bSelection = HasSelection;
                CursorPos = pCursorPos;
                UpdateActiveElements();
                
                // Raised explicitly because the CursorPos setter stays silent when the position is
                // unchanged.
                NotifyPropertyChanged("CursorPos");	
                if (pUpdateSpelling)
                    m_oRichTextEditor?.CheckSpelling();
                // HasSelection is derived, so its change is found by comparing the values before
                // and after.
                if (bSelection != HasSelection)
                    NotifyPropertyChanged("HasSelection");
            }
            finally
            { 
                ResumeAndNotifyPropertyChanged(null); 
            }
        }

        /// <summary>
        /// Updates the cursor position (call from non-UI thread) and caret
        /// </summary>
        /// <param name="pCursorPos"></param>
        /// <param name="pSelectionStartPos"></param>
        /// <param name="pUpdateSpelling"></param>
        /// <returns></returns>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pUpdateSpelling)
        {
            try
            {
                SuspendPropertyChanged(null);

                bool bSelection = HasSelection;
                CursorPos = pCursorPos;
                SelectionPos = pSelectionStartPos;
                // Resets the interim flag; only the TSF overload can set it.
                m_bInterimSelection = false;
                
                UpdateActiveElements();
                
                NotifyPropertyChanged("CursorPos");	
                if (pUpdateSpelling)
                    m_oRichTextEditor?.CheckSpelling();
                if (bSelection != HasSelection)
                    NotifyPropertyChanged("HasSelection");
            }
            finally
            { 
                ResumeAndNotifyPropertyChanged(null); 
            }
        }

        /// <summary>
        /// Updates the cursor position (call from non UI thread)
        /// </summary>
        /// <param name="pCursorPos"></param>
        /// <param name="pSelectionStartPos"></param>
        /// <param name="pCursorOnNextLine"></param>
        /// <param name="pUpdateSpelling"></param>
        /// <returns></returns>
        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling)
        {
            UpdateCursor(pCursorPos, pSelectionStartPos, pCursorOnNextLine, pUpdateSpelling, false, false);
        }

        public void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pCursorOnNextLine, bool pUpdateSpelling, bool pFromTSF, bool pInterimChar)
        {
            try
            {
                SuspendPropertyChanged(null);

                bool bSelection = HasSelection;
                // A move reported by TSF is not treated as user interaction.
                SetCursorPos(pCursorPos, !pFromTSF);
                SelectionPos = pSelectionStartPos;
                m_bInterimSelection = pInterimChar;
                m_bCursorOnNextLine = pCursorOnNextLine;
                
                UpdateActiveElements();
                
                if (pUpdateSpelling)
                    m_oRichTextEditor?.CheckSpelling();
                if (bSelection != HasSelection)
                    NotifyPropertyChanged("HasSelection");
            }
            finally
            { 
                ResumeAndNotifyPropertyChanged(null); 
            }
        }

        public void UpdateActiveElements()
        {
            int iCount = RichText.Count;
            // Empty text leaves the list unchanged.
            if (iCount == 0)
                return;

            if (SelectionPos < 0 || SelectionPos == CursorPos)
            {
                // Not in selection, we just want the style at the cursor pos
                RTChar rtChar = null;
                // At the end of the text, the last char stands in for the char under the cursor.
                if (CursorPos < iCount)
                {
                    int iRTIndex = CursorPos;
                    rtChar = RichText[iRTIndex];
                }
                else if (iCount > 0)
                {
                    int iRTIndex = iCount - 1;
                    rtChar = RichText[iRTIndex];
                }

                // Element, not a CR or LF in case that is what we are using to the point the cursor to to load the style from
                if (rtChar.CharType == RTChar.CharTypeEnu.Normal)
                {
                    // An element char takes its style from the char before the cursor, unless that
                    // char is '\r'.
                    if (CursorPos > 0)
                    {
                        int iRTIndex = CursorPos - 1;
                        RTChar rtCharPrevious = RichText[iRTIndex];
                        if (rtCharPrevious.Char != '\r')
                        {
                            rtChar = rtCharPrevious;
                        }
                    }
                }

                // Skips the refresh when the single active element is unchanged.
                if (m_oActiveElements.Count == 1 && m_oActiveElements[0] == rtChar.Parent)
                    return; // optimization - no need to trigger an update if we haven't changed the active elements

                m_oActiveElements.Clear();
                if (rtChar != null)
                    m_oActiveElements.Add(rtChar.Parent);
            }
            else
            {
                // In a range - we go through all the elements in the range and collect them.
                int iStart = SelectionPos;
                int iEnd = CursorPos;
                if (iEnd < iStart)
                {
                    int iTemp = iStart;
                    iStart = iEnd;
                    iEnd = iTemp;
                }

                // Only the keys are used; the counts are not read.
                Dictionary<AElement, int> oDictActive = new Dictionary<AElement, int>();
                for (int i = iStart; i < iEnd; i++)
                {
                    RTChar rtChar = RichText[i];
                    int iExisting;
                    if (oDictActive.TryGetValue(rtChar.Parent, out iExisting))
                        oDictActive[rtChar.Parent] = iExisting + 1;
                    else
                        oDictActive.Add(rtChar.Parent, 1);
                }

                // Optimization - if both lists are the same, don't update
                if (oDictActive.Count == m_oActiveElements.Count)
                {
                    // The same set of elements counts as unchanged whatever their order.
                    bool bExists = true;
                    foreach (AElement eExisting in m_oActiveElements)
                    {
                        if (!oDictActive.ContainsKey(eExisting))
                        {
                            bExists = false;
                            break;
                        }
                    }

                    // If we exist, don't refresh the dictionary
                    if (bExists)
                        return;
                }
                

                m_oActiveElements.Clear();
                foreach (KeyValuePair<AElement, int> kvp in oDictActive)
                    m_oActiveElements.Add(kvp.Key);
            }


            // The editor is asked to redraw only when the list was rebuilt.
            if (m_oRichTextEditor != null)
                m_oRichTextEditor.RefreshRequest();
        }

        /// <summary>
        /// Gets the next cursor position for navigation purposes.
        /// </summary>
        /// <param name="pSelecting">True if the next cursor position should be calculated as if shift is held down</param>
        /// <returns></returns>
        public int GetNextCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;

            // Without Shift, a selection collapses to its larger end.
            if (!pSelecting && HasSelection)
            {
                int iCursorPosPartOne = CursorPos;
                int iCursorPosPartTwo = SelectionPos;

                if (iCursorPosPartOne > iCursorPosPartTwo)
                    return iCursorPosPartOne;
                else
                    return iCursorPosPartTwo;
            }

            int iCount = RichText.Count;
            if (iCount == 0)
                return CursorPos;
            // From the last char or beyond, the move ends at Count, the position after the final
            // char.
            if (CursorPos >= (iCount - 1))
                return iCount;

            List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
            int iSumLines = 0;
            for (int i = 0; i < wordWrappedLines.Count; i++)
            {
                RTLine rtl = wordWrappedLines[i];
                // Right arrow at the end of a soft-wrapped line keeps the index and only sets the
                // next-line flag, moving the caret to the start of the next line. The next press,
                // with the flag set, advances the index. Example: soft-wrapped lines of 5 and 4
                // chars, cursor 5 with the flag clear, gives 5 with the flag set, then 6.
                if ((CursorPos == (iSumLines + rtl.Count)) && (rtl[rtl.Count - 1].Char != '\r') && !m_bCursorOnNextLine)
                {
                    // We are on a soft-wrapped char - clear this position
                    pCursorOnNextLine = true;
                    return CursorPos;
                }
                iSumLines += rtl.Count;
            }
            return CursorPos + 1;
        }

        /// <summary>
        /// Gets the previous cursor positions for navigation
        /// </summary>
        /// <param name="pSelecting">True if the previous cursor position should be calculated as if the shift key is held down</param>
        /// <returns></returns>
        public int GetPreviousCursorPosition(out bool pCursorOnNextLine, bool pSelecting)
        {
            pCursorOnNextLine = false;

            int iCursorPos = CursorPos;
            bool bHasSelection = HasSelection;

            if (!pSelecting)                // shift not held down
            {
                // Without Shift, a selection collapses to its smaller end, and that end is
                // returned as it is rather than one before it. Empty text still returns CursorPos.
                if (bHasSelection)
                {
                    int iCursorPosPartOne = CursorPos;
                    int iCursorPosPartTwo = SelectionPos;

                    if (iCursorPosPartOne < iCursorPosPartTwo)
                        iCursorPos = iCursorPosPartOne;
                    else
                        iCursorPos = iCursorPosPartTwo;
                }
            }
            else
            {
                // With Shift held the selection is ignored, so the step is always one char back
                // from the cursor's own position.
                bHasSelection = false;
            }

            // If empty - hard cursor is at 0
            if (RichText.Count == 0)
                return CursorPos;

            // hard cursor is at 0
            if (iCursorPos == 0)
            {
                return 0;
            }

            // With the next-line flag set, left arrow keeps the index and returns with the flag
            // cleared, moving the caret back to the end of the previous line.
            if (m_bCursorOnNextLine)
            {
                return iCursorPos;
            }

            List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
            int iSumLines = 0;
            for (int i = 0; i < wordWrappedLines.Count; i++)
            {
                RTLine rtl = wordWrappedLines[i];

                if (i > 0)
                {
                    RTLine rtlPrev = wordWrappedLines[i - 1];
                    // iSumLines is the first index of line i. Without a selection the match is one
                    // after that index; with one, it is the collapsed start itself. Example: for
                    // a soft-wrapped first line of 5 chars, cursor 6 with no selection gives 5,
                    // and a selection starting at 5 collapses to 5. Both set the next-line flag.
                    int iCursorPos2 = bHasSelection ? iSumLines : iSumLines + 1;
                    int iCursorPos3 = bHasSelection ? iCursorPos : iCursorPos - 1;

                    if (
                          (iCursorPos == iCursorPos2) && 
                          (rtlPrev[rtlPrev.Count - 1].Char != '\r')
                       )
                    {
                        // We are on the next line - clear this position if the line is soft-wrapped.
                        pCursorOnNextLine = true;
                        return iCursorPos3;
                    }
                }
                iSumLines += rtl.Count;
            }

            // In a selection
            if (bHasSelection)
            {
                return iCursorPos;
            }

            return iCursorPos - 1;
        }

        /// <summary>
        /// Get the cursor position of the start of the line that the current cursor is on
        /// </summary>
        /// <returns></returns>
        public int GetCursorPositionStartOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            if (RichText.Count == 0)
                return 0;

            int iSumLines = 0;
            List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
            for (int i = 0; i < wordWrappedLines.Count; i++)
            {
                RTLine rtl = wordWrappedLines[i];
                int iCount = rtl.Count;

                // A cursor right after a line ending in '\r' is already at the start of the next
                // line and is returned unchanged.
                if (CursorPos == (iSumLines + iCount) && (rtl[iCount - 1].Char == '\r'))
                {
                        return CursorPos;
                }

                // Line ends are inclusive, so an index on a wrap point matches the earlier line.
                // Example: soft-wrapped lines of 5 and 4 chars with the cursor at 7 return 5 and
                // set the next-line flag.
                if ((CursorPos >= iSumLines) && (CursorPos <= (iSumLines + iCount)))
                {
                    // Any line after the first sets the flag, so the caret is drawn at the start
                    // of that line, not at the end of the line above.
                    if (i > 0)
                    {
                        // We are on a wrapped line - mark the cursor as being on the next line
                        pCursorOnNextLine = true;
                    }

                    return iSumLines;
                }
                iSumLines += iCount;
            }
            return 0;
        }

        /// <summary>
        /// Get the cursor position to be set when the end line button is pressed. 
        /// Used for Accessibility with Eye Gaze
        /// </summary>
        /// <param name="pCursorOnNextLine"></param>
        /// <returns></returns>
        public int GetCursorPositionEndOfLine(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            if (RichText.Count == 0)
                return 0;

            int iSumLines = 0;
            List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
            for (int i = 0; i < wordWrappedLines.Count; i++)
            {
                RTLine rtl = wordWrappedLines[i];
                int iCount = rtl.Count;

                if (iCount == 0)
                    continue;

                int iPositionToCheck = CursorPos;

                // && binds tighter than ||, so the next-line flag nudges the index on every line.
                // A cursor just after a '\r' line is nudged past that line's inclusive end so that
                // the following line matches.
                if ((iPositionToCheck == iSumLines + iCount) && (rtl[iCount - 1].Char == '\r') || m_bCursorOnNextLine)
                {
                    iPositionToCheck++;
                }

                if ((iPositionToCheck >= iSumLines) && (iPositionToCheck <= (iSumLines + iCount)))
                {
                    int iEndOfLine = iSumLines + iCount;
                    // The end stops before a trailing '\r' so the caret stays on this line.
                    // Example: lines "abc\r" and "de" with the cursor at 1 give 3, and with the
                    // cursor at 4 give 6.
                    if (rtl[iCount - 1].Char == '\r')
                    {
                        iEndOfLine--;
                    }

                    return iEndOfLine;
                }

                iSumLines += iCount;
            }

            // Past all lines, the total char count is returned.
            return iSumLines;
        }

        /// <summary>
        /// Get the next word cursor position from the current cursor position.
        /// </summary>
        /// <param name="pCursorOnNextLine"></param>
        /// <returns></returns>
        public int GetNextWordCursorPosition(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int iSelPos = CursorPos;
            int iCount = RichText.Count;

            if (iCount == 0)
                return CursorPos;

            bool bFound = false;
            bool bCR = false;

            // Starting on a space or '\r', the first pass checks that char instead of stepping
            // over it.
            if (iSelPos < iCount)
            {
                RTChar otc = RichText[iSelPos];
                if (otc.Char == '\r' || otc.Char == ' ')
                    bCR = true;
            }

            // The loop never looks past the next-to-last char. If no break was found, the cursor
            // then moves one more.
            while (!bFound && iSelPos < iCount - 1)
            {
                if (!bCR)
                    iSelPos = iSelPos + 1;
                else
                    bCR = false;

                RTChar otc = RichText[iSelPos];

                // Stops just after a space. Example: "ab cd" from 0 gives 3.
                if (otc.Char == ' ')
                {
                    if (iSelPos < iCount)
                    {
                        iSelPos++;
                    }

                    List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
                    int iSumLines = 0;
                    for (int i = 0; i < wordWrappedLines.Count; i++)
                    {
                        RTLine rtl = wordWrappedLines[i];
                        int iCount1 = rtl.Count;
                        // Sets the next-line flag when the new index is the end of a line and the
                        // flag is not already set.
                        if (iSelPos == (iSumLines + iCount1) && !m_bCursorOnNextLine)
                        {
                            pCursorOnNextLine = true;
                            break;
                        }
                        iSumLines += iCount1;
                    }

                    bFound = true;
                    break;
                }
                // Stops on any other non-alphanumeric char, or just after it when it is '\r'.
                if (!Char.IsLetterOrDigit(otc.Char))
                {
                    if (otc.Char == '\r')
                    {
                        if (iSelPos < iCount)
                        {
                            iSelPos++;
                        }
                    }
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                if (iSelPos < iCount)
                {
                    iSelPos++;
                }
            }

            return iSelPos;
        }

        /// <summary>
        /// Get the previous word cursor position from the current cursor position.
        /// </summary>
        /// <param name="pCursorOnNextLine"></param>
        /// <returns></returns>
        public int GetPreviousWordCursorPosition(out bool pCursorOnNextLine)
        {
            pCursorOnNextLine = false;
            int iSelPos = CursorPos;
            int iCount = RichText.Count;

            if (iCount == 0)
                return CursorPos;

            bool bFound = false;

            // The char just before the cursor is stepped over before the search, so a cursor right
            // after a space still jumps back a whole word. Example: in "ab cd", 5 gives 3 and 3
            // gives 0.
            if (iSelPos > 0)
            {
                iSelPos--;
            }

            // Reaching index 0 ends the search there.
            while (!bFound && iSelPos > 0)
            {
                iSelPos--;

                RTChar otc = RichText[iSelPos];
                
                if (otc.Char == ' ')
                {
                    if (iSelPos < iCount)
                    {
                        iSelPos++;

                        List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
                        int iSumLines = 0;
                        for (int i = 0; i < wordWrappedLines.Count; i++)
                        {
                            RTLine rtl = wordWrappedLines[i];
                            int iCount1 = rtl.Count;
                            if (iSelPos == (iSumLines + iCount1) && !m_bCursorOnNextLine)
                            {
                                pCursorOnNextLine = true;
                                break;
                            }
                            iSumLines += iCount1;
                        }
                    }

                    break;
                }
                // Stops on other non-alphanumeric chars. A '\r' is stepped past, so the result is
                // the start of the following line.
                if (!Char.IsLetterOrDigit(otc.Char))
                {
                    if (otc.Char == '\r')
                    {
                      if (iSelPos < iCount)
                      {
                            iSelPos++;
                      }
                    }
                   break;
                }
            }

            return iSelPos;
        }
        
        /// <summary>
        /// Get the current caret end position of the RTChars in m_oRichText.
        /// </summary>
        /// <returns></returns>
        public BBPointF GetEndCursorPosition()
        {
            // Empty text yields the starting caret from the body's alignment and size.
            // AutoFontSize, when set, replaces the body size, and a queued size or justification
            // replaces both.
            int iCount = RichText.Count;
            if (iCount == 0)
            {
                // Get the margin principal
                HorizontalAlignmentEnum hae = RichText.Body.Justification;
                float fFontSize = m_oRichTextRenderer.AutoFontSize.HasValue ? m_oRichTextRenderer.AutoFontSize.Value : RichText.Body.FontSize;

                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out oStyle))
                    fFontSize = (float)oStyle;

                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out oStyle))
                    hae = (HorizontalAlignmentEnum)oStyle;

                return m_oRichTextRenderer.GetInitialCursorPosition(hae, RichText.Body.VJustification, fFontSize, 
                                                                                                        RichText.Body.FontItem, RichText.Body.MarginSet);
            }
            else
            {
                RTChar rtcChar = RichText[iCount - 1];
                BBPointF ptf = m_oRichTextRenderer.GetCharacterPosition(rtcChar);
                // Otherwise the result is the right edge of the last char.
                float fX = ptf.X + m_oRichTextRenderer.GetCharWidth(rtcChar);
                float fY = ptf.Y;
                return new BBPointF(fX, fY);
            }
        }

        /// <summary>
        /// Get the current cursor position of the RTChars in m_oRichText.
        /// </summary>
        /// <returns></returns>
        public BBPointF[] GetCursor()
        {
            return GetCursor(true);
        }

        /// <summary>
        /// Get the current cursor position of the RTChars in m_oRichText.
        /// </summary>
        /// <param name="pAllowUpdating">if the cursor position is out of range of the text, it will update the position of the cursor</param>
        /// <returns></returns>
        public BBPointF[] GetCursor(bool pAllowUpdating)
        {
            int iCount = RichText.Count;
            // If the text shrank under the cursor, the cursor is clamped and the selection
            // dropped. With pAllowUpdating false, null is returned instead and nothing changes.
            if (iCount == 0 && CursorPos > 0)
            {
                if (!pAllowUpdating)
                    return null;
                UpdateCursor(0, -1,  false); // Can happen if all text, including line feeds, are deleted
            }
            else if (CursorPos > RichText.Count)
            {
                if (!pAllowUpdating)
                    return null;
                UpdateCursor(RichText.Count, -1, false); // Happens if the caller is slow and the user deleted the text (or part of the text)
            }


            float fX = 0f;
            float fY = 0f;

            RTChar rtc = null;  // Needed for the hard cursor position in an empty line
            if (CursorPos < iCount)
            {
                rtc = RichText[CursorPos];
                BBPointF ptf = m_oRichTextRenderer.GetCharacterPosition(rtc);
                fX = ptf.X;
                fY = ptf.Y;
            }
            else if (CursorPos > 0)
            { 
                // At the end - take the previous char position
                rtc = RichText[CursorPos - 1];
                BBPointF ptf = m_oRichTextRenderer.GetCharacterPosition(rtc); 

                // For right-to-left text, the end caret sits on the left side of the char.
                if (RichText.RightToLeft)
                {
                    fX = ptf.X - m_oRichTextRenderer.GetCharWidth(rtc);  
                }
                else
                {
                    fX = ptf.X + m_oRichTextRenderer.GetCharWidth(rtc);
                }
			fY = ptf.Y;
            }
            else
            { 
                // No chars - use the principle values from the body text rectangle
                HorizontalAlignmentEnum hae = RichText.Body.Justification;
                float fBodyFontSize = m_oRichTextRenderer.AutoFontSize.HasValue ? m_oRichTextRenderer.AutoFontSize.Value : RichText.Body.FontSize;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out oStyle))
                    fBodyFontSize = (float)oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out oStyle))
                    hae = (HorizontalAlignmentEnum)oStyle;
                BBPointF ptf = m_oRichTextRenderer.GetInitialCursorPosition(hae, RichText.Body.VJustification, fBodyFontSize, RichText.Body.FontItem, RichText.Body.MarginSet);
                fX = ptf.X;
                fY = ptf.Y;
            }

            List<RTLine> wordWrappedLines = m_oRichTextRenderer.WordWrappedLines;
            int iSumLines = 0;
            for (int i = 0; i < wordWrappedLines.Count; i++)
            {
                RTLine rtl = wordWrappedLines[i];
                // A line with chars can only move the caret at a wrap point. A char-less last line
                // after a final '\r', with the cursor at the end, puts the caret at that line's
                // own location, shifted to any queued justification.
                if (rtl.Count > 0)
                {
                    // When the index is also the end of a soft-wrapped line and the next-line flag
                    // is clear, the caret is drawn after the last char of that line rather than at
                    // the start of the next. A line ending in '\r' never shares its end index this
                    // way.
                    if ((CursorPos > 0) && (CursorPos == (iSumLines + rtl.Count)) && rtl[rtl.Count - 1].Char != '\r' && !m_bCursorOnNextLine)
                    {
                        rtc = RichText[CursorPos - 1];
                        BBPointF ptf = m_oRichTextRenderer.GetCharacterPosition(rtc);

                        if (RichText.RightToLeft)
                        {
                            fX = ptf.X - m_oRichTextRenderer.GetCharWidth(rtc);
                        }
                        else
                        {
                            fX = ptf.X + m_oRichTextRenderer.GetCharWidth(rtc);
                        }
                        fY = ptf.Y;
                        break;
                    } 
                }
                else if (rtc.Char == '\r' && i == (wordWrappedLines.Count - 1) && CursorPos == RichText.Count)
                {
                    // Empty line at end
                    fX = rtl.Location.X;
                    fY = rtl.Location.Y;
                    object oJust;
                    if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out oJust))
                    {
                        fX = m_oRichTextRenderer.GetJustificationPosition((HorizontalAlignmentEnum)oJust);
                    }
                }
                iSumLines += rtl.Count;
            }

            AElement pParentElement;
            if (rtc == null)
            {
                pParentElement = RichText.Body;
            }
            else
            {
                pParentElement = rtc.Parent;
            }
            AElement pAElement = pParentElement;

            // AutoFontSize overrides the size of the element under the caret.
            float? fAutoFontSize = m_oRichTextRenderer.AutoFontSize;
            float fFontSize = fAutoFontSize.HasValue ? fAutoFontSize.Value : pAElement.FontSize;

            float fAscent = pAElement.FontItem.Ascent;
            float fDescent = pAElement.FontItem.Descent;

            // If we have ascent and descent metrics in the font - algorithmically compute the
            // distance to move up to ensure the cursor is along the bottom of the uppercase characters
            float fAscentFudgeFactor = 0f;
            if (fDescent < 0 && fAscent > 0)
            {
                // Fraction of the font's full height that lies above the baseline, with descent
                // negative. Example: ascent 800 and descent -200 give 0.8, so a 10 pt caret starts
                // 8 above the baseline and ends 2 below it.
                fAscentFudgeFactor = fAscent / (fAscent - fDescent);

            }

            // [0] is the top of the caret line and [1] its bottom.
            BBPointF[] oResults = new BBPointF[2];
            if (fAscentFudgeFactor > 0 && RichText.Body.MarginSet)
            {
                fY -= (fFontSize * fAscentFudgeFactor);
            }
            else
            {                
                // Without usable metrics, or with no margin set on the body, the caret is 15%
                // taller than the font and its top sits 85% of that height above the baseline.
                // Example: 10 pt gives a caret 11.5 tall whose top is 9.775 above the baseline and
                // whose bottom is 1.725 below it.
                fFontSize *= 1.15f;
                fY -= (fFontSize * 0.85f);
            }
            oResults[0] = new BBPointF(fX, fY);
            oResults[1] = new BBPointF(fX, fY + fFontSize);

            return oResults;
        }

        

		/// <summary>
        /// Selects every char in the rich text string
		/// </summary>
        public void SelectAll()
        {
            // Anchor at 0 and cursor at the end, with spelling rechecked.
            UpdateCursor(RichText.Count, 0, true);
        }
		
		
		/// <summary>
        /// Delete the current selection, if any.
		/// </summary>
        public void DeleteSelection()
        {
            if (m_oRichTextEditor.Locked)
                return;

            // Needs an anchor. An anchor equal to the cursor still takes a snapshot and deletes
            // nothing.
            if (SelectionPos < 0 || RichText.Count == 0)
                return;

            TakeUndoSnapshot();
            int iStart = SelectionPos;
            int iEnd = CursorPos;
            if (iEnd < iStart)
            {
                int iSwap = iStart;
                iStart = iEnd;
                iEnd = iSwap;
            }
			
            // Fix for AT-1894: Jump cursor to the previous position...
            UpdateCursor(iStart, -1, false);

            // The cursor was moved to the range start first, so it never points past the shortened
            // text.
            RichText.Delete(iStart, iEnd - iStart);
            m_bDirty = true;
            m_oRichTextEditor?.CheckSpelling();
        }

        public void SelectLine()
        {
            bool bOnNextLine;
            int iStart = GetCursorPositionStartOfLine(out bOnNextLine);
            int iEnd = GetCursorPositionEndOfLine(out bOnNextLine);

            // The cursor goes to the line start and the anchor to the line end, so the selection
            // runs backwards. Both next-line flags are discarded.
            UpdateCursor(iStart, iEnd, false);
        }

        public void SelectWordFromPosition()
        {
            int iCount = RichText.Count;
            if (iCount == 0)
                return;

            int iSelPos = CursorPos;

            // At the end of the text, or on a space, the word before is used. Example: "ab cd"
            // with the cursor at 2 selects 0 to 2.
            if (iSelPos == iCount)
                iSelPos--;

            if (RichText[iSelPos].Char == ' ')
                iSelPos--;

            // A space at index 0 gives -1, and nothing is selected.
            if (iSelPos < 0)
                return;

            int iSelPos2 = iSelPos;

            char ch = RichText[iSelPos2].Char;

            while (Char.IsLetterOrDigit(ch) && iSelPos2 >= 0)
            {
                iSelPos2 = iSelPos2 - 1;
                if (iSelPos2 >= 0)
                {
                    ch = RichText[iSelPos2].Char;
                }
            }

            ch = RichText[iSelPos].Char;

            while (Char.IsLetterOrDigit(ch) && iSelPos < iCount)
            {
                iSelPos = iSelPos + 1;
                if (iSelPos < iCount)
                {
                    ch = RichText[iSelPos].Char;
                }
            }

            // When the char there is not a letter or digit, both ends meet and only the selection
            // is cleared.
            if (iSelPos2 != iSelPos)
            {
                UpdateCursor(iSelPos, iSelPos2 + 1, true);
            }
            else
            {
                UpdateCursor(CursorPos, -1, true);
            }
        }

        /// <summary>
        /// Returns a boolean indicating whether the text has a selected area.
        /// </summary>
        public bool HasSelection
		{
			get { return (SelectionPos >= 0) && (SelectionPos != CursorPos); }
		}

		#endregion

        #region Undo/Redo

        /// <summary>
        /// Returns true if there is an action that can be undone
        /// </summary>
        public bool CanUndo
        {
            // The baseline pushed when text is assigned cannot be undone on its own. The first
            // edit's snapshot either matches it and is dropped as a duplicate, or is pushed after
            // it. Either way the flag clears, so Undo can then return to the baseline.
            get { return !m_bUndoSnapshotInitial && m_oUndoStack.Count > 0; }
        }

        /// <summary>
        /// Returns true if there is an action that can be redone
        /// </summary>
        public bool CanRedo
        {
            get { return m_oRedoStack.Count > 0; }
        }

        /// <summary>
        /// Undoes the last item and returns true if successful; else returns false;
        /// </summary>
        /// <returns></returns>
        public bool Undo()
        {
            if (!CanUndo)
                return false;

            // The current state goes onto the redo stack before the popped one is loaded, so Redo
            // can return here.
            RichTextUndoItem oForRedo = new RichTextUndoItem(RichText.SaveXML(), CursorPos, SelectionPos);
            m_oRedoStack.Push(oForRedo);
            
            RichTextUndoItem oUndoItem = m_oUndoStack.Pop();
            RichText.LoadXML(oUndoItem.RawXml);
            UpdateCursor(oUndoItem.CursorPosition, oUndoItem.SelectionPosition, true);

            NotifyPropertyChanged(null);
            return true;
        }

        /// <summary>
        /// Redoes the last item and returns true if successful; else returns false;
        /// </summary>
        /// <returns></returns>
        public bool Redo()
        {
            if (m_oRedoStack.Count == 0)
                return false;

            // Pushed straight onto the undo stack, bypassing TakeUndoSnapshot, so the remaining
            // redo entries survive.
            RichTextUndoItem oForUndo = new RichTextUndoItem(RichText.SaveXML(), CursorPos, SelectionPos);
            m_oUndoStack.Push(oForUndo);

            RichTextUndoItem oRedoItem = m_oRedoStack.Pop();
            RichText.LoadXML(oRedoItem.RawXml);
            UpdateCursor(oRedoItem.CursorPosition, oRedoItem.SelectionPosition, true);

            NotifyPropertyChanged(null);
            return true;
        }

        /// <summary>
        /// Takes an undo snapshot of the current rich text object
        /// </summary>
        public void TakeUndoSnapshot()
        {
            TakeUndoSnapshot(true);
        }

        /// <summary>
        /// pRefreshDisplay false lets SetStyle leave the notification to its caller.
        /// </summary>
        private void TakeUndoSnapshot(bool pRefreshDisplay)
        {
            // Every snapshot request empties redo, even one dropped below as a duplicate.
            m_oRedoStack.Clear();
            m_bUndoSnapshotInitial = false;
            string strCurrentText = RichText.SaveXML();

            // See if the current item has already been added - don't add a duplicate
            if (m_oUndoStack.Count > 0)
            {
                RichTextUndoItem oExistingUndoItem = m_oUndoStack.Peek();
                // A duplicate needs the same XML, cursor and anchor; a different cursor alone
                // still makes a new entry.
                if (oExistingUndoItem.RawXml == strCurrentText && 
                    oExistingUndoItem.CursorPosition == CursorPos &&
                    oExistingUndoItem.SelectionPosition == SelectionPos)
                {
                    // Notifies only when the stack holds exactly two entries; at other depths the
                    // caller refreshes.
                    if (pRefreshDisplay && m_oUndoStack.Count == 2)
                        NotifyPropertyChanged(null);
                    return; // don't add a duplicate
                }
            }

            RichTextUndoItem oNewUndoItem = new RichTextUndoItem(strCurrentText, CursorPos, SelectionPos);
            m_oUndoStack.Push(oNewUndoItem);

            if (pRefreshDisplay && m_oUndoStack.Count == 2)
                NotifyPropertyChanged(null); // refresh the Undo menu and button state
        }

        #endregion

        #region Styles

        /// <summary>
        /// Returns the styles at the current text cursor position
        /// for copying to the clipboard or other objects.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetCurrentPostionStyles()
        {
            int iCount = RichText.Count;
            AElement pAElement = null;
            if (iCount == 0) // Empty
            {
                pAElement = RichText.Body;
            }
            else if (CursorPos >= iCount) // after the last char
            {
                // Styles come from the char's grandparent. At the end the last char is used, and
                // empty text uses the body.
                pAElement = RichText[RichText.Count - 1].Parent.Parent;
            }
            else
            {
                pAElement = RichText[CursorPos].Parent.Parent;
            }

            return pAElement.GetStylesForCopy();
        }

        /// <summary>
        /// Inserts the given text into the specified range of the rich text.
        /// If styles are pending in the style queue, the last character is put into a new span
        /// and the pending styles are applied to it.
        /// </summary>
        /// <param name="pText">The text to be inserted.</param>
        /// <param name="pTextLength">The number of characters in pText.</param>
        /// <param name="pStart">The start of the range to be replaced in the rich text.</param>
        /// <param name="pEnd">The end of the range to be replaced in the rich text; set to pStart if the range was removed.</param>
        /// <param name="pOldEnd">The cursor position before the composition, used for the text changed event</param>
        /// <returns>true if a styled span was created for the inserted text</returns> 
        public bool InsertText(string pText, uint pTextLength, int pStart, ref int pEnd, int pOldEnd)
        {
            // pTextLength must equal pText.Length, and pText must not be empty when styles are
            // queued. Changes are made without events and reported once at the end.
            bool bReplaced = false;

            int numStylesInQue = StyleQueue.Count;
            if (numStylesInQue > 0)
            { 
                // Create a new span element since there are styles in the queue:
                AElement eNew = null;
                if ((RichText.Count == 0) && (RichText.Body.Children.Count == 0))
                {
                    // If the Rich Text is empty, and the body has no children, add a text span to it:
                    eNew = RichText.Body;
                    eNew.AddTextElement();
                }
                else if (pStart >= RichText.Count) 
                {
                    // If we're at the end of the string
                    // Append
                    eNew = RichText.AddSpan();
                }
                else
                {  
                    // insert
                    RTChar rtcCursorChar = RichText[pStart];
                    eNew = rtcCursorChar.Parent.InsertSpanBefore(rtcCursorChar);
                }

                if (eNew != null)
                {
                    TextElement te = eNew.Children[0] as TextElement;
                    RTChar rtAdded = te.Add(pText[pText.Length - 1]);                  // The last character goes into the new styled span
                    // pStart + (pEnd - pStart) is pEnd. The styled last char goes in at pEnd, and
                    // the rest of the text is inserted at the same index ahead of it. Example:
                    // pStart 2, pEnd 4 and "xyz" put x, y, z at 4 to 6; deleting 2 chars at 2 then
                    // leaves them at 2 to 4.
                    RichText.InsertUnsafe(pStart + (pEnd - pStart), rtAdded, false);

                    foreach (RichTextStyleItem r in StyleQueue)
                    {
                        r.ApplyStyle(eNew);

                    }

                    pText = pText.Substring(0, (int)pTextLength - 1);

                    ClearStyleQueue();
                    bReplaced = true;
                
                }
            }

            RichText.Insert(pStart + (pEnd - pStart), pText, false);

            // The replaced range is removed only after the insert, so pEnd stays valid while
            // inserting.
            if (pStart != pEnd)
            {
                // Only delete the selection, and don't refresh 
                RichText.Delete(pStart, pEnd - pStart, false);
                pEnd = pStart; // the next insertion starts right at the completed IME composition
            }

            // Reports pStart to pStart + pTextLength together with pOldEnd, the cursor before the
            // composition.
            RichText.DoTextChanged(PDFRichText.TextChangeSourceEnu.TSF, pStart, pStart + (int)pTextLength, pOldEnd); // Tell anyone who needs to know that we changed the text

            SetDirty(); // Set the editable text field as dirty

            return bReplaced;
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Notifies a property changed - and refreshes the views
        /// </summary>
        /// <param name="pPropertyName"></param>
        public void NotifyPropertyChangedRefresh([CallerMemberName] string pPropertyName = null)
        {
            // The view refresh is requested only when the document model is found.
            NotifyPropertyChanged(pPropertyName);            

            IDocumentModel oDocModel = _documentsCollection?.FindKey(RichText?.Host?.Document?.Key);
            if (oDocModel != null)
            {
                _documentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(oDocModel, Revu.Model.Core.ApplicationModel.RefreshTypeEnum.Data);
            }
        }

        #endregion

        #region Text Style Editor Members

        /// <summary>
        /// The Font Item
        /// </summary>
        public IFontItem FontItem
        {
            get
            {
                IFontItem oItem = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out oStyle))
                {
                    oItem = (IFontItem)oStyle;
                }
                else
                {
                    // Only differing family names give null. Different faces of one family return
                    // the last element's item.
                    foreach (AElement e in m_oActiveElements)
                    {
                        IFontItem f = e.FontItem;
                        if (oItem != null)
                        {
                            // Want to return NULL if we have two active fonts (families) - not font styles
                            if (oItem.FamilyName != f.FamilyName)
                                return null;
                        }
                        oItem = f;
                    }
                }
                return oItem;
            }
            set
            {
                IFontItem f = FontItem;
                if (f == value || value == null)
                    return;
                // The same family means no change, so this setter cannot switch between faces of
                // one family.
                if (f != null && FontItem.FamilyName == value.FamilyName)
                    return; // don't do anything if the font family is the same
                SetStyle(PDFRichText.RichTextStyleSetEnu.Font, value);
                NotifyPropertyChangedRefresh();
            }
        }

        /// <summary>
        /// The Font Size
        /// </summary>
        public float? Size
        {
            get
            {
                float? fResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out oStyle))
                {
                    fResult = (float)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        float f = e.FontSize;
                        if (fResult.HasValue)
                        {
                            if (fResult.Value != f)
                                return null;
                        }
                        fResult = f;
                    }
                }
                return fResult;
            }
            set
            {
                if (Size == value || !value.HasValue)
                    return;
                SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, value);
                NotifyPropertyChangedRefresh();
            }
        }	

        /// <summary>
        /// The Color
        /// </summary>
        public BBColor? Color
        {
            get
            {
                BBColor? oResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.TextColor, out oStyle))
                {
                    // Queued colours are read back as ARGB ints.
                    oResult = BBColor.FromArgb((int)oStyle);
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        BBColor c = e.Color;
                        if (oResult.HasValue)
                        {
                            if (oResult.Value != c)
                                return null;
                        }
                        oResult = c;
                    }
                }
                return oResult;
            }
            set
            {
                if (Color == value || !value.HasValue)
                    return;
                SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, value);
                NotifyPropertyChangedRefresh();
            }
        }

        /// <summary>
        /// Bold
        /// </summary>
        public bool? IsBold
        {
            get
            {
                bool? bResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out oStyle))
                {
                    bResult = ((Standard14.FontStyleEnu)oStyle).HasFlag(Standard14.FontStyleEnu.Bold);
                }
                else
                {
                    // bHere records whether an element was seen, since bResult is nullable. Any
                    // mismatch yields null.
                    bool bHere = false;
                    foreach (AElement e in m_oActiveElements)
                    {
                        bool b = e.FontStyle.HasFlag(Standard14.FontStyleEnu.Bold);
                        if (bHere)
                        {
                            if (b != bResult)
                                return null;
                        }
                        bResult = b;
                        bHere = true;                        
                    }
                }
                return bResult;
            }
            set
            {
                bool? bb = IsBold;
                if (bb != value)
                {
                    // null is ignored, so a mixed state cannot be assigned back.
                    if (value != null)
                    {
                        Standard14.FontStyleEnu fs = GetFontStyle();
                        if (value.Value)
                            fs |= Standard14.FontStyleEnu.Bold;
                        else
                            fs &= ~Standard14.FontStyleEnu.Bold;
                        SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fs);
                        NotifyPropertyChangedRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Italic
        /// </summary>
        public bool? IsItalic
        {
            get
            {
                bool? bResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out oStyle))
                {
                    bResult = ((Standard14.FontStyleEnu)oStyle).HasFlag(Standard14.FontStyleEnu.Italic);
                }
                else
                {
                    bool bHere = false;
                    foreach (AElement e in m_oActiveElements)
                    {
                        bool b = e.FontStyle.HasFlag(Standard14.FontStyleEnu.Italic);
                        if (bHere)
                        {
                            if (b != bResult)
                                return null;
                        }
                        bResult = b;
                        bHere = true;
                    }
                }
                return bResult;
            }
            set
            {
                bool? bb = IsItalic;
                if (bb != value)
                {
                    if (value != null)
                    { 
                        Standard14.FontStyleEnu fs = GetFontStyle();
                        if (value.Value)
                            fs |= Standard14.FontStyleEnu.Italic;
                        else
                            fs &= ~Standard14.FontStyleEnu.Italic;
                        SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, fs);
                        NotifyPropertyChangedRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Strikethrough
        /// </summary>
        public bool? IsStrikeThrough
        {
            get
            {
                bool? bResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.StrikeThrough, out oStyle))
                {
                    bResult = (bool)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        bool b = e.LineThrough;
                        if (bResult.HasValue)
                        {
                            if (bResult.Value != b)
                                return null;
                        }
                        bResult = b;
                    }
                }
                return bResult;
            }
            set
            {
                if (IsStrikeThrough != value && value != null)
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, value);
                    NotifyPropertyChangedRefresh();
                }
            }
        }

        /// <summary>
        /// Underline
        /// </summary>
        public bool? IsUnderline
        {
            get
            {
                bool? bResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Underline, out oStyle))
                {
                    bResult = (bool)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        bool b = e.Underline;
                        if (bResult.HasValue)
                        {
                            if (bResult.Value != b)
                                return null;
                        }
                        bResult = b;
                    }
                }
                return bResult;
            }
            set
            {
                if (IsUnderline != value && value != null)
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, value);
                    NotifyPropertyChangedRefresh();
                }
            }
        }

        /// <summary>
        /// Subscript
        /// </summary>
        public bool? IsSubscript
        {
            get
            {
                bool? bResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Subscript, out oStyle))
                {
                    bResult = (bool)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        bool b = e.Subscript;
                        if (bResult.HasValue)
                        {
                            if (bResult.Value != b)
                                return null;
                        }
                        bResult = b;
                    }
                }
                return bResult;
            }
            set
            {
                if (IsSubscript != value && value != null)
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.Subscript, value);
                    NotifyPropertyChangedRefresh();
                }
            }
        }

        /// <summary>
        /// Superscript
        /// </summary>
        public bool? IsSuperScript
        {
            get
            {
                bool? bResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Superscript, out oStyle))
                {
                    bResult = (bool)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        bool b = e.Superscript;
                        if (bResult.HasValue)
                        {
                            if (bResult.Value != b)
                                return null;
                        }
                        bResult = b;
                    }
                }
                return bResult;
            }
            set
            {
                if (IsSuperScript != value && value != null)
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.Superscript, value);
                    NotifyPropertyChangedRefresh();
                }
            }
        }


        /// <summary>
        /// Justification
        /// </summary>
        public HorizontalAlignmentEnum? Justification
        {
            get
            {
                HorizontalAlignmentEnum? eResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out oStyle))
                {
                    eResult = (HorizontalAlignmentEnum)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        HorizontalAlignmentEnum hae = e.Justification;
                        if (eResult.HasValue)
                        {
                            if (eResult.Value != hae)
                                return null;
                        }
                        eResult = hae;
                    }
                }
                return eResult;
            }
            set
            {
                if (Justification != value && value != null)
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, value);
                    NotifyPropertyChangedRefresh();
                }
            }
        }


        /// <summary>
        /// Line Height
        /// </summary>
        public float? LineHeight
        {
            get
            {
                float? fResult = null;
                object oStyle;
                if (LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.LineHeight, out oStyle))
                {
                    fResult = (float)oStyle;
                }
                else
                {
                    foreach (AElement e in m_oActiveElements)
                    {
                        float f = e.LineHeight;
                        if (fResult.HasValue)
                        {
                            if (fResult.Value != f)
                                return null;
                        }
                        fResult = f;
                    }
                }
                return fResult;
            }
            set
            {
                if (LineHeight != value && value != null)
                {
                    SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, value);
                    NotifyPropertyChangedRefresh();
                }
            }
        }

        public VerticalAlignmentEnum? VerticalAlignment
        {
            get { return _richText.Body.VJustification; }
            set
            {
                if (VerticalAlignment == value || value == null)
                    return;
                // Set on the body directly, with no style queue, no undo snapshot and no Locked
                // check.
                _richText.Body.VJustification = value.Value;
                NotifyPropertyChangedRefresh();
            }
        }

        /// <summary>
        /// Does the RichTextStyle Model Extend the ITextStyleModel Interface and ITextExtendedStyleModel Interface
        /// </summary>
        public bool HasTextStyleExtended
        {
            get
            {
                return true;
            }        
        }

        #endregion

        #region Editable/Locked Text Methods
        /// <summary>
        /// True if the text can be edited
        /// </summary>
        public bool IsEditable
        {
            get
            {
                AnnotationFreeText afreetext = _richText?.Host as AnnotationFreeText;
                // Hosts other than free-text annotations are always editable. A free-text one must
                // be Editable and not autosizing.
                return afreetext == null || (afreetext.Editable && !afreetext.AutosizeText);
            }
        }

        private bool _isReservedKeyboardShortcut = false;
        /// <summary>
        /// TRUE if the rich text is in reserved shortcut editing mode
        /// </summary>
        public bool IsReservedKeyboardShortcut
        {
            get
            {
                return _isReservedKeyboardShortcut;
            }
            set
            {
                if (_isReservedKeyboardShortcut != value)
                {
                    _isReservedKeyboardShortcut = value;
                    NotifyPropertyChangedRefresh();
                }
            }
        }

        #endregion
    }
}
