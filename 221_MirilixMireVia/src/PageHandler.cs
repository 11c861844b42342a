using System;
using System.Collections;

using SelviDex;
using Word = Microsoft.Office.Interop.Word;

namespace Mirilix.MireVia{
    /// <summary>
    /// PageHandler builds the PbWord.Pages w/n PbWord.Sections for a native doc (1-n sections).
    /// PageHandler provides utility methods for:
    ///     A) converting page ranges into sheet names
    ///     B) generating lists of sheet names and the per-section plot ranges.
    /// </summary>
    internal class PageHandler{

        private const string CLASS_NAME = "PbWord.PageHandler.";
        
        WordNativeDoc m_oNativeDoc;
        ArrayList m_oSections;
        ArrayList m_oPages;
        bool m_bInspectFooters;

        /// <summary>
        /// The number of sheets in the native doc.
        /// Only valid after BuildSections() has been called.
        /// </summary>
        public int SheetCount {
            get { return m_oPages.Count; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pNativeDoc"></param>
        public PageHandler(WordNativeDoc pNativeDoc) {
            m_oNativeDoc = pNativeDoc;
            m_oSections = new ArrayList();
            // For fast querying a list of the doc pages [PARENT PAGE]
            m_oPages = new ArrayList();
            m_bInspectFooters = false;
        }

        /// <summary>
        /// Get all sheet names.
        /// </summary>
        /// <returns></returns>
        public string[] GetAllSheetNames() {
                ArrayList o = new ArrayList();
                for (int i = 0; i < SheetCount; i++) {
                    o.Add(GetSheetName(i));
                }
                return (string[]) o.ToArray(typeof(string));
        }

        /// <summary>
        /// Get all sheet names that are not skipped.
        /// </summary>
        /// <returns></returns>
        public string[] GetAllSheetNamesToPlot() {
                ArrayList s = new ArrayList();
                for (int i = 0; i < SheetCount; i++) {
                    AddPageToPlot(i,ref s);
                }
                return (string[]) s.ToArray(typeof(string));
        }

        public string[] GetSheetNames(string pRange, bool pConvertPageNumbers) {
            try {
                ArrayList hits = new ArrayList();
                // Accepted forms are comma-separated items, each a single value or a "start-end"
                // pair; a value is either a plain page number or a relative name "pXsY",
                // case-insensitive. An item with more than one '-' is silently ignored.
                string[] ranges = pRange.ToLower().Split(new char[]{','});
                foreach (string range in ranges) {
                    string [] sep = range.Split(new char[]{'-'});
                    if (sep.Length == 1) {
                        string pageName = sep[0].Trim();		

                        if (pConvertPageNumbers)
                            pageName = AbsoluteToRelativePage(pageName);

                        // Only the first 'p' and first 's' are looked at, so "p3s2" parses as page
                        // 3 of section 2; anything else falls through to a plain page number.
                        int pIndex = pageName.IndexOf("p");
                        int sIndex = pageName.IndexOf("s");

                        if (pIndex >= 0 && sIndex > pIndex) {
                            string pnString = pageName.Substring(pIndex+1, sIndex-pIndex-1);
                            string snString = pageName.Substring(sIndex+1);
                            int pnInt = int.Parse(pnString);
                            int snInt = int.Parse(snString);
                            foreach (Section section in m_oSections) {
                                if (section.Index == snInt && section.PageExists(pnInt)) {
                                    hits.Add("Page " + pnInt.ToString() + " Sec " + snInt.ToString());
                                }
                            }
                        }
                        else {
                            // A plain number matches that page number in every section, so "3" can
                            // yield several sheets when sections restart their numbering.
                            int pNum = int.Parse(pageName);
                            foreach (Section section in m_oSections) {
                                if (section.PageExists(pNum)) {
                                    hits.Add("Page " + pNum.ToString() + " Sec " + section.Index.ToString());
                                }
                            }
                        }
                    }
                    else if (sep.Length == 2) {
                        string pageNameStart = sep[0].Trim();
                        string pageNameEnd = sep[1].Trim();

                        if (pConvertPageNumbers) {
                            pageNameStart = AbsoluteToRelativePage(pageNameStart);
                            pageNameEnd = AbsoluteToRelativePage(pageNameEnd);
                        }

                        int pIndexStart = pageNameStart.IndexOf("p");
                        int sIndexStart = pageNameStart.IndexOf("s");
                        int pIndexEnd = pageNameEnd.IndexOf("p");
                        int sIndexEnd = pageNameEnd.IndexOf("s");

                        if (pIndexStart >= 0 && pIndexEnd >= 0 && sIndexStart > pIndexStart && sIndexEnd > pIndexEnd) {
                            string pnStringStart = pageNameStart.Substring(pIndexStart+1, sIndexStart-pIndexStart-1);
                            string snStringStart = pageNameStart.Substring(sIndexStart+1);
                            int pnIntStart = int.Parse(pnStringStart);
                            int snIntStart = int.Parse(snStringStart);

                            string pnStringEnd = pageNameEnd.Substring(pIndexEnd+1, sIndexEnd-pIndexEnd-1);
                            string snStringEnd = pageNameEnd.Substring(sIndexEnd+1);
                            int pnIntEnd = int.Parse(pnStringEnd);
                            int snIntEnd = int.Parse(snStringEnd);

                            // Same-section range: every page from start to end that exists in the
                            // section, e.g. "p2s1-p4s1" gives pages 2, 3 and 4 of section 1.
                            if (snIntEnd == snIntStart) {
                                foreach (Section section in m_oSections) {
                                    if (section.Index == snIntStart)
                                        for (int i = pnIntStart; i <= pnIntEnd; i++) {
                                            if (section.PageExists(i))
                                                hits.Add("Page " + i.ToString() + " Sec " + snIntStart.ToString());
                                        }
                                }
                            }
                            else if (snIntEnd - snIntStart >= 1) {
                                foreach (Section section in m_oSections) {
                                    if(section.Index == snIntStart) {
                                        // Stops at the first gap in numbering, so pages after a
                                        // gap in the start section are not listed.
                                        for(int i = pnIntStart; section.PageExists(i); i++) {
                                            hits.Add("Page " + i.ToString() + " Sec " + snIntStart.ToString());
                                        }
                                    }
                                    if (section.Index == snIntEnd) {
                                        for (int i = 1; i <= pnIntEnd; i++) {
                                            if (section.PageExists(i))
                                                hits.Add("Page " + i.ToString() + " Sec " + snIntEnd.ToString());
                                        }
                                    }
                                }
                            }

                            // Whole sections strictly between start and end are added after the
                            // boundary sections, so the result is not in document order. A start
                            // section after the end section yields nothing.
                            if (snIntEnd - snIntStart > 1) {
                                for (int si = snIntStart + 1; si < snIntEnd; si++) {
                                    foreach (Section section in m_oSections) {
                                        if (section.Index == si) {
                                            for (int i = 1; section.PageExists(i); i++) {
                                                hits.Add("Page " + i.ToString() + " Sec " + si.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            // Two plain numbers are matched against every section, so "2-4" picks
                            // pages 2 to 4 from each section that has them.
                            int pnStart = int.Parse(pageNameStart);
                            int pnEnd = int.Parse(pageNameEnd);
                        
                            foreach (Section section in m_oSections) {
                                for (int i = pnStart; i <= pnEnd; i++) {
                                    if (section.PageExists(i))
                                        hits.Add("Page " + i.ToString() + " Sec " + section.Index.ToString());
                                }
                            }
                        }
                    }
                }

                // Any parse failure anywhere in the input makes the whole call return null rather
                // than a partial list.
                return (string[]) hits.ToArray(typeof(string));
            }
            catch (Exception exception) {
                PushbuttonPub.log.Err(CLASS_NAME + "GetSheetNames()", null, exception);
                return null;
            }
        }

        /// <summary>
        /// Converts an absolute page number into a relative page name ("pXsY").
        /// Returns the input unchanged if it is not a number or cannot be converted.
        /// </summary>
        private string AbsoluteToRelativePage(string pPage) {
            int pageNum;
            try {
                pageNum = int.Parse(pPage);
            } catch (Exception) {
                return pPage;
            }

            int relPageNum;
            try {
                int secCount = m_oNativeDoc.WordDoc.Sections.Count;

                for (int si = 1; si <= secCount; si++) {
                    Microsoft.Office.Interop.Word.Section sec = m_oNativeDoc.WordDoc.Sections[si];

                    int endAbsPage = GetEndOfSection(sec, false);
                    if (pageNum <= endAbsPage) {
                        int endRelPage2 = GetEndOfSection(sec, true);
                        relPageNum = endRelPage2 - (endAbsPage - pageNum);
                        
                        // A negative result means the section's numbering did not cover the page;
                        // the input is then returned as typed.
                        if (relPageNum < 0) {
                            PushbuttonPub.log.Debug("PbWord.PageHandler.AbsoluteToRelativePage()", "Problem with absolute page number " + pageNum.ToString());
                            return pPage;
                        }
                        
                        string relPage = "p" + relPageNum.ToString() + "s" + si.ToString();
                        return relPage;
                    }
                }
                // A page beyond the last section's end is returned unchanged and later parsed as a
                // plain number.
                return pPage;
            }
            catch (Exception exception) {
                PushbuttonPub.log.Err(CLASS_NAME + "AbsoluteToRelativePage()", null, exception);
                return pPage;
            }
        }

        /// <summary>
        /// GetSheetName(int pIndex)
        /// Get a sheet name (pname) for the given page index
        /// </summary>
        public string GetSheetName(int pIndex) {
            if (pIndex >= 0 && pIndex < m_oPages.Count) {
                Page p = (Page) m_oPages[pIndex];
                return p.Name;
            }
            return "";
        }
		
        /// <summary>
        /// AddPageToPlot(int pIndex, ref ArrayList pPages)
        /// adds the sheet name of the page to the list unless the page is skipped
        /// </summary>
        private void AddPageToPlot(int pIndex, ref ArrayList pPages) {
            if (pIndex >= 0 && pIndex < m_oPages.Count) {
                Page p = (Page) m_oPages[pIndex];		
                if (!p.Skip) {
                    string sheetName = GetSheetName(pIndex);
                    pPages.Add(sheetName);
                }
            }
        }

        /// <summary>
        /// Returns the number of sheets (pages of all sections)
        /// </summary>
        /// <returns></returns>
        public int GetSheetCount() {
            return m_oPages.Count;
        }

        /// <summary>
        /// Returns the section index of a sheet
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        public int GetSheetSection(int pIndex) {
            if (pIndex >= 0 && pIndex < m_oPages.Count) {
                Page p = (Page) m_oPages[pIndex];
                return p.GetSection();
            }
            return -1;
        }

        /// <summary>
        /// GetSheetSection(string pName)
        /// Returns the section index of a given sheet name
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public int GetSheetSection(string pName) {
            // Linear search by name; the first sheet with that name wins.
            int numPageColors = this.GetSheetCount(); 
            for (int i = 0; i < numPageColors; i++) {
                if (pName == GetSheetName(i)) {
                    return GetSheetSection(i);
                }
            }
            return -1;
        }
		
        /// <summary>
        /// SetPagesToPlot(string[] pPages)
        /// </summary>
        /// <param name="pPages"></param>
        /// <returns>Hashtable of section index to its plot Range</returns>
        public Hashtable SetPagesToPlot(string[] pPages) {
            try {
                Hashtable hs = new Hashtable();
                //set the pages to be plotted
                foreach (string name in pPages) {
                    // Names are expected as "Page N" or "Page N Sec M"; any other word count
                    // leaves page 1 of section 1.
                    string[] sep = name.Split(new char[]{' '});
                    int page = 1;
                    int section = 1;
                    if (sep.Length == 2)
                        page = int.Parse(sep[1]);
                    else if(sep.Length == 4) {
                        page = int.Parse(sep[1]);
                        section = int.Parse(sep[3]);
                    }
                    // Section M is looked up by position M-1, which relies on m_oSections holding
                    // section i at index i-1 as BuildSections creates it.
                    Section s = (Section) m_oSections[section-1];
                    s.SetPageToPlot(page);
                }
                //get the corresponding plot ranges
                for(int i=0; i<m_oSections.Count; i++) {
                    Section s = (Section) m_oSections[i];
                    Range r = s.GetPlotRange();
                    // Sections with no plotted page are left out, so the table only has keys for
                    // sections that produce output.
                    if(r != null)
                        hs.Add(s.Index, r);
                }
                return hs;
            }
            catch (Exception exception) {
                PushbuttonPub.log.Err(CLASS_NAME + "SetPagesToPlot()", null, exception);
                return null;
            }
        }

        /// <summary>
        /// Decides whether the section starts have to be checked against the footers:
        /// when tracked revisions are printed or when the section start pages are not in order.
        /// </summary>
        private bool ShouldInspectFooters(int sectionCount) {
            try {
                if (m_oNativeDoc.WordDoc.PrintRevisions && (m_oNativeDoc.WordDoc.Revisions.Count > 0))
                {
                    // We need to inspect the footer/sections because it could be that the number of pages for a given section
                    // will change (after converting to PDF) because revisions will be displayed/deleted and could
                    // potentially affect the document's page numbers
                    return true;
                }
            } catch (Exception) { }
            // no revisions found, check whether the section start pages are in order
            bool inspectFooters = false;
            int lastPage = 0;
            for (int i = 1; i <= sectionCount; ++i)
            {
                // get the section
                Microsoft.Office.Interop.Word.Section sec = m_oNativeDoc.WordDoc.Sections[i];
                // get the page number (relative) of the beginning of each section
                int start = DoGetStartOfSection(sec, true);
                // check if we need to inspect footers
                if (start > lastPage) {
                    lastPage = start;
                }
                if (start < lastPage)
                {
                    inspectFooters = true;
                    break;
                }
            }
            return inspectFooters;
        }
        /// <summary>
        /// Goes through all of the word sections and builds the Section and Page lists.
        /// A section is added once the start of the following section is known; continuous
        /// sections mark the following section as sharing the page with the previous one.
        /// The last section is extended to the page count of the document.
        /// </summary>
        public void BuildSections() {
            bool bscrnupd = false;
            
            try {
                object misValue = System.Reflection.Missing.Value;
                // Document page count, used to stretch the last section so trailing pages are not
                // lost.
                int docpages = (int) m_oNativeDoc.WordDoc.ComputeStatistics(Word.WdStatistic.wdStatisticPages, ref misValue);
                
                PushbuttonPub.log.Debug("PbWord.PageHandler.BuildSections()", "Document: " +  m_oNativeDoc.Name);				
                // Screen updating is turned off only if it was on, and the finally block restores
                // it only in that case.
                bscrnupd = m_oNativeDoc.WordDoc.Application.ScreenUpdating;
                if (bscrnupd)
                    m_oNativeDoc.WordDoc.Application.ScreenUpdating = false;
                    
                int sections = m_oNativeDoc.WordDoc.Sections.Count;
                // Cleared before rebuilding, so a second call does not duplicate sections or
                // pages.
                m_oSections.Clear();
                m_oPages.Clear();
                
                for (int i = 0; i < sections; i++) {
                    // Section objects are created up front so AddSection can index them by number
                    // minus one.
                    m_oSections.Add(new Section(i+1));
                }

                int startPage = 1;
                int lastend = -1;
                bool lastIsSame = false;
                
                // Determine once whether section starts have to be checked against the footers
                m_bInspectFooters = ShouldInspectFooters(sections);
                startPage = GetStartOfSection(m_oNativeDoc.WordDoc.Sections[1], true);
                for (int i = 1; i <= sections; i++) {
                    // Keeps the UI responsive during the interop calls of a long document.
                    System.Windows.Forms.Application.DoEvents();
                    Microsoft.Office.Interop.Word.Section sec = m_oNativeDoc.WordDoc.Sections[i];
                    Word.WdSectionStart prevSectionStart = Word.WdSectionStart.wdSectionNewPage;
                    if (i > 1) {
                        // Word can't get the Section Start property from a protected Doc.
                        try {
                            Microsoft.Office.Interop.Word.Section prevSec = m_oNativeDoc.WordDoc.Sections[i-1];
                            prevSectionStart = prevSec.PageSetup.SectionStart;
                        }
                        catch (Exception) {
                            ((WordPlugin)m_oNativeDoc.Plugin).ShowProtectedDocWarning();
                            PushbuttonPub.log.Debug("BuildSections", "Exception in determining Section Start type, assuming Continuous");
                            prevSectionStart = Word.WdSectionStart.wdSectionContinuous;
                        }
                    }
                    // Relative end page, i.e. the page number as shown in the document, not the
                    // physical page.
                    int end = GetEndOfSection(sec, true);
                    
                    Word.WdSectionStart secStart = Word.WdSectionStart.wdSectionNewPage;
                    try {
                        secStart = sec.PageSetup.SectionStart;
                    }
                    catch {
                    }

                    // A section is only added once the next section has been seen, because its end
                    // is taken from lastend recorded on the previous pass.
                    if (secStart == Word.WdSectionStart.wdSectionContinuous || secStart == Word.WdSectionStart.wdSectionNewColumn) {
                        if (i > 1) {
                            // Add the previous section; this one shares its page
                            AddSection((i-1), lastIsSame, startPage, lastend, prevSectionStart);
                            startPage = GetStartOfSection(sec, true);
                            lastIsSame = true;
                        }
                    }
                    else if (secStart == Word.WdSectionStart.wdSectionEvenPage || secStart == Word.WdSectionStart.wdSectionOddPage || secStart == Word.WdSectionStart.wdSectionNewPage) {
                        if (i > 1) {
                             AddSection((i-1), lastIsSame, startPage, lastend, prevSectionStart);
                             startPage = GetStartOfSection(sec, true);
                        }
                        lastIsSame = false;
                    }
                    
                    // The last section has no follower, so it is added here with its own end
                    // stretched to docpages.
                    if (i == sections) {
                        if (end < docpages) {// the last section ends with the document
                            end = docpages;
                        }
                        AddSection(i, lastIsSame, startPage, end, secStart);
                    }
                    
                    // Remembered for the next pass, which adds this section with it as the end
                    // page.
                    lastend = end;
                }
                return;
            }
            catch (Exception exception) {
                PushbuttonPub.log.Err(CLASS_NAME + "BuildSections()", null, exception);
                return;
            }
            finally {
                if (bscrnupd) {
                   m_oNativeDoc.WordDoc.Application.ScreenUpdating = true; 
                }
            }
        }

        /// <summary>
        /// Returns the first footer's starting page number, or pStart if none is found or it is 0
        /// (a section that continues the numbering of the one before has no starting number).
        /// </summary>
        private int GetStartOfSec(Microsoft.Office.Interop.Word.Section pSection, int pStart) {
            // Reads the starting page number from the page numbers in the section's footers.
            // Falls back to pStart if no starting number is found.
            int start = pStart;
            if (pSection.Footers.Count > 0)
            {
                foreach (Microsoft.Office.Interop.Word.HeaderFooter footer in pSection.Footers)
                {
                    Microsoft.Office.Interop.Word.PageNumbers nums = footer.PageNumbers;
                    if (nums != null && nums.StartingNumber != 0)
                    {
                        start = nums.StartingNumber;
                        break;
                    }
                }

            }
            return start;
        }

        /// <summary>
        /// Gets the start page of a section; the footers are only read if they need to be inspected.
        /// </summary>
        private int GetStartOfSection(Microsoft.Office.Interop.Word.Section pSection, bool pRelative)
        {
            int start = DoGetStartOfSection(pSection, pRelative);
            try
            {
                // When footers are inspected, the footer's starting number replaces the start
                // from DoGetStartOfSection.
                if (m_bInspectFooters && start != 0)
                {
                    start = GetStartOfSec(pSection, start);
                }
            }
            catch
            {
            }
            return start;
        }

        /// <summary>
        /// Gets the page number of the first character with text at the start of the section.
        /// </summary>
        private int DoGetStartOfSection(Microsoft.Office.Interop.Word.Section pSection, bool pRelative)
        {
            try
            {
                int start = pSection.Range.Start;
                int end = start + 1;

                object first = (object)start, last = (object)end;
                int secStart = 1;
                Microsoft.Office.Interop.Word.Range rg = m_oNativeDoc.WordDoc.Range(ref first, ref last);
                // Steps forward one character at a time until Word returns text for the range, so
                // the page is taken from the first real character.
                while (rg.Text == null)
                {
                    start = start + 1;
                    end = end + 1;
                    first = (object)start;
                    last = (object)end;
                    rg = m_oNativeDoc.WordDoc.Range(ref first, ref last);
                }
                if (pRelative)
                {
                    secStart = System.Convert.ToInt32(rg.get_Information(Word.WdInformation.wdActiveEndAdjustedPageNumber));
                }
                else
                {
                    secStart = System.Convert.ToInt32(rg.get_Information(Word.WdInformation.wdActiveEndPageNumber));
                }
                return secStart;
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetStartOfSection()", "Section: " + pSection.Index.ToString(), exception);

                return 1;
            }
        }

        /// <summary>
        /// Returns the page of the character before the section end; pRelative picks the displayed
        /// page number over the physical one. Returns 1 on failure.
        /// </summary>
        private int GetEndOfSection(Microsoft.Office.Interop.Word.Section pSection, bool pRelative)
        {
            try
            {
                // Word 10 and older need the end of the section range moved back one more character.
                double version = 9;
                // If the version cannot be read it stays at 9, so the older offset is used.
                try {
                    object ivApp = pSection.Application;
                    string sVer = (string)ivApp.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, ivApp, null);
                    version = Double.Parse(sVer, PushbuttonPub.NFI);
                }
                catch (Exception) { }

                int end = pSection.Range.End;
                int last = 0;
                // A section range ending at 0 or 1 is measured over characters 0 to 1.
                if (end > 1) {
                    if (version <= 10) {
                        last = end - 1;
                        end -= 2;
                    }
                    else {
                        last = end;
                        end = last - 1;
                    }
                }
                else {
                    end = 0;
                    last = 1;
			    }
                object first = (object)end, last1 = (object)last;
                int sectionEnd = 1;
                if (pRelative) {
                    sectionEnd = System.Convert.ToInt32(m_oNativeDoc.WordDoc.Range(ref first, ref last1).get_Information(Word.WdInformation.wdActiveEndAdjustedPageNumber));
                }
                else {
                    sectionEnd = System.Convert.ToInt32(m_oNativeDoc.WordDoc.Range(ref first, ref last1).get_Information(Word.WdInformation.wdActiveEndPageNumber));
                }
                return sectionEnd;
            }
            catch (Exception exception) {
                PushbuttonPub.log.Err(CLASS_NAME + "GetEndOfSection()", "Section: " + pSection.Index.ToString(), exception);
                return 1;
            }
        }

        /// <summary>
        /// Difference between the end and the start page of a section.
        /// </summary>
        /// <param name="pSection"></param>
        /// <returns>count, not index</returns>
        private int SectionPageCount(Microsoft.Office.Interop.Word.Section pSection) {
            int End = GetEndOfSection(pSection,false);
            int Start = GetStartOfSection(pSection,false);

            // End minus start, so a one-page section gives 0.
            return (End-Start);
        }

        /// <summary>
        /// Marks a page skipped when the previous section's range ends on the same physical page as
        /// this section, i.e. they share the page.
        /// </summary>
        private void UpdateSkipPage(int pSection, ref Page pPage) {
            if (pSection <= 1) {
                return;
            }

            Microsoft.Office.Interop.Word.Range Start = m_oNativeDoc.WordDoc.Sections[pSection - 1].Range;
            int StartVal = System.Convert.ToInt32(Start.get_Information(Word.WdInformation.wdActiveEndPageNumber));
            Microsoft.Office.Interop.Word.Range End = m_oNativeDoc.WordDoc.Sections[pSection].Range;
            int EndVal = System.Convert.ToInt32(End.get_Information(Word.WdInformation.wdActiveEndPageNumber));
            if (EndVal == StartVal) {
                pPage.Skip = true;
            }
        }
		
        /// <summary>
        /// Adds the pages from pPageStart to pPageEnd to the given section and to the page list.
        /// </summary>
        private void AddSection(int pSection, bool pLastSectionSame, int pPageStart, int pPageEnd, Word.WdSectionStart pSectionStart) {
            try {
                // An end before the start means the passed start is stale; the section's own start
                // is tried, then 1.
                if (pPageEnd < pPageStart) {// use the start of the next section instead
                    pPageStart = GetStartOfSection(m_oNativeDoc.WordDoc.Sections[pSection], true);
                }
                if (pPageEnd < pPageStart) {
                    pPageStart = 1;
                }
                               
                for (int i = pPageStart; i <= pPageEnd; ++i) {
                    Page p = new Page(i);
                    UpdateSkipPage(pSection, ref p);
                    ((Section)m_oSections[pSection-1]).AddPage(p);
                    m_oPages.Add(p);
                    ((Section)m_oSections[pSection-1]).SectionStart = pSectionStart;
                    // Requires the previous section to have at least one page; otherwise LastPage
                    // is null and the exception is logged with the rest of the pages not added.
                    if (pSection > 1)
                        ((Section)m_oSections[pSection-1]).LastPageOfLastSection = ((Section)m_oSections[pSection-2]).LastPage.Number;
                }
            }
            catch (Exception exception) {
                PushbuttonPub.log.Err(CLASS_NAME + "AddSection()", null, exception);
            }
        }
    }
}
