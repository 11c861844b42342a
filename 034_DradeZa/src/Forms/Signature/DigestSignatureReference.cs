/*
 * Represents one signature reference dictionary (Type SigRef) attached to a digital signature. The
 * object is either read from an existing dictionary by Parse, built as a DocMDP certification
 * reference by Build, or assembled for field locking by CreateFieldMDP. Validate hands the check
 * to a TransformMethod object, which can call back into BuildPDFXRefDictionaries to get object
 * maps for the whole document and for the revision that ends at the signature's EOF position.
 * These maps are built once and cached until ResetPDFXRefDictionaries clears them. ComputeDiff
 * compares two revisions under the document read lock and reports pages and annotations that were
 * added or removed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

using Mirilix.Core.Logger;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using Mirilix.Types.Core.Enums;

using static DradeZa.Forms.Signature.DigitalSignature;
using static DradeZa.Forms.Signature.DigitalSignature.SignatureChange;

using PDFDateTime = DradeZa.PDFTypes.PDFString;

#endregion
namespace DradeZa.Forms.Signature
{
    /// <summary>
	/// DigestSignatureReference
	/// - Represents a digital signature reference
	/// </summary>
	internal class DigestSignatureReference
	{
        #region Private Fields
        /// <summary>
        /// The SigRef dictionary itself: read from the file by Parse, created by Build, or set by
        /// the CreateFieldMDP object initializer.
        /// </summary>
        private Document m_oDoc;
        private PDFDictionary m_oDict;
        /// <summary>
        /// Owning signature; its EOFPosition marks where the signed revision ends.
        /// </summary>
        private DigitalSignature m_oDigitalSignature;

        /// <summary>
        /// Chosen from the TransformMethod name and used to pick which TransformMethod subclass is
        /// created.
        /// </summary>
        private TransformMethodEnum m_eTransformMethod;
        /// <summary>
        /// Object resolved from the Data key when parsing; Build sets it to null.
        /// </summary>
        private PDFObject m_oDigestData;
        private DigestMethodEnum m_eDigestMethod;
        /// <summary>
        /// Null when the DigestValue key is missing or is not a string.
        /// </summary>
        private string m_sDigestValue;
        /// <summary>
        /// Byte offset and length taken from a two-entry DigestLocation array; both stay -1 when no
        /// such array is present.
        /// </summary>
        private int m_iDigestValueLocation;
        private int m_iDigestValueSize;

        /// <summary>
        /// Target that Validate and the DigitalSignatureType property delegate to.
        /// </summary>
        private TransformMethod m_oTransformMethod;
        /// <summary>
        /// Cross-reference list rebuilt as if the file ended at the signature's EOF position; it is
        /// filled lazily together with the two maps below.
        /// </summary>
        private XRefList m_oCertXRefList;
        /// <summary>
        /// Pointer-to-object maps for the full document (top) and the signed revision (cert); null
        /// means not yet built.
        /// </summary>
        private Dictionary<PDFXRefPtr, PDFObject> m_oTopObjDict;
        private Dictionary<PDFXRefPtr, PDFObject> m_oCertObjDict;
        #endregion

        #region Constant Fields
        private const string KEY_TYPE             = "Type";
        private const string KEY_TRANSFORM_METHOD = "TransformMethod";
        private const string KEY_TRANSFORM_PARAMS = "TransformParams";
        private const string KEY_DATA             = "Data";
        private const string KEY_DIGEST_METHOD    = "DigestMethod";
        private const string KEY_DIGEST_VALUE     = "DigestValue";
        private const string KEY_DIGEST_LOCATION  = "DigestLocation";

        /// <summary>
        /// Written as the Type entry of every dictionary this class builds and of the one
        /// CreateFieldMDP returns.
        /// </summary>
        private const string VAL_TYPE                      = "SigRef";
        private const string VAL_TRANSFORM_METHOD_DOCMDP   = "DocMDP";
        private const string VAL_TRANSFORM_METHOD_UR       = "UR";
        private const string VAL_TRANSFORM_METHOD_FIELDMDP = "FieldMDP";
        private const string VAL_TRANSFORM_METHOD_IDENTITY = "Identity";
        private const string VAL_DIGEST_METHOD_MD5         = "MD5";
        /// <summary>
        /// Parse compares DigestMethod names against these two values; any other name falls back to
        /// MD5.
        /// </summary>
        private const string VAL_DIGETS_METHOD_SHA1        = "SHA1";
        private const string KEY_UR_TYPE                   = "Type";
        private const string KEY_UR_DOCUMENT               = "Document";
        private const string KEY_UR_MSG                    = "Msg";

        private const string KEY_UR_V = "V";
        /// <summary>
        /// Read from each page dictionary when Diff collects annotation pointers.
        /// </summary>
        private const string KEY_UR_ANNOTS = "Annots";
        private const string KEY_UR_FORM = "Form";
        private const string KEY_UR_FORMEX = "FormEx";
        private const string KEY_UR_SIGNATURE = "Signature";
        private const string KEY_UR_EF = "EF";
        private const string KEY_UR_P = "P";

        /// <summary>
        /// Keys of the FieldMDP transform parameters dictionary built by CreateFieldMDP.
        /// </summary>
        public const string KEY_FIELDMDP_V="V";
        private const string KEY_FIELDMDP_TYPE = "Type";
        private const string KEY_FIELDMDP_ACTION = "Action";
        private const string KEY_FIELDMDP_FIELDS = "Fields";
        #endregion

        #region Constructors
        /// <summary>
        /// Construct class from a dictionary.
        /// Used in scenarios where we paser a signature.
        /// </summary>
        internal DigestSignatureReference(Document pDoc, PDFDictionary pDict, DigitalSignature pDigitalSignature)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            m_oDigitalSignature = pDigitalSignature;
            // Clears the cached maps so the first BuildPDFXRefDictionaries call reads the revision
            // afresh; Parse needs m_oDoc and m_oDict to be set first.
            ResetPDFXRefDictionaries();
            Parse();
        }

        /// <summary>
        /// Construct class from an empty digital signature.
        /// Used in scenarios where we produce a signature.
        /// </summary>
        internal DigestSignatureReference(Document pDoc, DigitalSignatureType pDigitalSignatureType, DigitalSignature pDigitalSignature)
        {
            m_oDoc = pDoc;
            m_oDict = null;
            m_oDigitalSignature = pDigitalSignature;
            // Build resets the caches and fills m_oDict; a signature type other than the three
            // CertDocMDP values throws ArgumentException out of this constructor.
            Build(pDigitalSignatureType);
        }

        /// <summary>
        /// Hidden constructor. Used by CreateFieldMDP factory.
        /// </summary>
        internal DigestSignatureReference(Document pDoc, DigitalSignature pDigitalSignature)
        {
            m_oDoc = pDoc;
            m_oDict = null;
            m_oDigitalSignature = pDigitalSignature;

            // Neutral defaults: no caches, Default transform, MD5, no digest value, location and
            // size -1.
            m_oTopObjDict = null;
            m_oCertObjDict = null;
            m_oCertXRefList = null;
            m_eTransformMethod = TransformMethodEnum.Default;
            m_oDigestData = null;
            m_eDigestMethod = DigestMethodEnum.MD5;
            m_sDigestValue = null;
            m_iDigestValueLocation = -1;
            m_iDigestValueSize = -1;

            // Gives DigitalSignatureType and Validate a target even before a factory replaces it.
            m_oTransformMethod = new TransformMethodDefault(m_oDoc);
        }

        /// <summary>
        /// Builds a FieldMDP parameters dictionary (action, field names, Type, V), adds it to the
        /// document, and returns a reference whose Data points at the catalog and whose
        /// TransformParams points at the added object.
        /// </summary>
        internal static DigestSignatureReference CreateFieldMDP(
            Document pDoc, 
            DigitalSignature pDigitalSignature,
            List<string> pLockFields, 
            AcroFormFieldSignature.LockActionEnum lockAction)
        {
            PDFName lockActionName = null;
            // Any other enum value leaves lockActionName null, and that null is what goes into the
            // Action entry.
            switch (lockAction)
            {
                case AcroFormFieldSignature.LockActionEnum.All:
                    lockActionName = new PDFName("All");
                    break;
                case AcroFormFieldSignature.LockActionEnum.Exclude:
                    lockActionName = new PDFName("Exclude");
                    break;
                case AcroFormFieldSignature.LockActionEnum.Include:
                    lockActionName = new PDFName("Include");
                    break;
            }

            // Field names are stored as PDF strings in the given order; an empty list gives an
            // empty array, and a null list throws in the foreach.
            var fields = new PDFArray();
            foreach (string lockFieldName in pLockFields)
            {
                fields.Add(new PDFString(lockFieldName));
            }

            // The Type entry reuses the key constant as its value, so it is the name
            // TransformParams; V is the name 1.2.
            var transformParams = new PDFDictionary()
            {
                [KEY_FIELDMDP_ACTION] = lockActionName,
                [KEY_FIELDMDP_FIELDS] = fields,
                [KEY_FIELDMDP_TYPE] = new PDFName(KEY_TRANSFORM_PARAMS),
                [KEY_FIELDMDP_V] = new PDFName("1.2")
            };

            // The dictionary is added so the SigRef can refer to it by pointer; the same in-memory
            // dictionary is also passed to TransformMethodFieldMDP below.
            var transformParamsAddReference = pDoc.Add(transformParams, false);

            // The object initializer runs after the hidden constructor, so these values replace
            // its defaults; DigestValue and DigestLocation stay unset (null and -1).
            var signatureRef = new DigestSignatureReference(pDoc, pDigitalSignature)
            {
                m_oDict = new PDFDictionary()
                {
                    [KEY_TYPE] = new PDFName(VAL_TYPE),
                    [KEY_DATA] = pDoc.DocCatalog.PDFXRefPtr,
                    [KEY_TRANSFORM_METHOD] = new PDFName(VAL_TRANSFORM_METHOD_FIELDMDP),
                    [KEY_TRANSFORM_PARAMS] = transformParamsAddReference.PDFXRefPtr
                },

                m_eTransformMethod = TransformMethodEnum.FieldMDP,
                m_eDigestMethod = DigestMethodEnum.MD5,
                m_oTransformMethod = new TransformMethodFieldMDP(pDoc, transformParams)
            };
            return signatureRef;
        }
        #endregion

        #region Properties
        
        internal PDFDictionary Dict
        {
            get
            {
                return m_oDict;
            }
        }

        internal TransformMethodEnum TransformMethodType
        {
            get
            {
                return m_eTransformMethod;
            }
        }

        /// <summary>
        /// Not stored here; it comes from the current transform object.
        /// </summary>
        internal DigitalSignatureType DigitalSignatureType
        {
            get
            {
                return m_oTransformMethod.DigitalSignatureType;
            }
        }

        internal DigestMethodEnum DigestMethodType
        {
            get
            {
                return m_eDigestMethod;
            }
        }

        internal string DigestValue
        {
            get
            {
                return m_sDigestValue;
            }
        }

        /// <summary>
        /// Byte offset where the signed revision ends; ComputeDiff and BuildPDFXRefDictionaries use
        /// it as the cut point.
        /// </summary>
        internal int EOFPosition
        {
            get { return m_oDigitalSignature.EOFPosition; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parse a dictionary for a digitial signature.
        /// If a problem, abort signature.
        /// </summary>
        private void Parse()
        {
            PDFObject xRefItem;
            string str;
            PDFName name;
            PDFString StringObj;
            PDFArray arrayObj;

            // Transform Method
            PDFObject TransformMethodXObj = m_oDict[KEY_TRANSFORM_METHOD];
            // Values are resolved through GetXRefItem, so both direct and indirect entries are
            // accepted; e.g. /Identity gives Identity, while an unknown name such as /Foo gives
            // DocMDP.
            xRefItem = m_oDoc.GetXRefItem(TransformMethodXObj);
            str = (xRefItem as PDFName).Value;
            if (str == VAL_TRANSFORM_METHOD_DOCMDP)
            {
                m_eTransformMethod = TransformMethodEnum.DocMDP;
            }
            else if (str == VAL_TRANSFORM_METHOD_UR)
            {
                m_eTransformMethod = TransformMethodEnum.UR;
            }
            else if (str == VAL_TRANSFORM_METHOD_FIELDMDP)
            {
                m_eTransformMethod = TransformMethodEnum.FieldMDP;
            }
            else if (str == VAL_TRANSFORM_METHOD_IDENTITY)
            {
                m_eTransformMethod = TransformMethodEnum.Identity;
            }
            else
            {
                m_eTransformMethod = TransformMethodEnum.DocMDP;
            }
            
            // A TransformParams entry that is missing or not a dictionary is passed to CreateParse
            // as null.
            m_oTransformMethod = TransformMethod.CreateParse(m_eTransformMethod, m_oDoc, m_oDoc.GetXRefItem(m_oDict[KEY_TRANSFORM_PARAMS]) as PDFDictionary);
            m_oDigestData = m_oDoc.GetXRefItem(m_oDict[KEY_DATA]);


            // A missing or non-name DigestMethod means MD5, just like an unrecognised name.
            name = m_oDoc.GetXRefItem(m_oDict[KEY_DIGEST_METHOD]) as PDFName;
            if (name != null)
            {
                str = name.Value;
                if (str == VAL_DIGEST_METHOD_MD5)
                {
                    m_eDigestMethod = DigestMethodEnum.MD5;
                }
                else if (str == VAL_DIGETS_METHOD_SHA1)
                {
                    m_eDigestMethod = DigestMethodEnum.SHA1;
                }
                else
                {
                    m_eDigestMethod = DigestMethodEnum.MD5;
                }
            }
            else
            {
                m_eDigestMethod = DigestMethodEnum.MD5;
            }

            StringObj = m_oDoc.GetXRefItem(m_oDict[KEY_DIGEST_VALUE]) as PDFString;
            if (StringObj != null)
            {
                m_sDigestValue = StringObj.Value;
            }
            else
            {
                m_sDigestValue = null;
            }

            arrayObj = m_oDoc.GetXRefItem(m_oDict[KEY_DIGEST_LOCATION]) as PDFArray;
            // Example: DigestLocation [1024 32] gives location 1024 and size 32, while an array of
            // three entries leaves both at -1.
            if (arrayObj != null && arrayObj.Length == 2)
            {
                m_iDigestValueLocation = (arrayObj[0] as PDFNumber).ValueInt;
                m_iDigestValueSize = (arrayObj[1] as PDFNumber).ValueInt;
            }
            else
            {
                m_iDigestValueLocation = -1;
                m_iDigestValueSize = -1;
            }
        }

        /// <summary>
        /// Build the Dictionary for the Signature Reference.
        /// Used when generating a siganture.
        /// </summary>
        private void Build(DigitalSignatureType pDigitalSignatureType)
        {
            // Clears the caches so maps from an earlier state are not reused.
            ResetPDFXRefDictionaries();
            m_oDict = new PDFDictionary();
            // Only the three DocMDP certification types are handled; all of them map to the DocMDP
            // transform.
            switch (pDigitalSignatureType)
            {
                case DigitalSignatureType.CertDocMDPNoChangesAllowed:
                case DigitalSignatureType.CertDocMDPFillFormFields:
                case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
                    m_eTransformMethod = TransformMethodEnum.DocMDP;
                    m_oDict[KEY_TRANSFORM_METHOD] = new PDFName(VAL_TRANSFORM_METHOD_DOCMDP);
                    m_oTransformMethod = new TransformMethodDocMDP(m_oDoc, pDigitalSignatureType);
                    // TransformParams is taken from the DocMDP object, so the dictionary and the
                    // transform object share the same parameters.
                    m_oDict[KEY_TRANSFORM_PARAMS] = m_oTransformMethod.TransformParamsDict;
                    m_oDigestData = null;
                    break;
                default:
                    throw new ArgumentException("Invalid pDigitalSignatureType");
            }
            m_oDict[KEY_TYPE] = new PDFName(VAL_TYPE);
            // Data points at the document catalog, the same as in CreateFieldMDP.
            m_oDict[KEY_DATA] = m_oDoc.DocCatalog.PDFXRefPtr;

        }

        /// <summary>
        /// Returns what the transform object reports; a null transform or any exception (which is
        /// reported) yields Invalid.
        /// </summary>
        internal TransformMethod.MDPValidationResults Validate()
        {
            try
            {
                if (m_oTransformMethod != null)
                {
                    return m_oTransformMethod.ValidateDigest(this);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return TransformMethod.MDPValidationResults.Invalid;
        }

        /// <summary>
        /// Pairs a cross-reference list with the object map loaded through it.
        /// </summary>
        internal struct XRefListWithContent
        {
            internal XRefList XRefList;
            internal Dictionary<PDFXRefPtr,PDFObject> Objects;
        }


        /// <summary>
        /// Builds a fresh, uncached view of the revision that ends at the trailer's end position:
        /// it fills and normalizes the xref list, clears the Decrypted flags, then loads each
        /// pointed-to object into the map.
        /// </summary>
        internal static XRefListWithContent BuildPDFXRefDictionary(Document doc, Trailer trailer)
        {
            XRefListWithContent retval = new XRefListWithContent();
            retval.XRefList = new XRefList(doc);
            retval.Objects = new Dictionary<PDFXRefPtr, PDFObject>();

            // The end position is cast to int before it is used as the cut-off offset.
            trailer.InitXRefList(retval.XRefList, (int)trailer.EndPosision, true);
            retval.XRefList.Normalize();

            foreach (PDFXRef xr in retval.XRefList.XRefData)
            {
                if (xr != null)
                {
                    // We need to reset decryption because the encryption code for the document is cached 
                    xr.Decrypted = false;
                }
            }
            // Objects are read from the document's own stream into retval.Objects.
            PDFObject.GetPtrBasedObjects(retval.XRefList, doc.Stream, trailer, retval.Objects, true, true, false, null);

            return retval;
        }



        /// <summary>
        /// Compares the revision at the signature's EOF with the revision at nextEOF, or with the
        /// whole document when nextEOF is null; the read lock covers the whole comparison and is
        /// released in finally, even on an early return or an exception.
        /// </summary>
        public List<SignatureChange> ComputeDiff(int? nextEOF = null)
        {
            // Note: No need to deal with byte rangies here. The DOC MDP is a little different
            //       than other signatures. It won't allow for the ability to jump around in 
            //       the byte range. It is still not so evil that I can't do:
            //       doc.EOFPostion(0) and doc.EOFPosition(n)
            try
            {
                m_oDoc.EnterReadLock();

                // State of the document as it was when it was signed.
                var previousTrailer = m_oDoc.Trailer.GetSubTrailer(this.EOFPosition);
                Trailer thisTrailer;
                if (nextEOF.HasValue)
                {
                    thisTrailer = m_oDoc.Trailer.GetSubTrailer(nextEOF.Value);
                }
                else
                {
                    thisTrailer = m_oDoc.Trailer;
                }

                // No trailer at nextEOF means there is nothing to compare, so an empty change list
                // is returned.
                if (thisTrailer == null)
                {
                    return new List<SignatureChange>();
                }
                return Diff(m_oDoc, thisTrailer, previousTrailer);
            }
            finally
            {
                m_oDoc.ExitReadLock();
            }
        }

        private static List<SignatureChange> Diff(Document doc, Trailer thisTrailer, Trailer previousTrailer)
        {
            var changes = new List<SignatureChange>();
            // Each revision gets its own independently loaded object map, so identical pointers
            // can resolve to different content.
            XRefListWithContent now = BuildPDFXRefDictionary(doc, thisTrailer);
            XRefListWithContent previous = BuildPDFXRefDictionary(doc, previousTrailer);

            TransformMethod.BuildDiffDictionaries(now.Objects, previous.Objects, out var addedObjects, out var changedObjects);

            // Each catalog is resolved from its own revision's map, so each page tree is read as
            // of that revision.
            PDFDictionary nowCatalog = TransformMethod.GetObject(now.Objects, thisTrailer.Root) as PDFDictionary;
            PDFDictionary prevCatalog = TransformMethod.GetObject(previous.Objects, previousTrailer.Root) as PDFDictionary;

            var currentOrderedPagePtr = TransformMethod.BuildInOrderPageList(nowCatalog["Pages"] as PDFXRefPtr, now.Objects);
            var previousOrderedPagePtr = TransformMethod.BuildInOrderPageList(prevCatalog["Pages"] as PDFXRefPtr, previous.Objects);


            // Set difference on page pointers, which Except also makes distinct; e.g. previous
            // [A,B] and current [A,C,B] give one added page (C) and no removed pages.
            PDFXRefPtr[] addedPages = currentOrderedPagePtr.Except(previousOrderedPagePtr).ToArray();
            PDFXRefPtr[] removedPages = previousOrderedPagePtr.Except(currentOrderedPagePtr).ToArray();

            if (addedPages.Any())
            {
                changes.Add(new PagesAdded(addedPages.Length));
            }

            if (removedPages.Any())
            {
                changes.Add(new PagesRemoved(removedPages.Length));
            }

            // Collects indirect annotation pointers in page order; pages without an array-valued
            // Annots entry add nothing.
            var originalAnnots = currentOrderedPagePtr
                .Select(pagePtr => TransformMethod.GetObject(now.Objects, pagePtr))
                .OfType<PDFDictionary>()
                .Select(dict => dict[KEY_UR_ANNOTS])
                .Select(annotsObj => TransformMethod.GetObject(now.Objects, annotsObj))
                .OfType<PDFArray>()
                .SelectMany(arrayItem => arrayItem)
                .OfType<PDFXRefPtr>()
                .ToArray();

            var previousAnnots = currentOrderedPagePtr
                .Select(pagePtr => TransformMethod.GetObject(previous.Objects, pagePtr))
                .OfType<PDFDictionary>()
                .Select(dict => dict[KEY_UR_ANNOTS])
                .Select(annotsObj => TransformMethod.GetObject(previous.Objects, annotsObj))
                .OfType<PDFArray>()
                .SelectMany(arrayItem => arrayItem)
                .OfType<PDFXRefPtr>()
                .ToArray();

            // Except also drops duplicate pointers, so an annotation listed twice is counted once.
            var addedAnnotsPtrs = originalAnnots.Except(previousAnnots).ToArray();
            var removedAnnotsPtrs = previousAnnots.Except(originalAnnots).ToArray();


            if (addedAnnotsPtrs.Any())
            {
                // Annotations that do not resolve to a dictionary, and Widget annotations, become
                // null and are filtered out by the Where below.
                changes.AddRange(addedAnnotsPtrs
                    .Select(xref =>
                    {
                        var dict = TransformMethod.GetObject(now.Objects, xref) as PDFDictionary;
                        if (dict == null) return null;

                        var typeEnum = Annotation.GetType(dict);
                        if (typeEnum == AnnotationTypeEnu.Widget) return null;

                        var pNumber = -1;
                        if (dict.ContainsKey("P"))
                        {
                            // The page number is the 1-based index of P in the current page list:
                            // a P on the third page gives 3, a P not in the list gives 0, and no P
                            // at all gives -1.
                            pNumber = currentOrderedPagePtr.IndexOf(dict["P"] as PDFXRefPtr) + 1; // 1 based page index 
                        }

                        // A missing or non-string NM gives a null name.
                        var nm = dict.ContainsKey("NM") ? (dict["NM"] as PDFString)?.Value : null;
                        return (SignatureChange)new AnnotationAdded(xref, typeEnum, pNumber, nm);
                    })
                    .Where(a => a != null));
            }

            if (removedAnnotsPtrs.Any())
            {
                // Removed annotations are resolved in the previous map; Widget annotations are not
                // filtered here, and no NM is passed.
                changes.AddRange(removedAnnotsPtrs
                .Select(xref =>
                {
                    var dict = TransformMethod.GetObject(previous.Objects, xref) as PDFDictionary;
                    if (dict == null) return null;

                    var typeEnum = Annotation.GetType(dict);
                    var pNumber = -1;
                    if (dict.ContainsKey("P"))
                    {
                        pNumber = currentOrderedPagePtr.IndexOf(dict["P"] as PDFXRefPtr) + 1;
                    }
                    return (SignatureChange)new AnnotationRemoved(xref, typeEnum, pNumber);
                })
                .Where(a => a != null));

            }
            // Changes come in this order: pages added, pages removed, annotations added,
            // annotations removed.
            return changes;

        }


        /// <summary>
        /// Build the Public and Certified dictionaries.
        /// This code needs to be accessable to external code
        /// from the transform methods.
        /// </summary>
        /// <remarks>
        /// This code is added to support the Transform Method
        /// processing.
        /// </remarks>
        internal void BuildPDFXRefDictionaries(
            out XRefList pTopXRefList,
            out XRefList pCertXRefList,
            out Dictionary<PDFXRefPtr, PDFObject> pTopObjDict,
            out Dictionary<PDFXRefPtr, PDFObject> pCertObjDict)
        {
            // Both maps are rebuilt if either is null; otherwise the cached ones are returned
            // until ResetPDFXRefDictionaries clears them.
            if (m_oTopObjDict == null || m_oCertObjDict == null)
            {
                m_oTopObjDict = new Dictionary<PDFXRefPtr, PDFObject>();
                m_oCertObjDict = new Dictionary<PDFXRefPtr, PDFObject>();

                Stream pStream = m_oDoc.Stream;

                // First build the dictionaries from the top dictionary.
                PDFObject.GetPtrBasedObjects(m_oDoc.XRefList, pStream, m_oDoc.Trailer, m_oTopObjDict, true, true, false, null);

                // Create a new XRefList treating the signature offset as if it were the beginning of the file.
                m_oCertXRefList = new XRefList(m_oDoc);
                // Fills the list only from cross-reference data up to the signature's EOF
                // position.
                m_oDoc.Trailer.InitXRefList(m_oCertXRefList, EOFPosition, true);
                m_oCertXRefList.Normalize();
                foreach (PDFXRef xr in m_oCertXRefList.XRefData)
                {
                    if (xr != null)
                    {
                        // We need to reset decryption because the encryption code for the document is cached 
                        xr.Decrypted = false;
                    }
                }

                // Cert objects are loaded through the sub-trailer at the same EOF position, so
                // pointers resolve as they did in the signed revision.
                PDFObject.GetPtrBasedObjects(m_oCertXRefList, pStream, m_oDoc.Trailer.GetSubTrailer(EOFPosition), m_oCertObjDict, true, true, false, null);
            }

            // The top list is always the document's current XRefList, not a cached copy.
            pTopXRefList = m_oDoc.XRefList;
            pCertXRefList = m_oCertXRefList;
            pTopObjDict = m_oTopObjDict;
            pCertObjDict = m_oCertObjDict;
        }

        /// <summary>
        /// Forces the next BuildPDFXRefDictionaries call to rebuild both maps and the cert list;
        /// the parsing constructor and Build call it.
        /// </summary>
        internal void ResetPDFXRefDictionaries()
        {
            m_oTopObjDict = null;
            m_oCertObjDict = null;
            m_oCertXRefList = null;
        }
        #endregion
    }
}
