/*
 * Builds, from an Aspose.Words document's layout, a per-section table of layout page indexes and
 * printed page labels. It then turns page specifiers (a page label and/or a 1-based section
 * number) into page indexes, and page indexes back into specifiers. The constructor walks the
 * sections in order, carrying a running page label forward and applying each section's break type
 * and restart settings. Lookups by label scan the sections one by one. Lookups by index
 * binary-search the list, which stays in section order. Range queries resolve the start and the
 * end separately, and fail as a whole if either one fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviDex;
using Aspose.Words;
using Aspose.Words.Layout;

namespace Mirilix.Distillery.Word
{
    public class DocSectionTable
    {
        private class SectionPageInfo
        {
            /// <summary>
            /// Zero-based position of the section in doc.Sections; specifiers use this value plus
            /// one.
            /// </summary>
            public int SectionIndex;
            public int StartPageIndex;
            public int EndPageIndex;
            /// <summary>
            /// Printed page number of the section's first page.
            /// </summary>
            public int StartPageLabel;
            
            public SectionPageInfo(int section, int start, int end, int lbl)
            {
                SectionIndex = section;
                StartPageIndex = start;
                EndPageIndex = end;
                StartPageLabel = lbl;
            }

            /// <summary>
            /// With isAbsolute, the value is already a page index and is returned only if it lies
            /// in this section. Otherwise the label is shifted by the section offset. Example:
            /// start index 5, end index 8, start label 1: label 3 gives 3-1+5=7, and label 5 gives
            /// 9, which is past 8, so -1.
            /// </summary>
            public int GetPageIndex(int pageLabel, bool isAbsolute)
            {
                if (isAbsolute)
                {
                    int idx = pageLabel;
                    if (idx < StartPageIndex || idx > EndPageIndex)
                    {
                        return -1;
                    }

                    return idx;
                }
                else
                {
                    if (pageLabel < StartPageLabel)
                    {
                        return -1;
                    }

                    int idx = pageLabel - StartPageLabel + StartPageIndex;
                    if (idx > EndPageIndex)
                    {
                        return -1;
                    }

                    return idx;
                }
            }

            public bool ContainsPageLabel(int pageLabel)
            {
                // A label below StartPageLabel maps below StartPageIndex, so the range check
                // rejects it without a separate test.
                int pageIdx = StartPageIndex + (pageLabel - StartPageLabel);
                return ContainsPageIndex(pageIdx);
            }

            public bool ContainsPageIndex(int pageIndex)
            {
                return StartPageIndex <= pageIndex && pageIndex <= EndPageIndex;
            }

            public PageSpecifier GetPageSpecifier(int pageIndex)
            {
                ContainsPageIndex(pageIndex);
                if (!ContainsPageIndex(pageIndex))
                {
                    return null;
                }
                // Inverse of the label mapping. With start index 5 and start label 1, index 7
                // gives label 3. The section number is made 1-based.
                return new PageSpecifier(StartPageLabel + pageIndex - StartPageIndex, SectionIndex + 1);
            }

            public PageSpecifier FirstPage
            {
                get
                {
                    return new PageSpecifier(StartPageLabel, SectionIndex + 1);
                }
            }

            public PageSpecifier LastPage
            {
                get
                {
                    // Label of the section's last page. Example: start label 1, indexes 5..8 gives
                    // label 4.
                    return new PageSpecifier(StartPageLabel + EndPageIndex - StartPageIndex, SectionIndex + 1);
                }
            }
        }
        /// <summary>
        /// Orders sections by start page index only. BinarySearch in GetPageSpecifierFromPageIndex
        /// relies on this.
        /// </summary>
        private class SectionPageInfoComp : Comparer<SectionPageInfo>
        {
            public override int Compare(SectionPageInfo info1, SectionPageInfo info2)
            {
                return info1.StartPageIndex.CompareTo(info2.StartPageIndex);
            }
        }

        private List<SectionPageInfo> _sections;

        //[Aspose.Words.Layout.LayoutCollector](https://reference.aspose.com/words/net/aspose.words.layout/layoutcollector/)
        // was made protected internal in words 17.8 for some reason
        // workaround is to apply Try Catch and use the default value if it fails
        private int GetStartPageIndex(LayoutCollector layoutCollector, Section section, int defaultValue)
        {
            try 
            { 
                return layoutCollector.GetStartPageIndex((Node)section); 
            }
            catch 
            { 
                return defaultValue; 
            }
        }

        //[Aspose.Words.Layout.LayoutCollector](https://reference.aspose.com/words/net/aspose.words.layout/layoutcollector/)
        // was made protected internal in words 17.8 for some reason
        // workaround is to apply Try Catch and use the default value if it fails
        private int GetEndPageIndex(LayoutCollector layoutCollector, Section section, int defaultValue)
        {
            try 
            { 
                return layoutCollector.GetEndPageIndex((Node)section); 
            }
            catch 
            { 
                return defaultValue; 
            }
        }

        public DocSectionTable(Document doc)
        {
            // The label starts at 0, so a first section with a hard break and no restart gets
            // label 1.
            int currentPageLabel = 0;
            var layoutCollector = new LayoutCollector(doc);
            _sections = doc.Sections.ToArray().Select((section, indexSection) =>
            {
                PageSetup pageSetup = section.PageSetup;
                currentPageLabel = GetPageNumberAfterSectionBreak(pageSetup, currentPageLabel);
                int startPageIndex = GetStartPageIndex(layoutCollector, section, 0);
                // If the end lookup fails, the end falls back to the start index, so the section
                // is treated as one page.
                int endPageIndex = GetEndPageIndex(layoutCollector, section, startPageIndex);
                var currentPage = new SectionPageInfo(indexSection, startPageIndex, endPageIndex, currentPageLabel);
                // The label moves on by the number of pages after the section's first one. The
                // next hard break adds the +1. Example: pages 1–3 with label 1 leave 3, and a
                // following NewPage section starts at 4. A continuous section keeps the running
                // label, since it shares the previous page.
                if (endPageIndex - startPageIndex > 0)
                {
                    currentPageLabel += endPageIndex - startPageIndex;
                }
                return currentPage;
            }).ToList();
        }

        private static int GetPageNumberAfterSectionBreak(PageSetup sectionPageInfo, int currentPageLabel)
        {

            int result = currentPageLabel;
            SectionStart sectionStart = sectionPageInfo.SectionStart;
            if (IsHardSectionBreak(sectionStart))
            {
                // Restart uses the section's own starting number; otherwise numbering goes on from
                // the next page.
                result = sectionPageInfo.RestartPageNumbering ? sectionPageInfo.PageStartingNumber : currentPageLabel + 1;
                // Even Page / Odd Page section breaks will put 'Page Is Blank' spaces on pages in order 
                // to get required formatting for the section.
                if (sectionStart == SectionStart.OddPage && (result % 2) == 0)
                {
                    // An odd-page break landing on label 4 moves to 5; an even-page break works
                    // the same way for odd labels.
                    result++;
                }
                else if (sectionStart == SectionStart.EvenPage && result % 2 == 1)
                {
                    result++;
                }
            }
            // Applies to every section, continuous ones included, so the label is never below
            // PageStartingNumber.
            result = Math.Max(sectionPageInfo.PageStartingNumber, result);
            return result;
        }

        /// <summary>
        /// Only new, odd and even page breaks start a new page; continuous and column breaks do
        /// not.
        /// </summary>
        private static bool IsHardSectionBreak(SectionStart typeOfSectionBreak)
        {
            switch (typeOfSectionBreak)
            {
                case SectionStart.EvenPage:
                case SectionStart.NewPage:
                case SectionStart.OddPage:
                    return true;
            }
            return false;
        }

        public int GetPageIndex(PageSpecifier specifier, bool isAbsolute)
        {
            // A specifier that gives a section but no page resolves to that section's first page
            // index.
            return GetRangeStartOrEnd(specifier, true, isAbsolute);
        }


        public int GetPageIndex(int page, int section, bool isAbsolute)
        {
            return GetPageIndex(new PageSpecifier(page, section), isAbsolute);
        }

        public PageIndexRange GetPageIndexRange(PageSpecifier specifier, bool isAbsolute)
        {
            return GetPageIndexRange(specifier, specifier, isAbsolute);
        }

        /// <summary>
        /// A section-only specifier resolves to the section's start on one side and its end on the
        /// other. So giving section 2 as both ends covers the whole section. Null means either end
        /// could not be resolved.
        /// </summary>
        public PageIndexRange GetPageIndexRange(PageSpecifier specifierFrom, PageSpecifier specifierTo, bool isAbsolute)
        {
            int from = GetRangeStartOrEnd(specifierFrom, true, isAbsolute);
            int to = GetRangeStartOrEnd(specifierTo, false, isAbsolute);
            if (from < 0 || to < 0)
            {
                return null;
            }
            return new PageIndexRange(from, to);
        }

        public PageSpecifier FirstPage
        {
            get
            {
                // Throws when the document has no sections, since the list is then empty.
                return _sections[0].FirstPage;
            }
        }

        public PageSpecifier LastPage
        {
            get
            {
                return _sections.Last().LastPage;

            }
        }


        public PageSpecifier GetPageSpecifierFromPageIndex(int page)
        {
            // Only StartPageIndex matters to the comparer, so the other fields are placeholders.
            var info = new SectionPageInfo(-1, page, -1, -1);
            int indx = _sections.BinarySearch(info, new SectionPageInfoComp());
            // A miss yields the complement of the insertion point; subtracting one picks the
            // section that starts before the page. Example: starts [1,4,7] and page 5 give ~2,
            // then index 1.
            indx = indx < 0 ? ~indx - 1 : indx;
            if (indx < 0 || indx >= _sections.Count())
            {
                return null;
            }
            var spec = _sections[indx].GetPageSpecifier(page);
            // When the page lies outside the chosen section, for example in a gap, the following
            // section is tried once.
            if (spec == null && indx + 1 < _sections.Count)
            {
                return _sections[indx + 1].GetPageSpecifier(page);
            }
            return spec;
        }

        /// <summary>
        /// Returns the 1-based number of the first section whose labels include the page. Unknown
        /// labels fall back to section 1, where the later index lookup returns -1 if they lie
        /// outside it.
        /// </summary>
        private int FindSectionForPage(int pageLabel)
        {
            foreach (var info in _sections)
            {
                if (info.ContainsPageLabel(pageLabel))
                {
                    return info.SectionIndex + 1;
                }
            }
            return 1;
        }

        private int GetRangeStartOrEnd(PageSpecifier specifier, bool isStart, bool isAbsolute)
        {
            // With no section, an absolute page is returned as given, without any range check.
            if (!specifier.HasSection)
            {
                if (isAbsolute)
                {
                    return specifier.Page;
                }
                int sectionIdx = FindSectionForPage(specifier.Page);
                specifier = new PageSpecifier(specifier.Page, sectionIdx);
            }

            // Section numbers are 1-based; anything outside 1..Count gives -1.
            int idx = specifier.Section - 1;
            if (idx < 0 || idx >= _sections.Count)
            {
                return -1;
            }
            SectionPageInfo info = _sections[idx];
            if (!specifier.HasPage)
            {
                return isStart ? info.StartPageIndex : info.EndPageIndex;
            }
            return info.GetPageIndex(specifier.Page, isAbsolute);
        }
    }
}
