using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.Forms.XFA;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.RDF;
using Mirilix.Core.Utilities.RDF;
using DradeZa.Util;
using DradeZa.Actions;
using DradeZa.Outlines;
using DradeZa.Sequences;
using DradeZa.Columns;
using DradeZa.OptionalContent;
using DradeZa.Flags;
using DradeZa.JavaScript;
using DradeZa.Fonts.Cache;

using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Core.Brand;
using System.Threading;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;

namespace DradeZa
    {
    /// <summary>
    /// The class representing a PDF document's catalog. This class contains pages and other items shared by the
    /// entire document. Every document has one of these instances attached to it.
    /// </summary>
    public class DocCatalog : DocObject, IDisposable
        {
        internal const string KEY_TYPE = "Type";
        private const string KEY_VERSION = "Version";
        private const string KEY_PAGES = "Pages";
        private const string KEY_PAGELABELS = "PageLabels";
        private const string KEY_NAMES = "Names";
        private const string KEY_DESTS = "Dests";
        private const string KEY_VIEWERPREFENCES = "ViewerPrefences";
        private const string KEY_PAGELAYOUT = "PageLayout";
        private const string KEY_PAGEMODE = "PageMode";
        private const string KEY_OUTLINES = "Outlines";
        private const string KEY_BSIFLAGS = "BSIFlags";
        private const string KEY_THREADS = "Threads";
        private const string KEY_OPENACTION = "OpenAction";
        private const string KEY_AA = "AA";
        private const string KEY_URI = "URI";
        internal const string KEY_ACROFORM = "AcroForm";
        internal const string KEY_METADATA = "Metadata";
        private const string KEY_STRUCTTREEROOT = "StructTreeRoot";
        private const string KEY_MARKINFO = "MarkInfo";
        private const string KEY_LANG = "Lang";
        private const string KEY_SPIDERINFO = "SpiderInfo";
        private const string KEY_OUTPUTINTENTS = "OutputIntents";
        private const string KEY_PIECEINFO = "PieceInfo";
        private const string KEY_OCPROPERTIES = "OCProperties";
        private const string KEY_PERMS = "Perms";
        private const string KEY_LEGAL = "Legal";
        private const string KEY_NEEDSRENDERING = "NeedsRendering";
        private const string KEY_PERMS_DOCMDP = "DocMDP";
        private const string KEY_PERMS_UR = "UR";
        private const string KEY_PERMS_UR3 = "UR3";
        private const string KEY_COLLECTION = "Collection";
        private const string KEY_COLLECTION_TYPE = "Type";
        private const string KEY_COLLECTION_SCHEMA = "Schema";

        private const string KEY_COLLECTION_D = "D";
        private const string KEY_COLLECTION_VIEW = "View";
        private const string KEY_COLLECTION_SORT = "Sort";

        private const string KEY_BSIANNOTCOLUMNS = "BSIAnnotColumns";
        private const string KEY_BSISEQUENCES = "BSISequences";
        private const string KEY_BSIACTIONS = "BSIActions";
        private const string KEY_BSISTATUS = "BSIStatus";

        internal const string TYPE_CATALOG = "Catalog";

        //PDF Items
        private Pages m_oPages;
        private Outline m_oOutline;
        private BSIFlags m_oFlags;
        private BSIColumns m_oColumns;
        private BSISequences m_oSequences;
        private BSIActions m_oActions;
        private BSIStatus m_oStatus;
        private OCProperties m_oOCProperties;
        private AcroForm m_oAcroForm;
        private NameDictionary m_oNameDictionary;
        private PDFDictionary m_oDestDictionary;
        private PDFLabelTree m_oNumberTree;

        private float m_fVersion;

        private PDFXRefPtr m_oMetadata;
        private string m_sBaseURI;

        private PageLayoutEnum m_ePageLayout;
        private PageModeEnum m_ePageMode;
        private List<FileAttachment> m_oDocFileAttachments;
        private Dictionary<string, FormObject> m_oDocAppearanceStreams;
        private TriggerDocument m_oTriggerDocument;

        private bool m_bIsPackage;
        private PackageFolder m_oPackageFolderRoot;

        private string m_sPDFArchiveFormat;
        private bool m_bPDFAchiveLocked;

        private int m_addedPages;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocCatalog" /> class.
        /// </summary>
        /// <param name="pDoc">The document that this catalog belongs to.</param>
        internal DocCatalog(Document pDoc)
            : base(pDoc, new PDFDictionary())
            {
            // A new catalog starts at version 1.4 with no layout and UseNone mode. Every optional
            // part stays null until it is created.
            m_oDict[KEY_TYPE] = new PDFName(TYPE_CATALOG, false);
            m_oTriggerDocument = null;
            m_oOutline = null;
            m_oColumns = null;
            m_oSequences = null;
            m_oActions = null;
            m_oStatus = null;
            m_oOCProperties = null;
            m_oAcroForm = null;
            m_oNameDictionary = null;
            m_oDestDictionary = null;
            m_oNumberTree = null;
            m_oMetadata = null;
            m_sBaseURI = null;
            m_oDocFileAttachments = null;
            m_oDocAppearanceStreams = null;
            m_fVersion = 1.4F;
            m_ePageLayout = PageLayoutEnum.None;
            m_ePageMode = PageModeEnum.UseNone;
            m_bIsPackage = false;
            m_bPDFAchiveLocked = false;
            m_oPackageFolderRoot = null;
            }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocCatalog" /> class.
        /// </summary>
        /// <param name="pDoc">The document that this catalog belongs to.</param>
        /// <param name="pDict">The PDF dictionary to use.</param>
        internal DocCatalog(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
            {
            // A catalog loaded from a file is never stored in a compressed object stream.
            m_oDoc.GetXRef(pDict.PDFXRefPtr).AllowCompression = false;
            m_oTriggerDocument = null;
            m_oOutline = null;
            m_oColumns = null;

            m_oOCProperties = null;
            m_oAcroForm = null;
            m_oNameDictionary = null;
            m_oDestDictionary = null;
            m_oNumberTree = null;
            m_oMetadata = null;

            m_oDocFileAttachments = null;
            m_oDocAppearanceStreams = null;
            m_fVersion = 1.4F;
            m_ePageLayout = PageLayoutEnum.None;
            m_ePageMode = PageModeEnum.UseNone;
            m_bIsPackage = false;
            m_bPDFAchiveLocked = false;
            m_oPackageFolderRoot = null;
            }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
            {
            // Only the page tree is disposed here.
            if (m_oPages != null)
                {
                m_oPages.Dispose();
                }
            }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="pTrailer">The trailer to tie to the new DocCatalog.</param>
        /// <param name="pAddBlankPage">Whether or not to add a blank page to the new document.</param>
        /// <param name="pIsPackage">Flags that this DocCatalog represents a package</param>
        internal void CreateNew(Trailer pTrailer, bool pAddBlankPage, bool pIsPackage)
            {
            //Add the doc catalog
            m_oDoc.Add(m_oDict, false);

            //Add the new trailer
            pTrailer.Root = this.PDFXRefPtr;

            //Create the Page Tree
            m_oPages = new Pages();
            // The page tree must exist before pages are added below.
            m_oPages.Initialize(this);

            //Add the pages to the catalog
            m_oDict[KEY_PAGES] = m_oPages.PDFPagesRoot.PDFXRefPtr;

            // A package always gets a blank first page, even when pAddBlankPage is false, because
            // the cover content is drawn onto it.
            if (pIsPackage)
                {
                // Add a blank page and the package information
                Page oNewPage = Page.CreateBlankPage(m_oDoc, m_oPages.PDFPagesRoot, 612, 792, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                SetupPackageData();
                }
            else if (pAddBlankPage)
                {
                //Add a blank page
                Page oNewPage = Page.CreateBlankPage(m_oDoc, m_oPages.PDFPagesRoot, 612, 792, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                }

            //Create the open action
            m_oTriggerDocument = new TriggerDocument(m_oDoc, m_oDict[KEY_AA], m_oDict[KEY_OPENACTION]);
            }

        /// <summary>
        /// Loads all the items for this DocCatalog.
        /// </summary>
        /// <param name="pCancellationToken">Cancellation token for AcroForm build</param>
        public void LoadData(CancellationToken pCancellationToken = default(CancellationToken))
            {
            PDFObject oType = null;

            m_oDict.GetKeys();

            oType = m_oDict[KEY_TYPE];
            // A Type other than Catalog rejects the document. A missing Type is accepted.
            if ((oType != null) && (((PDFName)oType).Value != TYPE_CATALOG))
                {
                throw new ArgumentException(Properties.Resources.ErrMsgCatalogTypeError);
                }

            oType = m_oDict[KEY_VERSION];
            if (oType != null)
                {
                // A Version that does not parse is ignored, and the default of 1.4 stays.
                try
                    {
                    m_fVersion = float.Parse(((PDFName)oType).Value, PDFUtil.NFI);
                    m_oDoc.SetVersion(m_fVersion);
                    }
                catch
                    {
                    }
                }

            oType = m_oDoc.GetXRefItem(m_oDict[KEY_NAMES]);
            if (oType != null)
                {
                try
                    {
                    m_oNameDictionary = new NameDictionary(m_oDoc, oType);
                    }
                catch (Exception ex)
                    {
                    PDFUtil.Report.Err(ex);
                    m_oNameDictionary = null;
                    }
                }

            try
                {
                oType = m_oDict[KEY_DESTS];
                if (oType != null)
                    {
                    m_oDestDictionary = m_oDoc.GetXRefItem(oType) as PDFDictionary;
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                }

            try
                {
                oType = m_oDict[KEY_PAGELABELS];
                if (oType != null)
                    {
                    m_oNumberTree = new PDFLabelTree(m_oDoc, oType);
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                }

            // m_oMetadata must be set before CheckArchiveFormat, which reads through it.
            oType = m_oDict[KEY_METADATA];
            if (oType != null)
                {
                m_oMetadata = oType as PDFXRefPtr;

                CheckArchiveFormat();
                }

            SetPageLayout(m_oDict[KEY_PAGELAYOUT]);
            SetPageMode(m_oDict[KEY_PAGEMODE]);

            oType = m_oDoc.GetXRefItem(m_oDict[KEY_URI]);
            if (oType != null)
                {
                PDFDictionary oUriDict = oType as PDFDictionary;
                if (oUriDict != null)
                    {
                    PDFString oBase = oUriDict["Base"] as PDFString;
                    if (null != oBase)
                        {
                        m_sBaseURI = Uri.UnescapeDataString(oBase.Value);
                        }
                    }
                }

            // The trigger document is built from AA and OpenAction as found. A missing key yields
            // no action of that kind.
            m_oTriggerDocument = new TriggerDocument(m_oDoc, m_oDict[KEY_AA], m_oDict[KEY_OPENACTION]);

            // Broken output intents are cleaned up during load, which may start and end a
            // transaction.
            ValidateOutputIntentStructure();

            oType = m_oDict[KEY_OUTLINES];
            if (oType != null)
                {
                PDFDictionary oOutlineDict = m_oDoc.GetXRefItem(oType) as PDFDictionary;
                if (oOutlineDict != null)
                    {
                    m_oOutline = new Outline(m_oDoc, oOutlineDict);
                    }
                }

            oType = m_oDict[KEY_BSIFLAGS];
            if (oType != null)
                {
                PDFArray oFlagsArray = m_oDoc.GetXRefItem(oType) as PDFArray;
                if (oFlagsArray != null)
                    {
                    m_oFlags = new BSIFlags(m_oDoc, oFlagsArray);
                    }
                }

            oType = m_oDict[KEY_OCPROPERTIES];
            if (oType != null)
                {
                PDFDictionary oOCPropDict = m_oDoc.GetXRefItem(oType) as PDFDictionary;
                if (oOCPropDict != null)
                    {
                    m_oOCProperties = new OCProperties(m_oDoc, oOCPropDict);
                    }
                }

            // All custom developer keys must be within a try/catch block
            //  because although PDF writing assigns an address to the key, not the value,
            //  the value is required for Indirect objects.
            // Native code still needs the XRef pointer adress
            try
                {
                oType = m_oDict[KEY_BSIANNOTCOLUMNS];
                if ((oType != null) && (oType is PDFXRefPtr))
                    {
                    m_oColumns = new BSIColumns(m_oDoc, oType as PDFXRefPtr);
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                m_oColumns = null;
                }

            try
                {
                oType = m_oDict[KEY_BSISEQUENCES];
                if ((oType != null) && (oType is PDFXRefPtr))
                    {
                    m_oSequences = new BSISequences(m_oDoc, oType as PDFXRefPtr);
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                m_oSequences = null;
                }

            // BSIActions and BSIStatus are not guarded, so an exception from either ends the load.
            oType = m_oDict[KEY_BSIACTIONS];
            if ((oType != null) && (oType is PDFXRefPtr))
                {
                m_oActions = new BSIActions(m_oDoc, oType as PDFXRefPtr);
                }

            oType = m_oDict[KEY_BSISTATUS];
            if ((oType != null) && (oType is PDFXRefPtr))
                {
                m_oStatus = new BSIStatus(m_oDoc, oType as PDFXRefPtr);
                }

            // check for package
            if (m_oDoc.GetXRefItem(m_oDict[KEY_COLLECTION]) is PDFDictionary)
                {
                m_bIsPackage = true;
                m_oPackageFolderRoot = PackageFolder.CreateRoot(m_oDoc, m_oDoc.GetXRefItem(m_oDict[KEY_COLLECTION]) as PDFDictionary);
                }

            // The pages are built before OCProperties is parsed and before the form is set up,
            // because form setup may delete pages.
            RebuildPages();
            if (m_oOCProperties != null)
                {
                m_oOCProperties.Parse();
                }

            //setup AcroForm/XFAForm
            RebuildCheckAcroForm(this.Document.Documents.IsPreviewDocs, pCancellationToken);
            }

        /// <summary>
        /// Validates the output intent (will remove any corrupt values because it causes issues).
        /// </summary>
        private void ValidateOutputIntentStructure()
            {
            if (m_oDict.ContainsKey(KEY_OUTPUTINTENTS))
                {
                bool bModified = false;

                PDFObject oOutputIntentsObj = m_oDoc.GetXRefItem(m_oDict[KEY_OUTPUTINTENTS]);

                if (oOutputIntentsObj is PDFArray)
                    {
                    try
                        {
                        PDFArray oOutputIntentsArray = (PDFArray)oOutputIntentsObj;

                        // loop through the output intents remove any PDFNull objects
                        foreach (PDFObject oOutIntent in new List<PDFObject>(oOutputIntentsArray))
                            {
                            PDFObject oDeRef = m_oDoc.GetXRefItem(oOutIntent);
                            if (oDeRef == null || oDeRef is PDFNull)
                                {
                                // The transaction and the edit on the array start at the first bad
                                // entry only, so a clean array causes no edit.
                                if (!bModified)
                                    {
                                    // start transaction of the edit of the output intent array
                                    bModified = true;
                                    m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);
                                    m_oDoc.Edit(oOutputIntentsArray);
                                    }
                                oOutputIntentsArray.Remove(oOutIntent);
                                }
                            }

                        // An empty array, whether empty on load or after removals, removes the key
                        // from the catalog.
                        if (oOutputIntentsArray.Length == 0)
                            {
                            if (!bModified)
                                {
                                // since we don't have a cached list, need to start transaction
                                m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);
                                bModified = true;
                                }

                            // no intents left, remove from the DocCatalog
                            m_oDoc.Edit(m_oDict);
                            m_oDict.Remove(KEY_OUTPUTINTENTS);
                            }

                        // The transaction is closed only if one was opened. On error an opened one
                        // is cancelled, undoing any removals.
                        if (bModified)
                            m_oDoc.TransactionEnd();
                        }
                    catch (Exception ex)
                        {
                        PDFUtil.Report.Err(ex);
                        if (bModified)
                            m_oDoc.TransactionCancel(true);
                        }
                    }
                }
            }

        #region Page Label Operations

        /// <summary>
        /// Copies the specified Page Labels to this document.
        /// </summary>
        /// <param name="pSourceDoc">The source document.</param>
        internal void CopyPageLabels(Document pSourceDoc)
            {
            PDFObject oPageLabels = pSourceDoc.DocCatalog.m_oDict[KEY_PAGELABELS];
            if (oPageLabels != null)
                {
                oPageLabels = oPageLabels.Clone();

                Dictionary<PDFXRefPtr, PDFObject> htObj = new Dictionary<PDFXRefPtr, PDFObject>();
                PDFObject.GetPtrBasedObjects(pSourceDoc, oPageLabels, htObj, false);
                // Every referenced object is added first and remapped only afterwards. A pointer
                // to an object not yet added would otherwise stay aimed at the source document.
                foreach (PDFXRefPtr oXRefPtr in new List<PDFXRefPtr>(htObj.Keys))
                    {
                    PDFObject objToAdd = htObj[oXRefPtr];
                    if (objToAdd != null)
                        {
                        objToAdd = objToAdd.Clone();
                        }
                    else
                        {
                        // A missing referenced object is added as a PDF null so its pointer still
                        // has a target after remapping.
                        objToAdd = PDFNull.PDF_NULL;
                        }

                    PDFXRef oNewRef = m_oDoc.Add(objToAdd);
                    htObj[oXRefPtr] = oNewRef;
                    }

                // Now we remap the pointers
                foreach (PDFObject oPDF in htObj.Values)
                    {
                    PDFObject oTemp = ((PDFXRef)oPDF).GetObject();
                    PDFObject.RemapPointers(htObj, oTemp);
                    }

                PDFObject.RemapPointers(htObj, oPageLabels);

                // If the label tree is itself indirect, the catalog points at its new copy. A
                // direct tree is stored inline.
                PDFXRefPtr oXRef = oPageLabels.PDFXRefPtr;
                if (oXRef != null)
                    {
                    PDFObject oTemp;
                    if (htObj.TryGetValue(oXRef, out oTemp))
                        {
                        PDFXRef oNewXRef = oTemp as PDFXRef;
                        if (oNewXRef != null)
                            {
                            m_oDict[KEY_PAGELABELS] = oNewXRef.GetXRefPtr();
                            }
                        }
                    }
                else
                    {
                    m_oDict[KEY_PAGELABELS] = oPageLabels;
                    }

                // A label tree that fails to load is reported, and the catalog key set above is
                // kept.
                try
                    {
                    m_oNumberTree = new PDFLabelTree(m_oDoc, m_oDict[KEY_PAGELABELS]);
                    }
                catch (Exception ex)
                    {
                    PDFUtil.Report.Err(ex);
                    }
                }
            }

        #endregion Page Label Operations

        #region Archive Operations

        /// <summary>
        /// Gets the PDF archive format.
        /// </summary>
        /// <value>The PDF archive format.</value>
        public string PDFArchiveFormat
            {
            get { return m_sPDFArchiveFormat; }
            }

        /// <summary>
        /// Gets a value indicating whether [PDF archive format is locked].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [PDF archive format is locked]; otherwise, <c>false</c>.
        /// </value>
        public bool PDFArchiveFormatIsLocked
            {
            get { return m_bPDFAchiveLocked; }
            internal set { m_bPDFAchiveLocked = value; }
            }

        /// <summary>
        /// Checks the archive format, looking at the Metadata and setting it whether it is set or not in the document
        /// </summary>
        private void CheckArchiveFormat()
            {
            try
                {
                // The format is reset first, so a failed read leaves it null and unlocked.
                m_sPDFArchiveFormat = null;
                m_bPDFAchiveLocked = false;

                RDFDocument oXMLDoc;
                string sPart;
                string sConformance;

                // The format is reported only when pdfaid:part exists. Part 1 and conformance B
                // give PDF/A-1B. With no conformance, the result is PDF/A- followed by the part
                // alone.
                if (TryLoadPDFAMetadata(out oXMLDoc, out sPart, out sConformance))
                    {
                    m_sPDFArchiveFormat = "PDF/A-" + sPart + sConformance;
                    // Set the corect document security type
                    if (APreferences.Keg.PDFALockReadonly)
                        {
                        m_oDoc.DocSecurityFlags.ForcePDFALock();
                        m_bPDFAchiveLocked = true;
                        }
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.ErrSilent(ex);
                }
            }

        /// <summary>
        /// Tries the load pdfa metadata.
        /// </summary>
        /// <param name="pDocument">The p document.</param>
        /// <param name="pPart">The p part.</param>
        /// <param name="pConformance">The p conformance.</param>
        /// <returns></returns>
        private bool TryLoadPDFAMetadata(out RDFDocument pDocument, out string pPart, out string pConformance)
            {
            pDocument = null;
            pPart = null;
            pConformance = null;

            if (m_oMetadata != null)
                {
                PDFStream oMetaStream = m_oDoc.GetXRefItem(m_oMetadata) as PDFStream;
                if (oMetaStream != null)
                    {
                    string sXmlData = System.Text.Encoding.UTF8.GetString(PDFUtil.StreamToBuffer(oMetaStream.DeCompress(m_oDoc)));
                    if (!string.IsNullOrEmpty(sXmlData))
                        {
                        RDFReader oReader = new RDFReader(sXmlData);
                        pDocument = oReader.ParseDom();

                        RDFNode oPart = pDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/pdfaid:part");
                        RDFNode oConf = pDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/pdfaid:conformance");
                        // Conformance is optional, while part is required for a true result.
                        if (oPart != null)
                            {
                            pPart = oPart.Text;

                            if (oConf != null)
                                {
                                pConformance = oConf.Text;
                                }

                            return true;
                            }
                        }
                    }
                }

            return false;
            }

        #endregion Archive Operations

        /// <summary>
        /// Closes the DocCatalog and cancels any ongoing AcroForm validation
        /// </summary>
        internal void Close()
            {
            if (m_oAcroForm != null)
                {
                m_oAcroForm.CancelValidation();
                }
            }

        #region Package Operations

        /// <summary>
        ///Flags whether or not this DocCatalog represents a package
        /// </summary>
        internal bool IsPackage
            {
            get { return m_bIsPackage; }
            }

        /// <summary>
        /// Retrieves the root folder of the package (if this DocCatalog represents a package)
        /// </summary>
        public PackageFolder PackageFolderRoot
            {
            get { return m_oPackageFolderRoot; }
            }

        /// <summary>
        /// Sets up the default package data for the internal struct.
        /// </summary>
        private void SetupPackageData()
            {
            try
                {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                PDFDictionary oCollection = new PDFDictionary();
                oCollection[KEY_COLLECTION_TYPE] = new PDFName(KEY_COLLECTION, false);
                oCollection[KEY_COLLECTION_VIEW] = new PDFName(KEY_COLLECTION_D, false);
                // The D entry is set to an empty string here. PackageSetCoverSheet later replaces
                // it with an attachment name.
                oCollection[KEY_COLLECTION_D] = new PDFString(string.Empty, PDFStringEncodeEnum.HEX_NONASCII);
                m_oDict[KEY_COLLECTION] = oCollection;

                m_bIsPackage = true;
                m_oPackageFolderRoot = PackageFolder.CreateRoot(m_oDoc, oCollection);

                // Instantiate a new Mirilix logo.
                Page oFirstPage = Pages[0];
                if (oFirstPage != null)
                    {
                    // 6 times 102 is 612, the page width. The logo square spans x 0 to 612 and y
                    // 180 to 792, which is the top of the 792-point page.
                    int iSizeFactor = 102;
                    PDFContentBuilder oContentBuilder = new PDFContentBuilder();
                    oContentBuilder.SetFillRGB(178f / 255f, 206f / 255f, 231f / 255f);
                    oContentBuilder.MoveTo(0f, 6f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(0f, 180f);
                    oContentBuilder.LineTo(6f * iSizeFactor, 180f);
                    oContentBuilder.LineTo(6f * iSizeFactor, 6f * iSizeFactor + 180f);
                    // The outer shape is traced with a notch from x 204 to 510, leaving an open
                    // frame. The second path is a 204-point square at (204, 384).
                    oContentBuilder.LineTo(2f * iSizeFactor, 6f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(2f * iSizeFactor, 5f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(5f * iSizeFactor, 5f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(5f * iSizeFactor, iSizeFactor + 180f);
                    oContentBuilder.LineTo(iSizeFactor, iSizeFactor + 180f);
                    oContentBuilder.LineTo(iSizeFactor, 6f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(0f, 6f * iSizeFactor + 180f);
                    oContentBuilder.Fill();
                    oContentBuilder.MoveTo(2f * iSizeFactor, 2f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(4f * iSizeFactor, 2f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(4f * iSizeFactor, 4f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(2f * iSizeFactor, 4f * iSizeFactor + 180f);
                    oContentBuilder.LineTo(2f * iSizeFactor, 2f * iSizeFactor + 180f);
                    oContentBuilder.Fill();

                    // Add the text to the page.
                    Fonts.Cache.FontItem.AFontItem oStdFont = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica"];
                    string sResourceName = Pages[0].EmbedFont(oStdFont).ResourceName;
                    oContentBuilder.BeginText();
                    oContentBuilder.SetFillRGB(51f / 255f, 51f / 255f, 51f / 255f);
                    oContentBuilder.SetTextFont(sResourceName, 12f);
                    // The text block starts at (364, 149), and each following line moves down 13.8
                    // points.
                    oContentBuilder.TextStartLine(364f, 149f);
                    oContentBuilder.TextShow("This is a PDF package created by");
                    oContentBuilder.TextStartLine(0, -13.8f);
                    oContentBuilder.TextShow("Mirilix Revu and may contain");
                    oContentBuilder.TextStartLine(0, -13.8f);
                    oContentBuilder.TextShow("both PDF and non-PDF files. In order to");
                    oContentBuilder.TextStartLine(0, -13.8f);
                    oContentBuilder.TextShow("fully utilize the PDF package interface");
                    oContentBuilder.TextStartLine(0, -13.8f);
                    oContentBuilder.TextShow("for accessing files, download and install");
                    oContentBuilder.TextStartLine(0, -13.8f);
                    oContentBuilder.TextShow("Mirilix Revu.");

                    // Add the 'click here' link using bold font.
                    oStdFont = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-Bold"];
                    sResourceName = Pages[0].EmbedFont(oStdFont).ResourceName;
                    oContentBuilder.SetTextFont(sResourceName, 12f);
                    oContentBuilder.SetFillRGB(103f / 255f, 153f / 255f, 200f / 255f);
                    // The link line drops 27.6 points, which is twice the line spacing.
                    oContentBuilder.TextStartLine(0, -27.6f);
                    oContentBuilder.TextShow("Download now");
                    oContentBuilder.EndText();

                    // Set the content of the page.
                    oFirstPage.SetContentStream(oContentBuilder);

                    // Create an anchor for the hyper link.
                    AnnotationHyperlink oAnnot = Annotation.CreateAnnotation(m_oDoc, oFirstPage, AnnotationTypeEnu.Link) as AnnotationHyperlink;
                    // The link rectangle at (364, 49), 88 by 16 points, is the area that responds
                    // to a click.
                    oAnnot.RectangleF = new BBRectangleF(364f, 49f, 88f, 16f);
                    ActionURI oActionURI = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.URI) as ActionURI;
                    oActionURI.Edit(Mirilix.Core.Localization.CoreLoc.Regional.URLProductUpdates);
                    oAnnot.ActionClick = oActionURI;
                    oAnnot.Rebuild();

                    // Append the annotation to the page.
                    oFirstPage.Annotations.Add(oAnnot);
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                }
            }

        /// <summary>
        /// Sets the cover sheet (title) for the package.
        /// </summary>
        /// <param name="pFileAttachment">The attachment to set as the cover sheet.</param>
        private void PackageSetCoverSheet(FileAttachment pFileAttachment)
            {
            try
                {
                PDFObject oCollection = m_oDict[KEY_COLLECTION];
                if (oCollection != null)
                    {
                    PDFDictionary oDict = m_oDoc.GetXRefItem(oCollection) as PDFDictionary;
                    if (oDict != null)
                        {
                        m_oDoc.Edit(oDict.PDFXRefPtrRoot);
                        // D holds the attachment name encoded as a PDF text string.
                        oDict[KEY_COLLECTION_D] = new PDFTextString(pFileAttachment.Name).Encode();
                        }
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                }
            }

        #endregion Package Operations

        /// <summary>
        /// Gets the Name Dictionary.
        /// </summary>
        /// <value>The Name Dictionary.</value>
        internal NameDictionary NameDictionary
            {
            get
                {
                return m_oNameDictionary;
                }
            }

        /// <summary>
        /// Searches the Name Dictionary for an item
        /// </summary>
        /// <param name="pKey">The key to search for.</param>
        /// <param name="pName">The unique string (key).</param>
        /// <returns></returns>
        internal PDFObject NameDictionaryLookup(string pKey, string pName)
            {
            if (m_oNameDictionary != null)
                {
                // With a Names dictionary, only that dictionary is searched. The older Dests
                // dictionary is consulted only when Names is missing.
                return m_oNameDictionary.LookupName(pKey, pName);
                }
            else if (pKey == DocCatalog.KEY_DESTS)
                {
                if (m_oDestDictionary != null)
                    {
                    return m_oDoc.GetXRefItem(m_oDestDictionary[pName]);
                    }
                }
            return null;
            }

        /// <summary>
        /// Gets the all the items in a Name Dictionary.
        /// </summary>
        /// <param name="pKey">The key of the sub dictionary.</param>
        /// <returns></returns>
        internal Dictionary<string, PDFObject> NameDictionaryBulkLookup(string pKey)
            {
            if (m_oNameDictionary != null)
                {
                return m_oNameDictionary.LookupBulk(pKey);
                }

            return null;
            }

        /// <summary>
        /// Deletes a named object from the document
        /// </summary>
        /// <param name="pKey">The type of name dictionary to search.</param>
        /// <param name="pName">The name of the object to remove.</param>
        internal void DeleteNamedDictionaryItem(string pKey, string pName)
            {
            if (m_oNameDictionary != null)
                {
                PDFTree<string> oTree = m_oNameDictionary.GetNameTree(pKey);
                if (oTree != null)
                    {
                    PDFObject oOld = oTree.Get(pName);
                    if (oOld != null)
                        {
                        oTree.Delete(pName, false);
                        }
                    }
                }
            }

        /// <summary>
        /// Writes out a new name dictionary item to the file
        /// </summary>
        /// <param name="pKey">The key.</param>
        /// <param name="pName">The name.</param>
        /// <param name="pObject">The object to write - must be an indirect object.</param>
        internal void AddNamedDictionaryItem(string pKey, string pName, PDFObject pObject)
            {
            // The Names dictionary is created on first use and registered in the catalog before
            // the item is added.
            if (m_oNameDictionary == null)
                {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);

                PDFDictionary dNames = new PDFDictionary();
                PDFXRefPtr oNameXref = m_oDoc.Add(dNames).GetXRefPtr();

                m_oDict[KEY_NAMES] = oNameXref;
                m_oNameDictionary = new NameDictionary(m_oDoc, oNameXref);
                }

            m_oNameDictionary.GetNameTree(pKey).Add(pName, pObject, false);
            }

        /// <summary>
        /// Adds the specified Name Tree (Dests key).
        /// </summary>
        /// <param name="pNameTree">The p name tree.</param>
        internal void AddNamedDictionaryRange(Dictionary<string, PDFObject> pNameTree)
            {
            // Create the Name Dictionary if not exist
            if (m_oNameDictionary == null)
                {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);

                PDFDictionary dNames = new PDFDictionary();
                m_oDoc.Add(dNames);

                PDFTree<string> dNameDestTree = new PDFTree<string>(m_oDoc);

                dNames[KEY_DESTS] = dNameDestTree.PDFXRefPtr;

                // The Dests tree is filled before the catalog points to the new Names dictionary.
                dNameDestTree.AddRange(pNameTree, false);

                m_oDict[KEY_NAMES] = dNames.PDFXRefPtr;
                m_oNameDictionary = new NameDictionary(m_oDoc, dNames.PDFXRefPtr);
                }
            else
                {
                m_oNameDictionary.GetNameTree(KEY_DESTS).AddRange(pNameTree, false);
                }
            }

        /// <summary>
        /// Given a key, it will retrieve the named destination from the PDF <see cref="DradeZa.Actions.Destination"/>
        /// </summary>
        /// <param name="pKey">The key to search for</param>
        /// <returns><see cref="DradeZa.Actions.Destination"/>, <c>null</c></returns>
        public Destination GetNamedDestination(string pKey)
            {
            PDFObject oPDFObj = NameDictionaryLookup(KEY_DESTS, pKey);

            if (oPDFObj is PDFArray)
                {
                return new Destination(m_oDoc, (PDFArray)oPDFObj);
                }

            if (oPDFObj is PDFDictionary)
                {
                // Create an action and get the destination
                ActionGoTo oAction = new ActionGoTo(m_oDoc, (PDFDictionary)oPDFObj);
                AAction oNextAction = oAction.Next;
                if (oNextAction != null)
                    {
                    oAction.Destination.SetNextAction(oNextAction);
                    }

                return oAction.Destination;
                }

            return null;
            }

        /// <summary>
        /// Gets the named destinations.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, Destination> GetNamedDestinations()
            {
            Dictionary<string, Destination> dNamedDestinations = new Dictionary<string, Destination>();
            if (m_oNameDictionary != null)
                {
                Dictionary<string, PDFObject> oDests = m_oNameDictionary.LookupBulk(KEY_DESTS);
                if (oDests != null && oDests.Count > 0)
                    {
                    // Tree entries come first. The older Dests dictionary then overwrites any name
                    // it shares.
                    foreach (string sName in oDests.Keys)
                        {
                        Destination oDest = Destination.FromPDFObject(m_oDoc, m_oDoc.GetXRefItem(oDests[sName]));
                        dNamedDestinations[sName] = oDest;
                        }
                    }
                }

            if (m_oDestDictionary != null)
                {
                foreach (string sName in m_oDestDictionary.GetKeys())
                    {
                    Destination oDest = Destination.FromPDFObject(m_oDoc, m_oDoc.GetXRefItem(m_oDestDictionary[sName]));
                    dNamedDestinations[sName] = oDest;
                    }
                }

            return dNamedDestinations;
            }

        /// <summary>
        /// Gets the named dest keys.
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetNamedDestinationKeys()
            {
            HashSet<string> oKeys = new HashSet<string>();
            if (m_oNameDictionary != null)
                {
                Dictionary<string, PDFObject> oDests = m_oNameDictionary.LookupBulk(KEY_DESTS);
                if (oDests != null && oDests.Count > 0)
                    {
                    foreach (string sName in oDests.Keys)
                        {
                        oKeys.Add(sName);
                        }
                    }
                }

            if (m_oDestDictionary != null)
                {
                foreach (string sName in m_oDestDictionary.GetKeys())
                    {
                    if (!oKeys.Contains(sName))
                        {
                        oKeys.Add(sName);
                        }
                    }
                }

            return oKeys;
            }

        /// <summary>
        /// Determines whether the specified name has a named destination.
        /// </summary>
        /// <param name="pName">Name of the p.</param>
        /// <returns>
        ///   <c>true</c> if the specified p name has a named destination; otherwise, <c>false</c>.
        /// </returns>
        public bool NamedDestinationExists(string pName)
            {
            if (m_oNameDictionary != null)
                {
                if (null != m_oNameDictionary.LookupName(KEY_DESTS, pName))
                    {
                    return true;
                    }
                }

            if (m_oDestDictionary != null)
                {
                if (null != m_oDestDictionary[pName])
                    {
                    return true;
                    }
                }

            return false;
            }

        /// <summary>
        /// Adds a new named destination (on the same page as the source).
        /// </summary>
        /// <param name="pName">The new name of the destination to add.</param>
        /// <param name="pAction">The <see cref="DradeZa.Actions.ActionGoTo"/> containing the desintation</param>
        public void AddNamedDestination(string pName, ActionGoTo pAction)
            {
            if (m_oNameDictionary == null)
                {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);

                PDFDictionary dNameDict = new PDFDictionary();
                PDFXRefPtr oNameXref = m_oDoc.Add(dNameDict).GetXRefPtr();

                m_oDict[KEY_NAMES] = oNameXref;
                m_oNameDictionary = new NameDictionary(m_oDoc, oNameXref);
                }

            PDFTree<string> dTree = m_oNameDictionary.GetNameTree(KEY_DESTS);

            PDFObject oPDF;

            // An action that already has a pointer is shared. Otherwise its dictionary is added as
            // a new object.
            if (pAction.HasPointer)
                {
                oPDF = pAction.PDFXRefPtr;
                }
            else
                {
                oPDF = m_oDoc.Add(pAction.m_oDict).GetXRefPtr();
                }

            //Would like to pass a unique key to Add() but we need to know the key first. Thus, instead we
            //  must get the unique key first, and then call Add().
            string uniqueName = dTree.GetUniqueKey(pName);
            dTree.Add(uniqueName, oPDF, false);

            // inform listeners of NamedDestinationAdded
            m_oDoc.Documents.DoNamedDestinationAdded(m_oDoc, pName, pAction.Destination);
            }

        /// <summary>
        /// Edits the key of the specified destination.
        /// </summary>
        /// <param name="pName">The current name of the destination to edit.</param>
        /// <param name="pNewName">The new name to set for the destination.</param>
        /// <returns><c>true</c> on success, <c>false</c> on failure</returns>
        public bool EditNamedDestination(string pName, string pNewName)
            {
            bool bSuccess = true;

            // Renaming to the same name succeeds without touching the tree.
            if (pName != pNewName)
                {
                bSuccess = false;
                PDFTree<string> dTree = m_oNameDictionary.GetNameTree(KEY_DESTS);
                if (dTree != null)
                    {
                    PDFObject oValue = dTree.Get(pName);
                    // The entry is deleted before it is re-added, so a failed add leaves the old
                    // name gone and returns false.
                    if ((oValue != null) && dTree.Delete(pName, false))
                        {
                        bSuccess = dTree.Add(pNewName, oValue, false);
                        }
                    }
                }

            //Check if something changed
            if (bSuccess)
                {
                PDFTree<string> dTree = m_oNameDictionary.GetNameTree(KEY_DESTS);

                // inform listeners of NamedDestinationEdited
                if (dTree != null)
                    {
                    // Listeners get the destination as stored under the new name.
                    Destination oNewDest = Destination.FromPDFObject(m_oDoc, m_oDoc.GetXRefItem(dTree.Get(pNewName)));
                    m_oDoc.Documents.DoNamedDestinationEdited(m_oDoc, pName, pNewName, oNewDest);
                    }
                }

            return bSuccess;
            }

        /// <summary>
        /// Deletes the named destinations listed.
        /// </summary>
        /// <param name="pNames">A list of named destinations to delete.</param>
        /// <param name="pProgressEvent">Reports progress for deleting in the name dictionary</param>
        public void DeleteNamedDestinations(HashSet<string> pNames, Action<double> pProgressEvent = null)
            {
            HashSet<string> namesToDeleteFromLegacyDict = new HashSet<string>();

            if (m_oNameDictionary != null)
                {
                PDFTree<string> oNameDict = m_oNameDictionary.GetNameTree(KEY_DESTS, false);
                if (oNameDict != null)
                    m_oDoc.Edit(oNameDict.PDFXRefPtr);

                int progressCounter = 0;

                foreach (string sName in pNames)
                    {
                    // Names missing from the name tree are collected and retried in the older
                    // Dests dictionary.
                    bool bSuccess = oNameDict != null && oNameDict.Delete(sName, false);
                    if (!bSuccess)
                        {
                        namesToDeleteFromLegacyDict.Add(sName);
                        }

                    if (pProgressEvent != null)
                        {
                        progressCounter++;
                        // Progress is reported as a percentage of pNames. With 4 names, the calls
                        // pass 25, 50, 75 and 100.
                        pProgressEvent((double)progressCounter / pNames.Count * 100);
                        }
                    }
                }

            if (namesToDeleteFromLegacyDict.Count > 0 && m_oDestDictionary != null)
                {
                m_oDoc.Edit(m_oDestDictionary.PDFXRefPtr);

                foreach (string sName in namesToDeleteFromLegacyDict)
                    {
                    if (m_oDestDictionary.ContainsKey(sName))
                        {
                        m_oDestDictionary.Remove(sName);
                        }
                    }
                }

            // Listeners are told about every requested name, whether or not it was found.
            m_oDoc.Documents.DoNamedDestinationDeleted(m_oDoc, pNames);
            }

        /// <summary>
        /// Determines whether the specified key exists within the Name Dictionary.
        /// </summary>
        /// <param name="pKey">The key to search for.</param>
        /// <returns>
        ///   <c>true</c> if key is found; otherwise, <c>false</c>.
        /// </returns>
        internal bool NameDictionaryContainsKey(string pKey)
            {
            return m_oNameDictionary != null ? m_oNameDictionary.ContainsKey(pKey) : false;
            }

        /// <summary>
        /// Deletes the name dictionary.
        /// </summary>
        /// <param name="pKey">The key.</param>
        /// <returns>Always <c>false</c>.</returns>
        internal bool DeleteNameDictionary(string pKey)
            {
            if (m_oNameDictionary != null && m_oNameDictionary.ContainsKey(pKey))
                {
                m_oNameDictionary.DeleteKey(pKey);
                }
            return false;
            }

        /// <summary>
        /// Gets the number of templates in the NameDict.
        /// </summary>
        /// <returns></returns>
        internal int GetNumTemplates()
            {
            int iCount = 0;
            if (m_oNameDictionary != null)
                {
                iCount += m_oNameDictionary.GetCount(KEY_PAGES);
                iCount += m_oNameDictionary.GetCount("Templates");
                }

            return iCount;
            }

        /// <summary>
        /// Given a template index, returns the name of that template.
        /// </summary>
        /// <param name="pIndex">The index of the template.</param>
        /// <returns></returns>
        internal string GetNthTemplateName(int pIndex)
            {
            if (m_oNameDictionary != null)
                {
                // A negative index is treated as 0.
                if (pIndex < 0)
                    {
                    pIndex = 0;
                    }

                Dictionary<string, PDFObject> ht = m_oNameDictionary.LookupBulk(KEY_PAGES) ?? new Dictionary<string, PDFObject>();
                if (ht.Count > pIndex)
                    {
                    List<string> names = new List<string>(ht.Keys);
                    return names[pIndex];
                    }

                // Templates are indexed after the Pages entries. With 3 Pages entries and 2
                // Templates, index 4 becomes 1, which is the second template.
                pIndex -= ht.Count;
                ht = m_oNameDictionary.LookupBulk("Templates");
                // Indexes past the end are clamped to the last template. With 3 Pages entries and
                // 2 Templates, index 10 returns the second template.
                if (pIndex >= ht.Count)
                    {
                    pIndex = ht.Count - 1;
                    }

                if (ht.Count > pIndex)
                    {
                    List<string> names = new List<string>(ht.Keys);
                    return names[pIndex];
                    }
                }

            return null;
            }

        /// <summary>
        /// Retrieves an Optional Content Group (OCGroup or OCMemberShip) from the Catalog.
        /// </summary>
        /// <param name="pPDFXRefPtr">The PDFXRef pointer to search for.</param>
        /// <returns></returns>
        /// <remarks>Needed by <see cref="PDFContentCleanseLayers"/>.</remarks>
        internal IOCGroup OCPropertiesLookup(PDFXRefPtr pPDFXRefPtr)
            {
            // A phantom document uses the layers of its real document.
            if (m_oDoc is PhantomDocument)
                {
                return ((PhantomDocument)m_oDoc).RealDocument.DocCatalog.OCPropertiesLookup(pPDFXRefPtr);
                }

            if (m_oOCProperties != null)
                {
                return m_oOCProperties.LookupOCGroup(pPDFXRefPtr);
                }
            else
                {
                return null;
                }
            }

        #region Page Labels
        /// <summary>
        /// Gets a value indicating whether this instance has page labels.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has page labels; otherwise, <c>false</c>.
        /// </value>
        internal bool HasPageLabels
            {
            get { return m_oNumberTree != null; }
            }

        /// <summary>
        /// Gets the page label.
        /// </summary>
        /// <param name="pIndex">The index.</param>
        /// <returns></returns>
        internal string GetPageLabel(int pIndex)
            {
            if (null == m_oNumberTree)
                {
                return null;
                }

            int pgOffset = 0;
            // GetFloor returns the range starting at or before pIndex, plus the offset that
            // SequenceBuilder needs to number pages within that range.
            PDFDictionary oPageItem = m_oNumberTree.GetFloor(pIndex, out pgOffset) as PDFDictionary;

            if (oPageItem != null)
                {
                SequenceBuilder seq = new SequenceBuilder(m_oDoc, oPageItem, pgOffset);
                return seq.Format(pIndex);
                }

            return null;
            }

        /// <summary>
        /// Gets the page label builder.
        /// </summary>
        /// <param name="pIndex">The index.</param>
        /// <returns></returns>
        public SequenceBuilder GetPageLabelBuilder(int pIndex)
            {
            if (null == m_oNumberTree)
                {
                return null;
                }
            int pagesMoved = 0;

            PDFDictionary oPageItem = m_oNumberTree.GetFloor(pIndex, out pagesMoved) as PDFDictionary;
            if (oPageItem != null)
                {
                return new SequenceBuilder(m_oDoc, oPageItem, pagesMoved);
                }

            return null;
            }

        /// <summary>
        /// Sets the page labels for the specified pages.
        /// </summary>
        /// <param name="pPages">The pages to set.</param>
        /// <param name="pPageLabelStyle">The page label style.</param>
        /// <param name="pPrefix">The prefix.</param>
        /// <param name="pStart">The start.</param>
        /// <param name="pNoStopper">True to inhibit a stopper on the next page.</param>
        /// <returns><c>True</c> if success, <c>false</c> if not.</returns>
        public bool SetPageLabels(List<int> pPages, SequenceStyle pPageLabelStyle, string pPrefix, int pStart, bool pNoStopper)
            {
            if (pPages != null && pPages.Count > 0)
                {
                bool bIsNewTree = false;
                if (m_oNumberTree == null)
                    {
                    // Create
                    m_oNumberTree = new PDFLabelTree(m_oDoc);
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    m_oDict[KEY_PAGELABELS] = m_oNumberTree.PDFXRefPtr;
                    bIsNewTree = true;
                    }
                else
                    {
                    // An existing tree with no entry at index 0 is treated as new, so a default
                    // range for page 0 is added below.
                    bIsNewTree = (m_oNumberTree.Get(0) == null);
                    }

                // If this is a new tree, then add in a decimal page label starting at zero if we don't already
                // have a label starting at zero.
                if (bIsNewTree && pPages != null && !pPages.Contains(0))
                    {
                    List<int> firstPage = new List<int>();
                    firstPage.Add(0);
                    m_oNumberTree.SetPageLabelItems(m_oDoc, firstPage, SequenceStyle.Number, null, 1, true);
                    }

                // Control characters are removed from the prefix before it is stored.
                pPrefix = PDFTextString.FilterCtrlChars(pPrefix);
                m_oNumberTree.SetPageLabelItems(m_oDoc, pPages, pPageLabelStyle, pPrefix, pStart, pNoStopper);
                ReindexPages();

                this.Document.Documents.DoPageLabelsUpdated(this.Document);
                return true;
                }

            return false;
            }

        /// <summary>
        /// Clears the page labels for the specified pages.
        /// </summary>
        /// <param name="pPages">The page indexes.</param>
        public void ClearPageLabels(List<int> pPages)
            {
            if (m_oNumberTree != null)
                {
                // Clearing as many pages as the document has removes the whole tree and its
                // object. Fewer pages clear only those entries.
                if (pPages.Count == Pages.Count)
                    {
                    m_oDoc.Edit(PDFXRefPtr);
                    m_oDict.Remove(KEY_PAGELABELS);

                    if (m_oNumberTree.PDFXRefPtr != null)
                        m_oDoc.Delete(m_oNumberTree.PDFXRefPtr);

                    m_oNumberTree = null;
                    }
                else
                    {
                    m_oNumberTree.ClearItems(pPages, false);
                    }

                ReindexPages();
                }
            }

        /// <summary>
        /// Reindexes the tree to reflect new page indexes based inserting pages
        /// </summary>
        internal void InsertPageLabel(int pPageIndex, int pPageCount)
            {
            if (m_oNumberTree != null)
                {
                m_oNumberTree.InsertedItems(pPageIndex, pPageCount, false);
                }

            ReindexPages();
            }

        /// <summary>
        /// Reindexes the tree to reflect new page indexes based deleting pages
        /// </summary>
        internal void DeletePageLabels(List<int> pPages)
            {
            if (m_oNumberTree != null)
                {
                m_oNumberTree.DeletedItems(pPages, false);
                }
            }

        /// <summary>
        /// Determines whether a page has the 'S' key on it's page label tree
        /// This will backtrace until it hits a key
        /// </summary>
        /// <param name="pPageIndex">Index of the page.</param>
        /// <returns></returns>
        internal bool IsPageLabelASequence(int pPageIndex)
            {
            if (!HasPageLabels)
                {
                // Without labels every page counts as a sequence.
                return true;
                }

            //Work backwards up the tree until we hit a PDFDictionary
            // This is all that is requried for Acrobat, but we will also look for a stopper because Acrobat will subsequently
            // 'flip' anything after that stopper, resulting in incorrect numbering (end result GO'S/Start.s are incorrect)
            for (int i = pPageIndex - 1; i >= 0; i--)
                {
                PDFDictionary oPageItem = m_oNumberTree.Get(i) as PDFDictionary;

                if (oPageItem != null)
                    {
                    if (oPageItem.ContainsKey("S"))
                        {
                        return true; // Returning true will turn offt he delete buttons.
                        }
                    else
                        {
                        return false;
                        }
                    }
                }

            return false;
            }

        /// <summary>
        /// Moves the page labels
        /// </summary>
        /// <param name="pMoveAfterIndex">The page after which you want to move pages</param>
        /// <param name="pSelectedPages">The pages to move (must be sorted)</param>
        /// <returns></returns>
        internal void MovePageLabels(int pMoveAfterIndex, List<int> pSelectedPages)
            {
            if (m_oNumberTree != null)
                {
                m_oNumberTree.MovedLabelItems(pMoveAfterIndex, pSelectedPages, false);
                }
            }
        #endregion

        #region Mirilix Values

        /// <summary>
        /// Gets the flags.
        /// </summary>
        /// <value>
        /// The flags.
        /// </value>
        public BSIFlags Flags
            {
            get { return m_oFlags; }
            }

        /// <summary>
        /// Creates the flags.
        /// </summary>
        /// <returns></returns>
        public BSIFlags CreateFlags()
            {
            if (null == m_oFlags)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oFlags = new BSIFlags(m_oDoc);
                m_oDict[KEY_BSIFLAGS] = m_oFlags.PDFXRefPtr;
                }

            return m_oFlags;
            }

        /// <summary>
        /// Clears the flags.
        /// </summary>
        public void ClearFlags()
            {
            if (m_oFlags == null)
                {
                return;
                }

            m_oDoc.Edit(PDFXRefPtr);
            m_oDict.Remove(KEY_BSIFLAGS);
            m_oDoc.Delete(m_oFlags.PDFXRefPtr);
            m_oFlags = null;
            }

        /// <summary>
        /// Reloads the flags.
        /// </summary>
        /// <returns></returns>
        public BSIFlags ReloadFlags()
            {
            // We need to reload the dict because allthough predictable, this is likely because scaled part is later than flags
            //  and crashing/corruption could have prevented the XREF to be updated for flag array
            // We will also leave the XRef as it is, because at this point it might be needed to attempt a recovery/write
            m_oDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;

            PDFObject oFlagsArray = m_oDict[KEY_BSIFLAGS];
            if (oFlagsArray != null)
                {
                PDFArray oArray = m_oDoc.GetXRefItem(oFlagsArray) as PDFArray;

                if (oArray != null)
                    {
                    m_oFlags = new BSIFlags(m_oDoc, oArray);
                    }
                else
                    {
                    m_oFlags = null;
                    }
                }
            else
                {
                m_oFlags = null;
                }

            return m_oFlags;
            }

        /// <summary>
        /// Finds the flag.
        /// </summary>
        /// <param name="pPDFXRefPtr">The p PDF X reference PTR.</param>
        /// <returns></returns>
        internal BSIFlagItem FindFlag(PDFXRefPtr pPDFXRefPtr)
            {
            if (null == m_oFlags)
                {
                return null;
                }

            foreach (BSIFlagItem oItem in m_oFlags)
                {
                if (oItem.PDFXRefPtr.Equals(pPDFXRefPtr))
                    {
                    return oItem;
                    }
                }

            return null;
            }

        /// <summary>
        /// Gets the bsi columns.
        /// </summary>
        /// <value>
        /// The bsi columns.
        /// </value>
        public BSIColumns BSIColumns
            {
            get { return m_oColumns; }
            }

        /// <summary>
        /// Creates the bsi columns.
        /// </summary>
        /// <returns></returns>
        public BSIColumns CreateBSIColumns()
            {
            if (null == m_oColumns)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oColumns = new BSIColumns(m_oDoc);
                m_oDict[KEY_BSIANNOTCOLUMNS] = m_oColumns.PDFXRefPtr;
                }

            return m_oColumns;
            }

        /// <summary>
        /// Clears the bsi columns.
        /// </summary>
        public void ClearBSIColumns()
            {
            if (m_oColumns == null)
                {
                return;
                }

            m_oDoc.Edit(PDFXRefPtr);
            m_oDict.Remove(KEY_BSIANNOTCOLUMNS);
            m_oDoc.Delete(m_oColumns.PDFXRefPtr);
            m_oColumns = null;
            }

        /// <summary>
        /// Gets the BSI sequences.
        /// </summary>
        /// <value>
        /// The BSI sequences.
        /// </value>
        public BSISequences BSISequences
            {
            get { return m_oSequences; }
            }

        /// <summary>
        /// Creates the BSI sequences.
        /// </summary>
        /// <returns></returns>
        public BSISequences CreateBSISequences()
            {
            if (m_oSequences == null)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oSequences = new BSISequences(m_oDoc);
                m_oDict[KEY_BSISEQUENCES] = m_oSequences.PDFXRefPtr;
                }

            return m_oSequences;
            }

        /// <summary>
        /// Reloads the sequences.
        /// </summary>
        /// <returns></returns>
        public BSISequences ReloadSequences()
            {
            // We need to reload the dict because allthough predictable, this is likely because scaled part is later than flags
            //  and crashing/corruption could have prevented the XREF to be updated for sequence tree
            // We will also leave the XRef as it is, because at this point it might be needed to attempt a recovery/write
            m_oDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;

            PDFXRefPtr oSeqPtr = m_oDict[KEY_BSISEQUENCES] as PDFXRefPtr;

            if (null != oSeqPtr)
                {
                m_oSequences = new BSISequences(m_oDoc, oSeqPtr);
                }
            else
                {
                m_oSequences = null;
                }

            return m_oSequences;
            }

        /// <summary>
        /// Gets the BSI actions.
        /// </summary>
        /// <value>
        /// The BSI actions.
        /// </value>
        public BSIActions BSIActions
            {
            get { return m_oActions; }
            }

        /// <summary>
        /// Creates the BSI actions.
        /// </summary>
        /// <returns></returns>
        public BSIActions CreateBSIActions()
            {
            if (m_oActions == null)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oActions = new BSIActions(m_oDoc);
                m_oDict[KEY_BSIACTIONS] = m_oActions.PDFXRefPtr;
                }

            return m_oActions;
            }

        /// <summary>
        /// Reloads the actions.
        /// </summary>
        /// <returns></returns>
        public BSIActions ReloadActions()
            {
            // We need to reload the dict because allthough predictable, this is likely because scaled part is later than flags
            //  and crashing/corruption could have prevented the XREF to be updated for action tree
            // We will also leave the XRef as it is, because at this point it might be needed to attempt a recovery/write
            m_oDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;

            PDFXRefPtr oActionPtr = m_oDict[KEY_BSIACTIONS] as PDFXRefPtr;

            if (null != oActionPtr)
                {
                m_oActions = new BSIActions(m_oDoc, oActionPtr);
                }
            else
                {
                m_oActions = null;
                }

            return m_oActions;
            }

        /// <summary>
        /// Gets the BSI status.
        /// </summary>
        /// <value>The BSI status.</value>
        public BSIStatus BSIStatus
            {
            get { return m_oStatus; }
            }

        /// <summary>
        /// Creates the BSI status.
        /// </summary>
        /// <returns></returns>
        public BSIStatus CreateBSIStatus()
            {
            if (m_oStatus == null)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oStatus = new DradeZa.Annotations.Status.BSIStatus(m_oDoc);
                m_oDict[KEY_BSISTATUS] = m_oStatus.PDFXRefPtr;
                }

            return m_oStatus;
            }

        /// <summary>
        /// Reloads the status.
        /// </summary>
        /// <returns></returns>
        public BSIStatus ReloadStatus()
            {
            // We need to reload the dict because allthough predictable, this is likely because scaled part is later than flags
            //  and crashing/corruption could have prevented the XREF to be updated for status tree
            // We will also leave the XRef as it is, because at this point it might be needed to attempt a recovery/write
            m_oDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;

            PDFXRefPtr oActionPtr = m_oDict[KEY_BSISTATUS] as PDFXRefPtr;

            if (null != oActionPtr)
                {
                m_oStatus = new BSIStatus(m_oDoc, oActionPtr);
                }
            else
                {
                m_oStatus = null;
                }

            return m_oStatus;
            }

        /// <summary>
        /// Clears the BSI status.
        /// </summary>
        public void ClearBSIStatus()
            {
            if (m_oStatus == null)
                {
                return;
                }

            m_oDoc.Edit(PDFXRefPtr);
            m_oDict.Remove(KEY_BSISTATUS);
            m_oDoc.Delete(m_oStatus.PDFXRefPtr);
            m_oStatus = null;
            }

        #endregion

        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <value>
        /// The pages.
        /// </value>
        public Pages Pages
            {
            get { return m_oPages; }
            }

        /// <summary>
        /// Gets the outline.
        /// </summary>
        /// <value>
        /// The outline.
        /// </value>
        public Outline Outline
            {
            get { return m_oOutline; }
            }

        /// <summary>
        /// Creates the outline.
        /// </summary>
        /// <returns></returns>
        public Outline CreateOutline()
            {
            if (m_oOutline == null)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oOutline = new Outline(m_oDoc);
                m_oDict[KEY_OUTLINES] = m_oOutline.PDFXRefPtr;
                }
            return m_oOutline;
            }

        /// <summary>
        /// Reloads the outline.
        /// </summary>
        /// <returns></returns>
        public Outline ReloadOutline()
            {
            PDFObject oOutlinePtr = m_oDict[KEY_OUTLINES];
            if (oOutlinePtr != null)
                {
                PDFDictionary oOutlineDict = m_oDoc.GetXRefItem(oOutlinePtr) as PDFDictionary;
                if (oOutlineDict != null)
                    {
                    m_oOutline = new Outline(m_oDoc, oOutlineDict);
                    }
                else
                    {
                    m_oOutline = null;
                    }
                }
            else
                {
                m_oOutline = null;
                }

            return m_oOutline;
            }

        /// <summary>
        /// Gets the optional content properties.
        /// </summary>
        /// <value>
        /// The optional content properties.
        /// </value>
        public OCProperties OCProperties
            {
            get
                {
                if (m_oDoc is PhantomDocument)
                    {
                    // A phantom document exposes its real document's layers, and the creation call
                    // below goes to that document as well.
                    return ((PhantomDocument)m_oDoc).RealDocument.DocCatalog.m_oOCProperties;
                    }

                return m_oOCProperties;
                }
            }

        /// <summary>
        /// Creates the optional content properties.
        /// </summary>
        /// <returns></returns>
        public OCProperties CreateOCProperties()
            {
            if (m_oDoc is PhantomDocument)
                {
                return ((PhantomDocument)m_oDoc).RealDocument.DocCatalog.CreateOCProperties();
                }

            if (m_oOCProperties == null)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oOCProperties = new OCProperties(m_oDoc);
                m_oDict[KEY_OCPROPERTIES] = m_oOCProperties.Dict.PDFXRefPtr;
                }

            return m_oOCProperties;
            }

        /// <summary>
        /// Removes the OCProperties.
        /// </summary>
        internal void RemoveOCProperties()
            {
            if (null != m_oOCProperties)
                {
                m_oDoc.Edit(PDFXRefPtr);
                m_oDict.Remove(KEY_OCPROPERTIES);
                }
            m_oOCProperties = null;
            }

        /// <summary>
        /// Deletes the optional content groups.
        /// </summary>
        /// <param name="pOCGroups">The list of OCGroups to delete.</param>
        public void OptionalContentDelete(HashSet<OCGroup> pOCGroups)
            {
            if (m_oOCProperties != null)
                m_oOCProperties.DeleteOCGroups(pOCGroups);
            }

        /// <summary>
        /// Deletes the optional content groups.
        /// </summary>
        /// <param name="pOCOrders">The list of OCOrders to delete.</param>
        public void OptionalContentDelete(HashSet<OCOrder> pOCOrders)
            {
            if (m_oOCProperties != null)
                m_oOCProperties.DeleteOCOrders(pOCOrders);
            }

        /// <summary>
        /// Gets the acro form.
        /// </summary>
        /// <value>
        /// The acro form.
        /// </value>
        public AcroForm AcroForm
            {
            get { return m_oAcroForm; }
            }

        /// <summary>
        /// Creates the acro form.
        /// </summary>
        /// <returns></returns>
        public AcroForm CreateAcroForm()
            {
            if (m_oAcroForm == null)
                {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oAcroForm = FormFactory.CreateForm(m_oDoc);
                m_oDict[KEY_ACROFORM] = m_oAcroForm.Dict.PDFXRefPtr;
                m_oAcroForm.Parse();
                }

            return m_oAcroForm;
            }

        /// <summary>
        /// Checks to see if we are supporting this typeof form, AND if so, rebuilds it.
        /// </summary>
        /// <param name="pForPreview">Prevents form building for preview</param>
        /// <param name="pCancellationToken">Cancellation token for AcroForm build</param>
        internal void RebuildCheckAcroForm(bool pForPreview, CancellationToken pCancellationToken = default(CancellationToken))
            {
            // We need to reload the dict because allthough predictable, this is likely because scaled part is later than flags
            //  and crashing/corruption could have prevented the XREF to be updated for AcroForm tree
            // We will also leave the XRef as it is, because at this point it might be needed to attempt a recovery/write
            PDFDictionary oCatalogDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;

            if (oCatalogDict != null)
                {
                PDFObject oAcroFormPtr = oCatalogDict[KEY_ACROFORM];
                if (oAcroFormPtr != null)
                    {
                    //Update the doc dictionary in case anything changed
                    m_oDict = oCatalogDict;

                    PDFDictionary oAcroFormDict = m_oDoc.GetXRefItem(oAcroFormPtr) as PDFDictionary;

                    // Skip if we are building previews.
                    if (oAcroFormDict != null && !pForPreview)
                        {
                        m_oAcroForm = FormFactory.CreateForm(m_oDoc, oAcroFormDict);
                        // A form that is not signed append-only resets the signature type with a
                        // count of 0.
                        if (!m_oAcroForm.IsSignedAppendOnly)
                            {
                            m_oDoc.DocSecurityFlags.ResetDigitalSignatureType(0);
                            }

                        // Delete XFA forms that do not contain signatures to avoid generating overlapping content drawn on top of phantom form render.
                        if (NeedsRendering && m_oDoc.AllowPhantomXFAForm && m_oAcroForm is PDFXFAForm && !((PDFXFAForm)m_oAcroForm).ContainsSignature)
                            {
                            m_oDoc.TransactionStart("*");
                            while (m_oPages.Count > 0)
                                {
                                m_oPages[0].Delete(false);
                                }
                            m_oDoc.TransactionEnd();
                            }

                        // Initializes the AcroForm, might build the form and populate values.
                        m_oAcroForm.Initialize();

                        // Does the field validation for JavaScript behavior emulation
                        m_oAcroForm.ValidateAsync(pCancellationToken);
                        }
                    else
                        {
                        m_oAcroForm = null;
                        }
                    }
                else
                    {
                    m_oAcroForm = null;
                    }
                }
            else
                {
                m_oAcroForm = null;
                }
            }

        /// <summary>
        /// Every entry of one name tree of the catalog's Names dictionary (e.g. "EmbeddedFiles"),
        /// by name; null when the document has no Names dictionary.
        /// </summary>
        public Dictionary<string, PDFObject> GetNamedSubDictionary(string pKey)
            {
            return m_oNameDictionary?.LookupBulk(pKey);
            }

        /// <summary>
        /// Gets a list of file attachments.
        /// </summary>
        /// <value>The list of file attachments. When there are no file attachments, returns <c>null</c></value>
        public List<FileAttachment> FileAttachments
            {
            get
                {
                if (m_oNameDictionary == null)
                    {
                    return null;
                    }

                // The attachment list is cached after the first read. It stays null when
                // EmbeddedFiles is missing or empty.
                if (m_oDocFileAttachments != null)
                    {
                    return m_oDocFileAttachments;
                    }

                Dictionary<string, PDFObject> fList = m_oNameDictionary.LookupBulk("EmbeddedFiles");
                if (fList != null && fList.Count > 0)
                    {
                    m_oDocFileAttachments = new List<FileAttachment>();
                    foreach (string key in fList.Keys)
                        {
                        PDFObject oTemp = fList[key];
                        // Only entries that are pointers or dictionaries become attachments.
                        if (oTemp is PDFXRefPtr || oTemp is PDFDictionary)
                            {
                            m_oDocFileAttachments.Add(new FileAttachment(m_oDoc, key, oTemp, null));
                            }
                        }
                    }

                return m_oDocFileAttachments;
                }
            }

        /// <summary>
        /// Adds the file attachment.
        /// </summary>
        /// <param name="pFileName">The p name.</param>
        /// <returns></returns>
        public FileAttachment AddFileAttachment(string pFileName)
            {
            return AddFileAttachment(Path.GetFileName(pFileName), pFileName, -1);
            }

        /// <summary>
        /// Adds the file attachment.
        /// </summary>
        /// <param name="pFileName">The p file.</param>
        /// <param name="pFolderID">The p folder ID.</param>
        /// <returns></returns>
        public FileAttachment AddFileAttachment(string pFileName, int pFolderID)
            {
            return AddFileAttachment(Path.GetFileName(pFileName), pFileName, pFolderID);
            }
        /// <summary>
        /// Adds the file attachment.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        /// <param name="pFileName">The p file.</param>
        /// <returns></returns>
        public FileAttachment AddFileAttachment(string pKey, string pFileName)
            {
            return AddFileAttachment(pKey, pFileName, -1);
            }
        /// <summary>
        /// Adds the file attachment.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        /// <param name="pFileName">The p file.</param>
        /// <param name="pFolderID">The p folder ID.</param>
        /// <returns></returns>
        public FileAttachment AddFileAttachment(string pKey, string pFileName, int pFolderID)
            {
            try
                {
                if (!UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false).FileExists())
                    {
                    return null;
                    }

                // Reading FileAttachments loads the cache. The list is created only when it is
                // still null afterwards.
                if (FileAttachments == null)
                    {
                    m_oDocFileAttachments = new List<FileAttachment>();
                    }

                PDFTree<string> fileNameTree = null;
                if (m_oNameDictionary == null)
                    {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    fileNameTree = new PDFTree<string>(m_oDoc);

                    PDFDictionary nameDict = new PDFDictionary();
                    nameDict["EmbeddedFiles"] = fileNameTree.PDFXRefPtr;

                    m_oDoc.Add(nameDict);

                    m_oDict[KEY_NAMES] = nameDict.PDFXRefPtr;
                    }
                else
                    {
                    fileNameTree = m_oNameDictionary.GetNameTree("EmbeddedFiles");
                    }

                if (fileNameTree != null)
                    {
                    // Create the key from the file ID and its key.
                    StringBuilder oName = new StringBuilder();
                    // A folder ID of 0 or more prefixes the key, so folder 5 and key a.txt give
                    // <5>a.txt. A value of -1 means no folder.
                    if (pFolderID > -1)
                        {
                        oName.Append('<');
                        oName.Append(pFolderID);
                        oName.Append('>');
                        }
                    oName.Append(pKey);
                    string uniqueKey = oName.ToString();

                    // An existing key is made unique rather than overwritten.
                    uniqueKey = fileNameTree.GetUniqueKey(uniqueKey);

                    PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pFileName, false, true);

                    fileNameTree.Add(uniqueKey, oFileSpec.PDFXrefPtr, true);

                    FileAttachment oDocFileAttachment = null;
                    oDocFileAttachment = new FileAttachment(m_oDoc, uniqueKey, oFileSpec.PDFXrefPtr, null);

                    m_oDocFileAttachments.Add(oDocFileAttachment);

                    // The NameDictionary wrapper is built after the new Names dictionary holds its
                    // EmbeddedFiles tree.
                    if (m_oNameDictionary == null)
                        {
                        m_oNameDictionary = new NameDictionary(m_oDoc, m_oDict[KEY_NAMES]);
                        }

                    return oDocFileAttachment;
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                m_oDoc.Documents.DoDocError(m_oDoc, Properties.Resources.ErrMsgDocCouldNotAttachFile, ex);
                }
            return null;
            }

        /// <summary>
        /// Adds the file attachment.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        /// <param name="pFileName">The p file.</param>
        /// <param name="pFileStream">The p file stream.</param>
        /// <param name="pFolderID">The p folder ID.</param>
        /// <returns></returns>
        public FileAttachment AddFileAttachment(string pKey, string pFileName, Stream pFileStream, int pFolderID)
            {
            try
                {
                PDFTree<string> fileNameTree = null;
                if (m_oNameDictionary == null)
                    {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    fileNameTree = new PDFTree<string>(m_oDoc);

                    PDFDictionary nameDict = new PDFDictionary();
                    nameDict["EmbeddedFiles"] = fileNameTree.PDFXRefPtr;

                    m_oDoc.Add(nameDict);

                    m_oDict[KEY_NAMES] = nameDict.PDFXRefPtr;
                    }
                else
                    {
                    fileNameTree = m_oNameDictionary.GetNameTree("EmbeddedFiles");
                    }

                if (fileNameTree != null)
                    {
                    // Create the key from the file ID and its key.
                    StringBuilder oName = new StringBuilder();
                    if (pFolderID > -1)
                        {
                        oName.Append('<');
                        oName.Append(pFolderID);
                        oName.Append('>');
                        }
                    oName.Append(pKey);
                    string uniqueKey = oName.ToString();

                    uniqueKey = fileNameTree.GetUniqueKey(uniqueKey);

                    PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pFileName, pFileStream);

                    fileNameTree.Add(uniqueKey, oFileSpec.PDFXrefPtr, true);

                    FileAttachment oDocFileAttachment = null;
                    if (m_oDocFileAttachments == null)
                        {
                        m_oDocFileAttachments = new List<FileAttachment>();
                        }
                    oDocFileAttachment = new FileAttachment(m_oDoc, uniqueKey, oFileSpec.PDFXrefPtr, null);
                    m_oDocFileAttachments.Add(oDocFileAttachment);

                    if (m_oNameDictionary == null)
                        {
                        m_oNameDictionary = new NameDictionary(m_oDoc, m_oDict[KEY_NAMES]);
                        }

                    return oDocFileAttachment;
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                m_oDoc.Documents.DoDocError(m_oDoc, Properties.Resources.ErrMsgDocCouldNotAttachFile, ex);
                }
            return null;
            }

        /// <summary>
        /// Moves the file attachment.
        /// </summary>
        /// <param name="pFileAttachment">The p file attachment.</param>
        /// <param name="pFolderID">The p folder ID.</param>
        /// <returns></returns>
        public bool MoveFileAttachment(FileAttachment pFileAttachment, int pFolderID)
            {
            try
                {
                PDFTree<string> fileNameTree = m_oNameDictionary.GetNameTree("EmbeddedFiles");

                if (fileNameTree != null)
                    {
                    // Create the key from the file ID and its key.
                    StringBuilder oName = new StringBuilder();
                    if (pFolderID > -1)
                        {
                        oName.Append('<');
                        oName.Append(pFolderID);
                        oName.Append('>');
                        }
                    oName.Append(pFileAttachment.FileName);
                    string uniqueKey = oName.ToString();

                    uniqueKey = fileNameTree.GetUniqueKey(uniqueKey);

                    // The old entry is deleted by its current name, and the attachment is renamed
                    // before it is re-added under the new key.
                    fileNameTree.Delete(pFileAttachment.Name, true);

                    pFileAttachment.Rename(uniqueKey, pFolderID);

                    fileNameTree.Add(uniqueKey, pFileAttachment.PDFFileSpec.PDFXrefPtr, true);
                    return true;
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                m_oDoc.Documents.DoDocError(m_oDoc, Properties.Resources.ErrMsgDocCouldNotAttachFile, ex);
                }
            return false;
            }

        /// <summary>
        /// Deletes the file attachment.
        /// </summary>
        /// <param name="pFileAttachment">The p file attachment.</param>
        /// <returns></returns>
        public bool DeleteFileAttachment(FileAttachment pFileAttachment)
            {
            if (m_oNameDictionary == null)
                {
                return false;
                }

            // Only attachments stored in the document's own EmbeddedFiles tree are removed here.
            // Others return false.
            if (pFileAttachment.IsDocFileAttachment)
                {
                // An open document for this attachment is released before its entry is removed.
                string sTempFileName = pFileAttachment.GetTempFileName();
                Document oDoc = m_oDoc.Documents[sTempFileName];
                if (null != oDoc)
                    {
                    oDoc.PackageAttachmentRelease();
                    }

                m_oNameDictionary.GetNameTree("EmbeddedFiles").Delete(pFileAttachment.Name, true);
                if (m_oDocFileAttachments != null)
                    {
                    m_oDocFileAttachments.Remove(pFileAttachment);
                    }

                return true;
                }

            return false;
            }

        /// <summary>
        /// Addsthe attachment using a PDFXRef pointer.
        /// </summary>
        /// <param name="pAttachmentName">Name of the p attachment.</param>
        /// <param name="pFileSpecPtr">The p file spec PTR.</param>
        /// <returns></returns>
        internal bool AddFileAttachment(string pAttachmentName, PDFXRefPtr pFileSpecPtr)
            {
            try
                {
                PDFTree<string> fileNameTree = null;
                if (m_oNameDictionary == null)
                    {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    fileNameTree = new PDFTree<string>(m_oDoc);

                    PDFDictionary nameDict = new PDFDictionary();
                    nameDict["EmbeddedFiles"] = fileNameTree.PDFXRefPtr;

                    m_oDoc.Add(nameDict);

                    m_oDict[KEY_NAMES] = nameDict.PDFXRefPtr;
                    }
                else
                    {
                    fileNameTree = m_oNameDictionary.GetNameTree("EmbeddedFiles");
                    }

                if (fileNameTree != null)
                    {
                    string sUniqueName = pAttachmentName;

                    sUniqueName = fileNameTree.GetUniqueKey(sUniqueName);

                    fileNameTree.Add(sUniqueName, pFileSpecPtr, true);

                    // The cache gets the new entry only when it is already loaded. Otherwise it is
                    // built later from the tree.
                    if (m_oDocFileAttachments != null)
                        {
                        FileAttachment oFileAttachment = new FileAttachment(m_oDoc, sUniqueName, pFileSpecPtr, null);
                        m_oDocFileAttachments.Add(oFileAttachment);
                        }

                    if (m_oNameDictionary == null)
                        {
                        m_oNameDictionary = new NameDictionary(m_oDoc, m_oDict[KEY_NAMES]);
                        }

                    return true;
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                m_oDoc.Documents.DoDocError(m_oDoc, Properties.Resources.ErrMsgDocCouldNotAttachFile, ex);
                }
            return false;
            }

        /// <summary>
        /// Edits the specified javascript entries javascript code
        /// </summary>
        /// <param name="pName">The javascript name member of the javasript's node.</param>
        /// <param name="pJavaScriptCode">The javascript code.</param>
        public void EditJavaScript(string pName, string pJavaScriptCode)
            {
            if (null == m_oNameDictionary)
                return;

            PDFTree<string> oAction = m_oNameDictionary.GetNameTree("JavaScript", false);

            if (null == oAction)
                return;

            PDFObject oObj = oAction.Get(pName);
            if (null == oObj)
                return;

            PDFDictionary oNode = oObj as PDFDictionary;

            PDFTextString jsCode = new PDFTextString(pJavaScriptCode);
            PDFString oJSCode = jsCode.Encode();

            PDFObject oJSRef = oNode["JS"];
            // An indirect JS value is a stream and is recompressed in place. A string value is
            // replaced inline.
            if (oJSRef is PDFXRefPtr)
                {
                PDFXRefPtr oStream = (PDFXRefPtr)oNode["JS"];
                m_oDoc.Edit(oStream);
                PDFStream oWriteStream = (PDFStream)m_oDoc.GetXRefItem(oStream);
                var oTemp = new MemoryStream(PDFUtil.StrToByte(oJSCode.Value));
                oWriteStream.Compress(m_oDoc, oTemp);
                }
            else if (oJSRef is PDFString)
                {
                m_oDoc.Edit(oNode.PDFXRefPtrRoot);
                oNode["JS"] = oJSCode;
                }
            }

        /// <summary>
        /// Deletes the javascript from the specified name
        /// </summary>
        /// <param name="name">The javascript name member of the javasript's node.</param>
        public void DeleteJavaScript(string name)
            {
            if (null == m_oNameDictionary)
                return;

            PDFTree<string> oAction = m_oNameDictionary.GetNameTree("JavaScript", false);

            if (null == oAction)
                return;

            PDFObject oObj = oAction.Get(name);
            if (null == oObj)
                return;

            oAction.Delete(name, false);
            }

        /// <summary>
        /// Determines whether the specified JavaScript name has JavaScript.
        /// </summary>
        /// <param name="pName">Name of the p.</param>
        /// <returns>
        ///   <c>true</c> if the specified p name has JavaScript; otherwise, <c>false</c>.
        /// </returns>
        public bool HasJavaScript(string pName)
            {
            if (m_oNameDictionary == null)
                {
                return false;
                }

            PDFTree<string> dTree = m_oNameDictionary.GetNameTree("JavaScript", false);

            if (dTree == null)
                {
                return false;
                }

            return dTree.Get(pName) != null;
            }

        /// <summary>
        /// Inserts a JavaScript with the specified name.
        /// </summary>
        /// <param name="pName">The name of the JavaScript to insert.</param>
        /// <param name="pJavaScriptCode">The JavaScript code.</param>
        public void InsertJavaScript(string pName, string pJavaScriptCode)
            {
            // Update the catalog for writing.
            m_oDoc.Edit(m_oDict.PDFXRefPtr);

            if (m_oNameDictionary == null)
                {
                PDFDictionary dNames = new PDFDictionary();
                m_oDoc.Add(dNames);

                m_oDict[KEY_NAMES] = dNames.PDFXRefPtr;
                m_oNameDictionary = new NameDictionary(m_oDoc, dNames.PDFXRefPtr);
                }

            PDFTree<string> dTree = m_oNameDictionary.GetNameTree("JavaScript");

            PDFTextString jsCode = new PDFTextString(pJavaScriptCode);
            // New scripts are always stored as flate-compressed streams inside a JavaScript action
            // dictionary.
            PDFStream oScript = new PDFStream(new PDFBlockStream(PDFUtil.StrToByte(jsCode.Encode().Value)));
            oScript.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            oScript.Compress(m_oDoc);

            PDFXRef oScriptRef = m_oDoc.Add(oScript);

            PDFDictionary oValue = new PDFDictionary();
            oValue["S"] = new PDFName("JavaScript", false);
            oValue["JS"] = oScriptRef.PDFXRefPtr;
            PDFXRef oValueRef = m_oDoc.Add(oValue);

            dTree.Add(pName, oValueRef.PDFXRefPtr, false);
            }
        #region AppearanceStreams

        /// <summary>
        /// Gets a list of appearance streams.
        /// </summary>
        /// <value>The list of appearance streams. When there are no appearance streams, returns <c>null</c></value>
        internal Dictionary<string, FormObject> AppearanceStreams
            {
            get
                {
                // Performance issue, most document don't have an AP dictionary.
                if (m_oNameDictionary == null)
                    {
                    return null;
                    }

                if (m_oDocAppearanceStreams != null)
                    {
                    return m_oDocAppearanceStreams;
                    }

                Dictionary<string, PDFObject> apList = m_oNameDictionary.LookupBulk("AP");
                if (apList != null && apList.Count > 0)
                    {
                    m_oDocAppearanceStreams = new Dictionary<string, FormObject>();
                    foreach (string key in apList.Keys)
                        {
                        PDFStream pdfStream = m_oDoc.GetXRefItem(apList[key]) as PDFStream;
                        if (pdfStream != null)
                            {
                            // Keys are decoded as PDF text strings, so the cache key can differ
                            // from the raw tree key.
                            string sName = new PDFTextString(PDFUtil.StrToByte(key)).Value;
                            m_oDocAppearanceStreams.Add(sName, new FormObject(m_oDoc, pdfStream));
                            }
                        }
                    }

                return m_oDocAppearanceStreams;
                }
            }

        /// <summary>
        /// Adds the appearance stream.
        /// </summary>
        /// <param name="pFormObject">The form object.</param>
        /// <param name="pName">The name.</param>
        internal void AddAppearanceStream(FormObject pFormObject, string pName)
            {
            string sKeyName = pName;
            PDFTree<string> dAP = null;
            if (m_oNameDictionary == null)
                {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                dAP = new PDFTree<string>(m_oDoc);

                PDFDictionary dNames = new PDFDictionary();
                dNames["AP"] = dAP.PDFXRefPtr;
                m_oDoc.Add(dNames);
                m_oDict[KEY_NAMES] = dNames.PDFXRefPtr;
                }
            else
                {
                dAP = m_oNameDictionary.GetNameTree("AP");
                }

            // Ensure the new appearance will overwrite any existing appearance.
            dAP.Delete(sKeyName, false);

            // Add the new appearance.
            dAP.Add(sKeyName, pFormObject.Dict.PDFXRefPtr, false);

            // The cache is updated only when it is already loaded.
            if (null != m_oDocAppearanceStreams)
                m_oDocAppearanceStreams[pName] = pFormObject;

            if (m_oNameDictionary == null)
                {
                m_oNameDictionary = new NameDictionary(m_oDoc, m_oDict[KEY_NAMES]);
                }
            }

        /// <summary>
        /// Deletes the appearance stream.
        /// </summary>
        /// <param name="pName">The name.</param>
        public bool DeleteAppearanceStream(string pName)
            {
            if (m_oNameDictionary == null)
                {
                return false;
                }

            string sKeyName = pName;
            m_oNameDictionary.GetNameTree("AP").Delete(sKeyName, false);

            // Remove the entry from the document cache list if it exists.
            if (null != m_oDocAppearanceStreams)
                m_oDocAppearanceStreams.Remove(pName);

            return true;
            }
        #endregion
        /// <summary>
        /// Gets or sets a value that specifies the page layout
        /// </summary>
        /// <value>A value that specifies the page layout</value>
        public PageLayoutEnum PageLayout
            {
            get { return m_ePageLayout; }
            set
                {
                if (m_ePageLayout != value)
                    {
                    m_oDoc.Edit(PDFXRefPtr);

                    m_ePageLayout = value;

                    // NotSet removes the key instead of writing it.
                    if (PageLayoutEnum.None == value)
                        {
                        // Remove the key from the catalog dictionary
                        m_oDict.Remove(KEY_PAGELAYOUT);
                        }
                    else
                        {
                        m_oDict[KEY_PAGELAYOUT] = new PDFName(value.ToString(), false);
                        }
                    }
                }
            }

        /// <summary>
        /// Gets or sets a value that specifies the document PageMode
        /// </summary>
        /// <value>A value that specifies the how the document should be displayed</value>
        public PageModeEnum PageMode
            {
            get { return m_ePageMode; }
            set
                {
                if (m_ePageMode != value)
                    {
                    m_oDoc.Edit(PDFXRefPtr);

                    m_ePageMode = value;

                    // UseNone removes the key instead of writing it.
                    if (PageModeEnum.UseNone == value)
                        {
                        // Remove the key from the catalog dictionary
                        m_oDict.Remove(KEY_PAGEMODE);
                        }
                    else
                        {
                        m_oDict[KEY_PAGEMODE] = new PDFName(value.ToString(), false);
                        }
                    }
                }
            }

        /// <summary>
        /// Gets a value indicating whether anything in this document has changed which requires it to be changed
        /// prior to being opened in its renderable context.
        /// </summary>
        /// <value>
        /// A value that specifies the previous document preferences
        /// </value>
        public bool NeedsRendering
            {
            get
                {
                if (!m_oDict.ContainsKey(KEY_NEEDSRENDERING))
                    {
                    return false;
                    }

                PDFBool needsRendering = m_oDict[KEY_NEEDSRENDERING] as PDFBool;

                if (null == needsRendering)
                    {
                    return false;
                    }

                return needsRendering.Value;
                }
            }

        /// <summary>
        /// Gets a value that specifies the NonFullScreenPageMode
        /// </summary>
        /// <value>A value that specifies the NonFullScreenPageMode</value>
        public PageModeEnum NonFullScreenPageMode
            {
            get
                {
                PDFDictionary vp = m_oDict["ViewerPreferences"] as PDFDictionary;

                if (vp == null)
                    {
                    return PageModeEnum.UseNone;
                    }

                PDFName noFullScreenMode = vp["NonFullScreenPageMode"] as PDFName;

                if (noFullScreenMode == null)
                    {
                    return PageModeEnum.UseNone;
                    }

                // Enum.Parse throws for a name that is not a PageModeEnum member.
                return (PageModeEnum)Enum.Parse(typeof(PageModeEnum), noFullScreenMode.Value);
                }
            set
                {
                // FullScreen and UseAttachments are rejected as non-full-screen modes.
                if ((value == PageModeEnum.FullScreen) || (value == PageModeEnum.UseAttachments))
                    {
                    throw new ArgumentException(value.ToString() + Properties.Resources.ErrMsgNotAllowedInNonFullScreenPageMode);
                    }

                PDFDictionary vp = m_oDict["ViewerPreferences"] as PDFDictionary;

                if (vp == null)
                    {
                    vp = new PDFDictionary();
                    m_oDict["ViewerPreferences"] = vp;
                    }

                PDFObject noFullScreenMode = vp["NonFullScreenPageMode"];

                vp["NonFullScreenPageMode"] = new PDFName(value.ToString(), false);
                }
            }

        /// <summary>
        /// Gets a value indicating whether this document is tagged for accessibility
        /// </summary>
        /// <value><c>true</c> if this document is tagged, otherwise, <c>false</c></value>
        public bool IsTagged
            {
            get
                {
                PDFDictionary oMarkInfo = m_oDict[KEY_MARKINFO] as PDFDictionary;

                if (oMarkInfo == null)
                    {
                    return false;
                    }

                PDFBool oMarked = oMarkInfo["Marked"] as PDFBool;

                if (oMarked == null)
                    {
                    return false;
                    }

                return oMarked.Value;
                }
            }

        /// <summary>
        /// Gets or sets a value indicating whether or not the menubar is hidden
        /// </summary>
        /// <value>
        /// <c>true</c> if is hidden, <c>false</c> if it is visible
        /// </value>
        public bool HideMenuBar
            {
            get { return GetViewerPref("HideMenubar"); }
            set { SetViewerPref("HideMenubar", value); }
            }

        /// <summary>
        /// Gets or sets a value indicating whether or not the toolbar is hidden
        /// </summary>
        /// <value>
        /// <c>true</c> if is hidden, <c>false</c> if it is visible
        /// </value>
        public bool HideToolbar
            {
            get { return GetViewerPref("HideToolbar"); }
            set { SetViewerPref("HideToolbar", value); }
            }

        /// <summary>
        /// Gets or sets a value indicating whether or not the Window UI is hidden
        /// </summary>
        /// <value>
        ///   <c>true</c> if is hidden; otherwise, <c>false</c>.
        /// </value>
        public bool HideWindowUI
            {
            get { return GetViewerPref("HideWindowUI"); }
            set { SetViewerPref("HideWindowUI", value); }
            }

        /// <summary>
        /// Gets or sets a value indicating whether or not the window should fit the page
        /// </summary>
        /// <value>
        ///   <c>true</c> if [fit window]; otherwise, <c>false</c>.
        /// </value>
        public bool FitWindow
            {
            get { return GetViewerPref("FitWindow"); }
            set { SetViewerPref("FitWindow", value); }
            }

        /// <summary>
        /// Gets or sets a value indicating whether or not the window should be centered
        /// </summary>
        /// <value>
        ///   <c>true</c> if [center window]; otherwise, <c>false</c>.
        /// </value>
        public bool CenterWindow
            {
            get { return GetViewerPref("CenterWindow"); }
            set { SetViewerPref("CenterWindow", value); }
            }

        /// <summary>
        /// Gets or sets a value indicating whether or not the docInfo title should be displayed
        /// </summary>
        /// <value>
        ///   <c>true</c> if [display doc title]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayDocTitle
            {
            get { return GetViewerPref("DisplayDocTitle"); }
            set { SetViewerPref("DisplayDocTitle", value); }
            }

        /// <summary>
        /// Gets or sets the whether or not to open the document in full screen mode. True for yes, false for no.
        /// </summary>
        /// <value>If true, it will open in full screen mode, otherwise no (window position is saved)</value>
        public bool FullScreenMode
            {
            get
                {
                PDFName pageMode = m_oDict[KEY_PAGEMODE] as PDFName;

                if (pageMode == null)
                    {
                    return false;
                    }
                else
                    {
                    return pageMode.Value == PageModeEnum.FullScreen.ToString();
                    }
                }
            set
                {
                PDFName pageMode = m_oDict[KEY_PAGEMODE] as PDFName;

                if ((pageMode == null) && (value))
                    {
                    pageMode = new PDFName(PageModeEnum.FullScreen.ToString(), false);
                    m_oDoc.Edit(PDFXRefPtr);
                    m_oDict[KEY_PAGEMODE] = pageMode;
                    }
                else if ((pageMode != null) && (!value))
                    {
                    m_oDoc.Edit(PDFXRefPtr);
                    m_oDict.Remove(KEY_PAGEMODE);
                    }
                }
            }

        /// <summary>
        /// Gets the trigger document.
        /// </summary>
        /// <value>
        /// The trigger document.
        /// </value>
        public TriggerDocument TriggerDocument
            {
            get { return m_oTriggerDocument; }
            }

        /// <summary>
        /// Returns whether or not this DocCategory has AA keys atached to it
        /// </summary>
        public bool HasAA
            {
            get { return m_oDict.ContainsKey(KEY_AA); }
            }

        /// <summary>
        /// Clears the AA.
        /// </summary>
        public void AAClear()
            {
            if (m_oDict.ContainsKey(KEY_AA))
                {
                m_oDoc.Edit(m_oDict);
                m_oDict.Remove(KEY_AA);
                }

            // The trigger document is rebuilt after the removal, so it holds only the open action.
            m_oTriggerDocument = new TriggerDocument(m_oDoc, m_oDict[KEY_AA], m_oDict[KEY_OPENACTION]);
            }

        /// <summary>
        /// Gets or sets a string specifying the document base used to resolve URI Actions.
        /// Can apply on any type of URI shown below.
        /// Hypertext transfer protocol (http): SCHEME://DOMAIN/PATH
        /// File Path on the same hard drive: /C:/URLWRIT/PosFold/Example.txt
        /// File Path on a network, but running PDF in a browser:  //NetworkName/RemotePath/File.txt
        /// E-mail: SCHEME:NAME@DOMAIN
        /// </summary>
        /// <value>The URI string.</value>
        public string BaseURI
            {
            get
                {
                return m_sBaseURI;
                }
            set
                {
                PDFDictionary obj = m_oDoc.GetXRefItem(m_oDict[KEY_URI]) as PDFDictionary;

                if (obj == null)
                    {
                    obj = new PDFDictionary();
                    m_oDict[KEY_URI] = obj;
                    }

                m_oDoc.Edit(obj.PDFXRefPtrRoot);
                // The base URI is escaped when stored and unescaped when loaded, so the property
                // always holds the unescaped form.
                obj["Base"] = new PDFString(Uri.EscapeDataString(value), PDFStringEncodeEnum.HEX_NONASCII);
                m_sBaseURI = value;
                }
            }

        /// <summary>
        /// Deletes the open action.
        /// </summary>
        /// <param name="pForceDelete">if set to <c>true</c> [force delete].</param>
        public void DeleteOpenAction(bool pForceDelete)
            {
            if (m_oDict.ContainsKey(KEY_OPENACTION))
                {
                // The trigger document decides whether the open action may be removed.
                // pForceDelete is passed on to that check.
                if (m_oTriggerDocument.CheckRemoveOpenAction(pForceDelete))
                    {
                    try
                        {
                        m_oDoc.TransactionStart(Properties.Resources.StrDeleteOpenAction, DocTransRebuildEnum.doc);
                        m_oDoc.Edit(m_oDict.PDFXRefPtr);
                        m_oDict.Remove(KEY_OPENACTION);
                        }
                    finally
                        {
                        m_oDoc.TransactionEnd();
                        }
                    }
                }
            }

        /// <summary>
        /// Sets the open action as Fit Page to the specified page.
        /// </summary>
        /// <param name="pPage">The page to set the open action on.</param>
        public void SetOpenActionFitPage(Page pPage)
            {
            ActionGoTo oAction = m_oTriggerDocument.ActionOpen as ActionGoTo;
            if (oAction != null)
                {
                Destination oDestination = oAction.Destination;
                // Nothing changes when the open action already fits this page.
                if (oDestination.Page == pPage && oDestination.DesintationType == Destination.DestinationTypeEnu.Fit)
                    {
                    return;
                    }
                }

            m_oDoc.Edit(PDFXRefPtr);
            ActionGoTo oNewAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            oNewAction.EditFit(pPage);

            m_oDict[KEY_OPENACTION] = oNewAction.PDFXRefPtr;
            //Refresh the action in the trigger event
            m_oTriggerDocument.UpdateActionOpen(oNewAction);
            }

        /// <summary>
        /// Sets the open action to Fit Width on the specified page.
        /// </summary>
        /// <param name="pPage">The page to set the fit on.</param>
        public void SetOpenActionFitWidth(Page pPage)
            {
            ActionGoTo oAction = m_oTriggerDocument.ActionOpen as ActionGoTo;
            if (oAction != null)
                {
                Destination oDestination = oAction.Destination;
                // These comparisons must match the values written by EditFitH below, or the early
                // return never fires.
                if (oDestination.Page == pPage && oDestination.DesintationType == Destination.DestinationTypeEnu.FitH
                         && oDestination.Params.Length == 1 && oDestination.Params[0] == -32768f)
                    {
                    return;
                    }
                }

            m_oDoc.Edit(PDFXRefPtr);
            ActionGoTo oNewAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            oNewAction.EditFitH(pPage, -32768f);

            m_oDict[KEY_OPENACTION] = oNewAction.PDFXRefPtr;
            //Refresh the action in the trigger event
            m_oTriggerDocument.UpdateActionOpen(oNewAction);
            }

        /// <summary>
        /// Sets the open action to Fit Height on the specified page.
        /// </summary>
        /// <param name="pPage">The page to set the fit on.</param>
        public void SetOpenActionFitHeight(Page pPage)
            {
            ActionGoTo oAction = m_oTriggerDocument.ActionOpen as ActionGoTo;
            if (oAction != null)
                {
                Destination oDestination = oAction.Destination;
                if (oDestination.Page == pPage && oDestination.DesintationType == Destination.DestinationTypeEnu.FitV
                         && oDestination.Params.Length == 1 && oDestination.Params[0] == -32768f)
                    {
                    return;
                    }
                }

            m_oDoc.Edit(PDFXRefPtr);
            ActionGoTo oNewAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            oNewAction.EditFitV(pPage, -32768f);

            m_oDict[KEY_OPENACTION] = oNewAction.PDFXRefPtr;
            //Refresh the action in the trigger event
            m_oTriggerDocument.UpdateActionOpen(oNewAction);
            }

        /// <summary>
        /// Sets the open action to Fit Visible on the specified page.
        /// </summary>
        /// <param name="pPage">The page to set the fit on.</param>
        public void SetOpenActionFitVisible(Page pPage)
            {
            ActionGoTo oAction = m_oTriggerDocument.ActionOpen as ActionGoTo;
            if (oAction != null)
                {
                Destination oDestination = oAction.Destination;
                if (oDestination.Page == pPage && oDestination.DesintationType == Destination.DestinationTypeEnu.FitBH
                         && oDestination.Params.Length == 1 && oDestination.Params[0] == -32768f)
                    {
                    return;
                    }
                }

            m_oDoc.Edit(PDFXRefPtr);
            ActionGoTo oNewAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            oNewAction.EditFitBH(pPage, -32768f);

            m_oDict[KEY_OPENACTION] = oNewAction.PDFXRefPtr;
            //Refresh the action in the trigger event
            m_oTriggerDocument.UpdateActionOpen(oNewAction);
            }

        /// <summary>
        /// Sets the default open action on the specified page.
        /// </summary>
        /// <param name="pPage">The page to set the default open action on.</param>
        public void SetOpenActionDefault(Page pPage)
            {
            ActionGoTo oAction = m_oTriggerDocument.ActionOpen as ActionGoTo;
            if (oAction != null)
                {
                Destination oDestination = oAction.Destination;
                // This matches the destination written by EditXYZ(pPage), so an unchanged default
                // is not rewritten.
                if (oDestination.Page == pPage && oDestination.DesintationType == Destination.DestinationTypeEnu.XYZ
                        && oDestination.Params.Length == 3 && oDestination.Params[0] == -1f
                        && oDestination.Params[1] == -1f && oDestination.Params[2] == -1f)
                    {
                    return;
                    }
                }

            m_oDoc.Edit(PDFXRefPtr);
            ActionGoTo oNewAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            oNewAction.EditXYZ(pPage);

            m_oDict[KEY_OPENACTION] = oNewAction.PDFXRefPtr;
            //Refresh the action in the trigger event
            m_oTriggerDocument.UpdateActionOpen(oNewAction);
            }

        /// <summary>
        /// Sets the open action XYZ.
        /// </summary>
        /// <param name="pPage">The page to set the open action on.</param>
        /// <param name="pScale">The scale. 100% == 1.0</param>
        public void SetOpenActionXYZ(Page pPage, float pScale)
            {
            ActionGoTo oAction = m_oTriggerDocument.ActionOpen as ActionGoTo;
            if (oAction != null)
                {
                Destination oDestination = oAction.Destination;
                if (oDestination.Page == pPage && oDestination.DesintationType == Destination.DestinationTypeEnu.XYZ
                        && oDestination.Params.Length == 3 && oDestination.Params[0] == -32768f
                        && oDestination.Params[1] == -32768f && BBMath.Equals(oDestination.Params[2], pScale))
                    {
                    return;
                    }
                }

            m_oDoc.Edit(PDFXRefPtr);
            ActionGoTo oNewAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            oNewAction.EditXYZ(pPage, new BBPointF(-32768f, -32768f), pScale);

            m_oDict[KEY_OPENACTION] = oNewAction.PDFXRefPtr;
            //Refresh the action in the trigger event
            m_oTriggerDocument.UpdateActionOpen(oNewAction);
            }
        #region MetaData
        /// <summary>
        /// Gets the meta data.
        /// </summary>
        /// <value>The meta data.</value>
        internal PDFStream MetaData
            {
            get
                {
                return m_oDoc.GetXRefItem(m_oMetadata) as PDFStream;
                }
            }

        /// <summary>
        /// Deletes the metadata.
        /// </summary>
        internal void DeleteMetadata()
            {
            bool bEdited = false;
            try
                {
                m_oDoc.TransactionStart("*");
                bEdited = true;

                //* Delete this pages Metadata Ptr
                if (m_oDict.ContainsKey(KEY_METADATA))
                    {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    m_oDict.Remove(KEY_METADATA);
                    }

                //* Then loop through the page objects and notes to remove all the meta data from all the objects.
                m_oPages.DeleteMetadata();

                m_oDoc.TransactionEnd();

                bEdited = false;
                }
            catch (Exception ex)
                {
                if (bEdited)
                    {
                    m_oDoc.TransactionCancel(true);
                    }

                PDFUtil.Report.Err(ex);
                }

            // The field is cleared even when the transaction failed and was cancelled.
            m_oMetadata = null;
            }
        #endregion MetaData

        /// <summary>
        /// Sets the version.
        /// </summary>
        /// <param name="pVersion">The p version.</param>
        internal void SetVersion(float pVersion)
            {
            // The version only rises. A lower or equal value leaves both the field and the catalog
            // unchanged.
            if (pVersion > m_fVersion)
                {
                m_fVersion = pVersion;
                m_oDoc.Edit(this.PDFXRefPtr);
                m_oDict[KEY_VERSION] = new PDFName(pVersion.ToString(PDFUtil.NFI), false);
                }
            }

        /// <summary>
        /// Re indexes all the pages, and all the underlining objects.
        /// </summary>
        internal void ReindexPages()
            {
            m_oPages.Reindex();
            }

        #region Internal Functions
        /// <summary>
        /// Rebuilds the pages.
        /// </summary>
        private void RebuildPages()
            {
            if (m_oPages != null)
                {
                m_oPages.Dispose();
                }

            int iPageCount = 0;
            // Rebuilding disposes the old page tree and reads Pages from the current catalog
            // dictionary.
            PDFXRefPtr oPageXRef = m_oDict[KEY_PAGES] as PDFXRefPtr;
            PDFDictionary pageRoot = m_oDoc.GetXRefItem(oPageXRef) as PDFDictionary;

            m_oPages = new Pages();
            m_oPages.Initialize(this, pageRoot, ref iPageCount);
            }

        /// <summary>
        /// Sets the page layout.
        /// </summary>
        /// <param name="pObj">The p obj.</param>
        private void SetPageLayout(PDFObject pObj)
            {
            PDFName oName = pObj as PDFName;

            if (oName != null)
                {
                String sVal = oName.Value;

                // The loop walks every value from SinglePage to TwoPageRight and compares names,
                // so it relies on those members being contiguous in the enum. A name with no
                // matching member leaves m_ePageLayout at NotSet.
                for (PageLayoutEnum plIndex = PageLayoutEnum.SinglePage; plIndex <= PageLayoutEnum.TwoPageRight; plIndex++)
                    {
                    if (plIndex.ToString() == sVal)
                        {
                        m_ePageLayout = plIndex;
                        break;
                        }
                    }
                }
            }

        /// <summary>
        /// Sets the page mode.
        /// </summary>
        /// <param name="pObj">The p obj.</param>
        private void SetPageMode(PDFObject pObj)
            {
            PDFName oName = pObj as PDFName;

            if (oName != null)
                {
                String sVal = oName.Value;

                // This works the same way as SetPageLayout. It relies on UseNone through
                // UseAttachments being contiguous, and an unknown name leaves the mode at UseNone.
                for (PageModeEnum pmIndex = PageModeEnum.UseNone; pmIndex <= PageModeEnum.UseAttachments; pmIndex++)
                    {
                    if (pmIndex.ToString() == sVal)
                        {
                        m_ePageMode = pmIndex;
                        break;
                        }
                    }
                }
            }

        /// <summary>
        /// Gets the View Preference
        /// </summary>
        /// <param name="key">The key of the value requested</param>
        /// <returns>returns false if there are no preferreces, PDFBool match if there are</returns>
        private bool GetViewerPref(string key)
            {
            PDFDictionary vp = m_oDict["ViewerPreferences"] as PDFDictionary;

            if (vp == null)
                {
                return false;
                }

            PDFBool val = vp[key] as PDFBool;

            if (val != null)
                {
                return val.Value;
                }

            return false;
            }

        /// <summary>
        /// Sets the viewer preference.
        /// </summary>
        /// <param name="pKey">The p key.</param>
        /// <param name="pValue">if set to <c>true</c> [p value].</param>
        private void SetViewerPref(string pKey, bool pValue)
            {
            PDFDictionary vp = m_oDict["ViewerPreferences"] as PDFDictionary;

            // Add a true value
            if (pValue)
                {
                // create a new VP dict.
                if (vp == null)
                    {
                    m_oDoc.Edit(PDFXRefPtr);
                    vp = new PDFDictionary();
                    m_oDict["ViewerPreferences"] = vp;
                    }

                PDFBool val = vp[pKey] as PDFBool;

                // Create a new value.
                if (null == val)
                    {
                    m_oDoc.Edit(PDFXRefPtr);
                    val = new PDFBool(pValue);
                    vp[pKey] = val;
                    }

                // If the value has changed, update it, and the document.
                if (val.Value != pValue)
                    {
                    m_oDoc.Edit(PDFXRefPtr);
                    vp[pKey] = new PDFBool(pValue);
                    }
                }
            // Delete a true value
            else
                {
                // Removing a key that does not exist does nothing.
                if (vp == null)
                    {
                    return;
                    }

                PDFBool val = vp[pKey] as PDFBool;
                if (null == val)
                    {
                    return;
                    }

                // If the value has changed, remove it, and update the document.
                if (val.Value != pValue)
                    {
                    m_oDoc.Edit(PDFXRefPtr);
                    vp.Remove(pKey);
                    }
                }
            }

        #endregion Internal Functions

        #region Copy / cleanse Operations

        /// <summary>
        /// Copies the outline.
        /// </summary>
        /// <param name="pSourceDoc">The doc to copy the outline from.</param>
        /// <param name="pagesCopied">The p pages copied.</param>
        /// <param name="pObjHash">The p obj hash.</param>
        /// <param name="pProgressID">The progress id for reporting progress.</param>
        /// <param name="pBookmarkPageOffset">The page index offset for the copy.</param>
        /// <param name="sourcePages">The source page indexes that were copied.</param>
        /// <param name="pOutlineItemsToPostProcess">Collects outline items whose destinations need post processing.</param>
        internal void CopyOutline(Document pSourceDoc, PDFPages pagesCopied, Dictionary<PDFXRefPtr, PDFObject> pObjHash,
              int pProgressID, int pBookmarkPageOffset, List<int> sourcePages, List<DestinationInfo> pOutlineItemsToPostProcess)
            {
            // Nothing is added when no pages were copied.
            if (pagesCopied.Count > 0)
                {
                Outline srcOutline = pSourceDoc.DocCatalog.m_oOutline;
                Outline destOutline = this.m_oOutline;
                if (destOutline == null)
                    {
                    destOutline = CreateOutline();
                    }
                ActionGoTo pageAction = AAction.CreateAction(m_oDoc,AAction.ActionTypeEnu.Goto) as ActionGoTo;
                pageAction.EditFit(pagesCopied[0]);

                if (srcOutline != null)
                    {
                    // First, create the document item
                    OutlineItem docParentItem = null;
                    OutlineItem lastItem = destOutline.Last;
                    string sourceDocName = Path.GetFileNameWithoutExtension(pSourceDoc.FileName);
                    // All copied bookmarks hang under one item named after the source file. That
                    // item is reused when the last top-level bookmark already has that title, so
                    // repeated copies from one file share a parent.
                    if (lastItem == null)
                        {
                        docParentItem = destOutline.AddChild(sourceDocName, pageAction);
                        }
                    else
                        {
                        if (lastItem.Title != sourceDocName)
                            {
                            docParentItem = lastItem.AddSibling(sourceDocName, pageAction, false);
                            }
                        else
                            {
                            docParentItem = lastItem;
                            }
                        }

                    int iPageCopyCount = 0;
                    Dictionary<long, OutlineItem> addedParentItems = new Dictionary<long, OutlineItem>();

                    foreach (int pageIndex in sourcePages)
                        {
                        Page pageCopied = pagesCopied[iPageCopyCount++];
                        Page sourcePage = pSourceDoc.Pages[pageIndex];
                        ActionGoTo hyperAction = AAction.CreateAction(m_oDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                        hyperAction.EditFit(pageCopied);
                        // The target index adds m_addedPages, which grows with each call, so
                        // copies appended one after another point past the pages of earlier
                        // copies.
                        AddOutlineSiblings(srcOutline.First, docParentItem, hyperAction, sourcePage, addedParentItems, sourcePage.Index + m_addedPages + pBookmarkPageOffset, pOutlineItemsToPostProcess);
                        }
                    }
                else
                    {
                    //A new Outline item is created since there are none in the source document.
                    destOutline.AddChild(Path.GetFileNameWithoutExtension(pSourceDoc.FileName), pageAction);
                    }

                // m_addedPages is never reset in this class, so it keeps growing across every call
                // to this method.
                m_addedPages += sourcePages.Count;
                }
            }

        /// <summary>
        /// Adds the outline siblings.  We need to take any source outline item that
        /// lands on a page that we copied, so we can add it to the destination document.
        /// </summary>
        /// <param name="oi">The oi.</param>
        /// <param name="parentItem">The p item.</param>
        /// <param name="pageAction">The p page action.</param>
        /// <param name="sourcePage">The source page whose outline items are included.</param>
        /// <param name="addedParentItems">Dictionary containing already added parent outline items and their associated source doc nodes</param>
        /// <param name="targetPageIndex">The page index of the target in the destination document.</param>
        /// <param name="pOutlineItemsToPostProcess">Collects outline items whose destinations need post processing.</param>
        private void AddOutlineSiblings(OutlineItem oi, OutlineItem parentItem, ActionGoTo pageAction, Page sourcePage, Dictionary<long, OutlineItem> addedParentItems, int targetPageIndex, List<DestinationInfo> pOutlineItemsToPostProcess)
            {
            AAction destAction;
            OutlineItem curOutlineItem = parentItem;

            while (oi != null)
                {
                // The source pointer's hash keys the copy made for this item. Children met while
                // handling later pages can then attach under the copy already made.
                long hash = oi.PDFXRefPtr.HashCode;

                // Check if the outline item target page is the source page we are copying from
                // If so, add it to our outline of the new copied/merged document
                if (CheckTargetPage(oi, sourcePage))
                    {
                    destAction = null;

                    // Figure out which type of action it is
                    if (oi.Action != null && !(oi.Action is ActionGoTo))
                        {
                        destAction = oi.Action.Copy(m_oDoc);
                        }
                    else if (oi.Destination != null)
                        {
                        // Non-GoTo actions are copied as they are. Destinations are rebuilt
                        // against the target page index.
                        destAction = ActionGoTo.FromDestination(m_oDoc, oi.Destination, targetPageIndex);
                        }

                    ActionGoTo actionAsGoto = oi.Action as ActionGoTo;
                    if (actionAsGoto != null)
                        {
                        // GoTo bookmarks are first added with the page action. Their real
                        // destination is recorded for the caller to apply after all pages are in
                        // place.
                        curOutlineItem = parentItem.AddChild(oi.Title, pageAction);
                        DestinationInfo info = new DestinationInfo()
                            {
                            OutlineItem = curOutlineItem,
                            PageIndex = targetPageIndex,
                            DestinationType = actionAsGoto.Destination.DesintationType,
                            Params = actionAsGoto.Destination.Params
                            };
                        pOutlineItemsToPostProcess?.Add(info);
                        }
                    else if (destAction != null)
                        {
                        curOutlineItem = parentItem.AddChild(oi.Title, destAction);
                        }

                    if (!addedParentItems.ContainsKey(hash))
                        {
                        addedParentItems.Add(hash, curOutlineItem);
                        }
                    }
                // Recurse through our target page
                if (oi.Count != 0)
                    {
                    // If already added items, check for a child item
                    if (addedParentItems.ContainsKey(hash))
                        curOutlineItem = addedParentItems[hash];

                    AddOutlineSiblings(oi.First, curOutlineItem, pageAction, sourcePage, addedParentItems, targetPageIndex, pOutlineItemsToPostProcess);
                    }

                oi = oi.Next;
                }
            }

        /// <summary>
        /// Checks the target page of an outline item to determine if it
        /// either has the source page as the target or traverses the parents
        /// looking for its target page.
        /// </summary>
        /// <param name="oi">The oi.</param>
        /// <param name="sourcePage">The source page.</param>
        /// <returns></returns>
        private bool CheckTargetPage(OutlineItem oi, Page sourcePage)
            {
            // Reaching null means no ancestor or earlier sibling had a target, and such items are
            // treated as matching every page.
            if (oi == null)
                return true;

            // Use this for after pages are rendered
            if (oi.TargetPage != null)
                {
                return (oi.TargetPage == sourcePage);
                }
            else if (oi.Destination != null)
                {
                return (oi.Destination.Page == sourcePage);
                }

            // If here look up the siblings and parents
            OutlineItem oiItem = oi.Prev != null ? oi.Prev : oi.Parent;
            return CheckTargetPage(oiItem, sourcePage);
            }

        /// <summary>
        /// Gets the excluded acro fields.
        /// </summary>
        /// <param name="pRoot">The p root.</param>
        /// <param name="pIncludedPages">The p included pages.</param>
        /// <param name="pExcluded">The p excluded.</param>
        private void GetExcludedAcroFieldsRecur(AcroFormField pRoot, HashSet<Page> pIncludedPages, HashSet<PDFXRefPtr> pExcluded)
            {
            bool bInclude = false;
            // A field with kids is kept if any kid is kept. A leaf is kept only if its widget sits
            // on an included page. Everything else is added to the excluded set.
            if (pRoot.Kids != null && pRoot.Kids.Count > 0)
                {
                foreach (AcroFormField oField in pRoot.Kids)
                    {
                    // Kids are processed first so their exclusion is known before the parent
                    // decides.
                    GetExcludedAcroFieldsRecur(oField, pIncludedPages, pExcluded);

                    // See if we have none excluded.
                    if (!bInclude && (!pExcluded.Contains(oField.Dict.PDFXRefPtr)))
                        {
                        bInclude = true;
                        }
                    }
                }
            else if (pRoot.Widget != null && pRoot.Widget.Page != null)
                {
                if (pIncludedPages.Contains(pRoot.Widget.Page))
                    {
                    // We found an included page so add all parents.
                    bInclude = true;
                    }
                }

            if (!bInclude)
                {
                pExcluded.Add(pRoot.Dict.PDFXRefPtr);
                }
            }

        /// <summary>
        /// Gets the excluded acro fields.
        /// </summary>
        /// <param name="pAcroform">The p acroform.</param>
        /// <param name="pIncludedPages">The p included pages.</param>
        /// <returns></returns>
        internal List<PDFXRefPtr> GetExcludedAcroFields(AcroForm pAcroform, HashSet<Page> pIncludedPages)
            {
            // Use a hashlist while building excluded list to be performat when doing checks to find parents with included children.
            HashSet<PDFXRefPtr> htExcluded = new HashSet<PDFXRefPtr>();
            if (pAcroform != null && pAcroform.Fields != null)
                {
                foreach (AcroFormField oField in pAcroform.Fields)
                    {
                    GetExcludedAcroFieldsRecur(oField, pIncludedPages, htExcluded);
                    }
                }

            return new List<PDFXRefPtr>(htExcluded);
            }

        /// <summary>
        /// Imports the FDF Annoations into this document
        /// </summary>
        /// <param name="pFDFSourceDoc">The source document</param>
        /// <param name="pFDFAnnots">The FDFAnnot dictionaries to import</param>
        /// <returns><c>true</c> if succesful, otherwise <c>false</c></returns>
        internal bool ImportFDFAnnoations(FDF.FDFDocument pFDFSourceDoc, List<PDFDictionary> pFDFAnnots)
            {
            // Sanity
            if (pFDFSourceDoc == null || pFDFAnnots == null || pFDFAnnots.Count == 0)
                return false;

            // Sanity check and check for AP instrsuctions
            Dictionary<PDFXRefPtr, PDFObject> htQueue = new Dictionary<PDFXRefPtr, PDFObject>();
            // The loop runs backwards so RemoveAt does not shift entries that are still to be
            // visited.
            for (int i = pFDFAnnots.Count - 1; i >= 0; i--)
                {
                PDFDictionary fdfAnnot = pFDFAnnots[i];

                // Load and sanity
                PDFString pNM = pFDFSourceDoc.GetXRefItem(fdfAnnot["NM"]) as PDFString;
                PDFNumber pPgNum = pFDFSourceDoc.GetXRefItem(fdfAnnot["Page"]) as PDFNumber;

                // Nix it: no pagenum, invalid page, same nm (if valid)
                if (pPgNum == null || pPgNum.ValueInt >= Pages.Count)
                    pFDFAnnots.RemoveAt(i);
                else if (pNM != null && Pages[pPgNum.ValueInt].Annotations.Find(pNM.Value) != null)
                    pFDFAnnots.RemoveAt(i);
                else
                    {
                    // Check for existing object
                    PDFObject oPdfObj;
                    // A pointer may already be queued with a null value from an earlier
                    // annotation's reference scan. The real dictionary then replaces the null.
                    if (htQueue.TryGetValue(fdfAnnot.PDFXRefPtr, out oPdfObj))
                        {
                        if (null == oPdfObj)
                            htQueue[fdfAnnot.PDFXRefPtr] = fdfAnnot;
                        }
                    else
                        htQueue.Add(fdfAnnot.PDFXRefPtr, fdfAnnot);

                    // Get all referenced objects
                    PDFObject.GetPtrBasedObjects(pFDFSourceDoc.XRefList, pFDFSourceDoc.Stream, fdfAnnot, htQueue, false, false, false, null);
                    }
                }

            // Now clone and write them back out (must do after getting all pointers 1234 levels deep)
            foreach (PDFXRefPtr oPtr in new List<PDFXRefPtr>(htQueue.Keys))
                {
                // clone
                int i = -1;
                PDFObject pObject = htQueue[oPtr];
                if (pObject is PDFDictionary)
                    i = pFDFAnnots.IndexOf(pObject as PDFDictionary);
                // A reference that could not be loaded is written as a PDF null so remapping still
                // finds a target.
                pObject = pObject != null ? pObject.Clone() : PDFNull.PDF_NULL;
                if (i >= 0)
                    pFDFAnnots[i] = pObject as PDFDictionary;

                // write
                htQueue[oPtr] = m_oDoc.Add(pObject);
                }

            // Remap pointers
            foreach (PDFObject oPDF in htQueue.Values)
                {
                PDFObject oTemp = ((PDFXRef)oPDF).GetObject();
                PDFObject.RemapPointers(htQueue, oTemp);
                }

            // Finally we need to create the annots
            List<DradeZa.Annotations.Annotation> oList = new List<Annotations.Annotation>();
            foreach (PDFDictionary oDict in pFDFAnnots)
                {
                // Must have a page number
                if (null == oDict)
                    continue;
                PDFNumber pPgNum = oDict["Page"] as PDFNumber;
                if (pPgNum != null && pPgNum.ValueInt < Pages.Count)
                    {
                    // The FDF page index is replaced with a P pointer to the matching page of this
                    // document.
                    oDict.Remove("Page");
                    Page oPage = Pages[pPgNum.ValueInt];
                    oDict["P"] = oPage.PDFXRefPtr;
                    // Create and add to page's Annots
                    Annotations.Annotation oAnnot = Annotations.Annotation.FromPDFObject(m_oDoc, oPage, oDict);
                    oPage.Annotations.Add(oAnnot);
                    oList.Add(oAnnot);
                    }
                }

            // Rebuild
            foreach (DradeZa.Annotations.Annotation oAnnot in oList)
                {
                if (oAnnot.Dict.ContainsKey("AP"))
                    {
                    // Annotations with an appearance are rebuilt only when BuildReplyStructure
                    // reports a change. Otherwise the imported appearance is kept and only the
                    // update notifications fire.
                    if (oAnnot is Annotations.AnnotationMarkup && ((Annotations.AnnotationMarkup)oAnnot).BuildReplyStructure(null, null))
                        {
                        oAnnot.Edit();
                        oAnnot.Rebuild();
                        }
                    else
                        {
                        // Flag changes for import
                        m_oDoc.Documents.DoAnnotationBeforeUpdate(oAnnot);
                        m_oDoc.Documents.DoAnnotationUpdate(oAnnot);
                        m_oDoc.Documents.DoAnnotationUpdateTransactionEnd(oAnnot);
                        }
                    }
                else
                    {
                    // Change rendering attributes
                    if (oAnnot is Annotations.AnnotationMarkup)
                        ((Annotations.AnnotationMarkup)oAnnot).BuildReplyStructure(null, null);

                    // Flag changes for import and rebuild
                    oAnnot.Edit();
                    oAnnot.Rebuild();
                    }
                }

            return true;
            }

        /// <summary>
        /// Exports the FDF Annoations from this document
        /// </summary>
        /// <param name="pFDFSourceDoc">The destination document</param>
        /// <param name="pFDFAnnots">The FDFAnnot array to export into - this method will populate the array</param>
        /// <returns><c>true</c> if succesful, otherwise <c>false</c></returns>
        internal bool ExportFDFAnnoations(FDF.FDFDocument pFDFSourceDoc, PDFArray pFDFAnnots)
            {
            // Sanity
            if (pFDFSourceDoc == null || pFDFAnnots == null)
                return false;

            // Find annots to export and check for AP dict
            Dictionary<PDFXRefPtr, PDFObject> htQueue = new Dictionary<PDFXRefPtr, PDFObject>();
            Dictionary<PDFDictionary, int> htPageIndex = new Dictionary<PDFDictionary, int>();
            Dictionary<PDFDictionary, bool> htAPIndex = new Dictionary<PDFDictionary, bool>();
            foreach (Page oPage in Pages)
                {
                foreach (Annotations.Annotation oAnnot in oPage.Annotations)
                    {
                    // Only markup and popup annotations are exported.
                    if ((oAnnot is Annotations.AnnotationMarkup) || (oAnnot is Annotations.AnnotationPopup))
                        {
                        PDFXRefPtr pPtr = oAnnot.Dict.PDFXRefPtr;
                        PDFDictionary oDict = oAnnot.Dict;
                        htPageIndex[oDict] = oPage.Index;
                        htAPIndex[oDict] = oAnnot.FDFIncludeAPData;

                        PDFObject oPdfObj;
                        if (htQueue.TryGetValue(pPtr, out oPdfObj))
                            {
                            if (null == oPdfObj)
                                htQueue[pPtr] = oDict;
                            }
                        else
                            htQueue.Add(pPtr, oDict);

                        // Get all referenced objects
                        PDFObject.GetPtrBasedObjects(m_oDoc.XRefList, m_oDoc.Stream, oDict, htQueue, false, false, false, null);
                        }
                    }
                }

            // Now clone and write them back out (must do after getting all pointers 1234 levels deep)
            foreach (PDFXRefPtr oPtr in new List<PDFXRefPtr>(htQueue.Keys))
                {
                PDFObject pObject = htQueue[oPtr];
                // Pointers whose objects could not be loaded are dropped instead of being written
                // as null.
                if (null == pObject)
                    {
                    htQueue.Remove(oPtr);
                    continue;
                    }

                // clone
                PDFObject oClone = pObject.Clone();

                // write
                PDFXRef pRef = pFDFSourceDoc.Add(oClone);
                htQueue[oPtr] = pRef;

                // Extra - Check if this is a new annot (set certain keys)
                if (pObject is DradeZa.PDFTypes.PDFDictionary && htPageIndex.ContainsKey(pObject as PDFDictionary) && pRef != null)
                    {
                    PDFDictionary pObjDict = pObject as PDFDictionary;
                    PDFDictionary pCloneDict = oClone as PDFDictionary;
                    PDFXRefPtr pXref = pRef.GetXRefPtr();
                    // The checks skip objects that are not exported annotations and avoid listing
                    // the same annotation twice.
                    if (pXref != null && !pFDFAnnots.Contains(pXref))
                        {
                        // Set remapped page and remove properties
                        pCloneDict["Page"] = new PDFNumberInt(htPageIndex[pObjDict]);
                        pCloneDict.Remove("P");
                        pCloneDict.Remove("Sequence");

                        // If it's replied to then we need to remap that pointer
                        if (pCloneDict.ContainsKey("IRT"))
                            {
                            // An in-reply-to pointer is replaced by the parent's NM value, so the
                            // link survives without the parent's object number.
                            PDFDictionary pIRT = m_oDoc.GetXRefItem(pCloneDict["IRT"]) as PDFDictionary;
                            if (pIRT != null && pIRT.ContainsKey("NM"))
                                pCloneDict["IRT"] = m_oDoc.GetXRefItem(pIRT["NM"]);
                            }

                        // Optimization
                        if (htAPIndex.ContainsKey(pObjDict) && !htAPIndex[pObjDict])
                            pCloneDict.Remove("AP");

                        // Append to array
                        pFDFAnnots.Add(pXref);
                        }
                    }
                }

            // Remap pointers
            foreach (PDFObject oPDF in htQueue.Values)
                {
                // Remapping follows all writes so every pointer refers to the FDF copies.
                PDFObject oTemp = ((PDFXRef)oPDF).GetObject();
                PDFObject.RemapPointers(htQueue, oTemp);
                }

            return true;
            }

        /// <summary>
        /// Clips a single page and returns it as a form object.
        /// </summary>
        /// <param name="pSourceDoc">The source document containing the page to clip.</param>
        /// <param name="pPageIndex">The index of the page to clip.</param>
        /// <param name="pClipRect">The clip rectangle.</param>
        /// <param name="pClipPath">Region (in Points) across the clipped page where inclusion is false.</param>
        /// <param name="pProgressID">The progress id.</param>
        /// <param name="removeLayers">Whether layers that are off are removed from the page first.</param>
        /// <returns>
        /// The new form object if successful; otherwise <c>null</c>.
        /// </returns>
        internal FormObject PageToForm(Document pSourceDoc, int pPageIndex, BBRectangleF pClipRect, List<BBPointF> pClipPath, int pProgressID, bool removeLayers = true)
            {
            return PageToForm(pSourceDoc, pPageIndex, pClipRect, pClipPath, false, false, BBColor.Transparent, pProgressID, removeLayers);
            }

        /// <summary>
        /// Clips a single page and returns it as a form object.
        /// </summary>
        /// <param name="pSourceDoc">The source document containing the page to clip.</param>
        /// <param name="pPageIndex">The index of the page to clip.</param>
        /// <param name="pClipRect">The clip rectangle.</param>
        /// <param name="pClipPath">Region (in Points) across the clipped page where inclusion is false.</param>
        /// <param name="pCenterMatrix">Specifies whether or not the resulting transformation matrix is centered at the clipped rectangle center.</param>
        /// <param name="pMergeLayers">if set to <c>true</c> [p merge layers].</param>
        /// <param name="pBackgroundColor">Specifies the background color of the resulting clipped page.</param>
        /// <param name="pProgressID">The progress id.</param>
        /// <param name="removeLayers">Whether layers that are off are removed from the page first.</param>
        /// <returns>
        /// The new form object if successful; otherwise <c>null</c>.
        /// </returns>
        internal FormObject PageToForm(Document pSourceDoc, int pPageIndex, BBRectangleF pClipRect, List<BBPointF> pClipPath, bool pCenterMatrix, bool pMergeLayers, BBColor pBackgroundColor, int pProgressID, bool removeLayers = true)
            {
            try
                {
                Page pageToClip = pSourceDoc.DocCatalog.Pages[pPageIndex];

                // Cleanse layers from page before doing the rest.
                if (removeLayers && pSourceDoc.DocCatalog.OCProperties != null)
                    {
                    HashSet<OCGroup> hpOCGroups = new HashSet<OCGroup>();

                    // Get all layers that are off
                    foreach (int? iOcgID in pageToClip.GetOCGroupIDs())
                        {
                        OCGroup oOCGroup = pSourceDoc.DocCatalog.OCProperties.LookupOCGroup(iOcgID) as OCGroup;
                        if (oOCGroup != null)
                            {
                            if (!oOCGroup.On)
                                {
                                if (!hpOCGroups.Contains(oOCGroup))
                                    {
                                    hpOCGroups.Add(oOCGroup);
                                    }
                                }
                            }
                        }

                    // Layers that are off are stripped inside their own transaction. A failed
                    // cleanse cancels it and leaves the source page unchanged.
                    if (hpOCGroups.Count > 0)
                        {
                        pageToClip.LoadResources();
                        pSourceDoc.TransactionStart("Cleanse Layers");
                        bool bSuccess = false;

                        try
                            {
                            bSuccess = new PDFContentCleanseLayers(pageToClip, pageToClip.ContentStreamList,
                                hpOCGroups, true, false, pProgressID, null).RunProcess(true);
                            }
                        finally
                            {
                            if (bSuccess)
                                {
                                pSourceDoc.TransactionEnd();
                                }
                            else
                                {
                                pSourceDoc.TransactionCancel(true);
                                }
                            }
                        }
                    }

                BBPointF ptPageOffset = pageToClip.PageOffset;
                float fPageHeight = pageToClip.Height;
                float fPageWidth = pageToClip.Width;

                PDFStream oPageContent = pageToClip.ContentToPDFStream();

                if (oPageContent == null)
                    {
                    // Allow blank pages to be converted as empty form XObject
                    oPageContent = new PDFStream(new PDFBlockStream(new byte[1], 0, 0));
                    }

                oPageContent["FormType"] = new PDFNumberInt(1);
                oPageContent["Subtype"] = new PDFName(RES_KEY_XOBJECT_FORM, false);
                oPageContent[DocCatalog.KEY_TYPE] = new PDFName(RES_KEY_XOBJECT, false);

                PDFDictionary dPageResources = pSourceDoc.GetXRefItem(pageToClip.Dict[KEY_RESOURCES]) as PDFDictionary;

                if (null != dPageResources)
                    {
                    // Make sure we clone, so we can kill properties dict
                    dPageResources = dPageResources.Clone() as PDFDictionary;

                    // Properties stays only when layers are merged, because the merge step below
                    // remaps those groups.
                    if ((!pMergeLayers) && (dPageResources.ContainsKey(RES_KEY_PROPERTIES)))
                        {
                        dPageResources.Remove(RES_KEY_PROPERTIES);
                        }

                    oPageContent[KEY_RESOURCES] = dPageResources;
                    }

                BBRectangleF rcTargetBox;
                BBMatrix oMatrix;

                switch (pageToClip.Rotate)
                    {
                    case 0:
                        rcTargetBox = new BBRectangleF(ptPageOffset.X, ptPageOffset.Y, fPageWidth, fPageHeight);

                        if (pCenterMatrix)
                            {
                            // A page rotated 0 needs no rotation. With pCenterMatrix, the
                            // translation moves the page centre to the origin: offset (0,0) on a
                            // 612 by 792 page gives (-306, -396).
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X - (fPageWidth / 2f), -ptPageOffset.Y - (fPageHeight / 2f));
                            }
                        else
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X, -ptPageOffset.Y);
                            }
                        break;

                    case 90:
                        // A page rotated 90 or 270 swaps width and height in the target box, so a
                        // 612 by 792 page gives a 792 by 612 box.
                        rcTargetBox = new BBRectangleF(ptPageOffset.Y, ptPageOffset.X, fPageHeight, fPageWidth);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(0f, -1f, 1f, 0f, -ptPageOffset.X - (fPageWidth / 2f), (fPageHeight / 2f) + ptPageOffset.Y);
                            }
                        else
                            {
                            // (0,-1,1,0,e,f) maps (x, y) to (y + e, -x + f). With offset (0,0) and
                            // height 792, page point (0,0) lands at (0, 792) and (612,0) lands at
                            // (0, 180).
                            oMatrix = new BBMatrix(0f, -1f, 1f, 0f, -ptPageOffset.X, fPageHeight + ptPageOffset.Y);
                            }
                        break;

                    case 180:
                        rcTargetBox = new BBRectangleF(ptPageOffset.X, ptPageOffset.Y, fPageWidth, fPageHeight);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(-1f, 0f, 0f, -1f, (fPageWidth / 2f) + ptPageOffset.X, (fPageHeight / 2f) + ptPageOffset.Y);
                            }
                        else
                            {
                            // A 180 rotation negates both axes, then translates by the full width
                            // and height. On a 612 by 792 page with no offset, (0,0) lands at
                            // (612, 792).
                            oMatrix = new BBMatrix(-1f, 0f, 0f, -1f, fPageWidth + ptPageOffset.X, fPageHeight + ptPageOffset.Y);
                            }
                        break;

                    case 270:
                        rcTargetBox = new BBRectangleF(ptPageOffset.Y, ptPageOffset.X, fPageHeight, fPageWidth);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(0f, 1f, -1f, 0f, (fPageWidth / 2f) + ptPageOffset.X, -ptPageOffset.Y - (fPageHeight / 2f));
                            }
                        else
                            {
                            // (0,1,-1,0,e,f) maps (x, y) to (-y + e, x + f). With width 612 and no
                            // offset, (0,0) lands at (612, 0).
                            oMatrix = new BBMatrix(0f, 1f, -1f, 0f, fPageWidth + ptPageOffset.X, -ptPageOffset.Y);
                            }
                        break;

                    default:
                        // Any rotation other than 0, 90, 180 or 270 is treated like 0.
                        rcTargetBox = new BBRectangleF(ptPageOffset.X, ptPageOffset.Y, fPageWidth, fPageHeight);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X - (fPageWidth / 2f), -ptPageOffset.Y - (fPageHeight / 2f));
                            }
                        else
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X, -ptPageOffset.Y);
                            }
                        break;
                    }

                // The unclipped box is kept so the cleanse step receives both the clipped box and
                // the full page box.
                BBRectangleF rcFinalClipRect = rcTargetBox;

                //If given a ClipRect, make sure the page ClipRect is within it
                if (!pClipRect.IsEmpty)
                    {
                    rcTargetBox.Intersect(pClipRect);
                    }

                oPageContent["Matrix"] = PDFArray.FromMatrix(oMatrix);
                oPageContent["BBox"] = new DradeZa.PDFTypes.Extended.PDFRectangle(rcTargetBox).PDFArray;

                //Copy the neccessary objects and detach content stream from source document
                Dictionary<PDFXRefPtr, PDFObject> oObjList = new Dictionary<PDFXRefPtr, PDFObject>();
                // The page content has no pointer of its own yet. It is keyed with a placeholder
                // pointer so it is added and remapped with the objects it references.
                oObjList.Add(new PDFXRefPtr(-1, 0), oPageContent);

                PDFObject.GetPtrBasedObjects(pSourceDoc, oPageContent, oObjList, true);

                // Unload the page, so we can possibly free up memory
                pageToClip.UnloadPage(true);
                {
                    // Now replace all the memory with new x-refs
                    List<PDFXRefPtr> xrefList = new List<PDFXRefPtr>(oObjList.Keys);
                    foreach (PDFXRefPtr oXRefPtr in xrefList)
                        {
                        PDFObject objToAdd = oObjList[oXRefPtr];
                        // Every referenced object is cloned, but the content stream itself is
                        // added as is. oPageContent is then the object the new form wraps, and
                        // that form is built from it below.
                        if (!ReferenceEquals(oPageContent, objToAdd))
                            {
                            if (objToAdd != null)
                                {
                                objToAdd = objToAdd.Clone();
                                }
                            else
                                {
                                // A missing referenced object is still given a new entry as a PDF
                                // null, so every pointer found in the content can be remapped.
                                objToAdd = PDFNull.PDF_NULL;
                                }
                            }

                        PDFXRef oNewRef = m_oDoc.Add(objToAdd);
                        oObjList[oXRefPtr] = oNewRef;
                        }

                    // Now we remap the pointers
                    foreach (PDFObject oPDF in oObjList.Values)
                        {
                        PDFObject oTemp = ((PDFXRef)oPDF).GetObject();
                        PDFObject.RemapPointers(oObjList, oTemp);
                        }

                    FormObject newFormXO = new FormObject(m_oDoc, oPageContent);

                    // Use the original (empty) ClipRect
                    if (pClipRect.IsEmpty)
                        {
                        rcTargetBox = pClipRect;
                        }

                    PDFContentBuilder formContentBuilder = null;

                    // Here we are going to check the media box with all of the annotations on this page.
                    // If any of the annotations are within this cleared zone then we need to make sure
                    // we add in this annotations from that source document as a new FormXObject in the
                    // Resource dictionary of the new page form for use later when we re-add this page
                    // back into a document.
                    foreach (Annotations.Annotation oAnnotData in pageToClip.Annotations.AnnotationsWithRemote)
                        {
                        if (oAnnotData is Annotations.Annotation3D)
                            {
                            // With a clip, only 3D annotations that intersect it are drawn into the
                            // form. Each is placed as its own form XObject at the annotation location.
                            if (pClipRect.IsEmpty || oAnnotData.Rect.IntersectsWith(pClipRect))
                                {
                                FormObject newXormForm3D = ((Annotations.Annotation3D)oAnnotData).GetFormObject3DControl(m_oDoc, newFormXO);
                                string sKey = newFormXO.GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBA");
                                newFormXO.SetResourcePtr(RES_KEY_XOBJECT, sKey, newXormForm3D.Dict.PDFXRefPtr);
                                BBPointF ptRemote = oAnnotData.Location;
                                if (null == formContentBuilder)
                                    {
                                    formContentBuilder = new PDFContentBuilder();
                                    }

                                formContentBuilder.Push();
                                formContentBuilder.TransformMatrix(1f, 0f, 0f, 1f, ptRemote.X, ptRemote.Y);
                                formContentBuilder.Do(sKey);
                                formContentBuilder.Pop();
                                }
                            }
                        }

                    // Save any text we have added to the content of this new page
                    // This is cheap if there are no changes.
                    if (null != formContentBuilder)
                        {
                        oPageContent.Append(formContentBuilder.ToArray());
                        }

                    if (pMergeLayers)
                        {
                        if (pSourceDoc.DocCatalog.OCProperties != null)
                            {
                            HashSet<int?> hp = new HashSet<int?>();
                            hp.UnionWith(pSourceDoc.DocCatalog.Pages[pPageIndex].GetOCGroupIDs());
                            Dictionary<PDFXRefPtr, OCGroup> htOCGroup = new Dictionary<PDFXRefPtr, OCGroup>();
                            List<OCGroup> oOCGroupList = new List<OCGroup>();
                            foreach (int? iOcgID in hp)
                                {
                                OCGroup oOCGroup = pSourceDoc.DocCatalog.OCProperties.LookupOCGroup(iOcgID) as OCGroup;
                                if (null != oOCGroup)
                                    {
                                    oOCGroupList.Add(oOCGroup);
                                    }
                                }

                            // The groups are sorted so layers are created in the destination in a
                            // stable order.
                            oOCGroupList.Sort();
                            foreach (OCGroup oOCGroup in oOCGroupList)
                                {
                                PDFObject oOCGroupPDF = null;
                                if (oObjList.TryGetValue(oOCGroup.Dict.PDFXRefPtr, out oOCGroupPDF))
                                    {
                                    if (oOCGroupPDF is PDFXRef)
                                        {
                                        PDFXRef oOCXRef = oOCGroupPDF as PDFXRef;
                                        // Groups that are on in the source are created on in the
                                        // destination.
                                        OCGroup oOCGroupToCopyTo = m_oDoc.DocCatalog.CreateOCProperties().CreateOCGroup(oOCGroup.Name, true, oOCGroup.On, false, true); // If the group is fully on just force it on

                                        if (oOCGroupToCopyTo != null)
                                            {
                                            htOCGroup[oOCXRef.GetXRefPtr()] = oOCGroupToCopyTo;
                                            }
                                        }
                                    }
                                }

                            //Apply the remapped optional content groups to the content stream of this new page.
                            Pages[0].RemapOCGroupPtrs(newFormXO.Dict, false, htOCGroup, null);
                            }
                        }

                    // The cleanse can change the document's Redacted flag. It is saved here and
                    // restored in the finally block whether or not the cleanse succeeds.
                    bool bRedact = m_oDoc.Redacted;

                    try
                        {
                        if (new PDFContentCleansePageToForm(newFormXO,
                            //Apply any clipping to the actual clip.
                            rcTargetBox,
                            pClipPath, rcFinalClipRect,
                            pBackgroundColor, true,
                            pageToClip.UserUnit, pProgressID).RunProcess(true))
                            {
                            return newFormXO;
                            }
                        }
                    finally
                        {
                        m_oDoc.Redacted = bRedact;
                        }
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                }

            return null;
            }

        /// <summary>
        /// Clips a single page into the given form object and returns its content.
        /// </summary>
        /// <param name="pSourceDoc">The source document containing the page to clip.</param>
        /// <param name="pPageIndex">The index of the page to clip.</param>
        /// <param name="pNewFormObject">The form object that receives the clipped page.</param>
        /// <param name="pClipRect">The clip rectangle.</param>
        /// <param name="pClipPath">Region (in Points) across the clipped page where inclusion is false.</param>
        /// <param name="pCenterMatrix">Specifies whether or not the resulting transformation matrix is centered at the clipped rectangle center.</param>
        /// <param name="pProgressID">The progress id.</param>
        /// <returns>
        /// The content of the new form object if successful; otherwise <c>null</c>.
        /// </returns>
        internal PDFContentBuilder PageToPCB(Document pSourceDoc, int pPageIndex, FormObject pNewFormObject, BBRectangleF pClipRect, List<BBPointF> pClipPath = null, bool pCenterMatrix = false, int pProgressID = -1)
            {
            try
                {
                Page pageToClip = pSourceDoc.DocCatalog.Pages[pPageIndex];

                BBPointF ptPageOffset = pageToClip.PageOffset;
                float fPageHeight = pageToClip.Height;
                float fPageWidth = pageToClip.Width;

                PDFContentBuilder oPageContent = pageToClip.ContentToPCB();

                if (oPageContent == null)
                    {
                    // Allow blank pages to be converted as empty form XObject
                    oPageContent = new PDFContentBuilder();
                    }

                PDFDictionary dPageResources = pSourceDoc.GetXRefItem(pageToClip.Dict[KEY_RESOURCES]) as PDFDictionary;

                if (null != dPageResources)
                    {
                    // Make sure we clone, so we can kill properties dict
                    dPageResources = dPageResources.Clone() as PDFDictionary;
                    // Properties is always removed here, because this path has no layer merge.
                    if (dPageResources.ContainsKey(RES_KEY_PROPERTIES))
                        {
                        dPageResources.Remove(RES_KEY_PROPERTIES);
                        }

                    //Apply the Resource dict to the content stream of this new page.
                    pNewFormObject.ReplaceResourceDictionary(dPageResources);
                    }

                BBRectangleF rcTargetBox;
                BBMatrix oMatrix;

                switch (pageToClip.Rotate)
                    {
                    case 0:
                        rcTargetBox = new BBRectangleF(ptPageOffset.X, ptPageOffset.Y, fPageWidth, fPageHeight);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X - (fPageWidth / 2f), -ptPageOffset.Y - (fPageHeight / 2f));
                            }
                        else
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X, -ptPageOffset.Y);
                            }
                        break;

                    case 90:
                        rcTargetBox = new BBRectangleF(ptPageOffset.Y, ptPageOffset.X, fPageHeight, fPageWidth);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(0f, -1f, 1f, 0f, -ptPageOffset.X - (fPageWidth / 2f), (fPageHeight / 2f) + ptPageOffset.Y);
                            }
                        else
                            {
                            oMatrix = new BBMatrix(0f, -1f, 1f, 0f, -ptPageOffset.X, fPageHeight + ptPageOffset.Y);
                            }
                        break;

                    case 180:
                        rcTargetBox = new BBRectangleF(ptPageOffset.X, ptPageOffset.Y, fPageWidth, fPageHeight);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(-1f, 0f, 0f, -1f, (fPageWidth / 2f) + ptPageOffset.X, (fPageHeight / 2f) + ptPageOffset.Y);
                            }
                        else
                            {
                            oMatrix = new BBMatrix(-1f, 0f, 0f, -1f, fPageWidth + ptPageOffset.X, fPageHeight + ptPageOffset.Y);
                            }
                        break;

                    case 270:
                        rcTargetBox = new BBRectangleF(ptPageOffset.Y, ptPageOffset.X, fPageHeight, fPageWidth);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(0f, 1f, -1f, 0f, (fPageWidth / 2f) + ptPageOffset.X, -ptPageOffset.Y - (fPageHeight / 2f));
                            }
                        else
                            {
                            oMatrix = new BBMatrix(0f, 1f, -1f, 0f, fPageWidth + ptPageOffset.X, -ptPageOffset.Y);
                            }
                        break;

                    default:
                        rcTargetBox = new BBRectangleF(ptPageOffset.X, ptPageOffset.Y, fPageWidth, fPageHeight);

                        if (pCenterMatrix)
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X - (fPageWidth / 2f), -ptPageOffset.Y - (fPageHeight / 2f));
                            }
                        else
                            {
                            oMatrix = new BBMatrix(1f, 0f, 0f, 1f, -ptPageOffset.X, -ptPageOffset.Y);
                            }
                        break;
                    }

                BBRectangleF rcFinalClipRect = rcTargetBox;

                //If given a ClipRect, make sure the page ClipRect is within it
                if (!pClipRect.IsEmpty)
                    {
                    rcTargetBox.Intersect(pClipRect);
                    }

                // The content is shifted so the clipped box starts at the origin. A box at (50,
                // 20) gets a (-50, -20) translation and becomes a box at (0, 0).
                if (rcTargetBox.Location != BBPointF.Empty)
                    {
                    PDFContentBuilder oTempContentBuilder = new PDFContentBuilder();
                    oTempContentBuilder.TransformMatrix(1f, 0f, 0f, 1f, -rcTargetBox.X, -rcTargetBox.Y);
                    byte[] oContentBytes = oPageContent.ToArray();
                    oTempContentBuilder.Write(oContentBytes, 0, oContentBytes.Length);
                    oPageContent = oTempContentBuilder;
                    rcTargetBox.Location = BBPointF.Empty;
                    }

                pNewFormObject.Dict["Matrix"] = PDFArray.FromMatrix(oMatrix);
                pNewFormObject.Dict["BBox"] = new DradeZa.PDFTypes.Extended.PDFRectangle(rcTargetBox).PDFArray;

                // Copy the neccessary objects and detach content stream from source document
                Dictionary<PDFXRefPtr, PDFObject> objList = new Dictionary<PDFXRefPtr, PDFObject>();
                PDFDictionary xmlStreamDict = pNewFormObject.Dict;
                PDFObject.GetPtrBasedObjects(pSourceDoc, xmlStreamDict, objList, true);

                // exactimage conversion: check for page's font dict containing reference to a destination doc font
                List<PDFXRefPtr> xmlStreamXrefList = new List<PDFXRefPtr>(objList.Keys);
                Dictionary<PDFXRefPtr, PDFXRefPtr> xmlStreamDestFontsRefList = new Dictionary<PDFXRefPtr, PDFXRefPtr>();
                foreach (PDFXRefPtr xref in xmlStreamXrefList)
                    {
                    PDFDictionary fontCandidate = objList[xref] as PDFDictionary;
                    if (fontCandidate != null)
                        {
                        PDFName oSubtype = fontCandidate["Type"] as PDFName;
                        // A font dictionary that already has a raw match in this document is
                        // mapped to that font. Its child pointers are nulled so the source copies
                        // of its parts are not added.
                        if (oSubtype != null && oSubtype.Value == RES_KEY_FONT)
                            {
                            // lookup destination doc font
                            PDFXRefPtr matchedFontXref = m_oDoc.FontCatalog.FindRawMatch(pSourceDoc, xref);
                            if (matchedFontXref != null)
                                {
                                // record source->dest doc font map
                                xmlStreamDestFontsRefList.Add(xref, matchedFontXref);
                                // nullify source doc child pointers to copy
                                PDFObject.NullChildXRefPtrs(pSourceDoc, xref, objList);
                                }
                            }
                        }
                    }

                // Unload the page, so we can possibly free up memory
                pageToClip.UnloadPage(true);

                // Now replace all the memory with new x-refs
                HashSet<PDFXRef> oIgnoreList = new HashSet<PDFXRef>();
                foreach (PDFXRefPtr oXRefPtr in xmlStreamXrefList)
                    {
                    // check for dest doc font
                    PDFXRefPtr matchedFontXref;
                    if (xmlStreamDestFontsRefList.TryGetValue(oXRefPtr, out matchedFontXref))
                        {
                        // found dest doc font
                        objList[oXRefPtr] = m_oDoc.GetXRef(matchedFontXref);
                        oIgnoreList.Add(objList[oXRefPtr] as PDFXRef);
                        continue;
                        }

                    PDFObject oPDFObj = objList[oXRefPtr];
                    if (oPDFObj == null)
                        {
                        // Null entries, including those nulled for matched fonts, are dropped from
                        // the map instead of being added as PDF null.
                        objList.Remove(oXRefPtr);
                        continue;
                        }

                    if (!ReferenceEquals(xmlStreamDict, oPDFObj))
                        {
                        if (oPDFObj != null)
                            {
                            oPDFObj = oPDFObj.Clone();
                            }
                        else
                            {
                            oPDFObj = PDFNull.PDF_NULL;
                            }
                        }
                    PDFXRef oNewRef = m_oDoc.Add(oPDFObj);
                    objList[oXRefPtr] = oNewRef;
                    }

                // Now we remap the pointers
                PDFObject.RemapPointers(objList, xmlStreamDict);

                // check for any added object that need their references updated
                foreach (PDFXRef oPDF in objList.Values)
                    {
                    if (!oIgnoreList.Contains(oPDF))
                        {
                        PDFObject oTemp = oPDF.GetObject();
                        PDFObject.RemapPointers(objList, oTemp);
                        }
                    }

                // Use the original (empty) ClipRect
                if (pClipRect.IsEmpty)
                    {
                    rcTargetBox = pClipRect;
                    }

                // Here we are going to check the media box with all of the annotations on this page.
                // If any of the annotations are within this cleared zone then we need to make sure
                // we add in this annotations from that source document as a new FormXObject in the
                // Resource dictionary of the new page form for use later when we re-add this page
                // back into a document.
                foreach (Annotations.Annotation oAnnotData in pageToClip.Annotations.AnnotationsWithRemote)
                    {
                    if (oAnnotData is Annotations.Annotation3D)
                        {
                        // With no clip, every 3D annotation is drawn into the content. With a
                        // clip, only those intersecting it are drawn.
                        if (!pClipRect.IsEmpty)
                            {
                            BBRectangleF annotRect = oAnnotData.Rect;
                            if (!annotRect.IntersectsWith(pClipRect))
                                {
                                continue;
                                }
                            }

                        FormObject newXormForm3D = ((Annotations.Annotation3D)oAnnotData).GetFormObject3DControl(m_oDoc, pNewFormObject);
                        string sKey = pNewFormObject.GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBA");
                        pNewFormObject.SetResourcePtr(RES_KEY_XOBJECT, sKey, newXormForm3D.Dict.PDFXRefPtr);
                        BBPointF ptRemote = oAnnotData.Location;
                        oPageContent.Push();
                        oPageContent.TransformMatrix(1f, 0f, 0f, 1f, ptRemote.X, ptRemote.Y);
                        oPageContent.Do(sKey);
                        oPageContent.Pop();
                        }
                    }

                pNewFormObject.SetContentStream(oPageContent);

                bool bRedact = m_oDoc.Redacted;

                try
                    {
                    if (new PDFContentCleansePageToForm(pNewFormObject,
                    //Apply any clipping to the actual clip.
                    rcTargetBox, pClipPath, rcFinalClipRect, BBColor.Transparent, false, pageToClip.UserUnit, pProgressID).RunProcess(true))
                        {
                        // The caller gets the cleansed content. It may differ from the content set
                        // into the form above.
                        return pNewFormObject.ContentToPCB();
                        }
                    }
                finally
                    {
                    m_oDoc.Redacted = bRedact;
                    }
                }
            catch (Exception ex)
                {
                PDFUtil.Report.Err(ex);
                }

            return null;
            }
        #endregion Copy / cleanse Operations

        #region Certification
        /// <summary>
        /// Gets the certification Digital Signatures
        /// </summary>
        /// <value>The certification.</value>
        public DigitalSignature Certification
            {
            get
                {
                // Check for DocMDP  item
                PDFDictionary oPermsDict = m_oDict[KEY_PERMS] as PDFDictionary;

                if (oPermsDict != null)
                    {
                    PDFXRefPtr docMDP = oPermsDict[KEY_PERMS_DOCMDP] as PDFXRefPtr;

                    if (docMDP != null && m_oAcroForm != null)
                        return m_oAcroForm.LookupDigitalSignature(docMDP);
                    }

                return null;
                }
            }

        /// <summary>
        /// Gets the PermsDocMDP.
        /// </summary>
        /// <value>The PermsDocMDP, <c>null</c> if not exists.</value>
        public DigitalSignature PermsDocMDP
            {
            get
                {
                DigitalSignature oDocMDP = this.Certification;
                // A certification found through Perms DocMDP is returned as it is.
                if (oDocMDP != null)                // We found a certification so we are cool.
                    {
                    return oDocMDP;
                    }

                // Beginning of logic to repair broken signatures
                // This logic is invasive so we only look at 'AppendOnly' documents
                if (null != m_oAcroForm && m_oAcroForm.IsSignedAppendOnly)
                    {
                    // If we have a signature, we just update the SigFlags before we capture the signed callback
                    //  so we can maintain the control says appendonly even though it doesn't have a certs dict yet
                    DigitalSignature oFirstSig = m_oDoc.FindOldestSignature();
                    if (null != oFirstSig)
                        {
                        // If we are here, we found another signature that we can use to update the SigFlags
                        return oFirstSig;
                        }

                    // In this scenario, it is possible that someone is trying to do a second signature,
                    //  however, the sig flags might have not been updated.
                    // For that reason, we can flag it as SignaturesExist. If this is not the second
                    //  signature, it still might be a valid signature, since we use the SigFlag to determine if we should not update
                    if (!(m_oDict[KEY_PERMS] is PDFDictionary) && !m_oAcroForm.IsDynamicXFA)
                        {
                        m_oDoc.TransactionStart("*RepairSigFlags");
                        m_oAcroForm.SigFlags = m_oAcroForm.SigFlags ^ AcroForm.SigFlagsEnum.AppendOnly;
                        m_oAcroForm.SigFlags = m_oAcroForm.SigFlags ^ AcroForm.SigFlagsEnum.SignaturesExist;
                        m_oAcroForm.Rebuild();
                        m_oDoc.TransactionEnd();
                        }
                    }

                return null;
                }
            }

        /// <summary>
        /// Sets the DocMDP (by updating CatalogDict/Perms/DocMDP)
        /// This will not lock the document.
        /// </summary>
        /// <param name="pDigitalSignature">The certifying signature.</param>
        internal void SetPermsDocMDP(DigitalSignature pDigitalSignature)
            {
            PDFDictionary oPermsDict = m_oDict[KEY_PERMS] as PDFDictionary;
            if (oPermsDict != null)
                { //Previous modifications
                // Only one certification is allowed. A second one throws.
                if (oPermsDict.ContainsKey(KEY_PERMS_DOCMDP))
                    {
                    throw new ArgumentException("Document Certificate already exist!");
                    }
                else
                    {
                    m_oDoc.Edit(oPermsDict.PDFXRefPtrRoot);
                    }
                }
            else
                { //new PERMS
                m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
                oPermsDict = new PDFDictionary();
                m_oDict[KEY_PERMS] = oPermsDict;
                }

            oPermsDict[KEY_PERMS_DOCMDP] = pDigitalSignature.Dict.PDFXRefPtr;
            }

        /// <summary>
        /// Removes the PermsDocMDP entry on the Document's document catalog. This would effectively
        /// make the document self-certifiable.
        /// </summary>
        internal void ClearPermsDocMDP(int pRemainingSignatureCount)
            {
            PDFDictionary oPermsDict = m_oDict[KEY_PERMS] as PDFDictionary;

            if (null != oPermsDict)
                {
                m_oDoc.Edit(oPermsDict.PDFXRefPtrRoot);
                oPermsDict.Remove(KEY_PERMS_DOCMDP);
                // An empty Perms dictionary is removed from the catalog.
                if (oPermsDict.Count == 0)
                    {
                    m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
                    m_oDict.Remove(KEY_PERMS);
                    }

                m_oDoc.DocSecurityFlags.ResetDigitalSignatureType(pRemainingSignatureCount);
                }
            }

        #endregion Certification

        /// <summary>
        /// Checks the value of the Certification DocMDP
        /// If the Catalog differences are isolated to non-restricted certs keys, then they are not dirty
        /// </summary>
        /// <param name="pNewDocCatalogDict">The doc dictionary Catalog.</param>
        /// <param name="pOldDocCatalogDict">The old doc dictionary Catalog.</param>
        /// <returns></returns>
        internal static bool CheckCertification(PDFDictionary pNewDocCatalogDict, PDFDictionary pOldDocCatalogDict)
            {
            if (pOldDocCatalogDict == null || pNewDocCatalogDict == null)
                {
                return false;
                }

            PDFDictionary oDiff = pNewDocCatalogDict.Diff(pOldDocCatalogDict);

            // Any difference in the AA, Legal or Perms keys returns false
            return ((!oDiff.ContainsKey(KEY_AA)) && (!oDiff.ContainsKey(KEY_LEGAL)) && (!oDiff.ContainsKey(KEY_PERMS)));
            }

        /// <summary>
        /// Gets all javascripts defined in the DocCatalog. Does not extract annotation or field JS.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ActionJavaScript> GetDocumentJavaScriptCode()
            {
            if (m_oNameDictionary != null)
                {
                Dictionary<string, PDFObject> htScripts = m_oNameDictionary.LookupBulk("JavaScript");

                if (htScripts != null)
                    {
                    Dictionary<string, ActionJavaScript> htReturn = new Dictionary<string, ActionJavaScript>();
                    foreach (string sName in htScripts.Keys)
                        {
                        // Entries that are not JavaScript actions are skipped. Without a Names
                        // dictionary or a JavaScript tree, the result is null.
                        ActionJavaScript oScript = AAction.FromObject(m_oDoc, htScripts[sName]) as ActionJavaScript;
                        if (oScript != null)
                            {
                            htReturn.Add(sName, oScript);
                            }
                        }

                    return htReturn;
                    }
                }

            return null;
            }

        #region Extraction Code

        /// <summary>
        /// Copies the doc data for extract.
        /// </summary>
        /// <param name="pDoc">The p doc.</param>
        /// <param name="pExcludeLayersWithoutMarkup">Don't copy over optional content groups which do not have markup.</param>
        internal void CopyDocDataForExtract(Document pDoc, bool pExcludeLayersWithoutMarkup = false)
            {
            BSIColumns oColumns = pDoc.DocCatalog.BSIColumns;
            if (oColumns != null)
                {
                // Columns and status are copied from the source. Layers are copied only when
                // pExcludeLayersWithoutMarkup is false.
                CreateBSIColumns().LoadFromExisting(oColumns);
                }

            BSIStatus oStatus = pDoc.DocCatalog.BSIStatus;
            if (null != oStatus)
                {
                CreateBSIStatus().LoadFromExisting(oStatus);
                }

            if (!pExcludeLayersWithoutMarkup)
                {
                OCProperties ocProperties = pDoc.DocCatalog.OCProperties;
                if (ocProperties != null)
                    {
                    CreateOCProperties().LoadFromExisting(ocProperties);
                    }
                }
            }

        #endregion Extraction Code

        #region PDFA
        /// <summary>
        /// Updates the PDFA metadata.
        /// </summary>
        internal void UpdatePDFAMetadata()
            {
            RDFDocument oXMLDoc;
            string sPart;
            string sConformance;

            if (TryLoadPDFAMetadata(out oXMLDoc, out sPart, out sConformance))
                {
                // Get the catalog document dates.
                PDFDate oModify = m_oDoc.DocumentInfo.ModifyDate;

                RDFNode oNodeModify = oXMLDoc.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/xmp:ModifyDate");

                if (oNodeModify != null)
                    {
                    // The dates are written in UTC in the format yyyy-MM-ddTHH:mm:ssZ.
                    oNodeModify.SetText(oModify.DateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    }

                RDFNode oNodeMetadata = oXMLDoc.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/xmp:MetadataDate");

                if (oNodeMetadata != null)
                    {
                    oNodeMetadata.SetText(oModify.DateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    }

                SetMetadata(oXMLDoc.ToString());
                }
            }

        /// <summary>
        /// Sets the metadata field of the document with a new instance of RDFDocument
        /// </summary>
        /// <param name="pPart">The p part.</param>
        /// <param name="pConformance">The p conformance.</param>
        internal void SetPDFAMetadata(string pPart, string pConformance)
            {
            // Use the catalog to get the document information.
            string sTitle = m_oDoc.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Title);
            string sAuthor = m_oDoc.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Author);
            string sSubject = m_oDoc.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Subject);
            string sKeywords = m_oDoc.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Keywords);
            string sProducer = m_oDoc.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Producer);
            string sCreator = m_oDoc.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Creator);
            PDFDate oCreation = m_oDoc.DocumentInfo.CreationDate;
            PDFDate oModify = m_oDoc.DocumentInfo.ModifyDate;

            RDFDocument oXMLDoc = new RDFDocument();

            // Add in the XML processing instructions.
            oXMLDoc.AddRDFHeader("xpacket", new string[] { "begin", string.Empty, "id", "W5M0MpCehiHzreSzNTczkc9d" });

            // Create the main XML tag.
            oXMLDoc.RDFMain = new RDFNode(oXMLDoc, "x:xmpmeta", null, new string[] { "xmlns:x", "adobe:ns:meta/", "x:xmptk", "Mirilix XMP v1.0, 2011/04/01-16:20:00" });

            // Create a textual RDF node.
            RDFNode nodeRDF = new RDFNode(oXMLDoc.RDFMain, "rdf:RDF", null, new string[] { "xmlns:rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#" });
            RDFNode nodeDesc = new RDFNode(nodeRDF, "rdf:Description", null, new string[] { "rdf:about", string.Empty, "xmlns:xmp", "http://ns.adobe.com/xap/1.0/" });

            // Set in the proper dates.
            if (oCreation != null)
                {
                new RDFNode(nodeDesc, "xmp:CreateDate", oCreation.DateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                }

            if (sCreator != null)
                {
                new RDFNode(nodeDesc, "xmp:CreatorTool", sCreator);
                }

            new RDFNode(nodeDesc, "xmp:ModifyDate", oModify.DateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
            new RDFNode(nodeDesc, "xmp:MetadataDate", oModify.DateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));

            if ((sProducer != null) || (sKeywords != null))
                {
                nodeDesc = new RDFNode(nodeRDF, "rdf:Description", null, new string[] { "rdf:about", string.Empty, "xmlns:pdf", "http://ns.adobe.com/pdf/1.3/" });

                if (sProducer != null)
                    {
                    new RDFNode(nodeDesc, "pdf:Producer", sProducer);
                    }

                if (sKeywords != null)
                    {
                    new RDFNode(nodeDesc, "pdf:Keywords", sKeywords);
                    }
                }

            nodeDesc = new RDFNode(nodeRDF, "rdf:Description", null, new string[] { "rdf:about", string.Empty, "xmlns:dc", "http://purl.org/dc/elements/1.1/" });

            // Always add in the correct format.
            new RDFNode(nodeDesc, "dc:format", "application/pdf");

            if (sAuthor != null)
                {
                new RDFNode(new RDFNode(new RDFNode(nodeDesc, "dc:creator", null), "rdf:Seq", null), "rdf:li", sAuthor);
                }

            if (sSubject != null)
                {
                new RDFNode(new RDFNode(new RDFNode(nodeDesc, "dc:description", null), "rdf:Alt", null), "rdf:li", sSubject, new string[] { "xml:lang", "x-default" });
                }

            if (sTitle != null)
                {
                new RDFNode(new RDFNode(new RDFNode(nodeDesc, "dc:title", null), "rdf:Alt", null), "rdf:li", sTitle, new string[] { "xml:lang", "x-default" });
                }

            if (sKeywords != null)
                {
                new RDFNode(new RDFNode(new RDFNode(nodeDesc, "dc:subject", null), "rdf:Bag", null), "rdf:li", sKeywords);
                }

            nodeDesc = new RDFNode(nodeRDF, "rdf:Description", null, new string[] { "rdf:about", string.Empty, "xmlns:xmpMM", "http://ns.adobe.com/xap/1.0/mm/" });
            // DocumentID and InstanceID get new GUIDs on every call.
            new RDFNode(nodeDesc, "xmpMM:DocumentID", "uuid:" + Guid.NewGuid().ToString());
            new RDFNode(nodeDesc, "xmpMM:InstanceID", "uuid:" + Guid.NewGuid().ToString());

            // Add in the PDF/A stuff.
            nodeDesc = new RDFNode(nodeRDF, "rdf:Description", null, new string[] { "rdf:about", string.Empty, "xmlns:pdfaid", "http://www.aiim.org/pdfa/ns/id/" });
            new RDFNode(nodeDesc, "pdfaid:part", pPart.ToString());
            new RDFNode(nodeDesc, "pdfaid:conformance", pConformance);

            nodeDesc = new RDFNode(nodeRDF, "rdf:Description", null, new string[] { "rdf:about", string.Empty, "xmlns:pdfaExtension", "http://www.aiim.org/pdfa/ns/extension/", "xmlns:pdfaSchema", "http://www.aiim.org/pdfa/ns/schema#", "xmlns:pdfaProperty", "http://www.aiim.org/pdfa/ns/property#" });
            RDFNode nodeBag = new RDFNode(new RDFNode(nodeDesc, "pdfaExtension:schemas", null), "rdf:Bag", null);
            RDFNode node = new RDFNode(nodeBag, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(node, "pdfaSchema:namespaceURI", "http://ns.adobe.com/pdf/1.3/");
            new RDFNode(node, "pdfaSchema:prefix", "pdf");
            new RDFNode(node, "pdfaSchema:schema", "Adobe PDF Schema");
            RDFNode nodeSeq = new RDFNode(new RDFNode(node, "pdfaSchema:property", null), "rdf:Seq", null);
            RDFNode nodeSub = new RDFNode(nodeSeq, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(nodeSub, "pdfaProperty:category", "internal");
            new RDFNode(nodeSub, "pdfaProperty:description", "A name object indicating whether the document has been modified to include trapping information");
            new RDFNode(nodeSub, "pdfaProperty:name", "Trapped");
            new RDFNode(nodeSub, "pdfaProperty:valueType", RES_KEY_PROCSET_TEXT);

            node = new RDFNode(nodeBag, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(node, "pdfaSchema:namespaceURI", "http://ns.adobe.com/xap/1.0/mm/");
            new RDFNode(node, "pdfaSchema:prefix", "xmpMM");
            new RDFNode(node, "pdfaSchema:schema", "XMP Media Management Schema");
            nodeSeq = new RDFNode(new RDFNode(node, "pdfaSchema:property", null), "rdf:Seq", null);
            nodeSub = new RDFNode(nodeSeq, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(nodeSub, "pdfaProperty:category", "internal");
            new RDFNode(nodeSub, "pdfaProperty:description", "UUID based identifier for specific incarnation of a document");
            new RDFNode(nodeSub, "pdfaProperty:name", "InstanceID");
            new RDFNode(nodeSub, "pdfaProperty:valueType", KEY_URI);

            node = new RDFNode(nodeBag, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(node, "pdfaSchema:namespaceURI", "http://www.aiim.org/pdfa/ns/id/");
            new RDFNode(node, "pdfaSchema:prefix", "pdfaid");
            new RDFNode(node, "pdfaSchema:schema", "PDF/A ID Schema");
            nodeSeq = new RDFNode(new RDFNode(node, "pdfaSchema:property", null), "rdf:Seq", null);
            nodeSub = new RDFNode(nodeSeq, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(nodeSub, "pdfaProperty:category", "internal");
            new RDFNode(nodeSub, "pdfaProperty:description", "Part of PDF/A standard");
            new RDFNode(nodeSub, "pdfaProperty:name", "part");
            new RDFNode(nodeSub, "pdfaProperty:valueType", "Integer");
            nodeSub = new RDFNode(nodeSeq, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(nodeSub, "pdfaProperty:category", "internal");
            new RDFNode(nodeSub, "pdfaProperty:description", "Amendment of PDF/A standard");
            new RDFNode(nodeSub, "pdfaProperty:name", "amd");
            new RDFNode(nodeSub, "pdfaProperty:valueType", RES_KEY_PROCSET_TEXT);
            nodeSub = new RDFNode(nodeSeq, "rdf:li", null, new string[] { "rdf:parseType", "Resource" });
            new RDFNode(nodeSub, "pdfaProperty:category", "internal");
            new RDFNode(nodeSub, "pdfaProperty:description", "Conformance level of PDF/A standard");
            new RDFNode(nodeSub, "pdfaProperty:name", "conformance");
            new RDFNode(nodeSub, "pdfaProperty:valueType", RES_KEY_PROCSET_TEXT);

            // Add in the RDF/XML footer.
            oXMLDoc.AddRDFFooter("xpacket", new string[] { "end", "w" });

            // Save the metadata to our document
            SetMetadata(oXMLDoc.ToString());
            }

        /// <summary>
        /// Sets the metadata of this DocCatalog given an XML string
        /// </summary>
        /// <param name="pMetadata">The metadata XML string</param>
        internal void SetMetadata(string pMetadata)
            {
            bool bTranStarted = false;
            try
                {
                m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc);
                bTranStarted = true;
                // A null or empty string removes the Metadata key. The stream object stays, and
                // m_oMetadata is cleared, so new metadata goes into a new stream.
                if (string.IsNullOrEmpty(pMetadata))
                    {
                    // Delete the meta data
                    if (m_oDict.ContainsKey(KEY_METADATA))
                        {
                        m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
                        m_oDict.Remove(KEY_METADATA);
                        }
                    m_oMetadata = null;
                    }
                else
                    {
                    // Save the XML as a UTF8 byte array.
                    byte[] byXMPData = System.Text.Encoding.UTF8.GetBytes(pMetadata);

                    // Check if we are just editing the existing meta data
                    if (m_oMetadata != null)
                        {
                        // Set the meta data into the existing stream.
                        m_oDoc.Edit(m_oMetadata);
                        PDFStream oStream = m_oDoc.GetXRefItem(m_oMetadata) as PDFStream;
                        oStream.SetData(byXMPData);
                        oStream["Subtype"] = new PDFName("XML", false);
                        oStream["Type"] = new PDFName(KEY_METADATA, false);
                        }
                    else
                        {
                        // Create the new stream out of the XMP data and add it to the document
                        PDFStream oStream = new PDFStream(new PDFBlockStream(byXMPData));
                        oStream.Add("Subtype", "XML");
                        oStream.Add("Type", KEY_METADATA);
                        m_oMetadata = m_oDoc.Add(oStream).GetXRefPtr();

                        // Now add it to the document.
                        m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
                        m_oDict[KEY_METADATA] = m_oMetadata;
                        }
                    }
                m_oDoc.TransactionEnd();
                }
            catch (Exception ex)
                {
                if (bTranStarted)
                    m_oDoc.TransactionCancel(true);
                PDFUtil.Report.Err(ex);
                }
            }

        /// <summary>
        /// Creates the ouput intent for a PDF/A in the catalog.
        /// If we have one from anotherDocument, won't need this.
        /// </summary>
        internal void SetOutputIntentPDFA()
            {
            PDFDictionary oOutputIntent = new PDFDictionary();
            oOutputIntent.Add("Type", new PDFName("OutputIntent", false));
            oOutputIntent.Add("S", new PDFName("GTS_PDFA1", false));
            oOutputIntent.Add("OutputCondition", string.Empty);
            oOutputIntent.Add("OutputConditionIdentifier", "Custom");
            oOutputIntent.Add("RegistryName", "http://www.color.org");
            oOutputIntent.Add("Info", "sRGB IEC61966-2.1");
            // The ICC profile comes from an embedded zip resource and is stored as a
            // three-component stream.
            Stream profileStream = DradeZa.Util.PDFUtil.LoadEmbeddedZipResource("DradeZa.ArchiveFormats.PDFAColorProfiles.rgbProfile.zip");
            PDFStream pdfProfileStream = new PDFStream();
            pdfProfileStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            pdfProfileStream.Add("N", 3);
            pdfProfileStream.Compress(m_oDoc, profileStream);
            profileStream.Dispose();
            PDFXRef pdfProfileXRef = m_oDoc.Add(pdfProfileStream);
            oOutputIntent.Add("DestOutputProfile", pdfProfileXRef.GetXRefPtr());
            PDFArray oOutputIntentsArray = new PDFArray();
            oOutputIntentsArray.Add(oOutputIntent);

            m_oDoc.Edit(m_oDict.PDFXRefPtr);
            m_oDict[KEY_OUTPUTINTENTS] = oOutputIntentsArray;

            // Since we have output intent, we need to make sure all pages have resources
            foreach (Page page in Pages)
                {
                page.BuildEmptyResources();
                }
            }

        #endregion PDFA

        /// <summary>
        /// Gets the page list limited by byte size.
        /// </summary>
        /// <param name="pSourcePages">The p source pages.</param>
        /// <param name="pByteSizeLimit">The p byte size limit.</param>
        /// <returns></returns>
        public List<int> GetPageListLimitedByByteSize(List<int> pSourcePages, float pByteSizeLimit)
            {
            List<int> pSelectedPages = new List<int>();

            //Account for header (since we'll allways need 128 bytes for header)
            long lByteSize = 128;
            long lPageByteSize = 0;

            // htWH is never cleared between pages. Each page's estimate therefore sums every
            // object gathered so far, including objects reached from pages already taken.
            Dictionary<PDFXRefPtr, PDFTypes.PDFObject> htWH = new Dictionary<PDFXRefPtr, PDFTypes.PDFObject>();

            // The loop stops once the running total plus the last page's estimate reaches the
            // limit. It also skips indexes that are out of range without counting them.
            for (int i = 0; i < pSourcePages.Count && lByteSize + lPageByteSize < pByteSizeLimit; i++)
                {
                if ((pSourcePages[i] >= 0) && (pSourcePages[i] < this.Pages.Count))
                    {
                    lPageByteSize = 0; // reset page count and recalc

                    // Get the page
                    Page pW = this.Pages[pSourcePages[i]];

                    //Page size - this is an approximation of the size ... must keep copy, because (save) clears this dictionary
                    lByteSize += pW.Dict.GetSize();

                    //Get size of all the things we are going to have to copy along with the page
                    PDFObject.GetPtrBasedObjects(m_oDoc, pW.Dict, htWH, true);

                    foreach (PDFTypes.PDFObject pPDF in htWH.Values)
                        {
                        // We can only get a pseudo size for these
                        if (null != pPDF)
                            {
                            lPageByteSize += pPDF.GetSize();
                            // Each non-null object costs its size plus 20. Every entry, null or
                            // not, then costs another 20 below. A 100-byte object counts as 140,
                            // and a null entry counts as 20.
                            lPageByteSize += 20; // Size of a header
                            }

                        lPageByteSize += 20;
                        }

                    // Always take at least one page
                    if (lByteSize + lPageByteSize < pByteSizeLimit || pSelectedPages.Count == 0)
                        {
                        pSelectedPages.Add(pSourcePages[i]);
                        }
                    }
                }

            return pSelectedPages;
            }

   }
   }
