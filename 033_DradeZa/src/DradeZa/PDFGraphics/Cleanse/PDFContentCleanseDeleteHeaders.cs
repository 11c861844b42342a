using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Use this class to remove headers and footers from the page content (XObject)
    /// </summary>
    internal class PDFContentCleanseDeleteHeaders : PDFContentCleanseBase
    {
        /// <summary>
        /// Constructs the PDFContentCleanseDeleteHeaders
        /// </summary>
        /// <param name="pDoc">Document to cleanse</param>
        /// <param name="pDocObject">Document Object to cleanse</param>
        /// <param name="pPDFStreamList">Stream List</param>
        /// <param name="pProgressID">Progress identifier</param>
        internal PDFContentCleanseDeleteHeaders(Document pDoc, DocObject pDocObject, List<DradeZa.PDFTypes.PDFStream> pPDFStreamList, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, System.Drawing.RectangleF.Empty, pProgressID)
        {

        }

        /// <summary>
        /// Use this method to delete headers
        /// </summary>
        /// <returns>True if any header or footer was removed</returns>
        protected internal override bool CleanseData()
        {
            DradeZa.Util.PDFUtil.Report.TimerStart("Cleanse.CleanseHeader");

            int dropCount = 0;
            int commandCount = m_oParseCmdItemList.Count;

            List<string> lRemoveHeaderFooterList = new List<string>();

            for (int i = 0; i < commandCount; i++)
            {
                ParseCommandItems.ParseCommandItem pilaster = m_oParseCmdItemList[i];
                // 17519 is the code this parser gives the Do operator, whose first operand names
                // the XObject to draw.
                if (pilaster.Command == 17519) //Do
                {
                    DradeZa.PDFTypes.PDFName name = new DradeZa.PDFTypes.PDFName(pilaster[0].ToString(), true);

                    DradeZa.PDFTypes.PDFObject pdfobj = m_oDocObject.GetDictionaryValue("XObject", name.Value);

                    if (pdfobj is DradeZa.PDFTypes.PDFStream)
                    {
                        DradeZa.PDFTypes.PDFStream pdfStream = pdfobj as DradeZa.PDFTypes.PDFStream;

                        // The Subtype value is cast to a name and read with no null check, so a
                        // stream lacking it or holding another type would throw here.
                        string type = (pdfStream[CMD_DO_SUBTYPE] as DradeZa.PDFTypes.PDFName).Value;

                        // is HeaderFooter?
                        if ((type == "Form") && (PageHeaderFooter.IsHeaderFooter(pdfStream)))
                        {
                            // A name used by several Do commands is queued once, so each resource
                            // entry is deleted a single time even though every matching command is
                            // still marked.
                            if (!lRemoveHeaderFooterList.Contains(name.Value))
                            {
                                lRemoveHeaderFooterList.Add(name.Value);
                            }

                            // Marking the command droppable, rather than removing it from the
                            // list, keeps the command count and indexes stable during the loop.
                            pilaster.Droppable = true;
                            dropCount++;
                        }
                    }
                }
            }

            // Resource entries are deleted only after the scan, because the lookup above reads the
            // XObject dictionary for each later Do command.
            foreach (string headerName in lRemoveHeaderFooterList)
            {
                m_oPage.DeleteDictionaryPair("XObject", headerName);
            }

            DradeZa.Util.PDFUtil.Report.TimerEnd("Cleanse.CleanseHeader");
            // The dropCount value is the number of commands marked droppable.
            DradeZa.Util.PDFUtil.Report.NamedValue("Cleanse.CleaneDrop", dropCount);

            // Report changes if any headers were found
            if (lRemoveHeaderFooterList.Count > 0)
            {
                // True only when at least one header or footer name was found; an empty command
                // list reports no change.
                return true;
            }

            return false;
        }
    }
}
