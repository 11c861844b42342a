using System.Collections.Generic;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// Pairs a source document with the page list, file name and destination folder for one output
    /// of a split; the list is held by reference, not copied.
    /// </summary>
    public class SplitItem
    {
        public SplitItem(Document pSourceDocument, ADMSFolder pDMSFolder, string pFileName, List<int> pPages)
        {
            this.SourceDocument = pSourceDocument;
            this.DMSFolder = pDMSFolder;
            this.FileName = pFileName;
            this.Pages = pPages;
        }

        /// <summary>
        /// The source document
        /// </summary>
        public Document SourceDocument { get; private set; }
        /// <summary>
        /// The destination folder
        /// </summary>
        public ADMSFolder DMSFolder { get; private set; }
        /// <summary>
        /// The file name
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// The pages
        /// </summary>
        public List<int> Pages { get; private set; }
    }
}
