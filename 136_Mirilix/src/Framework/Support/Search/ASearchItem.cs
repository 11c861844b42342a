using System.Collections.Generic;
using DradeZa;
using Mirilix.Framework.DMS;

namespace Mirilix.Framework.Support.Search
{
    /// <summary>
    /// A document that a batch search runs over: it supplies the file, the pages to search, and how
    /// to close it afterwards, including DMS check-in.
    /// </summary>
    public abstract class ASearchItem
    {
        public abstract string GetFilename();

        public abstract Document GetDocument(DradeZa.Documents pTempDocuments, bool pForEdit = true);

        /// <summary>
        /// The document as GetDocument gives it; one that cannot be had is listed in pSummary as
        /// unable to open, when a summary is given.
        /// </summary>
        public Document GetDocument(DradeZa.Documents pTempDocuments, BatchSearchSummary pSummary, bool pForEdit)
        {
            Document document = GetDocument(pTempDocuments, pForEdit);
            if (document == null && pSummary != null)
            {
                pSummary.UnableToOpen.Add(GetFilename());
            }
            return document;
        }

        public abstract List<int> GetPageRange();

        public abstract void CloseDocument(DMSCheckInToken pCheckInToken);
    }
}
