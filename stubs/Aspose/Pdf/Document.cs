// Replacement for Aspose.Pdf's Document, page collection and page: a PDF file opened with the PDF engine DradeZa
// (the core project). Pages are numbered from 1, as in Aspose.Pdf.
using System;
using System.IO;

using DradeZa;

namespace Aspose.Pdf
{
    public class Document : IDisposable
    {
        private static readonly Documents s_oDocuments = new Documents();

        private readonly string m_sFileName;
        private readonly Stream m_oStream;
        private readonly bool m_bTempFile;
        private DradeZa.Document m_oDoc;
        private DradeZa.Document.SaveTypeEnum m_eSaveType = DradeZa.Document.SaveTypeEnum.Publish;

        /// <summary>A new document with no page; saving it needs a file name.</summary>
        public Document()
        {
            m_oDoc = s_oDocuments.CreateNewDocument();
            Pages = new PageCollection(this);
        }

        /// <summary>The PDF file fileName; Save() writes back to it.</summary>
        public Document(string fileName)
        {
            m_sFileName = fileName;
            m_oDoc = OpenEngineDocument(fileName);
            Pages = new PageCollection(this);
        }

        /// <summary>The PDF read from stream (copied to a temporary file for the engine); Save() writes back to the stream.</summary>
        public Document(Stream stream)
        {
            m_oStream = stream;
            m_sFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            m_bTempFile = true;
            using (var oFile = File.Create(m_sFileName))
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                stream.CopyTo(oFile);
            }
            m_oDoc = OpenEngineDocument(m_sFileName);
            Pages = new PageCollection(this);
        }

        public PageCollection Pages { get; }

        internal DradeZa.Document EngineDocument => m_oDoc;

        private static DradeZa.Document OpenEngineDocument(string fileName)
        {
            DradeZa.Document oDoc = s_oDocuments.Open(fileName, true, out Documents.DocumentOpenResultEnu eResult);
            if (oDoc == null || eResult != Documents.DocumentOpenResultEnu.Success)
                throw new InvalidPdfFileFormatException(fileName + ": " + eResult);
            return oDoc;
        }

        /// <summary>Writes the changes to the file or stream the document was read from, as an incremental update.</summary>
        public void Save()
        {
            if (m_sFileName == null)
                throw new InvalidOperationException("A new document needs a file name to be saved.");
            if (!m_oDoc.Save(DradeZa.Document.SaveTypeEnum.IncrimentalUpdate, -1))
                throw new IOException("The document could not be saved to " + m_sFileName + ".");
            if (m_oStream != null)
            {
                m_oStream.SetLength(0);
                using (var oFile = File.OpenRead(m_sFileName))
                    oFile.CopyTo(m_oStream);
                m_oStream.Flush();
            }
        }

        /// <summary>Writes the whole document as the PDF file outputFileName.</summary>
        public void Save(string outputFileName)
        {
            if (!m_oDoc.SaveAs(Path.GetFullPath(outputFileName), m_eSaveType, -1))
                throw new IOException("The document could not be saved to " + outputFileName + ".");
        }

        /// <summary>Writes the whole document to outputStream.</summary>
        public void Save(Stream outputStream)
        {
            string sTempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                Save(sTempFile);
                outputStream.SetLength(0);
                using (var oFile = File.OpenRead(sTempFile))
                    oFile.CopyTo(outputStream);
                outputStream.Flush();
            }
            finally
            {
                File.Delete(sTempFile);
            }
        }

        /// <summary>
        /// Brings the document to the archive format with the engine's PDF/A-1b formatter, which mends what does not conform;
        /// the formatter's messages are written to outputLog. False when an error is left.
        /// PDF 1.7: the later saves to a file write the document as PDF 1.7.
        /// </summary>
        public bool Convert(Stream outputLog, PdfFormat format, ConvertErrorAction action)
        {
            if (format == PdfFormat.v_1_7)
            {
                m_eSaveType = DradeZa.Document.SaveTypeEnum.PublishCompressed_1_7;
                return true;
            }
            var oFormatter = new DradeZa.ArchiveFormats.FormatterPDFA1b(m_oDoc);
            bool bError = false;
            try
            {
                var oLog = new StreamWriter(outputLog);
                foreach (DradeZa.Dependencies.IMessageItem oMessage in oFormatter.Format() ?? new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>())
                {
                    bError |= oMessage.CheckForErrors();
                    oLog.WriteLine(oMessage.ToFormattedString());
                }
                oLog.Flush();
            }
            finally
            {
                oFormatter.Finish();
            }
            return !bError;
        }

        public void Dispose()
        {
            if (m_oDoc == null)
                return;
            s_oDocuments.Close(m_oDoc);
            m_oDoc = null;
            if (m_bTempFile)
                File.Delete(m_sFileName);
        }
    }

    public class PageCollection
    {
        private readonly Document m_oOwner;

        internal PageCollection(Document owner)
        {
            m_oOwner = owner;
        }

        public int Count => m_oOwner.EngineDocument.Pages.Count;

        /// <summary>Page number, from 1 to Count.</summary>
        public Page this[int number]
        {
            get
            {
                if (number < 1 || number > Count)
                    throw new IndexOutOfRangeException("Page " + number + " of " + Count + ".");
                return new Page(m_oOwner, number);
            }
        }
    }

    public class Page
    {
        private readonly Document m_oOwner;

        internal Page(Document owner, int number)
        {
            m_oOwner = owner;
            Number = number;
        }

        public int Number { get; }

        internal DradeZa.Page EnginePage => m_oOwner.EngineDocument.Pages[Number - 1];
    }

    public enum PdfFormat
    {
        PDF_A_1B,
        v_1_7
    }

    public enum ConvertErrorAction
    {
        Delete
    }

    public class InvalidPdfFileFormatException : Exception
    {
        public InvalidPdfFileFormatException(string message) : base(message) { }
    }
}
