/*
 * Loads a script from a PDF object as text when constructed, and later hands it to the document's
 * JavaScript context to run. The object is resolved through the document; a string is decoded
 * directly, while a stream is decompressed and read fully before decoding. Running returns false
 * when no script was loaded, no context exists, or an exception is thrown.
 */
using System;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using SysDebug = System.Diagnostics.Debug;

namespace DradeZa.JavaScript
{
    public class JavaScriptCode
    {
        private Document m_oDoc;
        private string m_sScript;

        #region Methods
        //---------------------------------------------------------------------------------
        internal JavaScriptCode(Document pDoc, PDFObject pObject)
        {
            // Set before Parse, which resolves the object through this document.
            m_oDoc = pDoc;

            Parse(pObject);
        }
        //---------------------------------------------------------------------------------
        private void Parse(PDFObject pObject)
        {
            // Stays null when the resolved object is neither a string nor a stream, which makes
            // Run return false.
            m_sScript = null;

            if (m_oDoc.GetXRefItem(pObject) is PDFString ostr)
            {
                PDFTextString textString = new PDFTextString(ostr);
                m_sScript = textString.Value;
            }
            else if (m_oDoc.GetXRefItem(pObject) is PDFStream pdfStream)
            {
                Stream stream = pdfStream.DeCompress(m_oDoc);
                MemoryStream resultStream = new MemoryStream();

                const int bufferLength = 4096;
                byte[] buffer = new byte[bufferLength];
                int readCount = -1;
                // Reads until Read returns 0 at end of stream, writing only the count actually
                // read, so a short final chunk adds no stale bytes.
                while (readCount != 0)
                {
                    readCount = stream.Read(buffer, 0, bufferLength);
                    if (readCount > 0)
                    {
                        resultStream.Write(buffer, 0, readCount);
                    }
                }
                stream.Dispose();

                resultStream.Position = 0;
                PDFTextString textString = new PDFTextString(resultStream.ToArray());
                m_sScript = textString.Value;
            }
        }
        //---------------------------------------------------------------------------------
        public bool Run(JavaScriptEvent pEvent)
        {
            try
            {
                if (m_sScript == null)
                    return false;

                AJavaScriptContext context = m_oDoc.JavaScriptContext;
                if (context == null)
                    return false;

                // The error message is discarded; the context's own result is returned.
                return context.Run(pEvent, m_sScript, out string messageError);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        public string Script => m_sScript;
        #endregion Methods
    }
}
