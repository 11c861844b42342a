/*
 * Pairs a document with the page numbers whose markup ReadMarkupSynchronous reads.
 */
using DradeZa;
using System.Collections.Generic;

namespace Mirilix.Core.Application.BatchSummary
{
    public class PageRangeDoc
    {
        public PageRangeDoc(Document document, List<int> pages)
        {
            Document = document;
            Pages = pages;
        }

        public Document Document { get; set; }
        public List<int> Pages { get; set; }
    }
}
