/*
 * Estimates how many bytes each file-size reduction would save on a loaded PDF document, then
 * applies the chosen reductions to that same document. Init walks the xref table once, sorting
 * object sizes into categories and collecting candidates such as metadata, private data,
 * thumbnails, uncompressed streams, number objects and Indexed colorspaces. It then passes this
 * object to each page's ReduceFileSizePreprocess and totals unused resources and image DPIs in
 * FinalizeReportData; InitializeResourses and the Add methods are the internal entry points that
 * fill the resource records. The savings properties combine those totals with the current
 * ReduceFileSizeOptions, and InitSizeDistributionImage draws the category totals as a bar. Apply
 * then runs the reductions in a fixed sequence over the XRefTree, resource dictionary and
 * collections that Init filled, so Init has to run before Apply.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Dependencies;
using DradeZa.Util;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// Stores and measures types of data in Document that can be removed to reduce the file size.
    /// </summary>
    public class ReduceFileSizeData
    {
        /// <summary>
        /// Ten segment colors for InitSizeDistributionImage; indexes 0 through 9 are used in the
        /// order the size categories are drawn, so a new category needs another entry here.
        /// </summary>
        public static BBColor[] ColorArray = new BBColor[] { BBColor.FromArgb(166, 206, 227), BBColor.FromArgb(31, 120, 180),
            BBColor.FromArgb(178, 223, 138), BBColor.FromArgb(51, 160, 44), BBColor.FromArgb(251, 154, 153), BBColor.FromArgb(227, 26, 28),
            BBColor.FromArgb(253, 191, 111), BBColor.FromArgb(255, 127, 0), BBColor.FromArgb(202, 178, 214), BBColor.FromArgb(106, 61, 154)}; 

        /// <summary>
        /// Compares PDF objects by their serialized PDF text, so two separate array objects with
        /// identical content count as one key in m_oColorSpaceDict. The hash is taken from the same
        /// text, which keeps it consistent with Equals; each call serializes the object again.
        /// </summary>
        class PDFObjectStringComparer : IEqualityComparer<PDFObject>
        {
            public bool Equals(PDFObject x, PDFObject y) => x.ToPDFString().Equals(y.ToPDFString());

            public int GetHashCode(PDFObject obj) => obj.ToPDFString().GetHashCode();
        }

        /// <summary>
        /// Dictionary keys and name values tested during the scan and removed in Apply;
        /// KEY_METADATA is also matched as a Type value in the Init switch.
        /// </summary>
        private const string KEY_METADATA = "Metadata";
        private const string KEY_PIECEINFO = "PieceInfo";
        private const string KEY_THUMB = "Thumb";
        private const string KEY_SUBTYPE = "Subtype";
        private const string KEY_IMAGE = "Image";
        /// <summary>
        /// Lock shared by the parallel image-conversion workers in Apply and by SwapColorSpace; it
        /// guards the xref tree, the colorspace map and the progress counters they touch.
        /// </summary>
        private object m_oSyncRoot;


        private string m_sFileName;
        private Document m_oDocument;
        private ReduceFileSizeOptions m_oReduceFSOpt;
        /// <summary>
        /// Every resource seen by InitializeResourses, keyed by the indirect reference of the
        /// resource object; the Add methods only update entries that are already present here.
        /// </summary>
        private Dictionary<PDFXRefPtr, ResourceItem> m_oResouceDict;
        /// <summary>
        /// Reference graph of the document, built in Init and possibly rebuilt in Apply; its nodes
        /// give each object's referencers, which drive the size categories and all pointer
        /// rewriting.
        /// </summary>
        private XRefTree m_oXRefTree;
        /// <summary>
        /// Set by Apply when any stage throws; the exception is reported silently and the later
        /// stages still run.
        /// </summary>
        public bool ExceptionOccurred;
        /// <summary>
        /// Created fresh in each Apply just before image conversion; UserCancel cancels it to stop
        /// the parallel loops, and before the first Apply it is null.
        /// </summary>
        private System.Threading.CancellationTokenSource m_oCancellationSource;

        /// <summary>
        /// These expose counters that AddImage and the conversion stage of Apply increment; they
        /// read zero until those have run.
        /// </summary>
        public bool CanReduceImageBitDepth => m_iCanReduceImageBitDepthCount > 0;
        public int AutoReduceBitDepthCount => m_iCanReduceImageBitDepthCount;
        public int CroppableImageCount => m_iCroppableImageCount;
        public int UncompressedImageCount => m_iUncompressedImageCount;

        public ReduceFileSizeOptions ReduceFSOpt
        {
            get { return m_oReduceFSOpt; }
            set { m_oReduceFSOpt = value; }
        }
        
        /// <summary>
        /// Shared by all size categories: indirect objects already measured are recorded here, and
        /// the set is handed to every PDFObject.GetSize call that accepts it, so category totals
        /// can skip objects seen before.
        /// </summary>
        private HashSet<PDFXRefPtr> m_oCountedObjects;

        #region Data member counters

        /// <summary>
        /// Dictionaries holding a Metadata, PieceInfo or Thumb entry; Apply removes that entry from
        /// each one when the matching option is set.
        /// </summary>
        private List<PDFDictionary> m_oHasMetaDataList;
        private List<PDFDictionary> m_oHasPieceInfoList;
        /// <summary>
        /// Uncompressed streams over 250 bytes that are neither metadata nor images; AddImage and
        /// the JBIG2 pass take entries out again, and Apply compresses whatever remains.
        /// </summary>
        private HashSet<PDFStream> m_oUncompressedStreamSet;
        private List<PDFDictionary> m_oHasThumbList;
        /// <summary>
        /// Xref entries of Flate streams whose DecodeParms carry Predictor 1; Apply removes that
        /// key and drops DecodeParms when it ends up empty.
        /// </summary>
        private List<PDFXRef> m_oHasDefaultDecodeParams;
        /// <summary>
        /// Indirect number objects whose inlining is estimated to save bytes; Apply replaces each
        /// pointer to them with the number itself.
        /// </summary>
        private List<PDFXRefPtr> m_oNumberPointers;
        /// <summary>
        /// Per color depth: placement DPIs filled by FinalizeReportData, the distinct image
        /// resources seen by AddImage, and whether any JPEG or small image was seen. The image sets
        /// feed the Count properties, the image savings and the conversion loop in Apply.
        /// </summary>
        private Dictionary<ReduceColorDepthEnum, List<int>> m_oImageDPIDict;
        private Dictionary<ReduceColorDepthEnum, HashSet<ResourceItemImage>> m_oImageTypeDict;
        private Dictionary<ReduceColorDepthEnum, bool> m_oHasJPEGDict;
        private Dictionary<ReduceColorDepthEnum, bool> m_oHasSmallImagesDict;
        /// <summary>
        /// Resources whose colorspace is ICCBased, plus the profile xrefs already measured, so
        /// m_iSizeICC counts each profile once even when several colorspaces or images share it.
        /// </summary>
        private HashSet<ResourceItem> m_oICCResources;
        private HashSet<PDFXRef> m_oICCXRefs;
        private int m_iSizeICC;
                
        private int m_iCanReduceImageBitDepthCount;
        private int m_iCroppableImageCount;
        private int m_iUncompressedImageCount;

        /// <summary>
        /// Cleansers registered through AddCleanser; Apply finishes them first and unloads their
        /// pages last.
        /// </summary>
        private List<PDFContentCleanseReduceFileSize> m_oCleansers;

        /// <summary>
        /// Fonts that content actually used, added on first use by AddFont; the font savings and
        /// FontCountSize read only this set.
        /// </summary>
        private HashSet<ResourceItemFont> m_oFontSet;

        /// <summary>
        /// Size of the source file in bytes, or -1 when there is no existing file; every percentage
        /// property divides by it.
        /// </summary>
        private long m_iFileSize;

        /// <summary>
        /// Byte totals of removable data, all filled during Init; the savings properties and Apply
        /// read them.
        /// </summary>
        private int m_iSizeOfMetaData;
        private int m_iSizeOfPieceInfo;
        private int m_iSizeOfThumbs;
        private int m_iSizeOfUncompressedStreams;
        private int m_iSizeOfUnusedResources;
        private int m_iSizeOfFreeXRefs;
        private int m_iSizeOfNumberXRefs;
        private int m_iSizeOfUnusedXRefs;


        /// <summary>
        /// Byte totals per category used only for the distribution bar; they take no part in the
        /// savings estimates.
        /// </summary>
        private long m_iImageSize;
        private long m_iFontSize;
        private long m_iContentStreamSize;
        private long m_iAnnotSize;
        private long m_iLayerSize;
        private long m_iDocStructureSize;
        private long m_iColorSpaceSize;

        /// <summary>
        /// Indexed colorspace arrays keyed by their PDF text. The inner map goes from each
        /// referencing xref to the resource keys that name the colorspace there; a null key set
        /// means that object's own ColorSpace entry holds the array directly.
        /// </summary>
        private Dictionary<PDFObject, Dictionary<PDFXRef, HashSet<string>>> m_oColorSpaceDict;
        #endregion

        #region Public methods
        /// <summary>
        /// Constructs an object based on a given <paramref name="pDocument"/>
        /// </summary>
        /// <param name="pDocument">The document to analyze.</param>
        public ReduceFileSizeData(Document pDocument, ReduceFileSizeOptions pReduceFileSizeOptions)
        {
            // Only stores the arguments; all analysis state is created later by Init. The save
            // name defaults to the document's local file name until SetFileName replaces it.
            m_oReduceFSOpt = pReduceFileSizeOptions;
            m_oDocument = pDocument;
            if(m_oDocument != null)
            {
                m_sFileName = m_oDocument.LocalFileName;
            }
            m_oCancellationSource = null;
            m_oSyncRoot = new object();
        }

        /// <summary>
        /// Populates the class member variables by analyzing the stored <see cref="Document"/>.
        /// Should only be called once.
        /// </summary>
        public void Init(ref bool pUserCancel, int pProgressID)
        {
            // Falls back to -1 when the document, its file source or the file itself is missing.
            m_iFileSize = m_oDocument?.FileSource?.FileExists() == true ? m_oDocument.FileSource.GetFileSize() : -1;

            m_oHasMetaDataList = new List<PDFDictionary>();
            m_oHasPieceInfoList = new List<PDFDictionary>();
            m_oUncompressedStreamSet = new HashSet<PDFStream>();
            m_oHasThumbList = new List<PDFDictionary>();
            m_oResouceDict = new Dictionary<PDFXRefPtr, ResourceItem>();
            m_oHasDefaultDecodeParams = new List<PDFXRef>();
            m_oCleansers = new List<PDFContentCleanseReduceFileSize>();
            
            m_oNumberPointers = new List<PDFXRefPtr>();

            m_oXRefTree = new XRefTree(m_oDocument);

            m_oICCResources = new HashSet<ResourceItem>();
            m_oICCXRefs = new HashSet<PDFXRef>();
            m_iSizeICC = 0;

            // The text comparer makes identical Indexed arrays from different objects fall into
            // one entry, which is what lets CombineColorspaces share a single copy among them.
            m_oColorSpaceDict = new Dictionary<PDFObject, Dictionary<PDFXRef, HashSet<string>>>(new PDFObjectStringComparer());
            
            m_iCanReduceImageBitDepthCount = 0;
            m_iCroppableImageCount = 0;

            // Every color depth gets its list, set and flag up front, so the later lookups by
            // depth in AddImage, GetMessageImageDPI and FinalizeReportData find an entry.
            m_oImageDPIDict = new Dictionary<ReduceColorDepthEnum, List<int>>();
            m_oImageDPIDict[ReduceColorDepthEnum.FullColor] = new List<int>();
            m_oImageDPIDict[ReduceColorDepthEnum.Color8Bit] = new List<int>();
            m_oImageDPIDict[ReduceColorDepthEnum.Grayscale] = new List<int>();
            m_oImageDPIDict[ReduceColorDepthEnum.Monochrome] = new List<int>();
            m_oImageTypeDict = new Dictionary<ReduceColorDepthEnum, HashSet<ResourceItemImage>>();
            m_oImageTypeDict[ReduceColorDepthEnum.FullColor] = new HashSet<ResourceItemImage>();
            m_oImageTypeDict[ReduceColorDepthEnum.Color8Bit] = new HashSet<ResourceItemImage>();
            m_oImageTypeDict[ReduceColorDepthEnum.Grayscale] = new HashSet<ResourceItemImage>();
            m_oImageTypeDict[ReduceColorDepthEnum.Monochrome] = new HashSet<ResourceItemImage>();
            m_oHasJPEGDict = new Dictionary<ReduceColorDepthEnum, bool>();
            m_oHasJPEGDict[ReduceColorDepthEnum.FullColor] = false;
            m_oHasJPEGDict[ReduceColorDepthEnum.Color8Bit] = false;
            m_oHasJPEGDict[ReduceColorDepthEnum.Grayscale] = false;
            m_oHasSmallImagesDict = new Dictionary<ReduceColorDepthEnum, bool>();
            m_oHasSmallImagesDict[ReduceColorDepthEnum.FullColor] = false;
            m_oHasSmallImagesDict[ReduceColorDepthEnum.Color8Bit] = false;
            m_oHasSmallImagesDict[ReduceColorDepthEnum.Grayscale] = false;
            m_oHasSmallImagesDict[ReduceColorDepthEnum.Monochrome] = false;

            m_oFontSet = new HashSet<ResourceItemFont>();

            m_iSizeOfMetaData = 0;
            m_iSizeOfPieceInfo = 0;
            m_iSizeOfThumbs = 0;
            m_iSizeOfUncompressedStreams = 0;
            m_iSizeOfUnusedResources = 0;
            m_iUncompressedImageCount = 0;
            m_iSizeOfFreeXRefs = 0;
            m_iSizeOfNumberXRefs = 0;
            m_iSizeOfUnusedXRefs = 0;

            m_iImageSize = 0;
            m_iFontSize = 0;
            m_iContentStreamSize = 0;
            m_iAnnotSize = 0;
            m_iLayerSize = 0;
            m_iDocStructureSize = 0;
            m_iColorSpaceSize = 0;

            m_oCountedObjects = new HashSet<PDFXRefPtr>();

            // Tell XRefTree to build
            m_oXRefTree.BuildTree();

            // The tree is built before the scan because each entry's node decides whether the
            // entry is considered at all. Cancellation is polled here, per xref and per page
            // through the ref flag, which the caller can set while Init runs; returning early
            // skips FinalizeReportData.
            if (pUserCancel)
                return;

            // Metadata streams found so far; a stream in this set is kept out of the
            // uncompressed-stream candidates, but only if it was added before the scan reaches
            // that stream.
            HashSet<PDFStream> Metadata = new HashSet<PDFStream>();

            // Distinct JBIG2Globals streams referenced from a DecodeParms dictionary or directly
            // from a dictionary; after the scan they are taken back out of the uncompressed set.
            List<PDFXRefPtr> jbig2GlobalPointers = new List<PDFXRefPtr>();

            if (m_oDocument != null)
            {
                // A fixed 15 plus the trailer size starts the document-structure total; each xref
                // entry then adds 20 and each normal in-file object 10 more.
                m_iSizeOfUnusedXRefs = m_oXRefTree.GetSizeOfUnusedXRefs();
                m_iDocStructureSize += 15;
                m_iDocStructureSize += m_oDocument.Trailer.GetSize();
                // Progress is reported every 200 entries as a fraction of all entries; with 1000
                // entries the reports are 0.2, 0.4 and so on up to 1.0.
                float xrefCount = m_oDocument.XRefData.Count;
                int assessmentCount = 0;
                foreach (PDFXRef xRef in m_oDocument.XRefData)
                {
                    if ((++assessmentCount) % 200 == 0)
                        m_oDocument.Documents.DoProgressDoc(m_oDocument, assessmentCount/xrefCount, pProgressID);
                    
                    m_iDocStructureSize += 20; //xref table entry

                    if (pUserCancel)
                        return;

                    if (xRef == null)
                        continue;

                    // Each free entry adds 20 bytes to the removable free-entry total, except the
                    // first entry of the table, which the assessmentCount test leaves out because
                    // entry 0 of a PDF xref table is always free.
                    if (xRef.ItemType == 'n')
                        m_iDocStructureSize += 10; //header+footer
                    else if (xRef.ItemFree && assessmentCount > 1) //Skip free entry of XRef 0
                        m_iSizeOfFreeXRefs += 20;

                    // Objects that nothing references are skipped here, so they show up only in
                    // m_iSizeOfUnusedXRefs and in none of the categories below.
                    XRefNode node = m_oXRefTree.GetXRefNode(xRef.GetXRefPtr());
                    if (!node.HasReferences)
                        continue;

                    PDFObject obj = m_oDocument.GetXRefItem(xRef);

                    if (obj is PDFDictionary)
                    {
                        PDFDictionary dictObj = (obj as PDFDictionary);
                        // Each dictionary is tested for every feature independently, so a single
                        // object can land in several lists and size categories.
                        if (dictObj.ContainsKey(KEY_METADATA))
                        {
                            m_oHasMetaDataList.Add(dictObj);
                            PDFStream metaDataStream = m_oDocument.GetXRefItem(dictObj[KEY_METADATA]) as PDFStream;
                            if (metaDataStream != null)
                            {
                                m_iSizeOfMetaData += PDFObject.GetSize(m_oDocument, metaDataStream, m_oCountedObjects);
                                Metadata.Add(metaDataStream);
                            }
                        }
                        if (dictObj.ContainsKey(KEY_PIECEINFO))
                        {
                            m_oHasPieceInfoList.Add(dictObj);
                            PDFDictionary pieceInfoDict = m_oDocument.GetXRefItem(dictObj[KEY_PIECEINFO]) as PDFDictionary;
                            if (pieceInfoDict != null)
                            {
                                m_iSizeOfPieceInfo += PDFObject.GetSize(m_oDocument, pieceInfoDict, m_oCountedObjects);
                            }
                        }

                        // Classifies by Type into font, page, page-tree, catalog and layer sizes;
                        // Page, Pages, Catalog and OCG dictionaries are also checked against
                        // m_oCountedObjects directly, so a dictionary reached twice adds its own
                        // size once.
                        if(dictObj.ContainsKey("Type"))
                        {
                            string tp = ((dictObj["Type"] as PDFName).Value);
                            switch(tp) { 
                                case "FontDescriptor":
                                case "Font":
                                    m_iFontSize += PDFObject.GetSize(m_oDocument, dictObj, m_oCountedObjects);
                                    break;
                                
                                // A page adds its content to the content-stream total, and its
                                // indirect Resources dictionary and itself to the document
                                // structure.
                                case "Page":
                                    if(dictObj.ContainsKey("Contents"))
                                    {
                                        PDFObject page = dictObj["Contents"];
                                        page = m_oDocument.GetXRefItem(page);
                                        m_iContentStreamSize += PDFObject.GetSize(m_oDocument, page, m_oCountedObjects);
                                    }
                                    if(dictObj.ContainsKey("Resources"))
                                    {
                                        PDFObject p = dictObj["Resources"];
                                        if(p is PDFXRefPtr)
                                        { 
                                            p = m_oDocument.GetXRefItem(p);
                                            // A Resources dictionary shared by many pages is added
                                            // to the structure once, tracked by its root
                                            // reference.
                                            if(!m_oCountedObjects.Contains(p.PDFXRefPtrRoot))
                                            {
                                                m_oCountedObjects.Add(p.PDFXRefPtrRoot);
                                                m_iDocStructureSize += p.GetSize();
                                            }
                                        }
                                    }
                                    // count
                                    if (m_oCountedObjects.Contains(dictObj.PDFXRefPtr))
                                        break;

                                    m_oCountedObjects.Add(dictObj.PDFXRefPtr);
                                    m_iDocStructureSize += dictObj.GetSize();
                                    break;

                                case "Pages":
                                    if (m_oCountedObjects.Contains(dictObj.PDFXRefPtr))
                                        break;
                                    m_oCountedObjects.Add(dictObj.PDFXRefPtr);
                                    m_iDocStructureSize += dictObj.GetSize();
                                    break;
                                
                                // Besides the catalog itself, only a PageLabels tree stored
                                // indirectly is measured separately.
                                case "Catalog":
                                    if (!m_oCountedObjects.Contains(dictObj.PDFXRefPtr))
                                    {
                                        m_oCountedObjects.Add(dictObj.PDFXRefPtr);
                                        m_iDocStructureSize += dictObj.GetSize();
                                    }

                                    if (dictObj.ContainsKey("PageLabels"))
                                    {
                                        PDFObject plabels = dictObj["PageLabels"];
                                        if (plabels is PDFXRefPtr) {
                                            plabels = m_oDocument.GetXRefItem(plabels);
                                            m_iDocStructureSize += PDFObject.GetSize(m_oDocument, plabels, m_oCountedObjects);
                                        }
                                    }

                                    break;
                                
                                 // Count Layers
                                case "OCG":
                                    // Only count stuff if we've not seen it yet.
                                    if (m_oCountedObjects.Contains(dictObj.PDFXRefPtr))
                                        break;
                                    // Optional content groups and the outline tree are both summed
                                    // into m_iLayerSize.
                                    m_oCountedObjects.Add(dictObj.PDFXRefPtr);
                                    m_iLayerSize += dictObj.GetSize();
                                    break;

                                // Count Outlines/Bookmarks
                                case "Outlines":
                                    m_iLayerSize += PDFObject.GetSize(m_oDocument, dictObj, m_oCountedObjects);
                                    break;

                                // A dictionary typed Metadata is only recorded so the
                                // uncompressed-stream test skips it; its size is added only
                                // through the Metadata key of a referencing dictionary.
                                case KEY_METADATA:
                                    Metadata.Add(dictObj as PDFStream);
                                    break;
                            }
                        }

                        // Colorspaces used by any dictionary add to the colorspace total: the
                        // referenced object itself, or each indirect element of an array
                        // colorspace.
                        if(dictObj.ContainsKey("ColorSpace"))
                        {
                            PDFObject cspace = dictObj["ColorSpace"];
                            if (cspace is PDFXRefPtr)
                            {
                                PDFObject actual = m_oDocument.GetXRefItem(cspace);
                                m_iColorSpaceSize += PDFObject.GetSize(m_oDocument, actual, m_oCountedObjects);
                            }
                            else if (cspace is PDFArray)
                            {
                                foreach (PDFObject cspacePtr in ((cspace as PDFArray)).Where(x => x is PDFXRefPtr))
                                {
                                    PDFObject actual = m_oDocument.GetXRefItem(cspacePtr as PDFXRefPtr);
                                    m_iColorSpaceSize += PDFObject.GetSize(m_oDocument, actual, m_oCountedObjects);
                                }
                            }

                            // Indexed arrays stored directly in this dictionary are grouped by
                            // their text, with this xref as a referencer and a null key set
                            // marking a direct ColorSpace entry for CombineColorspaces.
                            if (cspace is PDFArray)
                            {
                                PDFArray cspaceArr = cspace as PDFArray;
                                if (cspaceArr[0] is PDFName && (cspaceArr[0] as PDFName).Value == "Indexed")
                                {
                                    Dictionary<PDFXRef, HashSet<string>> xRefToReferencers;
                                    if (!m_oColorSpaceDict.TryGetValue(cspace, out xRefToReferencers))
                                    {
                                        xRefToReferencers = new Dictionary<PDFXRef, HashSet<string>>();
                                        m_oColorSpaceDict.Add(cspace, xRefToReferencers);
                                    }
                                    xRefToReferencers.Add(xRef, null);
                                    //Counting the cspace data against colorspace size
                                    //will lead to double counting in this particular case.
                                }
                            }
                        }

                        // Count what type of data stream this is
                        bool imgFound = false;
                        // Subtype picks the image, form or annotation bucket; imgFound keeps
                        // images out of the uncompressed-stream candidates below.
                        if (dictObj.ContainsKey(KEY_SUBTYPE))
                        {
                            string sType = ((dictObj[KEY_SUBTYPE] as PDFName).Value);
                            switch (sType)
                            {
                                case KEY_IMAGE:
                                    imgFound = true;
                                    m_iImageSize += PDFObject.GetSize(m_oDocument, dictObj, m_oCountedObjects);
                                    break;
                                // A form counts as page content when some referencing Page lists
                                // this exact xref among its XObject resources; otherwise its size
                                // goes to the annotation total.
                                case "Form":
                                    if(m_oCountedObjects.Contains(dictObj.PDFXRefPtr))
                                        break;
                                    m_oCountedObjects.Add(dictObj.PDFXRefPtrRoot);

                                    // The test returns false at the first missing piece: the
                                    // referencer is not a dictionary, has no Type name, is not a
                                    // Page, has no matching Page object, or has no XObject
                                    // resources.
                                    if (node.Referencers.Any(x => {
                                        PDFDictionary dict = x.GetObject() as PDFDictionary;
                                        if (dict == null) return false;
                                        if (!dict.ContainsKey("Type")) return false;
                                        PDFName type = dict["Type"] as PDFName;
                                        if (type == null) return false;
                                        if (!type.Value.Equals("Page")) return false;
                                        Page pg = m_oDocument.DocCatalog.Pages.GetPage(x.GetXRefPtr());
                                        if (pg == null) return false;
                                        PDFDictionary resDict = pg.GetResources("XObject");
                                        if (resDict == null) return false;
                                        return resDict.GetKeys().Any(key => resDict[key] is PDFXRefPtr && (resDict[key] as PDFXRefPtr).Equals(xRef.GetXRefPtr()));
                                })) 
                                        m_iContentStreamSize += dictObj.GetSize();
                                    else
                                        m_iAnnotSize += dictObj.GetSize();
                                    break;  
                                // Annotation subtypes go to the annotation total unless some
                                // referencer carries a BBType of Melted, in which case they count
                                // as content.
                                case "Sound":
                                case "Movie":
                                case "Text":
                                case "Stamp":
                                case "Widget":
                                case "Line":
                                case "Link":
                                case "FreeText":
                                case "PolyLine":
                                case "Polygon":
                                case "TrapNet":
                                case "Square":
                                case "Circle":
                                case "Highlight":
                                case "Underline":
                                case "StrikeOut":
                                case "Watermark":
                                case "Ink":
                                case "Popup":
                                case "Squiggly":
                                case "Caret":
                                case "FileAttachment":
                                case "PrinterMark":
                                case "Screen":
                                case "3D":
                                    if (m_oCountedObjects.Contains(dictObj.PDFXRefPtr))
                                        break;
                                    m_oCountedObjects.Add(dictObj.PDFXRefPtrRoot);

                                    if (node.Referencers.Any(x => {
                                        PDFDictionary dict = x.GetObject() as PDFDictionary;
                                        if (dict == null) return false;
                                        if (!dict.ContainsKey("BBType")) return false;
                                        PDFName type = dict["BBType"] as PDFName;
                                        if (type == null) return false;
                                        if (!type.Value.Equals("Melted")) return false;
                                        return true;
                                    }))
                                        m_iContentStreamSize += dictObj.GetSize();
                                    else
                                        m_iAnnotSize += dictObj.GetSize();
                                    break;
                                default:                                  
                                    break;                                 
                            }
                        }
                        // The 250-byte floor keeps small streams out of the candidates; their
                        // summed length feeds the compression estimate, which assumes half of it
                        // is saved.
                        if (obj is PDFStream)
                        {
                            PDFStream dObjStream = obj as PDFStream;
                            if (
                                !dObjStream.IsCompressed()          // Not compressed
                                &&  dObjStream.DataBlock.Length > 250
                                && !Metadata.Contains(dObjStream)   // Not Metadata
                                && !imgFound)                       // Not an image
                            {
                                m_oUncompressedStreamSet.Add(dObjStream);
                                m_iSizeOfUncompressedStreams += (int)dObjStream.DataBlock.Length;
                            }
                        }

                        // Count number of no default decode params for image data streams
                        if (dictObj.ContainsKey("DecodeParms"))
                        {
                            // Only a DecodeParms dictionary is inspected; an array of parameter
                            // dictionaries is passed over.
                            PDFDictionary decodeDict = dictObj["DecodeParms"] as PDFDictionary;
                            if (decodeDict != null)
                            {
                                if (decodeDict.ContainsKey("JBIG2Globals"))
                                {
                                    PDFXRefPtr jgXRefPtr = decodeDict["JBIG2Globals"] as PDFXRefPtr;
                                    if (jgXRefPtr != null && !jbig2GlobalPointers.Contains(jgXRefPtr))
                                        jbig2GlobalPointers.Add(jgXRefPtr);
                                }

                                // Predictor 1 is the default value in the PDF standard, so a Flate
                                // stream with an explicit Predictor 1 can lose the key without
                                // changing how it decodes; only a single Filter name is tested.
                                PDFName filter = dictObj["Filter"] as PDFName;
                                if (filter != null && filter.Value == "FlateDecode" && decodeDict.ContainsKey("Predictor"))
                                {
                                    PDFNumber predictor = decodeDict["Predictor"] as PDFNumber;
                                    if (predictor != null && predictor.ValueInt == 1)
                                    { 
                                        m_oHasDefaultDecodeParams.Add(xRef);
                                    }
                                }
                            }
                        }

                        // Count number of JBIG2Global instances
                        if (dictObj.ContainsKey("JBIG2Globals"))
                        {
                            // JBIG2Globals can also sit at the top level of a dictionary; the same
                            // list removes duplicates from both sources.
                            PDFXRefPtr jgXRefPtr = dictObj["JBIG2Globals"] as PDFXRefPtr;
                            if (jgXRefPtr != null && !jbig2GlobalPointers.Contains(jgXRefPtr))
                                jbig2GlobalPointers.Add(jgXRefPtr);
                        }
                    }

                    // Count number of pointers that are only referenced once
                    else if (obj is PDFNumber)
                    {
                        // Estimates the bytes saved by inlining a number: deduction is how much
                        // longer the number's text is than the pointer text, charged once per
                        // referencer, against 30 bytes for an in-file object or 7 for a compressed
                        // one. For example "3.14159" (7 chars) behind "12 0 R" (6 chars) with 3
                        // referencers as a normal entry saves 30 - 3 = 27, so it is recorded.
                        int deduction = obj.ToPDFString().Length - xRef.GetXRefPtr().ToPDFString().Length;
                        xRef.GetXRefPtr();
                        int savings = ((xRef.ItemType == 'n' ? 30 : 7) - (node.Referencers.Count() * deduction));
                        if (savings > 0)
                        {
                            m_oNumberPointers.Add(xRef.GetXRefPtr());
                            m_iSizeOfNumberXRefs += savings;
                        }
                    }
                }

                // JBIG2 global streams stay uncompressed: each one found in the candidate set is
                // removed and its length subtracted from the total again.
                foreach (PDFXRefPtr xRefPtr in jbig2GlobalPointers)
                {
                    PDFStream jb2gRef = m_oDocument.GetXRefItem(xRefPtr) as PDFStream;
                    if (jb2gRef != null && m_oUncompressedStreamSet.Contains(jb2gRef))
                    {
                        m_oUncompressedStreamSet.Remove(jb2gRef);
                        m_iSizeOfUncompressedStreams -= (int)jb2gRef.DataBlock.Length;
                    }
                }

                // Second pass over the pages: embedded thumbnails are recorded, then each page
                // runs its own preprocessing with this object passed in, followed by a full
                // garbage collection that waits for finalizers before the next page.
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    if (pUserCancel)
                        return;

                    // Thumbnail sizes are measured without the counted-object set, unlike the
                    // other categories.
                    if (page.Dict.ContainsKey(KEY_THUMB))
                    {
                        m_oHasThumbList.Add(page.Dict);
                        PDFStream thumbStream = m_oDocument.GetXRefItem(page.Dict[KEY_THUMB]) as PDFStream;
                        if (thumbStream != null)
                            m_iSizeOfThumbs += PDFObject.GetSize(m_oDocument, thumbStream);
                    }

                    // Examine page content streams
                    page.ReduceFileSizePreprocess(this, true, pProgressID);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }

            // Runs even when there is no document, but not after a cancellation, which returns
            // before reaching it.
            FinalizeReportData();
        }

        public Document Document => m_oDocument;

        public long FileSize => m_iFileSize;

        /// <summary>
        /// The estimate always subtracts the unused-xref total, whatever the options, along with
        /// the image, misc and font savings; FileSizeReduced then takes a further 3% of this result
        /// when the document is not compressed, so 1,000,000 bytes left yields 30,000 more.
        /// </summary>
        private long FileSizeReducedNoComp => m_iFileSize - ReducedSumImage - ReducedSumMisc - ReducedSumFonts - m_iSizeOfUnusedXRefs;

        /// <summary>
        /// The estimated size of the file after reducing by the selected options.
        /// </summary>
        public long FileSizeReduced => FileSizeReducedNoComp - ReducedSumSaveType;

        /// <summary>
        /// Distinct images seen per color depth by AddImage.
        /// </summary>
        public int CountImageFullColor => m_oImageTypeDict[ReduceColorDepthEnum.FullColor].Count;
        public int CountImage8BitColor => m_oImageTypeDict[ReduceColorDepthEnum.Color8Bit].Count;
        public int CountImageGrayscale => m_oImageTypeDict[ReduceColorDepthEnum.Grayscale].Count;
        public int CountImageMonochrome => m_oImageTypeDict[ReduceColorDepthEnum.Monochrome].Count;

        /// <summary>
        /// Returns a message about image placement DPIs.
        /// </summary>
        public string GetMessageImageDPI(ReduceColorDepthEnum pColorDepth, ReduceFileSizeOptions pReduceFSOpt)
        {
            // Builds the DPI summary for one depth: images whose limiting DPI is above that
            // depth's maximum are counted and averaged with integer division. With DPIs 300, 150
            // and 600 and a maximum of 200, two images qualify and the message is formatted with 2
            // and 450; with none above, the result is just "0".
            int desiredDPI = -1;
            switch (pColorDepth)
            {
                case ReduceColorDepthEnum.FullColor:
                    desiredDPI = pReduceFSOpt.MaxFullColorDPI;
                    break;
                case ReduceColorDepthEnum.Color8Bit:
                    desiredDPI = pReduceFSOpt.Max8BitColorDPI;
                    break;
                case ReduceColorDepthEnum.Grayscale:
                    desiredDPI = pReduceFSOpt.MaxGrayscaleDPI;
                    break;
                case ReduceColorDepthEnum.Monochrome:
                    desiredDPI = pReduceFSOpt.MaxMonochromeDPI;
                    break;
            }

            int numDpiImages = 0;
            int totalHighDPI = 0;
            StringBuilder imgDesc = new StringBuilder();
            foreach (int dpi in m_oImageDPIDict[pColorDepth])
            {
                if (dpi > desiredDPI)
                {
                    numDpiImages++;
                    totalHighDPI += dpi;
                }
            }

            if (numDpiImages > 0)
            {
                imgDesc.AppendFormat(Resources.StrCountAtDPI, numDpiImages, totalHighDPI / numDpiImages);
            }
            else
            {
                imgDesc.AppendFormat("{0}", numDpiImages);
            }
            return imgDesc.ToString();
        }

        /// <summary>
        /// Get all fonts' count and size sum into given outvars.
        /// </summary>
        public void FontCountSize(out int pEmbeddedCount, out int pEmbeddedSize, out int pSubsettedCount, out int pSubsettedSize, out int pOtherCount, out int pOtherSize)
        {
            // Sums only fonts that content used; a font whose type is none of the three cases is
            // left out of every pair.
            pEmbeddedCount = 0;
            pEmbeddedSize = 0;
            pSubsettedCount = 0;
            pSubsettedSize = 0;
            pOtherCount = 0;
            pOtherSize = 0;

            foreach (ResourceItemFont resourceItemFont in m_oFontSet)
            {
                switch (resourceItemFont.FontType)
                {
                    case ResourceFontType.Embedded:
                        pEmbeddedCount++;
                        pEmbeddedSize += resourceItemFont.Size;
                        break;
                    case ResourceFontType.Subsetted:
                        pSubsettedCount++;
                        pSubsettedSize += resourceItemFont.Size;
                        break;
                    case ResourceFontType.Other:
                        pOtherCount++;
                        pOtherSize += resourceItemFont.Size;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the name of the file that will be saved to.
        /// </summary>
        /// <param name="pFileName">The base file name. If null, will use the source document's file name.</param>
        /// <param name="pPrefix">The new file name will begin with this string. If null, the new file name will begin with the same string as the source file</param>
        /// <param name="pSuffix">The new file name will end with this string before the file extension. If null, the new file name will end with the same string as the source file</param>
        public void SetFileName(string pFileName, string pPrefix, string pSuffix)
        {
            // A null or empty name falls back to the local file name when the document has a
            // DMSDocument, and to FileName otherwise.
            if (pFileName == null || pFileName.Length == 0)
            {
                if (m_oDocument.DMSDocument != null)
                    pFileName = m_oDocument.LocalFileName;
                else
                    pFileName = m_oDocument.FileName;
            }

            // If the prefix or suffix are null, we preserve the original string
            pPrefix = pPrefix ?? "";
            pSuffix = pSuffix ?? "";

            // Keeps the directory and extension and wraps only the base name: with an empty prefix
            // and suffix _small, report.pdf in folder docs becomes report_small.pdf in the same
            // folder.
            m_sFileName = Path.Combine(Path.GetDirectoryName(pFileName), pPrefix + Path.GetFileNameWithoutExtension(pFileName) + pSuffix + Path.GetExtension(pFileName));
        }

        /// <summary>
        /// The file name that will be saved.
        /// </summary>
        public string FileName => m_sFileName;

        /// <summary>
        /// Size in bytes of all of the Metadata instances in the document.
        /// </summary>
        public int SizeOfMetaData => m_iSizeOfMetaData;

        /// <summary>
        /// Size in bytes of all of the private application data instances in the document.
        /// </summary>
        public int SizeOfPieceInfo => m_iSizeOfPieceInfo;

        /// <summary>
        /// Size in bytes of all of the embedded thumbnail instances in the document.
        /// </summary>
        public int SizeOfThumbs => m_iSizeOfThumbs;

        /// <summary>
        /// Size in bytes of streams that are currently uncompressed
        /// </summary>
        public int SizeOfUncompressedStreams => m_iSizeOfUncompressedStreams;

        /// <summary>
        /// Amount of resource dictionary entries for resources that are never used
        /// </summary>
        public int SizeOfUnusedResources => m_iSizeOfUnusedResources;

        /// <summary>
        /// Sum of the distinct ICC profile streams recorded by AddColorspace and AddImage.
        /// </summary>
        public int SizeOfICCProfiles => m_iSizeICC;

        /// <summary>
        /// Size of blank space in xref table that takes the form of free entries
        /// </summary>
        public int SizeOfFreeXRefs => m_iSizeOfFreeXRefs;

        /// <summary>
        /// Estimated size of reduction in data from dereferencing number objects
        /// </summary>
        public int SizeOfNumberXRefs => m_iSizeOfNumberXRefs;

        /// <summary>
        /// Taken from the xref tree during Init and always subtracted in the reduced-size estimate.
        /// </summary>
        public int SizeOfUnusedXRefs => m_iSizeOfUnusedXRefs;

        /// <summary>
        /// Savings as percentages of FileSize; the total also includes the save-type and
        /// unused-xref parts that the three split percentages leave out.
        /// </summary>
        public float PercentTotal => (ReducedSumMisc + ReducedSumImage + ReducedSumFonts + ReducedSumSaveType + m_iSizeOfUnusedXRefs) / (float)m_iFileSize * 100f;
        public float PercentImage => (ReducedSumImage) / (float)m_iFileSize * 100f;
        public float PercentFont => (ReducedSumFonts) / (float)m_iFileSize * 100f;
        public float PercentMisc => (ReducedSumMisc) / (float)m_iFileSize * 100f;

        /// <summary>
        /// Clears the cached image and font savings so they are recomputed against changed options;
        /// the misc sum is computed fresh on every read, and the combined-colorspace sum keeps its
        /// cached value.
        /// </summary>
        public void ResetReducedCounts()
        {
            m_iReduceSumImage = -1;
            m_iReducedSumFonts = -1;
        }

        /// <summary>
        /// Savings from changing save type
        /// </summary>
        private int ReducedSumSaveType => m_oDocument != null ? m_oDocument.IsCompressed ? 0 : (int)(FileSizeReducedNoComp * 0.03f) : 0;//3%

        /// <summary>
        /// -1 marks the cache as empty.
        /// </summary>
        private long m_iReduceSumImage = -1;
        /// <summary>
        /// Savings from reducing image quality and dpi
        /// </summary>
        private long ReducedSumImage {
            get {
                // Cached after the first read until ResetReducedCounts clears it.
                if (m_iReduceSumImage != -1)
                    return m_iReduceSumImage;
                long original = 0;
                long adjusted = 0;
                foreach (ReduceColorDepthEnum colorDepth in m_oImageTypeDict.Keys)
                {
                    foreach (ResourceItemImage resI in m_oImageTypeDict[colorDepth])
                    {
                        adjusted += resI.GetReducedSize(m_oReduceFSOpt);
                        original += resI.Size;
                    }
                }

                // ICC profile bytes and combined-colorspace savings are added to the original side
                // with nothing on the adjusted side, so their full size counts as saved.
                if (m_oReduceFSOpt.RemoveICCProfiles)
                {
                    original += m_iSizeICC;
                }

                if (m_oReduceFSOpt.CombineIndexedColorspaces)
                {
                    original += ReducedSumCombinedColorspaces;
                }

                // The result can be negative when converted images come out larger than they were.
                return m_iReduceSumImage = original - adjusted;     // Some larger images can be slightly larger after conversion
            }
        }

        private int m_iReducedSumFonts = -1;
        /// <summary>
        /// Savings from font reductions
        /// </summary>
        private int ReducedSumFonts {
            get
            {
                if (m_iReducedSumFonts != -1)
                    return m_iReducedSumFonts;

                int reduce = 0;

                // Only embedded fonts count, and only when FontsDropEmbedded is set; subsetted
                // fonts never add to the estimate.
                if (m_oReduceFSOpt.FontsDropEmbedded) { 
                    foreach (ResourceItemFont fontRes in m_oFontSet)
                    { 
                        if (fontRes.FontType == ResourceFontType.Embedded)
                            reduce += fontRes.Size;
                    }
                }
                return m_iReducedSumFonts = reduce;
            }
        }

        /// <summary>
        /// Savings from misc. reductions
        /// </summary>
        private int ReducedSumMisc
        {
            get
            {
                // Not cached: rebuilt from the stored totals and the current options on every
                // read. Compression is estimated at half the uncompressed bytes, so 40,000
                // uncompressed bytes give 20,000.
                int reduce = 0;
                if (m_oReduceFSOpt.DropMetaData)
                    reduce += m_iSizeOfMetaData;
                if (m_oReduceFSOpt.DropPrivateData)
                    reduce += m_iSizeOfPieceInfo;
                if (m_oReduceFSOpt.DropEmbeddedThumbnails)
                    reduce += m_iSizeOfThumbs;
                if (m_oReduceFSOpt.DropUnusedResources)
                    reduce += m_iSizeOfUnusedResources;
                if (m_oReduceFSOpt.CompressAllStreams)
                    reduce += (int)((float)m_iSizeOfUncompressedStreams * 0.5f);
                if (m_oReduceFSOpt.DropFreeXRefs)
                    reduce += m_iSizeOfFreeXRefs; // Consistent
                if (m_oReduceFSOpt.DereferenceNumbers)
                    reduce += m_iSizeOfNumberXRefs; // Consistent
                return reduce;
            }
        }


        /// <summary>
        /// Computed on first read and cached from then on; ResetReducedCounts does not clear it.
        /// </summary>
        private int m_iReducesSumCombinedColorspaces = -1;
        public int ReducedSumCombinedColorspaces
        {
            get
            {
                if (m_iReducesSumCombinedColorspaces == -1)
                {
                    int reduce = 0;
                    foreach (KeyValuePair<PDFObject, Dictionary<PDFXRef, HashSet<string>>> kvp in m_oColorSpaceDict)
                    {
                        PDFObject colorSpaceObj = kvp.Key;
                        Dictionary<PDFXRef, HashSet<string>> xRefToReferencer = kvp.Value;
                        // Skips groups used only once: a single referencer with a null or
                        // single-key set, or no referencer at all. The same test decides which
                        // groups CombineColorspaces merges.
                        if (xRefToReferencer.Count <= 1 && (xRefToReferencer.Count <= 0 || xRefToReferencer.First().Value == null || xRefToReferencer.First().Value.Count <= 1)) continue;
                        // there are at least two references to the colorspace
                        string cs = colorSpaceObj.ToPDFString();
                        // Each group saves the array text minus 7 bytes per use, counting one per
                        // referencer plus its extra keys. With one direct referencer and one
                        // naming it under three keys, count is 1 + 3 = 4, and a 107-character
                        // array saves 100 x 4 = 400 bytes.
                        int count = xRefToReferencer.Sum(x => 1 + Math.Max(0, (x.Value != null ? x.Value.Count-1 : 0)));
                        reduce += (cs.Length - 7) * count;
                    }
                    return m_iReducesSumCombinedColorspaces = reduce; // Consistent
                }
                return m_iReducesSumCombinedColorspaces;
            }
        }
        #endregion

        #region Package methods

        /// <summary>
        /// Get resouces for that DocObject that are still floating around. Used before removing Resources dict entry.
        /// </summary>
        internal void InitializeResourses(DocObject pDocObject)
        {
            // Registers every ExtGState, Font, XObject and ColorSpace resource of one object,
            // creating a record on first sight and adding the object and key to it. ExtGState
            // sizes join the structure total and ColorSpace sizes the colorspace total; fonts are
            // only registered here and get measured in AddFont.
            if (pDocObject == null) return;

            PDFDictionary wrapper;
            PDFObject pObj;
            ResourceItem resourceItem;

            PDFDictionary gsDict = pDocObject.GetResources("ExtGState");
            Document doc = pDocObject.Document;
            if (gsDict != null)
            {
                foreach (string key in gsDict.GetKeys())
                {
                    // Make a new ordinary resource
                    pObj = doc.GetXRefItem(gsDict[key]);
                    // Resources without an indirect reference cannot be keys of the resource
                    // dictionary and are skipped.
                    if (pObj.PDFXRefPtr != null)
                    {
                        if (!m_oResouceDict.TryGetValue(pObj.PDFXRefPtr, out resourceItem))
                        {
                            resourceItem = new ResourceItem(doc, pObj, ResourceItemType.gs);
                            m_oResouceDict.Add(resourceItem.KeyName(), resourceItem);
                        }

                        m_iDocStructureSize += PDFObject.GetSize(m_oDocument, pObj, m_oCountedObjects);

                        DocObject docObjectReference = pDocObject.GetResourceDocObject("ExtGState", key);

                        resourceItem.AddDocObject(docObjectReference, key);
                    }
                }
            }

            wrapper = pDocObject.GetResources("Font");
            if (wrapper != null)
            {
                foreach (string key in wrapper.GetKeys())
                {
                    // Make a new ordinary resource
                    pObj = doc.GetXRefItem(wrapper[key]);
                    if (pObj.PDFXRefPtr != null)
                    {
                        if (!m_oResouceDict.TryGetValue(pObj.PDFXRefPtr, out resourceItem))
                        {
                            resourceItem = new ResourceItemFont(doc, pObj, ResourceItemType.font);
                            m_oResouceDict.Add(resourceItem.KeyName(), resourceItem);
                        }

                        DocObject docObjectReference = pDocObject.GetResourceDocObject("Font", key);

                        resourceItem.AddDocObject(docObjectReference, key);
                    }
                }
            }

            wrapper = pDocObject.GetResources("XObject");
            if (wrapper != null)
            {
                foreach (string key in wrapper.GetKeys())
                {
                    PDFDictionary xo = doc.GetXRefItem(wrapper[key]) as PDFDictionary;
                    if (xo != null)
                    {
                        DocObject docObjectReference = pDocObject.GetResourceDocObject("XObject", key);

                        // Images get a ResourceItemImage and leave through continue; forms and any
                        // other subtype fall through to a plain xobj record below.
                        switch ((xo[KEY_SUBTYPE] as PDFName).Value)
                        {
                            // Make a new image Resource
                            case KEY_IMAGE:
                                pObj = doc.GetXRefItem(wrapper[key]);
                                if (!m_oResouceDict.TryGetValue(pObj.PDFXRefPtr, out resourceItem))
                                {
                                    resourceItem = new ResourceItemImage(doc, pObj, ResourceItemType.image);
                                    m_oResouceDict.Add(resourceItem.KeyName(), resourceItem);
                                }

                                resourceItem.AddDocObject(docObjectReference, key);
                                continue;
                            case "Form":
                                break;

                            // Make a new ordinary resource
                            default:
                                break;

                        }
                        pObj = doc.GetXRefItem(wrapper[key]);
                        if (!m_oResouceDict.TryGetValue(pObj.PDFXRefPtr, out resourceItem))
                        {
                            resourceItem = new ResourceItem(doc, pObj, ResourceItemType.xobj);
                            m_oResouceDict.Add(resourceItem.KeyName(), resourceItem);
                        }
                        resourceItem.AddDocObject(docObjectReference, key);
                    }
                }
            }

            wrapper = pDocObject.GetResources("ColorSpace");
            if (wrapper != null)
            {
                foreach (string key in wrapper.GetKeys())
                {
                    pObj = doc.GetXRefItem(wrapper[key]);
                    // Named colorspaces and inline arrays have no indirect object and are not
                    // registered.
                    if (!(pObj is PDFName) && pObj.PDFXRefPtr != null)
                    {
                        if (!m_oResouceDict.TryGetValue(pObj.PDFXRefPtr, out resourceItem))
                        {
                            resourceItem = new ResourceItemColorspace(doc, pObj, ResourceItemType.colorspace);
                            m_oResouceDict.Add(resourceItem.KeyName(), resourceItem);
                        }

                        m_iColorSpaceSize += PDFObject.GetSize(m_oDocument, pObj, m_oCountedObjects);

                        DocObject docObjectReference = pDocObject.GetResourceDocObject("ColorSpace", key);

                        resourceItem.AddDocObject(docObjectReference, key);
                    }
                }
            }
        }

        /// <summary>
        /// Registration order is the order in which Apply finishes the cleansers and later unloads
        /// their pages.
        /// </summary>
        internal void AddCleanser(PDFContentCleanseReduceFileSize pCleanser)
        {
            m_oCleansers.Add(pCleanser);
        }

        /// <summary>
        /// Updates resource usage count with the entry that matches
        /// the ExtGState dictionary that is referenced by the key, pResName
        /// </summary>
        internal void AddGraphicsState(DocObject pDocObject, string pResName, PDFDictionary pDict)
        {
            ResourceItem resourceItem;
            // The lookup uses the dictionary's own indirect reference, so only records created by
            // InitializeResourses are updated and anything else is ignored.
            if (pDict != null && pDict.PDFXRefPtr != null && m_oResouceDict.TryGetValue(pDict.PDFXRefPtr, out resourceItem))
            {
                resourceItem.UpdateUsage(pDocObject, pResName);
            }
        }

        /// <summary>
        /// Updates resource usage count with the entry that matches
        /// the Font dictionary that is referenced by the key, pResName
        /// </summary>
        internal void AddFont(DocObject pDocObject, string pResName, PDFDictionary pDict)
        {
            ResourceItem resourceItem;
            if (pDict != null && pDict.PDFXRefPtr != null && m_oResouceDict.TryGetValue(pDict.PDFXRefPtr, out resourceItem))
            {
                resourceItem.UpdateUsage(pDocObject, pResName);
                // A font's size is added the first time any content uses it, through the
                // counted-object set.
                if (!m_oFontSet.Contains(resourceItem as ResourceItemFont))
                {
                    m_oFontSet.Add(resourceItem as ResourceItemFont);
                    PDFObject pObj = m_oDocument.GetXRefItem(resourceItem.KeyName());
                    m_iFontSize += PDFObject.GetSize(m_oDocument, pObj, m_oCountedObjects);
                }
            }
        }

        internal void AddColorspace(DocObject pDocObject, string pResName, PDFObject pObj)
        {
            ResourceItem resourceItem;
            // Usage is updated for any registered colorspace; ICC detection then looks through a
            // four-element Indexed array to its base and recognizes a two-element ICCBased array,
            // whose second element points to the profile stream.
            if (pObj != null && pObj.PDFXRefPtr != null && m_oResouceDict.TryGetValue(pObj.PDFXRefPtr, out resourceItem))
            {
                resourceItem.UpdateUsage(pDocObject, pResName);

                if (pObj is PDFArray)
                {
                    PDFArray colorspace = pObj as PDFArray;
                    if (colorspace != null && colorspace.Length == 4 && colorspace[0] is PDFName && (colorspace[0] as PDFName).Value == "Indexed")
                    {
                        colorspace = m_oDocument.GetXRefItem(colorspace[1]) as PDFArray;
                    }

                    if (colorspace != null && colorspace.Length == 2 && colorspace[0] is PDFName && (colorspace[0] as PDFName).Value == "ICCBased")
                    {
                        m_oICCResources.Add(resourceItem);
                        PDFXRef ICCXRef = m_oDocument.GetXRef(colorspace[1] as PDFXRefPtr);
                        {
                            // Each profile xref is measured once, however many colorspaces or
                            // images share it.
                            if (!m_oICCXRefs.Contains(ICCXRef))
                            {
                                m_oICCXRefs.Add(ICCXRef);
                                m_iSizeICC += PDFObject.GetSize(m_oDocument, ICCXRef.GetObject());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates resource usage count with the entry that matches
        /// the PDFImage that is referenced by the stream data, pStream
        /// </summary>
        internal void AddImage(DocObject pDocObject, string pResName, PDFStream pStream, BBMatrix pMatrix)
        {
            ResourceItem resourceItem;
            // Usage and the placement matrix are recorded on every call, but the counts change
            // only on an image's first sighting, with the color-depth set serving as the
            // seen-before test.
            if (pStream != null && m_oResouceDict.TryGetValue(pStream.PDFXRefPtr, out resourceItem))
            {
                ResourceItemImage pResImage = resourceItem as ResourceItemImage;
                pResImage.UpdateUsage(pDocObject, pResName, pMatrix);
                ReduceColorDepthEnum colorDepth = pResImage.ColorDepth;
                HashSet<ResourceItemImage> imageTypeSet = m_oImageTypeDict[colorDepth];
                if (!imageTypeSet.Contains(pResImage))
                {
                    // The image leaves the uncompressed candidates so Apply does not recompress it
                    // as a plain stream; its length stays in m_iSizeOfUncompressedStreams.
                    if (m_oUncompressedStreamSet.Contains(pStream)) // Removing compressed images
                    {
                        m_oUncompressedStreamSet.Remove(pStream);
                    }

                    imageTypeSet.Add(pResImage);

                    if (pResImage.CanAutoReduceBitDepth)
                    {
                        m_iCanReduceImageBitDepthCount++;
                    }

                    if (pResImage.Croppable)
                    {
                        m_iCroppableImageCount++;
                    }

                    // Small means fewer pixels than PDFImage.SMALL_PIXEL_COUNT; one small image
                    // makes Apply visit that whole depth even when conversion for it is off.
                    if(pResImage.PixelHeight*pResImage.PixelWidth < PDFImage.SMALL_PIXEL_COUNT)
                    {
                        m_oHasSmallImagesDict[colorDepth] = true;
                    }

                    // Only a single Filter name is checked; DCTDecode or JPXDecode marks the depth
                    // as holding JPEG or JPEG 2000 data for HasJPEG.
                    if(pStream.ContainsKey("Filter"))
                    {
                        PDFName filter = pStream["Filter"] as PDFName;
                        if(filter != null && (filter.Value == "DCTDecode" || filter.Value == "JPXDecode"))
                        {
                            m_oHasJPEGDict[colorDepth] = true;
                        }
                    }

                    // Same ICC detection as AddColorspace, applied to the image's own ColorSpace
                    // entry after resolving it.
                    if(pStream.ContainsKey("ColorSpace"))
                    {
                        PDFObject colorspace = pStream["ColorSpace"];
                        colorspace = m_oDocument.GetXRefItem(colorspace);
                        if (colorspace is PDFArray)
                        {
                            PDFArray colorspaceArr = colorspace as PDFArray;
                            if (colorspaceArr != null && colorspaceArr.Length == 4 && colorspaceArr[0] is PDFName && (colorspaceArr[0] as PDFName).Value == "Indexed")
                            {
                                colorspaceArr = m_oDocument.GetXRefItem(colorspaceArr[1]) as PDFArray;
                            }

                            if (colorspaceArr != null && colorspaceArr.Length == 2 && colorspaceArr[0] is PDFName && (colorspaceArr[0] as PDFName).Value == "ICCBased")
                            {
                                m_oICCResources.Add(pResImage);
                                PDFXRef ICCXRef = m_oDocument.GetXRef(colorspaceArr[1] as PDFXRefPtr);
                                {
                                    if (!m_oICCXRefs.Contains(ICCXRef))
                                    {
                                        m_oICCXRefs.Add(ICCXRef);
                                        m_iSizeICC += PDFObject.GetSize(m_oDocument, ICCXRef.GetObject());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates resource usage count with the entry that matches
        /// the PDFFormObject that is referenced by the dictionary data, pStream
        /// </summary>
        internal void AddFormObject(DocObject pDocObject, string pResName, PDFStream pStream)
        {
            ResourceItem resourceItem;
            if (pStream != null && m_oResouceDict.TryGetValue(pStream.PDFXRefPtr, out resourceItem))
            {
                resourceItem.UpdateUsage(pDocObject, pResName);
            }
        }

        /// <summary>
        /// Called at the end of Init. Resources that were never used (Count 0) add the size of
        /// their resource-dictionary entries and whatever GetSizeUnused reports, with one orphans
        /// set shared across all items.
        /// </summary>
        internal void FinalizeReportData()
        {
            HashSet<PDFXRefPtr> orphans = new HashSet<PDFXRefPtr>();
            foreach (ResourceItem resItem in m_oResouceDict.Values.Where(x => x.Count == 0))
            {
                m_iSizeOfUnusedResources += resItem.GetResourceEntrySizeSum();
                m_iSizeOfUnusedResources += resItem.GetSizeUnused(m_oXRefTree, orphans);
            }

            // Then each image's LimitDPI is copied into the per-depth DPI list that
            // GetMessageImageDPI reads.
            foreach (ReduceColorDepthEnum colorDepth in m_oImageTypeDict.Keys)
            {
                if (colorDepth == ReduceColorDepthEnum.NoChange) continue; // skip the add null image resource

                foreach (ResourceItemImage iResI in m_oImageTypeDict[colorDepth])
                {
                    m_oImageDPIDict[colorDepth].Add(iResI.LimitDPI);
                }
            }
        }

        /// <summary>
        /// Draws a color coded breakdown of where bytesize is being used in the doc.
        /// </summary>
        public void InitSizeDistributionImage(IRenderSurface pSurface)
        {
            // Draws a horizontal bar across the whole surface where each category's width is
            // proportional to its bytes, followed by a gray remainder, tick marks at twelfths and
            // a faint border.
            IPDFGraphicsFactory pFactory = pSurface.PDFGraphicsFactory;
            int barWidth = pSurface.Width;
            int barHeight = pSurface.Height;
            using (APDFGraphics pGraphics = pFactory.CreatePDFGraphics(pSurface, APDFGraphicsType.Normal, 1f))
            {
                // The unused-xref size is part of the total but has no segment of its own, so it
                // ends up inside the gray remainder.
                float totalSize = m_iImageSize + m_iFontSize + m_iContentStreamSize + m_iAnnotSize + m_iLayerSize + m_iDocStructureSize + m_iColorSpaceSize
                                   + m_iSizeOfMetaData + m_iSizeOfPieceInfo + m_iSizeOfThumbs + m_iSizeOfUnusedXRefs;

                // Pixels per byte: a 600-pixel bar over 1,200,000 bytes gives 0.0005, so 400,000
                // image bytes take 200 pixels.
                float blockSize = barWidth / totalSize;

                float imgWidth = blockSize * m_iImageSize;
                float fontWidth = blockSize * m_iFontSize;
                float curentBypWidth = blockSize * m_iContentStreamSize;
                float annotWidth = blockSize * m_iAnnotSize;
                float layerWidth = blockSize * m_iLayerSize;
                float docWidth = blockSize * m_iDocStructureSize;
                float colorspaceWidth = blockSize * m_iColorSpaceSize;

                float imageMetaWidth = blockSize * m_iSizeOfMetaData;
                float imagePieceInfoWidth = blockSize * m_iSizeOfPieceInfo;
                float imageThumbWidth = blockSize * m_iSizeOfThumbs;


                // Each FillSegment call starts where the previous one ended, so the order of the
                // calls fixes both the left-to-right order and the ColorArray index of each
                // category.
                float lastPosition = 0;
                // Fills the next segment of the bar with its own brush and moves past it.
                void FillSegment(BBColor pColor, float pWidth)
                {
                    using (IPDFBrush brush = pGraphics.CreateBrush(pColor))
                    {
                        pGraphics.FillRectangle(brush, lastPosition, 0, pWidth, barHeight);
                    }
                    lastPosition += pWidth;
                }
                FillSegment(ColorArray[0], imgWidth);
                FillSegment(ColorArray[1], curentBypWidth);
                FillSegment(ColorArray[2], colorspaceWidth);
                FillSegment(ColorArray[3], annotWidth);
                FillSegment(ColorArray[4], layerWidth);
                FillSegment(ColorArray[5], docWidth);
                FillSegment(ColorArray[6], fontWidth);
                FillSegment(ColorArray[7], imageMetaWidth);
                FillSegment(ColorArray[8], imagePieceInfoWidth);
                FillSegment(ColorArray[9], imageThumbWidth);

                // Gray fills whatever remains up to the full width.
                FillSegment(BBColor.Gray, barWidth - lastPosition);

                IPDFPen pLinePen = pGraphics.CreatePen(BBColor.Black);
                // Eleven ticks at each twelfth of the width, each reaching 5% into the bar from
                // the bottom and from the top; with a width of 1199 the first is at 1200 / 12 - 1
                // = 99.
                for (int counter = 1; counter < 12; counter++)
                {
                    lastPosition = counter / (float)12 * (barWidth + 1) - 1;
                    pGraphics.DrawLine(pLinePen, lastPosition, barHeight, lastPosition, (int)(barHeight * 0.95f));
                    pGraphics.DrawLine(pLinePen, lastPosition, 0, lastPosition, (int)(barHeight * 0.05f));
                }
                pLinePen.Dispose();
                // The border pen is black at alpha 75, drawn one pixel inside the surface edge.
                pLinePen = pGraphics.CreatePen(BBColor.FromArgb(75, BBColor.Black));
                pGraphics.DrawRectangle(pLinePen, 0, 0, barWidth - 1, barHeight - 1);
                pLinePen.Dispose();
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Reports progress unless the user has canceled the current task using <see cref="Cmd.HaltProcessing"/>.
        /// </summary>
        /// <returns>False iff the current task has been halted by the user.</returns>
        /// <remarks>Should be called occasionally during long processes to check if a halt has occurred.</remarks>
        private bool UpdateProgress(ref bool pUserCancel, float pProgress, int pProgressID)
        {
            // Without a document it still returns true, just without reporting.
            if (pUserCancel)
                return false;

            if (m_oDocument != null)
            { 
                m_oDocument.Documents.DoProgressDoc(m_oDocument, pProgress, pProgressID);
            }
            return true;
        }
        /// <summary>
        /// Reports progress unless the user has canceled the current task using <see cref="Cmd.HaltProcessing"/>.
        /// </summary>
        /// <returns>False iff the current task has been halted by the user.</returns>
        /// <remarks>Should be called occasionally during long processes to check if a halt has occurred.</remarks>
        private bool UpdateProgress(ref bool pUserCancel, float pProgress, string pSubMessage, int pProgressID)
        {
            // Same as the other overload, but it also passes a sub-message naming the current
            // stage.
            if (pUserCancel)
                return false;

            if (m_oDocument != null)
            {
                m_oDocument.Documents.DoProgressSubMessageDoc(m_oDocument, pProgress, pSubMessage, pProgressID);
            }
            return true;
        }

        /// <summary>
        /// Applies all the currently selected options for reducing the filesize.
        /// Should only be applied once.
        /// </summary>
        /// <returns>True if the operation completes. False if the user cancels.</returns>
        public bool Apply(ref bool pUserCancel, int pProgressID)
        {
            // Stages run in a fixed order, each in its own try/catch that reports the error and
            // sets ExceptionOccurred before the next stage goes on. Between stages the cancel flag
            // is checked through UpdateProgress, and a cancel returns false at once, leaving the
            // edits already made in place.
            if (m_oDocument == null)
                return false;

            System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
            ExceptionOccurred = false;
            int pagesReduced = 0;
            try
            {
                // Finishes each registered cleanser, with progress covering 0 to 0.05; a throw
                // ends this loop but not Apply.
                foreach (PDFContentCleanseReduceFileSize pCleanser in m_oCleansers)
                {
                    pCleanser.RunProcessEnd(false, false);
                    if (!UpdateProgress(ref pUserCancel, 0.05f * pagesReduced++ / m_oCleansers.Count, pProgressID))
                        return false;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            if (!UpdateProgress(ref pUserCancel, 0.05f, Resources.StrCroppingContentToCropbox, pProgressID))
                return false;
            pagesReduced = 0;
            List<PDFContentCleanseRedaction> trimToCropBoxCleansers = new List<PDFContentCleanseRedaction>(m_oDocument.DocCatalog.Pages.Count);
            // Cropping runs redaction cleansers, so the document's Redacted flag is saved here and
            // restored in finally, whatever they set.
            bool wasRedacted = m_oDocument.Redacted;
            try { 
            if (m_oReduceFSOpt.CropToCropBox)
            {
                foreach (Page pPage in m_oDocument.DocCatalog.Pages)
                {
                    // A page gets a cleanser only when its content is not fully enclosed by the
                    // crop box; the cleanser is kept for unloading at the end only if RunProcess
                    // reports that something was cropped.
                    PDFContentCleanseRedaction pCleanser = pPage.GetTrimToCropBoxCleanser(-1);
                    if (pCleanser != null) // check if content is fully enclosed
                    {
                        pCleanser.OnlySetImageIfSmaller(true);
                        if (pCleanser.RunProcess(false)) // there was something to crop
                        {
                            trimToCropBoxCleansers.Add(pCleanser);
                        }
                    }
                    if (!UpdateProgress(ref pUserCancel, 0.05f + 0.05f * ++pagesReduced / m_oDocument.DocCatalog.Pages.Count, Resources.StrCroppingContentToCropbox + " " + pagesReduced + "/" + m_oDocument.DocCatalog.Pages.Count, pProgressID))
                        return false;
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }
            finally
            {
                m_oDocument.Redacted = wasRedacted;
            }
            // Build xref tree
            if (!UpdateProgress(ref pUserCancel, 0.1f, Resources.StrBuildingXRefTree, pProgressID))
                return false;
            try { 
            // Rebuilding makes the tree reflect references as they stand after the cleansers ran;
            // it is skipped when DropFreeXRefs is off and no number pointers were found.
            if (m_oReduceFSOpt.DropFreeXRefs || m_oNumberPointers.Count > 0)
            {
                m_oXRefTree.BuildTree();
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Simple Deletion Reductions
            if (!UpdateProgress(ref pUserCancel, 0.15f, Resources.StrDroppingFontsMisc, pProgressID))
                return false;
            try { 
            // Simple removals: Edit is called before each dictionary change, and an indirect value
            // is also unlinked in the tree so its object can become unreferenced.
            if (m_oReduceFSOpt.FontsDropEmbedded)
            {
                foreach (ResourceItemFont resItem in m_oFontSet)
                {
                    resItem.DropEmbeddedFonts(m_oXRefTree);
                }
            }

            if (m_oReduceFSOpt.DropMetaData)
            {
                foreach (PDFDictionary pDict in m_oHasMetaDataList)
                {
                    m_oDocument.Edit(pDict.PDFXRefPtrRoot);
                    if (pDict[KEY_METADATA] is PDFXRefPtr)
                        m_oXRefTree.RemoveXReference(pDict[KEY_METADATA] as PDFXRefPtr, pDict);
                    pDict.Remove(KEY_METADATA);
                }
            }

            if (m_oReduceFSOpt.DropPrivateData)
            {
                foreach (PDFDictionary pDict in m_oHasPieceInfoList)
                {
                    m_oDocument.Edit(pDict.PDFXRefPtrRoot);
                    if (pDict[KEY_PIECEINFO] is PDFXRefPtr)
                        m_oXRefTree.RemoveXReference(pDict[KEY_PIECEINFO] as PDFXRefPtr, pDict);
                    pDict.Remove(KEY_PIECEINFO);
                }
            }

            if (m_oReduceFSOpt.DropEmbeddedThumbnails)
            {
                foreach (PDFDictionary pDict in m_oHasThumbList)
                {
                    m_oDocument.Edit(pDict.PDFXRefPtrRoot);
                    if (pDict[KEY_THUMB] is PDFXRefPtr)
                        m_oXRefTree.RemoveXReference(pDict[KEY_THUMB] as PDFXRefPtr, pDict);
                    pDict.Remove(KEY_THUMB);
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Compress streams
            if (!UpdateProgress(ref pUserCancel, 0.2f, Resources.StrCompressingUncompressedStreams, pProgressID))
                return false;
            try { 
            if (m_oReduceFSOpt.CompressAllStreams)
            {
                // The stage spans 0.2 to 0.4 because progress advances by count / (count * 5);
                // with 50 streams the last step reports 0.2 + 50/250 = 0.4.
                float total = (float)m_oUncompressedStreamSet.Count * 5;
                pagesReduced = 0;
                foreach (PDFStream pStream in m_oUncompressedStreamSet)
                {
                    pagesReduced++;
                    // Streams that have gained a filter since the scan are left alone.
                    if (!pStream.HasFilter(m_oDocument))
                    {
                        m_oDocument.Edit(pStream.PDFXRefPtr);
                        pStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                        pStream.Compress(m_oDocument);
                    }
                    if (!UpdateProgress(ref pUserCancel, 0.2f + (float)pagesReduced / total, pProgressID))
                        return false;
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Resource dictionary cleanup 
            if (!UpdateProgress(ref pUserCancel, 0.4f, Resources.StrDroppingUnusedResources, pProgressID))
                return false;
            try { 
            // Skipped when the estimate found no unused resources.
            if (m_oReduceFSOpt.DropUnusedResources && m_iSizeOfUnusedResources > 0)
            {
                foreach (ResourceItem pResItem in m_oResouceDict.Values)
                {
                    pResItem.DropUnused(this);
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            if (!UpdateProgress(ref pUserCancel, 0.5f, Resources.StrRemovingICC, pProgressID))
                return false;
            try { 
            // Each resource that uses an ICCBased colorspace removes its profile through its own
            // RemoveICCProfile.
            if (m_oReduceFSOpt.RemoveICCProfiles)
            {
                foreach (ResourceItem resicc in m_oICCResources)
                {
                    resicc.RemoveICCProfile(this);
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            if (!UpdateProgress(ref pUserCancel, 0.533f, Resources.StrDereferencingNumbers, pProgressID))
                return false;
            try { 
            if (m_oReduceFSOpt.DereferenceNumbers)
            {
                foreach (PDFXRefPtr pXRefPtr in m_oNumberPointers)
                {
                    XRefNode node = m_oXRefTree.GetXRefNode(pXRefPtr);
                    if (node != null)
                    {
                        PDFNumber paux = m_oDocument.GetXRefItem(pXRefPtr) as PDFNumber;
                        // The referencers are copied with ToList so the loop does not enumerate a
                        // collection that ReplaceXRefPtr may change.
                        foreach (PDFXRef pXRef in node.Referencers.ToList())
                        {
                            m_oXRefTree.ReplaceXRefPtr(pXRef, pXRefPtr, paux);
                        }
                    }
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            if (!UpdateProgress(ref pUserCancel, 0.566f, Resources.StrRemovingDefaultDecodeParams, pProgressID))
                return false;
            try { 
            // Runs whatever the options are. Entries freed by earlier stages are skipped; the rest
            // repeat the Init test before removing Predictor, drop DecodeParms once it is empty,
            // and are marked modified.
            foreach (PDFXRef nullParamXRef in m_oHasDefaultDecodeParams)
            {
                if (nullParamXRef.ItemFree)
                    continue;

                PDFDictionary pStreamDict = nullParamXRef.GetObject(m_oDocument) as PDFDictionary;
                PDFDictionary pDecodeDict = pStreamDict["DecodeParms"] as PDFDictionary;

                PDFName pFilter = pStreamDict["Filter"] as PDFName;
                if(pFilter != null && pFilter.Value == "FlateDecode" && pDecodeDict.ContainsKey("Predictor"))
                {
                    PDFNumber pPredictor = pDecodeDict["Predictor"] as PDFNumber;
                    if (pPredictor != null && pPredictor.ValueInt == 1)
                    {
                        pDecodeDict.Remove("Predictor");
                    }
                }
                
                if (pDecodeDict.Count == 0)
                {
                    pStreamDict.Remove("DecodeParms");
                }

                nullParamXRef.DataModified = true;
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Resize Images
            if (!UpdateProgress(ref pUserCancel, 0.6f, Resources.StrConvertingImages, pProgressID))
                return false;
            // The progress total counts only images in depths that will be visited: those being
            // converted or those holding a small image.
            int totalCount = m_oImageTypeDict.Sum(kvp => m_oReduceFSOpt.GetConvertFlag(kvp.Key) || m_oHasSmallImagesDict[kvp.Key] ? kvp.Value.Count : 0);
            int convertedImageCount = 0;
            m_oCancellationSource = new System.Threading.CancellationTokenSource();
            try { 
            foreach (ReduceColorDepthEnum colorDepth in m_oImageTypeDict.Keys)
            {
                HashSet<ResourceItemImage> imageSet = m_oImageTypeDict[colorDepth];

                try { 
                    if (m_oReduceFSOpt.GetConvertFlag(colorDepth))
                    {
                        // Up to four images convert at once. Each worker compares the image's
                        // outgoing references before and after ConvertImage and applies the
                        // difference to the tree under m_oSyncRoot, since the tree and the
                        // counters are shared; a false result from ConvertImage is counted in
                        // UncompressedImageCount.
                        Parallel.ForEach(imageSet, new ParallelOptions {MaxDegreeOfParallelism = 4, CancellationToken = m_oCancellationSource.Token },rii =>
                            {
                                List<PDFXRefPtr> referencesBefore = PDFObject.GetReferences(rii.ResObj);

                                bool convert = rii.ConvertImage(this);

                                GC.Collect();
                                GC.WaitForPendingFinalizers();

                                lock (m_oSyncRoot)
                                {
                                    if (convert)
                                    {
                                        List<PDFXRefPtr> referencesAfter = PDFObject.GetReferences(rii.ResObj);
                                        foreach (PDFXRefPtr r in referencesBefore.Except(referencesAfter))
                                        {
                                            m_oXRefTree.RemoveXReference(r, rii.ResObj);
                                        }
                                        foreach (PDFXRefPtr r in referencesAfter.Except(referencesBefore))
                                        {
                                            m_oXRefTree.AddXReference(r, rii.ResObj);
                                        }
                                    }
                                    else
                                        m_iUncompressedImageCount++;

                                    // The local false flag makes UpdateProgress always report
                                    // here; cancellation for this stage comes only through the
                                    // token that UserCancel triggers.
                                    bool notCanceled = false;
                                    UpdateProgress(ref notCanceled, 0.6f + (float)++convertedImageCount / totalCount * 0.3f, Resources.StrConvertingImages + " " + convertedImageCount + "/" + totalCount, pProgressID);
                                }
                            });
                    }
                    else if (m_oHasSmallImagesDict[colorDepth])
                    {
                        // Depths that are not converted but hold small images only get
                        // RemoveCompressionIfSmall on each image.
                        Parallel.ForEach(imageSet, new ParallelOptions { MaxDegreeOfParallelism = 4, CancellationToken = m_oCancellationSource.Token }, rii =>
                        {
                            rii.RemoveCompressionIfSmall();

                            lock (m_oSyncRoot)
                            {
                                bool notCanceled = false;
                                UpdateProgress(ref notCanceled, 0.6f + (float)++convertedImageCount / totalCount * 0.3f, Resources.StrConvertingImages + " " + convertedImageCount + "/" + totalCount, pProgressID);
                            }
                        });
                    }
                } catch(OperationCanceledException)
                {
                    // A cancel through UserCancel throws OperationCanceledException out of
                    // Parallel.ForEach, which ends the loop over depths; Apply then continues with
                    // the later stages.
                    break;
                }
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Colorspace Cleanup
            if (!UpdateProgress(ref pUserCancel, 0.9f, Resources.StrCombiningColorspaces, pProgressID))
                return false;
            try { 
            if (m_oReduceFSOpt.CombineIndexedColorspaces)
            {
                // Merges Indexed colorspaces used at least twice into one shared object each.
                CombineColorspaces();
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Complex Xref Cleanup
            if (!UpdateProgress(ref pUserCancel, 0.95f, Resources.StrRemovingFreeXRefs, pProgressID))
                return false;
            try { 
            if (m_oReduceFSOpt.DropFreeXRefs)
            {
                // Compaction comes after every other edit because it moves objects to new indexes
                // and rewrites all pointers to them.
                ClearFreeXRefs();
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            // Cleanup
            if (!UpdateProgress(ref pUserCancel, 0.975f, Resources.StrFinalizingReduction, pProgressID))
                return false;
            try { 
            // Lets every cleanser unload its page, including the crop cleansers kept earlier.
            foreach (PDFContentCleanseReduceFileSize pCleanser in m_oCleansers)
            {
                pCleanser.TryPageUnload();
            }
            foreach (PDFContentCleanseRedaction pCleanser in trimToCropBoxCleansers)
            {
                pCleanser.TryPageUnload();
            }
            } catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            if (!UpdateProgress(ref pUserCancel, 1f, pProgressID))
                return false;

            // Elapsed milliseconds go to the documents' debug output under RFStime.
            m_oDocument.Documents.DoDebug("RFStime", stopwatch.ElapsedMilliseconds.ToString());
            return true;
        }

        /// <summary>
        /// Moves one referencer from an old colorspace group to a new one under m_oSyncRoot,
        /// carrying its key set over (null when it was not found). The new colorspace is tracked
        /// only if it is an Indexed array; otherwise the referencer simply leaves the old group.
        /// </summary>
        internal void SwapColorSpace(PDFObject oldColorSpace, PDFObject newColorSpace, PDFXRefPtr pDFXRefPtr)
        {
            PDFXRef pDFXRef = m_oDocument.GetXRef(pDFXRefPtr);
            HashSet<string> referencers = null;
            lock (m_oSyncRoot)
            {
                Dictionary<PDFXRef, HashSet<string>> xRefToReferencers;
                if (m_oColorSpaceDict.TryGetValue(oldColorSpace, out xRefToReferencers) && xRefToReferencers.TryGetValue(pDFXRef, out referencers))
                {
                    xRefToReferencers.Remove(pDFXRef);
                }
                if (newColorSpace is PDFArray)
                {
                    PDFArray csArr = newColorSpace as PDFArray;
                    if (csArr[0] is PDFName && (csArr[0] as PDFName).Value == "Indexed") // Sometimes fonts reference the same colorspace objects and are misclassified
                    {
                        Dictionary<PDFXRef, HashSet<string>> xRefToReferencersNew;
                        if (!m_oColorSpaceDict.TryGetValue(newColorSpace, out xRefToReferencersNew))
                        {
                            xRefToReferencersNew = new Dictionary<PDFXRef, HashSet<string>>();
                            m_oColorSpaceDict.Add(newColorSpace, xRefToReferencersNew);
                        }
                        xRefToReferencersNew.Add(pDFXRef, referencers);
                    }
                }
            }
        }

        /// <summary>
        /// For each group used at least twice, adds one clone of the array as a new indirect object
        /// and points every live referencer at it. A null key set means the referencer's own
        /// ColorSpace entry is replaced; otherwise each listed key in its Resources dictionary is,
        /// and every changed object is marked modified and linked to the clone in the tree.
        /// </summary>
        private void CombineColorspaces()
        {
            foreach(KeyValuePair<PDFObject, Dictionary<PDFXRef, HashSet<string>>> kvp in m_oColorSpaceDict)
            {
                PDFObject colorSpaceObj = kvp.Key;
                Dictionary<PDFXRef, HashSet<string>> xRefToReferencer = kvp.Value;
                if (xRefToReferencer.Count <= 1 && (xRefToReferencer.Count <= 0 || xRefToReferencer.First().Value == null || xRefToReferencer.First().Value.Count <= 1)) continue;
                    // there are at least two references to the colorspace
                    PDFXRefPtr colorSpacePtr = m_oDocument.Add(colorSpaceObj.Clone()).GetXRefPtr();
                foreach( KeyValuePair<PDFXRef, HashSet<string>> kvpref in xRefToReferencer)
                {
                    PDFXRef xRef = kvpref.Key;
                    HashSet<string> refKeys = kvpref.Value;
                    PDFDictionary referencer = xRef.GetObject(m_oDocument) as PDFDictionary;
                    // Referencers whose entry has since been freed are skipped.
                    if (xRef.ItemType == 'f')
                        continue;
                    if (refKeys == null) // null means the colorspace is referenced directly
                    {
                        m_oDocument.Edit(xRef.PDFXRefPtr);
                        referencer["ColorSpace"] = colorSpacePtr;
                        m_oXRefTree.AddXReference(colorSpacePtr, referencer);
                        xRef.DataModified = true;
                    }
                    else // we need to change a dictionary entry in the resources dict
                    {
                        // Resources are resolved through the referencer; when they are missing or
                        // not a dictionary, nothing changes for this referencer.
                        PDFDictionary resources = m_oDocument.GetXRefItem(referencer["Resources"]) as PDFDictionary;
                        if (resources != null)
                        {
                            m_oDocument.Edit(resources.PDFXRefPtrRoot);
                            foreach (string refKey in refKeys)
                            {
                                resources[refKey] = colorSpacePtr;
                            }
                            m_oXRefTree.AddXReference(colorSpacePtr, referencer);
                            m_oDocument.GetXRef(resources.PDFXRefPtrRoot).DataModified = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes free entries from XRef table (syncs the number of non-free entries with data cache)
        /// Puts valid entries in a position that is sequential with the previous valid entry xrefs
        /// </summary>
        private void ClearFreeXRefs()
        {
            // Compression objects and unreferenced entries are removed first, so the scan below
            // sees the table as those two calls leave it.
            m_oXRefTree.RemoveCompressionObjects();
            m_oXRefTree.RemoveUnreferencedXRefs();
            // Two cursors: i walks forward through the table looking for free slots, while
            // validDataCachePosition walks back from the end looking for live entries to move into
            // them.
            int validDataCachePosition = m_oDocument.XRefData.Count - 1;

            // Byte position for the next moved normal object; it starts at 15 and is advanced past
            // every normal object the forward scan passes.
            long newXRefPosition = 15;
            Dictionary<PDFXRef, PDFXRef> validToFreeMap = new Dictionary<PDFXRef, PDFXRef>();
            Dictionary<PDFXRef, PDFXRefPtr> validXRefToOldIndex = new Dictionary<PDFXRef, PDFXRefPtr>();
            for (int i = 1; i < m_oDocument.XRefData.Count; i++)
            {
                PDFXRef freeEntry = m_oDocument.XRefData[i];
                if (freeEntry == null)
                    continue;

                if (!freeEntry.ItemFree)
                {
                    // Advance the new position temporarily until we hit the first free item
                    if (freeEntry.ItemType == 'n')
                        newXRefPosition = freeEntry.EndPosition + 1;
                    continue;
                }

                // Avoid overlapping free data with valid data (edge case where 
                // all we have left are valid xrefs)
                if (validDataCachePosition < i)
                    break;

                // Fills a free slot from the end. With slots 0 free, 1 normal, 2 free, 3 normal
                // and 4 normal, slot 2 receives the object of slot 4, which is then marked
                // deleted, and both cursors next stand at 3.
                PDFXRef freedXRef = freeEntry;
                PDFXRef replacementXRef = m_oDocument.XRefData[validDataCachePosition];
                // Steps back past free or null entries but never below i; if no live entry is
                // found, the table is compact and the loop ends.
                while ((replacementXRef == null || replacementXRef.ItemFree) && validDataCachePosition > i)
                    replacementXRef = m_oDocument.XRefData[--validDataCachePosition];
                if (replacementXRef == null || replacementXRef.ItemFree)
                    break;

                m_oDocument.Edit(freedXRef.PDFXRefPtr);
                m_oDocument.Edit(replacementXRef.PDFXRefPtr);

                validToFreeMap.Add(replacementXRef, freedXRef);
                validXRefToOldIndex.Add(replacementXRef, replacementXRef.GetXRefPtr());

                // The moved entry copies the object, flags and normal type; a normal object gets
                // the next sequential position and an end position from its size, while a
                // compressed one keeps its stream position and generation.
                PDFObject xrefData = replacementXRef.GetObject(m_oDocument);
                freedXRef.SetTypeNormal();
                freedXRef.CopyFlags(replacementXRef);
                freedXRef.SetData(xrefData);

                if (replacementXRef.ItemType == 'n')
                {
                    freedXRef.SetPosition(newXRefPosition);
                    freedXRef.EndPosition = freedXRef.Position + xrefData.GetSize();
                    newXRefPosition = freedXRef.EndPosition + 1;
                }
                else
                {
                    freedXRef.SetZippedPosition(replacementXRef.Position);
                    freedXRef.SetZippedGeneration(replacementXRef.Generation);
                }
                freedXRef.DataModified = true;

                // The old slot releases its data and is marked deleted; its old pointer was saved
                // in validXRefToOldIndex for the remap pass.
                replacementXRef.ReleaseObjectData();
                replacementXRef.MarkDeleted();

                validDataCachePosition--;
            }

            // Second pass: every pointer to a moved object, in the trailer or in any referencer,
            // is rewritten to the new index. A referencer that was itself moved is rewritten in
            // its new slot, since the old slot no longer holds data.
            foreach(KeyValuePair<PDFXRef, PDFXRefPtr> remap in validXRefToOldIndex)
            {
                PDFXRef oldXRef = remap.Key;
                PDFXRef newXRef;
                if(!validToFreeMap.TryGetValue(oldXRef, out newXRef)) continue;
                PDFXRefPtr oldPtr = remap.Value;
                XRefNode validNode = m_oXRefTree.GetXRefNode(oldPtr);
                //Convert the referencers to use the new xref
                if (validNode != null)
                {
                    if (validNode.ReferencedByTrailer)
                    {
                        m_oXRefTree.ReplaceXRefPtr(m_oDocument.Trailer, oldPtr, newXRef.Index);
                    }
                    foreach (PDFXRef referencer in validNode.Referencers.ToList())
                    {
                        PDFXRef aux = referencer;
                        if(validToFreeMap.ContainsKey(aux))
                        {
                            aux = validToFreeMap[aux];
                        }
                        m_oXRefTree.ReplaceXRefPtr(aux, oldPtr, newXRef.Index);
                    }
                }
            }
        }
        #endregion

        /// <summary>The image resource item recorded for the given object reference, or null.</summary>
        internal ResourceItemImage GetResourceItemImage(PDFXRefPtr pXRefPtr)
        {
            // Returns null when the pointer is null, unregistered, or registered as something
            // other than an image.
            return pXRefPtr != null && m_oResouceDict.TryGetValue(pXRefPtr, out ResourceItem resourceItem) ? resourceItem as ResourceItemImage : null;
        }

        /// <summary>
        /// Provides the XRefNode that matches the given <paramref name="pXRefPtr"/> from 
        /// the internal tree
        /// </summary>
        /// <param name="pXRefPtr">A reference to a node in the internal XRefTree</param>
        /// <returns><see cref="XRefNode"/> in XRefTree</returns>
        internal XRefNode GetXRefNode(PDFXRefPtr pXRefPtr)
        {
            return m_oXRefTree.GetXRefNode(pXRefPtr);
        }

        /// <summary>
        /// Unlinks pReference from pReferencer in the tree, using the reference's own indirect
        /// pointer.
        /// </summary>
        internal void RemoveReference(PDFObject pReferencer, PDFObject pReference)
        {
            m_oXRefTree.RemoveXReference(pReference.PDFXRefPtr, pReferencer);
        }

        /// <summary>
        /// True when AddImage found a DCTDecode or JPXDecode image for that depth.
        /// </summary>
        public bool HasJPEG(ReduceColorDepthEnum pColorDepth)
        {
            return m_oHasJPEGDict[pColorDepth];
        }

        public void UserCancel()
        {
            // Cancels only the image-conversion stage of a running Apply; the other stages use the
            // ref cancel flag instead, and before any Apply this does nothing.
            m_oCancellationSource?.Cancel();
        }
    }


}
