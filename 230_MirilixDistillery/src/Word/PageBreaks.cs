using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SelviDex;
using Aspose.Words;
using Mirilix.DistilleryMS;

namespace Mirilix.Distillery.Word
{
    /// <summary>
    /// Re-inserts the source's page breaks, recorded as bookmarks, then narrows fonts until the
    /// page count does not exceed the source's. Every paragraph it edits is recorded for reverting.
    /// </summary>
    public class PageBreaks
    {
        /// <summary>
        /// Each entry holds [0] the edited paragraph and [1] a clone taken before editing, or null
        /// when only PageBreakBefore was set.
        /// </summary>
        private List<Paragraph[]> _paragraphBackups;

        public PageBreaks()
        {
            _paragraphBackups = new List<Paragraph[]>();
        }

        public void AdjustAsposePagesToFitWordDoc(Document pDoc, ConversionSettings pSettings)
        {
            // dont bother to adjust if we are preserving the size of the doc instead of the PDF
            if (pSettings?.PageSetup is null || pSettings?.PageSetup?.PageSetupType != pbPageSetupTypeEnu.pbNativePageSetup)
            {
                return;
            }

            // This is the source's page count, the target for the fitting loop.
            var wordDocPageCount = pSettings.PageSetup.GetInt("WordDocPageCount");
            // if we dont have a valid number of pages, then there's nothing for us to do.
            if (wordDocPageCount <= 0)
            {
                return;
            }
             
            var currentFontChanger = new FontChanger() { WidthScalingPercent = 100 };
            // put page break adjustment code in a try-catch
            // because we want to return to finsih all the normal operations after this.
            try
            {
                SetPageBreaksFromWordDoc(pDoc, pSettings);
                // Each pass rescales every font and lays out the whole document again before
                // PageCount is read.
                while (pDoc.PageCount > wordDocPageCount && currentFontChanger.WidthScalingPercent >= 80)
                {
                    // width is decremented by 1% each time we fit the headers into a PDF page, as we want a consistent 
                    // max 20% width reduction.
                    currentFontChanger.WidthScalingPercent -= 1;
                    pDoc.Accept(currentFontChanger);
                    // update document so it can calculate new page count 
                    pDoc.UpdatePageLayout();
                    pDoc.UpdateWordCount();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; the finally block still checks the page count and
                // reverts.
                PushbuttonPub.log.Debug("PageBreaks.AdjustFontWidthToFitWordDocPages()", "Error: " + e.Message);
            }
            finally
            {
                // Nothing is reverted when the document fits; both the breaks and the scaling are
                // kept.
                if (pDoc.PageCount > wordDocPageCount)
                {
                    // At this point the document did not fit no matter how much width we used for the header,
                    // so we are going to reset the document back to its original state.
                    if (currentFontChanger.WidthScalingPercent < 100)
                    {
                        currentFontChanger.WidthScalingPercent = 100;
                        pDoc.Accept(currentFontChanger);
                    }
                    foreach (Paragraph[] paragraphs in _paragraphBackups)
                    {
                        // A null clone means only PageBreakBefore was set, so clearing it undoes
                        // the edit.
                        if (paragraphs[1] == null)
                        {
                            paragraphs[0].ParagraphFormat.PageBreakBefore = false;
                        }
                        else
                        {
                            if (paragraphs[0].ParentNode != null)
                            {
                                paragraphs[0].ParentNode.InsertAfter(paragraphs[1], paragraphs[0]);
                                paragraphs[0].Remove();
                            }
                            paragraphs[0] = paragraphs[1];
                        }
                    }
                    pDoc.UpdatePageLayout();
                    pDoc.UpdateWordCount();
                }
            }  
        }

        /// <summary>
        /// The rest of a matching bookmark's name is the break position. 0 puts the break before
        /// the (first visible) paragraph; N &gt; 0 puts it after N characters of the paragraph's
        /// runs.
        /// </summary>
        private void SetPageBreaksFromWordDoc(Document pDoc, ConversionSettings pSettings)
        {
            string bookMarkPrefix = pSettings.PageSetup.GetString("BookMarkNamePrefix");
            //If we don't have a bookmark prefix, return. 
            if (string.IsNullOrEmpty(bookMarkPrefix))
            {
                return;
            }
            
            // At this point, loop through the bookmarks in the Word doc. Any bookmark with the proper structure found in the document 
            // will involve a page or section break. Here we go through each bookmark, see if it is valid, and then place 
            // PageBreakBefore, or ControlChar.PageBreak, or ControlChar.SectionBreakNewPage before that bookmark depending on what
            // the Word doc requires.

            for (int i = pDoc.Range.Bookmarks.Count - 1; i >= 0; i--)
            {
                var bookmark = pDoc.Range.Bookmarks[i];
                // The prefix is a regex pattern. A name made of the matched prefix followed by 120
                // yields charPos 120.
                Match bookMarkPrefixMatch = Regex.Match(bookmark.Name, bookMarkPrefix);
                if (bookMarkPrefixMatch.Success)
                {
                    // Recorded before any edit, so the catch can locate the backup this bookmark
                    // added.
                    int currentBookMarkCount = _paragraphBackups.Count;
                    try
                    {
                        Paragraph parentParagraph = bookmark.BookmarkStart?.ParentNode as Paragraph;
                        string pageBreak = bookmark.Name.Substring(bookMarkPrefixMatch.Value.Length);
                       
                        // Because ASpose creates a new  PageBreak(s) when a user saves it as a PDF version, we have to 
                        // adjust our PageBreaks inorder to include the extra pageBreaks. The following code will 
                        // Remove the bookmarks we added and add a pageBrea. 

                        bookmark.Remove();
                        if (parentParagraph != null && int.TryParse(pageBreak, out int charPos))
                        {
                            // PageBreak position of zero always indicates that we need a pagebreak before a whole paragraph. 
                            // means that we set PageBreakBefore to the paragraph, and not rearange the runs within it.
                            if (charPos == 0)
                            {
                                // get the paragraph associated with charPos of zero
                                Paragraph prevParagraph = parentParagraph;
                                parentParagraph = null;
                                // unforunately paragraphs that hold bookmarks may be empty paragraphs
                                // that don't have any visible content just formatting characters.
                                // Word-2-PDF will choose to include them on the PDF page or otherwise
                                // So we have to walk through them until /there/ is visible content. 
                                while (prevParagraph != null && prevParagraph.ParagraphBreakFont.Hidden)
                                {
                                    // Skips non-paragraph siblings such as tables. If no paragraph
                                    // follows, prevParagraph becomes null and no break is set.
                                    var nextNode = (Node)prevParagraph;
                                    while (nextNode != null)
                                    {
                                        if (nextNode.NextSibling is Paragraph)
                                        {
                                            break;
                                        }
                                        nextNode = nextNode.NextSibling;
                                    }
                                    prevParagraph = (Paragraph)nextNode?.NextSibling;
                                }
                                // sometimes the paragraph already has the page break, in that case leave it alone
                                if (prevParagraph != null && !prevParagraph.ParagraphFormat.PageBreakBefore)
                                {
                                    parentParagraph = prevParagraph;
                                    // No clone is needed, because reverting only clears
                                    // PageBreakBefore.
                                    _paragraphBackups.Add(new Paragraph[2] { parentParagraph, null });
                                    parentParagraph.ParagraphFormat.PageBreakBefore = true;
                                }
                            }
                            else
                            {
                                // need to back up this paragraph for later on if it turns out we need to revert.
                                _paragraphBackups.Add(new Paragraph[2]
                                {
                                    parentParagraph, (Paragraph)parentParagraph.Clone(true)
                                });
                                // because the page-breaks are the position within the character in paragraph, we
                                // need to track how many runs we encounter and add to the `pos` value 
                                for (int j = parentParagraph.Runs.Count, runNum = 0; runNum < j; runNum++)
                                {
                                    // Adjust the paragraph property here. 
                                    Run paraRun = parentParagraph.Runs[runNum];
                                    int currentTextLength = paraRun.Text.Length;
                                    // charPos is reduced by each run's length until it falls
                                    // inside a run. Runs of 10 and 30 with charPos 25 split the
                                    // second run at 15; charPos equal to a run's length splits
                                    // that run at its end.
                                    if (currentTextLength < charPos)
                                    {
                                        charPos -= currentTextLength;
                                    }
                                    else
                                    {
                                        var breakRun = (Run)paraRun.Clone(true);
                                        // In this branch we are at a location within the paragraph that needs a page/section
                                        // to satisfy the Word doc's inclusion of a section break. 

                                        // we're at the "correct" split point, so we just need to insert a PageBreak char
                                        // before the remaining part of the text in this run. We assume there's already
                                        // a ColumnBreak char there that's not visible, and I can't get the Aspose.Words
                                        // object model to "see" it without this special case. 
                                        if (charPos == 0)
                                        {
                                            parentParagraph.Runs.Insert(runNum, breakRun);
                                            parentParagraph.Runs[runNum].Text = ControlChar.PageBreak;
                                            break;
                                        }

                                        // Otherwise we are cleaving one word into two across the correct overflow point 
                                        // of the Word Doc, so we need to create a clone of this run containing the part 
                                        // of the text that will fit on the previous page, then have the rest of the text
                                        // continue on the next page.
                                        var readText = paraRun.Text;
                                        // This run keeps the head; the clone gets the tail, and a
                                        // PageBreak run goes between them.
                                        paraRun.Text = readText.Substring(0, charPos);
                                        // In case we didn't really split a word the first text might be a single
                                        // ControlChar, and we need to ignore it (since we assume there's already
                                        // a hidden ControlChar there. the hidden controlChar probably gets rendered
                                        // fine, but this avoids putting two ToList what's printed, which may be the
                                        // root cause of this bug).
                                        if (paraRun.Text.Equals(ControlChar.ColumnBreak))
                                        {
                                            runNum--;
                                        }
                                        else if (runNum < j - 1)
                                        {
                                            parentParagraph.Runs.Insert(runNum + 1, breakRun);
                                        }
                                        else
                                        {
                                            parentParagraph.Runs.Add(breakRun);
                                        }
                                        parentParagraph.Runs[runNum + 1].Text = readText.Substring(charPos);
                                        // we have to clone the paraRun again because we need this paragraph clone
                                        // to maintain their reference count, and readText can be null at this point in ASpose
                                        var breakRunToPrint = (Run)paraRun.Clone(true);
                                        // Inserted at the tail's position, pushing the tail one
                                        // on, so the order is head, PageBreak, tail.
                                        parentParagraph.Runs.Insert(runNum + 1, breakRunToPrint);
                                        parentParagraph.Runs[runNum + 1].Text = ControlChar.PageBreak;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        PushbuttonPub.log.Debug("PageBreaks.SetPageBreaksFromWordDoc()", "Error: " + e.Message);
                        // not very likely that two bookmarks are in the same run, but somehow this bookmark was not able
                        // to add or edit its pageBreaks. Ensure that no extra PageBreaks are left over with the backup.
                        if (currentBookMarkCount < _paragraphBackups.Count)
                        {
                            var backup = _paragraphBackups[currentBookMarkCount];
                            if (backup[1] != null)
                            {
                                backup[0].RemoveAllChildren();
                                foreach (Node child in backup[1].GetChildNodes(NodeType.Any, false))
                                {
                                    backup[0].AppendChild(child.Clone(true));
                                }
                            }
                        }
                    }
                }
            }
            // update layout and page counts now.
            pDoc.UpdatePageLayout();
            pDoc.UpdateWordCount();
        }
    }
}
