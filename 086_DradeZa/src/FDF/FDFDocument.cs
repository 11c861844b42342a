/*
 * Reads and writes FDF form-data files that belong to a PDF document. On import, the file is
 * scanned line by line to record the offset of each "N 0 obj" line and of the trailer. The
 * trailer, the catalog it names under Root, and the FDF dictionary are then parsed. Import checks
 * for unsupported keys, decides whether embedded JavaScript may run, opens the target PDF if none
 * was given, and applies annotations and field values inside one document transaction. On export,
 * an in-memory xref list is filled from the document's annotations and AcroForm fields and written
 * out with a trailer. The constructor fixes a read-only or write-only mode that decides whether
 * Import or Export does any work, and Reset/Close dispose the stream and clear the parsed state.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;

using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.Dependencies;

namespace DradeZa.FDF
{
    #region FDFDocument

    /// <summary>
    /// Holds the open FDF stream, its xref list and its parsed trailer, catalog and FDF
    /// dictionaries for the length of one Import or Export call. Instances order by FileName.
    /// </summary>
    public class FDFDocument: IComparable<FDFDocument>
    {
        private const string HEADER_FDF_1_0 = "%FDF-1.0";
        private const string HEADER_FDF_1_1 = "%FDF-1.1";
        private const string HEADER_FDF_1_2 = "%FDF-1.2";
        private const string HEADER_FDF_STAR = "%FDF-";
        /// <summary>
        /// Written as the second header line on export. ReadHeader skips lines that start with '%'
        /// after the first one, so this line is ignored when the file is read back.
        /// </summary>
        private const string LINEARIZED   = "%âãÏÓ";

        private const string KEY_TRAILER_ROOT = "Root";

        private const string KEY_FDF_CATALOG_VERSION = "Version";
        private const string KEY_FDF_CATALOG_FDF = "FDF";
        private const string KEY_FDF_CATALOG_SIG = "Sig";

        private const string KEY_FDF_F = "F";
        private const string KEY_FDF_ID = "ID";
        private const string KEY_FDF_FIELDS = "Fields";
        private const string KEY_FDF_STATUS = "Status";
        private const string KEY_FDF_PAGES = "Pages";
        private const string KEY_FDF_ENCODING = "Encoding";
        private const string KEY_FDF_ANNOTS = "Annots";
        private const string KEY_FDF_DIFFERENCES = "Differences";
        private const string KEY_FDF_TARGET = "Target";
        private const string KEY_FDF_ENBEDDEDFDFS = "EmbeddedFDFs";
        private const string KEY_FDF_JAVASCRIPT = "JavaScript";

        private const string KEY_FIELD_KIDS = "Kids";
        private const string KEY_FIELD_T = "T";
        private const string KEY_FIELD_V = "V";
        private const string KEY_FIELD_AP = "AP";
        private const string KEY_FIELD_APREF = "APRef";
        private const string KEY_FIELD_IF = "IF";
        private const string KEY_FIELD_OPT = "Opt";
        private const string KEY_FIELD_A = "A";
        private const string KEY_FIELD_AA = "AA";

        /// <summary>
        /// Per-annotation key for a zero-based page index. ImportAnnotations filters on it.
        /// </summary>
        internal const string KEY_ANNOT_PAGE = "Page";

        /// <summary>
        /// ReadOnly is set by the constructors that take a file name, and Import returns false
        /// unless it is set. WriteOnly is set by the Document-only constructor, and both Export
        /// overloads return false unless it is set.
        /// </summary>
        private enum FDFType
        {
            ReadOnly = 0,
            WriteOnly = 1
        }

        private FDFType m_eFDFType;
        /// <summary>
        /// Comes from the header line. Reset sets it back to 1.4, which is also what any
        /// unrecognised "%FDF-" header yields.
        /// </summary>
        private float m_fVersion;

        private Documents m_oDocuments;
        private Document m_oDocument;
        private string m_sFileName;
        /// <summary>
        /// The single stream that every object is read from or written to. GetXRefItem passes it to
        /// the xref list, so objects only resolve while it is open.
        /// </summary>
        private Stream m_oBufStream;

        private XRefList m_oXRefList;
        private PDFDictionary m_oFDFTrailer;
        private PDFDictionary m_oFDFCatalog;
        private PDFDictionary m_oFDFData;

        private string m_sStatus;

        /// <summary>
        /// When true, text fields whose Password flag is set are left out of FDF export. Reset
        /// clears it, so only the file-name Export path and the path constructor set it to true.
        /// </summary>
        private bool m_bNoPasswords;

        private readonly IFileSourceFactory m_oFileSourceFactory;

        public string SourceHostName { get; set; }

        /// <summary>
        /// Only checks that the file exists; nothing is parsed until Import calls Open. With no
        /// target document, Import opens the PDF named by the FDF's F entry.
        /// </summary>
        public FDFDocument(Documents pDocuments, string pImportFDFFileName)
        {
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            Reset();

            m_sFileName   = pImportFDFFileName;
            m_eFDFType    = FDFType.ReadOnly;

            if (!m_oFileSourceFactory.Create(pImportFDFFileName, false).FileExists())
                throw new System.Exception("File does not exist!");

            m_oDocuments  = pDocuments;
        }

        /// <summary>
        /// Imports into an already open document, so Import skips locating and opening the PDF from
        /// the F entry.
        /// </summary>
        public FDFDocument(Document pDocument, string pImportFDFFileName)
        {
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            Reset();

            m_sFileName   = pImportFDFFileName;
            m_eFDFType    = FDFType.ReadOnly;

            if (!m_oFileSourceFactory.Create(pImportFDFFileName, false).FileExists())
                throw new System.Exception("File does not exist!");

            m_oDocuments  = pDocument.Documents;
            m_oDocument   = pDocument;
        }

        /// <summary>
        /// Export-only instance. No file is named until Export is called, and the stream overload
        /// leaves the name null.
        /// </summary>
        public FDFDocument(Document pDocument)
        {
            m_oFileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            Reset();

            m_eFDFType    = FDFType.WriteOnly;

            m_oDocuments  = pDocument.Documents;
            m_oDocument   = pDocument;
        }

        /// <summary>
        /// Parses the file immediately, so GetFieldsData can be used without a target document. If
        /// parsing fails, Reset disposes the half-opened stream before the exception is rethrown.
        /// </summary>
        public FDFDocument(string pFilePath)
        {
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
            m_bNoPasswords = true;
        }

        public float Version
        {
            get { return m_fVersion; }
        }

        public string FileName
        {
            get { return m_sFileName; }
        }

        internal XRefList XRefList
        {
            get { return m_oXRefList; }
        }

        internal Stream Stream
        {
            get { return m_oBufStream; }
        }

        #region IComparable<FDFDocument> Members

        /// <summary>
        /// A null argument makes this instance sort after it. Otherwise the file names are compared
        /// with string.CompareTo.
        /// </summary>
        public int CompareTo(FDFDocument pOther)
        {
            if (pOther == null)
                return 1;
            return FileName.CompareTo(pOther.FileName);
        }
        #endregion

        /// <summary>
        /// Reset runs first so that a stream from an earlier Open is disposed before the file is
        /// reopened read-only, with read sharing, and parsed again.
        /// </summary>
        private void Open()
        {
            Reset();
            m_oBufStream = m_oFileSourceFactory.Create(m_sFileName, false)
                                                .OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);
            ReadData();
        }

        /// <summary>
        /// Clears only the stream, the parsed dictionaries, the xref list, the password flag and
        /// the version. The file name, mode and document references survive, so Import can call
        /// Open again.
        /// </summary>
        private void Reset()
        {
            if (m_oBufStream != null)
            {
                m_oBufStream.Dispose();
                m_oBufStream = null;
            }

            m_bNoPasswords = false;

            m_fVersion       = 1.4f;
            m_oFDFTrailer    = null;
            m_oFDFCatalog    = null;
            m_oFDFData       = null;
            m_oXRefList      = null;
        }

        /// <summary>
        /// Accepts a first line such as "junk%FDF-1.2" by dropping everything before the first '%'.
        /// The three known versions map exactly, and any other "%FDF-" header, for example
        /// "%FDF-1.3", is stored as 1.4. A line without that prefix makes ReadData raise error 100.
        /// </summary>
        private bool ReadHeader()
        {
            var oLine = PDFObject.ReadLine(m_oBufStream).Trim();
            int nIndex = oLine.IndexOf('%');
            if (nIndex > 0)
                oLine = oLine.Substring(nIndex);
            switch (oLine)
            {
                case HEADER_FDF_1_0:
                    m_fVersion = 1.0f;
                    break;

                case HEADER_FDF_1_1:
                    m_fVersion = 1.1f;
                    break;

                case HEADER_FDF_1_2:
                    m_fVersion = 1.2f;
                    break;

                default:
                    if (!oLine.StartsWith(HEADER_FDF_STAR)) return false;

                     m_fVersion = 1.4f;
                    break;
            }

            // Skips the comment and blank lines after the header. The stream is moved back to the
            // start of the first other line, so ReadData's scan begins with that line instead of
            // losing it.
            string sLine;
            long nNextPos = 0;
            var bDone = false;
            do
            {
                nNextPos = m_oBufStream.Position;
                sLine = PDFObject.ReadLine(m_oBufStream);
                if (sLine == null || (!sLine.StartsWith("%") && sLine.Trim().Length != 0))
                {
                    m_oBufStream.Position = nNextPos;
                    bDone = true;
                }
            } while (!bDone);

            return true;
        }

        /// <summary>
        /// Builds the object index by scanning rather than by reading an xref table, then resolves
        /// trailer, Root and FDF in that order. Each missing or unparsable step raises a distinct
        /// error number: 102, 103 or 104.
        /// </summary>
        private void ReadData()
        {

            if (!ReadHeader())
                ThrowInvalidFDF(100, m_sFileName);

            // Starts with size 1. Entries are then set at the object numbers found in the file,
            // not in the order they appear.
            m_oXRefList = new XRefList(null);
            m_oXRefList.SetSize((int)1);

            long nTrailerOffset = -1;
            int nLineStart;
            string sLine;

            long nLength = m_oBufStream.Length;
            while (m_oBufStream.Position != nLength)
            {
                // Offsets are cast to int, so this scan only indexes objects that start within the
                // int range.
                nLineStart = (int)m_oBufStream.Position;
                sLine = PDFObject.ReadLine(m_oBufStream);
                if (sLine == null)
                    break; // this should never happen

                int nSpaceIndex = sLine.IndexOf(' ');
                int nObj;
                // For "3 0 obj", the space is at index 1 and the search covers min(6, 7-1) = 6
                // characters from there, which is exactly " 0 obj", so object 3 is recorded at
                // this line's start offset. Only generation 0 objects are recognised.
                if ((nSpaceIndex > 0) && Int32.TryParse(sLine.Substring(0, nSpaceIndex), out nObj))
                {
                    if (sLine.IndexOf(" 0 obj", nSpaceIndex, Math.Min(6, sLine.Length - nSpaceIndex)) > -1)
                    {
                        m_oXRefList.SetData(nObj, new PDFXRef(nObj, (uint)nLineStart, 0, 'n'));
                        m_oXRefList.AddItemPosition(nLineStart);
                    }
                }
                else if (sLine.Trim().StartsWith("trailer"))
                {
                    // Takes the position after the read line, steps back by the trimmed line
                    // length, then forward by the keyword length less one. If "trailer" began at
                    // 500 and the read left the stream at 508, this gives 508-7+7-1 = 507, the
                    // character just past the keyword. If several trailer lines appear, the last
                    // one wins.
                    nTrailerOffset = m_oBufStream.Position - sLine.Trim().Length + "trailer".Length - 1;
                    m_oXRefList.AddItemPosition(nTrailerOffset);
                }
                else if (sLine.StartsWith("%%EOF"))
                    break; // we are at the end of the document
            }

            if (nTrailerOffset == -1)
                ThrowInvalidFDF(102, m_sFileName);

            m_oBufStream.Position = nTrailerOffset;
            // The trailer dictionary is parsed from a block read at that offset with a size
            // argument of 4096.
            PDFBlockStream oStream = PDFObject.ReadBlock(m_oBufStream, 4096);
            m_oFDFTrailer = PDFObject.ParseData(oStream) as PDFDictionary;

            if (m_oFDFTrailer == null)
                ThrowInvalidFDF(102, m_sFileName);

            // Normalize runs after the whole scan and before any lookup, because GetXRefItem
            // resolves Root and FDF through this list.
            m_oXRefList.Normalize();

            // Root is resolved through GetXRefItem, which returns null both when the entry is
            // missing and when reading it fails. Either case ends in error 103.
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
        /// Returns false when the instance is not read-only, when a download or document open
        /// fails, or when applying the data throws. Exceptions from parsing, unsupported features
        /// or a missing PDF pass through to the caller after Close. The Status message is only
        /// shown when the import completes.
        /// </summary>
        public bool Import()
        {

            m_sStatus = "";

            try
            {
                if (m_eFDFType != FDFType.ReadOnly)
                    return false;

                Open();

                #region Check for not supported features
                // Differences, EmbeddedFDFs and Pages are rejected before anything is applied to a
                // document, each with its own error number.
                if (m_oFDFData.ContainsKey(KEY_FDF_DIFFERENCES))
                    ThrowUnsuportedFeatureFDF(104, m_sFileName);

                if (m_oFDFData.ContainsKey(KEY_FDF_ENBEDDEDFDFS))
                    ThrowUnsuportedFeatureFDF(105, m_sFileName);

                if (m_oFDFData.ContainsKey(KEY_FDF_PAGES))
                    ThrowUnsuportedFeatureFDF(106, m_sFileName);

                // The Status text is kept and shown through DoDocMessage after Close, once the
                // import has succeeded.
                if (m_oFDFData.ContainsKey(KEY_FDF_STATUS))
                    m_sStatus = (GetXRefItem(m_oFDFData[KEY_FDF_STATUS]) as PDFString).Value;

                if (m_oFDFData.ContainsKey(KEY_FDF_TARGET))
                    _ = (GetXRefItem(m_oFDFData[KEY_FDF_TARGET]) as PDFString).Value;

                if (m_oFDFData.ContainsKey(KEY_FDF_ENCODING))
                    _ = (GetXRefItem(m_oFDFData[KEY_FDF_ENCODING]) as PDFName).Value;

                // A host found in the JavaScriptTrustedHosts preference enables scripts, and that
                // check runs before the blocked list, so a host in both lists is allowed. With no
                // host, or a host in neither list, the user is asked only if the JavaScript
                // dictionary has Before or After. Because the entry is read directly here, an
                // indirect reference leaves oJSDict null, so there is no prompt and scripts stay
                // off.
                var bJS = false;
                if (m_oFDFData.ContainsKey(KEY_FDF_JAVASCRIPT))
                {
                    bool? bTrusted = null;
                    if (!string.IsNullOrWhiteSpace(SourceHostName))
                    {
                        if (APreferences.Keg.JavaScriptTrustedHosts?.Contains(SourceHostName) == true)
                            bTrusted = true;
                        else if (APreferences.Keg.JavaScriptBlockedHosts?.Contains(SourceHostName) == true)
                            bTrusted = false;
                    }

                    var oJSDict = m_oFDFData[KEY_FDF_JAVASCRIPT] as PDFDictionary;
                    if (bTrusted.HasValue)
                        bJS = bTrusted.Value;
                    else if (oJSDict != null && (oJSDict.ContainsKey("Before") || oJSDict.ContainsKey("After")))
                        bJS = m_oDocuments.DoImportFDFJSWarning(SourceHostName);
                }
                #endregion
                
                #region Open Document if necessary
                // If no document loaded with FDFDocument create one based on this FDF
                if (m_oDocument == null)
                {
                    // With no target document, the F entry is required; without it Import raises
                    // error 107.
                    if (m_oFDFData.ContainsKey(KEY_FDF_F))
                    {
                        var oID    = GetXRefItem(m_oFDFData[KEY_FDF_ID]) as PDFArray;
                        var oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), this, m_oFDFData[KEY_FDF_F]);
                        IFileSourceFactory fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
                        var oISource = fileSourceFactory.Create(oFileSpec.Value, false);
                        var sPath = oISource.FilePath;

                        if (oFileSpec.IsUri)
                        {
                            var sFileName = Path.GetFileNameWithoutExtension(Path.GetFileName(oFileSpec.Value)) + "_Result.pdf";
                            sFileName = Path.Combine(m_oDocuments.TempPath, sFileName);
                            using (Stream targetStream = fileSourceFactory.Create(sFileName, false).OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite, BBFileShare.None))
                            {
                                string sContentType = "";
                                string sLocalName = "";
                                if (WebUtil.DownloadFile(oFileSpec.ValueURI, null, -1, out sLocalName, out sContentType, targetStream))
                                {
                                    if (sContentType == "application/pdf")
                                    {
                                        oISource = fileSourceFactory.Create(sFileName, false);
                                    }
                                    else
                                    {
                                        PDFUtil.Report.Err("FDF download PDF Failed: " + sContentType + " : " + sLocalName);
                                        return false;
                                    }
                                }
                                else
                                {
                                    PDFUtil.Report.Err("FDF download PDF Failed: " + sContentType + " : " + sLocalName);
                                    return false;
                                }
                            }
                        }
                        else if (!oISource.FileExists())
                        {
                            oISource = fileSourceFactory.Create(new[] { Path.GetDirectoryName(m_sFileName), oISource.GetFileName() });
                            if (!oISource.FileExists())
                            {
                                oISource = fileSourceFactory.Create(oISource.GetFileName(), false);
                                if (!oISource.FileExists())
                                {
                                    oISource = fileSourceFactory.Create(Path.ChangeExtension(m_sFileName, ".pdf"), false);
                                    if (!oISource.FileExists()) // Default to same base name as FDF file
                                        ThrowFDFOpeningFDF(108, sPath);
                                }
                            }
                        }
                        
                        Documents.DocumentOpenResultEnu eResult;
                        // The PDF is opened through the Documents collection, and any result other
                        // than Success returns false before a transaction is started.
                        m_oDocument = m_oDocuments.Open(oISource.FilePath, out eResult, default);
                        if (eResult != Documents.DocumentOpenResultEnu.Success)
                            return false;
                    }
                    else
                    {
                        ThrowInvalidFDF(107, m_sFileName);
                    }
                }
                #endregion
                
                // All changes run in one transaction named "Import Data". Any exception cancels it
                // and returns false, while the outer finally still closes the FDF.
                try
                {
                    m_oDocument.TransactionStart("Import Data", DocTransRebuildEnum.annot);

                    // Every page's annotation list is loaded before import, so annotations and
                    // field updates are applied to pages whose annotations are already present.
                    foreach (var page in m_oDocument.DocCatalog.Pages)
                    {
                        if (!page.Annotations.IsLoaded)
                            page.Annotations.Load(false, true);
                    }

                    // Order matters: the Before script runs first, then annotations, then field
                    // values, then the After script.
                    if (bJS && m_oFDFData.ContainsKey(KEY_FDF_JAVASCRIPT))
                        RunJavascriptBeforeIfExists();

                    if (m_oFDFData.ContainsKey(KEY_FDF_ANNOTS))
                        ImportAnnotations();

                    if (m_oFDFData.ContainsKey(KEY_FDF_FIELDS))
                        ImportFormFields();

                    if (bJS && m_oFDFData.ContainsKey(KEY_FDF_JAVASCRIPT))
                        RunJavascriptAfterIfExists();

                    m_oDocument.TransactionEnd();
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    m_oDocument.TransactionCancel(true);
                    return false;
                }
            }
            finally
            {
                Close();
            }

            // Runs after Close has disposed the FDF stream, so it may only use the Status string
            // captured earlier.
            if (!string.IsNullOrEmpty(m_sStatus))
                m_oDocuments.DoDocMessage(m_oDocument, Properties.Resources.StrFDFReturnStatus + m_sStatus);

            return true;
        }

        /// <summary>
        /// Does nothing without an AcroForm. Only a direct dictionary whose Before entry is a
        /// string is run, as an External_Exec event in the document's JavaScript context.
        /// </summary>
        private void RunJavascriptBeforeIfExists()
        {
            if (m_oDocument == null || m_oDocument.DocCatalog.AcroForm == null)
                return;

            if (m_oFDFData[KEY_FDF_JAVASCRIPT] is PDFDictionary oDoc
                && oDoc.ContainsKey("Before")
                && oDoc["Before"] is PDFString oBefore)
            {
                m_oDocument.JavaScriptContext.Run(new JavaScriptEvent(m_oDocument.JavaScriptContext,
                    EventTypeEnu.External_Exec), oBefore.Value, out var sError);
            }
        }
        
        /// <summary>
        /// Mirrors the Before case for the After entry and is called after field values have been
        /// set. It is skipped in the same way when the document has no AcroForm.
        /// </summary>
        private void RunJavascriptAfterIfExists()
        {
            if (m_oDocument == null || m_oDocument.DocCatalog.AcroForm == null)
                return;

            if (m_oFDFData[KEY_FDF_JAVASCRIPT] is PDFDictionary oDoc
                && oDoc.ContainsKey("After")
                && oDoc["After"] is PDFString oAfter)
            {
                m_oDocument.JavaScriptContext.Run(new JavaScriptEvent(m_oDocument.JavaScriptContext,
                    EventTypeEnu.External_Exec), oAfter.Value, out var sError);
            }
        }

        /// <summary>
        /// Field data is applied only when the target document has an AcroForm. A Fields entry that
        /// does not resolve to an array is ignored.
        /// </summary>
        private void ImportFormFields()
        {
            if (m_oDocument != null && m_oDocument.DocCatalog.AcroForm != null)
            {
                var oFields = GetXRefItem(m_oFDFData[KEY_FDF_FIELDS]) as PDFArray;
                if (oFields != null)
                    this.ImportFormFieldsProcessLoop(null, oFields);
            }
        }

        /// <summary>
        /// Builds fully qualified names by joining the parent name and T with '.', so kid "city"
        /// under "address" is looked up as "address.city". Entries that are not dictionaries, or
        /// that have no string T, are skipped.
        /// </summary>
        private void ImportFormFieldsProcessLoop(string pPrefixName, PDFArray pFields)
        {
            // This only sets the values from the data into form fields - not FDF Field Definitions!
            foreach (var oEntry in pFields)
            {
                var oFDFEntry = GetXRefItem(oEntry) as PDFDictionary;
                if (oFDFEntry == null) continue;

                var oT = (GetXRefItem(oFDFEntry[KEY_FIELD_T]) as PDFString);
                if (oT == null) continue;

                var sName = new PDFTextString(oT).Value;
                ImportFormFieldData(pPrefixName == null ? sName : pPrefixName + "." + sName, oFDFEntry);
            }
        }

        /// <summary>
        /// A name that is not in the AcroForm is skipped together with all of its Kids, so children
        /// of an unmatched parent are never imported. Otherwise SetFDFData applies this entry
        /// before the kids are handled under the same prefix.
        /// </summary>
        private void ImportFormFieldData(string pFieldName, PDFDictionary pField)
        {
            var oAcroFormField = m_oDocument.DocCatalog.AcroForm[pFieldName];
            if (oAcroFormField == null)
                return;

            oAcroFormField.SetFDFData(this, pField);

            if (pField.ContainsKey(KEY_FIELD_KIDS))
                ImportFormFieldsProcessLoop(pFieldName,
                    GetXRefItem(pField[KEY_FIELD_KIDS]) as PDFArray);
        }

        /// <summary>
        /// Works on the parsed file without a target document, using the path constructor. A string
        /// V gives one text value, a name V gives its value, and an array V gives each of its
        /// string elements. Empty strings are dropped, and entries with no name or no values are
        /// left out. A repeated T throws from Dictionary.Add.
        /// </summary>
        public IDictionary<string, IList<string>> GetFieldsData()
        {
            var dict = new Dictionary<string, IList<string>>();

            var oFields = GetXRefItem(m_oFDFData[KEY_FDF_FIELDS]) as PDFArray;
            if (oFields == null)
                return dict;

            foreach (var oEntry in oFields) // not recursive, but all fields should be top level
            {
                string name = "";
                List<string> values = new List<string>();
                var oFDFEntry = GetXRefItem(oEntry) as PDFDictionary;
                if (oFDFEntry != null)
                {
                    if (GetXRefItem(oFDFEntry[KEY_FIELD_T]) is PDFString t)
                        name = new PDFTextString(t).Value;

                    var value = GetXRefItem(oFDFEntry[KEY_FIELD_V]) as PDFObject;
                    if (value != null)
                    {
                        if (value is PDFString)
                        {
                            var itemStr = new PDFTextString(value as PDFString).Value;
                            if (!string.IsNullOrEmpty(itemStr))
                                values.Add(itemStr);
                        }
                        else if (value is PDFName)
                        {
                            var valStr = (value as PDFName).Value;
                            if (!string.IsNullOrEmpty(valStr))
                                values.Add(valStr);
                        }
                        else if (value is PDFArray)
                        {
                            foreach (var val in (value as PDFArray))
                            {
                                string itemStr = (val is PDFString v) ? new PDFTextString(v).Value : null;
                                if (!string.IsNullOrEmpty(itemStr))
                                    values.Add(itemStr);
                            }
                        }

                        if (!string.IsNullOrEmpty(name) && values.Count > 0)
                            dict.Add(name, values);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Keeps only annotation dictionaries whose Page is a number below the document's page
        /// count; with 3 pages, Page 2 is kept and Page 3 is dropped. The kept annotations are
        /// handed to the catalog together in one call.
        /// </summary>
        private void ImportAnnotations()
        {
            if (m_oDocument != null)
            {
                var oPages = m_oDocument.DocCatalog.Pages;

                var oAnnots = GetXRefItem(m_oFDFData[KEY_FDF_ANNOTS]) as PDFArray;
                if (oAnnots != null)
                {
                    var oLine = new List<PDFDictionary>();

                    foreach (var oAnnot in oAnnots)
                    {
                        var oAnnotItem = GetXRefItem(oAnnot) as PDFDictionary;
                        if (oAnnotItem != null)
                        {
                            var oPage = GetXRefItem(oAnnotItem[KEY_ANNOT_PAGE]) as PDFNumber;
                            if (oPage != null && oPages.Count > oPage.ValueInt)
                                oLine.Add(oAnnotItem);
                        }
                    }
                    if (oLine.Count > 0)
                        m_oDocument.DocCatalog.ImportFDFAnnoations(this, oLine);
                }
            }
        }

        /// <summary>
        /// Writes every non-password field and, by default, leaves out no fields.
        /// </summary>
        public bool Export(string pFileName, bool pExportFormFields, bool pExportAnnoations)
        {
            // this version is called by the app
            return Export(pFileName, pExportFormFields, pExportAnnoations, true /* pbNoPassword */, false /* pXFDF */,
                null /* pFieldNames */, false /* pFlgExcludeList */);
        }

        /// <summary>
        /// The file is created or overwritten before any data is written. Here the format is chosen
        /// by the file extension alone: ".xfdf" in any case goes to ExportXFDF, anything else to
        /// ExportFDF. On failure the error is reported to the log and to the document, and false is
        /// returned; Close always disposes the file.
        /// </summary>
        public bool Export(string pFileName, bool pExportFormFields, bool pExportAnnoations, bool pbNoPassword, 
            bool pXFDF, List<string> pFieldNames, bool pFlgExcludeList)
        {
            // this version is called from SDK
            try
            {
                if ((m_eFDFType != FDFType.WriteOnly) || (m_oDocument == null))
                    return false;

                Reset();
                m_sFileName = pFileName;
                m_oBufStream = m_oFileSourceFactory.Create(m_sFileName, false)
                                                    .OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite, BBFileShare.Read);

                m_bNoPasswords = pbNoPassword;

                if ((Path.GetExtension(pFileName).ToLower() != ".fdf") && (Path.GetExtension(pFileName).ToLower() == ".xfdf"))
                    ExportXFDF(pExportFormFields, pExportAnnoations, pFieldNames, pFlgExcludeList);
                else
                    ExportFDF(pExportFormFields, pExportAnnoations, pFieldNames, pFlgExcludeList);
            }
            catch (System.Exception e)
            {
                PDFUtil.Report.Err(e, "Error Exporting '" + pFileName + "'!");
                m_oDocuments.DoDocError(m_oDocument, e.Message);
                return false;
            }
            finally
            {
                Close();
            }
            
            return true;
        }

        /// <summary>
        /// The caller's stream is used as is. m_oBufStream is set to null before Close, so Reset
        /// does not dispose a stream this class does not own. Reset also clears m_bNoPasswords, so
        /// password fields are included on this path.
        /// </summary>
        public bool Export(Stream pStream, bool pExportFormFields, bool pExportAnnoations, bool pXFDF, List<string> pFieldnames, bool pFlgExcludeList)
        {
            try
            {
                if ((m_eFDFType != FDFType.WriteOnly) || (m_oDocument == null))
                    return false;

                Reset();
                m_sFileName = null;
                m_oBufStream = pStream;

                if (!pXFDF)
                    ExportFDF(pExportFormFields, pExportAnnoations, pFieldnames, pFlgExcludeList);
                else
                    ExportXFDF(pExportFormFields, pExportAnnoations, pFieldnames, pFlgExcludeList);
            }
            catch (System.Exception e)
            {
                PDFUtil.Report.Err(e, "Error Exporting to stream");
                m_oDocuments.DoDocError(m_oDocument, e.Message);
            }
            finally
            {
                m_oBufStream = null;
                Close();
            }

            return true;
        }

        /// <summary>
        /// Writes the header, registers the catalog as an indirect object, and builds the FDF
        /// dictionary inline in it. It then writes every in-use object, the trailer and %%EOF. No
        /// xref table is written, because ReadData finds objects by scanning for "N 0 obj" lines.
        /// </summary>
        private void ExportFDF(bool pExportFormFields, bool pExportAnnoations, List<string> pFieldnames, bool pFlgExcludeList)
        {
            //Export FDF Header
            PDFObject.WriteLine(m_oBufStream, HEADER_FDF_1_2);
            PDFObject.WriteLine(m_oBufStream, LINEARIZED);

            m_oXRefList = new XRefList(null);
            m_oXRefList.SetSize((int)1);

            m_oFDFTrailer   = new PDFDictionary();
            m_oFDFCatalog   = new PDFDictionary();
            m_oFDFData      = new PDFDictionary();

            // Add gives the catalog the next free object number in the fresh list, and the
            // trailer's Root points to it.
            m_oFDFTrailer[KEY_TRAILER_ROOT] = Add(m_oFDFCatalog).GetXRefPtr();

            m_oFDFCatalog[KEY_FDF_CATALOG_VERSION] = new PDFNumberFloat(1.5f);
            m_oFDFCatalog[KEY_FDF_CATALOG_FDF] = m_oFDFData;

            // We won't assume that the FDF is in the same directory as the PDF, so an absolute path is needed
            // unless the FDF is being exported to the same folder as the PDF, in which case we will write the PDF's name after
            // all since that should work better for most applications.
            if ((m_sFileName != null) &&
                (String.Equals(Path.GetDirectoryName(m_sFileName), Path.GetDirectoryName(m_oDocument.FileName),
                               StringComparison.CurrentCultureIgnoreCase)))
            {
                m_oFDFData[KEY_FDF_F] = new PDFString(Path.GetFileName(m_oDocument.FileName), PDFStringEncodeEnum.NONE);
            }
            else
                m_oFDFData[KEY_FDF_F] = new PDFString(m_oDocument.FileName, PDFStringEncodeEnum.NONE);

            if (m_oDocument.Trailer.ID != null)
                m_oFDFData[KEY_FDF_ID] = m_oDocument.Trailer.ID.Clone();

            if (pExportAnnoations)
            {
                // Add all processed to list
                var oAnnots = new PDFArray();

                // Annotations are added to the array by the catalog with this instance passed in,
                // and the Annots entry is only written if the array is non-empty.
                m_oDocument.DocCatalog.ExportFDFAnnoations(this, oAnnots);

                if (oAnnots.Length > 0)
                    m_oFDFData[KEY_FDF_ANNOTS] = oAnnots;
            }

            if (pExportFormFields)
            {
                var oFields = new PDFArray();

                if (pFieldnames == null)
                {
                    // Without a name list, every AcroForm field is exported once by its full name.
                    // A field whose GetFDFData returns false does not claim its name, so a later
                    // field with the same name can still be written.
                    var names = new System.Collections.Generic.HashSet<string>();
                    foreach (var aff in m_oDocument.DocCatalog.AcroForm)
                    {
                        if (!m_bNoPasswords || !(aff is AcroFormFieldText) || !(aff as AcroFormFieldText).Password)
                        {
                            var oField = new PDFDictionary();
                            if (aff.GetFDFData(this, oField, true) && !names.Contains(aff.NameFull))
                            {
                                names.Add(aff.NameFull);
                                oFields.Add(oField);
                            }
                        }
                    }
                }
                else
                {
                    var addedFields = new List<string>();
                    foreach (var aff in m_oDocument.DocCatalog.AcroForm)
                    {
                        if (m_bNoPasswords && (aff is AcroFormFieldText) && (aff as AcroFormFieldText).Password)
                            continue;

                        if (!addedFields.Contains(aff.NameFull))
                        {
                            // A list entry matches a field that has exactly that name or that
                            // starts with it followed by '.', so "addr" matches "addr" and
                            // "addr.city" but not "address".
                            var foundItems = pFieldnames.Where(name => aff.NameFull.StartsWith(name));
                            var fieldfound = false;
                            foreach (var foundItem in foundItems)
                            {
                                fieldfound = aff.NameFull == foundItem || aff.NameFull.ElementAt(foundItem.Length) == '.';
                                if (fieldfound)
                                    break;
                            }

                            // With an include list, matching fields are exported; with an exclude
                            // list, the ones that do not match are. The name is recorded before
                            // GetFDFData runs, so a later field with the same name is skipped even
                            // if this one produced no data.
                            if (fieldfound != pFlgExcludeList)
                            {
                                addedFields.Add(aff.NameFull);
                                // We do not use this one with XFDF, we should have already exited!

                                var oField = new PDFDictionary();
                                if (aff.GetFDFData(this, oField, true))
                                    oFields.Add(oField);
                            }
                        }
                    }
                }
                if (oFields.Length > 0)
                    m_oFDFData[KEY_FDF_FIELDS] = oFields;
            }
            
            // Only entries of type 'n' are written. These include the catalog and any objects that
            // GetFDFData or annotation export added through Add.
            foreach (var oXRef in m_oXRefList.XRefData)
            {
                if ((oXRef != null) && (oXRef.ItemType == 'n'))
                {
                    oXRef.SaveObject(null, m_oBufStream, null, null, false);
                }
            }
            m_oBufStream.Flush();
            
            //Write Trailer
            PDFObject.WriteLine(m_oBufStream, "trailer");
            m_oFDFTrailer.ToPDFStream(null, m_oBufStream);
            PDFObject.WriteLine(m_oBufStream, "");

            // End meta-data
            PDFObject.WriteLine(m_oBufStream, "%%EOF");
        }

        private void ExportXFDF(bool pExportFormFields, bool pExportAnnoations, List<string> pFieldnames, bool pFlgExcludeList)
        {
            // Not done here as an XML document.
        }

        /// <summary>
        /// Read failures are reported to the log and the document and turned into null, so callers
        /// treat an unreadable object the same way as a missing key.
        /// </summary>
        internal PDFObject GetXRefItem(PDFXRefPtr pXRefPtr)
        {
            try
            {
                if (pXRefPtr != null)
                    return m_oXRefList.GetObjItemData(pXRefPtr, m_oBufStream);
            }
            catch (System.Exception e)
            {
                PDFUtil.Report.Err(e, "Error accessing object!");
                m_oDocuments.DoDocError(m_oDocument, e.Message);
            }
            return null;
        }

        /// <summary>
        /// A direct object, or null, is returned unchanged; only a reference is resolved through
        /// the xref list.
        /// </summary>
        internal PDFObject GetXRefItem(PDFObject pObj)
        {
            if (pObj is PDFXRefPtr)
                return GetXRefItem(pObj as PDFXRefPtr);
            else
                return pObj;
        }

        /// <summary>
        /// Same as the pointer overload, but resolves by the entry's Index. Failures are reported
        /// and give null in the same way.
        /// </summary>
        internal PDFObject GetXRefItem(PDFXRef pXref)
        {
            try
            {
                if (pXref != null)
                    return m_oXRefList.GetObjItemData(pXref.Index, m_oBufStream);
            }
            catch (System.Exception e)
            {
                PDFUtil.Report.Err(e, "Error accessing object!");
                m_oDocuments.DoDocError(m_oDocument, e.Message);
            }
            return null;
        }

        /// <summary>
        /// The new object takes the current Count as its number, so a list of count 1 assigns
        /// object 1. Returns null when the object is null or no xref list has been built yet.
        /// </summary>
        internal PDFXRef Add(PDFObject pObj)
        {
            if (pObj == null || m_oXRefList == null)
                return null;

            var Result = new PDFXRef(m_oXRefList.Count, 'n', pObj);

            m_oXRefList.SetData(m_oXRefList.Count, Result);

            return Result;
        }

        /// <summary>
        /// Closes through Documents on error when a collection is present, then throws with a
        /// resource message formatted from the error number and the file name. Literal \r\n
        /// sequences in the resource text are turned into real line breaks first.
        /// </summary>
        private void ThrowInvalidFDF(int errnum, string pFileName)
        {
            var sFile = Path.GetFileName(pFileName);
            if (m_oDocuments != null)
                m_oDocuments.CloseOnError(null);
            throw new PDFFileFormateException(string.Format(Properties.Resources.ErrMsgErrorOpeningFileContactSupport.Replace(@"\r\n", "\r\n"), errnum.ToString(), sFile), 0);
        }

        /// <summary>
        /// Same as ThrowInvalidFDF, but uses the unsupported-feature message that Import uses for
        /// Differences, EmbeddedFDFs and Pages.
        /// </summary>
        private void ThrowUnsuportedFeatureFDF(int errnum, string pFileName)
        {
            var sFile = Path.GetFileName(pFileName);
            if (m_oDocuments != null)
                m_oDocuments.CloseOnError(null);
            throw new PDFFileFormateException(string.Format(Properties.Resources.ErrMsgErrorImportingFDFUnsuported.Replace(@"\r\n", "\r\n"), errnum.ToString(), sFile), 0);
        }

        /// <summary>
        /// Used when the PDF named by the FDF cannot be found. The file-name argument is the PDF
        /// path taken from F, not the FDF path.
        /// </summary>
        private void ThrowFDFOpeningFDF(int errnum, string pFileName)
        {
            var sFile = Path.GetFileName(pFileName);
            if (m_oDocuments != null)
                m_oDocuments.CloseOnError(null);
            throw new PDFFileFormateException(string.Format(Properties.Resources.ErrMsgErrorFDFOpeningPDF.Replace(@"\r\n", "\r\n"), errnum.ToString(), sFile), 0);
        }
    }

    #endregion
}
