/*
 * Holds the page model for a Word document. Page keeps a page number, the sections it was added
 * to, and Plot and Skip flags. Section owns its pages in the order they were added. Its
 * SetPageToPlot marks pages, and its GetPlotRange then groups runs of consecutive marked pages
 * into "pXsY-pZsW" strings. Range carries that comma-joined string together with the plotted page
 * count, the page names, and a settable width and height. Pages must be added to a section before
 * they can be marked or plotted.
 */
using System;
using System.Text;
using System.Collections;

namespace Mirilix.MireVia{
    internal class Page
    {
        /// <summary>
        /// Sections this page was added to. Only the first entry decides Name and GetSection.
        /// </summary>
        private ArrayList m_oParents;
        private int m_iNumber;
        /// <summary>
        /// Set only through Plot, by Section.SetPageToPlot, and nothing in these classes clears it
        /// again.
        /// </summary>
        private bool m_bPlot;
        private bool m_bSkip;

        public Page(int pNumber)
        {
            m_iNumber = pNumber;
            m_oParents = new ArrayList();
            m_bPlot = false;
            m_bSkip = false;
        }
        /// <summary>
        /// Appends without checking for duplicates, so a page added to two sections keeps the first
        /// one as its owner.
        /// </summary>
        public void AddParent(Section pSection)
        {
            m_oParents.Add(pSection);
        }
        /// <summary>
        /// Returns -1 for a page with no parent, whereas Name falls back to section 1 in that case.
        /// </summary>
        public int GetSection()
        {
            if (m_oParents.Count > 0)
            {
                return ((Section)m_oParents[0]).Index;
            }
            return -1;
        }

        /// <summary>
        /// Page 3 of section 2 gives "Page 3 Sec 2", the same format GetPlotRange uses for its page
        /// names.
        /// </summary>
        public string Name {
            get {
                StringBuilder oSB= new StringBuilder();
                oSB.Append("Page ");
                oSB.Append(m_iNumber.ToString());
                oSB.Append(" Sec ");
                int nSec =1;
                if (m_oParents.Count >0)
                {   
                    nSec = ((Section)m_oParents[0]).Index;
                }
                oSB.Append(nSec.ToString());
                return oSB.ToString();
            }
        }

        public bool Plot
        {
            get
            {
                return m_bPlot;
            }
            set
            {
                m_bPlot = value;
            }
        }
        public bool Skip
        {
            get
            {
                return m_bSkip;
            }
            set
            {
                m_bSkip = value;
            }
        }

        public int Number {
            get {
                return m_iNumber;
            }
        }
    }

    internal class Section
    {
        private ArrayList m_oPageList;
        private Page m_oLastPage;
        private int m_iIndex;
        /// <summary>
        /// When true, GetPlotRange starts at the second page in the list and ignores the first. It
        /// only changes through SharedPage.
        /// </summary>
        private bool m_bSharedPage;
        private Microsoft.Office.Interop.Word.WdSectionStart m_eSectionStart;
        /// <summary>
        /// Number of the previous section's last page, 0 by default. GetPlotRange uses it to add
        /// back the facing page for even or odd section starts.
        /// </summary>
        private int m_iLastPageOfLastSection;

        public Section(int pIndex)
        {
            m_iIndex = pIndex;
            m_oPageList = new ArrayList();
            m_oLastPage = null;
            m_bSharedPage = false;
            m_eSectionStart = Microsoft.Office.Interop.Word.WdSectionStart.wdSectionNewPage;
            m_iLastPageOfLastSection = 0;
        }
        /// <summary>
        /// Also records the page as the last page and sets this section as its parent. Pages keep
        /// their insertion order and duplicate numbers are not rejected.
        /// </summary>
        public void AddPage(Page pPage)
        {
            m_oLastPage = pPage;
            pPage.AddParent(this);
            m_oPageList.Add(pPage);
        }

        /// <summary>
        /// Marks every page with that number. A number that is not in the list changes nothing.
        /// </summary>
        public void SetPageToPlot(int pNum)
        {
            foreach (Page page in m_oPageList)
            {
                if (page.Number == pNum)
                {
                    page.Plot = true;
                }
            }
        }

