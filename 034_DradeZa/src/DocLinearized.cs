/*
 * Wraps an object that may be the document's linearization parameter dictionary and checks it
 * lazily. ParseLinearized accepts only dictionaries and returns null for anything else, while the
 * constructor does no checking. IsValid compares the "Linearized" version and the "L" length with
 * the document's real size and caches the outcome. PageEndMark and XRefPosistion read the "E" and
 * "T" numbers straight from the dictionary.
 */
using DradeZa.PDFTypes;

namespace DradeZa
{
    //See spec: ISO 32000-1:2008, Appendix F.
    internal class DocLinearized
    {
        private const string KEY_LINEARIZED = "Linearized";
        private const string KEY_LENGTH = "L";
        private const string KEY_HINTS = "H";
        private const string KEY_PAGEOBJECT = "O";
        private const string KEY_ENDOFPAGE = "E";
        private const string KEY_NUMOFPAGES = "N";
        private const string KEY_XREFTABLE = "T";
        private const string KEY_PAGENUMBER = "P";
        private const float SUPPORTED_VERSION = 1.0f;

        /// <summary>
        /// Three-state cache for IsValid: -1 means not yet checked, 0 invalid, 1 valid. The
        /// constructor sets -1, so the checks run on the first call only.
        /// </summary>
        private int m_iIsValid;
        private Document m_oDoc;
        private PDFDictionary m_oDict;

        public static DocLinearized ParseLinearized(Document pDoc, PDFObject pObj)
        {
            // A null object and a non-dictionary object both give null, so callers must test the
            // result before using it.
            if(pObj==null)
                return null;
            if(!(pObj is PDFDictionary))
                return null;
            return new DocLinearized(pDoc, pObj as PDFDictionary);
        }
        private DocLinearized(Document pDoc, PDFDictionary pDict)
        {
            m_iIsValid = -1;
            m_oDoc = pDoc;
            m_oDict = pDict;
        }

        public bool IsValid()
        {
            if(m_iIsValid<0)
            {
                PDFNumber lingNum=m_oDict[KEY_LINEARIZED] as PDFNumber;
                // The float comparison is exact, so only a version of exactly 1.0 passes; a
                // missing or non-numeric entry fails as well.
                if(lingNum==null || lingNum.ValueFloat != SUPPORTED_VERSION)
                {
                    m_iIsValid=0;
                    return false;
                }

                long length=0;
                // A remote document takes its size from its stream, and a local one asks its file
                // source.
                if(m_oDoc.IsRemote)
                    length=m_oDoc.Stream.Length;
                else
                    length=m_oDoc.FileSource.GetFileSize();
                PDFNumber lengthNum = m_oDict[KEY_LENGTH] as PDFNumber;
                // The dictionary's length must equal the actual size; a file appended to after
                // linearization fails here, as does a missing "L" entry.
                if(lengthNum==null || length!=lengthNum.ValueInt)
                {
                    m_iIsValid=0;
                    return false;
                }
                else
                    m_iIsValid=1;
            }
            return (m_iIsValid>0);
        }

        public int PageEndMark
        {
            get
            {
                // Assumes an "E" number entry is present; IsValid does not check for it, and
                // neither does XRefPosistion for "T".
                PDFNumber endPageMark = m_oDict[KEY_ENDOFPAGE] as PDFNumber;
                return endPageMark.ValueInt;
            }
        }

        public int XRefPosistion
        {
            get
            {
                PDFNumber xRef = m_oDict[KEY_XREFTABLE] as PDFNumber;
                return xRef.ValueInt;
            }
        }
    }
}
