/*
 * Base for the signature transform methods that compare a signed revision of a PDF with its
 * current state. CreateParse picks a subclass from the transform kind. The two-argument
 * constructor then parses the transform parameters at once through ParseData, and each subclass
 * answers ValidateDigest with an MDPValidationResults value. Subclasses share static helpers.
 * BuildDiffDictionaries turns the object maps of the current file and the signed revision into
 * per-object change records. GetObject resolves indirect references against such a map, and the
 * page-list builders walk one revision's page tree through it.
 */
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Abstract class for representing an ISO 32000 Transform Methods
    /// </summary>
    internal abstract class TransformMethod
    {

        #region Enums
        /// <summary>
        /// In the default method, Success means no unexplained object differences remain and
        /// Invalid means a rejected change or an error. ExtraData means the remaining differences
        /// were explained only after annotation objects were included.
        /// </summary>
        public enum MDPValidationResults
        {
            Success = 0,
            Invalid = 1,
            ExtraData = 2,
        }

        /// <summary>
        /// Change kinds recorded by BuildDiffDictionaries: Add appears only in the top map, Delete
        /// only in the cert map, and Edit in both.
        /// </summary>
        public enum PDFXRefDiffState
        {
            Add = 0,
            Edit = 1,
            Delete = 2
        }

        #endregion Enums

        #region Protected Fields

        /// <summary>
        /// The PDF Document which contains all the Document Catalog information
        /// </summary>
        protected Document m_oDoc;

        /// <summary>
        /// The Transform Parameters for the current Transform Method
        /// </summary>
        protected PDFDictionary m_oTransformParamsDict;
        #endregion Protected Fields

        #region Protected methods

        /// <summary>
        /// Parse the data defined by the TransformParameters property
        /// </summary>
        protected abstract void ParseData();

        #endregion Protected methods

        #region Internal Methods

        /// <summary>
        /// Each of the four known values gets its subclass, which parses pTransformParams in its
        /// constructor. Any other value returns null, so callers must check the result.
        /// </summary>
        internal static TransformMethod CreateParse(TransformMethodEnum pTransformMethod, Document pDoc, PDFDictionary pTransformParams)
        {
            switch (pTransformMethod)
            {
                case TransformMethodEnum.DocMDP:
                    return new TransformMethodDocMDP(pDoc, pTransformParams);
                case TransformMethodEnum.UR:
                    return new TransformMethodUR(pDoc, pTransformParams);
                case TransformMethodEnum.FieldMDP:
                    return new TransformMethodFieldMDP(pDoc, pTransformParams);
                case TransformMethodEnum.Identity:
                    return new TransformMethodIdentity(pDoc, pTransformParams);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Implemented by each subclass to compare the state signed by the given reference with the
        /// current document and classify the difference.
        /// </summary>
        internal abstract TransformMethod.MDPValidationResults ValidateDigest(DigestSignatureReference pDigitalSignatureReference);

        #endregion Internal Methods

        #region Constructor

        /// <summary>
        /// ParseData is a virtual call made from the base constructor, so it runs before the body
        /// of the derived constructor. An override can rely on m_oDoc and m_oTransformParamsDict,
        /// but not on fields the derived constructor assigns.
        /// </summary>
        public TransformMethod(Document pDoc, PDFDictionary pTransformParams)
        {
            this.m_oDoc = pDoc;
            this.m_oTransformParamsDict = pTransformParams;

            this.ParseData();
        }

        /// <summary>
        /// For methods without transform parameters: the parameter dictionary stays null and
        /// ParseData is not called.
        /// </summary>
        public TransformMethod(Document pDoc)
        {
            this.m_oDoc = pDoc;
            this.m_oTransformParamsDict = null;
        }

        #endregion Constructor

        #region Properties

        internal PDFDictionary TransformParamsDict
        {
            get { return this.m_oTransformParamsDict; }
        }

        /// <summary>
        /// Default signature encoding for all transform methods; subclasses may override it.
        /// </summary>
        internal virtual DigitalSignatureType DigitalSignatureType
        {
            get { return DigitalSignatureType.PKCS7Detached; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a dictionary containing the Diff objects from the top sig dict and cert sig dict
        /// </summary>
        /// <param name="pTopObjDict">The top objects dictionary</param>
        /// <param name="pCertObjDict">The Cert objects dictionary</param>
        /// <param name="pTopDiffDict">The Out dictionary with the top objects</param>
        /// <param name="pCertDiffDict">The Out dictionary with the cert objects</param>
        internal static void BuildDiffDictionaries(Dictionary<PDFXRefPtr, PDFObject> pTopObjDict, Dictionary<PDFXRefPtr, PDFObject> pCertObjDict,
            out Dictionary<int, PDFXRefDiffState> pTopDiffDict, out Dictionary<int, PDFXRefDiffState> pCertDiffDict)
        {

            // Both output maps are keyed by object number alone (key.Index); the generation part
            // of a pointer is not kept.
            pTopDiffDict = new Dictionary<int, PDFXRefDiffState>();
            pCertDiffDict = new Dictionary<int, PDFXRefDiffState>();
            // First pass: each object of the current file is compared with the object stored under
            // the same pointer in the signed revision.
            foreach (PDFXRefPtr key in pTopObjDict.Keys)
            {
                PDFObject topObj = pTopObjDict[key];
                PDFObject certObj = null;
                pCertObjDict.TryGetValue(key, out certObj);

                // A pointer mapped to null on both sides counts as unchanged.
                if (topObj == null && certObj == null)
                {
                    continue;
                }
                // Object was edited or removed
                if (topObj == null && certObj != null)
                {
                    // Nothing is recorded here; the second loop sees this pointer with a null
                    // current object and records it as Delete.
                    continue;
                }
                // Object was Added
                else if (topObj != null && certObj == null)
                {
                    pTopDiffDict.Add(key.Index, PDFXRefDiffState.Add);
                }
                // Object could be edited (Covers the delete case)
                else if (!topObj.CompareData(certObj))
                {
                    // Two differing dictionaries that both have Type Font are not reported at all,
                    // so changes to font dictionaries never appear as edits.
                    if (topObj is PDFDictionary && certObj is PDFDictionary)
                    {
                        PDFName fontName = new PDFName("Font", false);
                        if (new PDFDictionary[] { (PDFDictionary)topObj, (PDFDictionary)certObj }.All(dict => dict.ContainsKey("Type")
                                && (dict["Type"] is PDFName)
                                && ((PDFName)dict["Type"]).Value.Equals(fontName.Value)))
                        {
                            continue;
                        }
                    }
                    // Any other differing pair is recorded as Edit in both maps.
                    pTopDiffDict.Add(key.Index, PDFXRefDiffState.Edit);
                    pCertDiffDict.Add(key.Index, PDFXRefDiffState.Edit);
                }
            }
            // Second pass: pointers found only in the signed revision, or mapped to null in the
            // current one, become Delete entries. Example: top holds 5 and 7, cert holds 5 and 9,
            // and object 5 changed and is not a font; the result is top {5 Edit, 7 Add} and cert
            // {5 Edit, 9 Delete}.
            foreach (PDFXRefPtr key in pCertObjDict.Keys)
            {
                PDFObject topObj = null;
                PDFObject certObj = pCertObjDict[key];
                pTopObjDict.TryGetValue(key, out topObj);

                if (topObj == null && certObj != null)
                {
                    pCertDiffDict.Add(key.Index, PDFXRefDiffState.Delete);
                }
            }
        }

        /// <summary>
        /// A PDFXRefPtr is looked up in pObjDict and yields null when the map is null or lacks the
        /// key. Any other value, including null, is returned unchanged.
        /// </summary>
        internal static PDFObject GetObject(Dictionary<PDFXRefPtr, PDFObject> pObjDict, PDFObject pPDFObj)
        {
            if (pPDFObj is PDFXRefPtr)
            {
                PDFObject rObj = null;
                if (pObjDict != null)
                {
                    pObjDict.TryGetValue(pPDFObj as PDFXRefPtr, out rObj);
                }
                return rObj;
            }
            else
            {
                return pPDFObj;
            }
        }

        /// <summary>
        /// Iterative walk from the given Pages pointer that collects the pointer of every node
        /// whose Type is Page. Kids are pushed in array order and popped last-first, so the list is
        /// not in document order; BuildInOrderPageList covers that case. Nodes that do not resolve
        /// to a dictionary, or whose Type is neither Pages nor Page, are dropped.
        /// </summary>
        internal static List<PDFXRefPtr> BuildPageList(PDFXRefPtr pPagesPtr, Dictionary<PDFXRefPtr, PDFObject> pObjDict)
        {
            List<PDFXRefPtr> pageList = new List<PDFXRefPtr>();
            Stack<PDFObject> pageStack = new Stack<PDFObject>();
            pageStack.Push(pPagesPtr);
            while (pageStack.Count > 0)
            {
                PDFDictionary pagesOrPageDict = GetObject(pObjDict, pageStack.Pop()) as PDFDictionary;
                if (pagesOrPageDict != null)
                {
                    // Type may itself be an indirect reference, so it is resolved through the same
                    // map before its name is read.
                    string type = (GetObject(pObjDict, pagesOrPageDict["Type"]) as PDFName).Value;
                    switch (type)
                    {
                        case "Pages":
                            // Kids may be inline or a reference; a missing or non-array Kids adds
                            // nothing.
                            PDFArray kids = GetObject(pObjDict, pagesOrPageDict["Kids"]) as PDFArray;
                            if (kids != null)
                            {
                                foreach (PDFObject child in kids)
                                {
                                    pageStack.Push(child);
                                }
                            }
                            break;
                        case "Page":
                            // The dictionary's own pointer is stored, not the stack entry that led
                            // to it.
                            pageList.Add(pagesOrPageDict.PDFXRefPtr);
                            break;
                    }
                }
            }
            return pageList;
        }
        
        /// <summary>
        /// Depth-first walk of the page tree; each Kids array is pushed in reverse, so pages come
        /// out in document order.
        /// </summary>
        internal static List<PDFXRefPtr> BuildInOrderPageList(PDFXRefPtr pPagesPtr, Dictionary<PDFXRefPtr, PDFObject> pObjDict)
        {
            // Uses the same resolution and skipping rules as BuildPageList; only the push order
            // differs.
            List<PDFXRefPtr> pageList = new List<PDFXRefPtr>();
            Stack<PDFObject> pageQueue = new Stack<PDFObject>();
            pageQueue.Push(pPagesPtr);
            while (pageQueue.Count > 0)
            {
                PDFDictionary pagesOrPageDict = GetObject(pObjDict, pageQueue.Pop()) as PDFDictionary;
                if (pagesOrPageDict != null)
                {
                    string type = (GetObject(pObjDict, pagesOrPageDict["Type"]) as PDFName).Value;
                    switch (type)
                    {
                        case "Pages":
                            PDFArray kids = GetObject(pObjDict, pagesOrPageDict["Kids"]) as PDFArray;
                            if (kids != null)
                            {
                                // Example: Kids [A, B, C] are pushed as C, B, A, so A is popped
                                // and expanded first.
                                foreach (PDFObject child in kids.Cast<PDFObject>().Reverse())
                                {
                                    pageQueue.Push(child);
                                }
                            }
                            break;
                        case "Page":
                            pageList.Add(pagesOrPageDict.PDFXRefPtr);
                            break;
                    }
                }
            }
            return pageList;
        }

        #endregion Methods
    }
}
