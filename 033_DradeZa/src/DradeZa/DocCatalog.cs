using System;
using System.Text;
using System.Collections.Generic;
using DradeZa.Flags;
using DradeZa.Forms;
using DradeZa.Actions;
using DradeZa.Columns;
using DradeZa.Outlines;
using DradeZa.Sequences;
using Mirilix.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using System.Collections.ObjectModel;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using System.Collections.Concurrent;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Forms.Signature;
using DradeZa.FDF;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Mirilix.Framework.View;
using Mirilix.Framework.View.DocumentContext;
using System.Text.RegularExpressions;
using Mirilix.Properties;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.RDF;

namespace DradeZa
{
    /// <summary>
    /// Implementation of the Catalog dictionary - the root of the object heirarchy on the document. Keeps track of layers, page structure, fonts, etc.
    /// See section 3.6.1 of the official PDF file spec for more details.
    /// </summary>
    public class DocCatalog : DocObject, IDisposable
    {
        #region Data Members
        /// <summary>
        /// Keep track of the the pages by their ponters for quick loookup.
        /// </summary>
        private Dictionary<Int64, Page> pagePointerCache;
        /// <summary>
        /// Document pages
        /// </summary>
        private Pages document_pages;
        /// <summary>
        /// Document level BookMarks
        /// </summary>
        private Outline bookmarks;
        /// <summary>
        /// Mirilix flags
        /// </summary>
        private BSIFlags bsiflags = null;
        /// <summary>
        /// Mirilix Annotation Columns.
        /// </summary>
        private BSIColumns bsi_columns = null;
        /// <summary>
        /// Mirilix Sequences.
        /// </summary>
        private BSISequences bsi_sequences = null;

        /// <summary>
        /// Mirilix Actions
        /// </summary>
        private BSIActions bsi_actions = null;

        /// <summary>
        /// Mirilix Annotation Status
        /// </summary>
        private BSIStatus bsi_status;

        /// <summary>
        /// Optional Content Properties. An entry in the document catalog that 
        /// contains information about the optional content in the document
        /// </summary>
        private OCProperties ocProps = null;
        /// <summary>
        /// Form fields
        /// </summary>
        private AcroForm acroForm = null;

        /// <summary>
        /// Name Dictionary
        /// </summary>
        private NameDictionary nameDictionary;
        /// <summary>
        /// Dests Dictionary
        /// </summary>
        private PDFDictionary pdfDests;
        /// <summary>
        /// PageLabels tree. Used for defining the page labeling for document pages.
        /// </summary>
        private PDFTree<int> pageLabelTree;
        /// <summary>
        /// Version of the pdf
        /// </summary>
        private float pdfVersion;

        /// <summary>
        /// The xref containing the document level metadata (may be null)
        /// </summary>
        private PDFXRefPtr metadata_ptr;
        /// <summary>
        /// The base URI for fomrating internal links in the document. Only used when exported remote.
        /// </summary>
        private string base_uri = null;
        /// <summary>
        /// Page Layout to use when displaying the page.
        /// </summary>
        private PageLayoutEnum page_layout;
        /// <summary>
        /// Page Mode to use when displaying the page.
        /// </summary>
        private PageModeEnum page_mode;
        /// <summary>
        /// The collected file information.
        /// </summary>
        private List<FileAttachment> file_attachments;
        /// <summary>
        /// Collected dictionary fo all document Appearance streams.
        /// </summary>
        private Dictionary<string, FormObject> appearanceStreams;
        /// <summary>
        /// Triggers for document open and close actions
        /// </summary>
        private TriggerDocument triggerActions;
        /// <summary>
        /// If true, documuent is a pdf package
        /// </summary>
        private bool m_bIsPackage;
        /// <summary>
        /// Root of the pdf package
        /// </summary>
        private PackageFolder m_oPackageRootFolder;

        /// <summary>
        /// Cached PDFA version.
        /// </summary>
        private string m_strPDFArchiveVersion = null;

        /// <summary>
        /// Determines if the PDFA is locked.
        /// </summary>
        private bool m_bPDFALocked;
        #endregion Data Members

        #region Constructor

        /// <summary>
        /// Create a new doc catalog
        /// </summary>
        internal DocCatalog(Document pDoc)
            : base(pDoc, null, new PDFDictionary())
        {
            bmc["Type"] = new PDFName("Catalog", false);
            triggerActions = null;


            bookmarks = null;
            bsi_columns = null;
            bsi_sequences = null;
            bsi_actions = null;
            bsi_status = null;
            ocProps = null;
            nameDictionary = null;
            pdfDests = null;
            pageLabelTree = null;
            metadata_ptr = null;
            base_uri = null;
            file_attachments = null;
            appearanceStreams = null;
            pdfVersion = 1.4f;
            page_layout = PageLayoutEnum.None;
            page_mode = PageModeEnum.UseNone;
            m_bIsPackage = false;
            m_bPDFALocked = false;
            m_oPackageRootFolder = null;

            pagePointerCache = new Dictionary<long, Page>();

        }
        /// <summary>
        /// Create a Catalog from a pdf dictionary
        /// </summary>
        internal DocCatalog(Document pDoc, PDFDictionary pDict)
            : base(pDoc, null, pDict)
        {
            // The catalog object is kept uncompressed.
            PDFXRef xref = m_oDoc.GetXref(pDict.RefID);
            xref.AllowCompression = false;

            // now deal with the stuff that is not found until this point for lazy loading.
            triggerActions = null;

            bookmarks = null;

            bsi_columns = null;
            ocProps = null;
            acroForm = null;
            nameDictionary = null;
            pdfDests = null;
            pageLabelTree = null;
            metadata_ptr = null;
            file_attachments = null;
            appearanceStreams = null;
            pdfVersion = 1.4f;
            page_layout = PageLayoutEnum.None;
            page_mode = PageModeEnum.UseNone;

            m_bIsPackage = false;
            m_bPDFALocked = false;
            m_oPackageRootFolder = null;

        }
        #endregion Construtors

        #region helper functions

        /// <summary>
        /// Clean up the resources in this class. Dispose of pages.
        /// </summary>
        public void Dispose()
        {
            if (document_pages != null)
            {
                document_pages.Dispose();
            }
        }
        #endregion - helper functions

