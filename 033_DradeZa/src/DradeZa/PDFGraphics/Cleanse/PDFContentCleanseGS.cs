using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using DradeZa;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Use this class to correct the graphics state in the page content (XObject)
    /// </summary>
    internal class PDFContentCleanseGS : PDFContentCleanseBase
    {
        /// <summary>
        /// Constructs the PDFContentCleanseGS
        /// </summary>
        /// <param name="pDoc">Document to cleanse</param>
        /// <param name="pDocObject">Document object to cleanse</param>
        /// <param name="pPDFStreamList">Stream List</param>
        /// <param name="pProgressID">Progress identifier</param>
        internal PDFContentCleanseGS(Document pDoc, DocObject pDocObject, List<PDFTypes.PDFStream> pPDFStreamList, int pProgressID)
            : base(pDoc, pDocObject, pPDFStreamList, RectangleF.Empty, pProgressID)
        {

        }

        /// <summary>
        /// All graphics state correction lives in the base class; this subclass only selects that
        /// routine.
        /// </summary>
        internal override protected bool CleanseData()
        {
            // The result tells the caller whether the page content was changed.
            return CleanseDataGSCorrection();
        }
    }
}
