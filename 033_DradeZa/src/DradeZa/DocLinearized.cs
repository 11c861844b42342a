/*
 * Wraps a PDF linearization dictionary and checks whether it still describes the file.
 * ParseLinearized returns null unless the object is a dictionary. IsValid requires the Linearized
 * entry to equal 1 and the L entry to match the actual file length, taken from the remote stream
 * or the local file, and caches the answer. PageEndMark and XRefPosistion read the E and T entries
 * directly.
 */
using System;

using DradeZa.PDFTypes;

namespace DradeZa
{
    internal class DocLinearized
    {
        public static DocLinearized ParseLinearized(Document pDoc, PDFObject pObj)
        {
            if (pObj == null)
            {
                return null;
            }

            if (!(pObj is PDFDictionary))
            {
                return null;
            }

            return new DocLinearized(pDoc, pObj as PDFDictionary);
        }

        private DocLinearized(Document pDoc, PDFDictionary pDict)
        {
            // A value of -1 means not yet checked; the first IsValid call stores 0 or 1, so the
            // file length is read only once.
            _isValid = -1;
            _linDoc = pDoc;
            _linDict = pDict;
        }

        public bool IsValid()
        {
            if (_isValid < 0)
            {
                PDFNumber num_linear = _linDict["Linearized"] as PDFNumber;
                if (num_linear == null || num_linear.ValueFloat != 1.0f)
                {
                    _isValid = 0;
                }
                else
                {
                    long file_len = 0;

                    if (_linDoc.IsRemote)
                    {
                        file_len = _linDoc.GetStreamForRemoteFile().Length;
                    }
                    else
                    {
                        string strLocalFile = _linDoc.LocalFileName;
                        System.IO.FileInfo fi = new System.IO.FileInfo(strLocalFile);
                        file_len = fi.Length;
                    }

                    PDFNumber num_len = _linDict["L"] as PDFNumber;
                    // Any size mismatch fails the check, e.g. a file longer than L because data
                    // was appended after linearization.
                    if (num_len == null || file_len != num_len.ValueInt)
                    {
                        _isValid = 0;
                    }
                    else
                    {
                        _isValid = 1;
                    }
                }
            }

            return (_isValid > 0);
        }

        public Int32 PageEndMark
        {
            get
            {
                // Throws NullReferenceException if E is absent or not a number, and does not
                // consult IsValid.
                PDFNumber num_pageend = _linDict["E"] as PDFNumber;
                return num_pageend.ValueInt;
            }
        }

        public Int32 XRefPosistion
        {
            get
            {
                PDFNumber num_xref = _linDict["T"] as PDFNumber;
                return num_xref.ValueInt;
            }
        }

        private int _isValid;
        private Document _linDoc;
        private PDFDictionary _linDict;
    }
}
