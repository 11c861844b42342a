using System.Collections.Generic;
using System.Linq;
using DradeZa;

namespace Mirilix.Redline.Dialogs.PagesManagement.InsertFiles
{
    /// <summary>
    /// Container to hold data about the selected files to be inserted into a target document
    /// </summary>
    public class InsertFileData
    {
        /*--------------------------------- Instance Variables ---------------------------------*/

        private Document m_pDoc;
        /// <summary>
        /// Start and end are 1-based and inclusive; nothing here checks that they lie within the
        /// document or that start does not exceed end.
        /// </summary>
        private int m_nStartPage;
        private int m_nEndPage;
        /// <summary>
        /// The pages chosen one by one, or null when the data is the start-end range.
        /// </summary>
        private List<int> m_oPages;

        /*----------------------------------- Constructors ------------------------------------*/

        /// <summary>
        /// Create a new InsertFileData
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pStartPage"></param>
        /// <param name="pEndPage"></param>
        public InsertFileData( Document pDoc, int pStartPage, int pEndPage )
        {
            m_pDoc = pDoc;
            m_nStartPage = pStartPage;
            m_nEndPage = pEndPage;
        }

        /// <summary>
        /// Create a new InsertFileData of the given pages, in the order given; the start and end
        /// pages are the lowest and highest of them
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pPages"></param>
        public InsertFileData( Document pDoc, List<int> pPages )
        {
            m_pDoc = pDoc;
            m_oPages = new List<int>( pPages );
            m_nStartPage = pPages.Min();
            m_nEndPage = pPages.Max();
        }

        /*--------------------------------- Properties ---------------------------------*/

        /// <summary>
        /// Corresponding Document
        /// </summary>
        public Document Document
        {
            get
            {
                return m_pDoc;
            }
        }

        /// <summary>
        /// Starting page number (1-based)
        /// </summary>
        public int StartPage
        {
            get
            {
                return m_nStartPage;
            }
        }

        /// <summary>
        /// Ending page number (1-based)
        /// </summary>
        public int EndPage
        {
            get
            {
                return m_nEndPage;
            }
        }

        /*----------------------------------- Methods ------------------------------------*/

        /// <summary>
        /// Gets a list of page numbers in the inserted document based on the
        /// associated start and end pages in the selected document
        /// </summary>
        /// <returns>List of ints corresponding to inserted page numbers</returns>
        public List<int> GetPagesList()
        {
            if( m_oPages != null )
            {
                return new List<int>( m_oPages );
            }

            var result = new List<int>();
            // Inclusive range: start 3 and end 5 give [3, 4, 5]. If start is greater than end the
            // list is empty rather than reversed.
            for( int ndx = m_nStartPage; ndx <= m_nEndPage; ndx++ )
            {
                result.Add( ndx );
            }

            return result;
        }
    }
}
