/*
 * Reads and writes FDF form-data files for a PDF document. On import, Import opens the file, and
 * ReadHeader and ReadData scan it line by line to build an object offset list, parse the trailer
 * and resolve Root and then the FDF dictionary. Import then finds the target PDF if none was given
 * and copies annotations and field values into it inside one document transaction. On export,
 * ExportFDF builds a trailer, catalog and FDF dictionary, registers indirect objects through Add,
 * and writes them followed by the trailer. The open stream and the xref list are shared state:
 * GetXRefItem resolves references only while that stream is open, between Open or Export and
 * Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Filters;
using DradeZa.Forms;
using DradeZa.PDFTypes.Debug;
using DradeZa.Dependencies;

using DradeZa.Properties;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.SharedUtilities.Process;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities;

namespace DradeZa.FDF
{
    /// <summary>
    /// Instances sort by FileName through CompareTo, and a null other instance sorts before this
    /// one.
    /// </summary>
    public class FDFDocument : IComparable<FDFDocument>
    {
        /// <summary>
        /// Import runs only on ReadOnly instances and Export only on WriteOnly ones; each public
        /// entry point checks this and returns false otherwise.
        /// </summary>
        private enum FDFType
        {
            ReadOnly,
            WriteOnly
        }

        const string HEADER_FDF_1_0 = "%FDF-1.0";
        const string HEADER_FDF_1_1 = "%FDF-1.1";
        const string HEADER_FDF_1_2 = "%FDF-1.2";
        /// <summary>
        /// Prefix used by ReadHeader to accept any FDF version not listed above, which is then
        /// treated as 1.4.
        /// </summary>
        const string HEADER_FDF_STAR = "%FDF-";
        /// <summary>
        /// ExportFDF writes this as the second line, right after the header.
        /// </summary>
        const string LINEARIZED = "%âãÏÓ";

        const string KEY_TRAILER_ROOT = "Root";

        const string KEY_FDF_CATALOG_VERSION = "Version";
        const string KEY_FDF_CATALOG_FDF = "FDF";
        const string KEY_FDF_CATALOG_SIG = "Sig";

        const string KEY_FDF_F = "F";
        const string KEY_FDF_ID = "ID";
        const string KEY_FDF_FIELDS = "Fields";
        const string KEY_FDF_STATUS = "Status";
        const string KEY_FDF_PAGES = "Pages";
        const string KEY_FDF_ENCODING = "Encoding";
        const string KEY_FDF_ANNOTS = "Annots";
        const string KEY_FDF_DIFFERENCES = "Differences";
        const string KEY_FDF_TARGET = "Target";
        const string KEY_FDF_ENBEDDEDFDFS = "EmbeddedFDFs";
        const string KEY_FDF_JAVASCRIPT = "JavaScript";

        /// <summary>
        /// Of the field keys, only T (partial name), V (value) and Kids are read directly here.
        /// </summary>
        const string KEY_FIELD_KIDS = "Kids";
        const string KEY_FIELD_T = "T";
        const string KEY_FIELD_V = "V";
        const string KEY_FIELD_AP = "AP";
        const string KEY_FIELD_APREF = "APRef";
        const string KEY_FIELD_IF = "IF";
        const string KEY_FIELD_OPT = "Opt";
        const string KEY_FIELD_A = "A";
        const string KEY_FIELD_AA = "AA";

        /// <summary>
        /// Holds a page index; ImportAnnotations keeps an annotation only if this index is below
        /// the document's page count.
        /// </summary>
        internal const string KEY_ANNOT_PAGE = "Page";

        FDFType m_eFDFType = FDFType.ReadOnly;


        /// <summary>
        /// Set from the header by ReadHeader; Reset restores 1.4.
        /// </summary>
        float m_fVersion;

        Documents m_oDocuments;
        Document m_oDocument;
        string m_sFileName;
        /// <summary>
        /// The FDF file while importing, or the output while exporting; GetXRefItem reads objects
        /// from it, so lookups work only while it is open.
        /// </summary>
        Stream m_oBufStream;

        /// <summary>
        /// Filled by scanning the file in ReadData on import, or by Add during export.
        /// </summary>
        XRefList m_oXRefList;

        PDFDictionary m_oFDFTrailer;
        PDFDictionary m_oFDFCatalog;
        PDFDictionary m_oFDFData;
        /// <summary>
        /// Status string from the FDF; Import reports it to the user only when it reaches its end.
        /// </summary>
        string m_sStatus;

        /// <summary>
        /// When true, ExportFDF leaves out password text fields; Reset clears it.
        /// </summary>
        bool m_bNoPasswords;

        /// <summary>
        /// Used for existence checks and for opening the input and output streams.
        /// </summary>
        IFileSourceFactory m_oFileSourceFactory;

        /// <summary>
        /// Import without a target document: m_oDocument stays null, so Import locates the PDF from
        /// the F entry and opens it through pDocuments. Only existence is checked here; parsing
        /// waits for Import.
        /// </summary>
        public FDFDocument(Documents pDocuments, string pImportFDFFileName)
        {
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            Reset();

            m_sFileName = pImportFDFFileName;
            m_eFDFType = FDFType.ReadOnly;
            if (!m_oFileSourceFactory.Create(pImportFDFFileName, false).FileExists())
            {
                throw new Exception("File does not exist!");
            }
            m_oDocuments = pDocuments;
        }
        // Import
        public FDFDocument(Document pDocument, string pImportFDFFileName)
        {
            // Import into a known document; the file is checked for existence here but parsed only
            // when Import runs.
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            Reset();

            m_sFileName = pImportFDFFileName;
            m_eFDFType = FDFType.ReadOnly;
            if (!m_oFileSourceFactory.Create(pImportFDFFileName, false).FileExists())
            {
                throw new Exception("File does not exist!");
            }
            m_oDocuments = pDocument.Documents;
            m_oDocument = pDocument;
        }
        // Export
        public FDFDocument(Document pDocument)
        {
            // Export constructor; no file is touched until Export supplies a destination.
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            Reset();

            m_eFDFType = FDFType.WriteOnly;
            m_oDocuments = pDocument.Documents;
            m_oDocument = pDocument;
        }
        // Validate
        public FDFDocument(string pFilePath)
        {
            // Parses the file immediately, so a malformed file throws from here; on failure Reset
            // disposes the stream before rethrowing. On success the stream stays open, which lets
            // GetFieldsData resolve objects afterwards.
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            m_sFileName = pFilePath;
            m_eFDFType = FDFType.ReadOnly;

            try
            {
                Open();
            }
            catch
            {
                Reset();
                throw;
            }
            // Set after Open because the Reset inside Open clears this flag.
            m_bNoPasswords = true;
        }


        #region Public Methods

        public float Version
        {
            get
            {
                return m_fVersion;
            }
        }

        public string FileName
        {
            get
            {
                return m_sFileName;
            }
        }

        internal XRefList XRefList
        {
            get
            {
                return m_oXRefList;
            }
        }

        internal Stream Stream
        {
            get
            {
                return m_oBufStream;
            }
        }

        public int CompareTo(FDFDocument pOther)
        {
            if (pOther == null) { return 1;}

            return FileName.CompareTo(pOther.FileName);
        }

        /// <summary>
        /// Reset first disposes any earlier stream; the file is opened read-only with shared read
        /// access and then parsed. Exceptions leave the stream open until the caller runs Reset or
        /// Close.
        /// </summary>
        private void Open()
        {
            Reset();

            m_oBufStream = m_oFileSourceFactory.Create(m_sFileName, false).OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);

            ReadData();
        }

        /// <summary>
        /// Disposes whatever stream is held, so Export(Stream) nulls its caller's stream before
        /// calling Close to keep it open.
        /// </summary>
        private void Reset()
        {
            if (m_oBufStream != null)
            {
                m_oBufStream.Dispose();
                m_oBufStream = null;
            }

            m_bNoPasswords = false;

            m_fVersion = PDFVersionConstants.GENERAL_PDF_1_4;
            m_oFDFTrailer = null;
            m_oFDFCatalog = null;
            m_oFDFData = null;
            m_oXRefList = null;
        }

        /// <summary>
        /// Reads the first line, drops anything before the first '%', and maps the header to a
        /// version. Example: "xx%FDF-1.2" becomes "%FDF-1.2" and gives 1.2, while "%FDF-1.3" falls
        /// to the prefix check and gives 1.4. Returns false for a line that is not an FDF header.
        /// </summary>
        private bool ReadHeader()
        {
            string lsHeader = PDFObject.ReadLine(m_oBufStream).Trim();
            int liWhere = lsHeader.IndexOf('%');

            if (liWhere > 0) // should be 0, however, some PDF fails to do so
                lsHeader = lsHeader.Substring(liWhere);

            switch (lsHeader)
            {
                case HEADER_FDF_1_0:  // Syntax it supports
                    m_fVersion = PDFVersionConstants.GENERAL_PDF_1_0;
                    break;
                case HEADER_FDF_1_1:
                    m_fVersion = PDFVersionConstants.GENERAL_PDF_1_1;
                    break;
                case HEADER_FDF_1_2:
                    m_fVersion = PDFVersionConstants.GENERAL_PDF_1_2;
                    break;
                default:

                    if (lsHeader.StartsWith(HEADER_FDF_STAR))
                    {
                        m_fVersion = PDFVersionConstants.GENERAL_PDF_1_4;
                        break;
                    }

                    return false;
            }


            string line;
            long pos = 0;
            bool loop = false;

            // Skips the comment and blank lines after the header, then rewinds to the start of the
            // first other line so ReadData reads it again; a null line at the end of the stream
            // also stops the loop.
            do
            {
                pos = m_oBufStream.Position;

                line = PDFObject.ReadLine(m_oBufStream);

                if (line == null || !(line.StartsWith("%") || line.Trim().Length == 0))
                {
                    m_oBufStream.Position = pos;
                    loop = true;
                }
            } while (!loop);


            return true;
        }

        /// <summary>
        /// Reads no cross-reference table; instead every line is scanned for "N 0 obj" object
        /// starts and their offsets are recorded, along with the position of the trailer keyword.
        /// The trailer dictionary is then parsed, and Root and its FDF entry are resolved. Each
        /// failure throws through ThrowInvalidFDF with its own error number.
        /// </summary>
        private void ReadData()
        {

            if (!ReadHeader())
            {
                ThrowInvalidFDF(100, m_sFileName);
            }

            m_oXRefList = new XRefList(null);
            m_oXRefList.SetSize(1);

            long lTrailerPos = -1;
            int iPos;

            string line;

            long lLength = m_oBufStream.Length;

            while (m_oBufStream.Position != lLength)
            {
                // Offset of the start of the line, taken before reading it, so a matching object
                // header points at its own first byte.
                iPos = (int)m_oBufStream.Position;

                line = PDFObject.ReadLine(m_oBufStream);

                if (line == null)
                    break;

                int j = line.IndexOf(' ');
                
                if (j > 0)
                {
                    int objId;

                    // Only generation 0 is recognized, and " 0 obj" must directly follow the
                    // number within a six-character window. Example: for "12 0 obj", j is 2 and
                    // "12" parses; searching six characters from index 2 finds " 0 obj", so object
                    // 12 is recorded at offset iPos.
                    if (Int32.TryParse(line.Substring(0, j), out objId) && line.IndexOf(" 0 obj", j, Math.Min(6, line.Length - j)) > -1)
                    {
                        m_oXRefList.SetData(objId, new PDFXRef(objId, iPos, 0, 'n'));
                        m_oXRefList.AddItemPosition(iPos);
                    }
                }
                else if (line.Trim().StartsWith("trailer"))
                {
                    // The trailer keyword's offset also goes into the item position list, and the
                    // position after the keyword line is kept as where the trailer dictionary
                    // starts.
                    m_oXRefList.AddItemPosition(iPos);
                    lTrailerPos = m_oBufStream.Position;
                }
                else if (line.StartsWith("%%EOF"))
                {
                    // Scanning stops at the first %%EOF line, so anything after it is ignored.
                    break;
                }
            }

            if (lTrailerPos == -1)
                ThrowInvalidFDF(102, m_sFileName);

            m_oBufStream.Position = lTrailerPos;

            // Reads a block from the trailer start, with 4096 given as its size, and parses it;
            // anything that is not a dictionary yields null and error 102.
            PDFBlockStream oTrailerBuffer = PDFObject.ReadBlock(m_oBufStream, 4096);
            m_oFDFTrailer = PDFObject.ParseData(oTrailerBuffer) as PDFDictionary;


            if (m_oFDFTrailer == null)
            {
                ThrowInvalidFDF(102, m_sFileName);
            }

            // Runs once every position has been collected and before the first object lookup
            // through the list.
            m_oXRefList.Normalize();

            // GetXRefItem accepts both an indirect reference and a direct dictionary for Root.
            m_oFDFCatalog = GetXRefItem(m_oFDFTrailer[KEY_TRAILER_ROOT]) as PDFDictionary;

            if (m_oFDFCatalog == null)
                ThrowInvalidFDF(103, m_sFileName);

            m_oFDFData = GetXRefItem(m_oFDFCatalog[KEY_FDF_CATALOG_FDF]) as PDFDictionary;

            if (m_oFDFData == null)
                ThrowInvalidFDF(104, m_sFileName);
        }

        private void Close()
        {
            Reset();
        }

        /// <summary>
        /// Returns false on a WriteOnly instance, or when the target PDF can't be downloaded or
        /// opened. Errors from parsing or from the unsupported-feature checks are not caught here
        /// and reach the caller, while errors during the data transfer are logged and make it
        /// return false.
        /// </summary>
        public bool Import()
        {
            m_sStatus = "";   
      
            try
            {
                if (m_eFDFType != FDFType.ReadOnly)
                    return false;

                Open();

                // Differences, EmbeddedFDFs and Pages are refused with errors 104 to 106; since
                // only try/finally surrounds these checks, the exception propagates after Close.
                if (m_oFDFData.ContainsKey(KEY_FDF_DIFFERENCES))
                    ThrowUnsuportedFeatureFDF(104, m_sFileName);
                if (m_oFDFData.ContainsKey(KEY_FDF_ENBEDDEDFDFS))
                    ThrowUnsuportedFeatureFDF(105, m_sFileName);
                if (m_oFDFData.ContainsKey(KEY_FDF_PAGES))
                    ThrowUnsuportedFeatureFDF(106, m_sFileName);
                if (m_oFDFData.ContainsKey(KEY_FDF_STATUS))
                    m_sStatus = (GetXRefItem(m_oFDFData[KEY_FDF_STATUS]) as PDFString).Value;
                if (m_oFDFData.ContainsKey(KEY_FDF_TARGET))
                    _ = (GetXRefItem(m_oFDFData[KEY_FDF_TARGET]) as PDFString).Value;
                if (m_oFDFData.ContainsKey(KEY_FDF_ENCODING))
                    _ = (GetXRefItem(m_oFDFData[KEY_FDF_ENCODING]) as PDFName).Value;

                // With no target document, the FDF's F entry must name the PDF to open; otherwise
                // error 107 is thrown.
                if (m_oDocument == null)
                {
                    if (m_oFDFData.ContainsKey(KEY_FDF_F))
                    {
                        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), this, m_oFDFData[KEY_FDF_F]);

                        var oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
                        IFileSource oFileSource = oFileSourceFactory.Create(oFileSpec.Value, false);

                        string sFile = oFileSource.FilePath;

                        // A URI target is downloaded into TempPath under its base name plus
                        // "_Result.pdf", so a URI ending in form.pdf becomes form_Result.pdf. The
                        // file is accepted only if the download succeeds and reports the MIME type
                        // application/pdf; otherwise the failure is logged and Import returns
                        // false.
                        if (oFileSpec.IsUri) 
                        {
                            string sTempFilePath = Path.GetFileNameWithoutExtension(Path.GetFileName(oFileSpec.Value)) + "_Result.pdf";
                            sTempFilePath = Path.Combine(m_oDocuments.TempPath, sTempFilePath);

                            using (Stream oFileStream = oFileSourceFactory.Create(sTempFilePath, false).OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.None))
                            {
                                string mime;
                                string mimeFileExtension;
                                if (WebUtil.DownloadFile(oFileSpec.ValueURI, null, mimeType: out mime, mimeFileExtension: out mimeFileExtension, stream: oFileStream) && mime == "application/pdf")
                                {
                                    // The temporary file is opened as a document only after the
                                    // using block has closed this write stream.
                                    oFileSource = oFileSourceFactory.Create(sTempFilePath, false);
                                } 
                                else 
                                {
                                    PDFUtil.Report.Err("FDF download PDF Failed: " + mime + " : " + mimeFileExtension);
                                    return false;
                                }
                            }
                        }
                        // Fallback search order: the path from F; the same file name in the FDF's
                        // directory; the bare file name relative to the current directory; and
                        // finally the FDF path with a .pdf extension. Example: for C:\data\a.fdf
                        // with a missing F of other\b.pdf, it tries C:\data\b.pdf, then b.pdf,
                        // then C:\data\a.pdf, and otherwise raises error 108 with the first path.
                        if (!oFileSource.FileExists())
                        {
                            //search for file in current dir
                            oFileSource = oFileSourceFactory.Create(Path.GetDirectoryName(m_sFileName), oFileSource.GetFileName());
                            if (!oFileSource.FileExists())
                            {
                                oFileSource = oFileSourceFactory.Create(oFileSource.GetFileName(), false);
                                if (!oFileSource.FileExists())
                                {
                                    oFileSource = oFileSourceFactory.Create(Path.ChangeExtension(m_sFileName, ".pdf"), false);
                                    if (!oFileSource.FileExists())
                                    {
                                        ThrowFDFOpeningFDF(108, sFile);
                                    }
                                }
                            }
                        }
                        Documents.DocumentOpenResultEnu eOpenResult;
                        m_oDocument = m_oDocuments.Open(oFileSource.FilePath, out eOpenResult);

                        if (eOpenResult != Documents.DocumentOpenResultEnu.Success) { return false; }
                    }
                    else
                    {
                        ThrowInvalidFDF(107, m_sFileName);
                    }
                }
                // The transaction lets a failed import be cancelled: any exception is logged, the
                // transaction is rolled back and false is returned.
                try
                {
                    m_oDocument.TransactionStart("Import Data", DocTransRebuildEnum.annot);
                    // Loads the annotations of every page where they are not yet loaded, so each
                    // page's list is loaded before any import step runs.
                    foreach (Page oPage in m_oDocument.DocCatalog.Pages)
                    {
                        if (!oPage.Annotations.IsLoaded)
                        {
                            oPage.Annotations.Load(false, true);
                        }
                    }

                    // Annotations are imported before form fields, and each step runs only if its
                    // key exists in the FDF dictionary.
                    if (m_oFDFData.ContainsKey(KEY_FDF_ANNOTS))
                    {
                        ImportAnnotations();
                    }
                    if (m_oFDFData.ContainsKey(KEY_FDF_FIELDS))
                    {
                        ImportFormFields();
                    }
                    m_oDocument.TransactionEnd();
                }
                catch (System.Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    m_oDocument.TransactionCancel(true);
                    return false;
                }
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the FDF stream is
                // disposed before any status message is shown.
                Close();
            }
            // Reached only on success; the early returns of false skip the status message.
            if (!string.IsNullOrEmpty(m_sStatus))
            {
                m_oDocuments.DoDocMessage(m_oDocument, Resources.StrFDFReturnStatus + m_sStatus);
            }
            return true;




        }

        /// <summary>
        /// If the document has no AcroForm, the FDF fields are skipped without an error.
        /// </summary>
        private void ImportFormFields()
        {
            // Process Form Fields ==> Access to Doc
            if (m_oDocument != null && m_oDocument.DocCatalog.AcroForm != null)
            {
                PDFArray oFields = GetXRefItem(m_oFDFData[KEY_FDF_FIELDS]) as PDFArray;
                if (oFields != null)
                {
                    ImportFormFieldsProcessLoop(null, oFields);
                }
            }
        }
        /// <summary>
        /// Builds fully qualified names by joining the parent prefix and the partial name with a
        /// dot; for example, a parent "address" and a kid "city" become "address.city". Entries
        /// that are not dictionaries or have no T string are skipped.
        /// </summary>
        private void ImportFormFieldsProcessLoop(string pPrefixName, PDFArray pFields)
        {
            
            foreach (PDFObject oField in pFields)
            {
                PDFDictionary oData = GetXRefItem(oField) as PDFDictionary;
                if (oData == null) { continue; }

                PDFString oFieldName = GetXRefItem(oData[KEY_FIELD_T]) as PDFString;
                if (oFieldName == null) { continue; }

                string sField = new PDFTextString(oFieldName).Value;
                ImportFormFieldData((pPrefixName == null ? sField : pPrefixName + "." + sField), oData);
            }
        }

        /// <summary>
        /// Looks the field up by its full name; SetFDFData applies the FDF entry to it, and its
        /// Kids are processed with this name as the prefix. A name that doesn't match any field is
        /// skipped together with all its kids.
        /// </summary>
        private void ImportFormFieldData(string pFieldName, PDFDictionary pField)
        {
            var acro = m_oDocument.DocCatalog.AcroForm;
            var aff = acro[pFieldName];
            if (aff != null)
            {
                aff.SetFDFData(this, pField);

                if (pField.ContainsKey(KEY_FIELD_KIDS))
                {
                    ImportFormFieldsProcessLoop(pFieldName, GetXRefItem(pField[KEY_FIELD_KIDS]) as PDFArray);
                }
            }
        }

        /// <summary>
        /// Reads only the top-level Fields array, without descending into Kids, and needs the
        /// stream opened by the validating constructor. String values are decoded as text, name
        /// values are taken as they are, and arrays contribute only their string items; empty
        /// values are dropped. For example, V [(a) /B (c)] gives ["a","c"]. A field is added only
        /// with a non-empty name and at least one value, and a repeated name makes Dictionary.Add
        /// throw.
        /// </summary>
        public IDictionary<string, IList<string>> GetFieldsData()
        {
            var data = new Dictionary<string, IList<string>>();
            PDFArray oFields = GetXRefItem(m_oFDFData[KEY_FDF_FIELDS]) as PDFArray;

            if (oFields == null) { return data; }

            foreach (PDFObject oField in oFields)
            {
                string fieldName = "";
                var fieldValue = new List<string>();

                PDFDictionary oData = GetXRefItem(oField) as PDFDictionary;
                if (oData != null)
                {
                    PDFString fieldNamePdf = GetXRefItem(oData[KEY_FIELD_T]) as PDFString;
                    if (fieldNamePdf != null)
                    {
                        fieldName = new PDFTextString(fieldNamePdf).Value;
                    }

                    var valuePdf = GetXRefItem(oData[KEY_FIELD_V]);
                    if (valuePdf != null)
                    {
                        if (valuePdf is PDFString)
                        {
                            var v = new PDFTextString(valuePdf as PDFString).Value;
                            if (!string.IsNullOrEmpty(v))
                            {
                                fieldValue.Add(v);
                            }
                        }
                        else if (valuePdf is PDFName)
                        {
                            var v = (valuePdf as PDFName).Value;
                            if (!string.IsNullOrEmpty(v))
                            {
                                fieldValue.Add(v);
                            }
                        }
                        else if (valuePdf is PDFArray)
                        {
                            foreach (var valueItem in (valuePdf as PDFArray))
                            {
                                var item = valueItem is PDFString ? new PDFTextString(valueItem as PDFString).Value : null;
                                if (!string.IsNullOrEmpty(item))
                                {
                                    fieldValue.Add(item);
                                }
                            }
                        }
                        
                        if (!string.IsNullOrEmpty(fieldName) && fieldValue.Count > 0)
                        {
                            data.Add(fieldName, fieldValue);
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Keeps only dictionary entries whose Page number is below the document's page count (with
        /// 3 pages, Page 2 is kept and Page 3 is dropped), then passes the whole list to the
        /// catalog in one call. Nothing is done if no entries remain.
        /// </summary>
        private void ImportAnnotations()
        {
            // Process Annots ==> Access to Doc
            if (m_oDocument != null)
            {
                Pages oPages = m_oDocument.DocCatalog.Pages;
                PDFArray oAnnots = GetXRefItem(m_oFDFData[KEY_FDF_ANNOTS]) as PDFArray;

                if (oAnnots != null )
                {
                    List<PDFDictionary> oAnnotData = new List<PDFDictionary>();
                    foreach (PDFObject oAnnot in oAnnots)
                    {
                        PDFDictionary oData = GetXRefItem(oAnnot) as PDFDictionary;

                        if (oData != null)
                        {
                            PDFNumber oPage = GetXRefItem(oData[KEY_ANNOT_PAGE]) as PDFNumber;
                            if (oPage != null && oPages.Count > oPage.ValueInt)
                                oAnnotData.Add(oData);
                        }
                    }

                    if (oAnnotData.Count > 0)
                    {
                        m_oDocument.DocCatalog.ImportFDFAnnoations(this, oAnnotData);
                    }
                }
            }
        }

        /// <summary>
        /// Exports all fields, leaves out password fields, and uses no include or exclude list.
        /// </summary>
        public bool Export(string pFileName,
                               bool pExportFormFields,
                               bool pExportAnnoations)
        {
            bool bNoPasswords = true;
            bool bXFDF = false;
            bool bList = false;

            return Export(pFileName, pExportFormFields, pExportAnnoations, bNoPasswords, bXFDF, null, bList);
        }

        /// <summary>
        /// The format comes from the file extension alone: ".xfdf" (any case) goes to ExportXFDF,
        /// and anything else is written as FDF. An existing file at the path is replaced. Errors
        /// are logged, reported to the document and return false.
        /// </summary>
        public bool Export(string pFileName, 
                               bool pExportFormFields, 
                               bool pExportAnnoations,
                               bool pbNoPassword,
                               bool pXFDF,
                               List<string> pFieldNames,
                               bool pFlgExcludeList)
        {

            try
            {
                if (m_eFDFType != FDFType.WriteOnly || m_oDocument == null)
                {
                    return false;
                }

                Reset();

                m_sFileName = pFileName;
                m_oBufStream = m_oFileSourceFactory.Create(m_sFileName, false).OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read);
                // Assigned after Reset, which would otherwise clear it.
                m_bNoPasswords = pbNoPassword;

                string sExtension = Path.GetExtension(pFileName).ToLower();

                if (sExtension != ".xfdf")
                {
                    ExportFDF(pExportFormFields, pExportAnnoations, pFieldNames, pFlgExcludeList);
                }
                else
                {
                    ExportXFDF(pExportFormFields, pExportAnnoations, pFieldNames, pFlgExcludeList);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error Exporting '" + pFileName + "'!");
                m_oDocuments.DoDocError(m_oDocument, ex.Message);
                return false;
            }
            finally
            {
                Close();
            }

            return true;
        }

        /// <summary>
        /// The pXFDF flag picks the format here. Because m_sFileName is null, ExportFDF writes the
        /// document's full path into F.
        /// </summary>
        public bool Export(Stream pStream,
                       bool pExportFormFields,
                       bool pExportAnnoations,
                       bool pXFDF,
                       List<string> pFieldnames,
                       bool pFlgExcludeList)
        {

            try
            {
                if (m_eFDFType != FDFType.WriteOnly || m_oDocument == null)
                {
                    return false;
                }

                Reset();

                m_sFileName = null;
                m_oBufStream = pStream;

                if (pXFDF == false)
                {
                    ExportFDF(pExportFormFields, pExportAnnoations, pFieldnames, pFlgExcludeList);
                }
                else
                {
                    ExportXFDF(pExportFormFields, pExportAnnoations, pFieldnames, pFlgExcludeList);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error Exporting to stream");
                m_oDocuments.DoDocError(m_oDocument, ex.Message);
            }
            finally
            {
                // Nulled before Close so that Reset doesn't dispose the stream, which the caller
                // owns.
                m_oBufStream = null;
                Close();
            }

            return true;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes the header lines, then builds a new xref list where Add makes the catalog object
        /// an indirect object. The FDF dictionary and its arrays are stored directly inside the
        /// catalog. The catalog and each field receive this instance through ExportFDFAnnoations
        /// and GetFDFData. Objects with item type 'n' are written in list order, followed by the
        /// trailer; no cross-reference table is written, which suits ReadData's line scan.
        /// </summary>
        private void ExportFDF(bool pExportFormFields, 
                               bool pExportAnnoations,
                               List<string> pFieldnames,
                               bool pFlgExcludeList)
        {
            //write data
            PDFObject.WriteLine(m_oBufStream, HEADER_FDF_1_2);
            PDFObject.WriteLine(m_oBufStream, LINEARIZED);

            m_oXRefList = new XRefList(null);
            m_oXRefList.SetSize(1);

            m_oFDFTrailer = new PDFDictionary();
            m_oFDFCatalog = new PDFDictionary();
            m_oFDFData = new PDFDictionary();

            m_oFDFTrailer[KEY_TRAILER_ROOT] = Add(m_oFDFCatalog).GetXRefPtr();

            // The catalog's Version entry is 1.5 while the header line says 1.2.
            m_oFDFCatalog[KEY_FDF_CATALOG_VERSION] = new PDFNumberFloat(PDFVersionConstants.GENERAL_PDF_1_5);
            m_oFDFCatalog[KEY_FDF_CATALOG_FDF] = m_oFDFData;

            // F holds just the PDF file name when the FDF is written in the same directory,
            // compared without regard to case; example: both in C:\forms gives "a.pdf". In any
            // other case, including stream export, F holds the full path.
            if (m_sFileName != null && string.Equals(Path.GetDirectoryName(m_sFileName), Path.GetDirectoryName(m_oDocument.FileName), StringComparison.CurrentCultureIgnoreCase))
            {
                m_oFDFData[KEY_FDF_F] = new PDFString(Path.GetFileName(m_oDocument.FileName));
            }
            else
            {
                m_oFDFData[KEY_FDF_F] = new PDFString(m_oDocument.FileName);
            }

            // The FDF gets a copy of the PDF trailer's ID.
            m_oFDFData[KEY_FDF_ID] = m_oDocument.Trailer.ID.Clone();



            // Process Annots ==> Access to Doc
            if (pExportAnnoations)
            {
                PDFArray oAnnots = new PDFArray();
                m_oDocument.DocCatalog.ExportFDFAnnoations(this, oAnnots);
                if (oAnnots.Length > 0)
                {
                    m_oFDFData[KEY_FDF_ANNOTS] = oAnnots;
                }
            }

            // Process Form Fields ==> Access to Doc
            if (pExportFormFields)
            {
                PDFArray oFields = new PDFArray();
                if (pFieldnames == null)
                {
                    // Without a name list, every field is tried. A field counts only if GetFDFData
                    // returns true, and a later field with a full name already used is dropped. A
                    // failed field therefore doesn't reserve its name.
                    HashSet<string> fieldKeys = new HashSet<string>();

                    foreach (AcroFormField oField in m_oDocument.DocCatalog.AcroForm)
                    {
                        if (m_bNoPasswords == true && oField is AcroFormFieldText && (oField as AcroFormFieldText).Password == true) { continue; }

                        PDFDictionary oData = new PDFDictionary();

                        if (oField.GetFDFData(this, oData, true))
                        {
                            //If the file contains duplicate names (which can occur when using radio buttons, for example) they will encounter an issue during the export
                            if (fieldKeys.Contains(oField.NameFull)) { continue; }

                            fieldKeys.Add(oField.NameFull);
                            oFields.Add(oData);
                        }
                    }
                }
                else
                {
                    List<string> controlsUsed = new List<string>();

                    foreach (AcroFormField oField in m_oDocument.DocCatalog.AcroForm)
                    {
                        if (m_bNoPasswords == true && oField is AcroFormFieldText && (oField as AcroFormFieldText).Password == true) { continue; }
                        // With pFlgExcludeList false only the listed full names are exported, and
                        // with it true all names except the listed ones; the match is exact and
                        // case-sensitive. Example: for the list ["a"], include mode exports only a
                        // and exclude mode exports everything else. Here a name is reserved before
                        // GetFDFData runs, even if that call fails.
                        if (pFieldnames != null && ((!pFlgExcludeList && pFieldnames.Contains(oField.NameFull)) || (pFlgExcludeList && !pFieldnames.Contains(oField.NameFull))))
                        {
                            //If the file contains duplicate names (which can occur when using radio buttons, for example) they will encounter an issue during the export
                            if (controlsUsed.Contains(oField.NameFull)) { continue; }
                            controlsUsed.Add(oField.NameFull);

                            PDFDictionary oData = new PDFDictionary();
                            if (oField.GetFDFData(this, oData, true))
                            {
                                oFields.Add(oData);
                            }
                        }
                    }
                }
                // Fields, like Annots above, is written only when at least one entry was
                // collected.
                if (oFields.Length > 0)
                {
                    m_oFDFData[KEY_FDF_FIELDS] = oFields;
                }
            }

            //Save Data
            foreach (PDFXRef oXRef in m_oXRefList.XRefData)
            {
                if (oXRef != null && oXRef.ItemType == 'n')
                    oXRef.SaveObject(null, m_oBufStream, null, null, false);
            }
            m_oBufStream.Flush();

            // The trailer dictionary follows the objects directly, then a blank line and the %%EOF
            // marker that ReadData stops at.
            PDFObject.WriteLine(m_oBufStream, "trailer");
            m_oFDFTrailer.ToPDFStream(null, m_oBufStream);
            PDFObject.WriteLine(m_oBufStream, "");
            PDFObject.WriteLine(m_oBufStream, "%%EOF");
        }

        private void ExportXFDF(bool pExportFormFields,
                               bool pExportAnnoations,
                               List<string> pFieldnames,
                               bool pFlgExcludeList)
        {
        }

        /// <summary>
        /// Resolves an indirect reference by reading from the current stream; errors are logged,
        /// passed to the document error handler and give null, and a null pointer gives null too.
        /// </summary>
        internal PDFObject GetXRefItem(PDFXRefPtr pXRefPtr)
        {
            try
            {
                if (pXRefPtr != null)
                {
                    return m_oXRefList.GetObjItemData(pXRefPtr, m_oBufStream);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error accessing object!");
                m_oDocuments.DoDocError(m_oDocument, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns direct objects unchanged and resolves indirect references, so callers can pass
        /// values that may be either.
        /// </summary>
        internal PDFObject GetXRefItem(PDFObject pObj)
        {
            if (pObj is PDFXRefPtr)
            {
                return GetXRefItem(pObj as PDFXRefPtr);
            }
            return pObj;
        }

        /// <summary>
        /// Resolves by the entry's index, with the same error handling as the pointer overload.
        /// </summary>
        internal PDFObject GetXRefItem(PDFXRef pXref)
        {
            try
            {
                if (pXref != null)
                {
                    return m_oXRefList.GetObjItemData(pXref.Index, m_oBufStream);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error accessing object!");
                m_oDocuments.DoDocError(m_oDocument, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Numbers the new entry with the list's current Count and stores it with type 'n', so
        /// ExportFDF writes it. Returns null when there is no object or when no list has been built
        /// yet; callers refer to the object through GetXRefPtr.
        /// </summary>
        internal PDFXRef Add(PDFObject pObj)
        {
            if (pObj == null || m_oXRefList == null)
            {
                return null;
            }

            PDFXRef xref = new PDFXRef(m_oXRefList.Count, 'n', pObj);
            m_oXRefList.SetData(m_oXRefList.Count, xref);
            return xref;
        }

        /// <summary>
        /// Each throw helper closes documents through CloseOnError if a Documents instance exists,
        /// then throws a format exception. Its message comes from a resource where literal "\r\n"
        /// sequences become real line breaks, filled with the error number and the file name
        /// without its directory.
        /// </summary>
        private void ThrowInvalidFDF(int errnum, string pFileName)
        {
            string sFileName = Path.GetFileName(pFileName);

            if (m_oDocuments != null)
            {
                m_oDocuments.CloseOnError(null);
            }

            throw new PDFFileFormateException(string.Format(Resources.ErrMsgErrorOpeningFileContactSupport.Replace("\\r\\n", "\r\n"), Convert.ToString(errnum), sFileName), 0);
        }
        /// <summary>
        /// Same as ThrowInvalidFDF, but with the unsupported-feature message used for errors 104 to
        /// 106 during import.
        /// </summary>
        private void ThrowUnsuportedFeatureFDF(int errnum, string pFileName)
        {
            string sFileName = Path.GetFileName(pFileName);

            if (m_oDocuments != null)
            {
                m_oDocuments.CloseOnError(null);
            }

            throw new PDFFileFormateException(string.Format(Resources.ErrMsgErrorImportingFDFUnsuported.Replace("\\r\\n", "\r\n"), Convert.ToString(errnum), sFileName), 0);
        }

        /// <summary>
        /// Same pattern, with the message for a target PDF that can't be found (error 108).
        /// </summary>
        private void ThrowFDFOpeningFDF(int errnum, string pFileName)
        {
            string sFileName = Path.GetFileName(pFileName);

            if (m_oDocuments != null)
            {
                m_oDocuments.CloseOnError(null);
            }

            throw new PDFFileFormateException(string.Format(Resources.ErrMsgErrorFDFOpeningPDF.Replace("\\r\\n", "\r\n"), Convert.ToString(errnum), sFileName), 0);
        }
        #endregion
    }
}
