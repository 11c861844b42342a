using System.IO;
using DradeZa.PDFTypes;

namespace DradeZa.Forms
{
    /// <summary>
    /// Saving a dynamic XFA document: Document re-opens an untouched copy of the original file and
    /// calls CopyDict on that copy's form with the edited document, then publishes the copy.
    /// </summary>
    public partial class AcroForm
    {
        /// <summary>
        /// Puts the XFA data of pSource's form into this form's XFA streams: packet by packet (same
        /// packet name) when the XFA entry is an array of (name, stream) pairs, or the whole stream
        /// when it is a single stream. Each stream is re-encoded with its own filters. Packets that
        /// stand only on one side are left as they are.
        /// </summary>
        internal void CopyDict(Document pSource)
        {
            AcroForm oSourceForm = pSource?.DocCatalog?.AcroForm;
            if (oSourceForm == null || m_oDict == null || oSourceForm.m_oDict == null)
            {
                return;
            }

            PDFObject oSourceXFA = pSource.GetXRefItem(oSourceForm.m_oDict[KEY_XFA]);
            PDFObject oXFA = m_oDoc.GetXRefItem(m_oDict[KEY_XFA]);

            if (oSourceXFA is PDFStream oSourceStream && oXFA is PDFStream oStream)
            {
                CopyXFAStream(pSource, oSourceStream, oStream);
            }
            else if (oSourceXFA is PDFArray oSourceArray && oXFA is PDFArray oArray)
            {
                for (int i = 0; i + 1 < oArray.Length; i += 2)
                {
                    string sName = (m_oDoc.GetXRefItem(oArray[i]) as PDFString)?.Value;
                    PDFStream oPacket = m_oDoc.GetXRefItem(oArray[i + 1]) as PDFStream;
                    if (sName == null || oPacket == null)
                    {
                        continue;
                    }

                    for (int j = 0; j + 1 < oSourceArray.Length; j += 2)
                    {
                        if ((pSource.GetXRefItem(oSourceArray[j]) as PDFString)?.Value == sName)
                        {
                            PDFStream oSourcePacket = pSource.GetXRefItem(oSourceArray[j + 1]) as PDFStream;
                            if (oSourcePacket != null)
                            {
                                CopyXFAStream(pSource, oSourcePacket, oPacket);
                            }
                            break;
                        }
                    }
                }
            }
        }

        private void CopyXFAStream(Document pSource, PDFStream pFrom, PDFStream pTo)
        {
            using (Stream oData = pFrom.DeCompress(pSource))
            {
                // Compress marks the stream edited in this document and replaces its data block.
                pTo.Compress(m_oDoc, oData);
            }
        }
    }
}
