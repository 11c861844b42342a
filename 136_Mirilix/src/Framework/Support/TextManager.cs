/*
 * Gives the UI word-level access to the active page's extracted text. It covers a hot word,
 * hit-testing a screen point to a character and its word, hyperlink lookup, selection bounds,
 * selected text and clipboard copy. Every query goes through Core's active document context or
 * canvas and that page's PDFTextData, so results follow whichever page is active at call time.
 * PushHotWord stores a word that HotWord then returns in place of the selection-based word until
 * PopHotWord clears it.
 */
namespace Mirilix.Framework.Support
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Mirilix.Framework.View;
    using Mirilix.Core.Graphics;
    using DradeZa.Fonts.TextData;
    using DradeZa.Fonts.TextData.TextCommand;
    using System.Windows.Forms;
    using DradeZa;
    using DradeZa.Fonts;
    using static Mirilix.Framework.Redline;
    /// <summary>
    /// Handler for Hotword lookups and opening URLs
    /// 
    /// If LazyLoad is enabled, this class will not work until the text has loaded within the document.
    /// 
    /// </summary>
    /// <exclude />
    public class TextManager
    {
        /// <summary>
        /// Word stored by PushHotWord; while it is non-null it overrides the selection-based lookup
        /// in HotWord.
        /// </summary>
        private string pHotWord;
        
        public TextManager()
        {
            this.pHotWord = null;
        }

        public string HotWord
        {
            // Returns the pushed word if one is stored. Otherwise it scans the active page's
            // characters in order and builds the word around the first selected one. Null when no
            // page is active, its text is not loaded, or nothing is selected.
            get
            {
                if (this.pHotWord != null)
                {
                    return this.pHotWord;
                }

                DocumentContext context = Core.ActiveDocumentContext;

                if (context != null)
                {
                    Page page = context.ActivePage;

                    // Both loaded flags are required here, whereas TryGetURL accepts either one.
                    if (page != null && page.Loaded && page.IsTextLoaded)
                    {
                        PDFTextData pTDA = page.TextData;

                        if (pTDA != null)
                        {
                            for (PDFTextChar ptc = pTDA.First; ptc != null; ptc = ptc.Next)
                            {
                                if (ptc.Selected)
                                {
                                    List<PDFTextChar> wordSet = pTDA.GetWord(ptc);

                                    // A selected character with no word ends the scan with null
                                    // rather than trying later selected characters.
                                    if (wordSet == null)
                                    {
                                        break;
                                    }

                                    StringBuilder sbTest = new StringBuilder();

                                    foreach (PDFTextChar charWord in wordSet)
                                    {
                                        sbTest.Append(charWord.Unicode);
                                    }

                                    return RemovePunctuation(sbTest.ToString());
                                }
                            }
                        }
                    }
                }

                return null;
            }
        }

        public string PushHotWord(BBPoint pPoint)
        {
            // Cleared first so a point that hits no word leaves no stale word from an earlier
            // push.
            this.pHotWord = null;
            // Rounded because the hit-test takes an integer BBPoint.
            List<PDFTextChar> wordSet = GetWordFromPoint(BBPoint.Round(pPoint));

            if (wordSet != null)
            {
                StringBuilder sbTest = new StringBuilder();

                foreach (PDFTextChar pTC in wordSet)
                {
                    sbTest.Append(pTC.Unicode);
                }

                this.pHotWord = RemovePunctuation(sbTest.ToString());
            }

            // The display is redrawn on every push, hit or miss, so it reflects the new hot-word
            // state.
            Core.RefreshDisplay();

            return this.pHotWord;
        }

        public void PopHotWord()
        {
            this.pHotWord = null;
            Core.RefreshDisplay();
        }

        /// <summary>
        /// Returns false without any lookup when hyperlink detection is turned off in preferences.
        /// Otherwise it maps the screen point into PDF space and asks the active page's text data
        /// for a link there.
        /// </summary>
        public bool TryGetURL(BBPointF pPoint, out string pURL)
        {
            pURL = null;

            if (!DradeZa.APreferences.Keg.FindHyperlinksInPDF)
            {
                return false;
            }
            
            DocumentCanvas context = Core.ActiveDocumentCanvas;
            PDFTextData pTDA = null;

            Mirilix.Framework.View.DocumentContext docContext = context.DocumentContext;
            if (docContext != null)
            {
                Page page = docContext.ActivePage;
                if (page != null)
                {
                    // Text data is used when either the text or the page has loaded.
                    if (page.IsTextLoaded || page.Loaded)
                    {
                        pTDA = page.TextData;
                    }
                }
            }

            return pTDA != null && pTDA.TryFindHyperlink(context.ScreenToPDF(pPoint), out pURL);
        }

        public List<PDFTextChar> GetWordFromPoint(BBPoint pLocation)
        {
            PDFTextData pTDA = null;
            DocumentContext documentContext = Core.ActiveDocumentContext;

            if (documentContext != null)
            {
                Page page = documentContext.ActivePage;
                
                if (page != null)
                {
                    pTDA = page.TextData;
                }
            }

            if (pTDA != null)
            {
                bool onLastChar;
                // Only the character matters here; the last-character flag is discarded.
                PDFTextChar ptc = FindCharAtLocation(pLocation, out onLastChar);

                if (ptc != null)
                {
                    return pTDA.GetWord(ptc);
                }
            }

            return null;
        }

        /// <summary>
        /// Hit-tests in two passes over the page's text commands. The first pass returns the first
        /// command that contains the probe point exactly. Failing that, the second pass picks the
        /// nearest command and asks it for a character. The screen point is shifted 8 units down
        /// before conversion; horizontally written commands in the second pass use a probe shifted
        /// 8 units right instead.
        /// </summary>
        internal PDFTextChar FindCharAtLocation(BBPoint pLocation, out bool pOnLastChar)
        {
            pOnLastChar = false;

            DocumentCanvas context = Core.ActiveDocumentCanvas;
            BBPointF pPoint = context.ScreenToPDF(new BBPointF(pLocation.X, pLocation.Y + 8));
            
            if (context.DocumentContext != null)
            {
                PDFTextData pTDA = context.DocumentContext.ActivePage.TextData;

                if (pTDA != null)
                {
                    for (APDFTextCommand pTC = pTDA.FirstCommand; pTC != null; pTC = pTC.Next)
                    {
                        bool onLastChar;
						PDFTextChar pTCD = pTC.FindChar(pPoint, false, out onLastChar);

                        if (pTCD != null)
                        {
                            pOnLastChar = onLastChar;
                            return pTCD;
                        }
                    }


					// Nearest-command search. A command reporting filter true replaces an
					// unfiltered best regardless of distance. With equal filter state the smaller
					// distance wins. A filtered best farther than 36 gives way to an unfiltered
					// command closer than 36. Example: a filtered best at 50 and an unfiltered
					// command at 20 yields the unfiltered one; a later filtered command at 100
					// then takes over again through the first branch.
					float pMinDistSquared = float.MaxValue;
					APDFTextCommand pMinCommand = null;
					bool pMinFilter = false;

                    for (APDFTextCommand pTC = pTDA.FirstCommand; pTC != null; pTC = pTC.Next)
                    {
                        WritingModeEnum pWriteMode = pTC.WritingMode;
                        BBPointF pLeft = (pWriteMode == WritingModeEnum.Vertical) ? pPoint : context.ScreenToPDF(new BBPointF(pLocation.X + 8, pLocation.Y));
                        bool filter;
                        float dist = pTC.GetDistanceFromPoint(pLeft, out filter);
                        if (filter && !pMinFilter)
                        {
                            pMinFilter = true;
                            pMinDistSquared = dist;
                            pMinCommand = pTC;
                        }
                        else if (dist < pMinDistSquared && pMinFilter == filter)
                        {
                            pMinDistSquared = dist;
                            pMinCommand = pTC;
                        }
                        else if (pMinFilter && dist < 36 && pMinDistSquared > 36 /* 0.5" as a pt */)
                        {
                            pMinFilter = false;
                            pMinDistSquared = dist;
                            pMinCommand = pTC;
                        }
                    }
                    
                    if (pMinCommand != null)
                    {
                        WritingModeEnum pWriteMode = pMinCommand.WritingMode;
                        // The probe is recomputed for the chosen command's writing mode, matching
                        // the point its distance was measured from.
                        BBPointF pLeft = (pWriteMode == WritingModeEnum.Vertical) ? pPoint : context.ScreenToPDF(new BBPointF(pLocation.X + 8, pLocation.Y));
                        bool onLastChar;
                        PDFTextChar pTCD = pMinCommand.FindChar( pLeft, true, out onLastChar);

                        if (pTCD != null)
                        {
                            pOnLastChar = onLastChar;
                            return pTCD;
                        }
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Returns one bounding rectangle per selection metric on the active page; the list is
        /// empty when there is no context, page or text data.
        /// </summary>
        public List<BBRectangleF> GetSelectedTextRectangles()
        {
            List<BBRectangleF> textRectangles = new List<BBRectangleF>();

            DocumentContext context = Core.ActiveDocumentContext;
            if (context == null)
            {
                return textRectangles;
            }

            Page page = context.ActivePage;
            PDFTextData pTDA = page != null ? page.TextData : null;

            if (pTDA != null)
            {
                List<PDFTextSelectionMetric> pPATHS = pTDA.GetSelectedTextMetrics();

                foreach (PDFTextSelectionMetric pPhrase in pPATHS)
                {
                    textRectangles.Add(pPhrase.GetPath().GetBounds());
                }
            }

            return textRectangles;
        }

        /// <summary>
        /// Trims whitespace, drops every character below 0x20, then removes at most one punctuation
        /// character from each end. Example: "  (hello), " trims to "(hello),", loses the leading
        /// parenthesis and the trailing comma, and returns "hello)". Null or empty input comes back
        /// unchanged.
        /// </summary>
        internal static string RemovePunctuation(string pText)
        {
            if (pText != null && pText.Length > 0)
            {
                pText = pText.Trim();
                StringBuilder finalText = new StringBuilder();

                foreach (char ch in pText)
                {
                    if (ch >= 0x20)
                    {
                        finalText.Append(ch);
                    }                       
                }

                pText = finalText.ToString();

                if (pText.Length > 0 && char.IsPunctuation(pText[0]))
                {
                    pText = pText.Remove(0, 1);
                }
                if (pText.Length > 0 && char.IsPunctuation(pText[pText.Length - 1]))
                {
                    pText = pText.Remove(pText.Length - 1, 1);
                }
            }

            return pText;
        }

        /// <summary>
        /// When SelectedText is null nothing is placed on the clipboard.
        /// </summary>
        public void CopyText()
        {
            string text = this.SelectedText;
            if (text != null)
            {
                Clipboard.SetData(DataFormats.Text, text);
            }
        }

        /// <summary>
        /// False when no document context or active page exists.
        /// </summary>
        public bool IsTextSelected()
        {
            DocumentContext context = Core.ActiveDocumentContext;
            if (context != null)
            {
                Page page = context.ActivePage;
                if (page != null)
                {
                    return page.IsTextSelected;
                }
            }

            return false;
        }

        public string SelectedText
        {
            // Returns null early when the active page reports no selection, so GetSelectedText is
            // only called when something is selected.
            get
            {
                PDFTextData pTDA = null;

                DocumentContext context = Core.ActiveDocumentContext;
                if (context != null)
                {
                    Page page = context.ActivePage;
                    if (page != null)
                    {
                        if (!page.IsTextSelected) return null;
                        pTDA = page.TextData;
                    }
                }

                if (pTDA != null)
                {
                    return pTDA.GetSelectedText();
                }

                return null;
            }
        }
    }
}
