/*
 * Extracts a JavaScript source from a PDF object and runs it in the owning document's JavaScript
 * context. The constructor resolves the object through the document's cross-reference lookup. A
 * string is decoded directly as a PDF text string, while a stream is decompressed, read in full
 * and decoded the same way. Run hands the script to the context and discards its return value.
 */
using System;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.JavaScript
{
    public class JavaScriptCode
    {
        private Document m_oDoc;
        private String m_sScript;
        #region Public Properties
        public String Script { get { return m_sScript; } }
        #endregion Public Properties

        internal JavaScriptCode(Document pDoc, PDFObject pObject)
        {
            m_oDoc = pDoc;
            this.Parse(pObject);
        }

        /// <summary>
        /// Script stays null when the object resolves to neither a string nor a stream, and Run
        /// then returns false without using any context.
        /// </summary>
        private void Parse(PDFObject pObject)
        {
            m_sScript = null;
            PDFString oString = m_oDoc.GetXRefItem(pObject) as PDFString;
            if (oString != null)
            {
                PDFTextString oText = new PDFTextString(oString);
                m_sScript = oText.Value;
            }
            else
            {
                PDFStream oStream = m_oDoc.GetXRefItem(pObject) as PDFStream;
                if (oStream != null)
                {
                    Stream oJSBuf = oStream.DeCompress(m_oDoc);
                    MemoryStream ms = new MemoryStream();
                    // Copies the decompressed stream 4096 bytes at a time until Read returns 0; a
                    // 10000-byte script takes reads of 4096, 4096 and 1808 bytes, then one that
                    // returns 0.
                    Int32 iRead = 4096;
                    Byte[] bJSBuffer = new Byte[iRead];
                    Int32 iSegSize = -1;
                    while (iSegSize != 0)
                    {
                        iSegSize = oJSBuf.Read(bJSBuffer, 0, iRead);
                        if (iSegSize > 0)
                            ms.Write(bJSBuffer, 0, iSegSize);
                    }
                    oJSBuf.Dispose();
                    ms.Position = 0;
                    // The bytes are decoded only after the whole stream is collected, so a
                    // character whose bytes fall across two reads is still decoded in one piece.
                    PDFTextString oText = new PDFTextString(ms.ToArray());
                    m_sScript = oText.Value;
                }
            }
        }
        /// <summary>
        /// Tries to run the script
        /// </summary>
        /// <param name="pEvent"></param>
        /// <returns>False, if the script cannot be run or its execution failed. True, if execution is successful.</returns>
        public Boolean Run(JavaScriptEvent pEvent)
        {
            // A null context returns false instead of throwing, and any exception from the run is
            // reported and turned into false.
            try
            {
                if (m_sScript == null)
                    return false;

                AJavaScriptContext oCntxt = m_oDoc.JavaScriptContext;
                if (oCntxt == null)
                    return false;

                String sRetVam;
                return oCntxt.Run(pEvent, m_sScript, out sRetVam);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }
    }
}