        /// <summary>
        /// Used to deal with loading and validating. Needs special access to set the two objects on the catalog.
        /// This is used to handle recreating a new document when it is not satisfactory or is the initial document.
        /// </summary>
        internal void SetPagesTrailer(Trailer trailer, bool scratch_pad, bool one_blank_page)
        {
            // The catalog is marked for rebuild before its Pages entry is replaced.
            m_oDoc.TriggerFieldsRebuild(bmc);
            //ensure a root is set on the doc
            trailer.SetRoot(base.RefID);

            //general settings for all document types
            document_pages = new Pages(m_oDoc, this);
            bmc["Pages"] = document_pages.RefID;

            // A package gets one blank page and then the package cover content. A scratch pad gets
            // no pages at all.
            if (one_blank_page)//used for PDFPackage creation
            {
                // 612 x 792 points is an 8.5 x 11 inch page.
                Page.CreateNewPdfPage(m_oDoc, document_pages, 612, 792, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                InitPackageForm();
            }
            else if (!scratch_pad)
            {
                Page.CreateNewPdfPage(m_oDoc, document_pages, 612, 792, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            }

            triggerActions = new TriggerDocument(m_oDoc, this.bmc["AA"], this.bmc["OpenAction"]);
        }

        /// <summary>
        /// Loads the document catalog from the PDF.
        /// </summary>
        public void LoadData()
        {
            // The keys are read up front, before individual entries are accessed.
            bmc.GetKeys(); //SOLDAZA-7846
            PDFObject objThis = bmc["Type"];
            // A Type other than Catalog is rejected. A missing Type is tolerated.
            if (objThis != null && ((PDFName)objThis).Value != "Catalog")
            {
                throw new ArgumentException(Resources.ErrMsgCatalogTypeError);
            }

            objThis = bmc["Version"];
            if (objThis != null)
            {
                try
                {
                    // The version is parsed with the library's number format, so the decimal point
                    // does not depend on the system culture. A version that cannot be read is
                    // ignored and 1.4 is kept.
                    pdfVersion = float.Parse(((PDFName)objThis).Value, PDFUtil.NFI);
                    m_oDoc.SetPdfVersion(pdfVersion);
                }
                catch { }
            }

            // A broken name dictionary is reported and left null, so loading continues without it.
            objThis = m_oDoc.ResolveXRefTopObject(bmc["Names"]);
            if (objThis != null)
            {
                try
                {
                    nameDictionary = new NameDictionary(this.m_oDoc, objThis);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    nameDictionary = null;
                }
            }

            try
            {
                objThis = bmc["Dests"];
                if (objThis != null)
                {
                    pdfDests = m_oDoc.ResolveXRefTopObject(objThis) as PDFDictionary;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            try
            {
                objThis = this.bmc["PageLabels"];
                if (objThis != null)
                {
                    pageLabelTree = new PDFTree<int>(m_oDoc, objThis);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            objThis = bmc["Metadata"];
            if (objThis != null)
            {
                // Metadata that is not a reference leaves the pointer null, so no archive version
                // is detected.
                metadata_ptr = objThis as PDFXRefPtr;
                ReloadMetaData();
            }

            ReadLayout(this.bmc["PageLayout"]);
            ReadMode(this.bmc["PageMode"]);

            objThis = m_oDoc.ResolveXRefTopObject(bmc["URI"]);

            if (objThis != null)
            {
                PDFDictionary uriDict = objThis as PDFDictionary;

                if (uriDict != null)
                {
                    PDFString baseURIStr = uriDict["Base"] as PDFString;

                    if (baseURIStr != null)
                    {
                        base_uri = Uri.UnescapeDataString(baseURIStr.Value);
                    }
                }
            }
            triggerActions = new TriggerDocument(m_oDoc, this.bmc["AA"], this.bmc["OpenAction"]);

            // Dead output-intent links are removed during load, before other parts read the
            // catalog.
            fixOutputIntents();

            objThis = bmc["Outlines"];
            if (objThis != null)
            {
                PDFDictionary book_mark_dict = m_oDoc.ResolveXRefTopObject(objThis) as PDFDictionary;
                if (book_mark_dict != null)
                {
                    bookmarks = new Outline(m_oDoc, book_mark_dict);
                }
            }

            objThis = bmc["BSIFlags"];
            if (objThis != null)
            {
                PDFArray bsi_flags_array = m_oDoc.ResolveXRefTopObject(objThis) as PDFArray;
                if (bsi_flags_array != null)
                {
                    bsiflags = new BSIFlags(m_oDoc, bsi_flags_array);
                }
            }

            objThis = this.bmc["OCProperties"];
            if (objThis != null)
            {
                PDFDictionary optional_Content_Dict = m_oDoc.ResolveXRefTopObject(objThis) as PDFDictionary;

                if (optional_Content_Dict != null)
                {
                    ocProps = new OCProperties(m_oDoc, optional_Content_Dict);
                }
            }

            objThis = this.bmc["BSIAnnotColumns"];
            if (objThis != null && objThis is PDFXRefPtr)
            {
                bsi_columns = new BSIColumns(m_oDoc, objThis as PDFXRefPtr);
            }

            objThis = this.bmc["BSISequences"];
            if (objThis != null && objThis is PDFXRefPtr)
            {
                bsi_sequences = new BSISequences(m_oDoc, objThis as PDFXRefPtr);
            }

            objThis = this.bmc["BSIActions"];
            if (objThis != null && objThis is PDFXRefPtr)
            {
                bsi_actions = new BSIActions(m_oDoc, objThis as PDFXRefPtr);
            }

            objThis = this.bmc["BSIStatus"];
            if (objThis != null && objThis is PDFXRefPtr)
            {
                bsi_status = new BSIStatus(m_oDoc, objThis as PDFXRefPtr);
            }

            objThis = m_oDoc.ResolveXRefTopObject(bmc["Collection"]);
                
            // A Collection dictionary marks the document as a package.
            if (objThis is PDFDictionary) // section 7.11.6 collections
            {
                m_bIsPackage = true;
                m_oPackageRootFolder = PackageFolder.Create(m_oDoc, objThis as PDFDictionary);
            }

            // The page tree is built after the layers have been read. The layer groups are loaded
            // afterwards, and the form last.
            InitCatalog();
            if (ocProps != null)
            {
                ocProps.LoadOCG();
            }

            //  forms 
            InitForm();
        }

        private void fixOutputIntents()
        {

            // OutputIntents entries whose target no longer resolves are removed. If none remain,
            // the key itself goes.
            if (bmc.Contains("OutputIntents"))
            {
                bool updated = false;

                PDFObject outputIntents = m_oDoc.ResolveXRefTopObject(bmc["OutputIntents"]);

                if (outputIntents is PDFArray)
                {
                    try
                    {
                        PDFArray arrOuts = outputIntents as PDFArray;

                        // The loop runs over a copy because entries are removed from arrOuts
                        // inside it.
                        List<PDFObject> outputsToRemove = new List<PDFObject>(arrOuts);

                        foreach (PDFObject arrOut in outputsToRemove)
                        {
                            PDFObject unreleased = m_oDoc.ResolveXRefTopObject(arrOut);

                            if (unreleased == null || unreleased is PDFNull)//dead link
                            {

                                // The transaction is opened lazily on the first removal, so a
                                // clean file is not changed.
                                if (!updated)
                                {
                                    updated = true;
                                    m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);
                                    m_oDoc.TriggerFieldsRebuild(arrOuts);
                                }
                                arrOuts.Remove(arrOut);
                            }
                        }
                        if (arrOuts.Length == 0)
                        {
                            if (!updated)
                            {
                                m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);
                                updated = true;
                            }
                            m_oDoc.TriggerFieldsRebuild(bmc);
                            bmc.Remove("OutputIntents");
                        }
                        if (updated)
                            m_oDoc.TransactionEnd();
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                        // A failure cancels only a transaction that this method opened.
                        if (updated)
                            m_oDoc.TransactionCancel(true);
                    }
                }
            }
        }


        #region properties

        /// <summary> 
        /// returns the PDFA version, null if not compliant
        /// </summary>
        public string PDFArchiveFormat
        {
            get { return m_strPDFArchiveVersion; }
        }

        /// <summary> 
        /// returns if the PDFA Format is locked
        /// </summary>
        public bool PDFArchiveFormatIsLocked
        {
            get { return m_bPDFALocked; }
            internal set { m_bPDFALocked = value; }
        }
        /// <summary>
        /// Uses the metadata stream to create the fileFormat string
        /// </summary>
        private void ReloadMetaData()
        {
            try
            {
                // Both values are reset first, so a missing or unreadable stream leaves the
                // document not PDF/A and not locked.
                m_strPDFArchiveVersion = null;
                m_bPDFALocked = false;

                if (metadata_ptr != null)
                {
                    PDFStream metadata_stream = m_oDoc.ResolveXRefTopObject(metadata_ptr) as PDFStream;

                    if (metadata_stream != null)
                    {
                        string strRdf = Encoding.UTF8.GetString(PDFUtil.StreamToBuffer(metadata_stream.DeCompress(m_oDoc)));

                        if (!string.IsNullOrEmpty(strRdf))
                        {
                            RDFReader oRdfReader = new RDFReader(strRdf);

                            RDFDocument oRdfDocument = oRdfReader.ParseDom();

                            RDFNode oRdfNodePart = oRdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/pdfaid:part");
                            RDFNode oRdfNodeConf = oRdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/pdfaid:conformance");

                            if (oRdfNodePart != null)
                            {
                                // Example: part "2" and conformance "B" give "PDF/A-2B". With no
                                // conformance node, the result is "PDF/A-2".
                                m_strPDFArchiveVersion = "PDF/A-" + oRdfNodePart.Text;

                                if (oRdfNodeConf != null)
                                {
                                    m_strPDFArchiveVersion += oRdfNodeConf.Text;
                                }

                                // The read-only lock is only applied when the preference is
                                // enabled.
                                if (PreferenceKeg.PDFALockReadonly)
                                {
                                    m_oDoc.DocSecurityFlags.ForcePDFALock();
                                    m_bPDFALocked = true;
                                }

                            }
                        }
                    } //end PDFStream metadata
                } //end PDFA Test

            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
            }

        }

        /// <summary>
        /// Aborts the drawing of all pages in this document catalog.
        /// </summary>
        internal void AbortDrawing()
        {
            if (document_pages != null)
            {
                foreach (Page pagx in document_pages)
                {
                    pagx.AbortDrawing(true);
                }
            }
        }

        /// <summary>
        /// True if this document is a pdf package.
        /// </summary>
        internal bool IsPackage
        {
            get { return m_bIsPackage; }
        }
        /// <summary>
        /// Gets the documents PDF Package root folder.
        /// </summary>
        public PackageFolder PackageFolderRoot
        {
            get
            {
                return m_oPackageRootFolder;
            }
        }

        /// <summary>
        /// Creates the PDF Package.
        /// </summary>
        private void InitPackageForm()
        {
            try
            {   //doc catalog
                // The cover page is drawn in the 612 x 792 page made just before.
                m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                PDFDictionary newCollection = new PDFDictionary();
                newCollection["Type"] = new PDFName("Collection", false);
                newCollection["View"] = new PDFName("D", false);
                newCollection["D"] = new PDFString("", PDFStringEncodeEnum.None);

                bmc["Collection"] = newCollection;
                m_bIsPackage = true;
                m_oPackageRootFolder = PackageFolder.Create(m_oDoc, newCollection);

                //first page form
                Page page1 = this.Pages[0];
                if (page1 != null)
                {
                    // With dim 102, the outer shape spans 0 to 612 across and 180 to 792 up (6 x
                    // 102 = 612, plus 180 = 792). It fills the width of the page down to 180
                    // points from the bottom.
                    int dim = 102;
                    PDFContentBuilder cb = new PDFContentBuilder();
                    cb.SetFillRGB(178f / 255f, 206f / 255f, 231f / 255f);
                    cb.MoveTo(0, 6 * dim + 180);
                    cb.LineTo(0, 180);
                    cb.LineTo(6 * dim, 180);
                    cb.LineTo(6 * dim, 6 * dim + 180);
                    cb.LineTo(2 * dim, 6 * dim + 180);
                    cb.LineTo(2 * dim, 5 * dim + 180);
                    cb.LineTo(5 * dim, 5 * dim + 180);
                    cb.LineTo(5 * dim, dim + 180);
                    cb.LineTo(dim, dim + 180);
                    cb.LineTo(dim, 6 * dim + 180);
                    cb.LineTo(0, 6 * dim + 180);
                    cb.Fill();
                    // The inner square spans 204 to 408 in both directions, offset by 180
                    // vertically.
                    cb.MoveTo(2 * dim, 2 * dim + 180);
                    cb.LineTo(4 * dim, 2 * dim + 180);
                    cb.LineTo(4 * dim, 4 * dim + 180);
                    cb.LineTo(2 * dim, 4 * dim + 180);
                    cb.LineTo(2 * dim, 2 * dim + 180);
                    cb.Fill();
                    AFontItem myFont = m_oDoc.Documents.FontCache.Standard14Fonts[("Helvetica")];
                    PDFFontItem pdfFont = Pages[0].EmbedFont(myFont);
                    String fontName = pdfFont.ResourceName;
                    cb.BeginText();
                    cb.SetFillRGB(51f / 255f, 51f / 255f, 51f / 255f);
                    cb.SetTextFont(fontName, 12);
                    // The text starts at (364,149) and steps down 13.8 points per line. The link
                    // line steps a double 27.6.
                    cb.TextStartLine(364, 149);
                    cb.TextShow("This is a PDF package created by");
                    cb.TextStartLine(0, -13.8f);
                    cb.TextShow("Mirilix Revu and may contain");
                    cb.TextStartLine(0, -13.8f);
                    cb.TextShow("both PDF and non-PDF files. In order to");
                    cb.TextStartLine(0, -13.8f);
                    cb.TextShow("fully utilize the PDF package interface");
                    cb.TextStartLine(0, -13.8f);
                    cb.TextShow("for accessing files, download and install");
                    cb.TextStartLine(0, -13.8f);
                    cb.TextShow("Mirilix Revu.");

                    myFont = m_oDoc.Documents.FontCache.Standard14Fonts[("Helvetica-Bold")];
                    pdfFont = Pages[0].EmbedFont(myFont);
                    fontName = pdfFont.ResourceName;
                    cb.SetTextFont(fontName, 12);
                    cb.SetFillRGB(103f / 255f, 153f / 255f, 200f / 255f);
                    cb.TextStartLine(0, -27.6f);
                    cb.TextShow("Download now");

                    cb.EndText();
                    page1.SetContentStream(cb);
                    AnnotationHyperlink hotSpot = Annotation.CreateNewAnnotation(m_oDoc, page1, AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
                    // The link rectangle covers the "Download now" line.
                    hotSpot.RectangleF = new RectangleF(364, 49, 88, 16);
                    ActionURI action = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.URI) as ActionURI;
                    action.Edit(BrandManager.URLProductUpdates);
                    hotSpot.ActionClick = action;
                    hotSpot.Rebuild();
                    page1.AddAnnotation(hotSpot);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        /// <summary>
        /// Update the pdf package description, when renaming if this is a pdf package
        /// </summary>
        private void UpdatePackageDescription(FileAttachment file)
        {
            try
            {
                PDFObject objThis = this.bmc["Collection"];
                if (objThis != null)
                {
                    PDFDictionary PackageDict = m_oDoc.ResolveXRefTopObject(objThis) as PDFDictionary;
                    if (PackageDict != null)
                    {
                        m_oDoc.TriggerFieldsRebuild(PackageDict.PDFXRefPtrRoot);
                        // The package display name is set to the file name, encoded as PDF text.
                        PackageDict["D"] = (new PDFTextString(file.Name)).Encode();
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        #endregion properties

        /// <summary>
        /// Gets name dictionary lookup value.
        /// </summary>
        /// <param name="pKeyNameDict">The key name dict.</param>
        /// <param name="pKeyNameValue">The key name value.</param>
        /// <returns></returns>
        internal PDFObject LookupName(string pKeyNameDict, string pKeyNameValue)
        {
            // The name dictionary takes priority. The catalog Dests dictionary is only consulted
            // when there is no name dictionary at all.
            if (nameDictionary != null)
            {
                return nameDictionary.LookupName(pKeyNameDict, pKeyNameValue);
            }
            else if (pKeyNameDict == "Dests" && pdfDests != null)
            {
                return m_oDoc.ResolveXRefTopObject(pdfDests[pKeyNameValue]);
            }
            else
            {
                return null;
            }
        }

        internal Dictionary<string, PDFObject> LookupNamesInDict(string pDictKey)
        {
            if (nameDictionary != null)
            {
                return nameDictionary.LookupBulk(pDictKey);
            }
            return null;
        }
        /// <summary>
        /// Deletes a name dictionaries key and it's value.
        /// </summary>
        /// <param name="pKeyNameDict">The key name dict.</param>
        /// <param name="pKeyNameValue">The key name value.</param>
        internal void DeleteNamedName(string pKeyNameDict, string pKeyNameValue)
        {
            if (nameDictionary != null)
            {
                PDFTree<string> dict = nameDictionary.GetKeyTree(pKeyNameDict);
                if (dict != null)
                {
                    PDFObject edit = dict.Get(pKeyNameValue);
                    if (edit != null)
                    {
                        dict.Remove(pKeyNameValue, false);
                    }
                }
            }
        }
        /// <summary>
        /// Inserts a name into this docs Pdf name dictionary. Adds reference to the document xref
        /// inserts a new complete name dictionary if one does not exist.
        /// </summary>
        /// <param name="pKeyNameDict">The key name dict.</param>
        /// <param name="pKeyNameValue">The key name value.</param>
        /// <param name="pData">The data.</param>
        internal void InsertNamedName(string pKeyNameDict, string pKeyNameValue, PDFObject pData)
        {
            if (nameDictionary == null)
            {
                m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                PDFDictionary namedDict = new PDFDictionary();
                PDFXRefPtr namedDictRef = m_oDoc.AddObject(namedDict).GetXRefPtr();
                this.bmc["Names"] = namedDictRef;
                nameDictionary = new NameDictionary(this.m_oDoc, namedDictRef);
            }

            PDFTree<string> dict = nameDictionary.GetKeyTree(pKeyNameDict);

            dict.Add(pKeyNameValue, pData, false);
        }
        /// <summary>
        /// Gets the named destination page.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        public Destination GetNamedDestination(string pKey)
        {
            PDFObject namedObj = LookupName("Dests", pKey);

            if (namedObj is PDFArray)
            {
                return new Destination(m_oDoc, namedObj as PDFArray);
            }
            else if (namedObj is PDFDictionary)
            {
                ActionGoTo gotoAction = new ActionGoTo(m_oDoc, namedObj as PDFDictionary);

                AAction nextAction = gotoAction.Next;

                if (nextAction != null)
                {
                    // A trailing Next action is dropped from the returned destination, so only the
                    // jump itself is used.
                    gotoAction.Destination.DeleteAction(nextAction);
                }

                return gotoAction.Destination;
            }

            return null;
        }

        /// <summary>
        /// Gets the named destinations.
        /// </summary>
        /// <returns>Dictionary of Named Destinations.</returns>
        public Dictionary<string, Destination> GetNamedDestinations()
        {
            Dictionary<string, Destination> namedDest = new Dictionary<string, Destination>();
            //get the named destinations dictionary.
            if (nameDictionary != null)
            {
                Dictionary<string, PDFObject> destDict = nameDictionary.LookupBulk("Dests");
                if (destDict != null && destDict.Count > 0)
                {
                    foreach (string key in destDict.Keys)
                    {

                        Destination linkDest = Destination.ReadDestination(m_oDoc, m_oDoc.ResolveXRefTopObject(destDict[key]));
                        namedDest[key] = linkDest;
                    }
                }
            }

            // Entries from the catalog Dests dictionary are read second, so they replace a
            // name-tree entry with the same key.
            if (pdfDests != null)
            {
                foreach (String key in pdfDests.GetKeys())
                {
                    Destination linkDest = Destination.ReadDestination(m_oDoc, m_oDoc.ResolveXRefTopObject(pdfDests[key]));
                    namedDest[key] = linkDest;
                }
            }

            return namedDest;
        }

        /// <summary>
        /// Gets the named destination keys.
        /// </summary>
        public HashSet<string> GetNamedDestinationKeys()
        {
            HashSet<string> namedDest = new HashSet<string>();

            //get the named destinations dictionary.
            if (nameDictionary != null)
            {
                Dictionary<string, PDFObject> destDict = nameDictionary.LookupBulk("Dests");
                if (destDict != null && destDict.Count > 0)
                {
                    foreach (string key in destDict.Keys)
                    {
                        namedDest.Add(key);
                    }
                }
            }

            if (pdfDests != null)
            {
                foreach (String key in pdfDests.GetKeys())
                {
                    // The check is needed because the name-tree keys were added first.
                    if (!namedDest.Contains(key))
                    {
                        namedDest.Add(key);
                    }
                }
            }

            return namedDest;
        }

        /// <summary>
        /// Determines whether if a name is already used for a destination
        /// </summary>
        /// <param name="pName">The name.</param>
        /// <returns>
        /// true if exists; otherwise, false.
        /// </returns>
        public bool NamedDestinationExists(String pName)
        {
            if (nameDictionary != null && nameDictionary.LookupName("Dests", pName) != null)
                return true;

            if (pdfDests != null && pdfDests[pName] != null)
                return true;

            return false;
        }

        /// <summary>
        /// Adds a named destination.
        /// </summary>
        /// <param name="pName">Name of the p.</param>
        /// <param name="pAction">Goto p action.</param>
        public void AddNamedDestination(String pName, ActionGoTo pAction)
        {
            if (nameDictionary == null)
            {
                m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                PDFDictionary namedDict = new PDFDictionary();
                PDFXRefPtr namedDictRef = m_oDoc.AddObject(namedDict).GetXRefPtr();
                this.bmc["Names"] = namedDictRef;
                nameDictionary = new NameDictionary(this.m_oDoc, namedDictRef);
            }

            PDFTree<string> destDict = nameDictionary.GetKeyTree("Dests");

            PDFObject destItem;

            // An action that is already an indirect object is referenced as it is. Otherwise it is
            // added to the document, so the tree always stores a reference.
            if (pAction.HasPointer)
            {
                destItem = pAction.GetPointer();
            }
            else
            {
                destItem = m_oDoc.AddObject(pAction.pdfObject).GetXRefPtr();
            }
            destDict.Add(pName, destItem, false);

            m_oDoc.Documents.CacheDestMap(pName, pAction.Destination);
        }

        /// <summary>
        /// Edits a name destination. Returns false if name already exists or the original does not exist.
        /// </summary>
        /// <param name="pName">Name of the original destination.</param>
        /// <param name="pNewName">Name of the new destination.</param>
        /// <returns>true if name edit was a success.</returns>
        public bool EditNamedDestination(String pName, String pNewName)
        {
            bool result = true;

            // Renaming to the same name counts as success and only refreshes the cache entry.
            if (pName != pNewName)
            {
                result = false;

                PDFTree<string> destDict = nameDictionary.GetKeyTree("Dests");

                if (destDict != null)
                {

                    PDFObject destItem = destDict.Get(pName);

                    if (destItem != null)
                    {
                        // The old key is removed before the new one is added, so the same object
                        // is never listed under both names.
                        if (destDict.Remove(pName, false))
                        {
                            result = destDict.Add(pNewName, destItem, false);
                        }
                    }



                }
            }

            if (result)
            {
                //update cache
                PDFTree<string> destDict = nameDictionary.GetKeyTree("Dests");

                if (destDict != null)
                {
                    Destination updatedDest = Destination.ReadDestination(m_oDoc, m_oDoc.ResolveXRefTopObject(destDict.Get(pNewName)));
                    m_oDoc.Documents.CacheDestMap(pName, pNewName, updatedDest);
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the named destinations.
        /// </summary>
        /// <param name="pNames">The names.</param>
        public void DeleteNamedDestinations(HashSet<string> pNames)
        {
            HashSet<string> notfoundInDict = new HashSet<string>();

            //get the named destinations dictionary.
            PDFTree<string> destDict = nameDictionary != null ? nameDictionary.GetKeyTree("Dests", false) : null;
            if (destDict != null)
            {
                m_oDoc.TriggerFieldsRebuild(destDict.PDFXrefPtr);

                foreach (string key in pNames)
                {
                    if (!destDict.Remove(key, false))
                    {
                        notfoundInDict.Add(key);
                    }
                }
            }
            else if (pNames != null)
            {
                notfoundInDict.UnionWith(pNames);
            }

            if (notfoundInDict.Count > 0 && pdfDests != null)
            {
                m_oDoc.TriggerFieldsRebuild(pdfDests.RefID);

                foreach (string key in notfoundInDict)
                {
                    if (pdfDests.ContainsKey(key))
                    {
                        pdfDests.Remove(key);
                    }
                }
            }
            // The destination cache is cleared for every requested name, whether or not it was
            // found.
            m_oDoc.Documents.CacheDestsMapRemoved(pNames);
        }

        /// <summary>
        /// Determines whether the specified pdf catalog has the name.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        internal bool HasName(string pKey)
        {
            // Only reports whether the name dictionary contains the key.
            return nameDictionary != null && nameDictionary.ContainsKey(pKey);
        }

        /// <summary>
        /// Removes the name.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        internal bool RemoveName(string pKey)
        {
            // Returns false whether or not the tree was removed.
            if (nameDictionary != null && nameDictionary.ContainsKey(pKey))
            {
                nameDictionary.RemoveTree(pKey);
            }
            // else not added or already deleted
            return false;
        }

        /// <summary>
        /// Determines how many pdf pages and template count.
        /// </summary>
        /// <returns>The number of templates and pages.</returns>
        internal int PageTemplateCount()
        {
            int count = 0;
            if (nameDictionary != null)
            {
                count += nameDictionary.LookupLength("Pages");
                count += nameDictionary.LookupLength("Templates");
            }
            return count;
        }

        /// <summary>
        /// Gets the page template key.
        /// </summary>
        /// <param name="pIndex">Index of the p.</param>
        internal string PageTemplateKey(int pIndex)
        {
            if (nameDictionary != null)
            {
                // A negative index is treated as 0.
                if (pIndex < 0)
                {
                    pIndex = 0;
                }
                // Indexes cover the Pages entries first, then Templates. Example: with 3 pages and
                // 2 templates, index 4 is the second template.
                Dictionary<string, PDFObject> pagesStart = nameDictionary.LookupBulk("Pages") ?? new Dictionary<string, PDFObject>();
                //look in the pages group
                if (pagesStart.Count > pIndex)
                {
                    List<string> pgs = new List<string>(pagesStart.Keys);
                    return pgs[pIndex];
                }
                else
                {
                    //look in the templates group
                    pIndex -= pagesStart.Count;
                    pagesStart = this.nameDictionary.LookupBulk("Templates");
                    // An index past the end is clamped to the last template.
                    if (pIndex >= pagesStart.Count)
                    {
                        pIndex = pagesStart.Count - 1;
                    }

                    if (pagesStart.Count > pIndex)
                    {
                        List<string> tmp = new List<string>(pagesStart.Keys);
                        return tmp[pIndex];
                    }
                }
            }
            return null;
        }

        #region OCG layers
        /// <summary>
        /// Gets the Optional Layer Group.
        /// </summary>
        /// <param name="pOCGRef">The p OCG reference.</param>
        internal IOCGroup GetOCGroup(PDFXRefPtr pOCGRef)
        {
            // A temporary remote document forwards layer lookups to its real document, so both
            // share one set of groups.
            if (m_oDoc.IsTempRemote)
            {
                return m_oDoc.RealRemoteDocument.Document.DocCatalog.GetOCGroup(pOCGRef);
            }


            if (ocProps != null)
            {
                return ocProps.GetOCGroup(pOCGRef);
            }
            return null;
        }
        #endregion

        #region pagelabels

        /// <summary>
        /// Does this document have a page label tree
        /// </summary>
        internal bool HasPageLabels
        {
            get { return pageLabelTree is PDFTree<int>; }
        }

        /// <summary>
        /// Lookup pagelabel by page index.
        /// </summary>
        internal string PageLabel(int pPageIndex)
        {
            if (this.pageLabelTree == null)
                return null;

            int start = 0;
            // GetFloor finds the label range that starts at or before the page, with start set to
            // that range's first page. The builder numbers the page from there.
            PDFDictionary dict = pageLabelTree.GetFloor(pPageIndex, out start) as PDFDictionary;
            if (dict != null)
            {
                SequenceBuilder builder = new SequenceBuilder(m_oDoc, dict, start);
                return builder.Format(pPageIndex);
            }
            return null;
        }

        /// <summary>
        /// Gets the page label builder to determine the current page label format.
        /// </summary>
        public SequenceBuilder GetPageLabelBuilder(int pIndex)
        {
            if (this.pageLabelTree == null)
                return null;

            int start = 0;
            PDFDictionary dict = pageLabelTree.GetFloor(pIndex, out start) as PDFDictionary;
            if (dict != null)
            {
                return new SequenceBuilder(m_oDoc, dict, start);
            }
            return null;
        }

        /// <summary>
        /// Sets the page labels.
        /// </summary>
        /// <param name="pPages">The pages.</param>
        /// <param name="pPageLabelStyle">The SequenceBuilder.SequenceStyle.</param>
        /// <param name="pPrefix">The prefix.</param>
        /// <param name="pStart">The start.</param>
        public bool SetPageLabels(List<int> pPages, SequenceBuilder.SequenceStyle pPageLabelStyle, string pPrefix, int pStart, bool pNoStopper)
        {
            if (pPages != null && pPages.Count > 0)
            {
                bool addBuilder = false;
                if (this.pageLabelTree == null)
                {
                    this.pageLabelTree = new PDFTree<int>(m_oDoc);
                    m_oDoc.TriggerFieldsRebuild(this.bmc.RefID);
                    this.bmc["PageLabels"] = this.pageLabelTree.PDFXrefPtr;
                    addBuilder = true;
                }
                else
                {
                    // An existing tree that has no range starting at page 0 also needs the initial
                    // label.
                    addBuilder = this.pageLabelTree.Get(0) == null;
                }

                if (addBuilder)
                {
                    // Page 0 is given a plain numeric label starting at 1 when the caller does not
                    // label it, so every page falls inside some range.
                    if (pPages != null && !pPages.Contains(0))//make sure that there is an initial page label
                    {
                        List<int> zero = new List<int>();
                        zero.Add(0);
                        this.pageLabelTree.Add(m_oDoc, zero, SequenceBuilder.SequenceStyle.Number, null, 1, true);//ignore the change
                    }
                }

                // Control characters are removed from the prefix before it is stored in the label.
                pPrefix = PDFTextString.FilterCtrlChars(pPrefix);
                this.pageLabelTree.Add(m_oDoc, pPages, pPageLabelStyle, pPrefix, pStart, pNoStopper);
                ReWriteGroupHeaders();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores the pages labels to the document defaults values.
        /// </summary>
        public void ClearPageLabels(List<int> pPages)
        {
            if (pageLabelTree != null)
            {
                // When the count equals the document's page count, all labels are removed,
                // together with the catalog entry and its object. Otherwise only the listed pages
                // are taken out.
                if (pPages.Count == this.Pages.Count)
                {
                    m_oDoc.TriggerFieldsRebuild(RefID);
                    bmc.Remove("PageLabels");
                    if (pageLabelTree.PDFXrefPtr != null)
                        m_oDoc.DeleteObject(pageLabelTree.PDFXrefPtr);
                    pageLabelTree = null;
                }
                else
                {
                    pageLabelTree.Remove(pPages, false);
                }
                ReWriteGroupHeaders();
            }

        }

        /// <summary>
        /// Updates the page label tree for a range of pages and rewrites the group headers.
        /// </summary>
        internal void ReWriteGroupHeaders(int pStart, int pCount)
        {
            if (pageLabelTree != null)
            {
                // Removes pCount indexes starting at pStart from the label tree before
                // renumbering.
                pageLabelTree.Remove(pStart, pCount, false);
            }
            ReWriteGroupHeaders();
        }

        #endregion pagelabels

        #region BSIFlags
        /// <summary>
        /// The flag buildder for Mirilix flags.
        /// </summary>
        public BSIFlags Flags
        {
            get { return this.bsiflags; }
        }

        /// <summary>
        /// Creates a new Mirilix flags dictionary.
        /// </summary>
        public BSIFlags CreateFlags()
        {
            if (bsiflags == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bsiflags = new BSIFlags(m_oDoc);
                bmc["BSIFlags"] = bsiflags.PDFXrefPtr;
            }
            return bsiflags;
        }

        /// <summary>
        /// Clears the Mirilix BSI Flags.
        /// </summary>
        public void ClearFlags()
        {
            if (bsiflags == null)
                return;
            m_oDoc.TriggerFieldsRebuild(this.RefID);
            bmc.Remove("BSIFlags");
            m_oDoc.DeleteObject(bsiflags.PDFXrefPtr);
            bsiflags = null;
        }

        /// <summary>
        /// Reloads the Flags dictionary from the Document BMC
        /// </summary>
        public BSIFlags ReloadFlags()
        {
            // The catalog dictionary is resolved again, so that changes made through the xref are
            // seen instead of a stale copy.
            bmc = m_oDoc.ResolveXRefTopObject(RefID) as PDFDictionary;
            PDFObject objThis = bmc["BSIFlags"];

            if (objThis != null)
            {
                PDFArray flagsDict = m_oDoc.ResolveXRefTopObject(objThis) as PDFArray;
                if (flagsDict != null)
                {
                    bsiflags = new BSIFlags(m_oDoc, flagsDict);
                }
                else
                {
                    bsiflags = null;
                }
            }
            else
            {
                bsiflags = null;
            }
            return bsiflags;
        }

        /// <summary>
        /// Finds the indexed flag by its xref ptr.
        /// </summary>
        /// <returns>null if no flag is indexed</returns>
        internal BSIFlagItem GetFlagByID(PDFXRefPtr pXRefPTR)
        {
            if (bsiflags == null)
                return null;

            foreach (BSIFlagItem item in bsiflags)
            {
                if (item.PDFXrefPtr.Equals(pXRefPTR))
                {
                    return item;
                }
            }
            return null;
        }
        #endregion BSIFlags

        #region BSIColumns
        /// <summary>
        /// The column mgr for Mirilix annotation columns.
        /// </summary>
        public BSIColumns BSIColumns
        {
            get { return this.bsi_columns; }
        }

        /// <summary>
        /// Creates a new Mirilix annotation columns dictionary.
        /// </summary>
        public BSIColumns CreateBSIColumns()
        {
            if (bsi_columns == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bsi_columns = new BSIColumns(m_oDoc);
                bmc["BSIAnnotColumns"] = bsi_columns.PDFXrefPtr;
            }
            return bsi_columns;
        }

        /// <summary>
        /// Clears the Mirilix BSI Columns.
        /// </summary>
        public void ClearBSIColumns()
        {
            if (bsi_columns == null)
                return;
            m_oDoc.TriggerFieldsRebuild(this.RefID);
            bmc.Remove("BSIAnnotColumns");
            m_oDoc.DeleteObject(bsi_columns.PDFXrefPtr);
            bsi_columns = null;
        }
        #endregion BSIColumns

        #region BSISequences

        /// <summary>
        /// The sequence mgr for Mirilix annotation sequences.
        /// </summary>
        public BSISequences BSISequences
        {
            get { return this.bsi_sequences; }
        }

        /// <summary>
        /// Creates a new Mirilix annotation sequences dictionary.
        /// </summary>
        public BSISequences CreateBSISequences()
        {
            if (bsi_sequences == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bsi_sequences = new BSISequences(m_oDoc);
                bmc["BSISequences"] = bsi_sequences.PDFXrefPtr;
            }
            return bsi_sequences;
        }

        /// <summary>
        /// Reloads the Mirilix annotation sequences from the BMC dictionary
        /// </summary>
        public BSISequences ReloadSequences()
        {
            bmc = m_oDoc.ResolveXRefTopObject(RefID) as PDFDictionary;
            PDFXRefPtr bsiSequences = bmc["BSISequences"] as PDFXRefPtr;

            if (bsiSequences != null)
            {
                this.bsi_sequences = new BSISequences(m_oDoc, bsiSequences);
            }
            else
            {
                this.bsi_sequences = null;
            }

            return this.bsi_sequences;
        }
        #endregion BSISequences

        #region BSIActions

        /// <summary>
        /// The action mgr for Mirilix actions 
        /// </summary>
        public BSIActions BSIActions
        {
            get { return this.bsi_actions; }
        }

        /// <summary>
        /// Creates a new Mirilix actions dictionary.
        /// </summary>
        public BSIActions CreateBSIActions()
        {
            if (bsi_actions == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bsi_actions = new BSIActions(m_oDoc);
                bmc["BSIActions"] = bsi_actions.PDFXrefPtr;
            }
            return bsi_actions;
        }

        /// <summary>
        /// Reloads the Mirilix annotation actions from the BMC dictionary
        /// </summary>
        public BSIActions ReloadActions()
        {
            bmc = m_oDoc.ResolveXRefTopObject(RefID) as PDFDictionary;
            PDFXRefPtr bsiSequences = bmc["BSIActions"] as PDFXRefPtr;

            if (bsiSequences != null)
            {
                this.bsi_actions = new BSIActions(m_oDoc, bsiSequences);
            }
            else
            {
                this.bsi_actions = null;
            }

            return this.bsi_actions;
        }
        #endregion BSIActions

        #region BSIStatus

        /// <summary>
        /// The status mgr for Mirilix status dictionary
        /// </summary>
        public BSIStatus BSIStatus
        {
            get { return this.bsi_status; }
        }

        /// <summary>
        /// Creates a new Mirilix status dictionary.
        /// </summary>
        /// <returns></returns>
        public BSIStatus CreateBSIStatus()
        {
            if (bsi_status == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bsi_status = new BSIStatus(m_oDoc);
                bmc["BSIStatus"] = bsi_status.PDFXrefPtr;
            }
            return bsi_status;
        }

        /// <summary>
        /// Reloads the Mirilix status dictionary from the BMC dictionary
        /// </summary>
        public BSIStatus ReloadStatus()
        {
            bmc = m_oDoc.ResolveXRefTopObject(RefID) as PDFDictionary;
            PDFXRefPtr bsi_statusPTR = bmc["BSIStatus"] as PDFXRefPtr;

            if (bsi_statusPTR != null)
            {
                this.bsi_status = new BSIStatus(m_oDoc, bsi_statusPTR);
            }
            else
            {
                this.bsi_status = null;
            }

            return this.bsi_status;
        }

        /// <summary>
        /// Clears the Mirilix BSI Status.
        /// </summary>
        public void ClearBSIStatus()
        {
            if (bsi_status == null)
                return;
            m_oDoc.TriggerFieldsRebuild(this.RefID);
            bmc.Remove("BSIStatus");
            m_oDoc.DeleteObject(bsi_status.PDFXrefPtr);
            bsi_status = null;
        }

        #endregion BSIStatus

        /// <summary>
        /// Get doc page count.
        /// </summary>
        public Pages Pages
        {
            get
            {
                return document_pages;
            }
        }

        /// <summary>
        /// Gets the document bookmarks (if any)
        /// </summary>
        public Outline Outline
        {
            get
            {
                return bookmarks;
            }
        }

        /// <summary>
        /// Create Outline dictionary if it does not exist
        /// </summary>
        public Outline CreateOutline()
        {
            if (bookmarks == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bookmarks = new Outline(m_oDoc);
                bmc["Outlines"] = bookmarks.PDFXrefPtr;
            }
            return bookmarks;
        }

        /// <summary>
        /// Reloads the Outline dictionary from the BMC dictionary
        /// </summary>
        public Outline ReloadOutline()
        {
            PDFObject objThis = bmc["Outlines"];
            if (objThis != null)
            {
                PDFDictionary book_mark_dict = m_oDoc.ResolveXRefTopObject(objThis) as PDFDictionary;
                if (book_mark_dict != null)
                {
                    bookmarks = new Outline(m_oDoc, book_mark_dict);
                }
                else
                {
                    bookmarks = null;
                }
            }
            else
            {
                bookmarks = null;
            }

            return bookmarks;
        }


        #region OCGs

        /// <summary>
        /// Gets the Optional Content Group properties associated with this document.
        /// </summary>
        public OCProperties OCProperties
        {
            get
            {
                if (m_oDoc.IsTempRemote)
                {
                    return m_oDoc.RealRemoteDocument.Document.DocCatalog.ocProps;
                }

                return ocProps;
            }
        }

        /// <summary>
        /// Gets the O C properties. If none are found, they will be created.
        /// </summary>
        public OCProperties CreateOCProperties()
        {
            if (m_oDoc.IsTempRemote)
            {
                return m_oDoc.RealRemoteDocument.Document.DocCatalog.CreateOCProperties();
            }

            if (ocProps == null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                ocProps = new OCProperties(m_oDoc);
                // The catalog stores a reference to the new optional content dictionary.
                bmc["OCProperties"] = ocProps.BMCPDFObject.RefID;
            }
            return ocProps;
        }

        /// <summary>
        /// Ocs the properties delete.
        /// </summary>
        internal void OCPropertiesDelete()
        {
            if (ocProps != null)
            {
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bmc.Remove("OCProperties");
            }
            this.ocProps = null;
        }

        /// <summary>
        /// Allows for deleteion of OC groups and tied catalog properties
        /// and ensures that the properties dict does not keep an orphan reference
        /// </summary>
        /// <param name="pOCGroups">The set of OCGroup objects from items deleted </param>
        public void OptionalContentDelete(HashSet<OCGroup> pOCGroups)
        {
            if (ocProps != null)
            {
                ocProps.DeleteOCG(pOCGroups);
            }
        }

        /// <summary>
        /// Ocs the order delete.
        /// </summary>
        /// <param name="pOCOrders">The p OC orders.</param>
        public void OptionalContentDelete(HashSet<OCOrder> pOCOrders)
        {
            if (ocProps != null)
            {
                ocProps.DeleteOCO(pOCOrders);
            }
        }
        #endregion OCGs

        #region Forms

        /// <summary>
        /// Gets the acro form dictionary.
        /// </summary>
        /// <value>The acro form dictionary.</value>
        public AcroForm AcroForm
        {
            get
            {
                return acroForm;
            }
        }
        /// <summary>
        /// Forces form initialization.
        /// </summary>
        public AcroForm CreateAcroForm()
        {
            if (acroForm == null)
            {
                m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                acroForm = FormFactory.Create(m_oDoc);
                bmc["AcroForm"] = acroForm.PDFXrefPtr.RefID;

                // A newly created form is parsed right away, so it is usable as soon as it is
                // returned.
                acroForm.Parse();
            }
            return acroForm;
        }
        /// <summary>
        /// Used when manually trying to parse the PDF acro form. Set the acroform to null if invalid.
        /// </summary>
        internal void InitForm()
        {
            PDFDictionary myRootTrailer = m_oDoc.ResolveXRefTopObject(this.RefID) as PDFDictionary;
            if (myRootTrailer != null)
            {
                PDFObject objThis = myRootTrailer["AcroForm"];
                if (objThis != null)
                {
                    // The current catalog dictionary is adopted before the form is read, so later
                    // edits go to the same object.
                    bmc = myRootTrailer;
                    PDFDictionary formment = m_oDoc.ResolveXRefTopObject(objThis) as PDFDictionary;
                    if (formment != null)
                    {
                        acroForm = FormFactory.Create(m_oDoc, formment);
                        // A form found in the file is validated as it is loaded.
                        acroForm.Validate();
                        return;
                    }
                }
            }

            acroForm = null;
        }
        #endregion Forms

        /// <summary>
        /// Gets a list of all attached files
        /// </summary>
        public List<FileAttachment> FileAttachments
        {
            get
            {
                // Without a name dictionary, null is returned and nothing is created. The list is
                // then cached until attachments change through this class.
                if (nameDictionary == null) //do not create
                {
                    return null;
                }
                else if (file_attachments != null)
                {
                    return file_attachments;
                }
                Dictionary<string, PDFObject> dict = nameDictionary.LookupBulk("EmbeddedFiles");
                if (dict != null && dict.Count > 0)
                {
                    file_attachments = new List<FileAttachment>();
                    foreach (string time in dict.Keys)
                    {
                        PDFObject fileItem = dict[time];
                        // Only entries that are a reference or an inline dictionary are treated as
                        // file specs.
                        if (fileItem is PDFXRefPtr || fileItem is PDFDictionary)
                        {
                            file_attachments.Add(new FileAttachment(m_oDoc, time, fileItem, null));
                        }
                    }
                }
                return file_attachments;
            }
        }


        /// <summary>
        /// Add an file to our file attachments.
        /// </summary>
        /// <param name="pFileName">The full path to the attached file.</param>
        public FileAttachment AddFileAttachment(string pFileName)
        {
            return AddFileAttachment(Path.GetFileName(pFileName), pFileName, -1);
        }
        /// <summary>
        /// Add an file to our file attachments.
        /// </summary>
        /// <param name="pFileName">The full path to the attached file.</param>
        public FileAttachment AddFileAttachment(string pFileName, int pFolderID)
        {
            return AddFileAttachment(Path.GetFileName(pFileName), pFileName, pFolderID);
        }

        /// <summary>
        /// Add an file to our file attachments.
        /// </summary>
        /// <param name="pFileName">The full path to the attached file.</param>
        public FileAttachment AddFileAttachment(String pKey, string pFileName)
        {
            return AddFileAttachment(pKey, pFileName, -1);
        }

        /// <summary>
        /// Add an file to our file attachments.
        /// </summary>
        /// <param name="pFileName">The full path to the attached file.</param>
        public FileAttachment AddFileAttachment(String pKey, string pFileName, int pFolderID)
        {
            try
            {
                // A missing file returns null quietly, without reporting an error.
                if (!File.Exists(pFileName))
                {
                    return null;
                }
                PDFTree<string> dict = null;

                // With no name dictionary, a new Names dictionary is created with an EmbeddedFiles
                // tree. The NameDictionary wrapper is built only after the add succeeds.
                if (nameDictionary == null)
                {
                    m_oDoc.TriggerFieldsRebuild(bmc.RefID);

                    dict = new PDFTree<string>(m_oDoc);

                    PDFDictionary namedDict = new PDFDictionary();
                    namedDict["EmbeddedFiles"] = dict.PDFXrefPtr;
                    m_oDoc.AddObject(namedDict);

                    bmc["Names"] = namedDict.RefID;
                }
                else
                {
                    dict = nameDictionary.GetKeyTree("EmbeddedFiles");
                }

                if (dict != null)
                {
                    StringBuilder keyname = new StringBuilder();
                    // A folder ID of 0 or more prefixes the key with it in angle brackets, for
                    // example "<3>report.pdf". -1 means no folder.
                    if (pFolderID > -1)
                    {
                        keyname.Append('<');
                        keyname.Append(pFolderID);
                        keyname.Append('>');
                    }
                    keyname.Append(pKey);

                    string uri = keyname.ToString();
                    // The key is standardized before use, so the stored key, the list entry and
                    // later lookups agree.
                    uri = dict.StandardizeKey(uri);
                    PDFFileSpec spec = new PDFFileSpec(m_oDoc, pFileName, false, true);
                    dict.Add(uri, spec.PDFXrefPtr, true);
                    FileAttachment named = null;

                    if (file_attachments == null)
                    {
                        file_attachments = new List<FileAttachment>();
                    }
                    named = new FileAttachment(m_oDoc, uri, spec.PDFXrefPtr, null);
                    file_attachments.Add(named);

                    if (nameDictionary == null)
                    {
                        nameDictionary = new NameDictionary(m_oDoc, bmc["Names"]);
                    }

                    return named;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDoc.Documents.MessageToox(m_oDoc, Resources.ErrMsgDocCouldNotAttachFile, e);
            }
            return null;
        }
        /// <summary>
        /// Add a computer file to our FileAttachment dictionary. If the pFileStream is displayable it will 
        /// add a native PDF stream, where the name is the file name, if not displayable like an xlsx it wil be 
        /// encapsulated in a PDF file spec stream. The PDF filspec stream will use pKey as a name. When the attachment 
        /// is displayed in PDF it should use the filestream and the file name.
        /// </summary>
        /// <param name="pKey">The embedded streams name. Must be unique.</param>
        /// <param name="pFileName">The files name used to name the embedded stream. Must contain a file extension. Used to determine compression and mime type.</param>
        /// <param name="pFileStream">The files stream. Make sure to seek the stream to 0 before passing it in.</param>
        /// <param name="pFolderID"> identifier for file attachment grouping</param>
        public FileAttachment AddFileAttachment(String pKey, string pFileName, Stream pFileStream, int pFolderID)
        {
            try
            {
                PDFTree<string> dict = null;

                if (nameDictionary == null)
                {
                    m_oDoc.TriggerFieldsRebuild(bmc.RefID);

                    dict = new PDFTree<string>(m_oDoc);

                    PDFDictionary namedDict = new PDFDictionary();
                    namedDict["EmbeddedFiles"] = dict.PDFXrefPtr;
                    m_oDoc.AddObject(namedDict);

                    bmc["Names"] = namedDict.RefID;
                }
                else
                {
                    dict = nameDictionary.GetKeyTree("EmbeddedFiles");
                }
                if (dict != null)
                {
                    StringBuilder keyname = new StringBuilder();
                    if (pFolderID > -1)
                    {
                        keyname.Append('<');
                        keyname.Append(pFolderID);
                        keyname.Append('>');
                    }
                    keyname.Append(pKey);

                    string uri = keyname.ToString();
                    uri = dict.StandardizeKey(uri);
                    PDFFileSpec spec = new PDFFileSpec(m_oDoc, pFileName, pFileStream);
                    dict.Add(uri, spec.PDFXrefPtr, true);
                    FileAttachment named = null;

                    if (file_attachments == null)
                    {
                        file_attachments = new List<FileAttachment>();
                    }
                    named = new FileAttachment(m_oDoc, uri, spec.PDFXrefPtr, null);
                    file_attachments.Add(named);

                    if (nameDictionary == null)
                    {
                        nameDictionary = new NameDictionary(m_oDoc, bmc["Names"]);
                    }

                    return named;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDoc.Documents.MessageToox(m_oDoc, Resources.ErrMsgDocCouldNotAttachFile, e);
            }
            return null;
        }

        /// <summary>
        /// Move a file attachement to a different group.
        /// </summary>
        /// <param name="pFileAttachment">The PDF file attachment.</param>
        /// <param name="pFolderID">The new folder ID</param>
        /// <returns></returns>
        public bool MoveFileAttachment(FileAttachment pFileAttachment, int pFolderID)
        {
            try
            {
                PDFTree<string> dict = nameDictionary.GetKeyTree("EmbeddedFiles");
                if (dict != null)
                {
                    StringBuilder keyname = new StringBuilder();
                    if (pFolderID > -1)
                    {
                        keyname.Append('<');
                        keyname.Append(pFolderID);
                        keyname.Append('>');
                    }
                    keyname.Append(pFileAttachment.FileName);

                    string uri = keyname.ToString();
                    uri = dict.StandardizeKey(uri);
                    // The old key is removed before the attachment is renamed and added again
                    // under the new folder key.
                    dict.Remove(pFileAttachment.Name, true);
                    pFileAttachment.MoveFile(uri, pFolderID);
                    dict.Add(uri, pFileAttachment.PDFXRefPtr.PDFXrefPtr, true);
                    return true;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDoc.Documents.MessageToox(m_oDoc, Resources.ErrMsgDocCouldNotAttachFile, e);
            }
            return false;
        }

        /// <summary>
        /// Remove an file from the pdf file attachments list.
        /// </summary>
        /// <param name="pFileAttachment"></param>
        public bool DeleteFileAttachment(FileAttachment pFileAttachment)
        {
            if (nameDictionary == null)
            {
                return false;
            }
            // Only attachments of document type can be deleted here. Any open temporary copy is
            // released first.
            if (pFileAttachment.IsDocFileAttachment)
            {
                string tempName = pFileAttachment.GetTempFileName();
                Document tempP = m_oDoc.Documents[tempName];
                if (tempP != null)
                {
                    tempP.PackageAttachmentRelease();
                }
                PDFTree<string> dict = nameDictionary.GetKeyTree("EmbeddedFiles");
                dict.Remove(pFileAttachment.Name, true);
                if (file_attachments != null)
                {
                    file_attachments.Remove(pFileAttachment);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Add an file to our FileAttachment dictionary.
        /// </summary>
        /// <param name="pKey">The key name to refer to the pdf file spec dictonary.</param>
        /// <param name="pPDFFileSpec">The xref containg to the pdf file spec dictonary.</param>
        internal bool AddFileAttachement(string pKey, PDFXRefPtr pPDFFileSpec)
        {
            try
            {
                PDFTree<string> dict = null;

                if (nameDictionary == null)
                {
                    m_oDoc.TriggerFieldsRebuild(bmc.RefID);

                    dict = new PDFTree<string>(m_oDoc);

                    PDFDictionary namedDict = new PDFDictionary();
                    namedDict["EmbeddedFiles"] = dict.PDFXrefPtr;
                    m_oDoc.AddObject(namedDict);

                    bmc["Names"] = namedDict.RefID;
                }
                else
                {
                    dict = nameDictionary.GetKeyTree("EmbeddedFiles");
                }
                if (dict != null)
                {
                    string keyname = pKey;
                    keyname = dict.StandardizeKey(keyname);
                    dict.Add(keyname, pPDFFileSpec, true);
                    // The cached list is only extended when it has already been built. Otherwise
                    // it is built in full on the next read.
                    if (file_attachments != null)
                    {
                        FileAttachment newAttachment = new FileAttachment(m_oDoc, keyname, pPDFFileSpec, null);
                        file_attachments.Add(newAttachment);
                    }

                    if (nameDictionary == null)
                    {
                        nameDictionary = new NameDictionary(m_oDoc, bmc["Names"]);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDoc.Documents.MessageToox(m_oDoc, Resources.ErrMsgDocCouldNotAttachFile, e);
            }
            return false;
        }

        /// <summary>
        /// Replaces a named javascript in the NameDictionary.
        /// </summary>
        /// <param name="pName">The name.</param>
        /// <param name="pJavaScriptCode">The javascript code.</param>
        public void EditJavaScript(String pName, string pJavaScriptCode)
        {
            if (this.nameDictionary == null)
                return;
            PDFTree<string> dict = this.nameDictionary.GetKeyTree("JavaScript", false);
            if (dict == null)
                return;
            PDFObject oldValue = dict.Get(pName);
            if (oldValue == null)
                return;

            PDFDictionary script = (oldValue as PDFDictionary);
            PDFTextString code = new PDFTextString(pJavaScriptCode);
            PDFString codeValue = code.Encode();

            PDFObject js = script["JS"];
            // Script code kept in a stream is recompressed in place. Inline code is replaced as a
            // string.
            if (js is PDFXRefPtr)
            {
                PDFXRefPtr streamXref = (PDFXRefPtr)script["JS"];

                m_oDoc.TriggerFieldsRebuild(streamXref);

                PDFStream streamObj = (PDFStream)m_oDoc.ResolveXRefTopObject(streamXref);

                byte[] bytes = PDFUtil.StrToByte(codeValue.Value);
                MemoryStream compStream = new MemoryStream(bytes);
                streamObj.Compress(m_oDoc, compStream);
            }
            else if (js is PDFString)
            {
                m_oDoc.TriggerFieldsRebuild(script.PDFXRefPtrRoot);
                script["JS"] = codeValue;
            }
        }

        /// <summary>
        /// delete a named javascript in the NameDictionary.
        /// </summary>
        /// <param name="name">The name.</param>
        public void DeleteJavaScript(String name)
        {
            if (this.nameDictionary == null)
                return;
            PDFTree<string> dict = this.nameDictionary.GetKeyTree("JavaScript", false);
            if (dict == null)
                return;

            PDFObject oldValue = dict.Get(name);
            if (oldValue == null)
                return;

            dict.Remove(name, false);
        }

        /// <summary>
        /// Whether the document has the named javascript.
        /// </summary>
        /// <returns>Whether this javascript exists.</returns>
        public Boolean HasJavaScript(String pName)
        {
            if (this.nameDictionary == null)
                return false;

            PDFTree<string> dict = this.nameDictionary.GetKeyTree("JavaScript", false);
            if (dict == null)
                return false;

            return (dict.Get(pName) != null);
        }

        /// <summary>
        /// Insert a named javascript into this document
        /// </summary>
        /// <param name="pName">The given name</param>
        /// <param name="pJavaScriptCode">The code to be included in JavaScript object</param>
        public void InsertJavaScript(string pName, string pJavaScriptCode)
        {
            // The catalog is marked for rebuild even when a Names dictionary already exists.
            m_oDoc.TriggerFieldsRebuild(bmc.RefID);
            if (this.nameDictionary == null)
            {
                PDFDictionary namedDict = new PDFDictionary();
                m_oDoc.AddObject(namedDict);

                bmc["Names"] = namedDict.RefID;
                nameDictionary = new NameDictionary(m_oDoc, namedDict.RefID);
            }
            PDFTree<string> dict = nameDictionary.GetKeyTree("JavaScript");
            PDFTextString code = new PDFTextString(pJavaScriptCode);
            PDFString codeValue = code.Encode();

            byte[] bytes = PDFUtil.StrToByte(codeValue.Value);
            PDFBlock blk = new PDFBlock(bytes);
            PDFStream script = new PDFStream(blk);
            // The script is stored as a Flate-compressed stream referenced from a JavaScript
            // action.
            script.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            script.Compress(m_oDoc);
            PDFXRef scriptXref = m_oDoc.AddObject(script);

            PDFDictionary actionJS = new PDFDictionary();
            actionJS["S"] = new PDFName("JavaScript", false);
            actionJS["JS"] = scriptXref.GetXRefPtr();
            PDFXRef actionXref = m_oDoc.AddObject(actionJS);

            dict.Add(pName, actionXref.GetXRefPtr(), false);
        }
        #region XObjects

        /// <summary>
        /// Gets the named appearance streams of the document.
        /// </summary>
        internal Dictionary<string, FormObject> NamedAppearanceStreams
        {
            get
            {
                if (nameDictionary == null)
                {
                    return null;
                }
                else if (appearanceStreams != null)
                {
                    return appearanceStreams;
                }
                Dictionary<string, PDFObject> dict = nameDictionary.LookupBulk("AP");
                if (dict != null && dict.Count > 0)
                {
                    appearanceStreams = new Dictionary<string, FormObject>();
                    foreach (string namedAP in dict.Keys)
                    {
                        PDFStream apStream = m_oDoc.ResolveXRefTopObject(dict[namedAP]) as PDFStream;
                        if (apStream != null)
                        {
                            // The tree keys are kept escaped. The cache is keyed by the decoded
                            // text so callers can look up plain names.
                            string apUnEsacped = new PDFTextString(PDFUtil.StrToByte(namedAP)).Value;
                            appearanceStreams.Add(apUnEsacped, new FormObject(m_oDoc, null, apStream));
                        }
                    }
                }
                return appearanceStreams;
            }
        }

        /// <summary>
        /// Puts the named appearance stream reference.
        /// </summary>
        /// <param name="pAppStream">The appearance stream.</param>
        /// <param name="pName">Name of the p.</param>
        internal void PutNamedAppearanceStreamReference(FormObject pAppStream, string pName)
        {
            string uri = pName;
            PDFTree<string> dict = null;
            if (nameDictionary == null)
            {
                m_oDoc.TriggerFieldsRebuild(bmc.RefID);

                dict = new PDFTree<string>(m_oDoc);
                PDFDictionary namedDict = new PDFDictionary();
                namedDict["AP"] = dict.PDFXrefPtr;
                m_oDoc.AddObject(namedDict);

                bmc["Names"] = namedDict.RefID;
            }
            else
            {
                dict = nameDictionary.GetKeyTree("AP");
            }

            // The existing entry is removed first, so that the add replaces the entry instead of
            // duplicating it.
            dict.Remove(uri, false);
            dict.Add(uri, pAppStream.PDFObject.RefID, false);

            if (appearanceStreams != null)
            {
                appearanceStreams[pName] = pAppStream;
            }

            if (nameDictionary == null)
            {
                nameDictionary = new NameDictionary(m_oDoc, bmc["Names"]);
            }
        }

        /// <summary>
        /// Deletes the named appearance stream reference.
        /// </summary>
        /// <param name="pName">Name of the p.</param>
        public bool DeleteAppearanceStream(string pName)
        {
            if (nameDictionary == null)
            {
                return false;
            }

            string uri = pName;
            PDFTree<string> dict = nameDictionary.GetKeyTree("AP");
            dict.Remove(uri, false);

            if (appearanceStreams != null)
            {
                appearanceStreams.Remove(pName);
            }
            return true;
        }
        #endregion

        #region page layout

        /// <summary>
        /// Gets PageLayout.
        /// </summary>
        /// <value>PageLayout.</value>
        public PageLayoutEnum PageLayout
        {
            get
            {
                return page_layout;
            }
            set
            {
                if (page_layout != value)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    this.page_layout = value;
                    PageLayoutEnum lMode = value;

                    switch (lMode)
                    {
                        // The default layout is stored by removing the key.
                        case PageLayoutEnum.None:
                            bmc.Remove("PageLayout");
                            break;
                        default:
                            bmc["PageLayout"] = new PDFName(value.ToString(), false);
                            break;
                    }
                }
            }
        }

        #endregion

        #region page mode

        /// <summary>
        /// Gets PageMode.
        /// </summary>
        /// <value>PageMode.</value>
        public PageModeEnum PageMode
        {
            get
            {
                return page_mode;
            }
            set
            {
                if (page_mode != value)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    this.page_mode = value;
                    PageModeEnum lMode = value;

                    switch (lMode)
                    {
                        // UseNone is stored by removing the key.
                        case PageModeEnum.UseNone:
                            bmc.Remove("PageMode");
                            break;
                        default:
                            bmc["PageMode"] = new PDFName(value.ToString(), false);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether the document [needs redrawing to properly display] (this is used for scanned documents)
        /// </summary>
        /// <value><c>true</c> if [needs rendering]; otherwise, <c>false</c>.</value>
        public bool NeedsRendering
        {
            get
            {
                if (!bmc.Contains("NeedsRendering"))
                    return false;
                PDFBool dictVal = bmc["NeedsRendering"] as PDFBool;
                if (dictVal == null)
                    return false;
                return dictVal.Value;
            }
        }
        #endregion

        /// <summary>
        /// B.U. 1318 Gets the non full screen page mode.
        /// </summary>
        /// <value>The page mode used when full screen is exited.</value>
        public PageModeEnum NonFullScreenPageMode
        {
            get
            {
                PDFDictionary viewerPrefs = bmc["ViewerPreferences"] as PDFDictionary;
                if (viewerPrefs == null)
                {
                    return PageModeEnum.UseNone;
                }
                PDFName nonPageMode = viewerPrefs["NonFullScreenPageMode"] as PDFName;
                if (nonPageMode == null)
                {
                    return PageModeEnum.UseNone;
                }

                // A name that is not a PageModeEnum member makes Enum.Parse throw.
                return (PageModeEnum)Enum.Parse(typeof(PageModeEnum), nonPageMode.Value);
            }
            set
            {
                // FullScreen and UseAttachments are rejected as the mode to use after leaving full
                // screen.
                if (value == PageModeEnum.FullScreen || value == PageModeEnum.UseAttachments)
                {
                    throw new ArgumentException(value.ToString() + Resources.ErrMsgNotAllowedInNonFullScreenPageMode);
                }

                PDFDictionary viewerPrefs = bmc["ViewerPreferences"] as PDFDictionary;
                if (viewerPrefs == null)
                {
                    viewerPrefs = new PDFDictionary();
                    bmc["ViewerPreferences"] = viewerPrefs;
                }

                PDFObject nonPageMode = viewerPrefs["NonFullScreenPageMode"];

                viewerPrefs["NonFullScreenPageMode"] = new PDFName(value.ToString(), false);
            }
        }

        /// <summary>
        /// The pdf document's structure tree. If untagged but structurally ordered,
        /// Dervied PDFReaders can infer a structure tree. That is, content within
        /// this document are aligned following a reading order. Other factors used by the
        /// PDFReader is the mark info field and default reader reading order modifier.
        /// </summary>
        public bool IsTagged
        {
            get
            {
                PDFDictionary markInfo = bmc["MarkInfo"] as PDFDictionary;
                if (markInfo == null)
                {
                    return false;
                }
                PDFBool pdfMarked = markInfo["Marked"] as PDFBool;

                if (pdfMarked == null)
                {
                    return false;
                }

                return pdfMarked.Value;
            }
        }

        #region ViewerPreferences

        /// <summary>
        /// Gets or sets a value indicating whether to hide the menubar for the document.
        /// </summary>
        public bool HideMenuBar
        {
            get { return GetViewerPreferenceBoolValue("HideMenubar"); }
            set { SetViewerPreferenceBoolValue("HideMenubar", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the toolbar for the document.
        /// </summary>
        public bool HideToolbar
        {
            get { return GetViewerPreferenceBoolValue("HideToolbar"); }
            set { SetViewerPreferenceBoolValue("HideToolbar", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the tools in the window for the document.
        /// </summary>
        public bool HideWindowUI
        {
            get { return GetViewerPreferenceBoolValue("HideWindowUI"); }
            set { SetViewerPreferenceBoolValue("HideWindowUI", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to make the window fit to the first page of the document.
        /// </summary>
        public bool FitWindow
        {
            get { return GetViewerPreferenceBoolValue("FitWindow"); }
            set { SetViewerPreferenceBoolValue("FitWindow", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to center the window for the document.
        /// </summary>
        public bool CenterWindow
        {
            get { return GetViewerPreferenceBoolValue("CenterWindow"); }
            set { SetViewerPreferenceBoolValue("CenterWindow", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the document title in the title bar for the document.
        /// </summary>
        public bool DisplayDocTitle
        {
            get { return GetViewerPreferenceBoolValue("DisplayDocTitle"); }
            set { SetViewerPreferenceBoolValue("DisplayDocTitle", value); }
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether to open the document in fullscreen mode.
        /// </summary>
        public bool FullScreenMode
        {
            get
            {
                PDFName pageModePDF = bmc["PageMode"] as PDFName;
                if (pageModePDF == null)
                {
                    return false;
                }

                return pageModePDF.Value == PageModeEnum.FullScreen.ToString();
            }
            set
            {
                PDFName pageModePDF = bmc["PageMode"] as PDFName;
                // Turning full screen on only writes the key when no page mode exists. Turning it
                // off removes any page mode, not only FullScreen.
                if (pageModePDF == null && value)
                {
                    pageModePDF = new PDFName(PageModeEnum.FullScreen.ToString(), false);
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    bmc["PageMode"] = pageModePDF;
                }
                else if (pageModePDF != null && !value)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    bmc.Remove("PageMode");
                }
            }
        }

        /// <summary>
        /// Gets the trigger document.
        /// </summary>
        public TriggerDocument TriggerDocument
        {
            get { return triggerActions; }
        }

        public bool HasAA
        {
            get { return bmc.Contains("AA"); }
        }

        public void AAClear()
        {
            if (bmc.Contains("AA"))
            {
                m_oDoc.TriggerFieldsRebuild(bmc);
                bmc.Remove("AA");
            }
            // The triggers are rebuilt from the catalog, so the open action is kept while the
            // additional actions are gone.
            triggerActions = new TriggerDocument(m_oDoc, this.bmc["AA"], this.bmc["OpenAction"]);
        }

        /// <summary>
        /// Gets or sets the base URI for the document. Used when this document is exported remote to allow for full uri formatting.
        /// </summary>
        /// <value>The base URL.</value>
        public string BaseURI
        {
            get { return base_uri; }
            set
            {
                PDFDictionary uri_dict = m_oDoc.ResolveXRefTopObject(bmc["URI"]) as PDFDictionary;

                if (uri_dict == null)
                {
                    uri_dict = new PDFDictionary();

                    bmc["URI"] = uri_dict;
                }
                m_oDoc.TriggerFieldsRebuild(uri_dict.PDFXRefPtrRoot);

                // The base URI is stored escaped and unescaped again on load, so the property
                // holds the plain value.
                uri_dict["Base"] = new PDFString(Uri.EscapeDataString(value), PDFStringEncodeEnum.None);

                base_uri = value;
            }
        }

        /// <summary>
        /// Deletes the open action.
        /// </summary>
        /// <param name="pForceDelete">force delete.</param>
        public void DeleteOpenAction(bool pForceDelete)
        {
            if (bmc.Contains("OpenAction"))
            {
                // The catalog entry is only removed when the trigger agrees to delete the action.
                if (triggerActions.DeleteAction(pForceDelete))
                {
                    try
                    {
                        m_oDoc.TransactionStart(Resources.StrDeleteOpenAction, DocTransRebuildEnum.doc, null);

                        m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                        bmc.Remove("OpenAction");
                    }
                    finally
                    {
                        m_oDoc.TransactionEnd();
                    }
                }
            }
        }

        #region OpenAction

        /// <summary>
        /// Fits the window to the size of the page.
        /// </summary>
        /// <param name="pPage">The region to zoom to.</param>
        public void SetOpenActionFitPage(Page pPage)
        {
            ActionGoTo goToApply = this.triggerActions.ActionOpen as ActionGoTo;
            Destination toTest;
            if (goToApply != null)
            {
                toTest = goToApply.Destination;
                // Nothing is rewritten when the current open action already targets the page with
                // this fit mode. This avoids an unneeded rebuild.
                if (toTest.Page == pPage && toTest.DesintationType == Destination.DestinationTypeEnu.Fit)
                {
                    return;
                }
            }

            m_oDoc.TriggerFieldsRebuild(this.RefID);

            ActionGoTo pActionObj = AAction.CreateAction(this.m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            pActionObj.EditFit(pPage);
            bmc["OpenAction"] = pActionObj.GetPointer();
            triggerActions.ActionOpen = pActionObj;
        }

        /// <summary>
        /// Fits the window to the width of the page.
        /// </summary>
        /// <param name="pPage">The region to zoom to.</param>
        public void SetOpenActionFitWidth(Page pPage)
        {
            ActionGoTo goToApply = this.triggerActions.ActionOpen as ActionGoTo;
            Destination toTest;
            if (goToApply != null)
            {
                toTest = goToApply.Destination;
                // Fit width is compared against a single -32768 parameter, the same value written
                // by EditFitH below.
                if (toTest.Page == pPage && toTest.DesintationType == Destination.DestinationTypeEnu.FitH && toTest.Params.Length == 1 && toTest.Params[0] == -32768)
                {
                    return;
                }
            }

            m_oDoc.TriggerFieldsRebuild(this.RefID);

            ActionGoTo pActionObj = AAction.CreateAction(this.m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            pActionObj.EditFitH(pPage, -32768);
            bmc["OpenAction"] = pActionObj.GetPointer();
            triggerActions.ActionOpen = pActionObj;
        }

        /// <summary>
        /// Fits the window to the height of the page.
        /// </summary>
        /// <param name="pPage">The region to zoom to.</param>
        public void SetOpenActionFitHeight(Page pPage)
        {
            ActionGoTo goToApply = this.triggerActions.ActionOpen as ActionGoTo;
            Destination toTest;
            if (goToApply != null)
            {
                toTest = goToApply.Destination;
                if (toTest.Page == pPage && toTest.DesintationType == Destination.DestinationTypeEnu.FitV && toTest.Params.Length == 1 && toTest.Params[0] == -32768)
                {
                    return;
                }
            }

            m_oDoc.TriggerFieldsRebuild(this.RefID);

            ActionGoTo pActionObj = AAction.CreateAction(this.m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            pActionObj.EditFitV(pPage, -32768);
            bmc["OpenAction"] = pActionObj.GetPointer();
            triggerActions.ActionOpen = pActionObj;
        }

        /// <summary>
        /// Fits the window to the visible width of the page.
        /// </summary>
        /// <param name="pPage">The region to zoom to.</param>
        public void SetOpenActionFitVisible(Page pPage)
        {
            ActionGoTo goToApply = this.triggerActions.ActionOpen as ActionGoTo;
            Destination toTest;
            if (goToApply != null)
            {
                toTest = goToApply.Destination;
                if (toTest.Page == pPage && toTest.DesintationType == Destination.DestinationTypeEnu.FitBH && toTest.Params.Length == 1 && toTest.Params[0] == -32768)
                {
                    return;
                }
            }

            m_oDoc.TriggerFieldsRebuild(this.RefID);

            ActionGoTo pActionObj = AAction.CreateAction(this.m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            pActionObj.EditFitBH(pPage, -32768);
            bmc["OpenAction"] = pActionObj.GetPointer();
            triggerActions.ActionOpen = pActionObj;
        }

        /// <summary>
        /// Restore the window to default.
        /// </summary>
        /// <param name="pPage">The region to zoom to.</param>
        public void SetOpenActionDefault(Page pPage)
        {
            ActionGoTo goToApply = this.triggerActions.ActionOpen as ActionGoTo;
            Destination toTest;
            if (goToApply != null)
            {
                toTest = goToApply.Destination;
                // The default view is matched when all three parameters are -1.
                if (toTest.Page == pPage && toTest.DesintationType == Destination.DestinationTypeEnu.XYZ && toTest.Params.Length == 3 && toTest.Params[0] == -1 && toTest.Params[1] == -1 && toTest.Params[2] == -1)
                {
                    return;
                }
            }

            m_oDoc.TriggerFieldsRebuild(this.RefID);

            ActionGoTo pActionObj = AAction.CreateAction(this.m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            pActionObj.EditXYZ(pPage);
            bmc["OpenAction"] = pActionObj.GetPointer();
            triggerActions.ActionOpen = pActionObj;
        }

        /// <summary>
        /// Restore the window to page top at a given scale.
        /// </summary>
        /// <param name="pPage">The region to zoom to.</param>
        public void SetOpenActionXYZ(Page pPage, float pScale)
        {
            ActionGoTo goToApply = this.triggerActions.ActionOpen as ActionGoTo;
            Destination toTest;
            if (goToApply != null)
            {
                toTest = goToApply.Destination;
                if (toTest.Page == pPage && toTest.DesintationType == Destination.DestinationTypeEnu.XYZ
                    && toTest.Params.Length == 3 && toTest.Params[0] == -32768
                    && toTest.Params[1] == -32768 && PDFUtil.CompareFloat(toTest.Params[2], pScale))
                {
                    return;
                }
            }

            m_oDoc.TriggerFieldsRebuild(this.RefID);

            ActionGoTo pActionObj = AAction.CreateAction(this.m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            pActionObj.EditXYZ(pPage, new PointF(-32768, -32768), pScale);
            bmc["OpenAction"] = pActionObj.GetPointer();
            triggerActions.ActionOpen = pActionObj;
        }
        #endregion

        #region metadata


        /// <summary>
        /// Get the xmp metadata stream.
        /// </summary>
        internal PDFStream Metadata
        {
            get { return m_oDoc.ResolveXRefTopObject(metadata_ptr) as PDFStream; }
        }

        /// <summary>
        /// Causes this document to strip it's metadata on export.
        /// </summary>
        internal void StripMetadata()
        {
            bool inTrans = false;
            try
            {
                m_oDoc.TransactionStart("*");
                inTrans = true;

                if (bmc.Contains("Metadata"))
                {
                    m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                    bmc.Remove("Metadata");
                }
                // Page-level metadata is stripped within the same transaction.
                document_pages.StripMetaData();

                m_oDoc.TransactionEnd();
                inTrans = false;
            }
            catch (Exception e)
            {
                if (inTrans)
                {
                    m_oDoc.TransactionCancel(true);
                }
                PDFUtil.Report.Err(e);
            }
            // The pointer is cleared even if the transaction failed.
            metadata_ptr = null;
        }
        #endregion metadata

        #region pages

        /// <summary>
        /// Lookup document page by ptr.
        /// </summary>
        internal Page LookupPage(PDFXRefPtr pPagePtr)
        {
            if (pPagePtr == null)
                return null;
            // Pages are cached by the pointer's HashCode. CachePage and PageDelete must use that
            // same key.
            Int64 pPtr = pPagePtr.HashCode;
            if (pagePointerCache.ContainsKey(pPtr))
            {
                return pagePointerCache[pPtr];
            }
            return null;
        }

        /// <summary>
        /// Cache the page by it's ptr for quick lookup.
        /// </summary>
        internal void CachePage(Page pPage)
        {
            this.pagePointerCache[pPage.RefID.HashCode] = pPage;
        }

        /// <summary>
        /// Deletes pages from the document
        /// </summary>
        /// <param name="pPages">A list of pages indexes to delete </param>
        /// <param name="pTempararyDelete">True if the delete is done to facilitate drawing onto a page</param>
        /// <returns>returns false if all pages in the doc are to be deleted</returns>
        public bool PageDelete(List<int> pPages, bool pTempararyDelete)
        {
            return PageDelete(pPages, pTempararyDelete, false);
        }


        /// <summary>
        /// Deletes pages from the document
        /// </summary>
        /// <param name="pPages">A list of pages indexes to delete </param>
        /// <param name="pTempararyDelete">True if the delete is done to facilitate drawing onto a page</param>
        /// <param name="pAllowDeleteWholeDoc">True allow deleting the whole doc</param>
        /// <returns>returns false if all pages in the doc are to be deleted</returns>
        internal bool PageDelete(List<int> pPages, bool pTempararyDelete, bool pAllowDeleteWholeDoc)
        {
            // Every page-structure edit takes the shared content lock, so drawing and other
            // consumers never see a page list that is half rebuilt.
            lock (m_oDoc.LockContentConsumptionShared)
            {
                // Refuses the delete when it would leave the document with no pages (unless the
                // caller allows it), or when the security flags do not allow assembly. In both
                // cases nothing has been changed when false comes back.
                if ((pPages.Count >= this.Pages.Count && !pAllowDeleteWholeDoc) || !m_oDoc.DocSecurityFlags.CanAssembleDocumentOnly)
                    return false;

                HashSet<string> namedDest = new HashSet<string>();
                Dictionary<string, Destination> pageDests = this.GetNamedDestinations();

                // The indexes are deleted from highest to lowest. Removing a page only shifts the
                // pages after it, so the lower indexes still to be processed stay valid. For
                // example, deleting [2, 5] removes 5 first, and page 2 is still at index 2.
                pPages.Sort();
                pPages.Reverse();

                foreach (int pageIdx in pPages)
                {
                    Page removePage = this.Pages[pageIdx];
                    if (removePage != null)
                    {
                        // A temporary delete is part of a move and the pages come back. Their
                        // named destinations and pointer-cache entries must survive, so they are
                        // only collected and dropped on a real delete.
                        if (!pTempararyDelete)
                        {
                            // Named destinations that point at a removed page are gathered here
                            // and deleted in one batch after the loop. The HashSet keeps a name
                            // from being listed twice when it matches more than one removed page.
                            foreach (string key in pageDests.Keys)
                            {
                                Page checkPage = pageDests[key].Page;

                                if (checkPage == removePage && !namedDest.Contains(key))
                                {
                                    namedDest.Add(key);
                                }
                            }
                            //clear page destination cache                            
                            pagePointerCache.Remove(removePage.RefID.HashCode);
                        }

                        removePage.PageDelete(pTempararyDelete);//also removes all external page references and external destination references


                    }
                }
                if (!pTempararyDelete)
                {

                    // Page labels are keyed by page index, so the removed indexes are taken out of
                    // the label tree before the group headers are rebuilt. For a temporary delete
                    // the re-insert corrects the indexes instead.
                    if (this.pageLabelTree != null)
                    {
                        pageLabelTree.Remove(pPages, false);
                    }
                    ReWriteGroupHeaders();

                    if (namedDest.Count > 0)
                    {
                        //  clean up unused named destinations if any
                        m_oDoc.DocCatalog.DeleteNamedDestinations(namedDest);
                    }

                }

                // Scripts in the document see the page count, so their document object is
                // refreshed after any delete, including a temporary one.
                if (m_oDoc.HasJavaScriptContext)
                {
                    JavaScriptContext context = m_oDoc.JavaScriptContext;

                    if (context != null)
                    {
                        context.JSDoc.UpdateDocument();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Moves the selected pages to right after the given page
        /// </summary>
        /// <param name="pMoveTo">The page to move after</param>
        /// <param name="pSelectedPages">The sorted list of pages to move</param>
        /// <param name="pMoveOutlines">Move outline items</param>
        /// <returns>false if the positions would not indicated a move</returns>
        public bool PageMove(int pMoveTo, List<int> pSelectedPages, bool pMoveOutlines)
        {
            lock (m_oDoc.LockContentConsumptionShared)
            {
                // A single-page document has nothing to reorder.
                if (Pages.Count <= 1)
                {
                    return false;
                }

                if (pSelectedPages == null || pSelectedPages.Count == 0)
                {
                    return false;
                }

                // Checks whether the selection is one unbroken run, such as 3,4,5. This only gives
                // a correct answer when the list is sorted ascending, as the summary requires.
                int prev = pSelectedPages[0];
                bool isConsecutive = true;

                foreach (int page in pSelectedPages)
                {
                    if (prev != page)
                    {
                        isConsecutive = false;
                        break;
                    }

                    prev++;
                }

                // For an unbroken run, a target from one page before the run up to its last page
                // leaves the order unchanged. Example: with 3,4,5 selected, pMoveTo 2 through 5
                // returns false without touching the document.
                if (isConsecutive && pMoveTo + 1 >= pSelectedPages[0] && pMoveTo <= pSelectedPages[pSelectedPages.Count - 1])
                {
                    return false;
                }

                // pMoveTo names the page to move after, so the insertion index is one past it.
                pMoveTo++;

                //SOLDAZA-8510 - Remove Outlines
                if (bookmarks != null)
                {
                    if (pMoveOutlines)
                    {
                        bookmarks.PageMove(pMoveTo, pSelectedPages);
                    }
                }

                List<Page> pagesMove = new List<Page>();

                // Each selected page before the insertion point will be removed by the delete
                // below, which shifts the target down by one. Example: moving [1,2] after page 5
                // gives insertion index 6. Both selected pages are below 6, so the index becomes
                // 4, which is just after old page 5 once the two pages are gone.
                for (int i = pSelectedPages.Count - 1; i >= 0; i--)
                {
                    int page = pSelectedPages[i];
                    if (page < pMoveTo)
                    {
                        pMoveTo--;
                    }

                    // The page objects are captured before the delete, because the indexes stop
                    // meaning the same pages afterwards. Inserting at the front while walking
                    // backwards keeps them in their original order.
                    pagesMove.Insert(0, document_pages[page]);
                }

                // This delete is temporary, so the pages keep their cache entries and destinations
                // while they are detached.
                PageDelete(pSelectedPages, true);

                // put back the moved pages
                Pages insert = new Pages(m_oDoc, this);
                foreach (Page pg in pagesMove)
                {
                    insert.LockedAppend(pg);
                }
                document_pages.LockedInsERt(pMoveTo, insert);

                if (pageLabelTree != null)
                {
                    // The label tree is moved with the same adjusted insertion index as the pages,
                    // so each label stays with its page.
                    pageLabelTree.MovePages(m_oDoc, pMoveTo, pSelectedPages, false);
                }

                // Page indexes and group headers are stale after the splice and are renumbered
                // from 0.
                ReWriteGroupHeaders();

            }

            return true;
        }

        /// <summary>
        /// Inserts one or more blank pages at the given index.
        /// </summary>
        /// <param name="pPageIndex">Page index</param>
        /// <param name="pWidthInch">Width in inches</param>
        /// <param name="pHeightInch">Height in inches</param>
        /// <param name="pPageCount">Count</param>
        /// <param name="pPageStyle">Page style</param>
        public bool PageInsert(int pPageIndex, float pWidthInch, float pHeightInch, int pPageCount, Page.PageStyleEnum pPageStyle)
        {
            return PageInsert(pPageIndex, pWidthInch, pHeightInch, pPageCount, pPageStyle, null, ImageTypeEnum.None);
        }
        /// <summary>
        /// Inserts one or more blank pages containing a draw image at the given index.
        /// </summary>
        /// <param name="pPageIndex">Page index</param>
        /// <param name="pWidthInch">Width in inches</param>
        /// <param name="pHeightInch">Height in inches</param>
        /// <param name="pPageCount">Count</param>
        /// <param name="pPageStyle">Page style</param>
        /// <param name="pDrawImage">The draw image.</param>
        /// <param name="pImageType">Type of the image.</param>
        public bool PageInsert(int pPageIndex, float pWidthInch, float pHeightInch, int pPageCount, Page.PageStyleEnum pPageStyle, ADrawImage pDrawImage, ImageTypeEnum pImageType)
        {
            lock (m_oDoc.LockContentConsumptionShared)
            {
                bool result = false;

                // The new pages are built in a container with no parent and only spliced into the
                // document if at least one was created. A count of 0 or less therefore returns
                // false and leaves the document untouched.
                Pages insertPage = new Pages(m_oDoc, null);
                for (int i = 1; i <= pPageCount; i++)
                {
                    // Sizes arrive in inches and pages are sized in points at 72 per inch. For
                    // example, 8.5 x 11 inches becomes 612 x 792.
                    Page.CreateNewPdfPage(m_oDoc, insertPage, pWidthInch * 72, pHeightInch * 72, pPageStyle, pDrawImage, pImageType);
                    result = true;
                }

                if (result)
                {
                    document_pages.LockedInsERt(pPageIndex, insertPage);
                    // The insertion range is removed from the label tree before the headers are
                    // renumbered, so the new pages do not take over the labels of the pages they
                    // pushed down.
                    this.ReWriteGroupHeaders(pPageIndex, pPageCount);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copy the pages from the document without any content
        /// </summary>
        /// <param name="pSourceDoc">The source document.</param>
        public bool CopyPagesBlank(Document pSourceDoc)
        {
            lock (m_oDoc.LockContentConsumptionShared)
            {
                bool result = false;

                Pages insertPage = new Pages(m_oDoc, null);

                //copy page labels
                {
                    PDFObject labelDictionaryPtr;

                    // The source catalog's PageLabels entry is cloned and its indirect objects are
                    // copied into this document, so the label tree no longer refers to the
                    // source's objects.
                    labelDictionaryPtr = pSourceDoc.DocCatalog.bmc["PageLabels"];

                    if (labelDictionaryPtr != null)
                    {
                        labelDictionaryPtr = labelDictionaryPtr.Clone();

                        Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();

                        //record xref mapping plain copy the content in  destination doc
                        PDFObject.CollectReferencedXrefs(pSourceDoc, labelDictionaryPtr, mapping, false);


                        List<PDFXRefPtr> sourcePtrs = new List<PDFXRefPtr>(mapping.Keys);

                        // Every referenced source object gets a new object in this document. A
                        // missing object becomes a null object so that the pointer still has
                        // something to resolve to.
                        foreach (PDFXRefPtr objPtr in sourcePtrs)
                        {
                            PDFObject refObj = mapping[objPtr];

                            if (refObj != null)
                            {
                                refObj = refObj.Clone();
                            }
                            else
                            {
                                refObj = PDFNull.PDF_NULL;
                            }
                            PDFXRef destXref = m_oDoc.AddObject(refObj);

                            mapping[objPtr] = destXref;
                        }

                        // The pointers are rewritten only after all copies exist, because objects
                        // in the mapping may refer to one another in any order.
                        foreach (PDFXRef destXref in mapping.Values)
                        {
                            PDFObject objs = destXref.GetObject();
                            PDFObject.RemapPointers(mapping, objs);
                        }

                        PDFObject.RemapPointers(mapping, labelDictionaryPtr);

                        PDFXRefPtr labelPtr = labelDictionaryPtr.RefID;

                        // If the PageLabels entry was an indirect reference, the catalog points at
                        // the copy of that object. Otherwise the cloned inline tree is stored
                        // directly.
                        if (labelPtr != null)
                        {
                            PDFObject newTop;

                            if (mapping.TryGetValue(labelPtr, out newTop))
                            {
                                PDFXRef newXRefTop = newTop as PDFXRef;

                                if (newXRefTop != null)
                                {
                                    this.bmc["PageLabels"] = newXRefTop.GetXRefPtr();
                                }
                            }
                        }
                        else
                        {
                            this.bmc["PageLabels"] = labelDictionaryPtr;
                        }

                        // A damaged label tree is reported but does not stop the blank pages from
                        // being copied.
                        try
                        {
                            this.pageLabelTree = new PDFTree<int>(m_oDoc, bmc["PageLabels"]);
                        }
                        catch (Exception e)
                        {
                            PDFUtil.Report.Err(e);
                        }
                    }
                }

                foreach (Page pSrcPage in pSourceDoc.DocCatalog.Pages)
                {
                    // Source sizes are in points and are converted back to inches, because
                    // CreateNewPdfPage multiplies by 72 again. The page boxes are then overwritten
                    // so any non-default boxes match the source exactly.
                    Page insert = Page.CreateNewPdfPage(m_oDoc, insertPage, pSrcPage.Width / 72f, pSrcPage.Height / 72f, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                    insert.RotateBy(pSrcPage.Rotate);
                    insert.SetBMCRectangleValue("MediaBox", pSrcPage.MediaBox);
                    insert.SetBMCRectangleValue("CropBox", pSrcPage.CropBox);
                    insert.SetBMCRectangleValue("BleedBox", pSrcPage.BleedBox);
                    insert.SetBMCRectangleValue("TrimBox", pSrcPage.TrimBox);
                    insert.SetBMCRectangleValue("ArtBox", pSrcPage.ArtBox);
                    result = true;
                }
                if (result)
                {
                    // The blank copies always go in at the front of this document.
                    document_pages.LockedInsERt(0, insertPage);
                    ReWriteGroupHeaders();

                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Inserts pages from a source doc into this document. Copies bookmarks, file attachments, and Sequences / Actions
        /// Does not add the page label if pptions.m_UseFilenameAsPageLabel is true
        /// </summary>
        /// <param name="pPageIndex">Index at which to Insert the page. -1 does is the same as pPageIndex = this.Pages.Count</param>
        /// <param name="pSourceDoc">Source doc from where the page will be taken from</param>
        /// <param name="pCopyBookmarks">if true will copy the source docs bookmarks</param>
        /// <param name="pCopyFileAttach">if true will copy the source docs file attachments</param>
        /// <param name="pMergeDocProp">if true will merge in the source files document properties</param>
        /// <param name="pMergeLayers">if true will merge in the source files optional content</param>
        /// <param name="pUseFileNameAsPageLabel">if true will sets the inserted source page label to the source pdfs file name</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        public bool PageInsert(int pPageIndex, Document pSourceDoc, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID)
        {
            UpdateHyperlinkPageMap unusedMappingSourcePagesToNewPages;
            return PageInsert(pPageIndex, pSourceDoc, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, out unusedMappingSourcePagesToNewPages);
        }

        /// <summary>
        /// Inserts selected pages from a source doc into this document. Copies bookmarks, file attachments, and Sequences / Actions
        /// Does not add the page label if options.m_UseFilenameAsPageLabel is true
        /// </summary>
        /// <param name="pPageIndex">Index at which to Insert the page. -1 does is the same as pPageIndex = this.Pages.Count</param>
        /// <param name="pSourceDoc">Source doc from where the page will be taken from</param>
        /// <param name="pSourcePageIndexs">Source pages selected to be copied</param>
        /// <param name="pCopyBookmarks">if true will copy the source docs bookmarks</param>
        /// <param name="pCopyFileAttach">if true will copy the source docs file attachments</param>
        /// <param name="pMergeDocProp">if true will merge in the source files document properties</param>
        /// <param name="pMergeLayers">if true will merge in the source files optional content</param>
        /// <param name="pUseFileNameAsPageLabel">if true will sets the inserted source page label to the source pdfs file name</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        /// <returns>if true, success</returns>
        public bool PageInsert(int pPageIndex, Document pSourceDoc, List<int> pSourcePageIndexs, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID)
        {
            UpdateHyperlinkPageMap unusedMappingSourcePagesToNewPages;
            return PageInsert(pPageIndex, pSourceDoc, pSourcePageIndexs, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, out unusedMappingSourcePagesToNewPages);
        }

        /// <summary>
        /// Inserts pages from a source doc into this document. Copies bookmarks, file attachments, and Sequences / Actions
        /// Does not add the page label if pptions.m_UseFilenameAsPageLabel is true
        /// </summary>
        /// <param name="pPageIndex">Index at which to Insert the page. -1 does is the same as pPageIndex = this.Pages.Count</param>
        /// <param name="pSourceDoc">Source doc from where the page will be taken from</param>
        /// <param name="pCopyBookmarks">if true will copy the source docs bookmarks</param>
        /// <param name="pCopyFileAttach">if true will copy the source docs file attachments</param>
        /// <param name="pMergeDocProp">if true will merge in the source files document properties</param>
        /// <param name="pMergeLayers">if true will merge in the source files optional content</param>
        /// <param name="pUseFileNameAsPageLabel">if true will sets the inserted source page label to the source pdfs file name</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        /// <param name="mapSourcePageToNewPage">outputs mapped the source page to the new page(s) inserted</param>
        public bool PageInsert(int pPageIndex, Document pSourceDoc, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID, out UpdateHyperlinkPageMap mapSourcePageToNewPage)
        {
            List<int> pSourcePageIndexs = new List<int>();
            int pageCount = pSourceDoc.DocCatalog.Pages.Count;

            for (int ii = 0; ii < pageCount; ii++)
            {
                pSourcePageIndexs.Add(ii);
            }

            return PageInsert(pPageIndex, pSourceDoc, pSourcePageIndexs, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, out mapSourcePageToNewPage);
        }

        /// <summary>
        /// Inserts selected pages from a source doc into this document. Copies bookmarks, file attachments, and Sequences / Actions
        /// Does not add the page label if options.m_UseFilenameAsPageLabel is true
        /// </summary>
        /// <param name="pPageIndex">Index at which to Insert the page. -1 does is the same as pPageIndex = this.Pages.Count</param>
        /// <param name="pSourceDoc">Source doc from where the page will be taken from</param>
        /// <param name="pSourcePageIndexs">Source pages selected to be copied</param>
        /// <param name="pCopyBookmarks">if true will copy the source docs bookmarks</param>
        /// <param name="pCopyFileAttach">if true will copy the source docs file attachments</param>
        /// <param name="pMergeDocProp">if true will merge in the source files document properties</param>
        /// <param name="pMergeLayers">if true will merge in the source files optional content</param>
        /// <param name="pUseFileNameAsPageLabel">if true will sets the inserted source page label to the source pdfs file name</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        /// <param name="mapSourcePageToNewPage">outputs mapped the source page to the new page(s) inserted</param>
        /// <returns>if true, success</returns>
        public bool PageInsert(int pPageIndex, Document pSourceDoc, List<int> pSourcePageIndexs, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID, out UpdateHyperlinkPageMap mapSourcePageToNewPage)
        {
            lock (m_oDoc.LockContentConsumptionShared)
            {
                // The source document is marked for rebuild before its pages are read and copied.
                m_oDoc.TriggerFieldsRebuild(pSourceDoc.RefID);

                // An index of -1 means append after the last page.
                if (pPageIndex == -1)
                {
                    pPageIndex = this.Pages.Count;
                }

                Pages sourceInsert = ConvertSourcePages(pSourceDoc, pSourcePageIndexs, pCopyBookmarks, pCopyFileAttach, pMergeDocProp, pMergeLayers, pProgressID, out mapSourcePageToNewPage);

                if (sourceInsert != null)
                {
                    document_pages.LockedInsERt(pPageIndex, sourceInsert);

                    List<string> pageLabelLookup = new List<string>();
                    bool toRebuildLabels = false;
                    // When several pages come from one file and the file name is used as the
                    // label, each label gets the source page's own label appended so the labels
                    // stay distinct. For example, "plan 1", "plan 2".
                    bool isMultiPages = pSourcePageIndexs.Count > 1;

                    foreach (int i in pSourcePageIndexs)
                    {

                        //rebuild page labels
                        if (pUseFileNameAsPageLabel)
                        {

                            string pageCounter = isMultiPages ? " " + pSourceDoc.DocCatalog.Pages[i].PageLabel(true) : string.Empty;
                            pageLabelLookup.Add(Path.GetFileNameWithoutExtension(pSourceDoc.FileName) + pageCounter);
                            toRebuildLabels = true;
                        }
                        else
                        {
                            // A source label that is purely numeric is dropped (null). Otherwise
                            // it would conflict with the numbering of this document. Only
                            // non-numeric labels such as "A-1" are carried over.
                            string cpLabel = pSourceDoc.DocCatalog.Pages[i].PageLabel(false);
                            int dummy;
                            if (!string.IsNullOrEmpty(cpLabel) && !int.TryParse(cpLabel, out dummy))
                            {
                                pageLabelLookup.Add(cpLabel);
                                toRebuildLabels = true;
                            }
                            else
                            {
                                pageLabelLookup.Add(null);
                            }
                        }
                    }
                    // The insertion range is cleared from the label tree first. Labels are then
                    // rebuilt page by page below only if at least one carried-over label exists.
                    ReWriteGroupHeaders(pPageIndex, pSourcePageIndexs.Count);

                    if (toRebuildLabels)
                    {
                        List<int> tmp = new List<int>();
                        int idx = pPageIndex;
                        foreach (string str in pageLabelLookup)
                        {
                            tmp.Clear();
                            // idx is incremented after it is added, so the start value passed is
                            // one more than the page index. Example: inserting at index 0 gives
                            // the first new page start 1.
                            tmp.Add(idx++);
                            if (!string.IsNullOrEmpty(str))
                            {
                                SetPageLabels(tmp, SequenceBuilder.SequenceStyle.None, str, idx, false);
                            }
                            else
                            {
                                SetPageLabels(tmp, SequenceBuilder.SequenceStyle.Number, "", idx, false);
                            }
                        }
                    }
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Works with PageDelete and PageInsert to replace the content of a page in the document
        /// </summary>
        /// <param name="pReplacePages">The list of pages to be replaced with cached content</param>
        /// <param name="pSourceDoc">The source document.</param>
        /// <param name="pSourcePageIndexs">The list of pages to be copied as replacement</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        /// <returns>true when done</returns>
        public bool PageReplaceContent(List<int> pReplacePages, Document pSourceDoc, List<int> pSourcePageIndexs, int pProgressID)
        {
            lock (m_oDoc.LockContentConsumptionShared)
            {
                m_oDoc.TriggerFieldsRebuild(pSourceDoc.RefID);

                int replaceIdx = 0;
                // One mapping is shared across all replaced pages. Objects referenced by several
                // source pages are then copied only once.
                Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();

                foreach (int idx in pReplacePages)
                {
                    // The two lists are paired by position, so pSourcePageIndexs must have at
                    // least as many entries as pReplacePages.
                    this.Pages[idx].ReplaceContent(pSourceDoc, pSourcePageIndexs[replaceIdx++], mapping);

                    m_oDoc.Documents.MessageProgressUpdate(m_oDoc, replaceIdx / (float)pReplacePages.Count, pProgressID);
                }
            }

            return true;
        }

        #endregion pages

        /// <summary>
        /// Possibly reset the document version to the given. 
        /// </summary>
        /// <param name="pPDFVersion">The desired version</param>
        internal void SetPdfVersion(float pPDFVersion)
        {
            // The version is only ever raised. A lower request is ignored, so a feature that needs
            // a newer version is never downgraded by a later call.
            if (pPDFVersion > this.pdfVersion)
            {
                this.pdfVersion = pPDFVersion;
                m_oDoc.TriggerFieldsRebuild(this.RefID);
                bmc["Version"] = new PDFName(pPDFVersion.ToString(PDFUtil.NFI), false);
            }
        }

        /// <summary>
        /// Rewrites the group headers for each page, this should be done after any worrisome operaions to group heasders.
        /// </summary>
        internal void ReWriteGroupHeaders()
        {
            // External destinations are made local before renumbering, so they resolve against
            // this document's pages.
            m_oDoc.CloneExternalDestsToLocal();

            document_pages.ResetPageIndexes(0);
        }

        /// <summary>
        /// Initializes the document pages from the catalog.
        /// </summary>
        private void InitCatalog()
        {
            // Any previous page tree is disposed of and the pointer cache is rebuilt, because the
            // cache is keyed on the pages being replaced here.
            if (document_pages != null)
            {
                document_pages.Dispose();
            }
            pagePointerCache = new Dictionary<long, Page>();
            int lastPTR = 0;
            PDFXRefPtr pagesPTR = this.bmc["Pages"] as PDFXRefPtr;
            PDFDictionary doc_dict = m_oDoc.ResolveXRefTopObject(pagesPTR) as PDFDictionary;
            document_pages = new Pages(m_oDoc, this, doc_dict, ref lastPTR);
        }

        /// <summary>
        /// Reads the layout from the catalog.
        /// </summary>
        /// <param name="pLayoutObj">The layout name obj.</param>
        private void ReadLayout(PDFObject pLayoutObj)
        {
            PDFName pLayout = pLayoutObj as PDFName;

            if (pLayout != null)
            {
                string pLayoutStr = pLayout.Value;

                // Only names within the enum range SinglePage through TwoPageRight are accepted.
                // An unknown name leaves the layout at the default set in the constructor.
                for (PageLayoutEnum ii = PageLayoutEnum.SinglePage; ii <= PageLayoutEnum.TwoPageRight; ii++)
                {
                    if (ii.ToString() == pLayoutStr)
                    {
                        this.page_layout = ii;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Reads the name for the current mode from the catalog and sets member variable mode.
        /// </summary>
        /// <param name="pModeObj">The mode name obj.</param>
        private void ReadMode(PDFObject pModeObj)
        {
            PDFName pMode = pModeObj as PDFName;

            if (pMode != null)
            {
                string pModeStr = pMode.Value;

                // Only names within UseNone through UseOC are accepted. An unknown name keeps
                // UseNone.
                for (PageModeEnum ii = PageModeEnum.UseNone; ii <= PageModeEnum.UseOC; ii++)
                {
                    if (ii.ToString() == pModeStr)
                    {
                        this.page_mode = ii;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Gets a value for a KeyValue pair in the viewer preferences bmc dictionary as a bool.
        /// </summary>
        /// <param name="pKey">The Key in the KeyValue pair</param>
        /// <returns>Returns the boolean value as stored in the bmc. Returns false if no such key or the value is not a bool</returns>
        private bool GetViewerPreferenceBoolValue(string pKey)
        {
            PDFDictionary preferences = bmc["ViewerPreferences"] as PDFDictionary;

            if (preferences == null)
            {
                return false;
            }

            PDFBool hideMenuBar = preferences[pKey] as PDFBool;

            if (hideMenuBar == null)
            {
                return false;
            }

            return hideMenuBar.Value;
        }

        /// <summary>
        /// Sets a value for a KeyValue pair in the viewer preferences bmc dictionary.
        /// </summary>
        /// <param name="pKey">The Key in the KeyValue pair</param>
        /// <param name="pValue">The value to set for the key</param>
        private void SetViewerPreferenceBoolValue(string pKey, bool pValue)
        {
            PDFDictionary preferences = bmc["ViewerPreferences"] as PDFDictionary;

            // Setting true creates the ViewerPreferences dictionary and the key when they are
            // missing.
            if (pValue)
            {
                if (preferences == null)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    preferences = new PDFDictionary();
                    bmc["ViewerPreferences"] = preferences;
                }

                PDFBool prefVal = preferences[pKey] as PDFBool;

                // A newly created key already holds pValue, so the compare below does not fire a
                // second time for it.
                if (prefVal == null)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    prefVal = new PDFBool(pValue);
                    preferences[pKey] = prefVal;
                }

                if (prefVal.Value != pValue)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    preferences[pKey] = new PDFBool(pValue);
                }
            }
            else
            {
                if (preferences == null)
                {
                    return;
                }

                PDFBool prefVal = preferences[pKey] as PDFBool;

                if (prefVal == null)
                {
                    return; //if no key, then value is already false by default
                }

                if (prefVal.Value != pValue)
                {
                    m_oDoc.TriggerFieldsRebuild(this.RefID);
                    preferences.Remove(pKey);
                }
            }
        }

        /// <summary>
        /// Copies the bookmarks from another catalog to this one
        /// </summary>
        /// <param name="pSourceDoc">Doc to copy from</param>
        /// <param name="pSourcePage">The first inserted page the new bookmark points at</param>
        /// <param name="pMapping">Mapping of objects to avoid duplicates</param>
        private void CopyAttachmentsFromDoc(Document pSourceDoc, Page pSourcePage, Dictionary<PDFXRefPtr, PDFObject> pMapping, int pProgressID)
        {
            //start with bookmmarks
            Outline srcOutLine = pSourceDoc.DocCatalog.bookmarks;
            Outline outline = this.bookmarks;

            if (outline == null)
            {
                outline = CreateOutline();
            }

            // The bookmark added for the inserted file opens the first inserted page with a
            // fit-page view.
            ActionGoTo linkDest = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            linkDest.EditFit(pSourcePage);

            if (srcOutLine != null)
            {
                // The source outline root must already be in the mapping. ConvertSourcePages
                // records it when bookmarks are copied, so this lookup relies on that step running
                // first.
                PDFXRefPtr xRefPtr = (pMapping[srcOutLine.PDFXrefPtr] as PDFXRef).GetXRefPtr(); //assumes they cannot create a circular reference pdf

                PDFDictionary mutualSrc = m_oDoc.ResolveXRefTopObject(xRefPtr) as PDFDictionary;

                if (mutualSrc != null)
                {
                    // The copied tree goes after the last existing top-level item, or becomes the
                    // first child when the outline is empty. It is titled with the source file
                    // name without its extension.
                    OutlineItem last = outline.Last;

                    if (last == null)
                    {
                        outline.AddChild(mutualSrc, Path.GetFileNameWithoutExtension(pSourceDoc.FileName), linkDest);
                    }
                    else
                    {
                        last.AddSibling(mutualSrc, Path.GetFileNameWithoutExtension(pSourceDoc.FileName), linkDest, false);
                    }
                }
            }
            else
            {
                // A source without bookmarks still gets a single bookmark named after the file and
                // pointing at its first page.
                outline.AddChild(Path.GetFileNameWithoutExtension(pSourceDoc.FileName), linkDest);
            }
        }

        /// <summary>
        /// Converts the source pages.
        /// </summary>
        /// <param name="pSourceDoc">The source document.</param>
        /// <param name="pSourcePageIndexs">The p source page indexs.</param>
        /// <param name="pCopyBookmarks">if set to <c>true</c> [p copy bookmarks].</param>
        /// <param name="pCopyFileAttach">if set to <c>true</c> [p copy file attach].</param>
        /// <param name="pMergeDocProp">if set to <c>true</c> [p merge doc prop].</param>
        /// <param name="pMergeLayers">if set to <c>true</c> [p merge layers].</param>
        /// <param name="pProgressID">The progress ID.</param>
        /// <param name="mapSourcePageToNewPage">outputs a mapping of source pages to the new destination page</param>
        /// <returns></returns>
        internal Pages ConvertSourcePages(Document pSourceDoc, List<int> pSourcePageIndexs, bool pCopyBookmarks, bool pCopyFileAttach, bool pMergeDocProp, bool pMergeLayers, int pProgressID, out UpdateHyperlinkPageMap mapSourcePageToNewPage)
        {
            // Source pages are copied in four progress phases: recording references 0-50%,
            // creating objects 50-55%, remapping pointers 55-95%, and building the pages 95-100%.
            mapSourcePageToNewPage = new UpdateHyperlinkPageMap();

            #region setup variables
            //source pages by their xref
            Dictionary<PDFXRefPtr, Page> sourcePages = new Dictionary<PDFXRefPtr, Page>();

            m_oDoc.TriggerFieldsRebuild(pSourceDoc.RefID);

            //the source page xrefs in copy order
            List<PDFXRefPtr> newPageXrefs = new List<PDFXRefPtr>();

            //copy the xref mapping
            Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();

            float perDone = 0f;
            int itr = 0;

            //  Search for the action "hot links"
            BSIActions srcActions = pSourceDoc.DocCatalog.BSIActions;
            HashSet<string> hotLinkInstanceIDs = null;

            //  Search for the sequence "hot links"
            BSISequences srcSequences = pSourceDoc.DocCatalog.BSISequences;
            HashSet<string> hotLinkSequenceIDs = null;
            #endregion setup variables

            // First record the page and external source page references
            foreach (int idx in pSourcePageIndexs)
            {
                Page srcPage = pSourceDoc.DocCatalog.document_pages[idx];

                newPageXrefs.Add(srcPage.RefID);

                PDFDictionary pgdict = srcPage.GetRawPageDictionary();

                // An entry may already exist with a null value if a previous page referred to this
                // page before it was recorded. The null is filled in with the page dictionary.
                PDFObject srcvalue;
                if (mapping.TryGetValue(srcPage.RefID, out srcvalue))
                {
                    if (srcvalue == null)
                    {
                        mapping[srcPage.RefID] = pgdict;
                    }
                }
                else
                {
                    mapping.Add(srcPage.RefID, pgdict);
                }
                // Adding the same source page twice throws here, because Dictionary.Add rejects
                // duplicate keys. Each index in pSourcePageIndexs must therefore be distinct.
                sourcePages.Add(srcPage.RefID, srcPage);

                // The annotations are only loaded when the source has actions or sequences. Their
                // instance IDs decide which catalog-level action and sequence entries travel with
                // the pages.
                if (srcActions != null || srcSequences != null)
                {
                    // Builds the BSIAction and Sequences hot link hashsets
                    srcPage.LoadAnnotations(false);

                    foreach (Annotation annot in srcPage.Annotations)
                    {
                        AnnotationMarkup markup = annot as AnnotationMarkup;
                        if (markup != null)
                        {
                            if (markup.Action != null)
                            {
                                if (hotLinkInstanceIDs == null)
                                {
                                    hotLinkInstanceIDs = new HashSet<string>();
                                }
                                hotLinkInstanceIDs.Add(markup.Action.InstanceID);
                            }
                            if (markup.Sequence != null)
                            {
                                if (hotLinkSequenceIDs == null)
                                {
                                    hotLinkSequenceIDs = new HashSet<string>();
                                }
                                hotLinkSequenceIDs.Add(markup.Sequence.InstanceID);
                            }
                        }
                    }
                }

                PDFObject.RecordPageRefx(pSourceDoc, pgdict, mapping, true);

                itr++;

                perDone = .5f * (((float)itr) / pSourcePageIndexs.Count);

                m_oDoc.Documents.MessageProgressUpdate(m_oDoc, perDone, pProgressID);
            }

            // the source acroform, without fields or XFA
            PDFDictionary acrofref = null;
            PDFArray coRef = null;
            AcroForm srcForm = pSourceDoc.DocCatalog.AcroForm;
            if (srcForm != null)
            {
                // The form dictionary is cloned without Fields, XFA and CO. The fields arrive
                // through the page widgets, and the calculation order is rebuilt later from the
                // fields that were actually copied.
                acrofref = srcForm.PDFObject.CloneFull() as PDFDictionary;
                acrofref.Remove("Fields");
                acrofref.Remove("XFA");//not supported in this editor
                coRef = pSourceDoc.ResolveXRefTopObject(acrofref["CO"]) as PDFArray;
                acrofref.Remove("CO");

                PDFObject.RecordPageRefx(pSourceDoc, acrofref, mapping, false);
            }

            // only the flags that are on the pages we are copying in
            PDFArray flagRef = null;
            // Only flags that target one of the copied pages are carried over.
            BSIFlags srcFlags = pSourceDoc.DocCatalog.Flags;
            if (srcFlags != null)
            {
                flagRef = new PDFArray();
                foreach (BSIFlagItem item in srcFlags)
                {
                    if (item.TargetPage != null && pSourcePageIndexs.Contains(item.TargetPage.Index))
                    {
                        flagRef.Add(item.PDFXrefPtr);
                    }
                }

                PDFObject.RecordPageRefx(pSourceDoc, flagRef, mapping, false);
            }

            // actions used by the copied markups that are not yet in this document
            PDFArray actionRef = null;
            if (hotLinkInstanceIDs != null)
            {
                actionRef = new PDFArray();
                BSIActions dest = this.BSIActions;

                foreach (string instID in hotLinkInstanceIDs)
                {
                    BSIActionItem foundAction = srcActions.FindInstance(instID);
                    // An action whose instance ID already exists in this document is not copied
                    // again. Markups that share it link to the existing action.
                    bool alreadyInDest = dest != null && dest.FindInstance(instID) != null;
                    if (foundAction != null && !alreadyInDest)
                    {
                        actionRef.Add(foundAction.PDFObject.Clone());
                    }
                }
                PDFObject.RecordPageRefx(pSourceDoc, actionRef, mapping, false);
            }

            if (pCopyBookmarks && pSourceDoc.DocCatalog.bookmarks != null)//copy the bookmarks as well
            {
                PDFObject.RecordPageRefx(pSourceDoc, pSourceDoc.DocCatalog.bookmarks.PDFXrefPtr, mapping, false);
            }

            //shared attachments if pCopyFileAttach
            List<FileAttachment> attachments = null;
            if (pCopyFileAttach)
            {
                attachments = pSourceDoc.DocCatalog.FileAttachments;

                if (attachments != null)
                {
                    foreach (FileAttachment file in attachments)
                    {
                        if (file.IsDocFileAttachment)
                        {
                            PDFObject.RecordPageRefx(pSourceDoc, file.PDFObject, mapping, false);
                        }
                    }
                }
            }

            //action destinations shared in names dictionary
            Dictionary<string, PDFObject> actionDest = null;
            NameDictionary srcNamed = pSourceDoc.DocCatalog.nameDictionary;
            if (srcNamed != null)
            {
                // A named destination travels only if its page is among the copied pages.
                // ReadPageIndex is compared against the source indexes.
                Dictionary<string, PDFObject> namedDestDict = srcNamed.LookupBulk("Dests");

                if (namedDestDict != null)
                {
                    foreach (string name in namedDestDict.Keys)
                    {
                        PDFObject destObj = namedDestDict[name];
                        PDFDictionary namedDest = pSourceDoc.ResolveXRefTopObject(destObj) as PDFDictionary;

                        if (namedDest != null)
                        {
                            PDFArray destArray = pSourceDoc.ResolveXRefTopObject(namedDest["D"]) as PDFArray;

                            if (pSourcePageIndexs.Contains(Destination.ReadPageIndex(pSourceDoc, destArray)))
                            {
                                if (actionDest == null)
                                {
                                    actionDest = new Dictionary<string, PDFObject>();
                                }
                                actionDest.Add(name, destObj);

                                PDFObject.RecordPageRefx(pSourceDoc, destObj, mapping, false);
                            }
                        }
                    }
                }
            }

            // Large copies are built in groups of 12 pages. For more than 12 pages, an outer
            // container is prepared to collect the groups.
            Pages newPages = pSourcePageIndexs.Count > 12 ? new Pages(this.m_oDoc, this) : null;

            Pages insert = new Pages(this.m_oDoc, this);

            itr = 0;

            //copy references in the mapping to the dest doc
            List<PDFXRefPtr> keys = new List<PDFXRefPtr>(mapping.Keys);

            // Every recorded source object gets a new object in this document. A null source value
            // becomes a null object so its pointer still resolves.
            foreach (PDFXRefPtr refs in keys)
            {
                PDFObject oldvalue = mapping[refs];
                if (oldvalue != null)
                {
                    oldvalue = oldvalue.Clone();
                }
                else
                {
                    oldvalue = PDFNull.PDF_NULL;
                }

                PDFXRef duplicatedxref = m_oDoc.AddObject(oldvalue);

                mapping[refs] = duplicatedxref;

                itr++;

                // Progress is only reported every 1000 objects, which keeps the messages cheap on
                // large copies. The same phase uses 50%-55%.
                if (itr % 1000 == 0)
                {
                    perDone = .5f + .05f * ((float)itr / (float)keys.Count);
                    m_oDoc.Documents.MessageProgressUpdate(m_oDoc, perDone, pProgressID);
                }
            }

            itr = 0;
            // The pointers are remapped only after every object has a copy. Doing it earlier would
            // leave references to source objects that were not yet duplicated.
            foreach (PDFXRef xref in mapping.Values)
            {
                PDFObject newobj = xref.GetObject();
                PDFObject.RemapPointers(mapping, newobj);

                itr++;
                // Progress is reported every 200 objects across the 55%-95% band.
                if (itr % 200 == 0)
                {
                    perDone = .55f + .4f * ((float)itr / (float)keys.Count);
                    m_oDoc.Documents.MessageProgressUpdate(m_oDoc, perDone, pProgressID);
                }
            }

            // The detached form, flag and action arrays are not in the mapping, so their pointers
            // are remapped separately.
            if (acrofref != null)
            {
                PDFObject.RemapPointers(mapping, acrofref);
            }

            if (flagRef != null)
            {
                PDFObject.RemapPointers(mapping, flagRef);
            }
            if (actionRef != null)
            {
                PDFObject.RemapPointers(mapping, actionRef);
            }

            //  new action destination dictionary in the names
            if (actionDest != null)
            {
                List<string> keystring = new List<string>(actionDest.Keys);
                foreach (string name in keystring)
                {
                    // A named destination stored by reference is pointed at its copied object.
                    PDFXRefPtr xref = actionDest[name] as PDFXRefPtr;
                    if (xref != null)
                    {
                        actionDest[name] = (mapping[xref] as PDFXRef).GetXRefPtr();
                    }
                    else if (actionDest[name] is PDFDictionary)//not expected until remote import
                    {
                        PDFDictionary namedDest = actionDest[name].CloneFull() as PDFDictionary;
                        PDFArray destdict = namedDest["D"] as PDFArray;

                        if (destdict != null)
                        {
                            //find the underlying ptr
                            PDFXRefPtr lookfor = null;
                            int foundLoc = 0;
                            for (int dex = 0; dex < destdict.Length; dex++)
                            {
                                if (destdict[dex] is PDFXRefPtr)
                                {
                                    lookfor = destdict[dex] as PDFXRefPtr;
                                    foundLoc = dex;
                                    break;
                                }
                            }

                            if (lookfor != null)
                            {
                                PDFXRefPtr newXrefPTR = (mapping[lookfor] as PDFXRef).GetXRefPtr();

                                if (newXrefPTR != null)
                                {
                                    destdict[foundLoc] = newXrefPTR;
                                    actionDest[name] = namedDest;
                                }
                            }
                        }
                    }
                }

                // Creates the name dictionary and its Dests tree when this document has none.
                // Otherwise the copied names are added to the existing tree.
                if (nameDictionary == null)
                {
                    m_oDoc.TriggerFieldsRebuild(bmc.RefID);
                    PDFDictionary namedDict = new PDFDictionary();
                    m_oDoc.AddObject(namedDict);
                    PDFTree<string> tree = new PDFTree<string>(m_oDoc);
                    namedDict["Dests"] = tree.PDFXrefPtr;
                    tree.AddRange(actionDest, false);
                    bmc["Names"] = namedDict.RefID;
                    nameDictionary = new NameDictionary(this.m_oDoc, namedDict.RefID);
                }
                else
                {
                    PDFTree<string> destTree = nameDictionary.GetKeyTree("Dests");
                    destTree.AddRange(actionDest, false);
                }
            }

            Page page1 = null;
            List<Pages> allNewPages = new List<Pages>();

            //break up the pages into smaller lists  
            for (int i = 0; i <= (pSourcePageIndexs.Count - 1) / 12; i++)
            {
                if (insert == null)
                {
                    insert = new Pages(this.m_oDoc, this);
                }

                for (int j = i * 12; j < (i + 1) * 12 && j < pSourcePageIndexs.Count; j++)
                {
                    // The pages are built from the copied page dictionaries in the source order
                    // kept in newPageXrefs.
                    PDFXRef newPageXref = mapping[newPageXrefs[j]] as PDFXRef;
                    PDFDictionary pageDict = m_oDoc.ResolveXRefTopObject(newPageXref) as PDFDictionary;

                    Page insPage = new Page(m_oDoc, insert, pageDict, -1);

                    insert.LockedAppend(insPage);

                    if (page1 == null)
                    {
                        page1 = insPage;
                    }
                    //Map the new pages to the source page to use later for documment element locations that refer to that page.
                    mapSourcePageToNewPage.AddPageMapEntry(sourcePages[newPageXrefs[j]], insPage);

                    perDone = .95f + .05F * (((float)j) / pSourcePageIndexs.Count);

                    m_oDoc.Documents.MessageProgressUpdate(m_oDoc, perDone, pProgressID);
                }

                allNewPages.Add(insert);

                insert = null;
            }

            // A single group is returned directly. Otherwise the groups are appended in order to
            // one container.
            if (allNewPages.Count == 1)
            {
                newPages = allNewPages[0];
            }
            else
            {
                if (newPages == null)
                {
                    newPages = new Pages(this.m_oDoc, this);
                }

                foreach (Pages addPages1 in allNewPages)
                {
                    newPages.AppendPages(addPages1);
                }
            }

            // page1 is the first inserted page and becomes the target of the file bookmark.
            if (pCopyBookmarks)
            {
                CopyAttachmentsFromDoc(pSourceDoc, page1, mapping, pProgressID);
            }

            if (pCopyFileAttach && attachments != null)//SOLDAZA-8240 formField dest="null" when point to a doc PDFFileSpec
            {
                foreach (FileAttachment existCheck in attachments)
                {
                    if (existCheck.IsDocFileAttachment)
                    {
                        // Only attachments of document type were recorded, so only those have a
                        // copied file spec in the mapping.
                        m_oDoc.DocCatalog.AddFileAttachement(existCheck.Name, (mapping[existCheck.PDFXRefPtr] as PDFXRef).GetXRefPtr());
                    }
                }
            }

            // merge the PI
            if (pMergeDocProp)
            {
                Dictionary<string, string> toMergeInfo = pSourceDoc.DocumentInfo.GetCustomInfo();
                if (toMergeInfo != null)
                {
                    foreach (string key in toMergeInfo.Keys)
                    {
                        // Custom properties already present in this document are kept. Only new
                        // keys are added.
                        if (!m_oDoc.DocumentInfo.ContainsKey(key))//dont replace existing keys
                        {
                            m_oDoc.DocumentInfo.SetInfo(key, toMergeInfo[key]);
                        }
                    }
                }
            }

            // deal with the acroform
            if (srcForm != null)
            {
                List<PDFXRefPtr> fieldsRefs = new List<PDFXRefPtr>();
                foreach (AcroFormField f in srcForm)
                {
                    // Only fields whose dictionaries were copied with the pages are added to this
                    // document's form.
                    if (mapping.ContainsKey(f.PDFObject.RefID))
                    {
                        fieldsRefs.Add(f.PDFObject.RefID);
                    }
                }

                if (fieldsRefs.Count > 0)
                {
                    this.CreateAcroForm();

                    AcroForm newFormment = this.AcroForm;
                    foreach (PDFXRefPtr srcptr in fieldsRefs)
                    {
                        PDFXRef modXrefForm = mapping[srcptr] as PDFXRef;
                        if (modXrefForm != null)
                        {
                            PDFXRefPtr newPDFXrefPtr = modXrefForm.GetXRefPtr();
                            PDFDictionary dictNew = m_oDoc.ResolveXRefTopObject(newPDFXrefPtr) as PDFDictionary;

                            // Only root fields, those without a Parent, are resolved. Copied
                            // signature fields are cleared, because a signature copied into
                            // another document cannot stay valid.
                            if (dictNew == null || !dictNew.ContainsKey("Parent")) //ensure this is a root
                            {
                                AcroFormField foundField = newFormment[newPDFXrefPtr, false, true];

                                // turn existing fields to unsigned fields, SOLDAZA-7192
                                if (foundField is AcroFormFieldSignature)
                                {
                                    newFormment.ClearSignature(foundField as AcroFormFieldSignature);
                                }
                            }
                        }
                    }

                    //update calculation order
                    if (coRef != null)
                    {
                        // The calculation order keeps the source sequence, limited to fields that
                        // were copied.
                        foreach (PDFObject ptr in coRef)
                        {
                            PDFXRefPtr itemValue = ptr as PDFXRefPtr;
                            PDFObject actionLoc;
                            if (itemValue != null && mapping.TryGetValue(itemValue, out actionLoc))
                            {
                                PDFXRef newactionLoc = actionLoc as PDFXRef;
                                if (newactionLoc != null)
                                {
                                    PDFXRefPtr newactionRef = newactionLoc.GetXRefPtr();
                                    AcroFormField calcField = newFormment.ResolveXRefID(newactionRef);
                                    if (calcField != null)
                                    {
                                        newFormment.AddCalculationField(calcField, false);
                                    }
                                }
                            }
                        }
                    }

                    // The copied form settings (with Fields, XFA and CO removed) are parsed into
                    // this document's form last, after all fields exist.
                    newFormment.Parse(acrofref);
                }
            }

            //combine the document BSI flags
            if (srcFlags != null)
            {
                CreateFlags();
                BSIFlags destFlags = this.Flags;

                foreach (BSIFlagItem item in srcFlags)
                {
                    PDFObject flagLoc;
                    if (mapping.TryGetValue(item.PDFXrefPtr, out flagLoc))
                    {
                        PDFXRef newFlagLoc = flagLoc as PDFXRef;
                        if (newFlagLoc != null)
                            destFlags.AddFlag(newFlagLoc.GetXRefPtr());
                    }
                }
            }
            //combine the document BSI actions
            if (actionRef != null && actionRef.Length > 0)
            {
                // Actions were only copied if they were not already present here, so each one
                // becomes a new entry.
                BSIActions destActions = this.CreateBSIActions();

                foreach (PDFObject entries in actionRef)
                {
                    PDFDictionary oldObject = entries as PDFDictionary;

                    if (oldObject != null)
                    {
                        destActions.AddNewAction(oldObject);
                    }
                }
            }
            //combine the document BSI sequences, each copied sequence gets a new instance id
            if (hotLinkSequenceIDs != null)
            {
                BSISequences destSequences = this.CreateBSISequences();

                foreach (string seqID in hotLinkSequenceIDs)
                {
                    BSISequenceItem foundSequence = srcSequences.FindInstance(seqID);
                    if (foundSequence != null)
                    {
                        // Each copied sequence gets a new instance ID. Copied markups are
                        // re-pointed at it, so numbering in this document does not interact with
                        // the source document's sequences.
                        string modID = PDFUtil.BuildUniqueID();
                        destSequences.CreateSequence(foundSequence.Style, foundSequence.Prefix, foundSequence.Suffix, foundSequence.Start, foundSequence.Increment, foundSequence.ResetMode, foundSequence.Renumber, foundSequence.SequenceID, modID);

                        List<Annotation> hotMarkups = foundSequence.GetSequenceMarkups();
                        foreach (Annotation markup in hotMarkups)
                        {
                            PDFObject markupFoundIndx;
                            if (mapping.TryGetValue(markup.RefID, out markupFoundIndx))
                            {
                                PDFXRef markupModXref = markupFoundIndx as PDFXRef;
                                if (markupModXref != null)
                                {
                                    PDFDictionary markupDict = m_oDoc.ResolveXRefTopObject(markupModXref.GetXRefPtr()) as PDFDictionary;
                                    if (markupDict != null)
                                    {
                                        PDFDictionary markupSequence = m_oDoc.ResolveXRefTopObject(markupDict["Sequence"]) as PDFDictionary;
                                        if (markupSequence != null)
                                        {
                                            m_oDoc.TriggerFieldsRebuild(markupSequence.PDFXRefPtrRoot);
                                            markupSequence["IID"] = new PDFString(modID, PDFStringEncodeEnum.None);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // merge layers
            if (pMergeLayers)
            {
                if (pSourceDoc.DocCatalog.OCProperties != null)
                {
                    // Only the layers that the copied pages actually use are recreated here.
                    HashSet<PDFXRefPtr> ocgsources = new HashSet<PDFXRefPtr>();

                    foreach (int idx in pSourcePageIndexs)
                    {
                        ocgsources.UnionWith(pSourceDoc.DocCatalog.Pages[idx].GetOCGRefs());
                    }

                    Dictionary<PDFXRefPtr, OCGroup> ocglookup = new Dictionary<PDFXRefPtr, OCGroup>();

                    List<OCGroup> oCGroupsSorted = new List<OCGroup>();

                    foreach (PDFXRefPtr item in ocgsources)
                    {
                        OCGroup replace = pSourceDoc.DocCatalog.OCProperties.GetOCGroup(item) as OCGroup;

                        if (replace != null)
                        {
                            oCGroupsSorted.Add(replace);
                        }
                    }
                    //  the ocgroups created on a page are in the order they are created in the page meaning that the "stacking" index is always lost.
                    //  It is impossible to determine what it might have been originally and is partically unconrolable, we always
                    //  sort by this index on  export even if [] is not defined , or if a watermark is applied, or in another situation in the
                    //  Mirilix PDF Reader. This results in more repetability in ordering of a group itermixed with an order group.
                    oCGroupsSorted.Sort();

                    foreach (OCGroup replace in oCGroupsSorted)
                    {
                        PDFObject oldXObject = null;

                        //copy does not copy the Order, 
                        if (mapping.TryGetValue(replace.PDFObject.RefID, out oldXObject))
                        {
                            //create optional content group for the page in sequence
                            OCGroup groupCreate = m_oDoc.DocCatalog.CreateOCProperties().CreateOCGroup(replace.Name, true, replace.On, false, true);
                            if (groupCreate != null)
                            {
                                PDFXRef modXref = oldXObject as PDFXRef;

                                if (modXref != null)
                                {
                                    ocglookup[modXref.GetXRefPtr()] = groupCreate;
                                }
                            }
                        }
                        //else OCGroup level [], SOLDAZA-3599 index level still needs to set
                    }

                    // Each inserted page's resources are rewritten to use the new groups.
                    foreach (Page page in newPages)
                    {
                        page.UpdateResourceOCG(page.RefID, true, ocglookup);
                    }
                }
            }

            //give one progress update before ending
            m_oDoc.Documents.MessageProgressUpdate(m_oDoc, 1f, pProgressID);

            return newPages;
        }

        /// <summary>
        /// Imports the given FDF annotations into the pages of this document.
        /// </summary>
        /// <param name="pFDFDoc">The FDF document to import as annotations</param>
        /// <param name="pExportFDFAnnots">The FDF annotation dictionaries to import</param>
        /// <returns>True if convert completed without error, false otherwise</returns>
        internal bool ConvertSourcePages(FDFDocument pFDFDoc, List<PDFDictionary> pExportFDFAnnots)
        {
            // Null or empty input returns false with nothing imported.
            if (pFDFDoc == null || pExportFDFAnnots == null || pExportFDFAnnots.Count == 0)
            {
                return false;
            }

            //copy the xref mapping
            Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();

            //Iterate in reverse order so the list can be fixed if bad annots are encountered
            for (int ii = pExportFDFAnnots.Count - 1; ii >= 0; ii--)
            {
                PDFDictionary annotObj = pExportFDFAnnots[ii];

                PDFString name = pFDFDoc.ResolveXRefTopObject(annotObj["NM"]) as PDFString;
                PDFNumber pageIndx = pFDFDoc.ResolveXRefTopObject(annotObj["Page"]) as PDFNumber;

                // Entries without a page number, or whose page is past the end of this document,
                // are dropped.
                if (pageIndx == null || pageIndx.ValueInt >= this.Pages.Count)
                {
                    pExportFDFAnnots.RemoveAt(ii);
                }
                else
                {
                    if (name != null)
                    {
                        Page page = this.Pages[pageIndx.ValueInt];

                        // An annotation whose NM already exists on its target page is skipped, so
                        // importing the same data twice adds nothing.
                        if (page.FindAnnotation(name.Value) != null)
                        {
                            pExportFDFAnnots.RemoveAt(ii);
                            continue;
                        }
                    }

                    PDFObject srcvalue;
                    if (mapping.TryGetValue(annotObj.RefID, out srcvalue))
                    {
                        if (srcvalue == null)
                        {
                            mapping[annotObj.RefID] = annotObj;
                        }

                    }
                    else
                    {
                        mapping.Add(annotObj.RefID, annotObj);
                    }

                    PDFObject.RecordPageRefx(pFDFDoc.RootTrailer, pFDFDoc.RootTrailer, annotObj, mapping
                        , false /* current doc contains all 3 fonts */, false /*MK does not have more info*/, false /*fields should already be appropriatly added*/
                        , null);
                }
            }

            List<PDFXRefPtr> keys = new List<PDFXRefPtr>(mapping.Keys);

            foreach (PDFXRefPtr refs in keys)
            {
                int listIndex = -1;
                PDFObject value = mapping[refs];

                if (value is PDFDictionary)
                {
                    // If the value is one of the listed annotation dictionaries, its position is
                    // noted, so the list can be pointed at the clone.
                    listIndex = pExportFDFAnnots.IndexOf(value as PDFDictionary);
                }

                value = value != null ? value.Clone() : PDFNull.PDF_NULL;

                //keep the annotation list pointing at the copies
                if (listIndex >= 0)
                {
                    pExportFDFAnnots[listIndex] = value as PDFDictionary;
                }

                // The clone is added to this document and the mapping now holds the new xref. The
                // pointer remap below uses it.
                mapping[refs] = m_oDoc.AddObject(value);
            }

            foreach (PDFXRef xref in mapping.Values)
            {
                PDFObject newobj = xref.GetObject();
                PDFObject.RemapPointers(mapping, newobj);
            }

            List<Annotation> newAnnots = new List<Annotation>();
            foreach (PDFDictionary annotDict in pExportFDFAnnots)
            {
                if (annotDict != null)
                {
                    PDFNumber pageNum = annotDict["Page"] as PDFNumber;
                    if (pageNum != null && pageNum.ValueInt < this.Pages.Count)
                    {
                        // The Page number is only an import-time key. It is replaced by the P
                        // reference to the real page before the annotation is built.
                        annotDict.Remove("Page");
                        Page page = this.Pages[pageNum.ValueInt];
                        annotDict["P"] = page.RefID;
                        Annotation annot = Annotation.CreateNewAnnotation(m_oDoc, page, annotDict);
                        page.AddAnnotation(annot);
                        newAnnots.Add(annot);
                    }
                }
            }

            foreach (Annotation annot in newAnnots)
            {
                // Annotations that arrive without an appearance are edited and rebuilt to generate
                // one. Those with an appearance are only rebuilt if their reply link changed, and
                // are otherwise just cached and announced.
                if (!annot.PDFObject.ContainsKey("AP"))
                {
                    if (annot is AnnotationMarkup)
                    {
                        (annot as AnnotationMarkup).UpdateInReplyTo();
                    }
                    annot.Edit();
                    annot.Rebuild();
                }
                else if (annot is AnnotationMarkup && (annot as AnnotationMarkup).UpdateInReplyTo())
                {
                    annot.Rebuild();
                }
                else
                {
                    m_oDoc.Documents.CacheAnnotation(annot);
                    m_oDoc.Documents.MessageAnnotationAdded(annot);
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the markups and popups of this document into the given FDF document and lists them in the FDF annotations array.
        /// </summary>
        /// <param name="pFDFDoc">The FDF document to copy into</param>
        /// <param name="pFDFAnnots">The FDF annotations array receiving the copied annotations</param>
        /// <returns>false if either argument is null</returns>
        internal bool UpdateFDFFields(FDFDocument pFDFDoc, PDFArray pFDFAnnots)
        {
            // False is returned only for null arguments. An export with no markups returns true
            // and adds nothing.
            if (pFDFDoc == null || pFDFAnnots == null)
            {
                return false;
            }

            //copy the xref mapping
            Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();
            Dictionary<PDFDictionary, int> fdfPageIndex = new Dictionary<PDFDictionary, int>();
            Dictionary<PDFDictionary, bool> fdfIncludeAPDict = new Dictionary<PDFDictionary, bool>();

            foreach (Page page in this.Pages)
            {
                foreach (Annotation annot in page.Annotations)
                {
                    // Only markups and popups are exported. Widgets and other annotation types
                    // stay out of the data file.
                    if (annot is AnnotationMarkup || annot is AnnotationPopup)
                    {
                        PDFXRefPtr ptr = annot.PDFObject.RefID;
                        PDFDictionary pdfDict = annot.PDFObject;

                        // The page index and appearance choice are keyed by dictionary, so they
                        // can be looked up again after cloning.
                        fdfPageIndex[pdfDict] = page.Index;
                        fdfIncludeAPDict[pdfDict] = annot.FDFIncludeAPData;

                        PDFObject srcvalue;
                        if (mapping.TryGetValue(ptr, out srcvalue))
                        {
                            if (srcvalue == null)
                            {
                                mapping[ptr] = pdfDict;
                            }
                        }
                        else
                        {
                            mapping.Add(ptr, pdfDict);
                        }

                        PDFObject.RecordPageRefx(m_oDoc.RefID, m_oDoc.RefID, pdfDict, mapping
                        , false /* current doc contains all 3 fonts */, false /*MK does not have more info*/, false /*fields should already be appropriatly added*/
                        , null);
                    }
                }
            }

            {
                List<PDFXRefPtr> keys = new List<PDFXRefPtr>(mapping.Keys);

                foreach (PDFXRefPtr refs in keys)
                {
                    PDFObject oldvalue = mapping[refs];

                    // Unresolved references are dropped instead of written as nulls to the data
                    // file.
                    if (oldvalue == null)
                    {
                        mapping.Remove(refs);
                        continue;
                    }

                    PDFObject duplicatedResource = oldvalue.Clone();

                    PDFXRef duplicatedxref = pFDFDoc.SetCloneMapping(duplicatedResource);

                    mapping[refs] = duplicatedxref;

                    if (oldvalue is PDFDictionary && fdfPageIndex.ContainsKey(oldvalue as PDFDictionary) && duplicatedxref != null)
                    {
                        PDFDictionary mod = oldvalue as PDFDictionary;
                        PDFDictionary modd = duplicatedResource as PDFDictionary;
                        PDFXRefPtr ptr = duplicatedxref.GetXRefPtr();

                        // The Contains check keeps an annotation from being listed twice in the
                        // FDF array.
                        if (ptr != null && !pFDFAnnots.Contains(ptr))
                        {
                            // The P page reference is replaced with a page number, because page
                            // objects do not exist in the data file. The Sequence link is removed
                            // as well.
                            modd["Page"] = new PDFNumber(fdfPageIndex[mod]);
                            modd.Remove("P");
                            modd.Remove("Sequence");
                            if (modd.Contains("IRT"))
                            {

                                // IRT is rewritten from an object reference to the parent's NM
                                // string, which is what the import matches on.
                                PDFDictionary irtRef = m_oDoc.ResolveXRefTopObject(modd["IRT"]) as PDFDictionary;
                                if (irtRef != null && irtRef.Contains("NM"))
                                    modd["IRT"] = m_oDoc.ResolveXRefTopObject(irtRef["NM"]);

                            }


                            // The appearance stream is left out when the annotation is set not to
                            // export it.
                            if (fdfIncludeAPDict.ContainsKey(mod) && !fdfIncludeAPDict[mod])
                            {
                                modd.Remove("AP");
                            }

                            pFDFAnnots.Add(ptr);
                        }

                    }
                }
            }

            // After all copies are registered, pointers inside them are rewritten to the FDF
            // objects.
            foreach (PDFXRef xref in mapping.Values)
            {
                PDFObject newobj = xref.GetObject();
                PDFObject.RemapPointers(mapping, newobj);
            }

            return true;
        }
        /// <summary>
        /// Generates a form page template with appearance stream and usable xref settings.
        /// </summary>
        /// <param name="pSourceDoc">The source document.</param>
        /// <param name="pPageIndex">Index of the p page.</param>
        /// <param name="pCropped">The p cropped.</param>
        /// <param name="pVoucher">The p voucher.</param>
        /// <param name="pProgressID">The progress ID.</param>
        internal FormObject GeneratePDFFormPage(Document pSourceDoc, int pPageIndex, RectangleF pCropped, List<PointF> pVoucher, int pProgressID)
        {
            return GeneratePDFFormPage(pSourceDoc, pPageIndex, pCropped, pVoucher, false, false, Color.Transparent, pProgressID);
        }

        /// <summary>
        /// Generates a form page template with appearance stream and usable xref settings.
        /// </summary>
        /// <param name="pSourceDoc">The source document.</param>
        /// <param name="pPageIndex">Index of the p page.</param>
        /// <param name="pCropped">The p cropped.</param>
        /// <param name="pVoucher">The p voucher.</param>
        /// <param name="pCenterData">if set to <c>true</c> shifts the coordinates to have 0,0 at the center.</param>
        /// <param name="pIncludeOC">if set to <c>true</c> include any OCGroups in the OCProperties</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        internal FormObject GeneratePDFFormPage(Document pSourceDoc, int pPageIndex, RectangleF pCropped, List<PointF> pVoucher, bool pCenterData, bool pIncludeOC, Color pMatte, int pProgressID)
        {
            try
            {
                //opcontent handling
                Page sourcePage = pSourceDoc.DocCatalog.Pages[pPageIndex];

                //remove all hidden layers on page export
                if (pSourceDoc.DocCatalog.OCProperties != null)
                {
                    HashSet<OCGroup> ocglayer = new HashSet<OCGroup>();

                    HashSet<PDFXRefPtr> OCGRefs = sourcePage.GetOCGRefs();

                    foreach (PDFXRefPtr item in OCGRefs)
                    {
                        OCGroup group = pSourceDoc.DocCatalog.OCProperties.GetOCGroup(item) as OCGroup;

                        if (group != null && !group.On && !ocglayer.Contains(group))
                        {
                            ocglayer.Add(group);
                        }
                    }

                    if (ocglayer.Count > 0)
                    {
                        sourcePage.Flatten();

                        PDFContentCleanseLayers shortCCA = new PDFContentCleanseLayers(pSourceDoc, sourcePage, sourcePage.RefID, ocglayer, true, false, pProgressID);

                        shortCCA.RunProcess(true);
                    }
                }

                PointF pOffset = sourcePage.PageOffset;
                float pPageHeight = sourcePage.Height;
                float pWidth = sourcePage.Width;

                PDFStream formContents = sourcePage.GetAllPageContents();

                if (formContents == null)
                {
                    // A page without content gets an empty one-byte stream, so the form still has
                    // a valid content stream.
                    formContents = new PDFStream(new PDFBlock(new byte[1], 0, 0));
                }

                formContents["FormType"] = new PDFNumber(1);
                formContents["Subtype"] = new PDFName("Form", false);
                formContents["Type"] = new PDFName(RES_KEY_XOBJECT, false);

                //set the resource dictionary (used for eg fonts).
                PDFDictionary pResources = pSourceDoc.ResolveXRefTopObject(sourcePage.BmcPDFObject[KEY_RESOURCES]) as PDFDictionary;
                if (pResources != null)
                {
                    pResources = pResources.Clone() as PDFDictionary;

                    // The Properties resources only serve layer membership. They are removed
                    // unless layers are being carried into the form.
                    if (!pIncludeOC && pResources.ContainsKey(RES_KEY_PROPERTIES))
                    {
                        //remove any properites dictionary since it is only used for ocgs and ocmd , so it is appropriate to remove in either case.
                        pResources.Remove(RES_KEY_PROPERTIES);
                    }

                    formContents[KEY_RESOURCES] = pResources;
                }

                //set the "Matrix" key. Important since we want out output to be the crop we did but with a zero offset.
                //if the media box and crop boxes are different, then fix that here.
                Matrix m;

                RectangleF reSetCrop;

                // Each rotation maps the page offset to the origin. For 90 and 270 degrees, width
                // and height are swapped in the box. Example: for a 612 x 792 page at offset (0,0)
                // rotated 90, the box is 792 wide, and the non-centered matrix is
                // (0,-1,1,0,0,792).
                switch (sourcePage.Rotate)//so that user allow for rotate edits developers should keep the doc representation visually alinged
                {
                    case 0://portrait
                    default:
                        reSetCrop = new RectangleF(pOffset.X, pOffset.Y, pWidth, pPageHeight);

                        // With centering, half the width and height is added to the translation,
                        // so the page center lands on 0,0. Example: for a 612 x 792 portrait page,
                        // the translation is -306, -396.
                        if (pCenterData)
                        {
                            m = new Matrix(1, 0, 0, 1, -pOffset.X - (pWidth / 2), -pOffset.Y - (pPageHeight / 2));
                        }
                        else
                        {
                            m = new Matrix(1, 0, 0, 1, -pOffset.X, -pOffset.Y);
                        }
                        break;
                    case 90://landscape(left)
                        reSetCrop = new RectangleF(pOffset.Y, pOffset.X, pPageHeight, pWidth);

                        if (pCenterData)
                        {
                            m = new Matrix(0, -1, 1, 0, -pOffset.X - (pWidth / 2), (pPageHeight / 2) + pOffset.Y);
                        }
                        else
                        {
                            m = new Matrix(0, -1, 1, 0, -pOffset.X, pPageHeight + pOffset.Y);
                        }
                        break;
                    case 180://upend
                        reSetCrop = new RectangleF(pOffset.X, pOffset.Y, pWidth, pPageHeight);

                        if (pCenterData)
                        {
                            m = new Matrix(-1, 0, 0, -1, (pWidth / 2) + pOffset.X, (pPageHeight / 2) + pOffset.Y);
                        }
                        else
                        {
                            m = new Matrix(-1, 0, 0, -1, pWidth + pOffset.X, pPageHeight + pOffset.Y);
                        }
                        break;
                    case 270://landscape(right)
                        reSetCrop = new RectangleF(pOffset.Y, pOffset.X, pPageHeight, pWidth);

                        if (pCenterData)
                        {
                            m = new Matrix(0, 1, -1, 0, (pWidth / 2) + pOffset.X, -pOffset.Y - (pPageHeight / 2));
                        }
                        else
                        {
                            m = new Matrix(0, 1, -1, 0, pWidth + pOffset.X, -pOffset.Y);
                        }
                        break;
                }
                Matrix transform = m;
                RectangleF temptrim = reSetCrop;

                //user may have set things like page.crop which should not be cleared because we want to keep the vissual representaion
                if (!pCropped.IsEmpty)
                    reSetCrop.Intersect(pCropped);

                formContents["Matrix"] = PDFArray.FromMatrix(transform);
                formContents["BBox"] = (new PDFRectangle(reSetCrop)).PDFArray;


                //write streams to dest doc and update stream xref
                //copy references in the mapping to the dest doc
                Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();
                // The form stream is placed in the mapping under a key that no real object uses
                // (-1), so that it is copied with its references like every other object.
                mapping.Add(new PDFXRefPtr(-1, 0), formContents);

                //record xref mapping plain copy the content in  destination doc
                PDFObject.RecordPageRefx(pSourceDoc, formContents, mapping, true);

                // now that we have the content stream already defined, try and unload the page (only stuff left will be the stuff the pages dictionary has xrefs for)

                sourcePage.UnloadPage(true);

                //overwrite the new destination references as FormObjects
                List<PDFXRefPtr> newPageXrefs = new List<PDFXRefPtr>(mapping.Keys);
                foreach (PDFXRefPtr refs in newPageXrefs)
                {
                    PDFObject oldvalue = mapping[refs];
                    // The form stream itself is added without cloning, so newForm keeps working on
                    // the object that ends up in this document. Every other entry is cloned.
                    if (formContents != oldvalue)
                    {
                        //stops an inf loop from occuring where the outer loop catches the oldValue setting off
                        //the stream put below and starting the loop at the beginning, only xrefs with setting already have the
                        //end loaded..
                        if (oldvalue != null)
                        {
                            oldvalue = oldvalue.Clone();
                        }
                        else
                        {
                            oldvalue = PDFNull.PDF_NULL;
                        }
                    }
                    PDFXRef modXref = m_oDoc.AddObject(oldvalue);
                    mapping[refs] = modXref;
                }

                foreach (PDFXRef xref in mapping.Values)
                {
                    PDFObject newobj = xref.GetObject();
                    PDFObject.RemapPointers(mapping, newobj);
                }

                //create a FormObject wrapper on the doc since we are here inside DocCatalog
                FormObject newForm = new FormObject(m_oDoc, null, formContents);


                // An empty crop is passed on as empty, so the appearance pass sees that no crop
                // was given.
                if (pCropped.IsEmpty)
                {
                    reSetCrop = pCropped;
                }

                //draw the 3D annotations into the form
                PDFContentBuilder builder = null;
                foreach (Annotation anno in sourcePage.AnnotationsWithRemote)
                {
                    // 3D annotations are drawn into the form as XObjects at their location,
                    // because they are not part of the page content. With a crop, only those that
                    // intersect it are drawn.
                    if (anno is Annotation3D && (pCropped.IsEmpty || anno.Rect.IntersectsWith(pCropped)))
                    {
                        FormObject annotFormObj = (anno as Annotation3D).Get3DAnnotationDrawingAppearanceFormObject(m_oDoc, newForm);
                        string annotResourceName = newForm.GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBA");
                        newForm.SetResource(RES_KEY_XOBJECT, annotResourceName, annotFormObj.PDFObject.RefID);

                        //Draw the annotation content
                        PointF topLeft = anno.Location;

                        if (builder == null)
                        {
                            builder = new PDFContentBuilder();
                        }
                        builder.Push();
                        builder.TransformMatrix(1, 0, 0, 1, topLeft.X, topLeft.Y);
                        builder.Do(annotResourceName);
                        builder.Pop();
                    }
                }
                if (builder != null)
                {
                    formContents.AppendData(builder.ToArray());
                }

                //Optional Content
                if (pIncludeOC)
                {
                    if (pSourceDoc.DocCatalog.OCProperties != null)
                    {
                        HashSet<PDFXRefPtr> ocgsources = new HashSet<PDFXRefPtr>();
                        ocgsources.UnionWith(pSourceDoc.DocCatalog.Pages[pPageIndex].GetOCGRefs());

                        Dictionary<PDFXRefPtr, OCGroup> ocglookup = new Dictionary<PDFXRefPtr, OCGroup>();

                        //sort on index
                        List<OCGroup> oCGroupsSorted = new List<OCGroup>();

                        foreach (PDFXRefPtr item in ocgsources)
                        {
                            OCGroup replace = pSourceDoc.DocCatalog.OCProperties.GetOCGroup(item) as OCGroup;

                            if (replace != null)
                            {
                                oCGroupsSorted.Add(replace);
                            }
                        }
                        //  the ocgroups created on a page are in the order they are created in the page meaning that the "stacking" index is always lost.
                        //  It is impossible to determine what it might have been originally and is partically unconrolable, we always
                        //  sort by this index on  export even if [] is not defined , or if a watermark is applied, or in another situation in the
                        //  Mirilix PDF Reader. This results in more repetability in ordering of a group itermixed with an order group.
                        oCGroupsSorted.Sort();

                        foreach (OCGroup replace in oCGroupsSorted)
                        {
                            PDFObject oldXObject = null;
                            //copy does not copy the Order, 
                            if (mapping.TryGetValue(replace.PDFObject.RefID, out oldXObject) && oldXObject is PDFXRef)
                            {
                                PDFXRef modXref = oldXObject as PDFXRef;

                                //create optional content group for the page in sequence
                                OCGroup groupCreate = m_oDoc.DocCatalog.CreateOCProperties().CreateOCGroup(replace.Name, true, replace.On, false, true);
                                if (groupCreate != null)
                                {
                                    ocglookup[modXref.GetXRefPtr()] = groupCreate;
                                }
                            }
                            //else OCGroup level [], SOLDAZA-3599 index level still needs to set
                        }

                        //relink the new form content to the new optional content groups
                        Pages[0].UpdateResourceOCG(newForm.PDFObject.RefID, false, ocglookup);
                    }
                }

                //Generate the appearance stream
                bool rememberlastRes = m_oDoc.AutoRebuildDisabledWithPropagate;
                try
                {
                    PDFContentCleansePageToForm form = new PDFContentCleansePageToForm(m_oDoc, newForm, reSetCrop, pVoucher, temptrim, pMatte, true, sourcePage.UserUnit, pProgressID);

                    // Null means the appearance pass failed. Any exception is reported and also
                    // returns null.
                    return form.RunProcess(true) ? newForm : null;
                }
                finally
                {
                    m_oDoc.AutoRebuildDisabledWithPropagate = rememberlastRes;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return null;
        }

        /// <summary>
        /// Generates a content block from the given PAGE
        /// NOTE: New content is generated in this method
        /// </summary>
        /// <param name="pSourceDoc">PAGE container document.</param>
        /// <param name="pPageIndex">Source page index.</param>
        /// <param name="pFormObject">Destination form object of the content.</param>
        /// <param name="pCropped">The crop region. Set to RectangleF.Empty if none</param>
        /// <param name="pVoucher">The clip path (only use the immediate of this). Set null if none</param>
        /// <param name="pCenterData">Set true to shift the coordinates to have 0,0 at the center</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        internal PDFContentBuilder GenerateFormPageContentBlock(Document pSourceDoc, int pPageIndex, FormObject pFormObject, RectangleF pCropped, List<PointF> pVoucher, bool pCenterData, int pProgressID)
        {
            try
            {
                Page srcPage = pSourceDoc.DocCatalog.Pages[pPageIndex];
                PointF pOffset = srcPage.PageOffset;
                float pPageHeight = srcPage.Height;
                float pWidth = srcPage.Width;

                // The source page's content becomes the base of the new content block.
                PDFContentBuilder builder = srcPage.GetContentStream();            //the destination xref will contain this prealocated page content
                if (builder == null)
                {
                    builder = new PDFContentBuilder();
                }

                //set the resource dictionary (used for eg fonts).
                PDFDictionary pResources = pSourceDoc.ResolveXRefTopObject(srcPage.BmcPDFObject[KEY_RESOURCES]) as PDFDictionary;
                if (pResources != null)
                {
                    pResources = pResources.Clone() as PDFDictionary;

                    // In this variant the Properties resources are always removed, because no
                    // layer relinking follows.
                    if (pResources.ContainsKey(RES_KEY_PROPERTIES))
                    {
                        //remove any properites dictionary since it is only used for ocgs and ocmd , so it is appropriate to remove in either case.
                        pResources.Remove(RES_KEY_PROPERTIES);
                    }

                    pFormObject.SetResourceDictionary(pResources);
                }
                //set the "Matrix" key. Important since we want out output to be the crop we did but with a zero offset.
                //if the media box and crop boxes are different, then fix that here.
                Matrix m;
                RectangleF reSetCrop;

                switch (srcPage.Rotate)//so that user allow for rotate edits developers should keep the doc representation visually alinged
                {
                    case 0://portrait
                    default:
                        reSetCrop = new RectangleF(pOffset.X, pOffset.Y, pWidth, pPageHeight);

                        if (pCenterData)
                        {
                            m = new Matrix(1, 0, 0, 1, -pOffset.X - (pWidth / 2), -pOffset.Y - (pPageHeight / 2));
                        }
                        else
                        {
                            m = new Matrix(1, 0, 0, 1, -pOffset.X, -pOffset.Y);
                        }
                        break;
                    case 90://landscape(left)
                        reSetCrop = new RectangleF(pOffset.Y, pOffset.X, pPageHeight, pWidth);

                        if (pCenterData)
                        {
                            m = new Matrix(0, -1, 1, 0, -pOffset.X - (pWidth / 2), (pPageHeight / 2) + pOffset.Y);
                        }
                        else
                        {
                            m = new Matrix(0, -1, 1, 0, -pOffset.X, pPageHeight + pOffset.Y);
                        }
                        break;
                    case 180://upend
                        reSetCrop = new RectangleF(pOffset.X, pOffset.Y, pWidth, pPageHeight);
                        if (pCenterData)
                        {
                            m = new Matrix(-1, 0, 0, -1, (pWidth / 2) + pOffset.X, (pPageHeight / 2) + pOffset.Y);
                        }
                        else
                        {
                            m = new Matrix(-1, 0, 0, -1, pWidth + pOffset.X, pPageHeight + pOffset.Y);
                        }
                        break;
                    case 270://landscape(right)
                        reSetCrop = new RectangleF(pOffset.Y, pOffset.X, pPageHeight, pWidth);

                        if (pCenterData)
                        {
                            m = new Matrix(0, 1, -1, 0, (pWidth / 2) + pOffset.X, -pOffset.Y - (pPageHeight / 2));
                        }
                        else
                        {
                            m = new Matrix(0, 1, -1, 0, pWidth + pOffset.X, -pOffset.Y);
                        }
                        break;
                }
                Matrix transform = m;
                RectangleF temp = reSetCrop;

                if (!pCropped.IsEmpty)//user may have set things like page.crop which should not be cleared because we want to keep the vissual representaion
                {
                    reSetCrop.Intersect(pCropped);
                }
                // A crop whose corner is not at 0,0 is moved to the origin by prefixing a
                // translation. Example: a crop at (100,50) adds "1 0 0 1 -100 -50 cm", and the box
                // is then reset to start at 0,0.
                if (reSetCrop.Location != PointF.Empty)
                {
                    PDFContentBuilder cloneBuilder = new PDFContentBuilder();
                    cloneBuilder.TransformMatrix(1, 0, 0, 1, -reSetCrop.X, -reSetCrop.Y);

                    byte[] ba = builder.ToArray();
                    cloneBuilder.Write(ba, 0, ba.Length);

                    builder = cloneBuilder;

                    reSetCrop.Location = PointF.Empty;
                }

                pFormObject.PDFObject["Matrix"] = PDFArray.FromMatrix(transform);
                pFormObject.PDFObject["BBox"] = (new PDFRectangle(reSetCrop)).PDFArray;

                //write streams to dest doc and update stream xref
                //copy references in the mapping to the dest doc
                Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();
                PDFDictionary newPageXrefContent = pFormObject.PDFObject;
                PDFObject.RecordPageRefx(pSourceDoc, newPageXrefContent, mapping, true);

                List<PDFXRefPtr> newPageXrefs = new List<PDFXRefPtr>(mapping.Keys);

                //rebase fonts to save all text ops that use a font in the page save as this image
                Dictionary<PDFXRefPtr, PDFXRefPtr> remap = new Dictionary<PDFXRefPtr, PDFXRefPtr>();
                foreach (PDFXRefPtr refs in newPageXrefs)
                {
                    PDFDictionary oldvalue = mapping[refs] as PDFDictionary;
                    if (oldvalue != null)
                    {
                        PDFName keyType = oldvalue["Type"] as PDFName;

                        // Fonts are copied through the font catalog so this document reuses its
                        // own copy. Their mapping entries point at that copy and are not
                        // duplicated.
                        if (keyType != null && keyType.Value == RES_KEY_FONT)
                        {
                            PDFXRefPtr local = m_oDoc.FontCatalog.CopyFontToDoc(pSourceDoc, refs);
                            if (local != null)
                            {
                                remap.Add(refs, local);
                                PDFObject.RecordPageRefx(pSourceDoc, refs, mapping);
                            }
                        }
                    }
                }

                // now that we have the content stream already defined, try and unload the page (only stuff left will be the stuff the pages dictionary has xrefs for)
                srcPage.UnloadPage(true);

                HashSet<PDFXRef> alreadyAdded = new HashSet<PDFXRef>();
                //overwrite the new destination references as FormObjects usable by m_oDoc
                foreach (PDFXRefPtr refs in newPageXrefs)
                {

                    PDFXRefPtr local;

                    if (remap.TryGetValue(refs, out local))//remap
                    {
                        mapping[refs] = m_oDoc.GetXref(local);
                        // Remapped fonts are already complete objects in this document, so the
                        // pointer pass below skips them.
                        alreadyAdded.Add(mapping[refs] as PDFXRef);
                    }
                    else
                    {
                        PDFObject RefObj = mapping[refs];

                        // Unresolved references are dropped instead of being written as null
                        // objects.
                        if (RefObj == null)
                        {
                            mapping.Remove(refs);
                            continue;
                        }

                        // The form's own dictionary is added as it is, so pFormObject keeps
                        // working on the object placed in this document.
                        if (newPageXrefContent != RefObj)
                        {
                            //stops an inf loop from occuring where the outer loop catches the oldValue setting off
                            //the stream put below and starting the loop at the beginning, only xrefs with setting already have the
                            //end loaded..
                            RefObj = RefObj.Clone();
                        }
                        PDFXRef modXref = m_oDoc.AddObject(RefObj);
                        mapping[refs] = modXref;
                    }


                }

                PDFObject.RemapPointers(mapping, newPageXrefContent);

                foreach (PDFXRef xref in mapping.Values)
                {
                    if (!alreadyAdded.Contains(xref))
                    {
                        PDFObject newObj = xref.GetObject();
                        PDFObject.RemapPointers(mapping, newObj);
                    }
                }

                if (pCropped.IsEmpty)
                {
                    reSetCrop = pCropped;
                }

                //draw the 3D annotations into the content
                foreach (Annotation anno in srcPage.AnnotationsWithRemote)
                {
                    if (anno is Annotation3D)
                    {
                        // With no crop given, every 3D annotation is drawn. With a crop, only
                        // those that intersect it are drawn.
                        if (!pCropped.IsEmpty && !anno.Rect.IntersectsWith(pCropped))
                        {
                            continue;
                        }

                        FormObject annotFormObj = (anno as Annotation3D).Get3DAnnotationDrawingAppearanceFormObject(m_oDoc, pFormObject);
                        string annotResourceName = pFormObject.GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBA");
                        pFormObject.SetResource(RES_KEY_XOBJECT, annotResourceName, annotFormObj.PDFObject.RefID);

                        //Draw the annotation content
                        PointF topLeft = anno.Location;

                        builder.Push();
                        builder.TransformMatrix(1, 0, 0, 1, topLeft.X, topLeft.Y);
                        builder.Do(annotResourceName);
                        builder.Pop();
                    }
                }
                pFormObject.SetContentStream(builder);

                //Generate the appearance stream
                bool rememberlastRes = m_oDoc.AutoRebuildDisabledWithPropagate;
                try
                {
                    PDFContentCleansePageToForm form = new PDFContentCleansePageToForm(m_oDoc, pFormObject, reSetCrop, pVoucher, temp, Color.Transparent, false, srcPage.UserUnit, pProgressID);
                    if (form.RunProcess(true))
                    {
                        return pFormObject.GetPDFContent();
                    }
                    return null;
                }
                finally
                {
                    m_oDoc.AutoRebuildDisabledWithPropagate = rememberlastRes;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return null;
        }

        /// <summary>
        /// Cleanses the contents of this document with the given options
        /// </summary>
        /// <param name="pOptions">The options for the cleanse</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        internal void CleanseContents(PDFContentCleanseOptions pOptions, int pProgressID)
        {
            foreach (Page page in document_pages)
            {
                // The hyperlink manager's page counter advances once per page in document order,
                // before each page is cleansed.
                pOptions.HyperlinkMgr.CurrentPage += 1;

                page.CleansContent(pOptions, pProgressID);
            }
        }

        /// <summary>
        /// Redacts the content of the document.
        /// </summary>
        /// <param name="pRedactOptions">The options for the redact processing</param>
        /// <param name="pProgressID">ID registerd in PendprogressRelease(int)</param>
        /// <param name="pAllowContentRemove">allow content remove for content sat belneath redactions</param>
        internal void Redact(RedactionOptions pRedactOptions, int pProgressID, bool pAllowContentRemove)
        {
            foreach (Page page in document_pages)
            {
                page.Redact(pRedactOptions, pProgressID, pAllowContentRemove);
            }
        }

        /// <summary>
        /// Melts the markups into their page content containting RichMedia
        /// </summary>
        /// <param name="mmOptions">Melt Markups options</param>
        /// <param name="pProgressID">The progress I.</param>
        /// <param name="pMarkupRenderObj">The markup_render object.</param>
        internal void MeltMarkups(MeltMarkupOptions mmOptions, int pProgressID, bool pAllowRasterize, string pMarkupRenderObj)
        {
            foreach (Page page in document_pages)
            {
                page.MeltMarkups(mmOptions, true, pProgressID, pAllowRasterize, pMarkupRenderObj);
                // Each page is melted in turn, and finalizers and collection are forced in
                // between. This keeps memory from building up across a large document.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// UNs the melts the markups.
        /// </summary>
        /// <param name="pProgressID">The p progress ID.</param>
        internal void UnMeltMarkups(int pProgressID)
        {
            foreach (Page page in document_pages)
            {
                page.UnMeltMarkups(pProgressID, true, null);
            }
        }

        #region certification

        /// <summary>
        /// Gets the document MDP signature dictionary.
        /// </summary>
        /// <value>The document level digital signature dictionary.
        /// A value of null does not mean certification is formatted correctly so we double check</value>
        public DigitalSignature PermsDocMDP
        {
            get
            {

                PDFDictionary Perms = bmc["Perms"] as PDFDictionary;
                if (Perms != null)
                {
                    // A certification entry only resolves when the form is loaded, because the
                    // signature is looked up through the form.
                    PDFXRefPtr dictObj = (Perms["DocMDP"] as PDFXRefPtr);
                    if (dictObj != null && this.acroForm != null)
                    {
                        return this.acroForm.GetDocMDPSignature(dictObj);
                    }
                }

                if (acroForm != null && acroForm.IsSigned)//sanity check
                {
                    // A signed form without a Perms entry falls back to the approval signature.
                    AcroFormFieldSignature sig = m_oDoc.GetApprovalSignature();
                    if (sig != null)
                    {
                        return sig.Signature;
                    }
                    else if (Perms == null)
                    {
                        //repair process
                        this.m_oDoc.TransactionStart("*RepairSigFlags");
                        acroForm.SigFlags ^= AcroForm.SigFlagsEnum.AppendOnly;
                        acroForm.SigFlags ^= AcroForm.SigFlagsEnum.SignaturesExist;
                        acroForm.ValidateSignatures();
                        m_oDoc.TransactionEnd();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the document level signature.
        /// </summary>
        /// <param name="pDocMDPSig">The document level digital signature dictionary.</param>
        internal void SetDocMDPSignature(DigitalSignature pDocMDPSig)
        {
            PDFDictionary Perms = bmc["Perms"] as PDFDictionary;
            if (Perms != null)
            {
                if (Perms.ContainsKey("DocMDP"))
                {
                    // Only one certification signature may exist, so a second one is rejected
                    // instead of replacing the first.
                    throw new ArgumentException("Document Certificate already exist!");
                }
                else
                {
                    m_oDoc.TriggerFieldsRebuild(Perms.PDFXRefPtrRoot);
                }
            }
            else
            {
                m_oDoc.TriggerFieldsRebuild(bmc.PDFXRefPtrRoot);
                Perms = new PDFDictionary();
                bmc["Perms"] = Perms;
            }

            Perms["DocMDP"] = pDocMDPSig.RefID.RefID;
        }

        /// <summary>
        /// Clears the document certification signature.
        /// </summary>
        /// <remarks> [from pdf spec]
        /// This is an optional entry and shall be used only by signature handlers.
        /// Conforming readers shall not recognise or act on this entry.
        /// To facilitate detection of document modifications, a DocMDP transform
        /// parameters dictionary contained within this dictionary tells Acrobat which modifications to
        /// a PDF document model will invalidate the signature */
        /// </remarks>
        internal void ClearDocMDPSignature()
        {
            PDFDictionary Perms = bmc["Perms"] as PDFDictionary;
            if (Perms != null)
            {
                m_oDoc.TriggerFieldsRebuild(Perms.PDFXRefPtrRoot);
                Perms.Remove("DocMDP");
                // An empty Perms dictionary is removed from the catalog as well. The content and
                // annotation block set by certification is then reset.
                if (Perms.Count == 0)
                {
                    m_oDoc.TriggerFieldsRebuild(this.bmc.PDFXRefPtrRoot);
                    bmc.Remove("Perms");
                }
                m_oDoc.DocSecurityFlags.ResetContentAndAnnotationBlock();
            }
        }

        #endregion certification

        #region comparisons

        /// <summary>
        /// Used by the compare tool to filter unrelated catalog info
        /// </summary>
        internal static bool HasComparableInfo(PDFDictionary pMySource, PDFDictionary pReg)
        {
            if (pReg == null || pMySource == null)
            {
                return false;
            }

            PDFDictionary newDiff = pMySource.Diff(pReg);

            // Differences only in AA, Legal or Perms do not change what is drawn, so the compare
            // tool treats such catalogs as comparable.
            return !newDiff.ContainsKey("AA") && !newDiff.ContainsKey("Legal") && !newDiff.ContainsKey("Perms"); //these should not effect the visual diff in any way

        }
        #endregion comparisons

        #region unused members

        /// <summary>
        /// Gets the document levelJavaScript code.
        /// </summary>
        /// <returns>Strings for the document levelJavaScript code.</returns>
        public Dictionary<string, ActionJavaScript> GetDocumentJavaScriptCode()
        {
            if (nameDictionary != null)
            {
                Dictionary<string, PDFObject> scriptsDict = nameDictionary.LookupBulk("JavaScript");
                if (scriptsDict != null)
                {
                    Dictionary<string, ActionJavaScript> actionJS = new Dictionary<string, ActionJavaScript>();
                    foreach (string key in scriptsDict.Keys)
                    {
                        ActionJavaScript each = AAction.ReadAction(m_oDoc, scriptsDict[key]) as ActionJavaScript;
                        if (each != null)
                        {
                            actionJS.Add(key, each);
                        }
                    }
                    return actionJS;
                }
            }
            return null;
        }
        #endregion unused members

        #region focus management

        /// <summary>
        /// Given an annotation, will return the next focusable annotation in the document, scrolling
        /// to the page of that annotation if requested. Returns null if no next focusable annotation available.
        /// </summary>
        public Annotation NextFocusedAnnotation(Page pCurrentPage, Annotation pAnnotation)
        {
            Page curPage = pCurrentPage;
            int origPageIndx = curPage.Index;
            IReadOnlyList<Annotation> annotsList = curPage.Annotations;
            int annotIndex = curPage.IndexOfAnnotation(pAnnotation);
            Annotation nextAnnot = null;

            int newAnnotIndx = annotIndex + 1;
            bool seenPageBefore = true;

            while (nextAnnot == null)
            {
                // Past the last annotation on the page, the search moves forward to the next page
                // that has annotations, wrapping from the last page to the first.
                if (newAnnotIndx >= annotsList.Count)
                {
                    newAnnotIndx = 0;

                    int startIndx = curPage.Index;
                    int newPageIndx = -1;
                    bool foundValidPage = false;

                    // try to find a non-empty page
                    do
                    {
                        newPageIndx = curPage.Index + 1;
                        if (newPageIndx >= document_pages.Count)
                        {
                            newPageIndx = 0;
                        }

                        curPage = document_pages[newPageIndx];
                        annotsList = curPage.Annotations;
                        foundValidPage = annotsList != null && annotsList.Count > 0;
                    }
                    while (!foundValidPage && startIndx != newPageIndx && (seenPageBefore || newPageIndx != origPageIndx));

                    //quit if we've looped back to the starting page
                    if (!foundValidPage || !seenPageBefore && newPageIndx == origPageIndx)
                    {
                        break;
                    }

                    seenPageBefore = false;
                }

                Annotation tempAnnot = annotsList[newAnnotIndx];
                bool isReadOnlyField = false;

                if (tempAnnot is AnnotationWidget)
                {
                    AnnotationWidget widget = tempAnnot as AnnotationWidget;
                    AcroFormField formField = widget.FormField;
                    isReadOnlyField = formField != null ? formField.ReadOnly : false;
                }

                // Annotations that cannot take focus, and widgets of read-only fields, are passed
                // over.
                if (tempAnnot.CanFocus && !isReadOnlyField)
                {
                    nextAnnot = tempAnnot;
                }
                else
                {
                    newAnnotIndx++;
                }
            }

            return nextAnnot;
        }

        /// <summary>
        /// Given an annotation, will return the previous focusable annotation in the document, scrolling
        /// to the page of that annotation if requested. Returns null if no prev focusable annotation available.
        /// </summary>
        public Annotation PrevFocusedAnnotation(Page pCurrentPage, Annotation pAnnotation)
        {
            Page curPage = pCurrentPage;
            int origPageIndx = curPage.Index;
            IReadOnlyList<Annotation> annotsList = curPage.Annotations;
            int annotIndex = curPage.IndexOfAnnotation(pAnnotation);
            Annotation nextAnnot = null;

            int newAnnotIndx = annotIndex - 1;
            bool seenPageBefore = true;

            while (nextAnnot == null)
            {
                // Before the first annotation, the search moves backward to the previous page that
                // has annotations, wrapping from the first page to the last. It starts at that
                // page's last annotation.
                if (newAnnotIndx < 0)
                {
                    int newPageIndx = curPage.Index;
                    int startIndx = -1;
                    bool foundValidPage = false;

                    // try to find a non-empty page
                    do
                    {
                        startIndx = curPage.Index - 1;
                        if (startIndx < 0)
                        {
                            startIndx = document_pages.Count - 1;
                        }

                        curPage = document_pages[startIndx];
                        annotsList = curPage.Annotations;
                        foundValidPage = annotsList != null && annotsList.Count > 0;
                    }
                    while (!foundValidPage && newPageIndx != startIndx && (seenPageBefore || startIndx != origPageIndx));

                    if (!foundValidPage)
                    {
                        break;
                    }

                    newAnnotIndx = annotsList.Count - 1;

                    //quit if we've looped back to the starting page
                    if (!seenPageBefore && startIndx == origPageIndx)
                    {
                        break;
                    }

                    seenPageBefore = false;
                }


                Annotation tempAnnot = annotsList[newAnnotIndx];
                bool isReadOnlyField = false;

                if (tempAnnot is AnnotationWidget)
                {
                    AnnotationWidget widget = tempAnnot as AnnotationWidget;
                    AcroFormField formField = widget.FormField;
                    isReadOnlyField = formField != null ? formField.ReadOnly : false;
                }

                if (tempAnnot.CanFocus && !isReadOnlyField)
                {
                    nextAnnot = tempAnnot;
                }
                else
                {
                    newAnnotIndx--;
                }
            }

            return nextAnnot;
        }
        #endregion focus management

        #region BSI Column
        /// <summary>
        /// Copies the Annotation Columns and Status of the given document into this document.
        /// </summary>
        /// <param name="pSourceDoc">The source document.</param>
        internal void copyAnnotationColumnsToDoc(Document pSourceDoc)
        {
            var srcColumns = pSourceDoc.DocCatalog.BSIColumns;
            if (srcColumns != null)
            {
                // Columns and status are merged into this document's dictionaries, which are
                // created if missing.
                var cols = this.CreateBSIColumns();
                cols.LoadFromExisting(srcColumns);
            }

            var srcStatus = pSourceDoc.DocCatalog.BSIStatus;
            if (srcStatus != null)
            {
                var status = this.CreateBSIStatus();
                status.LoadFromExisting(srcStatus);
            }

        }
        #endregion

        #region XMP MetaData

        /// <summary>
        /// Write out the given XMP MetaData RDF to the document
        /// </summary>
        /// <param name="pRDF">The XMP MetaData RDF</param>
        internal void WriteXMPMetaData(string pRDF)
        {
            bool inTrans = false;

            try
            {
                m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);
                inTrans = true;

                // An empty RDF string removes the Metadata entry. The stream object itself stays
                // in the xref.
                if (String.IsNullOrEmpty(pRDF))
                {
                    if (bmc.Contains("Metadata"))
                    {
                        m_oDoc.TriggerFieldsRebuild(bmc.PDFXRefPtrRoot);
                        bmc.Remove("Metadata");
                    }
                    metadata_ptr = null;
                }
                else
                {

                    byte[] rdfbytes = Encoding.UTF8.GetBytes(pRDF);

                    // Existing metadata is rewritten in place, so other references to that stream
                    // stay valid. Otherwise a new stream is created and linked from the catalog.
                    if (this.metadata_ptr != null)
                    {
                        m_oDoc.TriggerFieldsRebuild(metadata_ptr);
                        PDFStream MetaData = m_oDoc.ResolveXRefTopObject(metadata_ptr) as PDFStream;
                        MetaData.SetData(rdfbytes);
                        MetaData["Subtype"] = new PDFName("XML", false);
                        MetaData["Type"] = new PDFName("Metadata", false);
                    }
                    else
                    {
                        PDFStream XMPstream = new PDFStream(new PDFBlock(rdfbytes));
                        XMPstream.Add("Subtype", "XML");
                        XMPstream.Add("Type", "Metadata");
                        metadata_ptr = m_oDoc.AddObject(XMPstream).GetXRefPtr();
                        m_oDoc.TriggerFieldsRebuild(bmc.PDFXRefPtrRoot);
                        bmc["Metadata"] = metadata_ptr;
                    }
                }
                m_oDoc.TransactionEnd();
            }
            catch (Exception e)
            {
                if (inTrans)
                {
                    m_oDoc.TransactionCancel(true);
                }
                PDFUtil.Report.Err(e);
            }
        }
        #endregion XMP MetaData

        /// <summary>
        /// Handles adding in the information about PDFA output version.
        /// http://www.color.org/chardata/rgb/srgb.xalter
        /// http://www.adobe.com/digitalimag/pdf/sRGB_IEC61966-2.1.zip
        /// </summary>
        internal void SetPDFAOuputIntentsDict()
        {
            // Builds a single output intent carrying an embedded ICC profile with 3 components,
            // replacing any existing OutputIntents array.
            PDFDictionary outputintents = new PDFDictionary();
            outputintents.Add("Type", new PDFName("OutputIntent", false));
            outputintents.Add("S", new PDFName("GTS_PDFA1", false));
            outputintents.Add("OutputCondition", string.Empty);
            outputintents.Add("OutputConditionIdentifier", "Custom");
            outputintents.Add("RegistryName", "http://www.color.org");
            outputintents.Add("Info", "sRGB IEC61966-2.1");

            //embedded icc profile
            Stream workStrem = PDFUtil.LoadEmbeddedZipResource("DradeZa.ArchiveFormats.PDFAColorProfiles.rgbProfile.zip");

            PDFStream colorProfile = new PDFStream();
            colorProfile.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            colorProfile.Add("N", 3);
            colorProfile.Compress(this.m_oDoc, workStrem);
            workStrem.Dispose();
            PDFXRef colorxref = this.m_oDoc.AddObject(colorProfile);

            outputintents.Add("DestOutputProfile", colorxref.GetXRefPtr());

            PDFArray newArray = new PDFArray();
            newArray.Add(outputintents);

            this.m_oDoc.TriggerFieldsRebuild(this.bmc.RefID);

            this.bmc["OutputIntents"] = newArray;

            //loop through the pages
            foreach (Page page in this.Pages)
            {
                page.BuildEmptyResources();
            }
        }

        /// <summary>
        /// Used to determine which pages to export starting at the selected page index. The variable byteSizeLimit represents the overall file size in bytes with atleast one page being returned.
        /// </summary>
        /// <param name="pSourcePages">The source page indexes.</param>
        /// <param name="pByteSizeLimit">The total bytes allowed into while processing pages. Atleast one page should be returned.</param>
        /// <returns></returns>
        public List<int> GetPageListLimitedByByteSize(List<int> pSourcePages, float pByteSizeLimit)
        {
            List<int> ret = new List<int>();

            //estimated pdf skeleton beginings is about 128bytes.
            long totalByteSize = 128;
            long pageBytesSize = 0;
            Dictionary<PDFXRefPtr, PDFObject> mapping = new Dictionary<PDFXRefPtr, PDFObject>();

            // The loop stops once the running estimate reaches the limit. Out-of-range indexes are
            // skipped.
            for (Int32 inspect = 0; inspect < pSourcePages.Count && totalByteSize + pageBytesSize < pByteSizeLimit; inspect++)
            {
                if (pSourcePages[inspect] >= 0 && pSourcePages[inspect] < this.Pages.Count)
                {
                    pageBytesSize = 0;

                    Page pInsert = this.Pages[pSourcePages[inspect]];
                    totalByteSize += pInsert.GetRawPageDictionary().GetSize();

                    // The mapping accumulates across pages, so objects shared with earlier pages
                    // are not recorded again. The whole mapping is re-summed on each page.
                    PDFObject.RecordPageRefx(m_oDoc, pInsert.GetRawPageDictionary(), mapping, true);
                    foreach (PDFObject item in mapping.Values)
                    {
                        if (item != null)
                        {
                            // Each object adds its size plus 20 bytes, and every entry adds
                            // another 20 bytes, as an estimate of cross-reference and wrapper
                            // overhead.
                            pageBytesSize += item.GetSize() + 20;
                        }
                        pageBytesSize += 20;
                    }

                    // The first valid page is always accepted, even if it alone exceeds the limit,
                    // so the result is never empty when a valid index exists.
                    if (totalByteSize + pageBytesSize < pByteSizeLimit || ret.Count == 0)
                    {
                        ret.Add(pSourcePages[inspect]);
                    }
                }
            }

            return ret;
        }
    }
}
