/*
 * Extracts a page's text into a doubly linked list of text commands whose characters are also
 * chained from one command to the next, and provides selection metrics, selected text, search,
 * word lookup, hyperlink detection and character editing on top of it. The ProcessText variants
 * decode show-text operands into characters using the current text state and advance that state,
 * then pass each command to UpdateTextBounds. UpdateTextBounds appends the command to the list,
 * marks line ends and implied spaces, and, when the data is rebuilt from an earlier instance, maps
 * old characters to new ones. LinkWhiteSpaceChars joins characters across commands; First, Last,
 * search, GetWord and the hyperlink scan walk that chain. Edits go through edit-mode commands and
 * set the dirty flag, which also drops the cached hyperlink list, and the cleanse methods later
 * rewrite the content and rebuild the page's text data in generic mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics;
using DradeZa.Fonts.TextData.SearchResult;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Cleanse;
using System.Drawing;
using DradeZa.Util;
using Mirilix.Fonts;
using DradeZa.ObjectData;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using Mirilix.Properties;
using System.Linq;
using DradeZa.PDFGraphics.Rendering.CoreGraphics;

namespace DradeZa.Fonts.TextData
{
    /// <summary>
    /// Mode decides the command type built for each run of text: selection commands in Generic mode
    /// and editable commands in Edit mode. The edit methods throw or return false when a
    /// character's command is not an edit command.
    /// </summary>
    public class PDFTextData : IDisposable
    {
        #region Variables 
        /// <summary>
        /// Page that supplies the crop box, annotations and document-level messages; Dispose clears
        /// it, after which any method that reaches the page fails.
        /// </summary>
        private Page mPage;

        private APDFTextCommand mFirstCommand;              // First text command on the PDF page

        /// <summary>
        /// Tail of the command list and also the previous command that UpdateTextBounds compares
        /// each new command against to decide line ends and implied spaces.
        /// </summary>
        private APDFTextCommand mLastCommand;               // Last text command on the PDF page
        private TextDataModeEnum mMode;                     // Edit or Generic mode
        /// <summary>
        /// Null when built with the first constructor and created empty by the second;
        /// UpdateTextBounds fills it only while mOldFirstCommand is non-null, which happens only
        /// after the second constructor.
        /// </summary>
        private Dictionary<PDFTextChar, PDFTextChar> mCharMapFromOld;
        /// <summary>
        /// Set by ProcessTextCleanse and consumed and cleared by ProcessCleanseEditText, so the two
        /// calls must come in that order for the edit to be written.
        /// </summary>
        private PDFContentCleanseEditText mEditTextCleanseProcess;
        /// <summary>
        /// Limits used by GetSearchResult for context text: up to 24 characters before a match, and
        /// after it up to 8 words or 8 * 24 = 192 characters.
        /// </summary>
        private int mMaxWordLength = 24;
        private int mMaxResultWords = 8;
        /// <summary>
        /// Cursor into the previous instance's command list, advanced by one command each time
        /// UpdateTextBounds appends a new command, so old and new commands are paired by position.
        /// </summary>
        private APDFTextCommand mOldFirstCommand;
        private bool mIsTextSelected;
        /// <summary>
        /// One font item per PDF font object, so every command that uses the same font shares one
        /// item.
        /// </summary>
        private Dictionary<PDFFont, AFontItem> mFontMap;
        /// <summary>
        /// Font items grouped by the document object of their font; GetFontsForSelectedCommands
        /// uses these groups to see whether selected commands share one font set.
        /// </summary>
        private Dictionary<DocObject, List<AFontItem>> mDocFonts;

        /// <summary>
        /// Only exposed through the FormTextBounds properties; nothing in this class adds entries
        /// to either dictionary.
        /// </summary>
        private Dictionary<FormObject, RectangleF> mFormTextBounds = new Dictionary<FormObject, RectangleF>(); 

        private Dictionary<FormObject, RectangleF> mFormTextBoundsForMultiByte = new Dictionary<FormObject, RectangleF>();
        /// <summary>
        /// Lazily built list of detected links; null means it must be rebuilt, and setting Dirty to
        /// true resets it to null.
        /// </summary>
        private List<HyperlinkItem> mHyperlinkItems;

        /// <summary>
        /// Caller-supplied tracker keyed by font cross-reference index and then by character code;
        /// null turns tracking off.
        /// </summary>
        private Dictionary<int, Dictionary<int, CharTrackItem>> mCharTracker;

        /// <summary>
        /// mDirty backs Dirty; mSilentMode suppresses warnings and errors once set, and nothing in
        /// this class sets it back to false; mIsOptContentVisible makes UpdateTextBounds drop
        /// commands in hidden optional content.
        /// </summary>
        private bool mDirty;
        private bool mSilentMode;
        private bool mIsOptContentVisible;
        #endregion Variables

        #region Constructor, Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal PDFTextData(Page pPage, TextDataModeEnum pTextDataMode)
        {
            // Fresh text data with no earlier instance: no old commands to match, so
            // mCharMapFromOld stays null.
            mMode = pTextDataMode;
            mOldFirstCommand = null;
            mCharMapFromOld = null;
            mPage = pPage;
            mFirstCommand = null;
            mIsTextSelected = false;
            mEditTextCleanseProcess = null;
            mFontMap = new Dictionary<PDFFont, AFontItem>();
            mDocFonts = new Dictionary<DocObject, List<AFontItem>>();

            // Inital values are nothing but must be initalized
            //--------------------------------------------------

            mHyperlinkItems = null;

            mDirty = false;
            mSilentMode = false;
            mIsOptContentVisible = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPage"></param>
        /// <param name="pTextDataMode"></param>
        /// <param name="pOldTextData"></param>
        internal PDFTextData(Page pPage, TextDataModeEnum pTextDataMode, PDFTextData pOldTextData)
        {
            mMode = pTextDataMode;
            // The old instance's first command starts the position-by-position pairing that
            // UpdateTextBounds performs as new commands are appended.
            mOldFirstCommand = pOldTextData.mFirstCommand;
            // Created empty here so UpdateTextBounds can record old-to-new character pairs without
            // a null check.
            mCharMapFromOld = new Dictionary<PDFTextChar,PDFTextChar>();
            mPage = pPage;
            mFirstCommand = null;
            mIsTextSelected = false;
            mEditTextCleanseProcess = null;
            mFontMap = new Dictionary<PDFFont, AFontItem>();
            mDocFonts = new Dictionary<DocObject, List<AFontItem>>();

            // Inital values are nothing but must be initalized
            //--------------------------------------------------

            mHyperlinkItems = null;
            mDirty = false;
            mSilentMode = false;
            mIsOptContentVisible = true;
        }

        #endregion Constructor, Destructor

        #region Internal Stuff Functions
        /// <summary>
        /// The dictionary is filled in place, so the caller sees every character recorded by later
        /// ProcessText calls; passing null stops tracking.
        /// </summary>
        public void SetCharTracker(Dictionary<int, Dictionary<int, CharTrackItem>> pCharTracker)
        {
            mCharTracker = pCharTracker;
        }

        /// <summary>
        /// Records that a code of a font was drawn, and whether visibly: render mode 3 is the PDF
        /// mode that neither fills nor strokes, so it counts as invisible and every other mode
        /// counts as visible.
        /// </summary>
        private void TrackChar(int pFontIndex, int pCode, int pMode)
        {
            // pFontIndex is -1 when the font has no cross-reference pointer, and such characters
            // are not tracked.
            if (mCharTracker != null && pFontIndex > -1)
            {
                Dictionary<int, CharTrackItem> tCodeDict;
                if (!mCharTracker.TryGetValue(pFontIndex, out tCodeDict))
                {
                    tCodeDict = new Dictionary<int, CharTrackItem>();
                    mCharTracker[pFontIndex] = tCodeDict;
                }

                CharTrackItem tTrackItem;
                if (!tCodeDict.TryGetValue(pCode, out tTrackItem))
                {
                    // A first sighting sets exactly one of the two flags; later sightings only add
                    // flags, so a code used both ways ends with both true.
                    tTrackItem = new CharTrackItem(pCode, pMode != 3, pMode == 3);
                    tCodeDict[pCode] = tTrackItem;
                }
                else
                {
                    if (pMode != 3)
                    {
                        tTrackItem.Visible = true;
                    }
                    else
                    {
                        tTrackItem.Invisible = true;
                    }
                }
            }
        }
        #endregion Internal Stuff Functions

        #region Hyperlinks
        /// <summary>
        /// Tries to find a hyperlink at the specified point
        /// </summary>
        /// <param name="pPDFPoint">the point</param>
        /// <param name="pURL">the url</param>
        /// <returns>true if found</returns>
        public bool TryFindHyperlink(PointF pPDFPoint, out string pURL)
        {
            // Null stays in pURL when no link contains the point.
            pURL = null;

            // Builds the link list on first use or after an edit cleared it.
            EnsureHyperlinkItemsPopulated();

            // Returns the first link whose line rectangles contain the point, in reading order of
            // detection.
            foreach (HyperlinkItem tItem in mHyperlinkItems)
            {
                if (tItem.Contains(pPDFPoint))
                {
                    pURL = tItem.URL;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates new hyperlink annotations for all of the links that we found
        /// </summary>
        /// <returns> The number of new hyperlinks created </returns>
        public int CreateHyperlinks(string pLinkData)
        {
            // Links come from the text itself, so with no detected links there is nothing to add
            // and the page's annotations are not loaded.
            EnsureHyperlinkItemsPopulated();
            if (mHyperlinkItems.Count == 0)
            {
                return 0;
            }

            // Existing hyperlink annotations are collected first so detected links already covered
            // by one are not duplicated.
            mPage.LoadAnnotations(false);

            List<AnnotationHyperlink> tLinks = new List<AnnotationHyperlink>();
            foreach(Annotation tAnnot in mPage.Annotations)
            {
                if (tAnnot is AnnotationHyperlink)
                {
                    tLinks.Add(tAnnot as AnnotationHyperlink);
                }
            }

            int tAdded = 0;

            // Each detected link becomes at most one annotation; the count returned covers only
            // the ones actually added.
            foreach(HyperlinkItem tTextLink in mHyperlinkItems)
            {
                RectangleF tTest = tTextLink.GetBounds();
                bool tSkip = false;
                foreach (AnnotationHyperlink tLink in tLinks)
                {
                    // A detected link is skipped when its bounds overlap an existing hyperlink
                    // annotation by the 0.75 measure of GraphicUtil.OverlapsBy.
                    if (GraphicUtil.OverlapsBy(tTest, tLink.RectangleF, 0.75f))
                    {
                        tSkip = true;
                        break;
                    }
                }

                if (!tSkip)
                {
                    List<PDFTextSelectionMetric> tMetrics = tTextLink.Metrics;
                    bool tDoQuadPoints = true;

                    // A link on a single line asks its metric whether quad points are wanted; a
                    // link spanning several lines always gets one quad per line.
                    if (tMetrics.Count == 1)
                    {
                        PDFTextSelectionMetric tMetric = tMetrics[0];
                        tDoQuadPoints = tMetric.DoQuadPoints(mPage);
                    }

                    AnnotationHyperlink tAnnot = mPage.AddAnnotation(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
                    // With link data the annotation takes its appearance from that data; without
                    // it the border width is set to zero so nothing is drawn around the text.
                    if (!string.IsNullOrEmpty(pLinkData))
                    {
                        tAnnot.SetData(pLinkData, false, false);
                    }
                    else
                    {
                        tAnnot.BorderWidth = 0.0f;
                    }
                    string tURI = tTextLink.URL;

                    // If is email without mailto, add mailto
                    if (WebUtil.IsEmail(tURI) && !tURI.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                    {
                        tURI = "mailto:" + tURI;
                    }

                    // The click action is a URI action built on the page's document and pointing
                    // at the possibly mailto-prefixed address.
                    ActionURI tAction = AAction.CreateAction(mPage.Document, AAction.ActionTypeEnu.URI) as ActionURI;
                    tAction.Edit(tURI);

                    // The annotation rectangle is the union of the link's line rectangles from
                    // HyperlinkItem.GetBounds.
                    tAnnot.RectangleF = tTest;

                    if (tDoQuadPoints)
                    {
                        foreach (PDFTextSelectionMetric tMetric in tMetrics)
                        {
                            tAnnot.AddQuadPoint(tMetric.StartPoint, tMetric.EndPoint, tMetric.Ascent, tMetric.Descent);
                        }
                    }

                    // The action is attached and the annotation rebuilt only after its rectangle
                    // and quad points are set.
                    tAnnot.ActionClick = tAction;
                    tAnnot.Rebuild();

                    tAdded += 1;
                }
            }

            return tAdded;
        }

        private void EnsureHyperlinkItemsPopulated()
        {
            if (mHyperlinkItems == null)
            {
                mHyperlinkItems = new List<HyperlinkItem>();
                StringBuilder tBuilder = new StringBuilder();
                // tLast marks the first character of the word being built, used as the start of
                // its metrics.
                PDFTextChar tFirst = this.First;
                PDFTextChar tLast = tFirst;
                for (PDFTextChar tChar = tFirst; tChar != null; tChar = tChar.Next)
                {
                    // A character with any of these three flags ends the current word.
                    if (((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space)
                        || ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndWithSpace) == PDFTextChar.SpecialCharTypeEnu.EndWithSpace)
                        || ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace))
                    {
                        // By default the word ends with the character before the boundary.
                        PDFTextChar tTempLast = tChar.Previous;
                        // A phantom space that is neither a real space nor a hyphen is the word's
                        // own last letter carrying a gap flag, so its text is kept and it becomes
                        // the word's last character.
                        if (((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                            && ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) != PDFTextChar.SpecialCharTypeEnu.Hypen)
                            && ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) != PDFTextChar.SpecialCharTypeEnu.Space))
                        {
                            tBuilder.Append(tChar.Unicode);
                            tTempLast = tChar;
                        }
                        // An empty builder means two boundaries in a row, and no link is tested.
                        if (tBuilder.Length > 0)
                        {
                            string tString = tBuilder.ToString();
                            // Trailing hyphens are not part of the link
                            while ((tTempLast.Unicode != "/" && (tString.Length > 0)
                                && ((tTempLast.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) == PDFTextChar.SpecialCharTypeEnu.Hypen)))
                            {
                                // Each trailing hyphen character removes one string character and
                                // moves the end back one character; a "/" stops the trimming so
                                // URL paths keep their ending.
                                tTempLast = tTempLast.Previous;
                                tString = tString.Substring(0, tString.Length - 1);
                            }
                            // The end can become null when trimming runs past the start of the
                            // chain, and such a word is skipped.
                            if (tTempLast != null && WebUtil.IsUrl(tString))
                            {
                                // Metrics run from the word's first character to the character
                                // after its last one.
                                List<PDFTextSelectionMetric> tMetrics = this.GetTextMetrics(tLast, tTempLast.Next);
                                HyperlinkItem tItem = new HyperlinkItem(tMetrics, tString);
                                mHyperlinkItems.Add(tItem);
                            }

                        }
                        // Whether or not a link was found, the next word starts after the boundary
                        // character.
                        tBuilder.Length = 0;
                        tLast = tChar.Next;
                    }
                    else if (((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) == PDFTextChar.SpecialCharTypeEnu.Hypen) && (tBuilder.Length == 0))
                    {
                        // Ignore hyphen at beginning of line
                        tLast = tChar.Next;
                    }
                    else
                    {
                        // Ordinary characters, and hyphens once a word has started, are collected
                        // into the current word.
                        tBuilder.Append(tChar.Unicode);
                    }
                }
                // Text after the last boundary forms a final word whose metrics end at the page's
                // last character.
                if (tBuilder.Length > 0)
                {
                    string tString = tBuilder.ToString();
                    PDFTextChar tTempLast = this.Last;
                    if (tTempLast != null && WebUtil.IsUrl(tString))
                    {
                        List<PDFTextSelectionMetric> tMetrics = this.GetTextMetrics(tLast, tTempLast);
                        HyperlinkItem tItem = new HyperlinkItem(tMetrics, tString);
                        mHyperlinkItems.Add(tItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the font items shared by the edit commands in the selection, or an empty list
        /// when they belong to different document objects. Commands that are not edit commands, or
        /// whose document object has no recorded fonts, are ignored.
        /// </summary>
        public List<AFontItem> GetFontsForSelectedCommands(List<APDFTextCommand> pSelectedCommands)
        {
            List<AFontItem> tFontsToKeep = new List<AFontItem>();

            foreach (APDFTextCommand tCommand in pSelectedCommands)
            {
                PDFTextCommandEdit tEditCommand = tCommand as PDFTextCommandEdit;
                if (tEditCommand != null)
                {
                    List<AFontItem> tSubsetFonts = null;
                    // Lists are compared by reference: the first matching command adopts its
                    // document's list, and any command that maps to a different list makes the
                    // result empty.
                    if (mDocFonts.TryGetValue(tEditCommand.DocObject, out tSubsetFonts))
                    {
                        if (tFontsToKeep != tSubsetFonts && tFontsToKeep.Count > 0)
                        {
                            // return empty since there are conflicting subsets we must rebuild
                            return new List<AFontItem>();
                        }
                        else
                        {
                            tFontsToKeep = tSubsetFonts;
                        }
                    }
                }
            }

            return tFontsToKeep;
        }

        /// <summary>
        /// Shows the multi-byte-to-single-byte warning at most once, because it also switches on
        /// silent mode, which suppresses every later warning and error from this instance.
        /// </summary>
        internal void ShowEmbedTextSubsetsMessage()
        {
            if (!mSilentMode)
            {
                this.mPage.Document.Documents.WarningFromResourceString(Resources.WarnStrMultiByteFontToSingleByte);
                mSilentMode = true;
            }
        }
        #endregion Hyperlinks

        #region Properties
        /// <summary>
        /// Text bounds of the form objects on the page
        /// </summary>
        internal Dictionary<FormObject, RectangleF> FormTextBounds
        {
            get { return mFormTextBounds; }
        }

        /// <summary>
        /// Text bounds of the form objects on the page that use multi byte fonts
        /// </summary>
        internal Dictionary<FormObject, RectangleF> FormTextBoundsForMultiByte
        {
            get { return mFormTextBoundsForMultiByte; }
        }

        /// <summary>
        /// Internal reference to the Begining Linked List of APDFTextCommands
        /// </summary>
        public APDFTextCommand FirstCommand
        {
            get { return mFirstCommand; }
        }

        /// <summary>
        /// Dictionary providing mapping for the editing the TextData set
        /// </summary>
        public Dictionary<PDFTextChar, PDFTextChar> CharMapFromOld
        {
            get { return mCharMapFromOld; }
        }

        /// <summary>
        /// The Command type of object used for this document interaction
        /// </summary>
        public TextDataModeEnum Mode
        {
            get { return mMode; }
        }

        /// <summary>
        /// The pending edit text cleanse process
        /// </summary>
        internal PDFContentCleanseEditText EditTextCleanseProcess
        {
            get { return mEditTextCleanseProcess; }
        }

        /// <summary>
        /// Containing PDF Page
        /// </summary>
        public Page Page
        {
            get { return mPage; }
        }
        #endregion Properties

        #region Calculation Functions
        /// <summary>
        /// Selects a range of char the is between pBegin and pEnd
        /// </summary>
        /// <param name="pBegin"></param>
        /// <param name="pEnd"></param>
        public List<PDFTextSelectionMetric> GetTextMetrics(PDFTextChar pBegin, PDFTextChar pEnd)
        {
            // Joins the selection metrics of consecutive commands, from pBegin's command through
            // pEnd's command or to the end of the list when pEnd is null, into line runs. Each run
            // keeps its start, end, ascent, descent and rotation.
            List<PDFTextSelectionMetric> tMetrics = new List<PDFTextSelectionMetric>();
            PointF tLastStart = PointF.Empty;
            PointF tLastEnd = PointF.Empty;
            float tAscent = 0.0f;
            float tDecent = 0.0f;
            // A rotation of -1 never equals a real command rotation, so the first command with
            // extent always opens a new run.
            float tRotation = -1.0f;

            for (APDFTextCommand tCommand = pBegin.TextCommand; tCommand != null; tCommand = tCommand.Next)
            {
                PointF tStart, tEnd;
                float tCommandAscent;
                float tCommandDecent;
                tCommand.GetTextMetrics(pBegin, pEnd, out tStart, out tEnd, out tCommandAscent, out tCommandDecent);

                // Commands reporting equal start and end points add nothing to the current run.
                if (tStart != tEnd)
                {
                    // A new run starts when rotation, ascent or descent changes, or when the
                    // command does not begin within 0.5 of where the run ended; otherwise the run
                    // is extended.
                    if (!PDFUtil.CompareFloat(tCommand.Rotation, tRotation)
                            || PDFNumber.NumberCompare(tCommandAscent, tAscent) != 0
                            || PDFNumber.NumberCompare(tCommandDecent, tDecent) != 0
                            || !GraphicUtil.ComparePoints(tLastEnd, tStart, 0.5))
                    {
                        // The first time through the pending run is still empty, both points being
                        // PointF.Empty, so nothing is emitted.
                        if (!GraphicUtil.ComparePoints(tLastStart, tLastEnd))
                        {
                            tMetrics.Add(new PDFTextSelectionMetric(tLastStart, tLastEnd, tAscent, tDecent, tRotation));
                        }

                        tLastStart = tStart;
                        tLastEnd = tEnd;
                        tAscent = tCommandAscent;
                        tDecent = tCommandDecent;
                        tRotation = tCommand.Rotation;
                    }
                    else
                    {
                        tLastEnd = tEnd;
                    }
                }

                // Stops after processing the command that holds pEnd, so later commands cannot
                // extend the result.
                if (pEnd != null && pEnd.TextCommand == tCommand)
                {
                    break;
                }
            }

            // Emits the last run that was still pending when the loop ended.
            if (!GraphicUtil.ComparePoints(tLastStart, tLastEnd))
            {
                tMetrics.Add(new PDFTextSelectionMetric(tLastStart, tLastEnd, tAscent, tDecent, tRotation));
            }

            return tMetrics;
        }

        /// <summary>
        /// Returns boundaries of selected text
        /// </summary>
        /// <returns></returns>
        public List<PDFTextSelectionMetric> GetSelectedTextMetrics()
        {
            // Same run building as GetTextMetrics, over every command, with each command reporting
            // only its selected part.
            List<PDFTextSelectionMetric> tMetrics = new List<PDFTextSelectionMetric>();
            PointF tLastStart = PointF.Empty;
            PointF tLastEnd = PointF.Empty;
            float tAscent = 0.0f;
            float tDecent = 0.0f;
            float tRotation = -1.0f;

            // All commands are visited; unselected ones report equal start and end points and are
            // skipped.
            for (APDFTextCommand tCommand = this.FirstCommand; tCommand != null; tCommand = tCommand.Next)
            {
                PointF tStart, tEnd;
                float tCommandAscent;
                float tCommandDecent;
                tCommand.GetTextMetrics(out tStart, out tEnd, out tCommandAscent, out tCommandDecent);

                if (tStart != tEnd)
                {
                    // A command continues the run only when its start lies within 0.5 of the run's
                    // segment, not just of its end, so overlapping or out-of-order pieces on the
                    // same line still merge.
                    if (!PDFUtil.CompareFloat(tCommand.Rotation, tRotation)
                            || PDFNumber.NumberCompare(tCommandAscent, tAscent) != 0
                            || PDFNumber.NumberCompare(tCommandDecent, tDecent) != 0
                            || GraphicUtil.DistanceToLineSegment(tLastStart, tLastEnd, tStart) > 0.5)
                    {
                        if (!GraphicUtil.ComparePoints(tLastStart, tLastEnd))
                        {
                            tMetrics.Add(new PDFTextSelectionMetric(tLastStart, tLastEnd, tAscent, tDecent, tRotation));
                        }

                        tLastStart = tStart;
                        tLastEnd = tEnd;
                        tAscent = tCommandAscent;
                        tDecent = tCommandDecent;
                        tRotation = tCommand.Rotation;
                    }
                    else if (GraphicUtil.LineLengthSquared(tLastStart, tLastEnd) 
                                                < GraphicUtil.LineLengthSquared(tLastStart, tEnd))
                    {
                        // The run is extended only when the new end is farther from the run start
                        // than the current end, so a command lying inside the run cannot shorten
                        // it.
                        tLastEnd = tEnd;
                    }
                }
            }

            if (!GraphicUtil.ComparePoints(tLastStart, tLastEnd))
            {
                tMetrics.Add(new PDFTextSelectionMetric(tLastStart, tLastEnd, tAscent, tDecent, tRotation));
            }

            return tMetrics;
        }

        /// <summary>
        /// Retrieves thes string of unicode characters that is contained by the selection
        /// </summary>
        public string GetSelectedText()
        {
            // Builds the text of every selected character in command order. Line breaks come from
            // command end-of-line flags and from phantom spaces at line ends, and a space is added
            // after end-with-space characters whose next character is also selected.
            StringBuilder tStringBuilder = new StringBuilder();
            // tEndOfLine holds a pending line break that is written before the next selected
            // character; tNoSpaceAdd records a phantom space at a line end whose break is still
            // owed.
            bool tEndOfLine = false;
            bool tNoSpaceAdd = false;
            for (APDFTextCommand tCommand = FirstCommand; tCommand != null; tCommand = tCommand.Next)
            {
                bool tCommandEOL = tCommand.EndOfLine;
                // Only selected characters contribute; unselected ones are skipped without
                // resetting the pending flags.
                foreach (PDFTextChar tChar in tCommand.Chars)
                {
                    if (tChar.Selected)
                    {
                        // A real space after a dropped line-end phantom space is written as the
                        // line break itself, so the space is not doubled.
                        if (tNoSpaceAdd && (tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space)
                        {
                            tStringBuilder.Append("\r\n");
                            tNoSpaceAdd = false;
                        }
                        else
                        {
                            // The pending break from the previous command's end-of-line flag is
                            // written just before the next selected character, so a selection
                            // ending at a line end has no trailing break.
                            if (tEndOfLine)
                            {
                                tStringBuilder.Append("\r\n");
                                tEndOfLine = false;
                            }

                            // skip adding this character if it is a phantom space at the end of a line
                            // - a line break is written instead
                            if ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace
                                && ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) == PDFTextChar.SpecialCharTypeEnu.EndOfLine)
                                && tStringBuilder.Length > 0)
                            {
                                // A phantom space at a line end is not written when text already
                                // exists, and the owed break is written by the next real space.
                                tNoSpaceAdd = true;
                            }
                            else if (tChar.Unicode != "\0")
                            {
                                // A NUL character is never written.
                                tStringBuilder.Append(tChar.Unicode);

                                // add a space if the character ends with a space and the next character is also selected
                                if ((tChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndWithSpace) == PDFTextChar.SpecialCharTypeEnu.EndWithSpace
                                    && tChar.Next != null && tChar.Next.Selected)
                                {
                                    // A space written after the command's last character already
                                    // separates the lines, so this command's end-of-line break is
                                    // cancelled.
                                    if (tCommandEOL && tChar == tCommand.Last)
                                    {
                                        tCommandEOL = false;
                                    }

                                    tStringBuilder.Append(' ');
                                }
                            }
                        }
                    }
                }

                // End-of-line breaks are queued only once some text exists and no phantom-space
                // break is pending, so the result never starts with a break.
                if (!tNoSpaceAdd && tStringBuilder.Length > 0)
                {
                    if (tCommandEOL)
                    {
                        tEndOfLine = true;
                    }
                }
            }

            return tStringBuilder.ToString();
        }

        #endregion Calculation Functions

        #region Edit Functions

        /// <summary>
        /// Deletes the PDFTextChar pChar from the PDF Page
        /// </summary>
        public bool DeleteCharacter(PDFTextChar pChar, out RectangleF pInvalidRectPDF)
        {
            // Deletes with the editable-status check applied.
            return DeleteCharacter(pChar, false, out pInvalidRectPDF);
        }

        /// <summary>
        /// Deletes the PDFTextChar pChar from the PDF Page
        /// </summary>
        public bool DeleteCharacter(PDFTextChar pChar, bool pForceDelete, out RectangleF pInvalidRectPDF)
        {
            // Stays empty when nothing is deleted.
            pInvalidRectPDF = RectangleF.Empty;

            PDFTextCommandEdit tCmd = pChar.TextCommand as PDFTextCommandEdit;

            if (tCmd != null)
            {
                // Vertical text cannot be edited
                WritingModeEnum tWriting = tCmd.WritingMode;

                // Vertical commands are always refused, even when pForceDelete is true, and an
                // error is shown.
                if (tWriting == WritingModeEnum.Vertical)
                {
                    mPage.Document.Documents.ShowErrorFromResourceString(Resources.ErrStrEditTextVerticalWritingMode);
                    return false;
                }

                // check that the font is a subset with no glyph substitutions 
                // and this character is in added to the document via an edit session
                if (!pForceDelete)
                {
                    // With pForceDelete false, characters whose font status is Unknown or
                    // DenyNoSystemFont cannot be deleted, and the error names the extracted font
                    // name when available, otherwise the PostScript name.
                    PDFTextCommandEdit.EditableStatusEnu tStatus = tCmd.EditableStatus;
                    if (tStatus == PDFTextCommandEdit.EditableStatusEnu.Unknown ||
                        tStatus == PDFTextCommandEdit.EditableStatusEnu.DenyNoSystemFont)
                    {
                        string tfontName;
                        PDFFontItem tItem = tCmd.FontItem as PDFFontItem;
                        if (tItem != null)
                        {
                            tfontName = tItem.FontInfo.ExtractedFontName;
                        }
                        else
                        {
                            tfontName = tCmd.FontItem.PostscriptName;
                        }
                        mPage.Document.Documents.ShowErrorFromResourceString(String.Format(Resources.ErrMsgCannotEditText, tfontName));
                        return false;
                    }
                }

                // Marking dirty also drops cached hyperlinks, because deleted text may have been
                // part of a link.
                Dirty = true;

                // The command removes the character from its own list and reports the area that
                // needs repainting.
                tCmd.DeleteCharacter(pChar, out pInvalidRectPDF);

                // The character is unlinked from the page-wide chain, but its own Previous and
                // Next still point at its old neighbours.
                if (pChar.Previous != null)
                {
                    pChar.Previous.Next = pChar.Next;
                }

                if (pChar.Next != null)
                {
                    pChar.Next.Previous = pChar.Previous;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts the given character, pNewChar into the TextData.Chars list before (default after) PDFTextChar pChar.
        /// </summary>
        /// <param name="pChar">The place to insert the character at</param>
        /// <param name="pNewChar">The character to insert</param>
        /// <param name="pAfter">Insert after instead of before</param>
        /// <returns>Returns the PDFTextChar object that was created to hold pNewChar, null if pChar was not in edit mode</returns>
        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, out RectangleF pInvalidRect)
        {
            // Inserts without a forced font and with warnings shown.
            return InsertCharacter(pChar, pNewChar, pAfter, null, out pInvalidRect);
        }

        /// <summary>
        /// Inserts with an optional forced font and with warnings shown.
        /// </summary>
        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, AFontItem pNewFont, out RectangleF pInvalidRect)
        {
            return InsertCharacter(pChar, pNewChar, pAfter, pNewFont, false, out pInvalidRect);
        }

        /// <summary>
        /// Inserts with the first-character correction turned on.
        /// </summary>
        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, AFontItem pNewFont, bool pSilent, out RectangleF pInvalidRect)
        {
            return this.InsertCharacter(pChar, pNewChar, pAfter, true, pNewFont, pSilent, out pInvalidRect);
        }

        /// <summary>
        /// Inserts pNewChar next to pChar and returns the new character, or null when the command
        /// is vertical, the font cannot be edited or the code encodes to 0. When the current font
        /// cannot show the glyph, the command is split so a matching system font can take over. The
        /// character is linked into the page-wide chain and into the command's display.
        /// </summary>
        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, bool pDoAfterFix, AFontItem pNewFont, bool pSilent, out RectangleF pInvalidRect)
        {
            // Stays empty on every early return.
            pInvalidRect = RectangleF.Empty;
            // If pSilent is set, turn off warning messages
            if (pSilent)
            {
                // Silent mode, once set here, stays on for this instance and also suppresses later
                // warnings from other calls.
                mSilentMode = pSilent;
            }
            // Non-edit commands throw rather than return null, so callers must only insert in
            // edit-mode text data.
            PDFTextCommandEdit tCmd = pChar.TextCommand as PDFTextCommandEdit;
            if (tCmd == null)
            {
                throw new Exception("Must be in Edit mode to Insert Characters");
            }

            // Add space between last and first line instead of giving them their own
            // commands
            if (pAfter && (pChar.TextDataIndex == 32) && (pChar.TextCommand.Chars.Count == 1)
                && ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                && (pChar.TextCommand.Previous != null && pChar.TextCommand.Previous.EndOfLine))
            {
                // Typing after a lone line-start phantom space goes into that space's own command,
                // and the existing character is returned rather than a new one.
                tCmd.InsertCharacter(pChar, pNewChar, out pInvalidRect);
                return pChar;
            }

            // if this is the first char, and its previous char is not a whitespace AND 
            // the inserted char is not whitespace then we need to fix the returned char
            // because if we insert before the char we will be inserting into the previous
            // line instead of the current line
            if (pChar == tCmd.First && !pAfter)
            {
                // Inserting before a line's first character would otherwise land in the line, so
                // the insert is moved to after the previous character in the previous command; a
                // previous phantom space means a word break, and then the insert stays in place.
                if (pDoAfterFix && tCmd.Previous != null && pChar.Previous != null &&
                    (pChar.Previous.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) != PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                {
                    tCmd = pChar.TextCommand.Previous as PDFTextCommandEdit;
                    pChar = pChar.Previous;
                    pAfter = true;
                }
            }

            // The writing mode is read after the possible move, so it is that of the command that
            // will receive the character.
            WritingModeEnum tWriting = tCmd.WritingMode;

            if (tWriting == WritingModeEnum.Vertical)
            {
                if (!pSilent)
                {
                    mPage.Document.Documents.ShowErrorFromResourceString(Resources.ErrStrEditTextVerticalWritingMode);
                }
                return null;
            }

            // Encode the char
            //----------------
            int tNewChar = 0;
            AFontItem tFontItem = null;

            // Without a forced font, the command's editable status decides which font encodes the
            // character; a forced font is always used as given.
            if (pNewFont == null)
            {
                // if the existing font is a subset and the glyph is not included
                // then we must replace the font with a matching font
                PDFTextCommandEdit.EditableStatusEnu tStatus = tCmd.EditableStatus;
                // tFontItem stays null when the existing font is reused; a non-null value later
                // forces a command split so the new font can be applied.
                switch (tStatus)
                {
                    case PDFTextCommandEdit.EditableStatusEnu.Unknown:
                    case PDFTextCommandEdit.EditableStatusEnu.DenyNoSystemFont:
                        string tfontName;
                        PDFFontItem tItem = tCmd.FontItem as PDFFontItem;
                        if (tItem != null)
                        {
                            tfontName = tItem.FontInfo.ExtractedFontName;
                        }
                        else
                        {
                            tfontName = tCmd.FontItem.PostscriptName;
                        }
                        if (!pSilent)
                        {
                            mPage.Document.Documents.ShowErrorFromResourceString(String.Format(Resources.ErrMsgCannotEditText, tfontName));
                        }
                        return null;
                    // The existing font must be replaced with its matching system font for any
                    // edit.
                    case PDFTextCommandEdit.EditableStatusEnu.AllowEmbedRequired:
                        {
                            tFontItem = tCmd.GetMatchingSytemFont();
                            tNewChar = tFontItem.EncodeUnicode(pNewChar);
                        }
                        break;
                    // The existing font is tried first and replaced only when the encoded code has
                    // no usable glyph.
                    default:
                        {
                            tNewChar = tCmd.FontItem.EncodeUnicode(pNewChar);

                            // additional check needed if a glyph is missing
                            PDFFontItem tPDFFont = tCmd.FontItem as PDFFontItem;
                            if (tPDFFont != null)
                            {
                                // A code outside FirstChar..LastChar, a width of zero, or an empty
                                // glyph for a code of 32 or above means the glyph is missing;
                                // below 32 an empty glyph is allowed because whitespace has no
                                // outline.
                                int tFirstChar = tPDFFont.FontInfo.FirstChar;
                                int tLastChar = tPDFFont.FontInfo.LastChar;
                                Mirilix.Fonts.IGlyph tGlyf = tPDFFont.FontInfo.GetGlyf(tNewChar);
                                float tCharWidth = tPDFFont.FontInfo.GetWidth(tNewChar);

                                // note: whitespaces are always considered empty so we cannot depend solely on the glyph
                                // need to additionally check whether glyph is outside of the first/last char range and the width equals 0
                                // width 0 alone is sufficent if the glyph is not matched and whitespaces are always embedded
                                if (tNewChar < tFirstChar || tNewChar > tLastChar || PDFNumber.NumberCompare(tCharWidth, 0.0f) == 0 ||
                                    (tNewChar >= 32 && GPGlyph.IsEmpty(tGlyf)))
                                {
                                    // The replacement code comes from the matching system font, so
                                    // tNewChar and tFontItem stay consistent.
                                    tFontItem = tCmd.GetMatchingSytemFont();
                                    tNewChar = tFontItem.EncodeUnicode(pNewChar);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                tFontItem = pNewFont;
                tNewChar = pNewFont.EncodeUnicode(pNewChar);
            }

            // True only for a before-insert that was turned into an after-insert at a new command,
            // so the end-of-word flags of the character in front are left alone.
            bool tSysExistingChar = false;
            if (tFontItem != null)
            {
                // if a new font is needed, we need to make it the active font
                // in order to do so, the current active command must be terminated
                // and a new command started with the new font
                if (pAfter)
                {
                    // An empty command needs no split and takes the font directly.
                    if (tCmd.Chars.Count > 0)
                    {
                        // only split if the character is the last of the word
                        if (pChar != pChar.TextCommand.Last)
                        {
                            // Splitting at the following character puts that character and the
                            // rest into a new command, and the insert goes at the end of the first
                            // part.
                            tCmd = tCmd.Split(pChar.Next, true);
                        }
                        else
                        {
                            // At a word's end a new empty command is added after it instead of
                            // splitting.
                            tCmd = tCmd.AddEmptyCommandAfter();
                        }
                    }
                }
                else
                {
                    // only split if the character is not the first of the word    
                    if (pChar != tCmd.First)
                    {
                        // Splitting here starts the new command at pChar, so the new character
                        // lands before it in its own command.
                        tCmd = tCmd.Split(pChar, true);
                    }
                    else
                    {
                        tCmd = tCmd.AddEmptyCommandBefore();
                    }

                    // reset the char info
                    pChar = pChar.Previous;
                    // After the split the insert is redone as an insert after the previous
                    // character, which may be null when pChar was the page's first character.
                    pAfter = true;
                    tSysExistingChar = true;
                }

                // reset to default formatting (preserves text state values written from m within content data stream maintained by the existing command)
                tCmd.ClearFormatting();
                // The command's formatting is cleared before the font is set, so the new font
                // starts with default state values.
                tCmd.FontItem = tFontItem;
            }

            // Width and encoding now come from the command's font, which is the new one if a split
            // happened.
            AFontItem tNewFontItem = tCmd.FontItem;

            // A zero code means the font could not encode the character; any split made above is
            // kept.
            if (tNewChar == 0)
            {
                return null;
            }

            float tWidth = tNewFontItem.GetWidth(tNewChar);
            float tNewCharWordSpace = 0.0f;
            // Only the space code, 32, receives the command's word spacing, matching how
            // ProcessText measures spaces.
            if (tNewChar == 32)
            {
                tNewCharWordSpace = tCmd.WordSpace;
            }

            // Create new PDFTextChar
            //-----------------------
            PDFTextChar tNewTextChar = null;

            // Vertical commands create no character, so nothing is linked and null is returned.
            switch (tCmd.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    {
                        // Displacement follows the same formula as ProcessText: width 0.5, font
                        // size 10, character spacing 1 and no word spacing gives (0.5 * 10 + 1 +
                        // 0) / 10 = 0.6.
                        float tDisplacement = (tWidth * tCmd.FontSize + tCmd.CharSpace +
                                                    tNewCharWordSpace) / tCmd.FontSize;
                        tNewTextChar = new PDFTextChar(tCmd, tNewChar, tDisplacement, 0.0f, tWidth);
                    }
                    break;
                case WritingModeEnum.Vertical:
                    break;
            }

            // Set even when no character was created, which also drops cached hyperlinks.
            Dirty = true;

            if (tNewTextChar != null)
            {
                if (pAfter)
                {
                    // tNextChar stays null when inserting at the very start or after the last
                    // character, which later decides whether the display window grows or a
                    // mid-command insert is made.
                    PDFTextChar tNextChar = null;
                    // A null pChar happens only after a before-insert at the page's first
                    // character, and the new character then becomes the new head of the chain.
                    if (pChar != null)
                    {
                        tNextChar = pChar.Next;
                        if (tNextChar != null)
                        {
                            tNextChar.Previous = tNewTextChar;
                            tNewTextChar.Next = tNextChar;
                        }

                        // the new char takes over the end of the word
                        if (!tSysExistingChar && (pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndWithSpace) == PDFTextChar.SpecialCharTypeEnu.EndWithSpace)
                        {
                            // The word-end and phantom-space flags move from the old last
                            // character to the new one, so the implied space still follows the
                            // whole word.
                            pChar.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.EndWithSpace;
                            if ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                            {
                                pChar.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                            }
                            tNewTextChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndWithSpace;
                            tNewTextChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                        }

                        // The new character is linked after pChar once its successor has been
                        // attached.
                        pChar.Next = tNewTextChar;
                        tNewTextChar.Previous = pChar;
                    }
                    else
                    {
                        // This is the page's first character being pushed back, with pChar having
                        // been the chain head.
                        PDFTextChar tFirstChar = this.First;
                        if (tFirstChar != null)
                        {
                            tNewTextChar.Next = tFirstChar;
                            tFirstChar.Previous = tNewTextChar;
                        }
                    }

                    // Appending at the command's end, into an empty command, or at the page's end
                    // grows the display window; any other position is inserted before the
                    // following character.
                    if (tNextChar == null || tCmd.Chars.Count == 0 || pChar == tCmd.Last)
                    {
                        tCmd.ExpandDisplayWindow(tNewTextChar, out pInvalidRect);
                    }
                    else
                    {
                        tCmd.InsertCharacterBefore(tNextChar, tNewTextChar, out pInvalidRect);
                    }
                }
                else
                {
                    // Before-inserts that stayed in the same command link the new character
                    // between pChar and its predecessor.
                    bool tPreviousEndsWithSpace = false;
                    if (pChar.Previous != null)
                    {
                        pChar.Previous.Next = tNewTextChar;
                        tNewTextChar.Previous = pChar.Previous;
                        tPreviousEndsWithSpace = (pChar.Previous.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndWithSpace) == PDFTextChar.SpecialCharTypeEnu.EndWithSpace;
                    }

                    pChar.Previous = tNewTextChar;
                    tNewTextChar.Next = pChar;

                    // the new char starts the word, so it takes over the spacing
                    if (tPreviousEndsWithSpace)
                    {
                        // When the predecessor ends a word, the new character starts the next
                        // word, so pChar's leading spacing moves to it and pChar's is set to zero.
                        tNewTextChar.Spacing = pChar.Spacing;
                        pChar.Spacing = 0.0f;
                    }

                    tCmd.InsertCharacterBefore(pChar, tNewTextChar, out pInvalidRect);
                }
            }

            return tNewTextChar;
        }

        /// <summary>
        /// Starts a new line at pChar. After a phantom space with pPhantom true, a placeholder
        /// space is added in a new command after pChar; otherwise the command is split at pChar
        /// unless pChar already starts it. The resulting command is then marked as a line return.
        /// </summary>
        public void InsertLineReturn(PDFTextChar pChar, bool pPhantom)
        {
            PDFTextCommandEdit tCmd = pChar.TextCommand as PDFTextCommandEdit;
            if (tCmd == null)
            {
                throw new Exception("Must be in Edit mode to Insert Line Return");
            }

            // Marked dirty before any structural change, which also drops cached hyperlinks.
            Dirty = true;

            if (((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace) &&
                pPhantom == true)
            {
                tCmd = tCmd.AddEmptyCommandAfter();
                // A space with zero displacement and a width of 0.001 holds the phantom-space flag
                // without moving the text that follows.
                PDFTextChar tChar = new PDFTextChar(tCmd, 32, 0.0f, 0.0f, 0.001f);
                tChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                tChar.Previous = pChar;
                tChar.Next = pChar.Next;
                pChar.Next = tChar;
                if (tChar.Next != null)
                {
                    tChar.Next.Previous = tChar;
                }
                RectangleF tInvalidRect;
                tCmd.ExpandDisplayWindow(tChar, out tInvalidRect);
            }
            else if (pChar != tCmd.First)
            {
                // When pChar already starts its command no split is needed and that command itself
                // gets the line return.
                tCmd = tCmd.Split(pChar);
            }

            tCmd.InsertLineReturn();
        }

        #endregion Edit Functions

        #region Content Cleanse Functions

        /// <summary>
        /// Creates the pending cleanse process for this text data and returns the result of its
        /// PrepareForCleanse; ProcessCleanseEditText must follow to apply it.
        /// </summary>
        internal bool ProcessTextCleanse(Document pDoc, DocObject pDocObject, List<PDFStream> pNotes, int pIndex)
        {
            mEditTextCleanseProcess = new PDFContentCleanseEditText(pDoc, pDocObject, pNotes, this, pIndex);

            bool tNoChangeNeeded = mEditTextCleanseProcess.PrepareForCleanse();

            return tNoChangeNeeded;
        }

        /// <summary>
        /// Runs the pending cleanse once, then refreshes the page's content data, rebuilds the
        /// page's text data in Generic mode, drops the thumbnail and clears the dirty flag; it does
        /// nothing when no process is pending.
        /// </summary>
        internal void ProcessCleanseEditText(int pResourceIndex)
        {
            if (mEditTextCleanseProcess != null)
            {
                mEditTextCleanseProcess.RunProcess(true);
                // Cleared so a second call does not run the same process again.
                mEditTextCleanseProcess = null;

                // Clean up Content Cache for this PDFData as well
                mPage.UpdatePDFData(true, true, false);

                // Make sure we update ourself
                mPage.FromObject(PDFTextData.TextDataModeEnum.Generic, true, -1);

                // Make sure thumbnail will regenerate
                mPage.DeleteThumbnail();
                // The rewrite has been applied, so this data is no longer dirty and is not
                // rewritten again.
                SetTextDataClean();
            }
        }

        #endregion Content Cleanse Functions

        #region Text Select Functions

        /// <summary>
        /// Read only indicates if text has been selected
        /// </summary>
        public bool IsTextSelected
        {
            get { return mIsTextSelected; }
        }

        /// <summary>
        /// Clears the text selected flag
        /// </summary>
        public void ClearTextSelectedFlag()
        {
            mIsTextSelected = false;
        }

        /// <summary>
        /// Sets the text selected flag
        /// </summary>
        internal void SetTextSelectedFlag()
        {
            mIsTextSelected = true;
        }
        #endregion

        #region Status Functions

        /// <summary>
        /// Read-only indicates if the text data has been modified since the last check
        /// </summary>
        public bool Dirty
        {
            // The private setter is reached through the edit methods, SetDirtyFlag and
            // SetTextDataClean.
            get { return mDirty; }

            // A true value empties the hyperlink cache because edits can change link text;
            // clearing the flag keeps the cache.
            private set
            {
                mDirty = value;

                // Clear hyperlink items if we are modified
                if (mDirty)
                {
                    mHyperlinkItems = null;
                }
            }
        }

        /// <summary>
        /// Manually set the dirty flag, note: for editing purposes, this is read only
        /// </summary>
        public void SetDirtyFlag()
        {
            // Same effect as an edit, including dropping the hyperlink cache.
            Dirty = true;
        }

        /// <summary>
        /// Set the text data to non-dirty status to stop re-writing untouched text data
        /// </summary>
        internal void SetTextDataClean()
        {
            // Only clears the flag; the hyperlink cache is kept.
            Dirty = false;
        }

        #endregion

        #region Info Functions

        /// <summary>
        /// First character of the first command that has any, or null when no command has
        /// characters.
        /// </summary>
        public PDFTextChar First
        {
            get
            {
                if (mFirstCommand == null)
                {
                    return null;
                }
                
                // Leading empty commands are skipped.
                for(APDFTextCommand tCommand = mFirstCommand; tCommand != null; tCommand = tCommand.Next)
                {
                    List<PDFTextChar> tChars = tCommand.Chars;
                    if (tChars.Count > 0)
                    {
                        return tChars[0];
                    }    
                }

                return null;
            }
        }

        /// <summary>
        /// Last character of the last command that has any, walking backward from the list tail.
        /// </summary>
        public PDFTextChar Last
        {
            get
            {
                if (mLastCommand == null)
                {
                    return null;
                }

                // Trailing empty commands are skipped.
                for (APDFTextCommand tCommand = mLastCommand; tCommand != null; tCommand = tCommand.Previous)
                {
                    List<PDFTextChar> tChars = tCommand.Chars;
                    int tCount = tChars.Count;
                    if (tCount > 0)
                    {
                        return tChars[tCount - 1];
                    }
                }

                return null;
            }
        }

        public enum CharacterOrderEnum
        {
            Equal = 0,
            Forward = 1,
            Backward = 2
        }

        /// <summary>
        /// Finds the direction of pChar2 from pChar1 by walking outward in both directions at once,
        /// so the cost grows with their distance rather than with the page size. It throws when
        /// either is null or when the walk runs off both ends without meeting pChar2.
        /// </summary>
        public CharacterOrderEnum CompareOrder(PDFTextChar pChar1, PDFTextChar pChar2)
        {
            if (pChar1 == null || pChar2 == null)
            {
                throw new Exception("Characters cannot be null");
            }
            else if (pChar1 == pChar2)
            {
                return CharacterOrderEnum.Equal;
            }

            // Both cursors start one step away from pChar1, and each stops advancing once it
            // reaches its end of the chain.
            PDFTextChar tPrevious = pChar1.Previous;
            PDFTextChar tNext = pChar1.Next;
            while (true)
            {
                if (pChar2 == tPrevious)
                {
                    return CharacterOrderEnum.Backward;
                }
                else if (pChar2 == tNext)
                {
                    return CharacterOrderEnum.Forward;
                }
                else if (tPrevious == null && tNext == null)
                {
                    break;
                }

                if (tPrevious != null)
                {
                    tPrevious = tPrevious.Previous;
                }
                if (tNext != null)
                {
                    tNext = tNext.Next;
                }
            }

            // Both ends were reached without meeting pChar2, so the characters are in different
            // chains.
            throw new Exception("Characters must occur in the same list");
        }

        /// <summary>
        /// Gets the word that the given PDFTextChar is in
        /// </summary>
        /// <returns>The chars in the word, or null if no valid word is found</returns>
        public List<PDFTextChar> GetWord(PDFTextChar pChar)
        {
            // Returns the word around pChar, or null when no start is found or any character lies
            // in Hangul, CJK or undefined Unicode ranges. Spaces, hyphens and phantom spaces not
            // at a line end separate words, while a phantom space at a line end does not.
            PDFTextChar tBeginning = this.First;
            PDFTextChar tFirst = null;

            // step back if the given char is itself a word boundary
            if ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space ||
                (pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) == PDFTextChar.SpecialCharTypeEnu.Hypen ||
                (pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
            {
                // A boundary character belongs to the word before it; at the page's first
                // character this gives null, and the method returns null.
                pChar = pChar.Previous;
            }

            // Walks backward until a boundary is found, with the word starting just after it, or
            // until the page's first character is reached, with the word starting there.
            while (pChar != null)
            {
                if ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space ||
                    (pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) == PDFTextChar.SpecialCharTypeEnu.Hypen)
                {
                    tFirst = pChar.Next;
                }
                else if ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                {
                    // A line-end phantom space does not split a word, so the backward search
                    // continues past it.
                    if ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) != PDFTextChar.SpecialCharTypeEnu.EndOfLine)
                    {
                        tFirst = pChar.Next;
                    }
                }
                else if (pChar == tBeginning)
                {
                    tFirst = pChar;
                }

                if (tFirst != null)
                {
                    break;
                }
                pChar = pChar.Previous;
            }

            // No start is found when the walk reaches a null character before the page's first
            // character.
            if (tFirst == null)
            {
                return null;
            }

            // Collects forward until a space or hyphen, or until a phantom space not at a line
            // end, which is taken as the word's last letter.
            List<PDFTextChar> tWord = new List<PDFTextChar>();
            while (tFirst != null)
            {
                // One rejected character rejects the whole word.
                if (!IsValidWordChar(tFirst))
                {
                    return null;
                }
                tWord.Add(tFirst);
                tFirst = tFirst.Next;
                if (tFirst != null)
                {
                    if ((tFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space ||
                        (tFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) == PDFTextChar.SpecialCharTypeEnu.Hypen)
                    {
                        break;
                    }
                    else if ((tFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace &&
                        (tFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) != PDFTextChar.SpecialCharTypeEnu.EndOfLine)
                    {
                        if (!IsValidWordChar(tFirst))
                        {
                            return null;
                        }
                        tWord.Add(tFirst);
                        break;
                    }
                }
            }
            return tWord;
        }

        /// <summary>
        /// True only when every UTF-16 unit of the character's text passes IsExtraWordChar; empty
        /// text passes.
        /// </summary>
        private bool IsValidWordChar(PDFTextChar pWord)
        {
            foreach (Char tChar in pWord.Unicode)
            {
                if (!IsExtraWordChar(tChar))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects Hangul syllables, CJK radicals, ideographs and compatibility characters, and
        /// anything whose range is undefined; every other range counts as a word character.
        /// </summary>
        private bool IsExtraWordChar(Char pUniChar)
        {
            UnicodeRangeEnu tRange = CharCatalog.LookupUnicodeRange(pUniChar);
            switch (tRange)
            {
                case UnicodeRangeEnu.HangulSyllables:
                case UnicodeRangeEnu.CJKRadicalsSupplement:
                case UnicodeRangeEnu.CJKUnifiedIdeographs:
                case UnicodeRangeEnu.CJKCompatibility:
                case UnicodeRangeEnu.Undefined:
                    return false;
            }

            return true;
        }

        #endregion Info Functions

        #region Internal Processing Functions

        /// <summary>
        /// Builds the command for one show-text operation, creating and caching the font item on
        /// first use of the font. Generic mode gets a selection command with the full text-to-page
        /// matrix; Edit mode gets an edit command with the text state and the page transform.
        /// </summary>
        private APDFTextCommand AddTextCommand(PDFTextState pPDFTextState, Matrix pMatrix, Matrix pPageTransformPDF)
        {
            // the font item will contain unique table data
            PDFFont tPdfFont = pPDFTextState.Font;
            DradeZa.Fonts.Cache.FontItem.AFontItem tFontItem;
            // First use of a font creates its item and records it under the font's document object
            // for later subset checks.
            if (!mFontMap.TryGetValue(tPdfFont, out tFontItem))
            {
                tFontItem = new DradeZa.Fonts.Cache.FontItem.PDFFontItem(tPdfFont);
                mFontMap[tPdfFont] = tFontItem;

                // add it to a document specific list so we can determine if any changes invalidate our editing capability later
                DocObject tDocObj = tPdfFont.DocObject;
                List<AFontItem> ttFontList = null;
                if (!mDocFonts.TryGetValue(tDocObj, out ttFontList))
                {
                    ttFontList = new List<AFontItem>();
                    mDocFonts[tDocObj] = ttFontList;
                }
                ttFontList.Add(tFontItem);
            }

            switch (mMode)
            {
                case TextDataModeEnum.Generic:
                    // the pdf content data information will be uniquely maintained within each command subset
                    return new PDFTextCommandSelect(tFontItem, this, pMatrix);
                case TextDataModeEnum.Edit:
                    return new PDFTextCommandEdit(tFontItem, this, pPDFTextState, pPageTransformPDF);
            }

            // Reached only for a mode value outside the enum, which gets a selection command.
            return new PDFTextCommandSelect(tFontItem, this, pMatrix);
        }

        /// <summary>
        /// Decodes a show-text array of strings and spacing numbers into one command, advancing the
        /// text state per character, and appends the command through UpdateTextBounds. It returns
        /// null when there is no font or the array is empty, and passes vertical fonts to
        /// ProcessTextVertical.
        /// </summary>
        internal APDFTextCommand ProcessText(PDFTextState pPDFTextState, PDFArray pPDFArray, Matrix pPageTransformPDF)
        {
            PDFFont tPdfFont = pPDFTextState.Font;

            if (tPdfFont == null)
            {
                return null;
            }

            // The font index is used only for character tracking; -1 turns it off.
            int tFontIndex = -1;
            PDFXRefPtr tPdfFontXref = tPdfFont.PDFXRefPtr;

            if (tPdfFontXref != null)
            {
                tFontIndex = tPdfFontXref.Index;
            }

            if (pPDFArray.Length == 0)
            {
                return null;
            }

            if (tPdfFont.WritingMode == WritingModeEnum.Vertical)
            {
                return ProcessTextVertical(pPDFTextState, pPDFArray, pPageTransformPDF);
            }

            // The horizontal font size includes horizontal scaling: font size 12 at scale 0.5
            // gives 6.
            float tScaleFontSize = pPDFTextState.FontSize * pPDFTextState.HorizontalScale;

            // The command matrix is the page transform times the CTM times a matrix holding font
            // size, horizontal scale and rise, so the command can map text space to the page; the
            // page transform itself is not changed because a clone is used.
            Matrix tPageTransformPDF2 = pPageTransformPDF.Clone();
            tPageTransformPDF2.Multiply(pPDFTextState.CTM);
            Matrix tMatrix2 = new Matrix(tScaleFontSize, 0.0f, 0.0f, pPDFTextState.FontSize, 0.0f, pPDFTextState.Rise);
            tPageTransformPDF2.Multiply(tMatrix2);
            tMatrix2.Dispose();

            float tMovement = 0.0f;
            float tMaxTextHeight = tPdfFont.Ascent;
            float tMinTextHeight = tPdfFont.Descent;

            // One command holds every string of the array, so spacing numbers between strings stay
            // within it.
            APDFTextCommand tTextCommand = AddTextCommand(pPDFTextState, tPageTransformPDF2, pPageTransformPDF);

            foreach (PDFObject tPDFObject in pPDFArray)
            {
                if (tPDFObject is PDFString)
                {
                    PDFString tPDFString = tPDFObject as PDFString;
                    string tString = tPDFString.Value;
                    int tLength = tString.Length;

                    // The font decides how many bytes make one character code.
                    switch (pPDFTextState.Font.ByteStyle())
                    {
                        case PDFFont.FontByteStyleEnu.One:
                            for (int tIndex = 0; tIndex < tLength; tIndex++)
                            {
                                // Single-byte fonts take each string character as a code.
                                int tCode = tString[tIndex];
                                float tWidth = tPdfFont.GetWidth(tCode);
                                float tWordSpaceChar = 0.0f;
                                if (tCode == 32)
                                {
                                    tWordSpaceChar = pPDFTextState.WordSpace;
                                }
                                // Displacement is in units of font size: (width * size + character
                                // spacing + word spacing) / size. It is multiplied by
                                // tScaleFontSize when the text state is moved.
                                float tDisplacement = (tWidth * pPDFTextState.FontSize +
                                                            pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                                tTextCommand.AddChar(new PDFTextChar(tTextCommand, tCode, tDisplacement, tMovement, tWidth));
                                // A spacing number met before this character is applied with it
                                // and stored on the character, then cleared so it affects only one
                                // character.
                                pPDFTextState.TextTranslate(tDisplacement * tScaleFontSize + tMovement, 0.0f);
                                tMovement = 0.0f;
                                    TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Two:
                            // With two-byte codes an odd trailing byte is dropped.
                            if ((tLength % 2) == 1)
                            {
                                tLength -= 1;
                            }
                            for (int tIndex = 0; tIndex < tLength; tIndex += 2)
                            {
                                // High byte first: bytes 0x01 and 0x02 give 0x01 * 256 + 0x02 =
                                // 258.
                                int tCode = tString[tIndex] * 256 + tString[tIndex + 1];
                                float tWidth = tPdfFont.GetWidth(tCode);
                                float tWordSpaceChar = 0.0f;
                                if (tCode == 32)
                                {
                                    tWordSpaceChar = pPDFTextState.WordSpace;
                                }
                                float tDisplacement = (tWidth * pPDFTextState.FontSize +
                                        pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                                tTextCommand.AddChar(new PDFTextChar(tTextCommand, tCode, tDisplacement, tMovement, tWidth));
                                pPDFTextState.TextTranslate(tDisplacement * tScaleFontSize + tMovement, 0.0f);
                                tMovement = 0.0f;
                                    TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Variable:
                            // Bytes are added to the code until the font accepts the code for that
                            // byte count, after which counting starts again; bytes left when the
                            // string ends produce no character.
                            int tIndex2 = 0;
                            int tNumBytes = 1;
                            int tCode4 = 0;
                            while (tIndex2 < tLength)
                            {
                                if (tNumBytes == 1)
                                {
                                    tCode4 = tString[tIndex2];
                                }
                                else
                                {
                                    // Shifting left 8 bits adds one byte: 0x81 and then 0x40 give
                                    // 0x8140.
                                    tCode4 = (tCode4 << 8) + tString[tIndex2];
                                }
                                // An invalid code grows the byte count and waits for the next
                                // byte; there is no upper limit on the count.
                                bool tValidCode = pPDFTextState.Font.TestVariableByteCode(tCode4, tNumBytes);
                                if (!tValidCode)
                                {
                                    tNumBytes++;
                                }
                                else
                                {
                                    float tWidth = tPdfFont.GetWidth(tCode4);
                                    float tWordSpaceChar = 0.0f;
                                    if (tCode4 == 32)
                                    {
                                        tWordSpaceChar = pPDFTextState.WordSpace;
                                    }
                                    float tDisplacement = (tWidth * pPDFTextState.FontSize +
                                            pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                                    tTextCommand.AddChar(new PDFTextChar(tTextCommand, tCode4, tDisplacement, tMovement, tWidth));
                                    pPDFTextState.TextTranslate(tDisplacement * tScaleFontSize + tMovement, 0.0f);
                                    tMovement = 0.0f;
                                    tNumBytes = 1;
                                        TrackChar(tFontIndex, tCode4, pPDFTextState.RenderMode);
                                }
                                tIndex2++;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (tPDFObject is PDFNumber)
                {
                    PDFNumber tPDFNumber = tPDFObject as PDFNumber;
                    float tOffsetInTextSpace = tPDFNumber.ValueFloat;

                    // Negative Values move in positive direction, positive in negative direction
                    tMovement += -(tOffsetInTextSpace / 1000.0f);
                }
            }

            // A spacing number after the last string has no character to attach to and moves the
            // text state directly.
            pPDFTextState.TextTranslate(tMovement, 0.0f);
            // The finished command is appended, or dropped when hidden or outside the crop box,
            // but it is returned to the caller either way.
            UpdateTextBounds(tTextCommand);

            return tTextCommand;
        }

        /// <summary>
        /// Vertical form of the array decoder: per-character origins and vertical displacements
        /// come from PDFContent.GetTextCharInfo, the text state advances along y, and spacing
        /// numbers are divided by horizontal scale.
        /// </summary>
        internal APDFTextCommand ProcessTextVertical(PDFTextState pPDFTextState, PDFArray pPDFArray, Matrix pPageTransformPDF)
        {
            PDFFont tPdfFont = pPDFTextState.Font;

            if (tPdfFont == null)
            {
                return null;
            }

            int tFontIndex = -1;
            PDFXRefPtr tPdfFontXref = tPdfFont.PDFXRefPtr;

            if (tPdfFontXref != null)
            {
                tFontIndex = tPdfFontXref.Index;
            }

            if (pPDFArray.Length == 0)
            {
                return null;
            }

            float tScaleFontSize = pPDFTextState.FontSize * pPDFTextState.HorizontalScale;

            Matrix tPageTransformPDF2 = pPageTransformPDF.Clone();
            tPageTransformPDF2.Multiply(pPDFTextState.CTM);
            Matrix tMatrix2 = new Matrix(tScaleFontSize, 0.0f, 0.0f, pPDFTextState.FontSize, 0.0f, pPDFTextState.Rise);
            tPageTransformPDF2.Multiply(tMatrix2);
            tMatrix2.Dispose();

            float tMovement = 0.0f;
            float tMaxTextHeight = tPdfFont.Ascent;
            float tMinTextHeight = tPdfFont.Descent;

            APDFTextCommand tTextCommand = AddTextCommand(pPDFTextState, tPageTransformPDF2, pPageTransformPDF);

            foreach (PDFObject tPDFObject in pPDFArray)
            {
                if (tPDFObject is PDFString)
                {
                    PDFString tPDFString = tPDFObject as PDFString;
                    string tString = tPDFString.Value;
                    int tLength = tString.Length;

                    switch (pPDFTextState.Font.ByteStyle())
                    {
                        case PDFFont.FontByteStyleEnu.One:
                            for (int tIndex = 0; tIndex < tLength; tIndex++)
                            {
                                int tCode = tString[tIndex];

                                float tWordSpaceChar = 0.0f;
                                if (tCode == 32)
                                {
                                    tWordSpaceChar = pPDFTextState.WordSpace;
                                }

                                float tOrigin1, tOrigin2, tDisplacement2, tDisplacement1;
                                PDFContent.GetTextCharInfo(tPdfFont, tCode, out tOrigin1, out tDisplacement2, out tOrigin2, out tDisplacement1);
                                // The vertical advance comes from tDisplacement2 instead of the
                                // glyph width, with the same spacing terms and division by font
                                // size.
                                float tDisplacement = (tDisplacement2 * pPDFTextState.FontSize +
                                                            pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                                tTextCommand.AddChar(new PDFTextCharVertical(tTextCommand, tCode, tOrigin2, tDisplacement, tMovement, tOrigin1, tDisplacement2));
                                // The advance is multiplied by the plain font size, without
                                // horizontal scaling, and applied along y.
                                pPDFTextState.TextTranslate(0.0f, tDisplacement * pPDFTextState.FontSize + tMovement);
                                tMovement = 0.0f;
                                    TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Two:
                            if ((tLength % 2) == 1)
                            {
                                tLength -= 1;
                            }
                            for (int tIndex = 0; tIndex < tLength; tIndex += 2)
                            {
                                int tCode = tString[tIndex] * 256 + tString[tIndex + 1];

                                float tWordSpaceChar = 0.0f;
                                if (tCode == 32)
                                {
                                    tWordSpaceChar = pPDFTextState.WordSpace;
                                }

                                float tOrigin1, tOrigin2, tDisplacement2, tDisplacement1;
                                PDFContent.GetTextCharInfo(tPdfFont, tCode, out tOrigin1, out tDisplacement2, out tOrigin2, out tDisplacement1);
                                float tDisplacement = (tDisplacement2 * pPDFTextState.FontSize +
                                        pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                                tTextCommand.AddChar(new PDFTextCharVertical(tTextCommand, tCode, tOrigin2, tDisplacement, tMovement, tOrigin1, tDisplacement2));
                                pPDFTextState.TextTranslate(0.0f, tDisplacement * pPDFTextState.FontSize + tMovement);
                                tMovement = 0.0f;
                                    TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Variable:
                            int tIndex2 = 0;
                            int tNumBytes = 1;
                            int tCode3 = 0;
                            while (tIndex2 < tLength)
                            {
                                if (tNumBytes == 1)
                                {
                                    tCode3 = tString[tIndex2];
                                }
                                else
                                {
                                    tCode3 = (tCode3 << 8) + tString[tIndex2];
                                }
                                bool tValidCode = pPDFTextState.Font.TestVariableByteCode(tCode3, tNumBytes);
                                if (!tValidCode)
                                {
                                    tNumBytes++;
                                }
                                else
                                {
                                    float tWordSpaceChar = 0.0f;
                                    if (tCode3 == 32)
                                    {
                                        tWordSpaceChar = pPDFTextState.WordSpace;
                                    }
                                    float tOrigin1, tOrigin2, tDisplacement2, tDisplacement1;
                                    PDFContent.GetTextCharInfo(tPdfFont, tCode3, out tOrigin1, out tDisplacement2, out tOrigin2, out tDisplacement1);
                                    float tDisplacement = (tDisplacement2 * pPDFTextState.FontSize +
                                            pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                                    tTextCommand.AddChar(new PDFTextCharVertical(tTextCommand, tCode3, tOrigin2, tDisplacement, tMovement, tOrigin1, tDisplacement2));
                                    pPDFTextState.TextTranslate(0.0f, tDisplacement * pPDFTextState.FontSize + tMovement);
                                    tMovement = 0.0f;
                                    tNumBytes = 1;
                                        TrackChar(tFontIndex, tCode3, pPDFTextState.RenderMode);
                                }
                                tIndex2++;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (tPDFObject is PDFNumber)
                {
                    PDFNumber tPDFNumber = tPDFObject as PDFNumber;
                    float tOffsetInTextSpace = tPDFNumber.ValueFloat;

                    // Negative Values move in positive direction, positive in negative direction
                    tMovement += -(tOffsetInTextSpace / 1000.0f) / pPDFTextState.HorizontalScale;
                }
            }

            // The leftover adjustment is applied along y.
            pPDFTextState.TextTranslate(0.0f, tMovement);
            UpdateTextBounds(tTextCommand);
            return tTextCommand;
        }

        /// <summary>
        /// Decoder for a single string with no spacing numbers, so every character's movement is
        /// zero; vertical fonts go to the single-string vertical decoder.
        /// </summary>
        internal APDFTextCommand ProcessText(PDFTextState pPDFTextState, PDFString pPDFString, Matrix pPageTransformPDF)
        {
            PDFFont tPdfFont = pPDFTextState.Font;

            if (tPdfFont == null)
            {
                return null;
            }

            int tFontIndex = -1;
            PDFXRefPtr tPdfFontXref = tPdfFont.PDFXRefPtr;

            if (tPdfFontXref != null)
            {
                tFontIndex = tPdfFontXref.Index;
            }
            if (tPdfFont.WritingMode == WritingModeEnum.Vertical)
            {
                return ProcessTextVertical(pPDFTextState, pPDFString, pPageTransformPDF);
            }

            float tScaleFontSize = pPDFTextState.FontSize * pPDFTextState.HorizontalScale;

            string tString = pPDFString.Value;
            int tLength = tString.Length;

            Matrix tPageTransformPDF2 = pPageTransformPDF.Clone();
            tPageTransformPDF2.Multiply(pPDFTextState.CTM);
            Matrix tMatrix = new Matrix(tScaleFontSize, 0.0f, 0.0f, pPDFTextState.FontSize, 0.0f, pPDFTextState.Rise);
            tPageTransformPDF2.Multiply(tMatrix);
            tMatrix.Dispose();

            float tMaxTextHeight = tPdfFont.Ascent;
            float tMinTextHeight = tPdfFont.Descent;

            APDFTextCommand tTextCommand = AddTextCommand(pPDFTextState, tPageTransformPDF2, pPageTransformPDF);

            switch (pPDFTextState.Font.ByteStyle())
            {
                case PDFFont.FontByteStyleEnu.One:
                    for (int tIndex = 0; tIndex < tLength; tIndex++)
                    {
                        int tCode = tString[tIndex];
                        float tWordSpaceChar = 0.0f;
                        if (tCode == 32)
                        {
                            tWordSpaceChar = pPDFTextState.WordSpace;
                        }
                        float tWidth = tPdfFont.GetWidth(tCode);
                        float tDisplacement = (tWidth * pPDFTextState.FontSize +
                                pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                        tTextCommand.AddChar(new PDFTextChar(tTextCommand, tCode, tDisplacement, 0.0f, tWidth));
                        // Only the character's own displacement moves the text state, scaled by
                        // the horizontally scaled font size.
                        pPDFTextState.TextTranslate(tDisplacement * tScaleFontSize, 0.0f);
                            TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Two:
                    if ((tLength % 2) == 1)
                    {
                        tLength -= 1;
                    }
                    for (int tIndex = 0; tIndex < tLength; tIndex += 2)
                    {
                        int tCode = tString[tIndex] * 256 + tString[tIndex + 1];
                        float tWordSpaceChar = 0.0f;
                        if (tCode == 32)
                        {
                            tWordSpaceChar = pPDFTextState.WordSpace;
                        }
                        float tWidth = tPdfFont.GetWidth(tCode);
                        float tDisplacement = (tWidth * pPDFTextState.FontSize +
                                pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                        tTextCommand.AddChar(new PDFTextChar(tTextCommand, tCode, tDisplacement, 0.0f, tWidth));
                        pPDFTextState.TextTranslate(tDisplacement * tScaleFontSize, 0.0f);
                            TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Variable:
                    int tIndex2 = 0;
                    int tNumBytes = 1;
                    int tCode2 = 0;
                    while (tIndex2 < tLength)
                    {
                        if (tNumBytes == 1)
                        {
                            tCode2 = tString[tIndex2];
                        }
                        else
                        {
                            tCode2 = (tCode2 << 8) + tString[tIndex2];
                        }
                        bool tValidCode = pPDFTextState.Font.TestVariableByteCode(tCode2, tNumBytes);
                        if (!tValidCode)
                        {
                            tNumBytes++;
                        }
                        else
                        {
                            float tWordSpaceChar = 0.0f;
                            if (tCode2 == 32)
                            {
                                tWordSpaceChar = pPDFTextState.WordSpace;
                            }
                            float tWidth = tPdfFont.GetWidth(tCode2);
                            float tDisplacement = (tWidth * pPDFTextState.FontSize +
                                    pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                            tTextCommand.AddChar(new PDFTextChar(tTextCommand, tCode2, tDisplacement, 0.0f, tWidth));
                            pPDFTextState.TextTranslate(tDisplacement * tScaleFontSize, 0.0f);
                            tNumBytes = 1;
                                TrackChar(tFontIndex, tCode2, pPDFTextState.RenderMode);
                        }
                        tIndex2++;
                    }
                    break;
                default:
                    break;
            }

            UpdateTextBounds(tTextCommand);
            return tTextCommand;
        }

        /// <summary>
        /// Single-string vertical decoder with the same code splitting and vertical advance as the
        /// array version, and no movement values.
        /// </summary>
        internal APDFTextCommand ProcessTextVertical(PDFTextState pPDFTextState, PDFString pPDFString, Matrix pPageTransformPDF)
        {
            PDFFont tPdfFont = pPDFTextState.Font;

            if (tPdfFont == null)
            {
                return null;
            }

            int tFontIndex = -1;
            PDFXRefPtr tPdfFontXref = tPdfFont.PDFXRefPtr;

            if (tPdfFontXref != null)
            {
                tFontIndex = tPdfFontXref.Index;
            }

            float tScaleFontSize = pPDFTextState.FontSize * pPDFTextState.HorizontalScale;

            string tString = pPDFString.Value;
            int tLength = tString.Length;

            Matrix tPageTransformPDF2 = pPageTransformPDF.Clone();
            tPageTransformPDF2.Multiply(pPDFTextState.CTM);
            Matrix tMatrix = new Matrix(tScaleFontSize, 0.0f, 0.0f, pPDFTextState.FontSize, 0.0f, pPDFTextState.Rise);
            tPageTransformPDF2.Multiply(tMatrix);
            tMatrix.Dispose();

            float tMaxTextHeight = tPdfFont.Ascent;
            float tMinTextHeight = tPdfFont.Descent;

            APDFTextCommand tTextCommand = AddTextCommand(pPDFTextState, tPageTransformPDF2, pPageTransformPDF);

            switch (pPDFTextState.Font.ByteStyle())
            {
                case PDFFont.FontByteStyleEnu.One:
                    for (int tIndex = 0; tIndex < tLength; tIndex++)
                    {
                        int tCode = tString[tIndex];
                        float tWordSpaceChar = 0.0f;
                        if (tCode == 32)
                        {
                            tWordSpaceChar = pPDFTextState.WordSpace;
                        }
                        float tOrigin1, tOrigin2, tDisplacement2, tDisplacement1;
                        PDFContent.GetTextCharInfo(tPdfFont, tCode, out tOrigin1, out tDisplacement2, out tOrigin2, out tDisplacement1);
                        float tDisplacement = (tDisplacement2 * pPDFTextState.FontSize +
                                pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                        tTextCommand.AddChar(new PDFTextCharVertical(tTextCommand, tCode, tOrigin2, tDisplacement, 0.0f, tOrigin1, tDisplacement2));
                        pPDFTextState.TextTranslate(0.0f, tDisplacement * pPDFTextState.FontSize);
                            TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Two:
                    if ((tLength % 2) == 1)
                    {
                        tLength -= 1;
                    }
                    for (int tIndex = 0; tIndex < tLength; tIndex += 2)
                    {
                        int tCode = tString[tIndex] * 256 + tString[tIndex + 1];
                        float tWordSpaceChar = 0.0f;
                        if (tCode == 32)
                        {
                            tWordSpaceChar = pPDFTextState.WordSpace;
                        }
                        float tOrigin1, tOrigin2, tDisplacement2, tDisplacement1;
                        PDFContent.GetTextCharInfo(tPdfFont, tCode, out tOrigin1, out tDisplacement2, out tOrigin2, out tDisplacement1);
                        float tDisplacement = (tDisplacement2 * pPDFTextState.FontSize +
                                pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                        tTextCommand.AddChar(new PDFTextCharVertical(tTextCommand, tCode, tOrigin2, tDisplacement, 0.0f, tOrigin1, tDisplacement2));
                        pPDFTextState.TextTranslate(0.0f, tDisplacement * pPDFTextState.FontSize);
                            TrackChar(tFontIndex, tCode, pPDFTextState.RenderMode);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Variable:
                    int tIndex2 = 0;
                    int tNumBytes = 1;
                    int tCode2 = 0;
                    while (tIndex2 < tLength)
                    {
                        if (tNumBytes == 1)
                        {
                            tCode2 = tString[tIndex2];
                        }
                        else
                        {
                            tCode2 = (tCode2 << 8) + tString[tIndex2];
                        }
                        bool tValidCode = pPDFTextState.Font.TestVariableByteCode(tCode2, tNumBytes);
                        if (!tValidCode)
                        {
                            tNumBytes++;
                        }
                        else
                        {
                            float tWordSpaceChar = 0.0f;
                            if (tCode2 == 32)
                            {
                                tWordSpaceChar = pPDFTextState.WordSpace;
                            }
                            float tOrigin1, tOrigin2, tDisplacement2, tDisplacement1;
                            PDFContent.GetTextCharInfo(tPdfFont, tCode2, out tOrigin1, out tDisplacement2, out tOrigin2, out tDisplacement1);
                            float tDisplacement = (tDisplacement2 * pPDFTextState.FontSize +
                                    pPDFTextState.CharSpace + tWordSpaceChar) / pPDFTextState.FontSize;
                            tTextCommand.AddChar(new PDFTextCharVertical(tTextCommand, tCode2, tOrigin2, tDisplacement, 0.0f, tOrigin1, tDisplacement2));
                            pPDFTextState.TextTranslate(0.0f, tDisplacement * pPDFTextState.FontSize);
                            tNumBytes = 1;
                                TrackChar(tFontIndex, tCode2, pPDFTextState.RenderMode);
                        }
                        tIndex2++;
                    }
                    break;
                default:
                    break;
            }

            UpdateTextBounds(tTextCommand);
            return tTextCommand;
        }

        /// <summary>
        /// Hidden when any group in the list is off; an empty list leaves the content visible.
        /// </summary>
        internal void UpdateFontVisibility(List<IOCGroup> pOCGroups)
        {
            bool tVisible = true;
            foreach (IOCGroup tOCG in pOCGroups)
            {
                tVisible &= tOCG.On;
            }

            mIsOptContentVisible = tVisible;
        }

        /// <summary>
        /// Appends a finished command to the page list unless optional content is hidden or the
        /// command lies wholly outside the crop box, and first decides from its position relative
        /// to the previous command whether the previous line ended or an implied space is needed.
        /// When rebuilding from an earlier instance it also maps old characters to new ones.
        /// </summary>
        internal void UpdateTextBounds(APDFTextCommand pTextCommand)
        {
            if (!mIsOptContentVisible)
            {
                return;
            }

            // Visibility is calculated before the start and end points are read for the crop box
            // test.
            pTextCommand.CalculateVisibility(true);
            bool tIsInCropBox = false;
            if (mPage != null)
            {
                RectangleF tCropBox = mPage.CropBox;
                // The flag is true when neither the start nor the end point lies inside the crop
                // box, and only such commands are dropped.
                tIsInCropBox = !tCropBox.Contains(pTextCommand.StartPoint) && !tCropBox.Contains(pTextCommand.EndPoint);
            }

            // add end of lines
            if (mLastCommand != null && !tIsInCropBox)
            {
                // A change of rotation or writing mode always ends the previous line.
                if (PDFUtil.CompareFloat(mLastCommand.Rotation, pTextCommand.Rotation)
                        && mLastCommand.FontItem.WritingMode == pTextCommand.FontItem.WritingMode)
                {
                    float tDistance = 0.0f;
                    float tWidth = 0.0f;
                    // For unrotated horizontal text, tDistance is the baseline offset and tWidth
                    // the gap from the previous end to this start; vertical text compares x only
                    // and leaves the gap at zero.
                    if (PDFUtil.CompareFloat(pTextCommand.Rotation, 0)) 
                    {
                        if (pTextCommand.FontItem.WritingMode == WritingModeEnum.Horizontal)
                        {
                            tDistance = Math.Abs(mLastCommand.StartPoint.Y - pTextCommand.StartPoint.Y);
                            tWidth = pTextCommand.StartPoint.X - mLastCommand.EndPoint.X;
                        }
                        else
                        {
                            tDistance = Math.Abs(mLastCommand.StartPoint.X - pTextCommand.StartPoint.X);
                        }
                    }
                    else
                    {
                        // case for rotated text, length is not avaliable since EndPoint
                        // is the start point of the next command which would be the start
                        // of a line and not the true end of a line.

                        // calculate the two points on the last command closest to the next point
                        double tRads = pTextCommand.Rotation * Math.PI / 180.0;
                        // The rotation angle's cosine and sine project both points onto the
                        // rotated baseline, where their difference gives the gap along the line.
                        float tSin = (float)Math.Cos(tRads);
                        float tCos = (float)Math.Sin(tRads);

                        float tLastCommandEndX = mLastCommand.EndPoint.X * tSin + mLastCommand.EndPoint.Y * tCos;
                        float tLastCommandStartX = pTextCommand.StartPoint.X * tSin + pTextCommand.StartPoint.Y * tCos;
                        tWidth = tLastCommandStartX - tLastCommandEndX;

                        // Line offset for rotated text is the distance between the previous
                        // baseline and the line through this command's start and end points.
                        tDistance = GraphicUtil.DistanceBetweenParallelLines(mLastCommand.StartPoint, pTextCommand.StartPoint, pTextCommand.EndPoint);
                    }

                    // Text counts as the same line when the baseline offset is at most half this
                    // command's height.
                    float tMaxLineSpaceHeight = pTextCommand.Height / 2;
                    if (tDistance <= tMaxLineSpaceHeight)
                    {
                        // The space width comes from the previous command's font with a 0.25
                        // argument.
                        float tSpaceWidth = mLastCommand.GetSpaceWidth(0.25f);
                        float tScale = GraphicUtil.GetScale(pTextCommand.TextMatrix);
                        // Large space widths, above 0.5, use a quarter space as the threshold
                        // instead of half.
                        float tHalfSpaceFactor = 0.5f;

                        // this check takes care of width of spaces when dealing with edts 
                        // large files with small fonts. Ex google font size that tend
                        // to have width like 0.004
                        if (tSpaceWidth > 0.5f)
                        {
                            tHalfSpaceFactor = 0.25f;
                        }

                        // The space width is brought to page units with the command matrix scale.
                        if (tScale > 0)
                        {
                            tSpaceWidth = tSpaceWidth * tScale;
                        }

                        // A positive gap larger than the threshold, between two non-space
                        // characters, marks an implied word break on the previous command's last
                        // character.
                        if (tWidth > 0)
                        {
                            // this is needed when we have a space or multiples of space cases
                            // the space can be placed inline or written to a different command
                            if (((tWidth > (tSpaceWidth * tHalfSpaceFactor))) && 
                                    (mLastCommand.Chars.Count > 0) && mLastCommand.Last.Unicode != " " &&
                                    (pTextCommand.Chars.Count > 0) && pTextCommand.Chars[0].Unicode != " ")
                            {
                                // Both flags are set together, which the hyperlink scan, GetWord
                                // and search treat as a word end that keeps the letter.
                                mLastCommand.Last.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                                mLastCommand.Last.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndWithSpace;
                            }
                        }
                        else if (-tWidth > (tSpaceWidth * tHalfSpaceFactor * 10))
                        {
                            // A backward jump of more than ten thresholds on the same baseline is
                            // a new line. With a space width of 0.2 scaled by 10 and the half
                            // factor, the threshold is 1, so a gap of 1.5 adds a phantom space and
                            // a gap of -11 ends the line.
                            mLastCommand.EndOfLine = true;
                        }
                    }
                    else
                    {
                        // A baseline offset larger than half the height always ends the previous
                        // line.
                        mLastCommand.EndOfLine = true;
                    }
                }
                else
                {
                    mLastCommand.EndOfLine = true;
                }
            }

            // if this command lies entirely outside the cropbox then
            // don't add this command to the textdata since it won't ever be 
            // rendered during a render session, thus the saving
            if (!tIsInCropBox)
            {
                // Add current entry
                if (mFirstCommand == null)
                {
                    // The first kept command becomes the head of the list.
                    mFirstCommand = pTextCommand;
                }
                else
                {
                    mLastCommand.Next = pTextCommand;
                    pTextCommand.Previous = mLastCommand;
                }

                mLastCommand = pTextCommand;

                // Old commands are paired with new ones strictly by position, one per appended
                // command, whether or not they match.
                if (mOldFirstCommand != null)
                {
                    // Only commands with the same character count are compared; other counts add
                    // no entries.
                    if (mOldFirstCommand.Chars.Count == mLastCommand.Chars.Count)
                    {
                        bool tMatch = true;
                        for (int tIndex = 0; tIndex < mOldFirstCommand.Chars.Count; tIndex++)
                        {
                            PDFTextChar tOldPdfTextChar = mOldFirstCommand.Chars[tIndex];
                            PDFTextChar tNewPdfTextChar = mLastCommand.Chars[tIndex];
                            // Characters are paired while their text data indexes agree.
                            if (tOldPdfTextChar.TextDataIndex == tNewPdfTextChar.TextDataIndex)
                            {
                                mCharMapFromOld[tOldPdfTextChar] = tNewPdfTextChar;
                            }
                            else
                            {
                                tMatch = false;
                                break;
                            }
                        }

                        if (!tMatch)
                        {
                            // A mismatch removes every pair already recorded for this old command,
                            // so a command is mapped either completely or not at all.
                            for (int tIndex = 0; tIndex < mOldFirstCommand.Chars.Count; tIndex++)
                            {
                                PDFTextChar tOldPdfTextChar = mOldFirstCommand.Chars[tIndex];
                                mCharMapFromOld.Remove(tOldPdfTextChar);
                            }
                        }
                    }
                    mOldFirstCommand = mOldFirstCommand.Next;
                }
            }
        }

        /// <summary>
        /// Joins each non-empty command's first character to the last character of the nearest
        /// earlier non-empty command, so the character chain runs across the whole page. It must
        /// run after all commands are appended, before the chain is walked.
        /// </summary>
        internal void LinkWhiteSpaceChars()
        {
            for (APDFTextCommand tCommand = mFirstCommand; tCommand != null; tCommand = tCommand.Next)
            {
                if (tCommand.Chars.Count > 0)
                {
                    APDFTextCommand tPrevCmd = tCommand.Previous;
                    // Empty commands are skipped so the link crosses them.
                    while (tPrevCmd != null && tPrevCmd.Chars.Count == 0)
                    {
                        tPrevCmd = tPrevCmd.Previous;
                    }

                    if (tPrevCmd != null)
                    {
                        PDFTextChar tFirstChar = tCommand.Chars[0];
                        PDFTextChar tLastChar = tPrevCmd.Chars[tPrevCmd.Chars.Count - 1];

                        tFirstChar.Previous = tLastChar;
                        tLastChar.Next = tFirstChar;
                    }
                }
            }

            // mark the last char as ending the text
            PDFTextChar tLast = this.Last;
            if (tLast != null)
            {
                // The page's final character is flagged as a phantom space so word and link scans
                // treat it as ending a word.
                tLast.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
            }
        }

        #endregion Internal Processing Functions

        #region Text Searching
        /// <summary>
        /// Plain string search used for annotation and form text; returns false when either string
        /// is null. Whole-word mode accepts only a match that has a space or a string edge on both
        /// sides.
        /// </summary>
        public static bool StringContains(string pSource, string pText, bool pCaseSensitive, bool pWholeWordOnly)
        {
            if (pSource == null || pText == null)
            {
                return false;
            }

            string tSource = pSource;
            string tText = pText;

            if (!pCaseSensitive)
            {
                // Case-insensitive search lower-cases both strings first.
                tSource = tSource.ToLower();
                tText = tText.ToLower();
            }

            if (pWholeWordOnly)
            {
                int tIndex = 0;
                // Searching "book" in "bookcase book": the match at 0 fails because 'c' follows,
                // the search resumes at 4 and the match at 9 has a space before it and the string
                // end after it, so the result is true.
                while ((tIndex = tSource.IndexOf(tText, tIndex)) >= 0)
                {
                    bool tStartsBoundary = true;
                    bool tEndsBoundary = true;

                    if (tIndex > 0 && tSource[tIndex - 1] != ' ')
                    {
                        tStartsBoundary = false;
                    }
                    int tEndIndex = tIndex + tText.Length;
                    if (tEndIndex < tSource.Length && tSource[tEndIndex] != ' ')
                    {
                        tEndsBoundary = false;
                    }

                    if (tStartsBoundary && tEndsBoundary)
                    {
                        return true;
                    }

                    // The search resumes after the rejected match, so overlapping matches are not
                    // tried.
                    tIndex = tEndIndex;
                }

                return false;
            }
            else
            {
                // An empty search text matches any non-null source.
                return tSource.IndexOf(tText) > -1;
            }
        }

        /// <summary>
        /// Adds results to pResults from the page text, markup annotations and form fields as
        /// requested, and returns true only when this call added at least one result. Page text is
        /// matched by starting at each character in turn and letting each character consume as much
        /// of the search text as it matches.
        /// </summary>
        public bool Search(List<APDFSearchResult> pResults, 
                            string pText, 
                            bool pCaseSensitive,
                            bool pWholeWordOnly,
                            bool pSearchPages,
                            bool pSearchComments,
                            bool pSearchFormFields)
        {
            // The starting count lets the return value ignore results already in the list.
            int tCount = pResults.Count;
            int tTextLength = pText.Length;
            int tPagePosition = 0;
            int tMatch;

            if (pSearchPages)
            {
                PDFTextChar tTopMostFirst = this.First;
                // Every character is tried as a match start, and each start reports at most one
                // result.
                for (PDFTextChar tChar = tTopMostFirst; tChar != null; tChar = tChar.Next)
                {
                    tPagePosition = 0;
                    // tPagePosition counts how many characters of the search text have been
                    // matched so far from this start.
                    for (PDFTextChar tFirst = tChar; tFirst != null; tFirst = tFirst.Next)
                    {
                        if (tFirst.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Hypen) &&
                                 tFirst.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
                        {
                            // Inside a match, a hyphen at a line end is stepped over so words
                            // broken across lines still match; at the match start it is tried as
                            // usual.
                            if (tPagePosition != 0)
                            {
                                // if char is a hypen at the end of line try to find a match on the next char since
                                // this char would contain two new lines
                                tFirst = tFirst.Next;
                            }
                        }
                        else if ((tFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space)
                        {
                            // if there are multiple spaces, we want to find the last one
                            // this insures that the whole search of "Book Page" works on the cached text of "Book               Page"
                            PDFTextChar tEndTextFirst = tFirst.Next;
                            // A run of spaces is moved to its last space, so one space in the
                            // search text matches the whole run.
                            while ((tEndTextFirst != null) &&
                                   ((tEndTextFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space))
                            {
                                tEndTextFirst = tEndTextFirst.Next;
                            }
                            if (tEndTextFirst != null)
                            {
                                tFirst = tEndTextFirst.Previous;
                            }
                        }

                        // The walk ends when the chain runs out or the character does not continue
                        // the match.
                        if (tFirst == null ||
                            !tFirst.Search(pText, tTextLength, tPagePosition, out tMatch, pCaseSensitive))
                        {
                            break;
                        }

                        // tMatch is the number of search characters this character accepted.
                        tPagePosition += tMatch;

                        if (tTextLength == tPagePosition)
                        {
                            if (pWholeWordOnly)
                            {
                                // have to also include any page formating
                                PDFTextChar tNearestStartSpace = tChar.Previous;  // include spaces
                                PDFTextChar tNearestFinishSpace = tFirst.Next;

                                // Whole-word matches need a space, phantom space, line end,
                                // punctuation, hyphen or the chain's start before them.
                                bool tOk = (tNearestStartSpace == null ||
                                            tNearestStartSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
                                            tNearestStartSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace) ||
                                            tNearestStartSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine) ||
                                            tNearestStartSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) ||
                                            tNearestStartSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Hypen));

                                // The end also counts as a boundary when the match's own last
                                // character is a phantom space or ends a line, because those flags
                                // sit on the letter itself.
                                tOk = tOk && (tNearestFinishSpace == null ||
                                    tNearestFinishSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
                                    tFirst.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace) ||
                                    tFirst.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine) ||
                                    tNearestFinishSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) ||
                                    tNearestFinishSpace.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Hypen));

                                if (!tOk)
                                {
                                    break;
                                }
                                // Only the result's character range is built here; the surrounding
                                // context comes from GetSearchResult.
                                pResults.Add(GetSearchResult(tChar, tFirst));
                                break;
                            }
                            else
                            {
                                pResults.Add(GetSearchResult(tChar, tFirst));
                                break;
                            }
                        }
                    } // end for search

                    if (tChar == null)
                    {
                        break;
                    }
                }
            }

            // Search the Comments
            if (pSearchComments)
            {
                // Contents is checked for every markup annotation; title, subject and label only
                // for annotations that are not grouped children.
                mPage.LoadAnnotations(false);
                foreach (var tAnnot in mPage.Annotations)
                {
                    AnnotationMarkup tMarkup = tAnnot as AnnotationMarkup;

                    if (tMarkup != null)
                    {
                        bool tFound = false;

                        if (tMarkup.Contents != null)
                        {
                            tFound = StringContains(tMarkup.Contents,
                                                        pText,
                                                        pCaseSensitive,
                                                        pWholeWordOnly);
                        }
                        if (!tMarkup.IsGroupedChild)
                        {
                            tFound |= StringContains(tMarkup.Title,
                                                        pText,
                                                        pCaseSensitive,
                                                        pWholeWordOnly);
                            tFound |= StringContains(tMarkup.Subject,
                                                        pText,
                                                        pCaseSensitive,
                                                        pWholeWordOnly);

                            if ((tMarkup.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label)
                            {
                                tFound |= StringContains(tMarkup.Label,
                                                           pText,
                                                           pCaseSensitive,
                                                           pWholeWordOnly);
                            }
                        }

                        if (tFound)
                        {
                            // One result per matching annotation, however many of its fields
                            // matched.
                            pResults.Add(new PDFAnnotationResult(mPage, tMarkup, pText, pCaseSensitive));
                        }

                    }

                }
            }

            // Search Form Widgets
            if (pSearchFormFields)
            {
                mPage.LoadAnnotations(false);
                foreach (var tAnnot in mPage.Annotations)
                {
                    AnnotationWidget tWidget = tAnnot as AnnotationWidget;

                    if (tWidget != null)
                    {
                        // Widgets whose field yields no search text are skipped.
                        String tText = PDFFormFieldResult.GetSearchText(tWidget.FormField);
                        if (tText != null && StringContains(tText, pText, pCaseSensitive, pWholeWordOnly))
                        {
                            pResults.Add(new PDFFormFieldResult(mPage, tWidget, pText, pCaseSensitive));
                        }
                    }
                }
            }

            // A true return means this call added at least one result.
            return tCount != pResults.Count; // returns true if it found a search result
        }

        /// <summary>
        /// A null character counts as whitespace, as the start or end of the chain.
        /// </summary>
        private bool IsWhiteSpace(PDFTextChar pChar)
        {
            return (pChar == null || pChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space)
                || pChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace));
        }

        /// <summary>
        /// Like IsWhiteSpace, but a line end also ends a word.
        /// </summary>
        private bool IsEndOfWord(PDFTextChar pChar)
        {
            return (pChar == null || pChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space)
                || pChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                                        || pChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine));
        }

        /// <summary>
        /// Builds a text result from the matched characters from pFirst through pLast, with the
        /// partial word before the match and up to eight words after it as context. For "the book",
        /// a match on "book" gets the start context "the ".
        /// </summary>
        private PDFTextResult GetSearchResult(PDFTextChar pFirst, PDFTextChar pLast)
        {
            List<PDFTextChar> tFoundChars = new List<PDFTextChar>();
            List<PDFTextChar> tStartChars = new List<PDFTextChar>();
            List<PDFTextChar> tEndChars = new List<PDFTextChar>();

            // Add Found Chars
            //----------------

            for (PDFTextChar tFindChars = pFirst; tFindChars != pLast; tFindChars = tFindChars.Next)
            {
                tFoundChars.Add(tFindChars);
            }

            // need to add one more cause for loop stops at the previous char
            tFoundChars.Add(pLast);

            // Add Start Chars
            //----------------

            pFirst = pFirst.Previous;
            // pFirst and pLast now point at the characters just outside the match.
            pLast = pLast.Next;

            PDFTextChar tLastCharInWord = null;
            
            // if we are at the end of the string
            if (pFirst != null)
            {
                // The character directly before the match is held back and added to the start
                // context only when at least one character before it is also taken.
                tLastCharInWord = pFirst;
                pFirst = pFirst.Previous;
            }

            int tStartCharCount = 0;

            // Walks back through up to 24 characters, stopping at a space, a word end, a hyphen,
            // or a phantom space not at a line end, so only the word before the match is taken.
            while (pFirst != null && ((pFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) != PDFTextChar.SpecialCharTypeEnu.Space &&
                    (pFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndWithSpace) != PDFTextChar.SpecialCharTypeEnu.EndWithSpace
                     && (pFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) != PDFTextChar.SpecialCharTypeEnu.Hypen
                        && (((pFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) != PDFTextChar.SpecialCharTypeEnu.PhantomSpace)
                            || (pFirst.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) == PDFTextChar.SpecialCharTypeEnu.EndOfLine) && tStartCharCount < mMaxWordLength))
            {
                tStartChars.Insert(0, pFirst);
                pFirst = pFirst.Previous;
                tStartCharCount++;
            }

            // With nothing taken, the adjacent character is dropped, so the start context is
            // empty.
            if (tStartChars.Count > 0 && tLastCharInWord != null)
            {
                tStartChars.Add(tLastCharInWord);
            }

            // Add End Chars
            //---------------
            tLastCharInWord = null;

            // now we find our end of word index
            if (pLast != null)
            {
                // The character directly after the match is likewise held and added only when more
                // end context is found.
                tLastCharInWord = pLast;
                pLast = pLast.Next;
            }

            int tEndWordCount = 0;
            int tEndCharCount = 0;
            PDFTextChar tPreviousEndWithSpaceChar = null;
            
            // End context stops after eight words or 8 * 24 characters, whichever comes first.
            while (pLast != null && tEndWordCount < mMaxResultWords && tEndCharCount < mMaxResultWords * mMaxWordLength)
            {
                // A boundary character is added only when another character follows it, so the end
                // context never ends with a separator.
                if (tPreviousEndWithSpaceChar != null)
                {
                    tEndChars.Add(tPreviousEndWithSpaceChar);
                    tPreviousEndWithSpaceChar = null;
                    tEndCharCount++;
                }

                // Stop at the end of a word
                if ((pLast.SpecialType & PDFTextChar.SpecialCharTypeEnu.Space) == PDFTextChar.SpecialCharTypeEnu.Space ||
                    (pLast.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndWithSpace) == PDFTextChar.SpecialCharTypeEnu.EndWithSpace ||
                    (pLast.SpecialType & PDFTextChar.SpecialCharTypeEnu.Hypen) == PDFTextChar.SpecialCharTypeEnu.Hypen ||
                    (((pLast.SpecialType & PDFTextChar.SpecialCharTypeEnu.PhantomSpace) == PDFTextChar.SpecialCharTypeEnu.PhantomSpace) && (pLast.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) != PDFTextChar.SpecialCharTypeEnu.EndOfLine))
                {
                    // A word is counted only after some end characters exist, so leading
                    // boundaries do not use up the word limit.
                    if (tEndChars.Count > 0)
                    {
                        tEndWordCount++;
                    }
                    // The boundary is held until the next character is processed.
                    tPreviousEndWithSpaceChar = pLast;
                }
                else
                {
                    tEndChars.Add(pLast);
                    tEndCharCount++;
                }
                pLast = pLast.Next;
            } // end while
            
            // The adjacent character after the match leads the end context only when some end
            // context was found.
            if (tEndChars.Count > 0)
            {
                if (tLastCharInWord != null)
                {
                    tEndChars.Insert(0, tLastCharInWord);
                }
            }

            return new PDFTextResult(mPage, this, tFoundChars, tStartChars, tEndChars);
        }

        /// <summary>
        /// A detected link: the URL text and one selection metric per line it covers.
        /// </summary>
        public class HyperlinkItem
        {
            List<PDFTextSelectionMetric> mMetrics;
            string mURL;
            internal HyperlinkItem(List<PDFTextSelectionMetric> pMetrics, string pURL)
            {
                mMetrics = pMetrics;
                mURL = pURL;
            }

            public List<PDFTextSelectionMetric> Metrics
            {
                get { return mMetrics; }
            }

            public string URL
            {
                get { return mURL; }
            }

            /// <summary>
            /// Hit-testing is done line by line against each metric's own area rather than against
            /// the overall bounds.
            /// </summary>
            internal bool Contains(PointF pPoint)
            {
                foreach (PDFTextSelectionMetric tMetric in mMetrics)
                {
                    if (tMetric.Contains(pPoint))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Union of the path bounds of all line metrics; empty when there are no metrics.
            /// </summary>
            internal RectangleF GetBounds()
            {
                RectangleF tBounds = RectangleF.Empty;
                foreach (PDFTextSelectionMetric tMetric in mMetrics)
                {
                    IPDFGraphicsPath tPath = tMetric.GetPath();
                    RectangleF tPathBounds = tPath.GetBounds();
                    tPath.Dispose();
                    // The first metric's bounds start the union, because joining with an empty
                    // rectangle would add the origin.
                    if (tBounds.IsEmpty)
                    {
                        tBounds = tPathBounds;
                    }
                    else
                    {
                        tBounds = GraphicUtil.FindBoundingBoxRectangles(new RectangleF[] { tBounds, tPathBounds });
                    }
                }

                return tBounds;
            }
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Only drops references to the page and the command list; nothing is released, and First,
        /// Last and the list walks then see no text.
        /// </summary>
        public void Dispose()
        {
            mPage = null;
            mFirstCommand = null;
            mLastCommand = null;
        }

        #endregion

        #region Typedefs

        /// <summary>
        /// Tracking record for one character code: Visible and Invisible record whether the code
        /// has been drawn visibly or invisibly, and both can be true.
        /// </summary>
        public class CharTrackItem
        {
            public CharTrackItem(int pCode, bool pVisible, bool pInvisible)
            {
                Code = pCode;
                Visible = pVisible;
                Invisible = pInvisible;
            }
            public int Code { get; set; }
            public bool Visible { get; set; }
            public bool Invisible { get; set; }
        }

        /// <summary>
        /// Generic builds selection commands; Edit builds editable commands that the edit methods
        /// require.
        /// </summary>
        public enum TextDataModeEnum
        {
            Generic = 0,
            Edit = 1
        }

        #endregion
    }
}