        public bool PageExists(int pNum)
        {
            foreach (Page page in m_oPageList)
            {
                if (page.Number == pNum)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Walks the page list once. Each plotted page opens or extends a run, and the first
        /// unplotted page after a run closes it at the previous list entry. Returns null when no
        /// page is plotted.
        /// </summary>
        public Range GetPlotRange()
        {
            ArrayList pRanges = new ArrayList();
			
            ArrayList pageNames = new ArrayList();
            int pageCount = 0;
            int startSheet = 0;
            if(m_bSharedPage)
                startSheet = 1;
			
            int firstPage = -1;
            int lastPage = -1;
            bool contSecProblem = false;
            for (int i = startSheet; i < m_oPageList.Count; i++)
            {
                Page page = (Page) m_oPageList[i];
                if (page.Plot)
                {
                    if (firstPage == -1)
                    {
                        // The facing-page rule applies only when the very first considered page
                        // starts a run, and only once per run.
                        if (i == startSheet)
                        {
                            switch (m_eSectionStart)
                            {
                                case Microsoft.Office.Interop.Word.WdSectionStart.wdSectionEvenPage:
                                    // For example, if the previous section ended on page 4 (even),
                                    // firstPage becomes 5 and the run is attributed to the
                                    // previous section.
                                    if ((m_iLastPageOfLastSection%2) == 0)    // Add back the facing page in the case of even/odd pages.
                                    {
                                        firstPage = m_iLastPageOfLastSection + 1;
                                        contSecProblem = true;
                                    }
                                    else
                                    {
                                        firstPage = page.Number;
                                        contSecProblem = false;
                                    }
                                    break;
                                case Microsoft.Office.Interop.Word.WdSectionStart.wdSectionOddPage:
                                    // For example, if the previous section ended on page 3 (odd),
                                    // firstPage becomes 4 and belongs to the previous section.
                                    if ((m_iLastPageOfLastSection%2) == 1)
                                    {
                                        firstPage = m_iLastPageOfLastSection + 1;
                                        contSecProblem = true;
                                    }
                                    else
                                    {
                                        firstPage = page.Number;
                                        contSecProblem = false;
                                    }
                                    break;
                                default:
                                    firstPage = page.Number;
                                    contSecProblem = false;
                                    break;
                            }
                        }
                        else
                        {
                            firstPage = page.Number;
                            contSecProblem = false;
                        }
                    }

                    // Counts only the marked pages of this section; the added facing page is not
                    // included in pageCount.
                    pageCount++;
                    pageNames.Add("Page " + page.Number.ToString() + " Sec " + m_iIndex);
                }
                else if (firstPage != -1)
                {
                    Page lastPg = ((Page)m_oPageList[i-1]);
                    lastPage = lastPg.Number;

                    // Plotted pages 2 to 4 in section 3 give "p2s3-p4s3". With the facing-page
                    // case, the start section becomes 2, as in "p5s2-p7s3".
                    int sectionPlotting = m_iIndex;
                    if(contSecProblem)
                    {
                        sectionPlotting = m_iIndex-1;
                        // The facing page name is inserted at the front of the whole name list,
                        // not at the start of this run.
                        pageNames.Insert(0, "Page " + firstPage.ToString() + " Sec " + sectionPlotting);
                    }

                    // Construct the string
                    string range = "p" + firstPage + "s" + sectionPlotting + "-p" + lastPage + "s" + m_iIndex;

                    //Add to the array
                    pRanges.Add(range);

                    //Restore defaults for future ranges
                    firstPage = -1;
                    // Clearing both values lets a later plotted page start a fresh run without the
                    // facing-page adjustment.
                    contSecProblem = false;
                }
            }
            
            // A run still open after the loop ends at LastPage, the most recently added page.
            if (firstPage != -1) {
                lastPage = LastPage.Number;
                    
                int sectionPlotting = m_iIndex;
                if (contSecProblem) {
                    sectionPlotting = m_iIndex-1;
                    pageNames.Insert(0, "Page " + firstPage.ToString() + " Sec " + sectionPlotting);
                }

                // Construct the string for the last page set
                string range = "p" + firstPage + "s" + sectionPlotting + "-p" + lastPage + "s" + m_iIndex;

                //Add to the array
                pRanges.Add(range);
            }
			
			
            // Runs are joined with commas, for example "p1s2-p2s2,p5s2-p5s2". A single plotted
            // page still yields a start and an end.
            if (pRanges.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                for(int i=0; i<pRanges.Count; i++) {
                    sb.Append((string)pRanges[i]);

                    if(i!=pRanges.Count-1)
                        sb.Append(",");
                }
                    
                Range range1 = new Range(sb.ToString(), pageCount, pageNames);
                return range1;
            }
            else
            {
                return null;
            }
        }

        public int Index
        {
            get
            {
                return m_iIndex;
            }
        }

        /// <summary>
        /// Null until the first AddPage call.
        /// </summary>
        public Page LastPage
        {
            get
            {
                return m_oLastPage;
            }
        }

        public bool SharedPage
        {
            get
            {
                return m_bSharedPage;
            }
            set
            {
                m_bSharedPage = value;
            }
        }

        public Microsoft.Office.Interop.Word.WdSectionStart SectionStart
        {
            get
            {
                return m_eSectionStart;
            }
            set
            {
                m_eSectionStart = value;
            }
        }

        public int LastPageOfLastSection
        {
            get
            {
                return m_iLastPageOfLastSection;
            }
            set
            {
                m_iLastPageOfLastSection = value;
            }
        }
    }

    /// <summary>
    /// Result of GetPlotRange: the range string, the count of plotted pages and their names. Width
    /// and height default to 612 by 792 and can be set.
    /// </summary>
    internal class Range{
        private string m_oRangeString;
        private int m_iPageCount;
        private double m_dWidth;
        private double m_dHeight;
        private ArrayList m_oPageNames;

        public Range(string pRangeString, int pPageCount, ArrayList pPageNames)
        {
            this.m_oRangeString = pRangeString;
            this.m_iPageCount = pPageCount;
            this.m_dWidth = 612;
            this.m_dHeight = 792;
            // Keeps the list reference it is given, so later changes to that list show through
            // PageNames.
            m_oPageNames = pPageNames;
        }

        public int PageCount
        {
            get
            {
                return this.m_iPageCount;
            }
        }
		
        /// <summary>
        /// Returns the comma-joined range string exactly as GetPlotRange built it.
        /// </summary>
        public override string ToString()
        {
            return this.m_oRangeString;
        }

        public double Width
        {
            get
            {
                return this.m_dWidth;
            }
            set
            {
                this.m_dWidth = value;
            }
        }

        public double Height
        {
            get
            {
                return this.m_dHeight;
            }
            set
            {
                this.m_dHeight = value;
            }
        }

        public ArrayList PageNames {
            get {
                return m_oPageNames;
            }
        }
    }

}
