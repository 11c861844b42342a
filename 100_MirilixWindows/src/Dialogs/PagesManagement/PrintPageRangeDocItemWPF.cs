/*
 * Print-specific doc item that only forwards to PageRangeDocItemWPF constructors. The overload
 * that takes the allowed flags always turns on custom parsing, while the other overload does not
 * pass that argument.
 */
using System.Collections.Generic;
using DradeZa;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class PrintPageRangeDocItemWPF : PageRangeDocItemWPF
    {
        public PrintPageRangeDocItemWPF(Document pDoc, PageRangeFlags pAllowedPageRanges, List<int> pSelectedPages, int pActivePage, bool pShowFolderPath = true) :
            base(pDoc, pAllowedPageRanges, pSelectedPages, pActivePage, pShowFolderPath, useCustomParsing: true)
        { }

        public PrintPageRangeDocItemWPF(Document pDoc, List<int> pSelectedPages, int pActivePage, bool pShowFolderPath = true) :
            base(pDoc, pSelectedPages, pActivePage, pShowFolderPath)
        { }
    }
}
