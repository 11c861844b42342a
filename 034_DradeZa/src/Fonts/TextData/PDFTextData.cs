/*
 * Builds and holds a page's text as a doubly linked chain of text commands, each owning its
 * characters, and serves selection, copying, word lookup, search, hyperlink detection and
 * character editing over it. The parser feeds each text-showing operator to BuildCommand or
 * BuildCommandVertical, which decode the string bytes into characters, advance the text state and
 * hand the command to PushCommand. PushCommand drops hidden or off-page commands, flags line ends,
 * section ends and phantom spaces against the previous command, and pairs characters with those of
 * an earlier text data when one was given. Finish then joins the characters of neighbouring
 * commands into one chain that First, Next and Last walk. Edits set Dirty, which throws away the
 * lazily built hyperlink list, and the cleanser objects later rewrite the content streams and
 * reload the page.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using Mirilix.Fonts;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace DradeZa.Fonts.TextData
{
    /// <summary>
    /// Contains all of the text data for a page
    /// </summary>
    public class PDFTextData : IDisposable
    {
        /// <summary>
        /// Pairs a detected URL with the selection metrics that cover its characters, which can be
        /// several runs when the link wraps over lines; LoadHyperlinks creates these items and
        /// CreateHyperlinks turns them into link annotations.
        /// </summary>
        public class HyperlinkItem
        {
            private List<PDFTextSelectionMetric> m_oMetrics;
            private string m_sURL;

            internal HyperlinkItem(List<PDFTextSelectionMetric> pMetrics, string pURL)
            {
                m_oMetrics = pMetrics;
                m_sURL = pURL;
            }

            public List<PDFTextSelectionMetric> Metrics
            {
                get { return m_oMetrics; }
            }

            public string URL
            {
                get { return m_sURL; }
            }

            /// <summary>
            /// A point is inside the link when any one of its metric runs contains it, so a point
            /// in the gap between two wrapped runs does not match; an empty metric list never
            /// matches.
            /// </summary>
            internal bool Contains(BBPointF pPoint)
            {
                foreach (PDFTextSelectionMetric metric in m_oMetrics)
                {
                    if (metric.Contains(pPoint))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Builds the union of the path bounds of all runs. The first path's bounds are taken
            /// as they are, because merging them with an Empty rectangle would be wrong; with no
            /// metrics the result stays Empty. Each path is disposed as soon as its bounds are
            /// read.
            /// </summary>
            internal BBRectangleF GetBounds()
            {
                BBRectangleF bounds = BBRectangleF.Empty;

                foreach (PDFTextSelectionMetric metric in m_oMetrics)
                {
                    IPDFGraphicsPath path = metric.GetPath();
                    BBRectangleF pathBounds = path.GetBounds();
                    path.Dispose();

                    if (bounds.IsEmpty)
                    {
                        bounds = pathBounds;
                    }
                    else
                    {
                        bounds = GraphicUtil.FindBoundingBoxRectangles(bounds, pathBounds);
                    }
                }

                return bounds;
            }
        }

        /// <summary>
        /// Usage record for one character code, filled by TrackChar while commands are built:
        /// Visible becomes true once the code is drawn with any render mode other than 3, Invisible
        /// once it is drawn with mode 3, so both can end up true for the same code.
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
        /// Filter that GetText calls for each character of an accepted command; returning true
        /// writes the character.
        /// </summary>
        public delegate bool PDFTextCharHandler(PDFTextChar pChar);

        /// <summary>
        /// Filter that GetText calls once per command; returning false skips all of that command's
        /// characters, and its end of line flag then requests no break either.
        /// </summary>
        public delegate bool PDFTextCommandHandler(APDFTextCommand pCommand);

        #region PrivateData

        private Page m_oPage;
        private APDFTextCommand m_oFirstCommand;
        private APDFTextCommand m_oLastCommand;
        /// <summary>
        /// Cursor into the command chain of the text data this one replaces; PushCommand moves it
        /// one command forward for each in-bounds command, pairing old and new characters. Null
        /// when there is no earlier data, which turns the pairing off.
        /// </summary>
        private APDFTextCommand m_oLastOldCommand;
        private TextDataModeEnum m_eTextDataMode;
        /// <summary>
        /// Old character to new character map filled by PushCommand. It exists only when the
        /// constructor taking an old text data was used; otherwise it stays null and is never
        /// written.
        /// </summary>
        private Dictionary<PDFTextChar, PDFTextChar> m_oCharMapFromOld;
        private PDFContentCleanseEditText m_oEditCleanser;
        private bool m_bIsTextSelected;
        /// <summary>
        /// One AFontItem per PDFFont, so every command drawn with the same font shares a single
        /// font item instead of creating a new one.
        /// </summary>
        private Dictionary<PDFFont, AFontItem> m_oFontItemCache;
        /// <summary>
        /// Font items grouped by the font's DocObject, each list holding an item at most once;
        /// GetFontsForSelectedCommands returns these lists themselves.
        /// </summary>
        private Dictionary<DocObject, List<AFontItem>> m_oFonts;
        /// <summary>
        /// Form bounding box caches handed to other code through BBoxCacheOld and BBoxCacheNew;
        /// this class only creates them and never reads them.
        /// </summary>
        private Dictionary<FormObject, BBRectangleF> m_oBBoxCacheOld;
        private Dictionary<FormObject, BBRectangleF> m_oBBoxCacheNew;
        /// <summary>
        /// Built lazily by LoadHyperlinks; null means not built yet. Setting Dirty to true puts it
        /// back to null, so the next lookup rescans the edited text instead of using stale links.
        /// </summary>
        private List<HyperlinkItem> m_oHyperlinks;
        /// <summary>
        /// Optional caller-supplied tracker keyed first by font xref index and then by character
        /// code; while it is null, TrackChar does nothing.
        /// </summary>
        private Dictionary<int, Dictionary<int, CharTrackItem>> m_oCharTracker;
        /// <summary>
        /// Limits for the context BuildTextSearchResult gathers around a match: at most this many
        /// characters of the word before it, and after it at most MAX_WORD_COUNT words and
        /// MAX_WORD_COUNT * MAX_CHARS_PER_WORD characters, which is 8 * 24 = 192.
        /// </summary>
        private int MAX_CHARS_PER_WORD = 24;
        private int MAX_WORD_COUNT = 8;

        // Note: This is a flag we do not want to persist over a save
        private bool m_bPrivateDirty;
        /// <summary>
        /// Once true, DoMultiByteWarning shows nothing more. A silent InsertCharacter call also
        /// sets it, so one silent insert suppresses this warning for the rest of this object's
        /// life.
        /// </summary>
        private bool m_bShowedMultiByteWarning;
        /// <summary>
        /// Visibility of the current optional content, set by UpdateOptionalContentFlag and true by
        /// default; while it is false, PushCommand discards every command it receives.
        /// </summary>
        private bool m_bOCFlag;
        /// <summary>
        /// Set by BuildPositioningCleanser and set back to null once ProcessPositioningCleanser has
        /// run it.
        /// </summary>
        private PDFContentCleanseTextPositioning m_oPositioningCleanser;

        #endregion PrivateData

        /// <summary>
        /// Chooses the command type that CreatePDFTextCommand builds: Edit gives
        /// PDFTextCommandEdit, and every other value, including Positioning and None, gives
        /// PDFTextCommandSelect.
        /// </summary>
        public enum TextDataModeEnum
        {
            Generic,
            Edit,
            Positioning,
            None,
        }

        /// <summary>
        /// Creates empty text data with nothing to map from: m_oLastOldCommand and
        /// m_oCharMapFromOld are null, so PushCommand skips the old-to-new pairing entirely.
        /// </summary>
        internal PDFTextData(Page pPage, TextDataModeEnum pTextDataMode)
        {
            m_eTextDataMode = pTextDataMode;
            m_oLastOldCommand = null;
            m_oCharMapFromOld = null;
            m_oPage = pPage;
            m_oFirstCommand = null;
            m_bIsTextSelected = false;
            m_oEditCleanser = null;
            m_oFontItemCache = new Dictionary<PDFFont, AFontItem>();
            m_oFonts = new Dictionary<DocObject, List<AFontItem>>();
            m_oBBoxCacheOld = new Dictionary<FormObject, BBRectangleF>();
            m_oBBoxCacheNew = new Dictionary<FormObject, BBRectangleF>();
            m_oHyperlinks = null;
            m_bPrivateDirty = false;
            m_bShowedMultiByteWarning = false;
            m_bOCFlag = true;
        }

        /// <summary>
        /// Creates text data that maps characters from pOldTextData. Only the old data's first
        /// command is kept, as the starting cursor; PushCommand then follows its Next links, so the
        /// old command chain must still be linked while this data is built.
        /// </summary>
        internal PDFTextData(Page pPage, TextDataModeEnum pTextDataMode, PDFTextData pOldTextData)
        {
            m_eTextDataMode = pTextDataMode;
            m_oLastOldCommand = pOldTextData.m_oFirstCommand;
            m_oCharMapFromOld = new Dictionary<PDFTextChar, PDFTextChar>();
            m_oPage = pPage;
            m_oFirstCommand = null;
            m_bIsTextSelected = false;
            m_oEditCleanser = null;
            m_oFontItemCache = new Dictionary<PDFFont, AFontItem>();
            m_oFonts = new Dictionary<DocObject, List<AFontItem>>();
            m_oBBoxCacheOld = new Dictionary<FormObject, BBRectangleF>();
            m_oBBoxCacheNew = new Dictionary<FormObject, BBRectangleF>();
            m_oHyperlinks = null;
            m_bPrivateDirty = false;
            m_bShowedMultiByteWarning = false;
            m_bOCFlag = true;
        }

        /// <summary>
        /// Gets all of the hyperlink for the text data
        /// </summary>
        public List<HyperlinkItem> Hyperlinks
        {
            // Null until TryFindHyperlink or CreateHyperlinks has run LoadHyperlinks, and null
            // again after any change sets Dirty to true.
            get { return m_oHyperlinks; }
        }

        /// <summary>
        /// Sets the character tracker to use when creating the text data
        /// </summary>
        /// <param name="pCharTracker">A list characters to track indexed by font index</param>
        public void SetCharTracker(Dictionary<int, Dictionary<int, CharTrackItem>> pCharTracker)
        {
            // The dictionary is kept by reference and filled in place by TrackChar as commands are
            // built, so it has to be set before parsing starts, and the caller reads the results
            // from its own dictionary.
            m_oCharTracker = pCharTracker;
        }

        /// <summary>
        /// Records the character information for a give character
        /// </summary>
        /// <param name="pFontIndex">The font index the character part of</param>
        /// <param name="pChar">The character code</param>
        /// <param name="pRenderMode">The rendering mode the character is being added</param>
        private void TrackChar(int pFontIndex, int pChar, int pRenderMode)
        {
            // A font without an xref pointer arrives with index -1 and is not tracked. Render mode
            // 3 is the PDF mode that neither fills nor strokes, which is why those codes count as
            // invisible.
            if (m_oCharTracker != null && pFontIndex > -1)
            {
                Dictionary<int, CharTrackItem> charTrack;
                if (!m_oCharTracker.TryGetValue(pFontIndex, out charTrack))
                {
                    charTrack = new Dictionary<int, CharTrackItem>();
                    m_oCharTracker[pFontIndex] = charTrack;
                }

                CharTrackItem charItem;
                // The first sighting of a code creates its record with exactly one flag set; later
                // sightings only set flags and never clear them, e.g. a code drawn once with mode
                // 0 and once with mode 3 ends with both flags true.
                if (!charTrack.TryGetValue(pChar, out charItem))
                {
                    charItem = new CharTrackItem(pChar, pRenderMode != 3, pRenderMode == 3);
                    charTrack[pChar] = charItem;
                }
                else
                {
                    if (pRenderMode != 3)
                    {
                        charItem.Visible = true;
                    }
                    else
                    {
                        charItem.Invisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Lookup a hyperlink at a given position
        /// </summary>
        /// <param name="pPDFPoint">the position to find a link</param>
        /// <param name="pURL">The uri of the found link, else null</param>
        /// <returns>True if a link was found</returns>
        public bool TryFindHyperlink(BBPointF pPDFPoint, out string pURL)
        {
            // The out value stays null when no link matches. Links are tried in the order
            // LoadHyperlinks found them, and the first one whose runs contain the point wins.
            pURL = null;

            LoadHyperlinks();

            foreach (HyperlinkItem link in m_oHyperlinks)
            {
                if (link.Contains(pPDFPoint))
                {
                    pURL = link.URL;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Link all of the hyperlinks detected when the text data was built, previous exisiting hyperlinks
        /// will not be removed. Any links that overlap the same space will not have a link created.
        /// </summary>
        /// <param name="pLinkData">The data to attach to the hyperlink object</param>
        /// <returns>The number of hyperlinks created</returns>
        public int CreateHyperlinks(string pLinkData)
        {
            // Returns 0 before the annotations are loaded or touched when no URL was detected in
            // the text.
            LoadHyperlinks();

            if (m_oHyperlinks.Count == 0)
            {
                return 0;
            }

            m_oPage.Annotations.Load(false, true);

            // Existing hyperlink annotations are collected once, before any new ones are added,
            // and every detected link is compared against this list.
            List<AnnotationHyperlink> currentLinks = new List<AnnotationHyperlink>();

            foreach (Annotation annot in m_oPage.Annotations)
            {
                if (annot is AnnotationHyperlink)
                {
                    currentLinks.Add(annot as AnnotationHyperlink);
                }
            }

            int count = 0;
            foreach (HyperlinkItem link in m_oHyperlinks)
            {
                // A detected link whose bounds overlap an existing hyperlink annotation according
                // to GraphicUtil.OverlapsBy is skipped and not counted in the returned number.
                BBRectangleF linkBounds = link.GetBounds();

                //Check that the link does not overlap with a current link.
                bool exists = false;
                foreach (AnnotationHyperlink checkLink in currentLinks)
                {
                    if (GraphicUtil.OverlapsBy(linkBounds, checkLink.RectangleF, 0.75f))
                    {
                        exists = true;
                        break;
                    }
                }

                if (exists)
                {
                    continue;
                }

                List<PDFTextSelectionMetric> metrics = link.Metrics;

                // With several runs quad points are always written, so the link follows each line
                // piece; for a single run the metric's DoQuadPoints decides for this page.
                bool doQuadPoints = true;
                if (metrics.Count == 1)
                {
                    doQuadPoints = metrics[0].DoQuadPoints(m_oPage);
                }

                AnnotationHyperlink annotation = m_oPage.Annotations.Add(AnnotationTypeEnu.Link) as AnnotationHyperlink;

                // Non-empty link data is applied to the annotation through SetData; otherwise only
                // the border width is set to 0.
                if (!string.IsNullOrEmpty(pLinkData))
                {
                    annotation.SetData(pLinkData, false, false);
                }
                else
                {
                    annotation.BorderWidth = 0;
                }

                string url = link.URL;
                // Text that WebUtil accepts as an email address gets a mailto: prefix unless it
                // already starts with one in any letter case, so an address and its mailto: form
                // produce the same action.
                if (Mirilix.Core.Utilities.WebUtil.IsEmail(url) && !url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                {
                    url = "mailto:" + url;
                }

                ActionURI action = AAction.CreateAction(m_oPage.Document, AAction.ActionTypeEnu.URI) as ActionURI;
                action.Edit(url);

                // The annotation rectangle is the union of all runs from GetBounds; any quad
                // points added next describe the individual pieces inside that rectangle.
                annotation.RectangleF = linkBounds;

                //If there is more than once metric piece it out using quad points
                if (doQuadPoints)
                {
                    foreach (PDFTextSelectionMetric metric in metrics)
                    {
                        annotation.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                    }
                }

                annotation.ActionClick = action;
                // Rebuild is called only after the rectangle, the quad points and the click action
                // are all set on the annotation.
                annotation.Rebuild();

                count++;
            }

            return count;
        }

        /// <summary>
        /// True when two coordinates are less than charWidth apart, e.g. 10 and 12.5 with a width
        /// of 3 differ by 2.5, which is less than 3.
        /// </summary>
        private bool WithinCharacterWidth(float posA, float posB, float charWidth)
        {
            return Math.Abs(posA - posB) < charWidth;
        }

        private void LoadHyperlinks()
        {
            // Scans the character chain once, collecting text up to each delimiter (end of line,
            // tab, space or phantom space) and testing it with WebUtil.IsUrl. A URL that ends at a
            // line end is held in allowedLinks instead of being stored at once, so the next line
            // can extend it; if the extended text stops being a URL, the held link is stored and
            // scanning resumes right after it.
            if (m_oHyperlinks == null)
            {
                m_oHyperlinks = new List<HyperlinkItem>();

                StringBuilder accNoLinks = new StringBuilder();
                // Finish flags the last character as end of line, so in freshly built data the
                // final word also reaches the delimiter branch and is tested.
                PDFTextChar firstNoLinkChar = First;

                //track hyperlinks with undefined botton and top lines.
                StringBuilder allowedLinks = new StringBuilder();
                // First and last characters of the current link candidate; GetTextMetrics later
                // measures the stored link between them.
                PDFTextChar startLinkChar = null;
                PDFTextChar endLinkChar = null;

                //As the data builds join it up to allow for multi-line hyperlinks
                APDFTextCommand lastCmd = null;

                // The end of line or tab character where a URL candidate last ended; while it is
                // set, the next line end compares line lengths to decide whether the candidate
                // really wraps.
                PDFTextChar bypassChar = null;

                //Parse the text for URLs
                for (PDFTextChar c = firstNoLinkChar; c != null; c = c.Next)
                {
                    //if we are just starting a word skip leading punctuation
                    if (c.IsPunctuation && accNoLinks.Length == 0)
                    {
                        // Only one leading punctuation character is skipped per word start; the
                        // character after it is taken even when it is punctuation too.
                        c = c.Next;
                        if (c == null)
                        {
                            break;
                        }
                    }

                    if (lastCmd == null)
                    {
                        // lastCmd is the command that the candidate's current line is compared
                        // against; further down it is reset to the next character's command at
                        // every line end.
                        lastCmd = c.TextCommand;
                    }

                    if (startLinkChar == null)
                    {
                        startLinkChar = c;
                    }

                    // The delimiter itself is appended too; Trim removes it again when it is
                    // whitespace.
                    accNoLinks.Append(c.Unicode);

                    //Check for any delimters to ensure we have a whole word read
                    if (c.IsEOL || c.IsTab || c.IsSpace || c.IsPhantomSpace)
                    {
                        //Check if we have any URLs in the string
                        string urlPart = accNoLinks.ToString().Trim();
                        // process starts true when a URL from an earlier line is pending, so a
                        // continuation that is not a URL still flushes that pending link.
                        bool isUrl = Mirilix.Core.Utilities.WebUtil.IsUrl(urlPart);
                        bool process = allowedLinks.Length > 0;

                        //Compare the length of the line holding the word with the line of the multiline starting word
                        //If the earlier line is much shorter it is not a wrapped link
                        if (c.IsEOL || c.IsTab)
                        {
                            if (bypassChar != null)
                            {
                                // The tolerance is ten widths of the first candidate character,
                                // e.g. a width of 6 gives 60, so the text is rejected as a URL
                                // only when bypassChar's line is more than 60 units shorter than
                                // startLinkChar's line.
                                float charWidth = 10f * startLinkChar.Width;
                                float currentLineLength = startLinkChar.TextCommand.CalculateLineLegth();
                                float multiLineLength = bypassChar.TextCommand.CalculateLineLegth();

                                if (multiLineLength + charWidth < currentLineLength)
                                {
                                    isUrl = false;
                                }
                            }
                        }

                        if (isUrl)
                        {
                            if (c.IsEOL || c.IsTab)
                            {
                                // A URL that ends at a line end or tab is remembered as bypassChar
                                // for the length test at the next line end.
                                bypassChar = c;
                            }

                            // allowedLinks always holds only the latest accepted URL text,
                            // replacing a shorter one accepted on an earlier line.
                            allowedLinks.Length = 0;
                            allowedLinks.Append(urlPart);
                            // endLinkChar moves to this delimiter, so a held link always reaches
                            // up to the latest point where the text was still a URL. A URL ending
                            // at a space, a phantom space or the end of the chain is finished
                            // immediately.
                            endLinkChar = c;

                            // If we are wrapped it is possible to not flag to process a link as we cannot see the next character
                            process = c.Next == null || c.IsSpace || c.IsPhantomSpace;

                            //We must check the end of the line is really a wrap around
                            if (!process)
                            {
                                // At a line end the link is finished unless the next character's
                                // command traces back, through
                                // FindPreviousMatchingLineStartCommand, to lastCmd; only that
                                // match lets the URL continue on the following line. c.Next is not
                                // null here, because a null next character already set process to
                                // true.
                                process = (c.IsEOL || c.IsTab) && (!lastCmd.Equals(c.Next.TextCommand.FindPreviousMatchingLineStartCommand(startLinkChar.Width)));
                            }
                        }

                        //if we have finished a word this is not the end of a line fit it in the buffer
                        if (process)
                        {
                            // GetTextMetrics may return several runs when the link spans lines,
                            // and the stored URL is the trimmed allowedLinks text, not the current
                            // accumulation, which may hold more.
                            HyperlinkItem linkItem = new HyperlinkItem(GetTextMetrics(startLinkChar, endLinkChar), allowedLinks.ToString().Trim());
                            m_oHyperlinks.Add(linkItem);

                            //If we already parsed the latest word just reset the StringBuilders
                            if (isUrl)
                            {
                                // The current text was itself the link, so all state is cleared
                                // and scanning continues with the next character.
                                startLinkChar = null;
                                endLinkChar = null;
                                accNoLinks.Length = 0;
                                allowedLinks.Length = 0;
                                bypassChar = null;
                            }
                            //Otherwise reprocess from the end of the stored link
                            else
                            {
                                // The extended text is not a URL, so the held link is stored and c
                                // goes back to its end; the loop's c = c.Next then rescans the
                                // characters after the link as a new word. E.g. a URL W at a line
                                // end followed by plain text X stores W alone and then scans X
                                // again.
                                c = endLinkChar;
                                startLinkChar = null;
                                endLinkChar = null;
                                accNoLinks.Length = 0;
                                allowedLinks.Length = 0;
                                bypassChar = null;
                            }
                        }
                        //The word is not a link
                        else if (!isUrl)
                        {
                            //Clear the outgoing buffers
                            startLinkChar = null;
                            // Not a URL and nothing pending: the candidate is dropped so the next
                            // word starts with empty buffers.
                            endLinkChar = null;
                            accNoLinks.Length = 0;
                            allowedLinks.Length = 0;
                            bypassChar = null;
                        }

                        //Mark the last command so we can test if we have wrapped on the next character
                        if (c.IsEOL || c.IsTab)
                        {
                            // At a line end the next character's command becomes lastCmd, the
                            // reference for the wrap test at the following line end.
                            if (c.Next != null)
                            {
                                lastCmd = c.Next.TextCommand;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds all of the text metrics for the given selected fonts, combines fonts of all text in the list
        /// and if all of the texts match a single font the correct font will be returned. If multiple different fonts are
        /// present an empty list of fonts will be returned
        /// </summary>
        /// <param name="pSelectedCommands">And array of selected APDFTextCommands</param>
        /// <returns>A list of fonts found for the selected commands and fonts</returns>
        public List<AFontItem> GetFontsForSelectedCommands(List<APDFTextCommand> pSelectedCommands)
        {
            // Starts empty so the first edit command that has cached fonts is adopted. A later
            // command whose list is a different object makes the method return a new empty list.
            // Lists are compared by reference, which works because m_oFonts holds one list per
            // DocObject, and the list returned is that cached list itself, not a copy. Non-edit
            // commands and DocObjects without an entry are ignored.
            List<AFontItem> allFontItems = new List<AFontItem>();

            foreach (APDFTextCommand command in pSelectedCommands)
            {
                PDFTextCommandEdit editCommand = command as PDFTextCommandEdit;
                if (editCommand != null)
                {
                    List<AFontItem> docFontItems = null;
                    if (m_oFonts.TryGetValue(editCommand.DocObject, out docFontItems))
                    {
                        if ((allFontItems != docFontItems) && allFontItems.Count > 0)
                        {
                            //Clear the selection font items if there are more than one
                            return new List<AFontItem>();
                        }
                        else
                        {
                            allFontItems = docFontItems;
                        }
                    }
                }
            }

            return allFontItems;
        }

        #region Accessors

        /// <summary>
        /// The warning dialog for multi byte fonts to single bye fonts
        /// </summary>
        internal void DoMultiByteWarning()
        {
            // The flag makes the warning appear at most once per text data, however many
            // characters trigger it.
            if (!m_bShowedMultiByteWarning)
            {
                m_oPage.Document.Documents.DoWarning(Resources.WarnStrMultiByteFontToSingleByte);
                m_bShowedMultiByteWarning = true;
            }
        }

        internal Dictionary<FormObject, BBRectangleF> BBoxCacheOld
        {
            get { return m_oBBoxCacheOld; }
        }

        internal Dictionary<FormObject, BBRectangleF> BBoxCacheNew
        {
            get { return m_oBBoxCacheNew; }
        }

        /// <summary>
        /// The first PDFTextCommand in the list.
        /// </summary>
        public APDFTextCommand FirstCommand
        {
            get { return m_oFirstCommand; }
        }

        /// <summary>
        /// This is the mapping of the concated old char to the new char after the edit created a new data state
        /// will not always be valid and not valid on a save-as edit created data state
        /// </summary>
        public Dictionary<PDFTextChar, PDFTextChar> CharMapFromOld
        {
            get { return m_oCharMapFromOld; }
        }

        /// <summary>
        /// The mode of the PDFTextData
        /// </summary>
        public TextDataModeEnum Mode
        {
            get { return m_eTextDataMode; }
        }

        /// <summary>
        /// The object that manages the cleansing of content streams
        /// getter is internal so only the edit context can see it
        /// </summary>
        internal PDFContentCleanseEditText EditCleanser
        {
            get { return m_oEditCleanser; }
        }

        internal PDFContentCleanseTextPositioning PositioningCleanser
        {
            get { return m_oPositioningCleanser; }
        }

        /// <summary>
        /// Page object owning the text data
        /// </summary>
        public Page Page
        {
            get { return m_oPage; }
        }

        /// <summary>
        /// Build the text selection metric from the given character range. Characters
        /// must belong to the same list.
        /// </summary>
        /// <returns></returns>
        public List<PDFTextSelectionMetric> GetTextMetrics(PDFTextChar pBegin, PDFTextChar pEnd)
        {
            // Walks commands from pBegin's command, asking each for its part between pBegin and
            // pEnd, and merges consecutive parts into one run while rotation, ascent and descent
            // match and the part starts where the run ended (GraphicUtil.ComparePoints at 0.5).
            // Any change closes the run and opens a new one, so a link over two lines yields two
            // metrics. The walk stops after pEnd's command; with pEnd null it runs to the last
            // command.
            List<PDFTextSelectionMetric> metrics = new List<PDFTextSelectionMetric>();

            BBPointF oPointStart = BBPointF.Empty;
            BBPointF oPointEnd = BBPointF.Empty;
            float nAscent = 0f, nDescent = 0f;
            // -1 is the starting rotation, so the first non-empty part normally opens a run; the
            // empty starting run is never emitted because its start and end points compare equal.
            float rotation = -1f;

            for (APDFTextCommand c = pBegin.TextCommand; c != null; c = c.Next)
            {
                BBPointF oStart, oEnd;
                float nCheckAscent, nCheckDescent;
                c.GetTextMetrics(pBegin, pEnd, out oStart, out oEnd, out nCheckAscent, out nCheckDescent);

                // A command that contributes nothing reports equal start and end points and is
                // skipped, although reaching pEnd's command still ends the walk.
                if (oStart != oEnd)
                {
                    if (!BBMath.Equals(c.Rotation, rotation) || BBMath.Compare(nCheckAscent, nAscent) != 0 || BBMath.Compare(nCheckDescent, nDescent) != 0 || !GraphicUtil.ComparePoints(oPointEnd, oStart, 0.5))
                    {
                        // The run being closed is only added when it has length, which also keeps
                        // the empty starting run out of the list.
                        if (!GraphicUtil.ComparePoints(oPointStart, oPointEnd))
                        {
                            metrics.Add(new PDFTextSelectionMetric(oPointStart, oPointEnd, nAscent, nDescent, rotation));
                        }

                        oPointStart = oStart;
                        oPointEnd = oEnd;
                        nAscent = nCheckAscent;
                        nDescent = nCheckDescent;
                        rotation = c.Rotation;

                        if (pEnd != null && pEnd.TextCommand == c)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Same line and style: only the end point moves, lengthening the current
                        // run.
                        oPointEnd = oEnd;

                        if (pEnd != null && pEnd.TextCommand == c)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    if (pEnd != null && pEnd.TextCommand == c)
                    {
                        break;
                    }
                }
            }

            // The run still open after the loop is flushed here, so the last line piece is not
            // lost.
            if (!GraphicUtil.ComparePoints(oPointStart, oPointEnd))
            {
                metrics.Add(new PDFTextSelectionMetric(oPointStart, oPointEnd, nAscent, nDescent, rotation));
            }

            return metrics;
        }

        /// <summary>
        /// Build the text selection metric for currently selection text
        /// </summary>
        /// <returns></returns>
        public List<PDFTextSelectionMetric> GetSelectedTextMetrics()
        {
            // Same merging as GetTextMetrics, but over the selected part of every command. A part
            // joins the run when its start lies within 0.5 of the run's segment
            // (DistanceToLineSegment) instead of at its end, and the end only moves when the new
            // part reaches farther from the run's start, so parts selected out of order on one
            // line still give a single run.
            List<PDFTextSelectionMetric> metrics = new List<PDFTextSelectionMetric>();

            BBPointF oPointStart = BBPointF.Empty;
            BBPointF oPointEnd = BBPointF.Empty;
            float nAscent = 0f, nDescent = 0f;
            float rotation = -1f;

            for (APDFTextCommand c = FirstCommand; c != null; c = c.Next)
            {
                BBPointF oStart, oEnd;
                float nCheckAscent, nCheckDescent;
                c.GetSelectedTextMetrics(out oStart, out oEnd, out nCheckAscent, out nCheckDescent);

                if (oStart != oEnd)
                {
                    if (!BBMath.Equals(c.Rotation, rotation) || !BBMath.Equals(nCheckAscent, nAscent) || !BBMath.Equals(nCheckDescent, nDescent) || GraphicUtil.DistanceToLineSegment(oPointStart, oPointEnd, oStart) > .5)
                    {
                        if (!GraphicUtil.ComparePoints(oPointStart, oPointEnd))
                        {
                            metrics.Add(new PDFTextSelectionMetric(oPointStart, oPointEnd, nAscent, nDescent, rotation));
                        }

                        oPointStart = oStart;
                        oPointEnd = oEnd;
                        nAscent = nCheckAscent;
                        nDescent = nCheckDescent;
                        rotation = c.Rotation;
                    }
                    else if (GraphicUtil.LineLengthSquared(oPointStart, oPointEnd) < GraphicUtil.LineLengthSquared(oPointStart, oEnd))
                    {
                        oPointEnd = oEnd;
                    }
                }
            }

            if (!GraphicUtil.ComparePoints(oPointStart, oPointEnd))
            {
                metrics.Add(new PDFTextSelectionMetric(oPointStart, oPointEnd, nAscent, nDescent, rotation));
            }

            return metrics;
        }

        /// <summary>
        /// Get all characters selected
        /// </summary>
        /// <returns></returns>
        public string GetSelectedText()
        {
            return GetText(
                (pCommand) => { return true; },    // Command handler always returns true to get all commands
                (pChar) => { return pChar.Selected; }   // Character handler only returns true for characters that have been selected
                , true);    // Compare text and position must be true to match on preserved spaces (Bug 23981)
        }

        /// <summary>
        /// The text of each command with its quad mapped through pPageTransform, in content
        /// order. Commands with no text or no quad yet are left out.
        /// </summary>
        public IReadOnlyList<PDFTextSegment> GetTextSegments(BBMatrix pPageTransform)
        {
            var segments = new List<PDFTextSegment>();
            for (APDFTextCommand c = FirstCommand; c != null; c = c.Next)
            {
                if (c.QuadPoints != null && !string.IsNullOrEmpty(c.Text))
                {
                    segments.Add(new PDFTextSegment(c, pPageTransform));
                }
            }
            return segments;
        }

        /// <summary>
        /// Concatenates the characters accepted by both handlers and puts \r\n between lines. A
        /// command with EndOfLine requests a break that is written just before the next accepted
        /// character, so the result never ends with a break. A hyphen flagged as end of line is
        /// kept and its break is deferred to the next accepted space, which becomes \r\n; e.g.
        /// commands hy- and phen more give hy-phen\r\nmore.
        /// </summary>
        public string GetText(PDFTextCommandHandler pCommandHandler, PDFTextCharHandler pCharHandler, bool pCompareTextAndPosition = true)
        {
            StringBuilder str = new StringBuilder();

            bool bNeedsEOL = false;
            bool bNeedsImplied_EOL = false;   // We need to only compare text and position when getting text in some cases.

            APDFTextCommand c = FirstCommand;
            for (APDFTextCommand next; c != null; c = next)
            {
                if (pCommandHandler(c))
                {
                    bool bEndOfLine = c.EndOfLine;

                    foreach (PDFTextChar oChar in c.Chars)
                    {
                        if (pCharHandler(oChar))
                        {
                            // While a hyphen break is pending, the next accepted space is replaced
                            // by the break instead of being written, and any characters before it
                            // join the hyphenated word.
                            if (bNeedsImplied_EOL && oChar.IsSpace)
                            {
                                str.Append("\r\n");
                                bNeedsImplied_EOL = false;
                            }
                            else
                            {
                                if (bNeedsEOL)
                                {
                                    str.Append("\r\n");
                                    bNeedsEOL = false;
                                }
                                // A hyphen at the very start of the output is written as an
                                // ordinary character and does not defer a break.
                                if (oChar.IsEOL && oChar.IsHyphen && str.Length > 0)
                                {
                                    str.Append(oChar.Unicode);
                                    bNeedsImplied_EOL = true;
                                }
                                else if (oChar.Unicode != "\0")
                                {
                                    // Characters whose text is the null character are dropped from
                                    // the output.
                                    str.Append(oChar.Unicode);
                                    // A phantom space is written as a real space only when the
                                    // following character is selected too. When that happens on
                                    // the command's last character, the command's line break is
                                    // cancelled, so the two pieces are joined by the space instead
                                    // of \r\n.
                                    if (oChar.IsPhantomSpace && oChar.Next != null && oChar.Next.Selected)
                                    {
                                        if (bEndOfLine && oChar == c.Last)
                                            bEndOfLine = false;
                                        str.Append(' ');
                                    }
                                }
                            }
                        }
                    }

                    // A break is only requested once some text exists, so no empty lines are
                    // written at the start, and not while a hyphen break is still pending.
                    if (!bNeedsImplied_EOL && str.Length > 0 && bEndOfLine)
                    {
                        bNeedsEOL = true;
                    }
                }

                next = c.Next;

                // With pCompareTextAndPosition, the commands after c for which
                // c.CompareTextAndPosition returns true are skipped entirely and the walk resumes
                // at the first one that differs; their characters are never offered to the
                // handlers.
                if (pCompareTextAndPosition)
                {
                    while (next != null && c.CompareTextAndPosition(next))
                    {
                        next = next.Next;
                    }
                }
            }
            return str.ToString();
        }

        #endregion Accessors

        #region Edit Functions

        /// <summary>
        /// Delete a character in an edit data
        /// </summary>
        /// <param name="pChar">the character to delete</param>
        /// <param name="pInvalidRectPDF">The rect needed to invalidate by the calling client</param>
        /// <returns>True if the edit is applied</returns>
        public bool DeleteCharacter(PDFTextChar pChar, out BBRectangleF pInvalidRectPDF)
        {
            // Forwards with pForceDelete false, so the command's editable status is checked before
            // anything is deleted.
            return DeleteCharacter(pChar, false, out pInvalidRectPDF);
        }

        /// <summary>
        /// Delete a character in an edit data
        /// </summary>
        /// <param name="pChar">the character to delete</param>
        /// <param name="pInvalidRectPDF">The rect needed to invalidate by the calling client</param>
        /// <returns>True if the edit is applied</returns>
        public bool DeleteCharacter(PDFTextChar pChar, bool pForceDelete, out BBRectangleF pInvalidRectPDF)
        {
            // pInvalidRectPDF stays Empty on every refusal. Only characters in a
            // PDFTextCommandEdit can be deleted; otherwise false is returned and nothing changes.
            // Vertical commands are refused with an error. Without pForceDelete, the Unknown and
            // DenyNoSystemFont statuses refuse with an error naming the font, while Allow and
            // AllowEmbedRequired continue. The command removes the character first; the chain
            // links around it are repaired afterwards.
            pInvalidRectPDF = BBRectangleF.Empty;

            PDFTextCommandEdit oCommand = pChar.TextCommand as PDFTextCommandEdit;
            if (oCommand != null)
            {
                if (oCommand.WritingMode == WritingModeEnum.Vertical)
                {
                    m_oPage.Document.Documents.DoError(Resources.ErrStrEditTextVerticalWritingMode);
                    return false;
                }

                if (!pForceDelete)
                {
                    // Determine if the character should be allowed to be edited.
                    // If we determine this font will properly anywhere then we don't need to check. If it is
                    // not parsable we don't need to check either, as the font will already be flagged as not editable.

                    switch (oCommand.EditableStatus)
                    {
                        case PDFTextCommandEdit.EditableStatusEnu.AllowEmbedRequired:
                            break;
                        case PDFTextCommandEdit.EditableStatusEnu.Allow:
                            break;
                        case PDFTextCommandEdit.EditableStatusEnu.Unknown:
                        case PDFTextCommandEdit.EditableStatusEnu.DenyNoSystemFont:
                            string fontPsName;
                            // A PDF-backed font item reports the cleaned PostScript name of its
                            // PDFFont; any other font item reports its own PostscriptName.
                            PDFFontItem item = oCommand.FontItem as PDFFontItem;

                            if (item != null)
                            {
                                fontPsName = item.PDFFont.PostscriptNameClean;
                            }
                            else
                            {
                                fontPsName = oCommand.FontItem.PostscriptName;
                            }

                            m_oPage.Document.Documents.DoError(string.Format(Resources.ErrMsgCannotEditText, fontPsName));
                            return false;
                    }
                }

                // We're definitely editing.
                Dirty = true;

                // Delete the character from command.
                oCommand.DeleteCharacter(pChar, out pInvalidRectPDF);

                // The neighbours are linked to each other, which leaves pChar detached from the
                // character chain.
                if (pChar.Previous != null)
                {
                    pChar.Previous.Next = pChar.Next;
                }

                if (pChar.Next != null)
                {
                    // A non-zero Spacing on the deleted character overwrites the next character's
                    // Spacing; a zero value leaves the next character's own value unchanged.
                    if (pChar.Spacing != 0)
                    {
                        pChar.Next.Spacing = pChar.Spacing;
                    }

                    pChar.Next.Previous = pChar.Previous;
                }
                PDFTextCommandEdit oPrevCommand = oCommand.Previous as PDFTextCommandEdit;

                // When pChar was the last character of the chain and its command is now empty,
                // that command is cut off from its predecessor, and the previous edit command
                // loses its new-line and text-matrix operators.
                if (pChar.Next == null)
                {
                    if ((oCommand.Chars.Count == 0) && (oCommand.Previous != null))
                    {
                        oCommand.Previous.Next = null;
                    }

                    if (oPrevCommand != null)
                    {
                        if (oPrevCommand.ParseCommand.CommandNewLine != null)
                        {
                            oPrevCommand.ParseCommand.SetCommandNewLine(null);
                        }

                        if (oPrevCommand.ParseCommand.CommandTextMatrix != null)
                        {
                            oPrevCommand.ParseCommand.SetCommandMatrix(null);
                        }
                    }
                }

                // When the command became empty while text still follows, a previous edit command
                // without a new-line operator takes this command's, so that line break is carried
                // over rather than lost with the empty command.
                if (oCommand.Chars.Count == 0 && pChar.Next != null && oPrevCommand != null && oPrevCommand.ParseCommand.CommandNewLine == null)
                {
                    oPrevCommand.ParseCommand.SetCommandNewLine(oCommand.ParseCommand.CommandNewLine);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts a character. Uses default font specified by the command.
        /// </summary>
        /// <param name="pChar">The character to insert</param>
        /// <param name="pNewChar">The unicode character code.</param>
        /// <param name="pAfter">Specifies whether to insert the new character before or after the given character.</param>
        /// <param name="pInvalidRect">[Out] Rect to invalidate.</param>
        /// <returns>The new character inserted.</returns>
        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, out BBRectangleF pInvalidRect)
        {
            return InsertCharacter(pChar, pNewChar, pAfter, null, out pInvalidRect);
        }

        /// <summary>
        /// Inserts a character. Uses default font specified by the command.
        /// </summary>
        /// <param name="pChar">The character to insert</param>
        /// <param name="pNewChar">The unicode character code.</param>
        /// <param name="pAfter">Specifies whether to insert the new character before or after the given character.</param>
        /// <param name="pNewFont">The font item to be used for character creation. If specified, all other characters in the FontItem's parent command will have their font
        /// replaced by the new font item.</param>
        /// <param name="pInvalidRect">[Out] Rect to invalidate.</param>
        /// <returns>The new character inserted.</returns>
        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, AFontItem pNewFont, out BBRectangleF pInvalidRect)
        {
            return InsertCharacter(pChar, pNewChar, pAfter, pNewFont, false, out pInvalidRect);
        }

        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, AFontItem pNewFont, bool pSilent, out BBRectangleF pInvalidRect)
        {
            // Overload chain: without a font the command's own font is checked, pSilent defaults
            // to false and true is passed for pDoAfterFix.
            return InsertCharacter(pChar, pNewChar, pAfter, true, pNewFont, pSilent, out pInvalidRect);
        }

        public PDFTextChar InsertCharacter(PDFTextChar pChar, char pNewChar, bool pAfter, bool pDoAfterFix, AFontItem pNewFont, bool pSilent, out BBRectangleF pInvalidRect)
        {
            // pSilent suppresses every error dialog in this call and also marks the multi-byte
            // warning as shown, which stays in effect for later calls on this object.
            pInvalidRect = BBRectangleF.Empty;

            if (pSilent)
            {
                m_bShowedMultiByteWarning = pSilent;
            }

            PDFTextCommandEdit oCommand = null;
            // The target command is pChar's command; with no character it is the first command,
            // but only when the data holds no characters at all, e.g. an emptied page. Any other
            // null case returns null.
            if (pChar != null)
            {
                oCommand = pChar.TextCommand as PDFTextCommandEdit;
            }
            else if (First == null && FirstCommand != null)
            {
                oCommand = FirstCommand as PDFTextCommandEdit;
            }
            else
            {
                return null;
            }

            if (oCommand == null)
            {
                // Anything other than an edit command throws here instead of returning null.
                throw new Exception("Must be in Edit mode to Insert Characters");
            }

            if (oCommand.WritingMode == WritingModeEnum.Vertical)
            {
                if (!pSilent)
                {
                    m_oPage.Document.Documents.DoError(Resources.ErrStrEditTextVerticalWritingMode);
                }

                return null;
            }

            // Without an explicit font, the command's editable status picks one: Unknown and
            // DenyNoSystemFont refuse and return null; AllowEmbedRequired always switches to a
            // matching system font; Allow and every other status keep the command's font unless it
            // cannot draw the character. A substitute lacking the glyph is passed to the font
            // cache's TryFindBetterFont, which may replace it.
            if (pNewFont == null)
            {
                PDFTextCommandEdit.EditableStatusEnu eEditableStatus = oCommand.EditableStatus;

                switch (eEditableStatus)
                {
                    case PDFTextCommandEdit.EditableStatusEnu.Unknown:
                    case PDFTextCommandEdit.EditableStatusEnu.DenyNoSystemFont:
                        {
                            if (!pSilent)
                            {
                                string fontPsName;
                                PDFFontItem item = oCommand.FontItem as PDFFontItem;

                                if (item != null)
                                {
                                    fontPsName = item.PDFFont.PostscriptNameClean;
                                }
                                else
                                {
                                    fontPsName = oCommand.FontItem.PostscriptName;
                                }

                                m_oPage.Document.Documents.DoError(string.Format(Resources.ErrMsgCannotEditText, fontPsName));
                            }

                            return null;
                        }
                    case PDFTextCommandEdit.EditableStatusEnu.AllowEmbedRequired:
                        {
                            pNewFont = oCommand.GetMatchingSytemFont();

                            // Search the font cache to see if this character exists in any other font for this page before entering
                            // fallback mode.
                            if (!pNewFont.HasGlyph(pNewChar))
                            {
                                PDFFactory.Worker.GetFontCache().TryFindBetterFont(pNewFont, pNewChar, out pNewFont);
                            }

                            break;
                        }
                    case PDFTextCommandEdit.EditableStatusEnu.Allow:
                    default:
                        {
                            // For a PDF font the code is checked against the font dictionary: a
                            // missing glyph, a code outside FirstChar..LastChar, a zero width, or
                            // an empty glyph for a code of 32 or above all force a substitute.
                            // E.g. code 10 with FirstChar 32 is out of range; an empty glyph for a
                            // code below 32 is accepted.
                            int nCode = oCommand.FontItem.EncodeUnicode(pNewChar);
                            PDFFontItem fontItem = oCommand.FontItem as PDFFontItem;

                            if (fontItem != null)
                            {
                                int firstChar = fontItem.PDFFont.FirstChar;
                                int lastChar = fontItem.PDFFont.LastChar;
                                IGlyph glyph = fontItem.PDFFont.GetGlyf(nCode);
                                float charWidth = fontItem.PDFFont.GetWidth(nCode);

                                // Replace the font with a substitute if the font dictionary does not have widths for this character
                                // or if the font dictionary  widths are <= 0 or if the char is >=32 and the glyph is empty
                                if (!oCommand.FontItem.HasGlyph(pNewChar) || (nCode < firstChar) || (nCode > lastChar) ||
                                    BBMath.IsZero(charWidth) || ((nCode >= 32) && (PDFGlyph.IsEmpty(glyph))))
                                {
                                    pNewFont = oCommand.GetMatchingSytemFont();

                                    // Search the font cache to see if this character exists in any other font for this page before entering
                                    // fallback mode.
                                    if (!pNewFont.HasGlyph(pNewChar))
                                    {
                                        PDFFactory.Worker.GetFontCache().TryFindBetterFont(pNewFont, pNewChar, out pNewFont);
                                    }
                                }
                            }
                            else
                            {
                                // This is a system font. We know it at least contains the correct character because it was already verified
                                // as a character that exists in the source doc. We therefore need to verify the new character exists.
                                if (!oCommand.FontItem.HasGlyph(pNewChar))
                                {
                                    pNewFont = oCommand.FontItem;
                                    // Here the cache search starts from the command's own font
                                    // instead of a matched system font.
                                    PDFFactory.Worker.GetFontCache().TryFindBetterFont(pNewFont, pNewChar, out pNewFont);
                                }
                            }

                            break;
                        }
                }
            }

            // Special check for temporary spaces for eol addition. This is a visual feature that has no purpose in permanant characters.
            if (pAfter && pChar != null && pChar.IsTemporarySpaceCharacter)
            {
                // Typing after a temporary space made by InsertLineReturn reuses that character:
                // it is overwritten with the new character, its temporary flag is cleared and it
                // is returned, so no new character is linked into the chain.
                if (pNewFont != null)
                {
                    oCommand.SetFontItem(pNewFont, true);
                }

                oCommand.ReplaceChar(pChar, pNewChar, out pInvalidRect);
                pChar.IsTemporarySpaceCharacter = false;
                return pChar;
            }

            // A new font needs its own command: the command is split at the insert point, or an
            // empty command is added beside it, and the command returned becomes the target that
            // receives the font. An insert before pChar is turned into an insert after
            // pChar.Previous, with bBefore recording the change; when pChar was the very first
            // character this makes pChar null and the character goes in front of First.
            bool bBefore = false;
            if (pNewFont != null)
            {
                if (pChar != null)
                {
                    if (pAfter)
                    {
                        // An empty command is used as it is, without a split or an added command.
                        if (oCommand.Chars.Count > 0)
                        {
                            if (pChar != pChar.TextCommand.Last)
                            {
                                oCommand = oCommand.Split(pChar.Next, true);
                            }
                            else
                            {
                                oCommand = oCommand.AddEmptyCommandAfter();
                            }
                        }
                    }
                    else
                    {
                        if (pChar != oCommand.First)
                        {
                            oCommand = oCommand.Split(pChar, true);
                        }
                        else
                        {
                            oCommand = oCommand.AddEmptyCommandBefore();
                        }
                        pChar = pChar.Previous;
                        pAfter = true;
                        bBefore = true;
                    }
                }

                // This action is where we actually know whether we are making legal edits.
                // If embedded fonts are required then the FontItem is the system font, so the selected font will be set to the system font
                // This function performs these checks.
                oCommand.ClearEditableStatus();

                // The font is set after ClearEditableStatus, and CharSpace and WordSpace of the
                // target are zeroed, so the spacing formula below reduces to the glyph width
                // alone.
                oCommand.SetFontItem(pNewFont, true);

                // The difference between before and after is caused by because this value should only apply to the *current* character.
                // We can test this both by looking at the code and observing Adobe's editing.
                oCommand.CharSpace = 0;
                oCommand.WordSpace = 0;
            }

            AFontItem oFontItem = oCommand.FontItem;
            float width = oFontItem.GetWidthFromUnicode(pNewChar);
            float oWordPadding = 0;
            // Word spacing is only added for a whitespace character that encodes to a single byte
            // in this font, mirroring the parser, which adds it only for the one-byte code 32.
            if (oFontItem.GetByteLength(pNewChar) == 1 && char.IsWhiteSpace(pNewChar))
            {
                oWordPadding = oCommand.WordSpace;
            }

            PDFTextChar oNewChar = null;
            switch (oCommand.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    {
                        // Spacing is the advance in text space per unit of font size: e.g. width
                        // 0.5, font size 12, CharSpace 1.2 and no word padding give (6 + 1.2) / 12
                        // = 0.6.
                        float nSpacing = (width * oCommand.FontSize + oCommand.CharSpace + oWordPadding) / oCommand.FontSize;
                        oNewChar = new PDFTextChar(oCommand, new CharCodeInfo(pNewChar), nSpacing, 0, width);
                    }
                    break;
                // Vertical commands get no character, so the method returns null after the data
                // has already been marked dirty.
                case WritingModeEnum.Vertical:
                    {
                        break;
                    }
            }

            Dirty = true;

            // Insert the character into the command.
            if (oNewChar != null)
            {
                if (pAfter)
                {
                    // Insert after pChar: the new character takes over the Spacing of the old
                    // following character, which drops to 0, and is linked between pChar and that
                    // character.
                    PDFTextChar oOld = null;
                    if (pChar != null)
                    {
                        oOld = pChar.Next;

                        if (oOld != null)
                        {
                            oNewChar.Spacing = oOld.Spacing;
                            oOld.Spacing = 0;
                            oOld.Previous = oNewChar;
                            oNewChar.Next = oOld;
                        }

                        // A phantom space or end of line flag on pChar moves to the new character,
                        // which now stands last before the gap or line end; XOR clears the flag on
                        // pChar because it is known to be set. This is skipped for a converted
                        // before-insert, where pChar's flags belong to the preceding text.
                        if (!bBefore)
                        {
                            if (pChar.IsPhantomSpace)
                            {
                                pChar.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                                oNewChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                            }

                            if (pChar.IsEOL)
                            {
                                pChar.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                                oNewChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                            }
                        }

                        pChar.Next = oNewChar;
                        oNewChar.Previous = pChar;
                    }
                    else
                    {
                        // With pChar null the new character is placed in front of the current
                        // first character of the data.
                        PDFTextChar firstChar = First;
                        if (firstChar != null)
                        {
                            oNewChar.Next = firstChar;
                            firstChar.Previous = oNewChar;
                        }
                    }

                    // The command inserts the character before oOld only when oOld exists, the
                    // command has characters and pChar is not its last one; otherwise the
                    // character is appended, e.g. to a freshly split or empty command.
                    if (oOld != null && (oCommand.Chars.Count != 0 && pChar != oCommand.Last))
                    {
                        oCommand.InsertCharacter(oOld, oNewChar, out pInvalidRect);
                    }
                    else
                    {
                        oCommand.AddCharacter(oNewChar, out pInvalidRect);
                    }
                }
                else
                {
                    if (pChar != null)
                    {
                        // Insert before pChar: the character is linked between pChar.Previous and
                        // pChar; when the preceding character is a phantom space, pChar's Spacing
                        // moves onto the new character and pChar's becomes 0.
                        bool wasPhantom = false;

                        if (pChar.Previous != null)
                        {
                            pChar.Previous.Next = oNewChar;
                            oNewChar.Previous = pChar.Previous;
                            wasPhantom = pChar.Previous.IsPhantomSpace;
                        }

                        pChar.Previous = oNewChar;
                        oNewChar.Next = pChar;

                        if (wasPhantom)
                        {
                            oNewChar.Spacing = pChar.Spacing;
                            pChar.Spacing = 0;
                        }
                    }

                    // With characters present the command inserts before pChar; an empty command
                    // simply receives the character.
                    if (pChar != null && (oCommand.Chars.Count != 0))
                    {
                        oCommand.InsertCharacter(pChar, oNewChar, out pInvalidRect);
                    }
                    else
                    {
                        oCommand.AddCharacter(oNewChar, out pInvalidRect);
                    }
                }
            }

            return oNewChar;
        }

        /// <summary>
        /// Two cases: after an end of line character with pPhantom set, a placeholder space flagged
        /// as end of line and as temporary is linked after pChar inside a new empty command, ready
        /// to be overwritten by the next typed character; otherwise the command is split at pChar
        /// unless pChar already starts it. Either way the resulting command then gets
        /// InsertLineReturn.
        /// </summary>
        public void InsertLineReturn(PDFTextChar pChar, bool pPhantom)
        {
            PDFTextCommandEdit oCommand = pChar.TextCommand as PDFTextCommandEdit;
            if (oCommand == null)
            {
                throw new Exception("Must be in Edit mode to Insert Line Return");
            }

            Dirty = true;

            if (pChar.IsEOL && pPhantom)
            {
                oCommand = oCommand.AddEmptyCommandAfter();

                // The placeholder has zero spacing and padding and a width of only 0.001.
                PDFTextChar newChar = new PDFTextChar(oCommand, new CharCodeInfo(' '), 0f, 0f, .001f);
                newChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                newChar.IsTemporarySpaceCharacter = true;

                newChar.Previous = pChar;
                newChar.Next = pChar.Next;

                pChar.Next = newChar;
                if (newChar.Next != null)
                {
                    newChar.Next.Previous = newChar;
                }

                // Fallback if the system font does not contain the character
                if (!oCommand.FontItem.HasGlyph(newChar.Char))
                {
                    // When the command's font lacks the space glyph, a matching system font or one
                    // found by the font cache is used instead; when neither has it, the font stays
                    // unchanged.
                    AFontItem fontItem = oCommand.GetMatchingSytemFont();

                    // Search the font cache to see if this character exists in any other font for this page before entering
                    // fallback mode.
                    if (fontItem.HasGlyph(newChar.Char) || PDFFactory.Worker.GetFontCache().TryFindBetterFont(oCommand.FontItem, newChar.Char, out fontItem))
                    {
                        oCommand.SetFontItem(fontItem, true);
                    }
                }

                oCommand.AddCharacter(newChar, out _);
            }
            else if (pChar != oCommand.First)
            {
                oCommand = oCommand.Split(pChar);
            }

            oCommand.InsertLineReturn();
        }

        internal bool BuildPositioningCleanser(DocObject pDocObject, List<PDFStream> pStreamList, int pProgressId)
        {
            // Creates the positioning cleanser for these streams and parses them, returning
            // ParseCleanseData's result; the cleanser is kept for ProcessPositioningCleanser.
            m_oPositioningCleanser = new PDFContentCleanseTextPositioning(pDocObject, pStreamList, this, pProgressId, null);
            return m_oPositioningCleanser.ParseCleanseData();
        }

        internal bool ProcessPositioningCleanser(int pProcessID)
        {
            var result = false;

            // Runs the cleanser once, drops it and unloads the page so its data is read again;
            // without a prior BuildPositioningCleanser it returns false and does nothing.
            if (m_oPositioningCleanser != null)
            {
                result = m_oPositioningCleanser.RunProcess(true);
                m_oPositioningCleanser = null;
                m_oPage.UnloadPage(true, true, false);   //unload so we get the new data
            }

            return result;
        }

        internal bool BuildEditCleanser(DocObject pDocObject, List<PDFStream> pStreamList, int pProgressId)
        {
            // Creates the edit cleanser for these streams and parses them; ProcessEdit later runs
            // it.
            m_oEditCleanser = new PDFContentCleanseEditText(pDocObject, pStreamList, this, pProgressId, null);
            return m_oEditCleanser.ParseCleanseData();
        }

        internal void ProcessEdit(int pProcessID)
        {
            // Runs the edit cleanser, drops it, unloads the page, deletes its thumbnail and
            // reloads the page text in Generic mode, then clears this object's dirty flag. Without
            // a built cleanser nothing happens.
            if (m_oEditCleanser != null)
            {
                m_oEditCleanser.RunProcess(true);    //will purge old command ptrs, etc.
                m_oEditCleanser = null;
                m_oPage.UnloadPage(true, true, false);   //unload so we get the new data
                m_oPage.DeleteThumbnail();
                m_oPage.LoadText(TextDataModeEnum.Generic, true, -1);
                ClearDirtyFlag();
            }
        }

        /// <summary>
        /// Returns true if text is selected, given the way we detect this might still be true if something that wasnt text was selected.
        /// </summary>
        public bool IsTextSelected
        {
            get { return m_bIsTextSelected; } 
        }

        /// <summary>
        /// Clear the is text selected flag
        /// </summary>
        public void ClearTextSelectedFlag()
        {
            m_bIsTextSelected = false;
        }

        /// <summary>
        /// Sets the internal is text selected flag
        /// </summary>
        internal void SetTextSelectedFlag()
        {
            m_bIsTextSelected = true;
        }

        /// <summary>
        /// Gets whether the text data has been modified
        /// </summary>
        public bool Dirty
        {
            get { return m_bPrivateDirty; }
            // Setting true also discards the hyperlink list so it is rebuilt from the edited text;
            // setting false keeps the list.
            private set { m_bPrivateDirty = value; if (m_bPrivateDirty) { m_oHyperlinks = null; } }
        }

        /// <summary>
        /// Sets the dirty flag, once dirty a text data is always dirty. Meaning once changed, it cannot be undone.
        /// </summary>
        public void SetDirtyFlag()
        {
            Dirty = true;
        }

        /// <summary>
        /// Clears the dirty flag
        /// </summary>
        internal void ClearDirtyFlag()
        {
            // Called by ProcessEdit once the edit cleanser has run.
            Dirty = false;
        }

        /// <summary>
        /// The first PDFTextChar in the list.
        /// </summary>
        public PDFTextChar First
        {
            get
            {
                // Returns the first character of the first command that has any, skipping empty
                // commands; null when there are no commands or all are empty. Each call walks the
                // commands from the start.
                if (m_oFirstCommand == null)
                {
                    return null;
                }

                for (APDFTextCommand c = m_oFirstCommand; c != null; c = c.Next)
                {
                    List<PDFTextChar> oChars = c.Chars;
                    if (oChars.Count > 0)
                    {
                        return oChars[0];
                    }
                }

                return null;
            }
        }


        /// <summary>
        /// The last PDFTextChar in the list.
        /// </summary>
        public PDFTextChar Last
        {
            get
            {
                // Mirror of First: walks back from the last command and returns the final
                // character of the first non-empty command it meets.
                if (m_oLastCommand == null)
                {
                    return null;
                }

                for (APDFTextCommand c = m_oLastCommand; c != null; c = c.Previous)
                {
                    List<PDFTextChar> oChars = c.Chars;
                    int nCount = oChars.Count;
                    if (nCount > 0)
                    {
                        return oChars[nCount - 1];
                    }
                }

                return null;
            }
        }

        public enum CharacterOrderEnum
        {
            Equal,
            Forward,
            Backward,
        }

        /// <summary>
        /// Compares the order of ths chars in PCHAR2, relative to PCHAR1. (i.e. Is PCHAR2 after or before
        /// PCHAR1?).
        /// </summary>
        /// <param name="pChar1"></param>
        /// <param name="pChar2"></param>
        /// <returns></returns>
        public CharacterOrderEnum CompareOrder(PDFTextChar pChar1, PDFTextChar pChar2)
        {
            // Searches outward from pChar1 in both directions at once, one step per round, so the
            // cost grows with the distance between the characters. Backward means pChar2 comes
            // before pChar1 and Forward after it. When both directions run out without meeting
            // pChar2, an exception is thrown.
            if (pChar1 == null || pChar2 == null)
            {
                throw new Exception("Characters cannot be null");
            }

            if (pChar1 == pChar2)
            {
                return CharacterOrderEnum.Equal;
            }

            PDFTextChar oPreviousChar = pChar1.Previous;
            PDFTextChar oNextChar = pChar1.Next;

            do
            {
                if (pChar2 == oPreviousChar)
                {
                    return CharacterOrderEnum.Backward;
                }
                else if (pChar2 == oNextChar)
                {
                    return CharacterOrderEnum.Forward;
                }
                else
                {
                    if (oPreviousChar != null)
                    {
                        oPreviousChar = oPreviousChar.Previous;
                    }

                    if (oNextChar != null)
                    {
                        oNextChar = oNextChar.Next;
                    }
                }
            } while (oPreviousChar != null || oNextChar != null);

            throw new Exception("Characters must occur in the same list");
        }

        public List<PDFTextChar> GetWord(PDFTextChar pChar)
        {
            // Finds the word around pChar by stepping back to its start and then collecting
            // forward. E.g. with pChar on l in the hello there, the walk back stops after the
            // space before h, and the forward walk collects hello and stops at the next space.
            PDFTextChar pStart = First;

            PDFTextChar pFinalStartChar = null;

            // Starting on a space, punctuation or line end uses the character before it, so a
            // position just after a word still selects that word.
            if (pChar.IsSpace || pChar.IsPunctuation || pChar.IsEOL)
            {
                pChar = pChar.Previous;
            }

            // The start is the character after a space or punctuation, or after a cursor-after
            // character that is not a hyphen, which keeps hyphenated words whole; reaching the
            // page's first character makes it the start. A null pChar, or a null character before
            // a leading delimiter, yields null.
            while (pChar != null)
            {
                // Do for normal scripts and hyphens
                if (pChar.IsSpace || pChar.IsPunctuation)
                {
                    pFinalStartChar = pChar.Next;
                }
                else if (pChar.AllowsCursorToBeAfter)
                {
                    if (!pChar.IsHyphen)
                    {
                        pFinalStartChar = pChar.Next;
                    }
                }
                else if (pChar == pStart)
                {
                    pFinalStartChar = pChar;
                }

                if (pFinalStartChar != null)
                {
                    break;
                }

                pChar = pChar.Previous;
            }

            if (pFinalStartChar == null)
            {
                return null;
            }

            // Collects forward until a space or punctuation; a cursor-after character that is not
            // a hyphen is included as the last character. Any collected character rejected by
            // CanBeInWord makes the whole result null.
            List<PDFTextChar> list = new List<PDFTextChar>();
            while (pFinalStartChar != null)
            {
                if (!CanBeInWord(pFinalStartChar))
                {
                    // We don't allow double-clicking on symbols of certain types (smart quotes and list symbols)
                    return null;
                }

                list.Add(pFinalStartChar);

                pFinalStartChar = pFinalStartChar.Next;

                if (pFinalStartChar != null)
                {
                    // Do for normal scripts
                    if (pFinalStartChar.IsSpace || pFinalStartChar.IsPunctuation)
                    {
                        break;
                    }

                    if (pFinalStartChar.AllowsCursorToBeAfter && !pFinalStartChar.IsHyphen)
                    {
                        if (!CanBeInWord(pFinalStartChar))
                        {
                            // We don't allow double-clicking on symbols of certain types (smart quotes and list symbols)
                            return null;
                        }

                        list.Add(pFinalStartChar);
                        break;
                    }
                }
            }

            return list;
        }

        private bool CanBeInWord(PDFTextChar pChar)
        {
            // Checks every UTF-16 unit of the character's Unicode text, so one rejected unit
            // rejects the whole character.
            String str = pChar.Unicode;

            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (!CanBeInWord(c))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CanBeInWord(char pChar)
        {
            // Rejects the smart quote ranges, the symbol range and the non-breaking space; every
            // other range is allowed in a word.
            UnicodeRangeEnu eUnicodeRange = CharCatalog.LookupUnicodeRange(pChar);

            switch (eUnicodeRange)
            {
                case UnicodeRangeEnu.QuestionableChars_Smart_Quotes:
                case UnicodeRangeEnu.QuestionableChars_Smart_Single_Quote_Form_One:
                case UnicodeRangeEnu.QuestionableChars_Smart_Quotes_Form_Two:
                case UnicodeRangeEnu.QuestionableChars_Symbol:
                case UnicodeRangeEnu.GeneralPunctuation_Non_Break_Space:
                    return false;
            }

            return true;
        }

        #endregion Edit Functions

        private APDFTextCommand CreatePDFTextCommand(PDFTextState pTextState, BBMatrix pCurrentTransformMatrix, BBMatrix pTextMatrix, BBMatrix pFontMatrix)
        {
            // The font item cache and the per-DocObject font lists are filled here, as a side
            // effect of building each command.
            PDFFont oPDFFont = pTextState.PDFFont;

            AFontItem oFontItem;
            if (!m_oFontItemCache.TryGetValue(oPDFFont, out oFontItem))
            {
                oFontItem = new PDFFontItem(oPDFFont);
                m_oFontItemCache[oPDFFont] = oFontItem;
            }

            DocObject oDocObject = oPDFFont.DocObject;
            List<AFontItem> fontItems = null;
            if (!m_oFonts.TryGetValue(oDocObject, out fontItems))
            {
                fontItems = new List<AFontItem>();
                m_oFonts[oDocObject] = fontItems;
            }

            // Contains keeps each font item once in its DocObject's list; items come from the
            // cache, so a font seen many times still adds one item.
            if (!fontItems.Contains(oFontItem))
            {
                fontItems.Add(oFontItem);
            }

            switch (m_eTextDataMode)
            {
                // Generic and every other non-Edit mode build selection commands, which receive
                // the text and font matrices; Edit commands receive the whole text state instead.
                case TextDataModeEnum.Generic:
                default:
                    return new PDFTextCommandSelect(oFontItem, this, pCurrentTransformMatrix, pTextMatrix, pFontMatrix);
                case TextDataModeEnum.Edit:
                    return new PDFTextCommandEdit(oFontItem, this, pTextState, pCurrentTransformMatrix);
            }
        }

        /// <summary>
        /// Handles a text array: strings are decoded into characters that advance the text
        /// position, and numbers adjust the position before the next character. Returns null
        /// without touching the text state when no font is set or the array is empty; vertical
        /// fonts go to BuildCommandVertical. The command is passed to PushCommand, which may drop
        /// it, but it is returned either way.
        /// </summary>
        internal APDFTextCommand BuildCommand(PDFTextState pTextState, PDFArray pData, BBMatrix pCtm)
        {
            PDFFont oFont = pTextState.PDFFont;
            if (oFont == null)
            {
                return null;
            }

            // Font xref index for TrackChar; it stays -1 when the font has no xref pointer, which
            // TrackChar ignores.
            int ptrIndex = -1;

            PDFXRefPtr ptr = oFont.PDFXRefPtr;
            if (ptr != null)
            {
                ptrIndex = ptr.Index;
            }

            if (pData.Length == 0)
            {
                return null;
            }

            if (oFont.WritingMode == WritingModeEnum.Vertical)
            {
                return BuildCommandVertical(pTextState, pData, pCtm);
            }

            // scale multiplies the font size by pTextState.Scale, e.g. size 10 and scale 1.2 give
            // 12; the font matrix uses it for x, the plain font size for y, and the text rise as
            // the y offset.
            float scale = pTextState.FontSize * pTextState.Scale;
            float nCurMultiPadding = 0;
            float oAscent = oFont.Ascent;
            float oDescent = oFont.Descent;

            Debug.Assert(oAscent >= oDescent, "The ascent is less than the descent (The positions are reversed).");

            BBMatrix oCurrentFontMatrix = new BBMatrix(scale, 0, 0, pTextState.FontSize, 0, pTextState.Rise);
            APDFTextCommand oCommand = CreatePDFTextCommand(pTextState, pCtm, pTextState.TM, oCurrentFontMatrix);

            foreach (PDFObject o in pData)
            {
                if (o is PDFString)
                {
                    //See issue 8725, need to check for delimiter when writing the spacing setting.
                    string data = ((PDFString)o).Value;

                    int dataLength = data.Length;
                    switch (pTextState.PDFFont.ByteStyle)
                    {
                        case PDFFont.FontByteStyleEnu.One:
                            {
                                // Each byte is one code, and word spacing is added only for code
                                // 32. E.g. width 0.5, size 10 and CharSpace 1 give (5 + 1) / 10 =
                                // 0.6, and the position then moves by 0.6 * scale plus any pending
                                // padding.
                                for (int i = 0; i < dataLength; i++)
                                {
                                    int code = data[i];
                                    float nCharWidth = oFont.GetWidth(code); //glyphs are always 1000 units high
                                    float nPadding = 0;
                                    if (code == 32 /* space */)
                                    {
                                        nPadding = pTextState.WordSpace;
                                    }
                                    float nSpacing = (nCharWidth * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                                    string codeUnicode = oFont.GetUnicode(code);

                                    // Only the first UTF-16 unit of the font's Unicode text is
                                    // stored with the code. The pending array padding is stored on
                                    // this character, applied to its advance and then reset.
                                    oCommand.AddChar(new PDFTextChar(oCommand, new CharCodeInfo(codeUnicode[0], code), nSpacing, nCurMultiPadding, nCharWidth));
                                    // This method *only* translates tx, *not* ty, in contrast with the PDF Ref.
                                    pTextState.TextTranslate(nSpacing * scale + nCurMultiPadding, 0);

                                    nCurMultiPadding = 0;
                                    TrackChar(ptrIndex, code, pTextState.Render);
                                }

                                break;
                            }
                        case PDFFont.FontByteStyleEnu.Two:
                            {
                                // Two-byte codes: an odd trailing byte is dropped, and each pair
                                // forms high * 256 + low, e.g. bytes 1 and 2 give 258. Word
                                // spacing is never added in this style.
                                if ((dataLength % 2) == 1)
                                {
                                    dataLength--;
                                }

                                for (int i = 0; i < dataLength; i += 2)
                                {
                                    int code = (data[i] * 256) + data[i + 1];
                                    float nCharWidth = oFont.GetWidth(code);
                                    float nSpacing = (nCharWidth * pTextState.FontSize + pTextState.CharSpace) / pTextState.FontSize;
                                    string codeUnicode = oFont.GetUnicode(code);

                                    oCommand.AddChar(new PDFTextChar(oCommand, new CharCodeInfo(codeUnicode[0], code), nSpacing, nCurMultiPadding, nCharWidth));
                                    // This method *only* translates tx, *not* ty, in contrast with the PDF Ref.
                                    pTextState.TextTranslate(nSpacing * scale + nCurMultiPadding, 0);

                                    nCurMultiPadding = 0;
                                    TrackChar(ptrIndex, code, pTextState.Render);
                                }

                                break;
                            }
                        case PDFFont.FontByteStyleEnu.Variable:
                            {
                                // Variable-length codes: bytes accumulate until
                                // TestVariableByteCode accepts the code built so far, e.g. a
                                // rejected first byte is combined with the next as (first << 8) +
                                // second and tested as a two-byte code. Trailing bytes that never
                                // form an accepted code produce no character, and word spacing
                                // applies only to an accepted one-byte 32.
                                int i = 0;
                                int nByteLength = 1;
                                int code = 0;

                                for (; i < dataLength; i++)
                                {
                                    if (nByteLength == 1)
                                    {
                                        code = data[i];
                                    }
                                    else
                                    {
                                        code = (code << 8) + data[i];
                                    }

                                    // test if byte code is valid.
                                    if (pTextState.PDFFont.TestVariableByteCode(code, nByteLength))
                                    {
                                        // if we have a valid code then we want to start reading from the next byte to test if we have another valid code.
                                        float nCharWidth = oFont.GetWidth(code);
                                        float nPadding = 0;
                                        if (nByteLength == 1 && code == 32)
                                        {
                                            nPadding = pTextState.WordSpace;
                                        }
                                        float nSpacing = (nCharWidth * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                                        string codeUnicode = oFont.GetUnicode(code);

                                        oCommand.AddChar(new PDFTextChar(oCommand, new CharCodeInfo(codeUnicode[0], code), nSpacing, nCurMultiPadding, nCharWidth));
                                        // This method *only* translates tx, *not* ty, in contrast with the PDF Ref.
                                        pTextState.TextTranslate(nSpacing * scale + nCurMultiPadding, 0);

                                        nByteLength = 1;

                                        nCurMultiPadding = 0;
                                        TrackChar(ptrIndex, code, pTextState.Render);
                                    }
                                    else
                                    {
                                        // try to start testing from next byte...
                                        nByteLength = nByteLength + 1;
                                    }
                                }

                                break;
                            }
                    }
                }
                else if (o is PDFNumber)
                {
                    // An array number is subtracted in thousandths, e.g. -120 adds 0.12 to the
                    // pending padding. Consecutive numbers accumulate, and the total is added to
                    // the next character's advance, stored on that character and reset.
                    float i = ((PDFNumber)o).ValueFloat;
                    nCurMultiPadding += (-i / 1000f);    //text space
                }
            }

            // translate the rest of the width.
            pTextState.TextTranslate(nCurMultiPadding, 0);

            // The command is pushed only after the text state has moved past the whole array,
            // including any padding after the last string.
            PushCommand(oCommand);

            return oCommand;
        }

        /// <summary>
        /// Vertical counterpart of the array form, with the same null and empty-array exits.
        /// Advances use the character height from GetVerticalCharacterMetrics and move the position
        /// along y by spacing * font size plus padding, and each PDFTextCharVertical keeps both its
        /// normal and vertical metrics.
        /// </summary>
        internal APDFTextCommand BuildCommandVertical(PDFTextState pTextState, PDFArray pData, BBMatrix pCtm)
        {
            PDFFont oFont = pTextState.PDFFont;
            if (oFont == null)
            {
                return null;
            }

            int ptrIndex = -1;

            PDFXRefPtr ptr = oFont.PDFXRefPtr;
            if (ptr != null)
            {
                ptrIndex = ptr.Index;
            }

            if (pData.Length == 0)
            {
                return null;
            }

            float scale = pTextState.FontSize * pTextState.Scale;
            float nCurMultiPadding = 0;

            float oAscent = oFont.Ascent;
            float oDescent = oFont.Descent;

            Debug.Assert(oAscent >= oDescent, "The ascent is less than the descent (The positions are reversed).");

            BBMatrix oCurrentFontMatrix = new BBMatrix(scale, 0, 0, pTextState.FontSize, 0, pTextState.Rise);
            APDFTextCommand oCommand = CreatePDFTextCommand(pTextState, pCtm, pTextState.TM, oCurrentFontMatrix);

            foreach (PDFObject o in pData)
            {
                if (o is PDFString)
                {
                    //See issue 8725, need to check for delimiter when writing the spacing setting.
                    string data = ((PDFString)o).Value;

                    int dataLength = data.Length;
                    switch (pTextState.PDFFont.ByteStyle)
                    {
                        case PDFFont.FontByteStyleEnu.One:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    int code = data[i];
                                    float nPadding = 0;
                                    if (code == 32 /* space */)
                                    {
                                        nPadding = pTextState.WordSpace;
                                    }

                                    float nCharWidth, nCharHeight, nVCharWidth, nVCharHeight;

                                    PDFContent.GetVerticalCharacterMetrics(oFont, code, out nVCharWidth, out nVCharHeight, out nCharWidth, out nCharHeight);

                                    // E.g. height 1, size 12 and CharSpace 0 give spacing 1, so y
                                    // moves by 1 * 12 = 12 plus any padding; pTextState.Scale does
                                    // not enter this advance.
                                    float nSpacing = (nCharHeight * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                                    string codeUnicode = oFont.GetUnicode(code);

                                    oCommand.AddChar(new PDFTextCharVertical(oCommand, new CharCodeInfo(codeUnicode[0], code), nCharWidth, nSpacing, nCurMultiPadding, nVCharWidth, nVCharHeight));
                                    pTextState.TextTranslate(0, (nSpacing * pTextState.FontSize) + nCurMultiPadding);

                                    nCurMultiPadding = 0;
                                    TrackChar(ptrIndex, code, pTextState.Render);
                                }

                                break;
                            }
                        case PDFFont.FontByteStyleEnu.Two:
                            {
                                if ((dataLength % 2) == 1)
                                {
                                    dataLength--;
                                }

                                for (int i = 0; i < dataLength; i += 2)
                                {
                                    int code = (data[i] * 256) + data[i + 1];
                                    float nCharWidth, nCharHeight, nVCharWidth, nVCharHeight;

                                    PDFContent.GetVerticalCharacterMetrics(oFont, code, out nVCharWidth, out nVCharHeight, out nCharWidth, out nCharHeight);

                                    float nSpacing = ((nCharHeight * pTextState.FontSize) + pTextState.CharSpace) / pTextState.FontSize;
                                    string codeUnicode = oFont.GetUnicode(code);

                                    oCommand.AddChar(new PDFTextCharVertical(oCommand, new CharCodeInfo(codeUnicode[0], code), nCharWidth, nSpacing, nCurMultiPadding, nVCharWidth, nVCharHeight));
                                    pTextState.TextTranslate(0, (nSpacing * pTextState.FontSize) + nCurMultiPadding);

                                    nCurMultiPadding = 0;
                                    TrackChar(ptrIndex, code, pTextState.Render);
                                }

                                break;
                            }
                        case PDFFont.FontByteStyleEnu.Variable:
                            {
                                int i = 0;
                                int nByteLength = 1;
                                int code = 0;

                                for (; i < dataLength; i++)
                                {
                                    if (nByteLength == 1)
                                    {
                                        code = data[i];
                                    }
                                    else
                                    {
                                        code = (code << 8) + data[i];
                                    }

                                    // test if byte code is valid.
                                    if (pTextState.PDFFont.TestVariableByteCode(code, nByteLength))
                                    {
                                        // if we have a valid code then we want to start reading from the next byte to test if we have another valid code.
                                        float nPadding = 0;
                                        if (nByteLength == 1 && code == 32)
                                        {
                                            nPadding = pTextState.WordSpace;
                                        }

                                        float nCharWidth, nCharHeight, nVCharWidth, nVCharHeight;
                                        PDFContent.GetVerticalCharacterMetrics(oFont, code, out nVCharWidth, out nVCharHeight, out nCharWidth, out nCharHeight);
                                        float nSpacing = (nCharHeight * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                                        string codeUnicode = oFont.GetUnicode(code);

                                        oCommand.AddChar(new PDFTextCharVertical(oCommand, new CharCodeInfo(codeUnicode[0], code), nCharWidth, nSpacing, nCurMultiPadding, nVCharWidth, nVCharHeight));
                                        pTextState.TextTranslate(0, (nSpacing * pTextState.FontSize) + nCurMultiPadding);

                                        nByteLength = 1;

                                        nCurMultiPadding = 0;
                                        TrackChar(ptrIndex, code, pTextState.Render);
                                    }
                                    else
                                    {
                                        // try to start testing from next byte...
                                        nByteLength = nByteLength + 1;
                                    }
                                }

                                break;
                            }
                    }
                }
                else if (o is PDFNumber)
                {
                    float i = ((PDFNumber)o).ValueFloat;
                    // In the vertical array form the adjustment is also divided by the horizontal
                    // scale. After the loop it is applied along y like the vertical advance.
                    nCurMultiPadding += (-i / 1000f) / pTextState.Scale;    //text space
                }
            }

            pTextState.TextTranslate(0, nCurMultiPadding);

            PushCommand(oCommand);

            return oCommand;
        }

        /// <summary>
        /// Single-string form of BuildCommand: the same decoding as the array form but without
        /// position adjustments, so the stored padding is always 0. Unlike the array form there is
        /// no empty-data exit, so an empty string pushes a command with no characters.
        /// </summary>
        internal APDFTextCommand BuildCommand(PDFTextState pTextState, PDFString pData, BBMatrix pCtm)
        {
            PDFFont oFont = pTextState.PDFFont;
            if (oFont == null)
            {
                return null;
            }

            int ptrIndex = -1;

            PDFXRefPtr ptr = oFont.PDFXRefPtr;
            if (ptr != null)
            {
                ptrIndex = ptr.Index;
            }

            if (oFont.WritingMode == WritingModeEnum.Vertical)
            {
                return BuildCommandVertical(pTextState, pData, pCtm);
            }

            float nCurMultiPadding = 0;
            float scale = pTextState.FontSize * pTextState.Scale;

            //See issue 8725, need to check for delimiter when writing the spacing setting.
            string data = pData.Value;

            int dataLength = data.Length;

            float oAscent = oFont.Ascent;
            float oDescent = oFont.Descent;

            Debug.Assert(oAscent >= oDescent, "The ascent is less than the descent (The positions are reversed).");

            BBMatrix oCurrentFontMatrix = new BBMatrix(scale, 0, 0, pTextState.FontSize, 0, pTextState.Rise);
            APDFTextCommand oCommand = CreatePDFTextCommand(pTextState, pCtm, pTextState.TM, oCurrentFontMatrix);
            switch (pTextState.PDFFont.ByteStyle)
            {
                case PDFFont.FontByteStyleEnu.One:
                    {
                        for (int i = 0; i < dataLength; i++)
                        {
                            int code = data[i];
                            float nCharWidth = oFont.GetWidth(code); //glyphs are always 1000 units high
                            float nPadding = 0;
                            if (code == 32 /* space */)
                            {
                                nPadding = pTextState.WordSpace;
                            }

                            float nSpacing = (nCharWidth * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                            string codeUnicode = oFont.GetUnicode(code);

                            oCommand.AddChar(new PDFTextChar(oCommand, new CharCodeInfo(codeUnicode[0], code), nSpacing, nCurMultiPadding, nCharWidth));
                            // This method *only* translates tx, *not* ty, in contrast with the PDF Ref.
                            pTextState.TextTranslate(nSpacing * scale + nCurMultiPadding, 0);
                            nCurMultiPadding = 0;

                            TrackChar(ptrIndex, code, pTextState.Render);
                        }

                        break;
                    }
                case PDFFont.FontByteStyleEnu.Two:
                    {
                        if ((dataLength % 2) == 1)
                        {
                            dataLength--;
                        }

                        for (int i = 0; i < dataLength; i += 2)
                        {
                            int code = (data[i] * 256) + data[i + 1];
                            float nCharWidth = oFont.GetWidth(code);
                            float nSpacing = (nCharWidth * pTextState.FontSize + pTextState.CharSpace) / pTextState.FontSize;
                            string codeUnicode = oFont.GetUnicode(code);

                            oCommand.AddChar(new PDFTextChar(oCommand, new CharCodeInfo(codeUnicode[0], code), nSpacing, nCurMultiPadding, nCharWidth));
                            // This method *only* translates tx, *not* ty, in contrast with the PDF Ref.
                            pTextState.TextTranslate(nSpacing * scale + nCurMultiPadding, 0);
                            nCurMultiPadding = 0;

                            TrackChar(ptrIndex, code, pTextState.Render);
                        }

                        break;
                    }
                case PDFFont.FontByteStyleEnu.Variable:
                    {
                        int i = 0;
                        int nByteLength = 1;
                        int code = 0;

                        for (; i < dataLength; i++)
                        {
                            if (nByteLength == 1)
                            {
                                code = data[i];
                            }
                            else
                            {
                                code = (code << 8) + data[i];
                            }

                            // test if byte code is valid.
                            if (pTextState.PDFFont.TestVariableByteCode(code, nByteLength))
                            {
                                // if we have a valid code then we want to start reading from the next byte to test if we have another valid code.
                                float nCharWidth = oFont.GetWidth(code);
                                float nPadding = 0;
                                if (nByteLength == 1 && code == 32)
                                {
                                    nPadding = pTextState.WordSpace;
                                }

                                float nSpacing = (nCharWidth * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                                string codeUnicode = oFont.GetUnicode(code);

                                oCommand.AddChar(new PDFTextChar(oCommand, new CharCodeInfo(codeUnicode[0], code), nSpacing, nCurMultiPadding, nCharWidth));
                                // This method *only* translates tx, *not* ty, in contrast with the PDF Ref.
                                pTextState.TextTranslate(nSpacing * scale + nCurMultiPadding, 0);
                                nCurMultiPadding = 0;

                                nByteLength = 1;

                                TrackChar(ptrIndex, code, pTextState.Render);
                            }
                            else
                            {
                                // try to start testing from next byte...
                                nByteLength = nByteLength + 1;
                            }
                        }

                        break;
                    }
            }

            PushCommand(oCommand);

            return oCommand;

        }

        //some slight changes for the single string version of vertical drawing, can't use padding here? see issue 11321
        internal APDFTextCommand BuildCommandVertical(PDFTextState pTextState, PDFString pData, BBMatrix pCtm)
        {
            PDFFont oFont = pTextState.PDFFont;
            if (oFont == null)
            {
                return null;
            }

            int ptrIndex = -1;

            PDFXRefPtr ptr = oFont.PDFXRefPtr;
            if (ptr != null)
            {
                ptrIndex = ptr.Index;
            }

            float scale = pTextState.FontSize * pTextState.Scale;

            //See issue 8725, need to check for delimiter when writing the spacing setting.
            string data = pData.Value;

            int dataLength = data.Length;

            float oAscent = oFont.Ascent;
            float oDescent = oFont.Descent;

            Debug.Assert(oAscent >= oDescent, "The ascent is less than the descent (The positions are reversed).");

            BBMatrix oCurrentFontMatrix = new BBMatrix(scale, 0, 0, pTextState.FontSize, 0, pTextState.Rise);
            APDFTextCommand oCommand = CreatePDFTextCommand(pTextState, pCtm, pTextState.TM, oCurrentFontMatrix);
            switch (pTextState.PDFFont.ByteStyle)
            {
                case PDFFont.FontByteStyleEnu.One:
                    {
                        for (int i = 0; i < dataLength; i++)
                        {
                            int code = data[i];
                            float nPadding = 0;
                            if (code == 32 /* space */)
                            {
                                nPadding = pTextState.WordSpace;
                            }

                            float nCharWidth, nCharHeight, nVCharWidth, nVCharHeight;

                            PDFContent.GetVerticalCharacterMetrics(oFont, code, out nVCharWidth, out nVCharHeight, out nCharWidth, out nCharHeight);
                            float nSpacing = (nCharHeight * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                            string codeUnicode = oFont.GetUnicode(code);

                            oCommand.AddChar(new PDFTextCharVertical(oCommand, new CharCodeInfo(codeUnicode[0], code), nCharWidth, nSpacing, 0, nVCharWidth, nVCharHeight));
                            // don't translate width only height (vertical)
                            pTextState.TextTranslate(0, nSpacing * pTextState.FontSize);

                            TrackChar(ptrIndex, code, pTextState.Render);
                        }

                        break;
                    }
                case PDFFont.FontByteStyleEnu.Two:
                    {
                        if ((dataLength % 2) == 1)
                        {
                            dataLength--;
                        }

                        for (int i = 0; i < dataLength; i += 2)
                        {
                            int code = (data[i] * 256) + data[i + 1];
                            float nCharWidth, nCharHeight, nVCharWidth, nVCharHeight;
                            PDFContent.GetVerticalCharacterMetrics(oFont, code, out nVCharWidth, out nVCharHeight, out nCharWidth, out nCharHeight);
                            float nSpacing = (nCharHeight * pTextState.FontSize + pTextState.CharSpace) / pTextState.FontSize;
                            string codeUnicode = oFont.GetUnicode(code);

                            oCommand.AddChar(new PDFTextCharVertical(oCommand, new CharCodeInfo(codeUnicode[0], code), nCharWidth, nSpacing, 0, nVCharWidth, nVCharHeight));
                            pTextState.TextTranslate(0, nSpacing * pTextState.FontSize);

                            TrackChar(ptrIndex, code, pTextState.Render);
                        }

                        break;
                    }
                case PDFFont.FontByteStyleEnu.Variable:
                    {
                        int i = 0;
                        int nByteLength = 1;
                        int code = 0;

                        for (; i < dataLength; i++)
                        {
                            if (nByteLength == 1)
                            {
                                code = data[i];
                            }
                            else
                            {
                                code = (code << 8) + data[i];
                            }

                            // test if byte code is valid.
                            if (pTextState.PDFFont.TestVariableByteCode(code, nByteLength))
                            {
                                // if we have a valid code then we want to start reading from the next byte to test if we have another valid code.
                                float nPadding = 0;
                                if (nByteLength == 1 && code == 32)
                                {
                                    nPadding = pTextState.WordSpace;
                                }
                                float nCharWidth, nCharHeight, nVCharWidth, nVCharHeight;

                                PDFContent.GetVerticalCharacterMetrics(oFont, code, out nVCharWidth, out nVCharHeight, out nCharWidth, out nCharHeight);
                                float nSpacing = (nCharHeight * pTextState.FontSize + pTextState.CharSpace + nPadding) / pTextState.FontSize;
                                string codeUnicode = oFont.GetUnicode(code);

                                oCommand.AddChar(new PDFTextCharVertical(oCommand, new CharCodeInfo(codeUnicode[0], code), nCharWidth, nSpacing, 0, nVCharWidth, nVCharHeight));
                                pTextState.TextTranslate(0, nSpacing * pTextState.FontSize);

                                nByteLength = 1;

                                TrackChar(ptrIndex, code, pTextState.Render);
                            }
                            else
                            {
                                // try to start testing from next byte...
                                nByteLength = nByteLength + 1;
                            }
                        }

                        break;
                    }
            }

            PushCommand(oCommand);

            return oCommand;
        }

        /// <summary>
        /// Every listed group must be on for the content to count as visible; an empty list gives
        /// true. The flag governs every PushCommand call until the next update.
        /// </summary>
        internal void UpdateOptionalContentFlag(List<IOCGroup> pOptionalContentList)
        {
            bool oc = true;
            foreach (IOCGroup group in pOptionalContentList)
            {
                oc &= group.On;
            }
            m_bOCFlag = oc;
        }

        internal void PushCommand(APDFTextCommand pCommand)
        {

            // Checking OptionalContent for on/off. Commands in hidden content are not built.

            if (!m_bOCFlag)
            {
                return;
            }

            // Hidden commands are dropped before RebuildCommand, so they never link into the chain
            // or advance the old-command cursor. RebuildCommand runs before the start and end
            // points are read for the crop box test and the layout analysis.
            pCommand.RebuildCommand(true);

            bool inBounds = true;

            if (m_oPage != null)
            {
                BBRectangleF cropBox = m_oPage.CropBox;
                // A command counts as on the page if either its start or its end point lies inside
                // the crop box. A command with both ends outside is never linked into the chain,
                // never becomes the last command and never marks the previous command.
                inBounds = cropBox.Contains(pCommand.StartPoint) || cropBox.Contains(pCommand.EndPoint);
            }

            // Layout against the previous in-bounds command: a rotation differing by more than
            // 0.003 or another writing mode ends the previous line; otherwise the vertical offset
            // and the gap decide between line end, phantom space and section end.
            if (m_oLastCommand != null && inBounds)
            {

                if (inBounds && BBMath.Equals(m_oLastCommand.Rotation, pCommand.Rotation, 0.003f)
                    && m_oLastCommand.FontItem.WritingMode == pCommand.FontItem.WritingMode)
                {
                    float heightDif; // Vertical position difference
                    float charSpace = 0.0f; // Horizontal position difference

                    float normHeight;   // Fixed Height

                    // For unrotated horizontal text the offset is the difference of the start y
                    // values and the gap is the new start x minus the previous end x, e.g. end x
                    // 100 and start x 103 give a gap of 3. For vertical text only the x offset is
                    // measured and the gap stays 0.
                    if (BBMath.Equals(pCommand.Rotation, 0f))
                    {
                        // Non-rotated text, skip math and look straight at both points (Bug#15662)
                        if (pCommand.FontItem.WritingMode == WritingModeEnum.Horizontal)
                        {
                            heightDif = Math.Abs(m_oLastCommand.StartPoint.Y - pCommand.StartPoint.Y);
                            charSpace = pCommand.StartPoint.X - m_oLastCommand.EndPoint.X;
                        }
                        else
                        {
                            heightDif = Math.Abs(m_oLastCommand.StartPoint.X - pCommand.StartPoint.X);
                        }
                    }
                    else
                    {
                        // Rotated text, use complex math
                        double radRot = pCommand.Rotation * Math.PI / 180d;
                        // Rotated text projects both points onto the rotation direction, so the
                        // gap is measured along the baseline, and the offset is the distance
                        // between the two baselines.
                        float cosRot = (float)(Math.Cos(radRot));
                        float sinRot = (float)(Math.Sin(radRot));

                        float lastEndPointXRot = m_oLastCommand.EndPoint.X * cosRot + m_oLastCommand.EndPoint.Y * sinRot;
                        charSpace = pCommand.StartPoint.X * cosRot + pCommand.StartPoint.Y * sinRot - lastEndPointXRot;
                        heightDif = GraphicUtil.DistanceBetweenParallelLines(m_oLastCommand.StartPoint, pCommand.StartPoint, pCommand.EndPoint);
                    }

                    normHeight = pCommand.GetCommandHeight();

                    // An offset above half the command height ends the previous line, e.g. start y
                    // 700 then 686 with height 12 gives 14, which is more than 6.
                    if (heightDif > (normHeight / 2f))
                    {
                        m_oLastCommand.EndOfLine = true;
                    }
                    else
                    {
                        // The gap threshold comes from the previous command's space width: the
                        // factor is 0.5, or 0.25 when that width exceeds 0.5, and the width is
                        // then scaled by the new command's text scale when positive. E.g. width
                        // 0.3 and scale 10 give factor 0.5 and width 3, so a gap above 1.5 marks a
                        // phantom space.
                        float nSpaceWidth = m_oLastCommand.GetSpaceWidth(0.25f);
                        float nTextScale = GraphicUtil.GetScale(pCommand.TextRenderMatrix);
                        float correction = 0.5f; // 50%
                        if (nSpaceWidth > 0.5f)
                        {
                            correction = 0.25f; // 25%
                        }

                        if (nTextScale > 0)
                        {
                            nSpaceWidth *= nTextScale;
                        }

                        if (charSpace > 0)
                        {
                            if (charSpace > (nSpaceWidth * correction))
                            {
                                // The phantom space goes on the last character of the previous
                                // command, and only when neither side of the gap is already a
                                // space character.
                                if ((m_oLastCommand.Chars.Count > 0) && (m_oLastCommand.Last.Unicode != " ") && (pCommand.Chars.Count > 0) && (pCommand.Chars[0].Unicode != " "))
                                {
                                    m_oLastCommand.Last.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
                                }
                            }
                        }
                        else // charSpace negative
                        {
                            // Check for right to left text, equivalent of an EndOfLine.
                            if ((-charSpace) > (nSpaceWidth * correction * 10f))
                            {
                                // A backward jump larger than ten times the threshold, e.g. more
                                // than 15 with the 1.5 threshold above, is treated as a line end.
                                m_oLastCommand.EndOfLine = true;
                            }
                        }

                        if (!m_oLastCommand.EndOfLine)
                        {
                            // test for end of section
                            if (Math.Abs(charSpace) > (nSpaceWidth * 2.0f))
                            {
                                // Without a line end, a gap above twice the space width, e.g. 6 in
                                // the example, or an offset above a tenth of the height ends a
                                // section instead.
                                m_oLastCommand.EndOfSection = true;
                            }
                            else if (heightDif > (normHeight / 10f))
                            {
                                m_oLastCommand.EndOfSection = true;
                            }
                        }
                    }
                }
                else
                {
                    m_oLastCommand.EndOfLine = true;
                }
            }

            // Only in-bounds commands join the chain: the first becomes m_oFirstCommand and later
            // ones are linked after m_oLastCommand.
            if (inBounds)
            {
                if (m_oFirstCommand == null)
                {
                    m_oFirstCommand = pCommand;
                }
                else if (m_oLastCommand != null)
                {
                    m_oLastCommand.Next = pCommand;
                    pCommand.Previous = m_oLastCommand;
                }

                m_oLastCommand = pCommand;

                // Setup our mapping from the old character to the new character, assuming we have several commands in a row that match
                // up (we break when we can't match one up).
                if (m_oLastOldCommand != null)
                {
                    // The old command at the cursor is paired with this command and mapped
                    // character by character when the counts match and every Char is equal; one
                    // mismatch removes all entries for that old command. The cursor advances one
                    // command per in-bounds push whether or not they matched, so pairs stay
                    // aligned only while both chains keep the same command order.
                    if (m_oLastOldCommand.Chars.Count == m_oLastCommand.Chars.Count)
                    {
                        bool bDidMatch = true;

                        for (int i = 0; i < m_oLastOldCommand.Chars.Count; i++)
                        {
                            PDFTextChar oldChar = m_oLastOldCommand.Chars[i];
                            PDFTextChar charNew = m_oLastCommand.Chars[i];

                            if (oldChar.Char == charNew.Char)
                            {
                                m_oCharMapFromOld[oldChar] = charNew;
                            }
                            else
                            {
                                bDidMatch = false;
                                break;
                            }
                        }

                        if (!bDidMatch)
                        {
                            for (int i = 0; i < m_oLastOldCommand.Chars.Count; i++)
                            {
                                PDFTextChar oldChar = m_oLastOldCommand.Chars[i];

                                m_oCharMapFromOld.Remove(oldChar);
                            }
                        }
                    }

                    m_oLastOldCommand = m_oLastOldCommand.Next;
                }
            }
        }

        internal bool Parse(PDFContentStream stream)
        {
            // ParseText receives this object to build into and runs without a cancellation token.
            PDFContentParse oParse = new PDFContentParse(stream);
            return oParse.ParseText(this, CancellationToken.None);
        }

        internal void Finish()
        {
            // Links the last character of each non-empty command to the first character of the
            // next non-empty one, skipping empty commands, so First and Next walk the whole page
            // text. Run it after the last command is pushed and before any character walk that
            // crosses commands.
            for (APDFTextCommand c = m_oFirstCommand; c != null; c = c.Next)
            {
                if (c.Chars.Count > 0)
                {
                    APDFTextCommand oPrev = c.Previous;
                    while (oPrev != null && oPrev.Chars.Count == 0)
                    {
                        oPrev = oPrev.Previous;
                    }

                    if (oPrev != null)
                    {
                        // Have some characters, they are in PREV->CHARS
                        PDFTextChar pBase = c.Chars[0];
                        PDFTextChar pPrev = oPrev.Chars[oPrev.Chars.Count - 1];
                        pBase.Previous = pPrev;
                        pPrev.Next = pBase;
                    }

                }
            }

            // The final character is flagged as end of line, which ends the last word for
            // LoadHyperlinks' delimiter test.
            PDFTextChar pLastChar = Last;
            if (pLastChar != null)
            {
                pLastChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
            }
        }

        #region Search

        /// <summary>
        /// Plain substring test, optionally lowercased on both sides. For whole words only a space
        /// or the string edge counts as a boundary, and every occurrence is tried: e.g. cat in
        /// concat cat first matches at index 3 after n and fails, then matches at 7 after a space
        /// and ending at the string end, so true. A null source or text gives false.
        /// </summary>
        public static bool StringContains(string pSource, string pText, bool pCaseSensitive, bool pWholeWordOnly)
        {
            if (pSource == null || pText == null) { return false; }
            string testString = pSource;
            string searchString = pText;

            if (!pCaseSensitive)
            {
                testString = testString.ToLower();
                searchString = searchString.ToLower();
            }

            if (pWholeWordOnly == true)
            {
                int searchIndex = 0;
                while (true)
                {
                    int startIndex = testString.IndexOf(searchString, searchIndex);
                    if (startIndex < 0) { break; }

                    bool isStartMatch = true;
                    bool isEndMatch = true;
                    if (startIndex > 0 && testString[startIndex - 1] != ' ') { isStartMatch = false; }

                    int end = startIndex + searchString.Length;
                    if (end < testString.Length && testString[end] != ' ') { isEndMatch = false; }

                    if (isStartMatch && isEndMatch)
                    {
                        return true;
                    }

                    searchIndex = end;
                }

                return false;
            }

            return testString.IndexOf(searchString) > -1;
        }

        public bool Search(List<APDFSearchResult> pResults, string pText, bool pCaseSensitive, bool pWholeWordOnly, bool pSearchPages, bool pSearchComments, bool pSearchFormFields)
        {
            // The search text is normalized once. Page text matching tries every character as a
            // possible start and lets each PDFTextChar.Search consume as much of the text as it
            // matches; comments and form fields are matched as flat strings through
            // StringContains. Returns true only when this call added results to pResults.
            pText = CharCatalog.NormalizeString(pText);

            int nLength = pText.Length;

            int nCount = pResults.Count;

            int searchResult = 0;

            #region Search In Pages

            if (pSearchPages)
            {
                //Parse data for the text selection.
                for (PDFTextChar c = First; (c != null); c = c.Next)
                {
                    int searchIndex = 0;

                    // searchIndex counts how much of pText has been matched from the start
                    // character c.
                    for (PDFTextChar searchChar = c; (searchChar != null); searchChar = searchChar.Next)
                    {
                        //Handle regualr hyphens in the middle or on the end of a striung
                        if (searchChar.IsHyphen && searchChar.IsEOL)
                        {
                            //Skip the hyphen unless the search text has one at this position
                            if ((searchIndex != 0) && (pText[searchIndex] != '-'))
                            {
                                // A hyphen at a line end is stepped over unless the match is at
                                // its start or the search text has a hyphen at that point, so
                                // hyphen matches page text split as hy- and phen.
                                searchChar = searchChar.Next;
                            }
                        }
                        //Handle multi-line selection with trailing whitespace
                        else if (searchChar.IsSpace)
                        {
                            // A run of spaces collapses: searchChar moves to the last space of the
                            // run, which is then matched, so several spaces in the page match a
                            // single space in the text. A run reaching the end of the chain is
                            // left as it is.
                            PDFTextChar next = searchChar.Next;
                            while ((next != null) && next.IsSpace)
                            {
                                next = next.Next;
                            }

                            if (next != null)
                            {

                                searchChar = next.Previous;
                            }

                        }

                        // Match the ellipsis character against '...' in the search text
                        bool foundComponent = false;

                        // An ellipsis character matches three dots in the search text, consumed
                        // directly here, and searchResult is zeroed so the later advance adds
                        // nothing. A search text that ends after one or two dots also matches it.
                        if (searchChar != null && searchChar.Unicode[0] == '\u2026')
                        {
                            foundComponent = true;

                            for (int i = 0; i < 3; i++)
                            {
                                if (searchIndex >= nLength || pText[searchIndex] != '.')
                                {
                                    foundComponent = false;
                                    break;
                                }

                                searchIndex++;
                                if (searchIndex == nLength)
                                {
                                    break;
                                }
                            }

                            // Bug 16256, reset the search result page bottom hotlink text '........'
                            // The first component search check already completed these for us so we
                            // do not need to test them here again and it is a waste of cpu to do so.
                            if (foundComponent)
                            {
                                searchResult = 0;
                            }
                        }

                        // A mismatch, or running off the chain, ends the attempt from c; the outer
                        // loop then tries the next start character.
                        if (!foundComponent && (searchChar == null || !searchChar.Search(pText, searchIndex, out searchResult, pCaseSensitive)))
                        {
                            // stop searching
                            break;
                        }

                        searchIndex += searchResult;
                        // When all of pText is consumed, the result runs from c to searchChar;
                        // with whole words the character before c must be a start boundary and
                        // searchChar an end boundary, or no result is added. Either way this start
                        // is finished.
                        if (nLength == searchIndex)
                        {
                            if (pWholeWordOnly)
                            {
                                PDFTextChar pPrevChar = c.Previous;
                                PDFTextChar pEndChar = searchChar.Next;
                                bool isStartMatch = IsStartChar(pPrevChar);
                                bool isEndMatch = IsEndChar(searchChar);

                                if (!isStartMatch || !isEndMatch)
                                {
                                    break;
                                }

                                pResults.Add(BuildTextSearchResult(c, searchChar));
                                break;
                            }
                            else
                            {
                                pResults.Add(BuildTextSearchResult(c, searchChar));
                                break;
                            }
                        }
                    }

                    if (c == null)
                    {
                        break;
                    }
                }
            }

            #endregion Search In Pages

            #region Search In Comments (Bug#15676 on the web)

            if (pSearchComments)
            {
                m_oPage.Annotations.Load(false, true);

                // Markup annotations match on their contents flattened to one line; author,
                // subject and, where supported, the label are searched too, but not for grouped
                // children. Each matching annotation yields one result.
                foreach (Annotation oAnnot in m_oPage.Annotations.AnnotationsWithRemote)
                {
                    AnnotationMarkup oMarkupAnnot = oAnnot as AnnotationMarkup;
                    if (oMarkupAnnot != null)
                    {
                        //We must be able to search for the contents separately because there are some authors
                        //that also hold false data in the Contents.
                        bool isFound = false;

                        if (oMarkupAnnot.Contents != null)
                        {
                            string normalContent = CharCatalog.NormalizeString(oMarkupAnnot.Contents);
                            string oneLineContent = CharCatalog.MultilineToOneline(normalContent);
                            isFound = StringContains(oneLineContent, pText, pCaseSensitive, pWholeWordOnly);
                        }

                        if (!oMarkupAnnot.IsGroupedChild)
                        {
                            string normalAuthor = CharCatalog.NormalizeString(oMarkupAnnot.Author);
                            string normalSubject = CharCatalog.NormalizeString(oMarkupAnnot.Subject);

                            isFound |= StringContains(normalAuthor, pText, pCaseSensitive, pWholeWordOnly);
                            isFound |= StringContains(normalSubject, pText, pCaseSensitive, pWholeWordOnly);

                            if ((oMarkupAnnot.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label)
                            {
                                string label = oMarkupAnnot.Label;
                                isFound |= StringContains(label, pText, pCaseSensitive, pWholeWordOnly);
                            }
                        }

                        if (isFound)
                        {
                            pResults.Add(new PDFAnnotationResult(m_oPage, oMarkupAnnot, pText, pCaseSensitive));
                        }
                    }
                }
            }

            #endregion Search In Comments (Bug#15676 on the web)

            #region Search In Form Fields (Bug#15761, Bug#15762 on the web)

            if (pSearchFormFields)
            {
                m_oPage.Annotations.Load(false, true);

                // Widget annotations match on their field's search text after normalization; a
                // null value is skipped.
                foreach (Annotation oAnnot in m_oPage.Annotations.AnnotationsWithRemote)
                {
                    AnnotationWidget fieldAnnot = oAnnot as AnnotationWidget;
                    if (fieldAnnot != null)
                    {
                        // We get the "Value" instead of "Contents" because that's what Reader will do
                        string oFieldValue = PDFFormFieldResult.GetSearchText(fieldAnnot.FormField);

                        oFieldValue = CharCatalog.NormalizeString(oFieldValue);

                        if (oFieldValue != null && StringContains(oFieldValue, pText, pCaseSensitive, pWholeWordOnly))
                        {
                            pResults.Add(new PDFFormFieldResult(m_oPage, fieldAnnot, pText, pCaseSensitive));
                        }
                    }
                }
            }

            #endregion Search In Form Fields (Bug#15761, Bug#15762 on the web)

            return (nCount != pResults.Count);
        }

        #endregion Search

        #region PrivateMethods

        private bool IsEndChar(PDFTextChar pChar)
        {
            // A match ends on a word boundary when nothing follows, when the next character is a
            // space, punctuation or a hyphen, or when the last matched character is a phantom
            // space or line end. A period or comma followed by a digit does not count, so
            // searching 3 as a whole word in 3.14 fails.
            PDFTextChar oNext = pChar.Next;

            if (oNext != null)
            {
                if ((oNext.Unicode == ".") || (oNext.Unicode == ","))
                {
                    if ((oNext.Next != null) && (char.IsNumber(oNext.Next.Unicode[0])))
                    {
                        return false;
                    }
                }
            }

            return (oNext == null) || oNext.IsSpace || pChar.IsPhantomSpace || pChar.IsEOL || oNext.IsPunctuation || oNext.IsHyphen;
        }

        private bool IsStartChar(PDFTextChar pChar)
        {
            // Null, meaning the match starts the page text, counts as a start boundary.
            return (pChar == null) || pChar.IsSpace || pChar.IsPhantomSpace || pChar.IsEOL || pChar.IsPunctuation || pChar.IsHyphen;
        }

        private bool IsNullOrSpace(PDFTextChar pChar)
        {
            return (pChar == null) || pChar.IsSpace || pChar.IsPhantomSpace;
        }

        private bool IsNullOrSpaceOrEndOfLine(PDFTextChar pChar)
        {
            return (pChar == null) || pChar.IsSpace || pChar.IsPhantomSpace || pChar.IsEOL;
        }

        /**
         * Given the start and end chars of the selection, builds a text selection result.
         */
        private PDFTextResult BuildTextSearchResult(PDFTextChar startNode, PDFTextChar endNode)
        {
            // Collects the matched characters from startNode through endNode, which must be
            // reachable from startNode by Next, plus context before and after the match for
            // display.
            List<PDFTextChar> oAnsList = new List<PDFTextChar>();
            List<PDFTextChar> oPreList = new List<PDFTextChar>();
            List<PDFTextChar> oPostList = new List<PDFTextChar>();

            for (PDFTextChar node = startNode; node != endNode; node = node.Next)
            {
                oAnsList.Add(node);
            }

            oAnsList.Add(endNode);

            // The characters right beside the match are held aside as separators and only added
            // when some context on that side is collected.
            startNode = startNode.Previous;
            endNode = endNode.Next;

            PDFTextChar aboveSpace = null;

            if (startNode != null)
            {
                aboveSpace = startNode;
                startNode = startNode.Previous;
            }


            //Add chars before the match up to the first whitespace char, at most MAX_CHARS_PER_WORD
            int charCount = 0;
            // The preceding word is gathered backwards, stopping at a space, phantom space,
            // punctuation or a line end that is not a hyphen, or after MAX_CHARS_PER_WORD
            // characters, so a word hyphenated over lines stays together.
            for (; startNode != null && !startNode.IsSpace && !startNode.IsPhantomSpace
                && !startNode.IsPunctuation && (!startNode.IsEOL || startNode.IsHyphen)
                && charCount < MAX_CHARS_PER_WORD; startNode = startNode.Previous, charCount++)
            {
                oPreList.Insert(0, startNode);
            }

            if (oPreList.Count > 0)
            {
                if (aboveSpace != null)
                {
                    oPreList.Add(aboveSpace);
                }
            }

            aboveSpace = null;

            if (endNode != null)
            {
                aboveSpace = endNode;
                endNode = endNode.Next;
            }

            // Search until MAX_WORD_COUNT words have been added
            // Occasionally, massive text comments are indexed, searching to the end causes words to also be added to the end of the list, i.e. why we check charCount.
            // Tests showed (see Bug#15920 for large file in question), MAX_WORD_COUNT = 8 (even with 10) is much more efficient than 35 as originally set.
            charCount = 0;
            // After the match, words are gathered until MAX_WORD_COUNT of them or MAX_WORD_COUNT *
            // MAX_CHARS_PER_WORD characters. A delimiter waits in beginingOfWord and is only added
            // on the next round, so a delimiter that ends the scan is dropped, and delimiters met
            // before any context character do not count as words.
            int wordCounter = 0;
            PDFTextChar beginingOfWord = null;
            while (endNode != null && wordCounter < MAX_WORD_COUNT && charCount < MAX_WORD_COUNT * MAX_CHARS_PER_WORD)
            {
                if (beginingOfWord != null)
                {
                    oPostList.Add(beginingOfWord);
                    beginingOfWord = null;
                    charCount++;
                }

                if ((endNode.IsSpace || endNode.IsPhantomSpace || endNode.IsPunctuation || (endNode.IsEOL && !endNode.IsHyphen)))
                {
                    if (oPostList.Count > 0)
                    {
                        wordCounter++;
                    }
                    beginingOfWord = endNode;
                }
                else
                {
                    oPostList.Add(endNode);
                    charCount++;
                }
                endNode = endNode.Next;
            }


            if (oPostList.Count > 0)
            {
                if (aboveSpace != null)
                {
                    oPostList.Insert(0, aboveSpace);
                }
            }

            return new PDFTextResult(m_oPage, this, oAnsList, oPreList, oPostList);
        }

        #endregion PrivateMethods

        #region IDisposable Members

        /**
         * Cleans up our references (to destroy the links).
         */
        public void Dispose()
        {
            // Only the page and command chain references are dropped; the caches, the hyperlink
            // list and the character map stay until the object itself is collected.
            m_oPage = null;
            m_oFirstCommand = null;
            m_oLastCommand = null;
        }

        #endregion IDisposable Members
    }
}
