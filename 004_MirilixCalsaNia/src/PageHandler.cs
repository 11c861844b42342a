/*
 * Models the pages of a Word document as numbered pages grouped by document section, and
 * translates between user page ranges, page names of the form "Page N Sec M" and per-section plot
 * ranges. BuildSections must run first: it walks the Word sections through interop, works out each
 * section's first and last page, and fills the section and page lists that the other members read.
 * GetSheetNames turns comma-separated range text into page names, SetPagesToPlot marks named
 * pages, and each Section folds its marked pages into a Range whose text lists runs as pAsX-pBsY.
 * A page shared by two sections, where the later one starts continuously on the same page, is
 * stored once and held by both.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;

using SelviDex;

namespace Mirilix.CalsaNia
{
    /// <summary>
    /// Sections and pages are rebuilt from scratch by each BuildSections call; before the first
    /// call both lists are empty and the lookups find nothing.
    /// </summary>
    internal class PageHandler
    {
        #region Constants
        private const string CLASS_NAME = "PbOutlook.PageHandler.";
        #endregion

        #region Member Variables
        /// <summary>
        /// Wrapped document; its WordDoc is the interop document used for section and page queries.
        /// </summary>
        private OutlookNativeDoc m_oNativeDoc;
        /// <summary>
        /// One Section per Word section, at list position Index - 1; SetPagesToPlot and AddSection
        /// index into it by that rule.
        /// </summary>
        private ArrayList m_oSections;
        /// <summary>
        /// Every distinct page in the order added; a page shared by two sections appears once, so
        /// this is the sheet list.
        /// </summary>
        private ArrayList m_oPages;
        #endregion

        #region Properties
        public int SheetCount
        {
            get { return m_oPages.Count; }
        }
        #endregion

        #region Constructor
        public PageHandler(OutlookNativeDoc pNativeDoc)
        {
            m_oNativeDoc = pNativeDoc;
            m_oSections = new ArrayList();
            m_oPages = new ArrayList();
        }
        #endregion

        #region Public Methods

        #region GetSheetNames
        /// <summary>
        /// Names come from Page.Name, in m_oPages order.
        /// </summary>
        public string[] GetAllSheetNames()
        {
            ArrayList oNames = new ArrayList();
            for (int i = 0; i < this.SheetCount; i++)
            {
                oNames.Add(this.GetSheetName(i));
            }
            return (string[])oNames.ToArray(typeof(string));
        }
        /// <summary>
        /// Parses a comma-separated list whose items are one page or a from-to pair, each page
        /// being a plain number or a token pNsM for page N of section M, and returns the matching
        /// page names. Input is lowercased first, so P2S1 also works. Any unparsable number, or a
        /// null pRange, ends in the catch and gives null.
        /// </summary>
        public string[] GetSheetNames(string pRange, bool pConvertPageNumbers)
        {
            try
            {
                ArrayList oNames = new ArrayList();
                string[] oRanges = pRange.ToLower().Split(',');
                foreach (string oRange in oRanges)
                {
                    // A piece with more than one dash splits into three or more parts and matches
                    // neither branch, so it adds nothing.
                    string[] oInps = oRange.Split('-');
                    if (oInps.Length == 1) // Independant Range
                    {
                        string oRel = oInps[0].Trim();
                        if (pConvertPageNumbers)
                        {
                            // Only plain numbers are converted; AbsoluteToRelativePage returns a
                            // pNsM token or other non-numeric text unchanged.
                            oRel = AbsoluteToRelativePage(oRel);
                        }
                        int iPagei = oRel.IndexOf("p");
                        int iSeci = oRel.IndexOf("s");
                        // The token needs a p before an s; for "p2s1" the page is the text between
                        // them, 2, and the section is what follows s, 1.
                        if (iPagei >= 0 && iSeci > iPagei)
                        {
                            string oPage = oRel.Substring(iPagei + 1, iSeci - iPagei - 1);
                            string oSecs = oRel.Substring(iSeci + 1);
                            int iPage = int.Parse(oPage);
                            int iSecs = int.Parse(oSecs);
                            foreach (Section oSection in m_oSections)
                            {
                                if (oSection.Index == iSecs && oSection.PageExists(iPage))
                                {
                                    oNames.Add("Page " + iPage.ToString() + " Sec " + iSecs.ToString());
                                }
                            }
                        }
                        else
                        {
                            // A plain number matches that page number in every section that has
                            // it, so "3" can yield both "Page 3 Sec 1" and "Page 3 Sec 2".
                            int iPage = int.Parse(oRel);
                            foreach (Section oSection in m_oSections)
                            {
                                if (oSection.PageExists(iPage))
                                {
                                    oNames.Add("Page " + iPage.ToString() + " Sec " + oSection.Index.ToString());
                                }
                            }
                        }
                    }
                    else if (oInps.Length == 2) // Range
                    {
                        string oRel1 = oInps[0].Trim();
                        string oRel2 = oInps[1].Trim();
                        if (pConvertPageNumbers)
                        {
                            oRel1 = AbsoluteToRelativePage(oRel1);
                            oRel2 = AbsoluteToRelativePage(oRel2);
                        }
                        int iPagei1 = oRel1.IndexOf("p");
                        int iSeci1 = oRel1.IndexOf("s");
                        int iPagei2 = oRel2.IndexOf("p");
                        int iSeci2 = oRel2.IndexOf("s");
                        // Both ends must be tokens; a range mixing a token and a plain number
                        // falls to the plain-number branch, where int.Parse rejects the token and
                        // the whole call returns null.
                        if (iPagei1 >= 0 && iPagei2 >= 0 && iSeci1 > iPagei1 && iSeci2 > iPagei2)
                        {
                            string oPage1 = oRel1.Substring(iPagei1 + 1, iSeci1 - iPagei1 - 1);
                            string oSecs1 = oRel1.Substring(iSeci1 + 1);
                            int iPage1 = int.Parse(oPage1);
                            int iSecs1 = int.Parse(oSecs1);
                            string oPage2 = oRel2.Substring(iPagei2 + 1, iSeci2 - iPagei2 - 1);
                            string oSecs2 = oRel2.Substring(iSeci2 + 1);
                            int iPage2 = int.Parse(oPage2);
                            int iSecs2 = int.Parse(oSecs2);
                            // Same section: the pages from the first to the second number that
                            // exist in it, so "p2s1-p4s1" gives pages 2, 3 and 4 of section 1
                            // where present.
                            if (iSecs2 == iSecs1)
                            {
                                foreach (Section oSection in m_oSections)
                                {
                                    if (oSection.Index == iSecs1)
                                    {
                                        for (int i = iPage1; i <= iPage2; i++)
                                        {
                                            if (oSection.PageExists(i))
                                            {
                                                oNames.Add("Page " + i.ToString() + " Sec " + iSecs1.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                            else if (iSecs2 - iSecs1 >= 1)
                            {
                                // Across sections: section iSecs1 from iPage1 up to the first
                                // missing page number, then section iSecs2 from page 1 to iPage2.
                                // When the second section is lower than the first, nothing is
                                // added.
                                foreach (Section oSection in m_oSections)
                                {
                                    if (oSection.Index == iSecs1)
                                    {
                                        int i = iPage1;
                                        while (oSection.PageExists(i))
                                        {
                                            oNames.Add("Page " + i.ToString() + " Sec " + iSecs1.ToString());
                                            i++;
                                        }
                                    }
                                    if (oSection.Index == iSecs2)
                                    {
                                        for (int i = 1; i <= iPage2; i++)
                                        {
                                            if (oSection.PageExists(i))
                                            {
                                                oNames.Add("Page " + i.ToString() + " Sec " + iSecs2.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                            // Sections strictly between the two ends are taken whole, counting
                            // from page 1 until a number is missing; for "p3s1-p2s4", sections 2
                            // and 3 are added completely, after the names from sections 1 and 4.
                            if (iSecs2 - iSecs1 > 1)
                            {
                                for (int j = iSecs1 + 1; j < iSecs2; j++)
                                {
                                    foreach (Section oSection in m_oSections)
                                    {
                                        if (oSection.Index == j)
                                        {
                                            int i = 1;
                                            while (oSection.PageExists(i))
                                            {
                                                oNames.Add("Page " + i.ToString() + " Sec " + j.ToString());
                                                i++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Two plain numbers select that page span in every section; names are
                            // grouped by section, not by page.
                            int iPage1 = int.Parse(oRel1);
                            int iPage2 = int.Parse(oRel2);
                            foreach (Section oSection in m_oSections)
                            {
                                for (int i = iPage1; i <= iPage2; i++)
                                {
                                    if (oSection.PageExists(i))
                                    {
                                        oNames.Add("Page " + i.ToString() + " Sec " + oSection.Index.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                // Duplicates are kept when pieces overlap.
                return (string[])oNames.ToArray(typeof(string));
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.GetSheetNames()", null, oEx);
                return null;
            }
        }
        #endregion

        #region AbsoluteToRelativePage
        /// <summary>
        /// Converts a plain page number into a pNsM token by finding the first Word section whose
        /// end page, queried with pRelative false, is at least the number; the distance from that
        /// end is then applied to the same end queried with pRelative true. Non-numeric text, a
        /// number past every section, or a negative result comes back unchanged.
        /// </summary>
        private string AbsoluteToRelativePage(string pPage)
        {
            int iPage;
            try
            {
                iPage = int.Parse(pPage);
            }
            catch (Exception)
            {
                return pPage;
            }
            int iRelPage;
            try
            {
                int iSections = m_oNativeDoc.WordDoc.Sections.Count;
                for (int i = 1; i <= iSections; i++)
                {
                    Microsoft.Office.Interop.Word.Section oSection = m_oNativeDoc.WordDoc.Sections[i];
                    int iEnd = this.GetEndOfSection(oSection, false);
                    if (iPage <= iEnd)
                    {
                        int iEndRel = this.GetEndOfSection(oSection, true);
                        // Example: a section ending on page 10 by the first query and on 4 by the
                        // second; input 8 gives 4 - (10 - 8) = 2, so the token is p2 of that
                        // section.
                        iRelPage = iEndRel - (iEnd - iPage);
                        // Only values below zero are rejected, so a result of 0 still becomes a
                        // token.
                        if (iRelPage < 0)
                        {
                            PushbuttonPub.log.Debug("PbOutlook.PageHandler.AbsoluteToRelativePage()", "Problem with absolute page number " + iPage.ToString());
                            return pPage;
                        }
                        return "p" + iRelPage.ToString() + "s" + i.ToString();
                    }
                }
                return pPage;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.AbsoluteToRelativePage()", null, oEx);
                return pPage;
            }
        }
        #endregion

        #region GetSheetName
        /// <summary>
        /// An out-of-range index gives an empty string rather than throwing.
        /// </summary>
        public string GetSheetName(int pIndex)
        {
            if (pIndex >= 0 && pIndex < m_oPages.Count)
            {
                return ((Page)m_oPages[pIndex]).Name;
            }
            return "";
        }
        #endregion

        #region GetSheetCount
        public int GetSheetCount()
        {
            return m_oPages.Count;
        }
        #endregion

        #region GetSheetSection
        /// <summary>
        /// Returns the index of the page's first owning section, or -1 for a bad index or a page
        /// with no section.
        /// </summary>
        public int GetSheetSection(int pIndex)
        {
            if (pIndex >= 0 && pIndex < m_oPages.Count)
            {
                return ((Page)m_oPages[pIndex]).GetSection();
            }
            return -1;
        }
        /// <summary>
        /// Linear search by name; the first matching page wins and an unknown name gives -1.
        /// </summary>
        public int GetSheetSection(string pName)
        {
            for (int i = 0; i < this.GetSheetCount(); i++)
            {
                if (pName == this.GetSheetName(i))
                {
                    return this.GetSheetSection(i);
                }
            }
            return -1;
        }
        #endregion

        #region SetPagesToPlot
        /// <summary>
        /// Marks each named page for plotting and returns a table from section index to that
        /// section's plot Range. Names are split on spaces: "Page 3" marks page 3 of section 1,
        /// "Page 3 Sec 2" page 3 of section 2, and any other word count falls back to page 1 of
        /// section 1. A bad number or a section outside the list ends in the catch and gives null.
        /// </summary>
        public Hashtable SetPagesToPlot(string[] pPages)
        {
            try
            {
                Hashtable oTable = new Hashtable();
                foreach (string oPage in pPages)
                {
                    string[] oParams = oPage.Split(' ');
                    int iPage = 1;
                    int iSect = 1;
                    if (oParams.Length == 2)
                    {
                        iPage = int.Parse(oParams[1]);
                    }
                    else if (oParams.Length == 4)
                    {
                        iPage = int.Parse(oParams[1]);
                        iSect = int.Parse(oParams[3]);
                    }
                    // Relies on m_oSections holding section M at position M - 1, as BuildSections
                    // creates it.
                    Section oSection = (Section)m_oSections[iSect - 1];
                    oSection.SetPageToPlot(iPage);
                }
                // Plot flags are only ever set here, so marks from earlier calls remain until
                // BuildSections recreates the pages.
                for (int i = 0; i < m_oSections.Count; i++)
                {
                    Section oSection = (Section)m_oSections[i];
                    Range oRange = oSection.GetPlotRange();
                    if (oRange != null)
                    {
                        // Sections with no marked pages give null and are left out of the table.
                        oTable.Add(oSection.Index, oRange);
                    }
                }
                return oTable;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.SetPagesToPlot()", null, oEx);
                return null;
            }
        }
        #endregion

        #region BuildSections
        /// <summary>
        /// Rebuilds the section and page lists from the Word document. Each section is added one
        /// iteration late: while section i is examined, section i - 1 is added with the start page
        /// remembered earlier and the end page found in the previous iteration, and the last
        /// section is added on the final iteration. Exceptions are logged and leave the lists as
        /// far as they got.
        /// </summary>
        public void BuildSections()
        {
            bool bUpdate = false;
            try
            {
                object missing = System.Reflection.Missing.Value;
                // Total page count, used to stretch the last section's end so trailing pages are
                // included.
                int iPageCount = m_oNativeDoc.WordDoc.ComputeStatistics(WdStatistic.wdStatisticPages, ref missing);
                PushbuttonPub.log.Debug("PbOutlook.PageHandler.BuildSections()", "Document: " + m_oNativeDoc.Name);
                // Screen updating is switched off only if it was on, and the finally block turns
                // it back on under the same condition, so a caller that had it off keeps it off.
                bUpdate = m_oNativeDoc.WordDoc.Application.ScreenUpdating;
                if (bUpdate)
                {
                    m_oNativeDoc.WordDoc.Application.ScreenUpdating = false;
                }
                int iSections = m_oNativeDoc.WordDoc.Sections.Count;
                m_oSections.Clear();
                m_oPages.Clear();
                for (int i = 0; i < iSections; i++)
                {
                    // Section objects are numbered from 1 to match Word's section indexes.
                    m_oSections.Add(new Section(i + 1));
                }
                int iPageStart = 1;
                int iPageEnd = -1;
                int iLastSectionEnd = -1;
                bool bSameAsLast = false;
                // Start page of the first section; each later start is read when the following
                // section begins.
                iPageStart = this.GetStartOfSection(m_oNativeDoc.WordDoc.Sections[1], true);
                for (int i = 1; i <= iSections; i++)
                {
                    // Lets Windows Forms process pending messages between sections while this loop
                    // runs.
                    System.Windows.Forms.Application.DoEvents();
                    Microsoft.Office.Interop.Word.Section oSection = m_oNativeDoc.WordDoc.Sections[i];
                    WdSectionStart iStartFF = WdSectionStart.wdSectionNewPage;
                    if (i > 1)
                    {
                        try
                        {
                            Microsoft.Office.Interop.Word.Section oLastSection = m_oNativeDoc.WordDoc.Sections[i - 1];
                            // Start type of the previous section, passed along when that section
                            // is added in this iteration.
                            iStartFF = oLastSection.PageSetup.SectionStart;
                        }
                        catch (Exception oEx)
                        {
                            string sMsg = "Exception " + oEx.Message + " determining Section Start type, assuming Continuous.";
                            PushbuttonPub.log.Debug("BuildSections", sMsg);
                            // Falls back to continuous when the previous section's start type
                            // cannot be read.
                            iStartFF = WdSectionStart.wdSectionContinuous;
                        }
                    }
                    // Queried with pRelative true; it becomes iLastSectionEnd for the next
                    // iteration, and the end of the last section.
                    iPageEnd = this.GetEndOfSection(oSection, true);
                    WdSectionStart iStart = WdSectionStart.wdSectionNewPage;
                    try
                    {
                        // An unreadable start type keeps the new-page default.
                        iStart = oSection.PageSetup.SectionStart;
                    }
                    catch { }
                    switch (iStart)
                    {
                        // Continous - we have to see if the last slected
                        //             a different Start Hint
                        case WdSectionStart.wdSectionContinuous:
                        case WdSectionStart.wdSectionNewColumn:
                            if (i > 1)
                            {
                                // A continuous or new-column section may begin on the previous
                                // section's last page: the previous section is closed, and
                                // bSameAsLast set to true is carried to the call that adds this
                                // section, where AddSection checks whether the pages really
                                // coincide.
                                this.AddSection(i - 1, bSameAsLast, iPageStart, iLastSectionEnd, iStartFF);
                                iPageStart = this.GetStartOfSection(oSection, true);
                                bSameAsLast = true;
                            }
                            break;

                        // In these cases, all we did was force the force the first
                        // page of the section to be a different page. If the previous
                        // section ends on an odd or even page, Then the new section
                        // starts on an even or odd page respectively.
                        case WdSectionStart.wdSectionNewPage:
                        case WdSectionStart.wdSectionEvenPage:
                        case WdSectionStart.wdSectionOddPage:
                            if (i > 1)
                            {
                                this.AddSection(i - 1, bSameAsLast, iPageStart, iLastSectionEnd, iStartFF);
                                // A section forced onto a new, even or odd page is never treated
                                // as sharing a page with the one before.
                                iPageStart = this.GetStartOfSection(oSection, true);
                            }
                            bSameAsLast = false;
                            break;
                    }
                    // Always create a section on the last Word machine section.
                    if (i == iSections)
                    {
                        // Example: the last section's end reads 9 while the document has 11 pages,
                        // so the end becomes 11.
                        if (iPageEnd < iPageCount)
                        {
                            iPageEnd = iPageCount;
                        }
                        this.AddSection(i, bSameAsLast, iPageStart, iPageEnd, iStart);
                    }
                    // Kept for the next iteration, which adds this section with it as its end
                    // page.
                    iLastSectionEnd = iPageEnd;
                }

            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.BuildSections()", null, oEx);
            }
            finally
            {
                if (bUpdate)
                {
                    m_oNativeDoc.WordDoc.Application.ScreenUpdating = true;
                }
            }
        }
        #endregion

        #region GetStartOfSection
        /// <summary>
        /// Finds the page of the section's first character: starting with a one-character range at
        /// the section start, it moves forward while the range text is null, then asks Word which
        /// page holds that range. Any interop error is logged and gives page 1.
        /// </summary>
        private int GetStartOfSection(Microsoft.Office.Interop.Word.Section pSection, bool pRelative)
        {
            try
            {
                int iPage = 1;
                int iStart = pSection.Range.Start;
                int iEnd = iStart + 1;

                object oStart = iStart;
                object oEnd = iEnd;

                iPage = 1;
                Microsoft.Office.Interop.Word.Range oRange = m_oNativeDoc.WordDoc.Range(ref oStart, ref oEnd);

                while (oRange.Text == null)
                {
                    iStart += 1;
                    iEnd += 1;
                    oStart = iStart;
                    oEnd = iEnd;
                    oRange = m_oNativeDoc.WordDoc.Range(ref oStart, ref oEnd);
                }

                // true uses wdActiveEndPageNumber, false uses wdActiveEndAdjustedPageNumber, which
                // follows page-numbering adjustments such as a set starting number.
                if (pRelative)
                {
                    iPage = Convert.ToInt32(oRange.get_Information(WdInformation.wdActiveEndPageNumber));
                }
                else
                {
                    iPage = Convert.ToInt32(oRange.get_Information(WdInformation.wdActiveEndAdjustedPageNumber));
                }
                return iPage;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.GetStartOfSection()", "Section: " + pSection.Index.ToString(), oEx);
                return 1;
            }
        }
        #endregion

        #region GetEndOfSection
        /// <summary>
        /// Finds the page of the section's end by probing a one-character range just before
        /// Range.End and asking Word which page holds it. The probe position depends on the Word
        /// version read late-bound from the application's Version property, with 9 assumed when it
        /// cannot be read. Errors are logged and give page 1.
        /// </summary>
        private int GetEndOfSection(Microsoft.Office.Interop.Word.Section pSection, bool pRelative)
        {
            try
            {
                double dVersion = 9;
                try
                {
                    object oApp = pSection.Application;
                    string sVersion = (string)oApp.GetType().InvokeMember("Version",
                                                                            System.Reflection.BindingFlags.GetProperty,
                                                                            null,
                                                                            oApp,
                                                                            null);
                    // Parsed with PushbuttonPub.NFI rather than the current culture.
                    dVersion = double.Parse(sVersion, PushbuttonPub.NFI);
                }
                catch (Exception) { }
                int iStart = pSection.Range.End;
                int iEnd = 0;
                if (iStart > 1)
                {
                    // Example with End at 500: version 10 or lower probes 498 to 499, later
                    // versions 499 to 500.
                    if (dVersion <= 10)
                    {
                        iEnd = iStart - 1;
                        iStart -= 2;
                    }
                    else
                    {
                        iEnd = iStart;
                        iStart = iEnd - 1;
                    }
                }
                else
                {
                    // A section ending at position 0 or 1 probes the document's first character.
                    iStart = 0;
                    iEnd = 1;
                }

                object oStart = iStart;
                object oEnd = iEnd;
                int iPage = 1;
                if (pRelative)
                {
                    iPage = Convert.ToInt32(m_oNativeDoc.WordDoc.Range(ref oStart, ref oEnd).get_Information(WdInformation.wdActiveEndPageNumber));
                }
                else
                {
                    iPage = Convert.ToInt32(m_oNativeDoc.WordDoc.Range(ref oStart, ref oEnd).get_Information(WdInformation.wdActiveEndAdjustedPageNumber));
                }

                return iPage;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.GetEndOfSection()", "Section: " + pSection.Index.ToString(), oEx);
                return 1;
            }
        }
        #endregion

        #region SectionPageCount
        /// <summary>
        /// Difference of the adjusted end and start pages; a section on pages 3 to 7 gives 4.
        /// </summary>
        private int SectionPageCount(Microsoft.Office.Interop.Word.Section pSection)
        {
            int iEnd = GetEndOfSection(pSection, false);
            int iStart = GetStartOfSection(pSection, false);
            return (iEnd - iStart);
        }
        #endregion

        #region AddSection
        /// <summary>
        /// Adds pages pPageStart to pPageEnd to the model of Word section pSection, which is
        /// 1-based, and records the section's start type and the last page number of the section
        /// before it. Errors are logged and stop the adding.
        /// </summary>
        private void AddSection(int pSection, bool pLastSectionSame, int pPageStart, int pPageEnd, WdSectionStart pSectionStart)
        {
            try
            {
                // If the passed start is past the end, the start is read again from Word, and if
                // that is still too late, page 1 is used.
                if (pPageEnd < pPageStart)
                {
                    pPageStart = this.GetStartOfSection(m_oNativeDoc.WordDoc.Sections[pSection], true);
                }
                if (pPageEnd < pPageStart)
                {
                    pPageStart = 1;
                }
                // A start of 1 with an end below 1 adds no pages.
                for (int i = pPageStart; i <= pPageEnd; i++)
                {
                    // The first page is shared only when the caller flagged a continuous start and
                    // Word reports the same adjusted page for this section's start and the
                    // previous section's end.
                    if (pLastSectionSame
                    &&  i == pPageStart
                    &&  this.GetStartOfSection(m_oNativeDoc.WordDoc.Sections[pSection], false) ==
                        this.GetEndOfSection(m_oNativeDoc.WordDoc.Sections[pSection - 1], false))
                    {
                        // The previous section's last Page object is reused, so it gains this
                        // section as a second parent and is not added to m_oPages again; its name
                        // keeps the earlier section number.
                        Page oPage = ((Section)m_oSections[pSection - 2]).LastPage;
                        ((Section)m_oSections[pSection - 1]).AddPage(oPage);
                        ((Section)m_oSections[pSection - 1]).SharedPage = true;
                    }
                    else
                    {
                        // Page numbers are the values passed in, which BuildSections takes from
                        // the pRelative true queries.
                        Page oPage = new Page(i);
                        ((Section)m_oSections[pSection - 1]).AddPage(oPage);
                        m_oPages.Add(oPage);
                    }
                    ((Section)m_oSections[pSection - 1]).SectionStart = pSectionStart;
                    // Set on each loop pass with the same values; section 1 has no previous
                    // section and keeps 0.
                    if (pSection > 1)
                    {
                        ((Section)m_oSections[pSection - 1]).LastPageOfLastSection = ((Section)m_oSections[pSection - 2]).LastPage.Number;
                    }
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("PbOutlook.PageHandler.AddSection()", null, oEx);
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Result of Section.GetPlotRange: the range text, the count of marked pages and their names,
    /// with a page size defaulting to US Letter in points, 612 by 792 at 72 points per inch.
    /// </summary>
    internal class Range
    {
        private string m_oRangeString;
        private int m_iPageCount;
        private double m_dWidth;
        private double m_dHeight;
        private ArrayList m_oPageNames;

        public Range(string pRangeString, int pPageCount, ArrayList pPageNames)
        {
            m_oRangeString = pRangeString;
            m_iPageCount = pPageCount;
            m_dWidth = 8.5 * 72.0;
            m_dHeight = 11.0 * 72.0;
            m_oPageNames = pPageNames;
        }

        public int PageCount
        {
            get { return m_iPageCount; }
        }

        public override string ToString()
        {
            return m_oRangeString;
        }

        public double Width
        {
            get { return m_dWidth; }
            set { m_dWidth = value; }
        }

        public double Height
        {
            get { return m_dHeight; }
            set { m_dHeight = value; }
        }

        public ArrayList PageNames
        {
            get { return m_oPageNames; }
        }
    }

    /// <summary>
    /// One page of the model; a page shared between two sections has both as parents, the earlier
    /// section first.
    /// </summary>
    internal class Page
    {
        private ArrayList m_oParents;
        private int m_iNumber;
        private bool m_bPlot;

        public Page(int pNumber)
        {
            m_iNumber = pNumber;
            m_oParents = new ArrayList();
            m_bPlot = false;
        }

        public void AddParent(Section pSection)
        {
            m_oParents.Add(pSection);
        }

        /// <summary>
        /// The first parent decides the section, so a shared page reports the earlier section.
        /// </summary>
        public int GetSection()
        {
            if (m_oParents.Count > 0)
            {
                return ((Section)m_oParents[0]).Index;
            }
            return -1;
        }

        public string Name
        {
            get
            {
                StringBuilder oBuilder = new StringBuilder();
                oBuilder.Append("Page ");
                oBuilder.Append(m_iNumber.ToString());
                oBuilder.Append(" Sec ");
                // A page not yet added to any section is named as section 1.
                int iSection = 1;
                if (m_oParents.Count > 0)
                {
                    iSection = ((Section)m_oParents[0]).Index;
                }
                oBuilder.Append(iSection.ToString());
                return oBuilder.ToString();
            }
        }

        /// <summary>
        /// Set through Section.SetPageToPlot and read by Section.GetPlotRange.
        /// </summary>
        public bool Plot
        {
            get { return m_bPlot; }
            set { m_bPlot = value; }
        }

        public int Number
        {
            get { return m_iNumber; }
        }
    }

    /// <summary>
    /// A Word section's pages in the order added, plus what GetPlotRange needs to place a blank
    /// page forced by an even- or odd-page start.
    /// </summary>
    internal class Section
    {
        private ArrayList m_oPageList;
        private Page m_oLastPage;
        private int m_iIndex;
        /// <summary>
        /// True when the first page in the list also belongs to the previous section.
        /// </summary>
        private bool m_bSharedPage;
        private WdSectionStart m_eSectionStart;
        /// <summary>
        /// Page number of the previous section's last page; 0 for section 1.
        /// </summary>
        private int m_iLastPageOfLastSection;

        public Section(int pIndex)
        {
            m_iIndex = pIndex;
            m_oPageList = new ArrayList();
            m_oLastPage = null;
            m_bSharedPage = false;
            m_eSectionStart = WdSectionStart.wdSectionNewPage;
            m_iLastPageOfLastSection = 0;
        }

        /// <summary>
        /// Keeps LastPage pointing at the page most recently added and records this section as that
        /// page's parent.
        /// </summary>
        public void AddPage(Page pPage)
        {
            m_oLastPage = pPage;
            pPage.AddParent(this);
            m_oPageList.Add(pPage);
        }

        /// <summary>
        /// Marks every page with that number; an unknown number changes nothing.
        /// </summary>
        public void SetPageToPlot(int pNum)
        {
            foreach (Page oPage in m_oPageList)
            {
                if (oPage.Number == pNum)
                {
                    oPage.Plot = true;
                }
            }
        }

        public bool PageExists(int pNum)
        {
            foreach (Page oPage in m_oPageList)
            {
                if (oPage.Number == pNum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Groups the marked pages into runs of list-adjacent pages and writes each run as
        /// pAsX-pBsY, joining runs with commas. The page count and names cover marked pages only.
        /// Returns null when no page is marked.
        /// </summary>
        public Range GetPlotRange()
        {
            ArrayList oList = new ArrayList();
            ArrayList oNames = new ArrayList();
            int iPageCount = 0;
            int iSkip = 0;
            // A shared first page is skipped; it is reported by the previous section's range.
            if (m_bSharedPage)
            {
                iSkip = 1;
            }
            int iStart = -1;
            int iEnd = -1;
            bool bAdjust = false;
            for (int i = iSkip; i < m_oPageList.Count; i++)
            {
                Page oPage = (Page)m_oPageList[i];
                if (oPage.Plot)
                {
                    if (iStart == -1)
                    {
                        // Only a run beginning at the section's first own page can take in a blank
                        // page forced by the section start.
                        if (i == iSkip)
                        {
                            switch (m_eSectionStart)
                            {
                                // Example: an even-page start after a previous section ending on
                                // page 6 starts the run at 7 under the previous section's index,
                                // so a section 3 run ending at 9 reads "p7s2-p9s3".
                                case WdSectionStart.wdSectionEvenPage:
                                    if (m_iLastPageOfLastSection % 2 == 0)
                                    {
                                        iStart = m_iLastPageOfLastSection + 1;
                                        bAdjust = true;
                                    }
                                    else
                                    {
                                        iStart = oPage.Number;
                                        bAdjust = false;
                                    }
                                    break;
                                // Example: an odd-page start after a previous section ending on
                                // page 7 starts the run at 8.
                                case WdSectionStart.wdSectionOddPage:
                                    if (m_iLastPageOfLastSection % 2 == 1)
                                    {
                                        iStart = m_iLastPageOfLastSection + 1;
                                        bAdjust = true;
                                    }
                                    else
                                    {
                                        iStart = oPage.Number;
                                        bAdjust = false;
                                    }
                                    break;
                                default:
                                    iStart = oPage.Number;
                                    bAdjust = false;
                                    break;
                            }
                        }
                        else
                        {
                            iStart = oPage.Number;
                            bAdjust = false;
                        }
                    }
                    iPageCount++;
                    oNames.Add("Page " + oPage.Number.ToString() + " Sec " + m_iIndex.ToString());
                }
                else if (iStart != -1)
                {
                    // An unmarked page closes the current run at the page before it in the list.
                    Page oLastPage = (Page)m_oPageList[i - 1];
                    iEnd = oLastPage.Number;
                    int iTmpIndex = m_iIndex;
                    // The blank page is named first, under the previous section, but is not
                    // counted in iPageCount.
                    if (bAdjust)
                    {
                        iTmpIndex = m_iIndex - 1;
                        oNames.Insert(0, "Page " + iStart.ToString() + " Sec " + iTmpIndex.ToString());
                    }
                    string oFormat = "p" + iStart.ToString() + "s" + iTmpIndex.ToString() + "-p" + iEnd.ToString() + "s" + m_iIndex.ToString();
                    oList.Add(oFormat);
                    iStart = -1;
                    bAdjust = false;
                }
            }
            // A run still open at the end closes on the section's last page.
            if (iStart != -1)
            {
                iEnd = this.LastPage.Number;
                int iTmpIndex = m_iIndex;
                if (bAdjust)
                {
                    iTmpIndex = m_iIndex - 1;
                    oNames.Insert(0, "Page " + iStart.ToString() + " Sec " + iTmpIndex.ToString());
                }
                string oFormat = "p" + iStart.ToString() + "s" + iTmpIndex.ToString() + "-p" + iEnd.ToString() + "s" + m_iIndex.ToString();
                oList.Add(oFormat);
            }

            if (oList.Count > 0)
            {
                StringBuilder oBuilder = new StringBuilder();
                for (int i = 0; i < oList.Count; i++)
                {
                    oBuilder.Append(oList[i]);
                    if (i != oList.Count - 1)
                    {
                        oBuilder.Append(",");
                    }
                }
                // For runs 1 to 2 and 5 to 6 in section 1 the text is "p1s1-p2s1,p5s1-p6s1".
                return new Range(oBuilder.ToString(), iPageCount, oNames);
            }
            return null;
        }

        public int Index
        {
            get { return m_iIndex; }
        }

        public Page LastPage
        {
            get { return m_oLastPage; }
        }

        public bool SharedPage
        {
            get { return m_bSharedPage; }
            set { m_bSharedPage = value; }
        }

        public WdSectionStart SectionStart
        {
            get { return m_eSectionStart; }
            set { m_eSectionStart = value; }
        }

        public int LastPageOfLastSection
        {
            get { return m_iLastPageOfLastSection; }
            set { m_iLastPageOfLastSection = value; }
        }
    }
}
