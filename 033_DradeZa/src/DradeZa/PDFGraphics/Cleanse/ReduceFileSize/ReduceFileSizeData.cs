/*
 * Estimates how much a PDF document's file size can be reduced, draws where its bytes go, and then
 * applies the chosen reductions. Init walks every cross-reference entry once. It sorts each
 * object's bytes into buckets (images, fonts, content, annotations, navigation, structure, colour
 * spaces) and collects things that can be dropped: metadata, piece info, thumbnails, uncompressed
 * streams and number-only objects. Each page's ReduceFileSizePreprocess then calls back into
 * AddResources, the AddReference overloads and AddCleanseTask to record which resources are really
 * used. DoneProcessingData closes Init by totalling unused resources and image DPIs. The estimate
 * properties combine those totals with the options, and Apply performs the edits in a fixed order.
 * Init must run before anything else, because it creates every collection the other members read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using Mirilix.Framework;
using DradeZa;
using DradeZa.PDFDataStructures;
using DradeZa.PDFTypes;
using DradeZa.PDFFilters;
using DradeZa.PDFGraphics.Changemarks.Common;
using DradeZa.PDFLocalizedComponents;
using Mirilix.Properties;
using System.Drawing.Drawing2D;
using DradeZa.Util;
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// One instance serves one document and one options object. Init reallocates the collections
    /// and zeroes the size counters. The cached image and font reduction figures are cleared only
    /// by ResetReducedCounts, and the combined colour-space figure is worked out once per instance
    /// and then reused.
    /// </summary>
    public class ReduceFileSizeData
    {
        /// <summary>
        /// Taken inside Apply's image conversion callbacks, which run on up to four threads, and in
        /// UpdateCombinedColorspaceDictionary. It serialises the XRef tree edits, the
        /// converted-image counter, NumUncompressedImages and the indexed colour-space dictionary.
        /// </summary>
        private object lockObject;
        /// <summary>
        /// Ten colours used by InitSizeDistributionImage by index 0 to 9, one per bar segment. The
        /// segment order is image, content, colour space, annotation, navigation, structure, font,
        /// metadata, piece info and thumbnails. The array is public, static and mutable, so a
        /// caller can build a legend that matches the bar.
        /// </summary>
        public static Color[] ColorArray = new Color[]{
            Color.FromArgb(166,206,227),
            Color.FromArgb( 31,120,180),
            Color.FromArgb(178,223,138),
            Color.FromArgb( 51,160, 44),
            Color.FromArgb(251,154,153),
            Color.FromArgb(227, 26, 28),
            Color.FromArgb(253,191,111),
            Color.FromArgb(255,127,  0),
            Color.FromArgb(202,178,214),
            Color.FromArgb(106, 61,154)
        };

        /// <summary>
        /// Starts as the document's local file name in the constructor; SetFileName replaces it
        /// with a combined directory, prefix, name and suffix.
        /// </summary>
        private string fileName;
        private Document doc;
        private ReduceFileSizeOptions reduceFSOpt;
        /// <summary>
        /// Items are put in the queue that will be edited later
        /// </summary>
        private Dictionary<PDFXRefPtr, ResourceItem> GoodXObjs;
        /// <summary>
        /// Reference graph of the document. Init builds it before classifying entries, because
        /// IsInUse and GetXRefs depend on it. Apply rebuilds it after its earlier edits, and only
        /// when free-xref removal or number dereferencing will query it.
        /// </summary>
        private XRefTree tree;
        /// <summary>
        /// Reset at the start of Apply and set whenever one of its guarded steps throws. Apply
        /// keeps going with the later steps, so true means the reduction was only partly applied.
        /// </summary>
        public bool ExceptionOccurred = false;

        /// <summary>
        /// Indicates whether the calculation should be cancelled
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Dictionaries that carry a Metadata key. When DropMetaData is on, Apply deletes the key
        /// from each one and unlinks the metadata stream in the tree.
        /// </summary>
        List<PDFDictionary>         metaDataLocations;
        /// <summary>
        /// Dictionaries that carry a PieceInfo key; Apply deletes the key when DropPrivateData is
        /// on.
        /// </summary>
        List<PDFDictionary>         pieceInfoLocations;
        /// <summary>
        /// Streams that are not compressed, decode to more than 250 bytes, and are neither metadata
        /// nor images. JBIG2Globals streams are taken out after the table walk, and images are
        /// taken out when AddReference first registers them, so neither is Flate-compressed by
        /// Apply.
        /// </summary>
        HashSet<PDFStream>          uncompStreams;
        /// <summary>
        /// Page dictionaries that have a Thumb entry; Apply removes the entry when
        /// DropEmbeddedThumbnails is on.
        /// </summary>
        List<PDFDictionary>         embeddedThumbs;
        /// <summary>
        /// Entries whose FlateDecode DecodeParms set Predictor to 1. In the PDF standard that is
        /// already the default (no prediction), so Apply can delete the key.
        /// </summary>
        List<PDFXRef>               xrefsForDefaultPrefilter;
        /// <summary>
        /// References to objects that hold only a number, where putting the number straight into
        /// each referrer is estimated to save bytes.
        /// </summary>
        List<PDFXRefPtr>            refsForDereferencing;

        /// <summary>
        /// For each of the four colour depths, the resolution of every image at that depth.
        /// DoneProcessingData fills it and GetMessageImageDPI reads it.
        /// </summary>
        Dictionary<ReduceColorDepthEnum, List<int>> imageDPIs;
        /// <summary>
        /// Images grouped by their ColorDepth, each image at most once. The grouping drives the
        /// Count properties, the image size estimate, and which images Apply converts or reduces.
        /// </summary>
        Dictionary<ReduceColorDepthEnum, HashSet<ResourceItemImage>> convertedImages;
        /// <summary>
        /// Set to true for a depth when any image at that depth is DCTDecode or JPXDecode. Init
        /// seeds only full colour, 8-bit and grayscale; AddReference's indexer assignment adds any
        /// other key.
        /// </summary>
        Dictionary<ReduceColorDepthEnum, bool> hasJPEGFormat;
        /// <summary>
        /// Set to true for a depth when any image at that depth has fewer pixels than
        /// PDFImage.SMALL_PIXEL_COUNT. Apply then runs AttemptColorspaceReduce on that depth's
        /// images even when conversion is off for it.
        /// </summary>
        Dictionary<ReduceColorDepthEnum, bool> hasSmallSize;
        /// <summary>
        /// Resources whose colour space is ICCBased, either directly or as the base of an Indexed
        /// space. Apply calls RemoveICCProfile on each when RemoveICCProfiles is on.
        /// </summary>
        HashSet<ResourceItem> iccResources;
        /// <summary>
        /// Profile entries that have already been measured, so a profile shared by several
        /// resources adds its size to SizeICCProfiles only once.
        /// </summary>
        HashSet<PDFXRef> iccHashSet;
        /// <summary>
        /// NumCroppableImages counts distinct images whose Croppable is true. SizeICCProfiles is
        /// the summed size of each distinct ICC profile found.
        /// </summary>
        int NumCroppableImages, SizeICCProfiles;
        /// <summary>
        /// Counts distinct images whose CanAutoReduceBitDepth is true, each counted when it is
        /// first registered.
        /// </summary>
        private int AutoReduceBitDepthCountPriv;
        /// <summary>
        /// Only meaningful after Apply. It counts images whose ConvertColorImageTask returned
        /// false, meaning their resource object was not changed.
        /// </summary>
        private int NumUncompressedImages;
        public bool CanReduceImageBitDepth => AutoReduceBitDepthCountPriv > 0;
        public int AutoReduceBitDepthCount => AutoReduceBitDepthCountPriv;
        public int CroppableImageCount => NumCroppableImages;
        public int UncompressedImageCount => NumUncompressedImages;

        /// <summary>
        /// Tasks handed over through AddCleanseTask during page preprocessing. Apply calls
        /// RunProcessEnd on each one first and TryPageUnload on each one last.
        /// </summary>
        List<PDFContentCleanseReduceFileSize> cleanseList;

        /// <summary>
        /// All fonts so we know which ones to drop
        /// </summary>
        HashSet<ResourceItemFont> fonts;

        /// <summary>
        /// Length on disk in bytes, or -1 when there is no document, no directory part, or no file.
        /// The Percent properties divide by this value.
        /// </summary>
        private long fileSize;

        /// <summary>
        /// Keeps track of sizes of different resources in the document for the data graph
        /// </summary>
        private int sizeOfMetaData, sizeOfPieceInfo, sizeOfThumbs, sizeOfUncompressedStreams, sizeOfUnusedResources;
        /// <summary>
        /// sizeOfFreeXRefs adds 20 per free entry after the first. sizeOfNumberXRefs sums the
        /// positive byte estimates from inlining numbers. sizeOfUnusedXRefs comes from the tree's
        /// GetNumberXRefs; it is subtracted in EstimatedFileSize and added in PercentTotal.
        /// </summary>
        private int sizeOfFreeXRefs, sizeOfNumberXRefs, sizeOfUnusedXRefs;
        /// <summary>
        /// These buckets exist only for the distribution bar. Each object is meant to land in one
        /// bucket, through the toSizeXRefs checks.
        /// </summary>
        private long sizeOfImage, sizeOfFont, sizeOfContent, sizeOfAnnotations, sizeOfNavigation, sizeOfStructure, sizeOfColorspaces;

        /// <summary>
        /// References already measured. GetSize receives this set, and direct additions check it
        /// first, so an object reached from several places counts once, in whichever bucket meets
        /// it first in table order.
        /// </summary>
        private HashSet<PDFXRefPtr> toSizeXRefs;

        /// <summary>
        /// Keys are Indexed colour-space arrays compared by their PDF text, so identical arrays
        /// held by different objects share one entry. Each value maps an owning entry to the
        /// resource keys that name the space. A null set means the owner's own ColorSpace entry
        /// holds the array.
        /// </summary>
        private Dictionary<PDFObject, Dictionary<PDFXRef, HashSet<string>>> _combineIndexedColorspaceDictionary;

        /// <summary>
        /// These three caches use -1 to mean "not yet computed". cachedImageReduction and
        /// cachedFontReduction are cleared by ResetReducedCounts; CSreduceSize is never cleared.
        /// </summary>
        private long cachedImageReduction = -1;
        private int cachedFontReduction = -1;
        private int CSreduceSize = -1;

        /// <summary>
        /// Replacing the options does not clear the cached image and font figures, so call
        /// ResetReducedCounts afterwards for the estimates to follow the new settings.
        /// </summary>
        public ReduceFileSizeOptions ReduceFSOpt { get => reduceFSOpt; set => reduceFSOpt = value; }
        /// <summary>
        /// Only stores its arguments and creates the lock. No collection exists until Init runs. A
        /// null document leaves fileName null, and Apply then returns false.
        /// </summary>
        public ReduceFileSizeData(Document pDocument, ReduceFileSizeOptions pReduceFileSizeOptions)
        {
            reduceFSOpt = pReduceFileSizeOptions;
            doc = pDocument;
            if (doc != null)
            {
                fileName = doc.LocalFileName;
            }
            cts = null;
            lockObject = new object();
        }
        /// <summary>
        /// Measures the document and collects reduction candidates. pUserCancel is checked after
        /// the tree build, at every table entry and at every page. An early return skips
        /// DoneProcessingData, so unused-resource sizes and DPI lists stay empty. pProgressID is
        /// passed through to every progress event.
        /// </summary>
        public void Init(ref bool pUserCancel, int pProgressID)
        {
            // The && chain stops at a null dirName, so the file checks never touch a null
            // document.
            var dirName = (doc != null) ? Path.GetDirectoryName(doc.LocalFileName) : null;
            if (dirName != null && dirName.Length > 0 && File.Exists(doc.LocalFileName))
            {
                FileInfo fi = new FileInfo(doc.LocalFileName);
                fileSize = fi.Length;
            }
            else
            {
                fileSize = -1;
            }
            metaDataLocations = new List<PDFDictionary>();
            pieceInfoLocations = new List<PDFDictionary>();
            uncompStreams = new HashSet<PDFStream>();
            embeddedThumbs = new List<PDFDictionary>();
            GoodXObjs = new Dictionary<PDFXRefPtr, ResourceItem>();
            xrefsForDefaultPrefilter = new List<PDFXRef>();
            cleanseList = new List<PDFContentCleanseReduceFileSize>();
            refsForDereferencing = new List<PDFXRefPtr>();
            tree = new XRefTree(doc);
            iccResources = new HashSet<ResourceItem>();
            iccHashSet = new HashSet<PDFXRef>();
            SizeICCProfiles = 0;

            // make a dictionary by ColorSpace to count if we combine indexed colors
            _combineIndexedColorspaceDictionary = new Dictionary<PDFObject, Dictionary<PDFXRef, HashSet<string>>>(new PDFObjectStringComparer());

            AutoReduceBitDepthCountPriv = 0;
            NumCroppableImages = 0;

            imageDPIs = new Dictionary<ReduceColorDepthEnum, List<int>>();
            imageDPIs[ReduceColorDepthEnum.FullColor] = new List<int>();
            imageDPIs[ReduceColorDepthEnum.Color8Bit] = new List<int>();
            imageDPIs[ReduceColorDepthEnum.Grayscale] = new List<int>();
            imageDPIs[ReduceColorDepthEnum.Monochrome] = new List<int>();

            convertedImages = new Dictionary<ReduceColorDepthEnum, HashSet<ResourceItemImage>>();
            convertedImages[ReduceColorDepthEnum.FullColor] = new HashSet<ResourceItemImage>();
            convertedImages[ReduceColorDepthEnum.Color8Bit] = new HashSet<ResourceItemImage>();
            convertedImages[ReduceColorDepthEnum.Grayscale] = new HashSet<ResourceItemImage>();
            convertedImages[ReduceColorDepthEnum.Monochrome] = new HashSet<ResourceItemImage>();

            hasJPEGFormat = new Dictionary<ReduceColorDepthEnum, bool>();
            hasJPEGFormat[ReduceColorDepthEnum.FullColor] = false;
            hasJPEGFormat[ReduceColorDepthEnum.Color8Bit] = false;
            hasJPEGFormat[ReduceColorDepthEnum.Grayscale] = false;

            hasSmallSize = new Dictionary<ReduceColorDepthEnum, bool>();
            hasSmallSize[ReduceColorDepthEnum.FullColor] = false;
            hasSmallSize[ReduceColorDepthEnum.Color8Bit] = false;
            hasSmallSize[ReduceColorDepthEnum.Grayscale] = false;
            hasSmallSize[ReduceColorDepthEnum.Monochrome] = false;

            fonts = new HashSet<ResourceItemFont>();

            sizeOfMetaData = 0;
            sizeOfPieceInfo = 0;
            sizeOfThumbs = 0;
            sizeOfUncompressedStreams = 0;
            sizeOfUnusedResources = 0;
            NumUncompressedImages = 0;
            sizeOfFreeXRefs = 0;
            sizeOfNumberXRefs = 0;
            sizeOfUnusedXRefs = 0;
            sizeOfImage = 0;
            sizeOfFont = 0;
            sizeOfContent = 0;
            sizeOfAnnotations = 0;
            sizeOfNavigation = 0;
            sizeOfStructure = 0;
            sizeOfColorspaces = 0;
            toSizeXRefs = new HashSet<PDFXRefPtr>();

            // Must run before the loop, because GetEntry and IsInUse below read the built tree.
            tree.BuildTree();

            if (pUserCancel)
            {
                return;
            }

            // Metadata streams found either through a Metadata key or by their own Type, so the
            // uncompressed-stream check below skips them. A stream referenced only by a later
            // entry is not yet in this set when it is itself visited.
            HashSet<PDFStream> tmpMetaData = new HashSet<PDFStream>();
            // JBIG2Globals streams collected during the walk and then taken out of uncompStreams
            // afterwards, so Apply never compresses them.
            List<PDFXRefPtr> jbigGlobalsRefs = new List<PDFXRefPtr>();

            if (doc != null)
            {
                sizeOfUnusedXRefs = tree.GetNumberXRefs();
                // Structure starts with a fixed 15 plus the table's own GetSize; each entry then
                // adds its table bytes below.
                sizeOfStructure += 15;
                sizeOfStructure += doc.GetXRefTable().GetSize();
                // Holds the entry count and serves as the progress denominator. With 1000 entries,
                // events fire at entries 200, 400, 600, 800 and 1000, reporting 0.2, 0.4 and so
                // on.
                float percentComplete = doc.GetXRefTable().Count;
                int cnt = 0;

                foreach (PDFXRef xRef in doc.GetXRefTable())
                {
                    if (++cnt % 200 == 0)
                    {
                        doc.Documents.PercentCompleteEvent(doc, (float)cnt / percentComplete, pProgressID);
                    }
                    sizeOfStructure += 20;  // 20 bytes for the XRef in smallest version of file

                    if (pUserCancel)
                    {
                        return;
                    }

                    if (xRef != null)
                    {
                        if (xRef.ItemType == 'n')    // uncompressed
                        {
                            sizeOfStructure += 10;   // extra 10 bytes for byte position (vs. stream position)
                        }
                        else if (xRef.ItemFree && cnt > 1) // since the first XRef is always free, we need to avoid this one.
                        {
                            sizeOfFreeXRefs += 20;
                        }
                        // Only entries the tree reports as in use are classified. Other entries
                        // add only their table bytes to the structure bucket.
                        XRefNode referenceLookup = tree.GetEntry(xRef.GetXRefPtr());
                        if (referenceLookup.IsInUse())
                        {
                            PDFObject ob;
                            ob = doc.GetXRefObject(xRef);

                            // Streams match here too, because the stream test below sits inside
                            // this branch and later code casts streams to PDFDictionary.
                            if (ob is PDFDictionary pdfDict)
                            {
                                // The holder is always recorded for removal, but its size is
                                // counted only when the Metadata value resolves to a stream.
                                if (pdfDict.ContainsKey("Metadata"))
                                {
                                    metaDataLocations.Add(pdfDict);

                                    PDFStream pdfStreamMetadata;
                                    pdfStreamMetadata = doc.GetDereferencedObject(pdfDict["Metadata"]) as PDFStream;
                                    if (pdfStreamMetadata != null)
                                    {
                                        sizeOfMetaData += PDFObject.GetSize(doc, pdfStreamMetadata, toSizeXRefs);
                                        tmpMetaData.Add(pdfStreamMetadata);
                                    }
                                }
                                if (pdfDict.ContainsKey("PieceInfo"))
                                {
                                    pieceInfoLocations.Add(pdfDict);

                                    PDFDictionary pdfDictTmp;
                                    pdfDictTmp = doc.GetDereferencedObject(pdfDict["PieceInfo"]) as PDFDictionary;
                                    if (pdfDictTmp != null)
                                    {
                                        sizeOfPieceInfo += PDFObject.GetSize(doc, pdfDictTmp, toSizeXRefs);
                                    }
                                }
                                // Type decides the bucket. Font and FontDescriptor dictionaries
                                // and Outlines are measured with their children through GetSize.
                                // Page, Pages, Catalog and OCG add only their own dictionary,
                                // unless already measured.
                                if (pdfDict.ContainsKey("Type"))
                                {
                                    switch ((pdfDict["Type"] as PDFName).Value)
                                    {
                                        case "FontDescriptor":
                                        case "Font":
                                            {
                                                sizeOfFont += PDFObject.GetSize(doc, pdfDict, toSizeXRefs);
                                            }
                                            break;
                                        case "Page":
                                            {
                                                // Content streams are measured through GetSize with
                                                // the shared set. Resources count toward structure
                                                // only when they are an indirect reference, because
                                                // inline resources are already inside the page's own
                                                // size.
                                                if (pdfDict.ContainsKey("Contents"))
                                                {
                                                    PDFObject tmp1 = pdfDict["Contents"];
                                                    tmp1 = doc.GetDereferencedObject(tmp1);

                                                    sizeOfContent += PDFObject.GetSize(doc, tmp1, toSizeXRefs);
                                                }
                                                if (pdfDict.ContainsKey("Resources"))
                                                {
                                                    PDFObject tmp1 = pdfDict["Resources"];
                                                    if (tmp1 is PDFXRefPtr)
                                                    {
                                                        tmp1 = doc.GetDereferencedObject(tmp1);
                                                        if (!toSizeXRefs.Contains(tmp1.PDFXRefPtrRoot))
                                                        {
                                                            toSizeXRefs.Add(tmp1.PDFXRefPtrRoot);
                                                            sizeOfStructure += tmp1.GetSize();
                                                        }
                                                    }
                                                }
                                                if (!toSizeXRefs.Contains(pdfDict.PDFXRefPtrRoot))
                                                {
                                                    toSizeXRefs.Add(pdfDict.PDFXRefPtrRoot);
                                                    sizeOfStructure += pdfDict.GetSize();
                                                }
                                            }
                                            break;

                                        case "Pages":
                                            {
                                                if (!toSizeXRefs.Contains(pdfDict.PDFXRefPtrRoot))
                                                {
                                                    toSizeXRefs.Add(pdfDict.PDFXRefPtrRoot);
                                                    sizeOfStructure += pdfDict.GetSize();
                                                }
                                            }
                                            break;

                                        case "Catalog":
                                            {
                                                if (!toSizeXRefs.Contains(pdfDict.PDFXRefPtrRoot))
                                                {
                                                    toSizeXRefs.Add(pdfDict.PDFXRefPtrRoot);
                                                    sizeOfStructure += pdfDict.GetSize();
                                                }
                                                // PageLabels is measured only when it is an indirect
                                                // object; an inline tree is already part of the
                                                // catalog's size.
                                                if (pdfDict.ContainsKey("PageLabels"))
                                                {
                                                    PDFObject ponk = pdfDict["PageLabels"];
                                                    if (ponk is PDFXRefPtr)
                                                    {
                                                        ponk = doc.GetDereferencedObject(ponk);
                                                        sizeOfStructure += PDFObject.GetSize(doc, ponk, toSizeXRefs);
                                                    }
                                                }
                                            }
                                            break;

                                        case "OCG":
                                            {
                                                if (!toSizeXRefs.Contains(pdfDict.PDFXRefPtrRoot))
                                                {
                                                    toSizeXRefs.Add(pdfDict.PDFXRefPtrRoot);
                                                    sizeOfNavigation += pdfDict.GetSize();
                                                }
                                            }
                                            break;
                                        case "Outlines":
                                            {
                                                sizeOfNavigation += PDFObject.GetSize(doc, pdfDict, toSizeXRefs);
                                            }
                                            break;
                                        case "Metadata":
                                            {
                                                tmpMetaData.Add((pdfDict as PDFStream));
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                // Both an indirect colour space and any indirect members of an
                                // inline array count toward the colour-space bucket.
                                if (pdfDict.ContainsKey("ColorSpace"))
                                {
                                    var resCS = pdfDict["ColorSpace"];
                                    if (resCS is PDFXRefPtr)
                                    {
                                        sizeOfColorspaces += PDFObject.GetSize(doc, doc.GetDereferencedObject(resCS), toSizeXRefs);
                                    }
                                    else if (resCS is PDFArray)
                                    {
                                        foreach (var val in ((PDFArray)resCS).Where(x => x is PDFXRefPtr))
                                        {
                                            sizeOfColorspaces += PDFObject.GetSize(doc, doc.GetXRefObject(val as PDFXRefPtr), toSizeXRefs);
                                        }
                                    }
                                    // An inline Indexed array is registered under its text with a
                                    // null key set, which marks that the owner's ColorSpace entry
                                    // itself will be replaced when identical spaces are combined.
                                    if ((resCS as PDFArray) != null)
                                    {
                                        PDFArray csArray = (PDFArray)resCS;
                                        if (csArray[0] is PDFName && ((PDFName)csArray[0]).Value == "Indexed")
                                        {
                                            Dictionary<PDFXRef, HashSet<string>> tmpDictionary = null;
                                            if (!_combineIndexedColorspaceDictionary.TryGetValue(resCS, out tmpDictionary))
                                            {
                                                tmpDictionary = new Dictionary<PDFXRef, HashSet<string>>();
                                                _combineIndexedColorspaceDictionary.Add(resCS, tmpDictionary);
                                            }
                                            tmpDictionary.Add(xRef, null);
                                        }
                                    }
                                }

                                // Set for image XObjects so their streams never enter
                                // uncompStreams here; image handling happens through AddReference
                                // and Apply's conversion step.
                                bool isImage = false;
                                if (pdfDict.ContainsKey("Subtype"))
                                {
                                    switch ((pdfDict["Subtype"] as PDFName).Value)
                                    {
                                        case "Image":
                                            {
                                                isImage = true;
                                                sizeOfImage += PDFObject.GetSize(doc, pdfDict, toSizeXRefs);
                                            }
                                            break;
                                        // A form counts as page content when some referring entry
                                        // is a Page whose XObject resources name this exact form
                                        // by reference. Otherwise, such as when only annotations
                                        // or other forms point to it, it counts as annotations.
                                        case "Form":
                                            {
                                                if (!toSizeXRefs.Contains(pdfDict.PDFXRefPtrRoot))
                                                {
                                                    toSizeXRefs.Add(pdfDict.PDFXRefPtrRoot);

                                                    IEnumerable<PDFXRef> xrefResults = referenceLookup.GetXRefs();
                                                    if (xrefResults.Any(x => 
                                                    {
                                                        var xrefDict = x.GetObject() as PDFDictionary;
                                                        if (xrefDict == null) return false;
                                                        if (!xrefDict.ContainsKey("Type")) return false;
                                                        var xrefType = xrefDict["Type"] as PDFName;
                                                        if (xrefType == null) return false;
                                                        if (!xrefType.Value.Equals("Page")) return false;
                                                        var xrefPage = doc.DocCatalog.GetPage(x.GetXRefPtr());
                                                        var xrefPageResDict = xrefPage.GetResourcesDictionary("XObject");
                                                        if (xrefPageResDict == null) return false;
                                                        return xrefPageResDict.GetKeys().Any(key =>
                                                                                xrefPageResDict[key] is PDFXRefPtr
                                                                                && (xrefPageResDict[key] as PDFXRefPtr).Equals(xRef.GetXRefPtr()));

                                                    }))
                                                    {
                                                        sizeOfContent += pdfDict.GetSize();
                                                    }
                                                    else
                                                    {
                                                        sizeOfAnnotations += pdfDict.GetSize();
                                                    }
                                                }
                                            }
                                            break;
                                        // An annotation counts as content when some referring
                                        // entry passes MeltedFinder; otherwise it counts as
                                        // annotations.
                                        case "Text":
                                        case "Link":
                                        case "FreeText":
                                        case "Line":
                                        case "Square":
                                        case "Circle":
                                        case "Polygon":
                                        case "PolyLine":
                                        case "Highlight":
                                        case "Underline":
                                        case "Squiggly":
                                        case "StrikeOut":
                                        case "Stamp":
                                        case "Caret":
                                        case "Ink":
                                        case "Popup":
                                        case "FileAttachment":
                                        case "Sound":
                                        case "Movie":
                                        case "Widget":
                                        case "Screen":
                                        case "PrinterMark":
                                        case "TrapNet":
                                        case "Watermark":
                                        case "3D":
                                            {
                                                if (!toSizeXRefs.Contains(pdfDict.PDFXRefPtrRoot))
                                                {
                                                    toSizeXRefs.Add(pdfDict.PDFXRefPtrRoot);
                                                    IEnumerable<PDFXRef> xrefResults = referenceLookup.GetXRefs();
                                                    if (xrefResults.Any(MeltedFinder))
                                                    {
                                                        sizeOfContent += pdfDict.GetSize();
                                                    }
                                                    else
                                                    {
                                                        sizeOfAnnotations += pdfDict.GetSize();
                                                    }
                                                }
                                            }
                                            break;
                                        default:

                                            break;  // skip it
                                    }
                                }

                                if (ob is PDFStream)
                                {
                                    var pdfStream = ob as PDFStream;
                                    // The 250-byte threshold applies to the decoded length. A
                                    // stream that is metadata or an image is left out of
                                    // uncompStreams.
                                    if (!pdfStream.IsCompressed && pdfStream.GetFilterDecodedStream().Length > 250 && !tmpMetaData.Contains(pdfStream) && !isImage)
                                    {
                                        uncompStreams.Add(pdfStream);
                                        sizeOfUncompressedStreams += (int)pdfStream.GetFilterDecodedStream().Length;
                                    }
                                }

                                // Only a dictionary DecodeParms is inspected; an array form is
                                // skipped. A FlateDecode stream with Predictor 1 is queued for key
                                // removal.
                                if (pdfDict.ContainsKey("DecodeParms"))
                                {
                                    PDFObject o = pdfDict["DecodeParms"];

                                    var pdfdecodeparamsAs = o as PDFDictionary;
                                    if (pdfdecodeparamsAs != null)
                                    {
                                        var pdfDecodeParams = pdfdecodeparamsAs;
                                        if (pdfDecodeParams.ContainsKey("JBIG2Globals"))
                                        {
                                            var jbig2 = pdfDecodeParams["JBIG2Globals"] as PDFXRefPtr;
                                            if (jbig2 != null && !jbigGlobalsRefs.Contains(jbig2))
                                            {
                                                jbigGlobalsRefs.Add(jbig2);
                                            }
                                        }
                                        var filter = pdfDict["Filter"] as PDFName;
                                        if (filter != null)
                                        {
                                            if (filter.Value == "FlateDecode")
                                            {
                                                if (pdfDecodeParams.ContainsKey("Predictor"))
                                                {
                                                    var predictor = pdfDecodeParams["Predictor"] as PDFNumber;
                                                    if (predictor != null && predictor.ValueInt == 1)
                                                    {
                                                        xrefsForDefaultPrefilter.Add(xRef);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // JBIG2Globals is also accepted directly on the dictionary, not
                                // only inside DecodeParms.
                                if (pdfDict.ContainsKey("JBIG2Globals"))
                                {
                                    var jbig2 = pdfDict["JBIG2Globals"] as PDFXRefPtr;
                                    if (jbig2 != null && !jbigGlobalsRefs.Contains(jbig2))
                                    {
                                        jbigGlobalsRefs.Add(jbig2);
                                    }
                                }
                            }
                            else if (ob is PDFNumber)
                            {
                                // savings is the number's text length minus the reference's text
                                // length. For example, "42" against "12 0 R" gives 2 - 6 = -4.
                                // With three referrers and an uncompressed entry, cost = 30 - 3 *
                                // -4 = 42, so the entry is queued and 42 is added. A long number
                                // with many referrers can make cost zero or negative, and it is
                                // then left alone.
                                int savings = ob.ToPDFString().Length - xRef.GetXRefPtr().ToPDFString().Length;
                                int cost = (xRef.ItemType == 'n' ? 30 : 7) - referenceLookup.GetXRefs().Count() * savings;
                                if (cost > 0)
                                {
                                    refsForDereferencing.Add(xRef.GetXRefPtr());
                                    sizeOfNumberXRefs += cost;
                                }
                            }
                        }
                    }
                }

                // JBIG2 global streams are taken out of the compression candidates, and their
                // bytes are subtracted again from the uncompressed total.
                foreach (var jbig2xrefPtr in jbigGlobalsRefs)
                {
                    var jbig2stream = doc.GetXRefObject(jbig2xrefPtr) as PDFStream;
                    if (jbig2stream != null && uncompStreams.Contains(jbig2stream))
                    {
                        uncompStreams.Remove(jbig2stream);
                        sizeOfUncompressedStreams -= (int)jbig2stream.GetFilterDecodedStream().Length;
                    }
                }

                // Each page records a Thumb entry and then runs ReduceFileSizePreprocess. That
                // call reaches back into AddResources, the AddReference overloads and
                // AddCleanseTask on this object. A full garbage collection is forced after every
                // page.
                foreach (Page page in doc.DocCatalog.Pages)
                {
                    if (pUserCancel)
                    {
                        return;  // cancel button
                    }
                    if (page.GetDictionary().ContainsKey("Thumb"))
                    {
                        embeddedThumbs.Add(page.GetDictionary());
                        var endOfPage = doc.GetDereferencedObject(page.GetDictionary()["Thumb"]) as PDFStream;
                        if (endOfPage != null)
                        {
                            // Measured without toSizeXRefs, so thumbnail bytes are counted even
                            // when the thumbnail stream was already measured elsewhere.
                            sizeOfThumbs += PDFObject.GetSize(doc, endOfPage);
                        }
                    }
                    page.ReduceFileSizePreprocess(this, true, pProgressID);

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            // Reached only when Init was not cancelled, and also when there is no document.
            DoneProcessingData();
        }

        public long FileSize => fileSize;

        /// <summary>
        /// Example: with a 1,000,000-byte file, 300,000 image savings, 50,000 misc, 20,000 font and
        /// 1,000 unused-xref bytes, the estimate is 629,000.
        /// </summary>
        private long EstimatedFileSize => fileSize - ReducedImageSize - ReducedMiscSize - ReducedFontSize - sizeOfUnusedXRefs;

        /// <summary>
        /// Continuing that example with an uncompressed document, 3% of 629,000 is 18,870, so the
        /// reduced size is 610,130.
        /// </summary>
        public long FileSizeReduced => EstimatedFileSize - CompressionSavings;
        public int CountImageFullColor => convertedImages[ReduceColorDepthEnum.FullColor].Count;
        public int CountImage8BitColor => convertedImages[ReduceColorDepthEnum.Color8Bit].Count;
        public int CountImageGrayscale => convertedImages[ReduceColorDepthEnum.Grayscale].Count;
        public int CountImageMonochrome => convertedImages[ReduceColorDepthEnum.Monochrome].Count;
        /// <summary>
        /// Counts the images at the given depth whose DPI is above the option's maximum, and
        /// reports their integer average. For example, DPIs 150, 300 and 600 with a maximum of 200
        /// give "2 at 450 DPI". With no match it returns just "0". The result stays at "0" until
        /// DoneProcessingData has filled imageDPIs.
        /// </summary>
        public string GetMessageImageDPI(ReduceColorDepthEnum pColorDepth, ReduceFileSizeOptions pReduceFSOpt)
        {
            int maxDPISize = -1;
            switch (pColorDepth)
            {
                case ReduceColorDepthEnum.FullColor:
                    maxDPISize = pReduceFSOpt.MaxFullColorDPI;
                    break;
                case ReduceColorDepthEnum.Color8Bit:
                    maxDPISize = pReduceFSOpt.Max8BitColorDPI;
                    break;
                case ReduceColorDepthEnum.Grayscale:
                    maxDPISize = pReduceFSOpt.MaxGrayscaleDPI;
                    break;
                case ReduceColorDepthEnum.Monochrome:
                    maxDPISize = pReduceFSOpt.MaxMonochromeDPI;
                    break;
            }
            int count = 0;
            int countTotal = 0;
            StringBuilder sb = new StringBuilder();
            foreach (int dpi in imageDPIs[pColorDepth])
            {
                if (dpi > maxDPISize)
                {
                    count++;
                    countTotal += dpi;
                }
            }
            if (count > 0)
            {
                sb.AppendFormat("{0} at {1:0,0} DPI", count, countTotal / count);
            }
            else
            {
                sb.AppendFormat("{0}", count);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Counts and sums sizes of referenced fonts by type. A font with any other FontType value
        /// is counted in none of the three groups.
        /// </summary>
        public void FontCountSize(out int pEmbeddedCount, out int pEmbeddedSize, out int pSubsettedCount, out int pSubsettedSize, out int pOtherCount, out int pOtherSize)
        {
            pEmbeddedCount = 0;
            pEmbeddedSize = 0;
            pSubsettedCount = 0;
            pSubsettedSize = 0;
            pOtherCount = 0;
            pOtherSize = 0;
            foreach (ResourceItemFont rifont in fonts)
            {
                switch (rifont.FontType)
                {
                    case ResourceFontType.Embedded:
                        pEmbeddedCount++;
                        pEmbeddedSize += rifont.Size;
                        break;
                    case ResourceFontType.Subsetted:
                        pSubsettedCount++;
                        pSubsettedSize += rifont.Size;
                        break;
                    case ResourceFontType.Other:
                        pOtherCount++;
                        pOtherSize += rifont.Size;
                        break;
                }
            }
        }

        /// <summary>
        /// A null or empty name falls back to LocalFileName when a DMSDocument is attached, and to
        /// FileName otherwise. Null affixes become empty. For example, "docs/report.pdf" with
        /// prefix "small_" and suffix "_v" becomes "docs/small_report_v.pdf".
        /// </summary>
        public void SetFileName(string pFileName, string pPrefix, string pSuffix)
        {
            if (string.IsNullOrEmpty(pFileName))
            {
                if (doc.DMSDocument != null)
                {
                    pFileName = doc.LocalFileName;
                }
                else
                {
                    pFileName = doc.FileName;
                }
            }
            if (pPrefix == null)
            {
                pPrefix = "";
            }
            if (pSuffix == null)
            {
                pSuffix = "";
            }
            fileName = Path.Combine(Path.GetDirectoryName(pFileName), pPrefix + Path.GetFileNameWithoutExtension(pFileName) + pSuffix + Path.GetExtension(pFileName));
        }
        public string FileName { get => fileName; }
        public int SizeOfMetaData => sizeOfMetaData;
        public int SizeOfPieceInfo => sizeOfPieceInfo;
        public int SizeOfThumbs => sizeOfThumbs;
        public int SizeOfUncompressedStreams => sizeOfUncompressedStreams;
        public int SizeOfUnusedResources => sizeOfUnusedResources;
        public int SizeOfICCProfiles => SizeICCProfiles;
        public int SizeOfFreeXRefs => sizeOfFreeXRefs;
        public int SizeOfNumberXRefs => sizeOfNumberXRefs;
        public int SizeOfUnusedXRefs => sizeOfUnusedXRefs;
        /// <summary>
        /// Each percentage divides a saving by fileSize. For example, 250,000 saved from 1,000,000
        /// gives 25. When fileSize is -1 the results have the opposite sign.
        /// </summary>
        public float PercentTotal => (float)(ReducedMiscSize + ReducedImageSize + ReducedFontSize + CompressionSavings + sizeOfUnusedXRefs) / fileSize * 100;
        public float PercentImage => (float)ReducedImageSize / fileSize * 100;
        public float PercentFont => (float)ReducedFontSize / fileSize * 100;
        public float PercentMisc => (float)ReducedMiscSize / fileSize * 100;

        /// <summary>
        /// Clears only the image and font caches, so the next read recomputes them from the current
        /// options. Misc savings are recomputed on every read, and the combined colour-space figure
        /// stays cached.
        /// </summary>
        public void ResetReducedCounts()
        {
            cachedImageReduction = -1;
            cachedFontReduction = -1;
        }

        /// <summary>
        /// Allows 3% of the estimated size when the document is not already compressed; otherwise,
        /// or with no document, it is 0.
        /// </summary>
        private int CompressionSavings
        {
            get
            {
                if (doc != null)
                {
                    if (doc.IsCompressed)
                    {
                        return 0;
                    }
                    return (int)(EstimatedFileSize * 0.03f);
                }
                return 0;
            }
        }

        /// <summary>
        /// Adds up the full size of every categorised image minus each image's estimated conversion
        /// cost under the current options. ICC profile bytes and combined colour-space savings are
        /// added when those options are on. The result is cached until ResetReducedCounts.
        /// </summary>
        private long ReducedImageSize
        {
            get
            {
                if (cachedImageReduction != -1)
                {
                    return cachedImageReduction;
                }

                long sizeEstimateColorDepthReduce = 0;
                long sizeColorDepthReduceOverhead = 0;
                foreach (ReduceColorDepthEnum colordepth in convertedImages.Keys)
                {
                    foreach (ResourceItemImage rii in convertedImages[colordepth])
                    {
                        sizeColorDepthReduceOverhead += rii.EstimateCostColorSpaceReduction(reduceFSOpt);
                        sizeEstimateColorDepthReduce += rii.Size;
                    }
                }
                // removing the ICC profiles saves their size in addition to sizeEstimateColorDepthReduce
                if (reduceFSOpt.RemoveICCProfiles)
                {
                    sizeEstimateColorDepthReduce += SizeICCProfiles;
                }
                // if we combine duplicate indexed color spaces, then we will save lots of room.  This code moves this savings on to the sizeEstimateColorDepthReduce, which is an estimate for the new images
                if (reduceFSOpt.CombineIndexedColorspaces)
                {
                    sizeEstimateColorDepthReduce += ReducedSumCombinedColorspaces;
                }

                return cachedImageReduction = sizeEstimateColorDepthReduce - sizeColorDepthReduceOverhead;
            }
        }

        /// <summary>
        /// Only embedded fonts count, and only when FontsDropEmbedded is on; the total is cached
        /// until ResetReducedCounts.
        /// </summary>
        private int ReducedFontSize
        {
            get
            {
                if (cachedFontReduction != -1)
                {
                    return cachedFontReduction;
                }

                int fontsReduction = 0; // because these fonts are embedded, they can save the font size.
                if (reduceFSOpt.FontsDropEmbedded)
                {
                    foreach (ResourceItemFont rifont in fonts)
                    {
                        if (rifont.FontType == ResourceFontType.Embedded)
                        {
                            fontsReduction += rifont.Size;
                        }
                    }
                }
                return cachedFontReduction = fontsReduction;
            }
        }

        /// <summary>
        /// Each enabled option adds its collected bucket. Stream compression is counted at half, so
        /// 40,000 uncompressed bytes add 20,000.
        /// </summary>
        private int ReducedMiscSize
        {
            get
            {
                int savings = 0;
                if (reduceFSOpt.DropMetaData)
                {
                    savings += sizeOfMetaData;
                }
                if (reduceFSOpt.DropPrivateData)
                {
                    savings += sizeOfPieceInfo;
                }
                if (reduceFSOpt.DropEmbeddedThumbnails)
                {
                    savings += sizeOfThumbs;
                }
                if (reduceFSOpt.DropUnusedResources)
                {
                    savings += sizeOfUnusedResources;
                }
                if (reduceFSOpt.CompressAllStreams)
                {
                    savings += (int)(sizeOfUncompressedStreams * 0.5f);     // 50% flate compression is a guess.  Didn't really see any studies to support this.
                }
                if (reduceFSOpt.DropFreeXRefs)
                {
                    savings += sizeOfFreeXRefs;
                }
                if (reduceFSOpt.DereferenceNumbers)
                {
                    savings += sizeOfNumberXRefs;
                }
                return savings;
            }
        }

        /// <summary>
        /// Get the approximate number of bytes we will save.  This is based on the type of conversion we can do.
        /// </summary>
        public int ReducedSumCombinedColorspaces
        {
            get
            {
                // Groups that would not merge anything are skipped: an empty group, or a single
                // owner whose key set is null or has at most one key. Each owner counts as one
                // usage when its set is null, otherwise as its key count but at least one. For
                // example, a 57-character array used by three owners gives (57 - 7) * 3 = 150. The
                // figure is computed once and never recomputed.
                if (CSreduceSize == -1)
                {
                    int totalNewColorSpaceSizes = 0;
                    foreach (var kvp in _combineIndexedColorspaceDictionary)
                    {
                        var pdfObj = kvp.Key;
                        var colorspaceDict = kvp.Value;
                        if (colorspaceDict.Count <= 1 && (colorspaceDict.Count <= 0 || colorspaceDict.First().Value == null || colorspaceDict.First().Value.Count <= 1))
                            continue;
                        string strTmp = pdfObj.ToPDFString();
                        var numCS = colorspaceDict.Sum(x => (x.Value == null) ? 1 : Math.Max(1, x.Value.Count));
                        totalNewColorSpaceSizes += ((strTmp.Length - 7) * numCS);    // one is saved
                    }
                    return CSreduceSize = totalNewColorSpaceSizes;
                }
                else
                {
                    return CSreduceSize;
                }
            }
        }

        /// <summary>
        /// Returns the tree node for a reference, so callers outside this class can query who
        /// refers to an object.
        /// </summary>
        internal XRefNode GetXRefNode(PDFXRefPtr pXRefPtr) => tree.GetEntry(pXRefPtr);

        /// <summary>
        /// Removes from the tree the link from pObject to the indirect root of pResObj.
        /// </summary>
        internal void RemoveReference(PDFObject pObject, PDFObject pResObj)
        {
            tree.RemoveEntry(pResObj.PDFXRefPtrRoot, pObject);
        }

        public bool HasJPEG(ReduceColorDepthEnum pColorDepth)
            => hasJPEGFormat[pColorDepth];

        /// <summary>
        /// Has effect only while Apply's parallel image loops run. Their OperationCanceledException
        /// ends the remaining colour depths, and Apply then continues with the following steps.
        /// </summary>
        internal void Cancel()
        {
            if (cts != null)
            {
                cts.Cancel();
            }
        }

        /// <summary>
        /// Registers each resource in a page-like object's ExtGState, Font, XObject and ColorSpace
        /// dictionaries. Each indirect object gets one ResourceItem, shared across every object
        /// that names it, and a usage is recorded per name. ExtGState sizes go to structure and
        /// colour-space sizes to colour spaces. Font sizes are counted later, when AddReferenceFont
        /// sees the font used. A null object does nothing.
        /// </summary>
        internal void AddResources(DocObject pDocObject)
        {
            if (pDocObject == null)
            {
                return;
            }
            PDFObject pdfObject;
            ResourceItem ri;

            PDFDictionary d;

            d = pDocObject.GetResourcesDictionary("ExtGState");
            Document tmpDoc = pDocObject.Document;
            if (d != null)
            {
                foreach (string key in d.GetKeys())
                {
                    pdfObject = tmpDoc.GetDereferencedObject(d[key]);
                    // if the object is embedded, then there is no PDFXRefPtr, but we don't care because these cannot be referenced on multiple pages
                    if (pdfObject.PDFXRefPtrRoot != null)
                    {
                        if (!GoodXObjs.TryGetValue(pdfObject.PDFXRefPtrRoot, out ri))
                        {
                            ri = new ResourceItem(tmpDoc, pdfObject, ResourceItemType.gs);
                            GoodXObjs.Add(ri.GetResourceXRefPtr(), ri);
                        }
                        sizeOfStructure += PDFObject.GetSize(doc, pdfObject, toSizeXRefs);

                        DocObject resDoc = pDocObject.GetInfo("ExtGState", key);
                        ri.AddUsage(resDoc, key);
                    }
                }
            }
            
            d = pDocObject.GetResourcesDictionary("Font");
            if (d != null)
            {
                foreach (string key in d.GetKeys())
                {
                    pdfObject = tmpDoc.GetDereferencedObject(d[key]);
                    if (pdfObject.PDFXRefPtrRoot != null)
                    {
                        if (!GoodXObjs.TryGetValue(pdfObject.PDFXRefPtrRoot, out ri))
                        {
                            ri = new ResourceItemFont(tmpDoc, pdfObject, ResourceItemType.font);
                            GoodXObjs.Add(ri.GetResourceXRefPtr(), ri);
                        }

                        DocObject resDoc = pDocObject.GetInfo("Font", key);
                        ri.AddUsage(resDoc, key);
                    }
                }
            }

            d = pDocObject.GetResourcesDictionary("XObject");
            if (d != null)
            {
                foreach (string key in d.GetKeys())
                {
                    // Entries that do not resolve to a dictionary are skipped. Image XObjects get
                    // a ResourceItemImage so AddReference can later categorise them; every other
                    // subtype gets a plain xobj item.
                    var dwResTmp = tmpDoc.GetDereferencedObject(d[key]) as PDFDictionary;
                    if (dwResTmp != null)
                    {
                        DocObject resDoc = pDocObject.GetInfo("XObject", key);
                        var dwSub = dwResTmp["Subtype"] as PDFName;
                        switch (dwSub.Value)
                        {
                            case "Image":
                                {
                                    pdfObject = tmpDoc.GetDereferencedObject(d[key]);

                                    if (!GoodXObjs.TryGetValue(pdfObject.PDFXRefPtrRoot, out ri))
                                    {
                                        ri = new ResourceItemImage(tmpDoc, pdfObject, ResourceItemType.image);
                                        GoodXObjs.Add(ri.GetResourceXRefPtr(), ri);
                                    }

                                    ri.AddUsage(resDoc, key);
                                }
                                break;
                            default:
                                {
                                    pdfObject = tmpDoc.GetDereferencedObject(d[key]);
                                    if (!GoodXObjs.TryGetValue(pdfObject.PDFXRefPtrRoot, out ri))
                                    {
                                        ri = new ResourceItem(tmpDoc, pdfObject, ResourceItemType.xobj);
                                        GoodXObjs.Add(ri.GetResourceXRefPtr(), ri);
                                    }

                                    ri.AddUsage(resDoc, key);
                                }
                                break;
                        }
                    }
                }
            }

            d = pDocObject.GetResourcesDictionary("ColorSpace");
            if (d != null)
            {
                foreach (string key in d.GetKeys())
                {
                    pdfObject = tmpDoc.GetDereferencedObject(d[key]);
                    // Named device colour spaces and inline arrays are not registered; only
                    // indirect colour-space objects are.
                    if (!(pdfObject is PDFName) && pdfObject.PDFXRefPtrRoot != null)
                    {
                        if (!GoodXObjs.TryGetValue(pdfObject.PDFXRefPtrRoot, out ri))
                        {
                            ri = new ResourceItemColorspace(tmpDoc, pdfObject, ResourceItemType.colorspace);
                            GoodXObjs.Add(ri.GetResourceXRefPtr(), ri);
                        }
                        sizeOfColorspaces += PDFObject.GetSize(doc, pdfObject, toSizeXRefs);

                        DocObject resDoc = pDocObject.GetInfo("ColorSpace", key);
                        ri.AddUsage(resDoc, key);
                    }
                }
            }
        }

        internal void AddCleanseTask(PDFContentCleanseReduceFileSize pTask)
        { 
            cleanseList.Add(pTask);
        }

        /// <summary>
        /// Only resources that AddResources registered have their usage updated; a graphics state
        /// that was never registered is ignored.
        /// </summary>
        internal void AddReferenceGraphicsState(DocObject pDocObject, string pResKey, PDFDictionary pGSDict)
        {
            ResourceItem ri;
            if (pGSDict != null)
            {
                if (pGSDict.PDFXRefPtrRoot != null && GoodXObjs.TryGetValue(pGSDict.PDFXRefPtrRoot, out ri))
                {
                    ri.UpdateUsage(pDocObject, pResKey);
                }
            }
        }

        /// <summary>
        /// The first reference to a registered font also adds it to fonts and counts its size
        /// toward the font bucket; later references only update usage.
        /// </summary>
        internal void AddReferenceFont(DocObject pDocObject, string pResKey, PDFDictionary pGSFontDict)
        {
            ResourceItem ri;
            if (pGSFontDict != null)
            {
                if (pGSFontDict.PDFXRefPtrRoot != null && GoodXObjs.TryGetValue(pGSFontDict.PDFXRefPtrRoot, out ri))
                {
                    ri.UpdateUsage(pDocObject, pResKey);
                    if (!fonts.Contains(ri as ResourceItemFont))
                    {
                        fonts.Add(ri as ResourceItemFont);
                        PDFObject pdfObject = doc.GetXRefObject(ri.GetResourceXRefPtr());
                        sizeOfFont += PDFObject.GetSize(doc, pdfObject, toSizeXRefs);
                    }
                }
            }
        }

        /// <summary>
        /// After updating usage, an inline colour-space array is inspected for ICC. A four-element
        /// Indexed array is followed to its base, and a two-element ICCBased base records the
        /// resource. Its profile size is added once per profile.
        /// </summary>
        internal void AddReference(DocObject pDocObject, string pResKey, PDFObject pColorObject)
        {
            ResourceItem ri;
            if (pColorObject != null)
            {
                if (pColorObject.PDFXRefPtrRoot != null && GoodXObjs.TryGetValue(pColorObject.PDFXRefPtrRoot, out ri))
                {
                    ri.UpdateUsage(pDocObject, pResKey);

                    if (pColorObject is PDFArray pdfArray)
                    {
                        if (pdfArray != null)
                        {
                            if (pdfArray.Length == 4 && pdfArray[0] is PDFName && ((PDFName)pdfArray[0]).Value == "Indexed")
                            {
                                pdfArray = doc.GetDereferencedObject(pdfArray[1]) as PDFArray;
                            }

                            // attempt to remove the ICC profile, because it is not editable
                            if (pdfArray != null)
                            {
                                if (pdfArray.Length == 2 && pdfArray[0] is PDFName && ((PDFName)pdfArray[0]).Value == "ICCBased")
                                {
                                    iccResources.Add(ri);
                                    PDFXRef colorspace = doc.GetXRef(pdfArray[1] as PDFXRefPtr);   // could be ICC Profile
                                    if (!iccHashSet.Contains(colorspace))
                                    {
                                        iccHashSet.Add(colorspace);
                                        SizeICCProfiles += PDFObject.GetSize(doc, colorspace.GetObject());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every reference records a usage with its crop matrix. The first reference to an image
        /// also places it in convertedImages by its ColorDepth. It then takes the image out of
        /// uncompStreams, updates the bit-depth, crop, small-size and JPEG flags, and records any
        /// ICC profile the same way as the colour-space overload.
        /// </summary>
        internal void AddReference(DocObject pDocObject, string pResKey, PDFStream pStream, Matrix pCropMatrix)
        {
            ResourceItem ri;
            if (pStream != null && GoodXObjs.TryGetValue(pStream.PDFXRefPtrRoot, out ri))
            {
                (ri as ResourceItemImage).AddUsage(pDocObject, pResKey, pCropMatrix);
                ReduceColorDepthEnum colorDepth = (ri as ResourceItemImage).ColorDepth;
                HashSet<ResourceItemImage> Images = convertedImages[colorDepth];
                
                    if (!Images.Contains(ri as ResourceItemImage))
                    {
                        if (uncompStreams.Contains(pStream))
                        {
                            uncompStreams.Remove(pStream);
                        }

                        Images.Add(ri as ResourceItemImage);

                        if ((ri as ResourceItemImage).CanAutoReduceBitDepth)
                        {
                            AutoReduceBitDepthCountPriv++;
                        }
                        if ((ri as ResourceItemImage).Croppable)
                        {
                            NumCroppableImages++;
                        }
                        // For example, a 10 by 10 image has a pixel count of 100, and it sets
                        // hasSmallSize for its depth whenever 100 is below
                        // PDFImage.SMALL_PIXEL_COUNT.
                        if ((ri as ResourceItemImage).PixelHeight * (ri as ResourceItemImage).PixelWidth < PDFImage.SMALL_PIXEL_COUNT)
                        {
                            hasSmallSize[colorDepth] = true;
                        }

                        if ((pStream as PDFDictionary).ContainsKey("Filter"))
                        {
                            var name = (pStream as PDFDictionary)["Filter"] as PDFName;
                            if (name != null)
                            {
                                if (name.Value == "DCTDecode" || name.Value == "JPXDecode")
                                {
                                    hasJPEGFormat[colorDepth] = true;
                                }
                            }
                        }
                        
                        if ((pStream as PDFDictionary).ContainsKey("ColorSpace"))
                        {
                            PDFObject pdfColorSpace = (pStream as PDFDictionary)["ColorSpace"];

                            pdfColorSpace = doc.GetDereferencedObject(pdfColorSpace);
                            
                            if (pdfColorSpace is PDFArray)
                            {
                                PDFArray pdfArray = pdfColorSpace as PDFArray;
                                if (pdfArray != null)
                                {
                                    if (pdfArray.Length == 4 && pdfArray[0] is PDFName && ((PDFName)pdfArray[0]).Value == "Indexed")
                                    {
                                        pdfArray = doc.GetDereferencedObject(pdfArray[1]) as PDFArray;
                                    }

                                    // attempt to remove the ICC profile, because it is not editable
                                    if (pdfArray != null)
                                    {
                                        if (pdfArray.Length == 2 && pdfArray[0] is PDFName && ((PDFName)pdfArray[0]).Value == "ICCBased")
                                        {
                                            iccResources.Add(ri);
                                            PDFXRef colorspace = doc.GetXRef(pdfArray[1] as PDFXRefPtr);   // could be ICC Profile
                                            if (!iccHashSet.Contains(colorspace))
                                            {
                                                iccHashSet.Add(colorspace);
                                                SizeICCProfiles += PDFObject.GetSize(doc, colorspace.GetObject());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Only updates usage for a stream already registered through AddResources; unregistered
        /// streams are ignored.
        /// </summary>
        internal void AddReference(DocObject pDocObject, string pResKey, PDFStream pStreamIn)
        {
            ResourceItem ri;
            if (pStreamIn != null && GoodXObjs.TryGetValue(pStreamIn.PDFXRefPtrRoot, out ri))
            {
                ri.UpdateUsage(pDocObject, pResKey);
            }
        }

        /// <summary>
        /// Finishes Init. Resources with no recorded usage add their drop overhead and unused size
        /// to sizeOfUnusedResources. One visitedSet is passed to every GetSizeUnused call.
        /// Afterwards the DPI of every categorised image is recorded under its depth.
        /// </summary>
        internal void DoneProcessingData()
        {
            HashSet<PDFXRefPtr> visitedSet = new HashSet<PDFXRefPtr>();
            foreach (ResourceItem ri in GoodXObjs.Values.Where(m => m.UsageCount == 0))
            {
                sizeOfUnusedResources += ri.CountOverheadForDropping();
                sizeOfUnusedResources += ri.GetSizeUnused(tree, visitedSet);
            }


            foreach (ReduceColorDepthEnum imgDepth in convertedImages.Keys)
            {
                if (imgDepth != ReduceColorDepthEnum.NoChange)
                {
                    foreach (var image in convertedImages[imgDepth])
                    {
                        imageDPIs[imgDepth].Add(image.GetResolutionDPI());
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns and should dispose. It draws one horizontal
        /// bar whose coloured segments are proportional to the measured buckets, then gray, eleven
        /// tick marks and a faint border.
        /// </summary>
        public Image InitSizeDistributionImage(int pWidth, int pHeight)
        {
            Image img = new Bitmap(pWidth, pHeight);

            using (Graphics g = Graphics.FromImage(img))
            {
                // The total includes sizeOfUnusedXRefs, which has no segment of its own, so its
                // share ends up in the gray remainder. For example, with width 600 and a total of
                // 1,200,000, the scale is 0.0005, and 600,000 image bytes become a 300-pixel
                // segment.
                float totalCorrectedSize = sizeOfImage + sizeOfFont + sizeOfContent + sizeOfAnnotations + sizeOfNavigation + sizeOfStructure + sizeOfColorspaces + sizeOfMetaData + sizeOfPieceInfo + sizeOfThumbs + sizeOfUnusedXRefs;
                float scaleFactor = pWidth / totalCorrectedSize;

                float imageSizeScaled = scaleFactor * sizeOfImage;
                float fontSizeScaled = scaleFactor * sizeOfFont;
                float contentSizeScaled = scaleFactor * sizeOfContent;
                float annotationSizeScaled = scaleFactor * sizeOfAnnotations;
                float navigationSizeScaled = scaleFactor * sizeOfNavigation;
                float structureSizeScaled = scaleFactor * sizeOfStructure;
                float colorspaceSizeScaled = scaleFactor * sizeOfColorspaces;
                float metaDataSizeScaled = scaleFactor * sizeOfMetaData;
                float pieceInfoSizeScaled = scaleFactor * sizeOfPieceInfo;
                float thumbSizeScaled = scaleFactor * sizeOfThumbs;

                float xAxis = 0f;

                using (var brush = new SolidBrush(ColorArray[0])) g.FillRectangle(brush, xAxis, 0, imageSizeScaled, pHeight);
                xAxis += imageSizeScaled;

                using (var brush = new SolidBrush(ColorArray[1])) g.FillRectangle(brush, xAxis, 0, contentSizeScaled, pHeight);
                xAxis += contentSizeScaled;

                using (var brush = new SolidBrush(ColorArray[2])) g.FillRectangle(brush, xAxis, 0, colorspaceSizeScaled, pHeight);
                xAxis += colorspaceSizeScaled;

                using (var brush = new SolidBrush(ColorArray[3])) g.FillRectangle(brush, xAxis, 0, annotationSizeScaled, pHeight);
                xAxis += annotationSizeScaled;

                using (var brush = new SolidBrush(ColorArray[4])) g.FillRectangle(brush, xAxis, 0, navigationSizeScaled, pHeight);
                xAxis += navigationSizeScaled;

                using (var brush = new SolidBrush(ColorArray[5])) g.FillRectangle(brush, xAxis, 0, structureSizeScaled, pHeight);
                xAxis += structureSizeScaled;

                using (var brush = new SolidBrush(ColorArray[6])) g.FillRectangle(brush, xAxis, 0, fontSizeScaled, pHeight);
                xAxis += fontSizeScaled;

                using (var brush = new SolidBrush(ColorArray[7])) g.FillRectangle(brush, xAxis, 0, metaDataSizeScaled, pHeight);
                xAxis += metaDataSizeScaled;

                using (var brush = new SolidBrush(ColorArray[8])) g.FillRectangle(brush, xAxis, 0, pieceInfoSizeScaled, pHeight);
                xAxis += pieceInfoSizeScaled;

                using (var brush = new SolidBrush(ColorArray[9])) g.FillRectangle(brush, xAxis, 0, thumbSizeScaled, pHeight);
                xAxis += thumbSizeScaled;

                g.FillRectangle(Brushes.Gray, xAxis, 0, pWidth - xAxis, pHeight);

                // Eleven ticks split the width into twelfths and reach 5% in from the top and
                // bottom edges. For example, with width 600 the first tick is at (1/12) * 601 - 1,
                // about 49.1.
                for (int i = 1; i < 12; i++)
                {
                    float xval = (i / 12.0f) * (pWidth + 1) - 1;
                    g.DrawLine(Pens.Black, xval, pHeight, xval, (int)(pHeight * 0.95f));
                    g.DrawLine(Pens.Black, xval, 0, xval, (int)(pHeight * 0.05f));
                }

                using (Pen p = new Pen(Color.FromArgb(75, Color.Black)))
                {
                    g.DrawRectangle(p, 0, 0, pWidth - 1, pHeight - 1);
                }
            }

            return img;
        }

        /// <summary>
        /// Returns false without reporting when the flag is already set; otherwise reports progress
        /// and returns true. It never changes the flag.
        /// </summary>
        private bool InvokePercentTryCancel(ref bool pUserCancel, float pProgress, int pProgressID)
        {
            // update the progress bar
            if (pUserCancel)
            {
                return false;
            }
            if (doc != null)
            {
                doc.Documents.PercentCompleteEvent(doc, pProgress, pProgressID);
            }
            return true;
        }

        private bool InvokePercentTryCancel(ref bool userCancel, float pProgress, string pProgressString, int pProgressID)
        {
            // update the progress bar
            if (userCancel)
            {
                return false;
            }
            if (doc != null)
            {
                doc.Documents.PercentCompleteEvent(doc, pProgress, pProgressString, pProgressID);
            }
            return true;
        }

        /// <summary>
        /// Applies the reductions in a fixed order, each step guarded by its own try. The order is:
        /// cleanse tasks, crop to crop box, tree rebuild, dropping fonts, metadata, piece info and
        /// thumbnails, stream compression, unused resources, ICC removal, number dereferencing,
        /// default decode parameters, image conversion, colour-space combining, free-xref removal
        /// and unloading. A failing step is reported silently and sets ExceptionOccurred. Returns
        /// false on cancel or with no document, and true otherwise, even after exceptions.
        /// </summary>
        public bool Apply(ref bool pUserCancel, int pProgressID)
        {
            if (doc == null)
            {
                return false;
            }
            Stopwatch step = Stopwatch.StartNew();
            ExceptionOccurred = false;
            int count = 0;
            try
            {
                foreach (PDFContentCleanseReduceFileSize task in cleanseList)
                {
                    // Progress is read before count is incremented, so with 10 tasks it reports 0,
                    // 0.005 and so on up to 0.045. An exception in one task skips the remaining
                    // tasks.
                    task.RunProcessEnd(false, false);
                    if (!InvokePercentTryCancel(ref pUserCancel, 0.05f*count++/cleanseList.Count, pProgressID))
                        return false;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }
            if (!InvokePercentTryCancel(ref pUserCancel, 0.05f, Resources.StrCroppingContentToCropbox, pProgressID))
            {
                return false;
            }

            count = 0;
            // Keeps the crop tasks that ran successfully so they can be unloaded in the final
            // step.
            var pages = new List<PDFContentCleanseRedaction>(doc.DocCatalog.Pages.Count);
            // The finally puts CompressStreams back to its value from before the crop step, even
            // when a crop throws.
            var origFlag = doc.CompressStreams;
            try
            {
                if (reduceFSOpt.CropToCropBox)
                {
                    foreach (var page in doc.DocCatalog.Pages)
                    {
                        var tmpTask = page.GetCropPageTask(-1);
                        if (tmpTask != null)
                        {
                            // The crop task is told to set an image only when the result is
                            // smaller.
                            tmpTask.OnlySetImageIfSmaller(true);
                            if (tmpTask.RunProcess(false))
                            {
                                pages.Add(tmpTask);
                            }
                        }
                        // Setup the progress bar.
                        if (!InvokePercentTryCancel(ref pUserCancel, 0.05f+(count += 1)*0.05f/doc.DocCatalog.Pages.Count,
                            Resources.StrCroppingContentToCropbox + " " + count + "/" + doc.DocCatalog.Pages.Count, pProgressID))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }
            finally { doc.CompressStreams = origFlag; }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.1f, Resources.StrBuildingXRefTree, pProgressID))
            {
                return false;
            }
            try
            {
                // The earlier steps may have edited the document, so the tree is rebuilt before
                // the steps below query it.
                if (reduceFSOpt.DropFreeXRefs || refsForDereferencing.Count > 0)
                {
                    tree.BuildTree();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.15f, Resources.StrDroppingFontsMisc, pProgressID))
            {
                return false;
            }
            try
            {
                // By removing these resource items from the document now, we are assuring that
                // none of these resource items get reintroduced by the Remove Unused Resources
                // setting below.

                if (reduceFSOpt.FontsDropEmbedded)
                {
                    foreach (ResourceItemFont rifont in fonts)
                    {
                        rifont.RemoveFontFromDocument(tree);
                    }
                }

                if (reduceFSOpt.DropMetaData)
                {
                    foreach (PDFDictionary dict in metaDataLocations)
                    {
                        // Cached references to the holder are dropped before it is edited. A
                        // referenced metadata stream is also unlinked in the tree, so it no longer
                        // counts as referenced by this holder.
                        doc.DereferenceAllXRefObjects(dict.PDFXRefPtrRoot);
                        if (dict["Metadata"] is PDFXRefPtr)
                        {
                            tree.RemoveEntry(dict["Metadata"] as PDFXRefPtr, dict);
                        }

                        dict.Remove("Metadata");
                    }
                }

                if (reduceFSOpt.DropPrivateData)
                {
                    foreach (PDFDictionary dict in pieceInfoLocations)
                    {
                        doc.DereferenceAllXRefObjects(dict.PDFXRefPtrRoot);
                        if (dict["PieceInfo"] is PDFXRefPtr)
                        {
                            tree.RemoveEntry(dict["PieceInfo"] as PDFXRefPtr, dict);
                        }

                        dict.Remove("PieceInfo");
                    }
                }

                if (reduceFSOpt.DropEmbeddedThumbnails)
                {
                    foreach (PDFDictionary dict in embeddedThumbs)
                    {
                        doc.DereferenceAllXRefObjects(dict.PDFXRefPtrRoot);
                        if (dict["Thumb"] is PDFXRefPtr)
                        {
                            tree.RemoveEntry(dict["Thumb"] as PDFXRefPtr, dict);
                        }

                        dict.Remove("Thumb");
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.2f, Resources.StrCompressingUncompressedStreams, pProgressID))
            {
                return false;
            }
            try
            {
                if (reduceFSOpt.CompressAllStreams)
                {
                    // Each stream moves progress by one fifth of the 0.2 to 0.4 band divided by
                    // the stream count. For example, with 10 streams the last one reports 0.2 + 10
                    // / 50 = 0.4. Streams that already have a filter are skipped.
                    float total = uncompStreams.Count*5;
                    count = 0;
                    foreach (PDFStream ps in uncompStreams)
                    {
                        count++;
                        if (!ps.HasFilter(doc))
                        {
                            doc.DereferenceAllXRefObjects(ps.PDFXRefPtrRoot);
                            ps.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                            ps.Compress(doc);
                        }
                        if (!InvokePercentTryCancel(ref pUserCancel, 0.2f+count/total, pProgressID))
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.4f, Resources.StrDroppingUnusedResources, pProgressID))
            {
                return false;
            }
            try
            {
                // Runs only when Init measured some unused bytes. AttemptReturnToPool is called on
                // every registered item, used or not.
                if (reduceFSOpt.DropUnusedResources && sizeOfUnusedResources > 0)
                {
                    foreach (ResourceItem ri in GoodXObjs.Values)
                    {
                        ri.AttemptReturnToPool(this);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.5f, Resources.StrRemovingICC, pProgressID))
            {
                return false;
            }
            try
            {
                if (reduceFSOpt.RemoveICCProfiles)
                {
                    foreach (ResourceItem ri in iccResources)
                    {
                        ri.RemoveICCProfile(this);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.533f, Resources.StrDereferencingNumbers, pProgressID))
            {
                return false;
            }
            try
            {
                if (reduceFSOpt.DereferenceNumbers)
                {
                    // Each referring entry is passed, together with the reference and the number,
                    // to tree.AddReference. ToList copies the referrers first, so the loop does
                    // not read the node's collection while the tree changes it.
                    foreach (PDFXRefPtr xRefPtr in refsForDereferencing)
                    {
                        XRefNode node = tree.GetEntry(xRefPtr);
                        if (node != null)
                        {
                            PDFNumber pdfNumber = doc.GetXRefObject(xRefPtr) as PDFNumber;

                            foreach (PDFXRef x in node.GetXRefs().ToList())
                            {
                                tree.AddReference(x, xRefPtr, pdfNumber);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.566f, Resources.StrRemovingDefaultDecodeParams, pProgressID))
            {
                return false;
            }
            try
            {
                // The Predictor check is repeated here because the streams may have changed since
                // Init. DecodeParms is removed once it is empty, and each entry that is still in
                // use is marked modified.
                foreach (PDFXRef stream in xrefsForDefaultPrefilter)
                {
                    if (!stream.ItemFree)
                    {
                        var streamDict = stream.GetObject(doc) as PDFDictionary;
                        var decodeparams = streamDict["DecodeParms"] as PDFDictionary;
                        var streamfilter = streamDict["Filter"] as PDFName;
                        if (streamfilter != null && streamfilter.Value == "FlateDecode" && decodeparams.ContainsKey("Predictor"))
                        {
                            var predictor = decodeparams["Predictor"] as PDFNumber;
                            if (predictor != null && predictor.ValueInt == 1)
                            {
                                decodeparams.Remove("Predictor");
                            }
                        }
                        if (decodeparams.Count == 0)
                        {
                            streamDict.Remove("DecodeParms");
                        }
                        stream.DataModified = true;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.6f, Resources.StrConvertingImages, pProgressID))
            {
                return false;
            }
            // Counts every image at depths that will be converted or colour-space reduced; it is
            // the denominator of the 0.6 to 0.9 progress band.
            var T = convertedImages.Sum(
                x => (reduceFSOpt.GetConvertFlag(x.Key) || hasSmallSize[x.Key]) ?
                    x.Value.Count :
                    0);
            cts = new CancellationTokenSource();
            try
            {
                int convertedImageCount = 0;
                // The conversion itself runs outside the lock. The object's references are
                // compared before and after, and under the lock dropped references leave the tree
                // and new ones are added, so the tree matches the rewritten image.
                Action<ResourceItemImage> action = (rii) =>
                {
                    var resXObjPtrs = PDFObject.GetReferences(rii.ResObj);
                    var changeResobj = rii.ConvertColorImageTask(this);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    lock (lockObject)
                    {
                        if (changeResobj)
                        {
                            List<PDFXRefPtr> resXObjPtrs2 = PDFObject.GetReferences(rii.ResObj);
                            foreach (PDFXRefPtr oldRef in resXObjPtrs.Except(resXObjPtrs2))
                            {
                                tree.RemoveEntry(oldRef, rii.ResObj);
                            }

                            foreach (PDFXRefPtr newRef in resXObjPtrs2.Except(resXObjPtrs))
                            {
                                tree.AddReference(newRef, rii.ResObj);
                            }
                        }
                        else
                        {
                            ++NumUncompressedImages;
                        }

                        // A local false flag is passed, so this call only reports progress. For
                        // example, the 10th image of 40 reports 0.6 + 10 / 40 * 0.3 = 0.675.
                        // Stopping the loop goes through cts, not pUserCancel.
                        bool isCancelled = false;
                        InvokePercentTryCancel(ref isCancelled, 0.6f + (float)++convertedImageCount/T*0.30f,
                            Resources.StrConvertingImages + " " + convertedImageCount + "/" + T, pProgressID);
                    }
                };
                Action<ResourceItemImage> action2 = (rii) =>
                {
                    rii.AttemptColorspaceReduce();
                    lock (lockObject)
                    {
                        bool temp = false;
                        InvokePercentTryCancel(ref temp, 0.6f + (float)++convertedImageCount / T * 0.30f,
                            Resources.StrConvertingImages + " " + convertedImageCount + "/" + T, pProgressID);
                    }
                };
                // Each colour depth runs its own parallel pass of up to four workers. Depths with
                // conversion on are converted, small-image depths without conversion get
                // colour-space reduction only, and the rest are left alone.
                foreach (ReduceColorDepthEnum colordepth in convertedImages.Keys)
                {
                    var colorDict = convertedImages[colordepth];
                    try
                    {
                        if (reduceFSOpt.GetConvertFlag(colordepth))
                        {
                            Parallel.ForEach(colorDict,
                                new ParallelOptions { MaxDegreeOfParallelism = 4, CancellationToken = cts.Token },
                                action);
                        }
                        else if (hasSmallSize[colordepth])
                        {
                            Parallel.ForEach(colorDict,
                                new ParallelOptions { MaxDegreeOfParallelism = 4, CancellationToken = cts.Token },
                                action2);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.9f, Resources.StrCombiningColorspaces, pProgressID))
            {
                return false;
            }
            try
            {
                if (reduceFSOpt.CombineIndexedColorspaces)
                {
                    CombineIndexedColorspaces();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.95f, Resources.StrRemovingFreeXRefs, pProgressID))
            {
                return false;
            }
            try
            {
                if (reduceFSOpt.DropFreeXRefs)
                {
                    RemoveFreeXRef();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 0.975f, Resources.StrFinalizingReduction, pProgressID))
            {
                return false;
            }
            try
            {
                foreach (var task in cleanseList)
                {
                    task.TryPageUnload();
                }
                foreach (var page in pages)
                {
                    page.TryPageUnload();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                ExceptionOccurred = true;
            }

            if (!InvokePercentTryCancel(ref pUserCancel, 1.0f, pProgressID))
            {
                return false;
            }
            Redline.Xdebug("RFStime", step.ElapsedMilliseconds.ToString());

            return true;
        }

        /// <summary>
        /// Moves an owner from the original colour space's group to the group of its new colour
        /// space, carrying its key set along, and creates the new group when needed. The move is
        /// done under the same lock as the image conversion callbacks.
        /// </summary>
        internal void UpdateCombinedColorspaceDictionary(PDFObject pOriginalColorspace, PDFObject pColorspace, PDFXRefPtr pPageResourceColorspacePtr)
        {
            // update the colorspace dictionary
            PDFXRef encodeSpace = doc.GetXRef(pPageResourceColorspacePtr);
            Dictionary<PDFXRef, HashSet<string>> tmpDictionary;
            HashSet<string> encodeSet = null;
            lock (this.lockObject)
            {
                if (_combineIndexedColorspaceDictionary.TryGetValue(pOriginalColorspace, out tmpDictionary))
                {
                    if (tmpDictionary.TryGetValue(encodeSpace, out encodeSet))
                    {
                        tmpDictionary.Remove(encodeSpace);
                    }
                }

                if (pColorspace is PDFArray) // it should be
                {
                    PDFArray csArray = (PDFArray)pColorspace;
                    if (csArray[0] is PDFName && ((PDFName)csArray[0]).Value == "Indexed")
                    {
                        if (!_combineIndexedColorspaceDictionary.TryGetValue(pColorspace, out tmpDictionary))
                        {
                            tmpDictionary = new Dictionary<PDFXRef, HashSet<string>>();
                            _combineIndexedColorspaceDictionary.Add(pColorspace, tmpDictionary);
                        }
                        tmpDictionary.Add(encodeSpace, encodeSet);
                    }
                }
            }
        }

        /// <summary>
        /// For each group that would merge more than one usage, the array is cloned into one new
        /// indirect object and every owner is pointed at it. An owner with a null set has its own
        /// ColorSpace entry replaced. An owner with a set has each named resource key replaced.
        /// Owners whose entry type is 'f' are skipped.
        /// </summary>
        private void CombineIndexedColorspaces()
        {
            foreach (KeyValuePair<PDFObject, Dictionary<PDFXRef, HashSet<string>>> kvp in _combineIndexedColorspaceDictionary)
            {
                PDFObject pdfColorspace = kvp.Key;
                Dictionary<PDFXRef, HashSet<string>> colorspaceDict = kvp.Value;
                if (colorspaceDict.Count <= 1 && (colorspaceDict.Count <= 0 || colorspaceDict.First().Value == null || colorspaceDict.First().Value.Count <= 1)) continue;

                PDFXRef encodeSpace = doc.SetXRefObject(pdfColorspace.Clone());
                PDFXRefPtr encodeSpacePtr = encodeSpace.GetXRefPtr();

                foreach (var xRefPairs in colorspaceDict)
                {
                    PDFXRef xRef = xRefPairs.Key;
                    HashSet<string> colorspaceSet = xRefPairs.Value;

                    PDFDictionary pdfXRefDict = xRef.GetObject(doc) as PDFDictionary;
                    if (xRef.ItemType != 'f')
                    {
                        if (colorspaceSet == null)
                        {
                            // most cut-n-paste cases
                            doc.DereferenceAllXRefObjects(xRef.PDFXRefPtrRoot);  // remove old Indexing colorspace
                            pdfXRefDict["ColorSpace"] = encodeSpacePtr;
                            tree.AddReference(encodeSpacePtr, pdfXRefDict);
                            xRef.DataModified = true;
                        }
                        else
                        {
                            // cases with resource dictionaries
                            PDFDictionary resDict = pdfXRefDict.ContainsKey("Resources") ? doc.GetDereferencedObject(pdfXRefDict["Resources"]) as PDFDictionary : null;
                            // An owner without a Resources dictionary is skipped.
                            if (resDict != null)
                            {
                                doc.DereferenceAllXRefObjects(resDict.PDFXRefPtrRoot);      // we are about to change the document, so nuke all static object references due to caching
                                foreach (string key in colorspaceSet)
                                {
                                    resDict[key] = encodeSpacePtr;
                                }
                                tree.AddReference(encodeSpacePtr, pdfXRefDict);
                                doc.GetXRef(resDict.PDFXRefPtrRoot).DataModified = true; //the resource dictionary changed
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compacts the table with two cursors. i scans forward from 1 for free slots, and xref_ptr
        /// scans back for the last used entry, which is moved into the free slot. For example, with
        /// [free, A, free, B, C, free], C moves to index 2, B stays at 3, and the loop stops when i
        /// passes xref_ptr. The tree's references are then rewritten to the new indices.
        /// </summary>
        private void RemoveFreeXRef()
        {
            tree.FreeRemap();
            tree.ParentRemap();
            int xref_ptr = doc.GetXRefTable().Count - 1;

            // Tracks the byte offset for uncompressed entries. A moved 'n' entry is placed just
            // after the end of the previous uncompressed entry.
            long bytesCount = 15;

            Dictionary<PDFXRef, PDFXRef> mapRemapXRefs = new Dictionary<PDFXRef, PDFXRef>();
            Dictionary<PDFXRef, PDFXRefPtr> mapPtrs = new Dictionary<PDFXRef, PDFXRefPtr>();
            // move null xrefs
            for (int i = 1; i < doc.GetXRefTable().Count; ++i)
            {

                PDFXRef currentSpaceXRef = doc.GetXRefTable()[i];

                if (currentSpaceXRef.ItemFree == false)
                {
                    if (currentSpaceXRef.ItemType == 'n')
                    {
                        bytesCount = currentSpaceXRef.EndPosition + 1;
                    }
                    // nothing - we are skipping over valid data
                }
                else
                {
                    if (xref_ptr < i) break; // we are done
                    PDFXRef from = currentSpaceXRef;
                    PDFXRef to = doc.GetXRefTable()[xref_ptr];

                    // Walks back past free slots at the end without going below i; if only free
                    // slots remain, the compaction stops.
                    while (to.ItemFree && xref_ptr > i)     // find the first item from the back of the table that isn't empty.
                    {
                        to = doc.GetXRefTable()[--xref_ptr];  // reassignment intended
                    }

                    if (to.ItemFree) break;   // the last item is empty so there is nothing to do.

                    mapRemapXRefs.Add(to, from);
                    mapPtrs.Add(to, to.GetXRefPtr());
                    PDFObject obj = to.GetObject(doc);

                    // reinitialize xref line.
                    from.Init();

                    // make it has the updated xref information
                    from.SetXRefPtr(to);
                    from.SetObject(obj);
                    if (to.ItemType == 'n')
                    {
                        from.SetPosition(bytesCount);

                        from.EndPosition = from.Position + obj.GetSize();
                        bytesCount = from.EndPosition + 1;
                    }
                    else
                    {
                        from.SetStreamPosition(to.Position);
                        from.SetGeneration(to.Generation);
                    }
                    from.DataModified = true;

                    // remove from old position
                    to.ResetType();
                    to.ClearObject();

                    --xref_ptr;
                }
            }

            // Each moved entry's old reference is rewritten to its new index in every referrer. A
            // referrer that itself moved is redirected to its new slot, and when the node's OldVal
            // is true the table is updated as well.
            foreach (KeyValuePair<PDFXRef, PDFXRef> xreffromXRefTo in mapRemapXRefs)
            {
                PDFXRef from = xreffromXRefTo.Key;
                PDFXRef to = xreffromXRefTo.Value;
                PDFXRefPtr oldPtr = mapPtrs[from];
                XRefNode entry = tree.GetEntry(oldPtr);
                if (entry != null)
                {
                    // if the we have changed the xref line number, then change the xref line
                    if (entry.OldVal())
                        tree.AddReference(doc.GetXRefTable(), oldPtr, to.Index);

                    // change each xref streams contents to the new location
                    foreach (var xref in entry.GetXRefs().ToList())
                    {
                        PDFXRef target = xref;
                        if (mapRemapXRefs.ContainsKey(target))
                        {
                            target = mapRemapXRefs[target];
                        }
                        tree.AddReference(target, oldPtr, to.Index);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the referring object is a dictionary whose BBType is the name Melted;
        /// Init uses it to count such annotations as content.
        /// </summary>
        private static bool MeltedFinder(PDFXRef pXreW)
        {
            var xrefDict = pXreW.GetObject() as PDFDictionary;
            if (xrefDict == null) return false;
            if (!xrefDict.ContainsKey("BBType")) return false;
            var xrefType = xrefDict["BBType"] as PDFName;
            if (xrefType == null) return false;
            if (!xrefType.Value.Equals("Melted")) return false;
            return true;
        }
        /// <summary>
        /// Two objects are equal when their PDF text is equal, and the hash comes from that same
        /// text, so equal keys always share a hash. Each comparison serialises both objects, so the
        /// cost grows with their size.
        /// </summary>
        private class PDFObjectStringComparer : IEqualityComparer<PDFObject>
        {
            public bool Equals(PDFObject x, PDFObject y)
            {
                return x.ToPDFString().Equals(y.ToPDFString());
            }

            public int GetHashCode(PDFObject obj)
            {
                return obj.ToPDFString().GetHashCode();
            }
        }
    }
}
