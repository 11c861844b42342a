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

        public abstract List<int> GetPageRange();

        public abstract void CloseDocument(DMSCheckInToken pCheckInToken);
    }
}
