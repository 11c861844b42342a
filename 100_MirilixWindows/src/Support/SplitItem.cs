/*
 * Carries one output of a document split: the source document, target DMS folder, file name and
 * page list, all set only by the constructor; Pages keeps the caller's list itself, so later
 * changes to it show through.
 */
using System.Collections.Generic;

namespace Mirilix.Windows.Support
{
    public class SplitItem
    {
        #region Constructors

        public SplitItem(PDF.Document pSourceDocument, DMS.ADMSFolder pDMSFolder, string pFileName, List<int> pPages)
        {
            this.SourceDocument = pSourceDocument;
            this.DMSFolder = pDMSFolder;
            this.FileName = pFileName;
            this.Pages = pPages;
        }

        #endregion // Constructors
        #region Properties

        public DradeZa.Document SourceDocument { get; private set; }

        public Mirilix.Windows.DMS.ADMSFolder DMSFolder { get; private set; }

        public string FileName { get; private set; }
        
        public List<int> Pages { get; private set; }

        #endregion // Properties
    }
}
