/*
 * Transform method without parameters that decides whether the changes made after a signed
 * revision stay within allowed parts of the PDF. ValidateDigest takes the document's read lock,
 * builds object maps for the whole file and for the revision that ends at the signature, diffs
 * them, and passes everything to CheckFormFieldPointers. That method checks the catalog, the
 * AcroForm, each form field and each page against their signed state and returns Invalid on the
 * first failed check. While doing so it collects into two pointer sets the objects whose changes
 * those checks account for, then strikes them from the diffs. Empty diffs give Success. Diffs that
 * empty only once annotation objects are added give ExtraData; anything else is Invalid.
 */
using DradeZa.Util;
using DradeZa.PDFTypes;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Drawing.Imaging;
using System.Reflection;

namespace DradeZa.Forms.Signature
{
    class TransformMethodDefault : TransformMethod
    {
        #region Constructors

        /// <param name="pDoc">The PDF Document which contains all the Document Catalog information</param>
        internal TransformMethodDefault(Document pDoc) : base(pDoc) { }

        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// There are no transform parameters, and the base constructor used by this class never
        /// calls this method.
        /// </summary>
        protected override void ParseData()
        {
        }
        #endregion Protected methods

        #region Public methods

        internal override TransformMethod.MDPValidationResults ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            try
            {
                m_oDoc.EnterReadLock();
                XRefList pTopXRefList;
                XRefList pCertXRefList;
                Dictionary<PDFXRefPtr, PDFObject> pTopObjDict;
                Dictionary<PDFXRefPtr, PDFObject> pCertObjDict;
                // Produces the cross-reference lists and object maps for the whole file (top) and
                // for the revision ending at this signature (cert).
                pDigitalSignatureReference.BuildPDFXRefDictionaries(out pTopXRefList,
                    out pCertXRefList, out pTopObjDict, out pCertObjDict);

                Dictionary<int, PDFXRefDiffState> pTopDiffDict;
                Dictionary<int, PDFXRefDiffState> pCertDiffDict;
                // CheckFormFieldPointers edits these diff maps in place, removing each entry it
                // can account for.
                TransformMethod.BuildDiffDictionaries(pTopObjDict, pCertObjDict, out pTopDiffDict, out pCertDiffDict);

                return CheckFormFieldPointers(pDigitalSignatureReference, pTopXRefList, pCertXRefList, pTopObjDict, pCertObjDict,
                        pTopDiffDict, pCertDiffDict);
            }
            catch (Exception ex)
            {
                // Any exception raised while building or checking the maps is reported and turned
                // into Invalid instead of being propagated.
                PDFUtil.Report.Err(ex);
                return TransformMethod.MDPValidationResults.Invalid;
            }
            finally
            {
                // Runs on normal return, early return and exception alike, releasing the lock
                // taken at the start of the try block.
                m_oDoc.ExitReadLock();
            }
        }

        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Checks the PDF trailer to ensure no new pointers were used in the changed sections of the document
        /// </summary>
        /// <param name="pTopXRefList">The complete XRef table</param>
        /// <param name="pCertXRefList">The XRef table of the objects that existed up to this digital signature's EOF</param>
        /// <param name="pTopObjDict">The dictionary of the top objects</param>
        /// <param name="pCertObjDict">The dictionary of the document status up to this digital signature</param>
        /// <param name="pTopDiffDict">The diff table of the new changes to the document</param>
        /// <param name="pCertDiffDict">The diff table of the changes that existed at the signing of the form</param>
        private TransformMethod.MDPValidationResults CheckFormFieldPointers(DigestSignatureReference pDigitalSignatureReference,
            XRefList pTopXRefList, XRefList pCertXRefList, Dictionary<PDFXRefPtr, PDFObject> pTopObjDict,
            Dictionary<PDFXRefPtr, PDFObject> pCertObjDict, Dictionary<int, PDFXRefDiffState> pTopDiffDict,
            Dictionary<int, PDFXRefDiffState> pCertDiffDict)
        {
            // Get all the objects pointers from the current (top) trailer and from the old (cert) trailer
            #region Collect Pointers

            Trailer trailer = m_oDoc.Trailer;
            // Without a trailer there is nothing to compare against, so the revision is rejected.
            if (trailer == null)
            {
                return TransformMethod.MDPValidationResults.Invalid;
            }

            // The trailer as it stood at the signature's end-of-file offset describes the signed
            // revision.
            Trailer certTrailer = m_oDoc.Trailer.GetSubTrailer(pDigitalSignatureReference.EOFPosition);
            // The Info dictionary may change freely, so its object number is dropped from the
            // diffs up front; Dictionary.Remove ignores a missing key.
            if (trailer.Information != null)
            {
                pTopDiffDict.Remove(trailer.Information.PDFXRefPtr.Index);
            }
            if (certTrailer.Information != null)
            {
                pCertDiffDict.Remove(certTrailer.Information.PDFXRefPtr.Index);
            }
            // Pointer sets of objects whose changes count as accounted for; only their keys are
            // read when the diffs are cleaned up.
            Dictionary<PDFXRefPtr, PDFObject> tPointersToCheck = new Dictionary<PDFXRefPtr, PDFObject>();
            Dictionary<PDFXRefPtr, PDFObject> cPointersToCheck = new Dictionary<PDFXRefPtr, PDFObject>();

            PDFDictionary certCatalogDict = GetObject(pCertObjDict, certTrailer.Root) as PDFDictionary;
            PDFDictionary topCatalogDict = GetObject(pTopObjDict, trailer.Root) as PDFDictionary;
            Stream stream = m_oDoc.Stream;

            // If the current catalog fails DocCatalog.CheckCertification against the signed one,
            // the result is Invalid and nothing else is checked.
            if (DocCatalog.CheckCertification(topCatalogDict, certCatalogDict))
            {
                // The catalog objects themselves count as accounted for. So does Metadata, but
                // only when it is a reference and only its own object. DSS is followed through all
                // the pointers it reaches.
                cPointersToCheck.Add(certTrailer.Root, null);
                tPointersToCheck.Add(trailer.Root, null);

                PDFXRefPtr certMetaDataPtr = certCatalogDict["Metadata"] as PDFXRefPtr;
                PDFXRefPtr topMetaDataPtr = topCatalogDict["Metadata"] as PDFXRefPtr;
                if (certMetaDataPtr != null)
                {
                    cPointersToCheck.Add(certMetaDataPtr, null);
                }
                if (topMetaDataPtr != null)
                {
                    tPointersToCheck.Add(topMetaDataPtr, null);
                }

                PDFXRefPtr certDSSPtr = certCatalogDict["DSS"] as PDFXRefPtr;
                PDFXRefPtr topDSSPtr = topCatalogDict["DSS"] as PDFXRefPtr;
                if (certDSSPtr != null)
                {
                    PDFObject.GetPtrBasedObjects(pCertXRefList, stream, certDSSPtr, cPointersToCheck, false, false, true);
                }
                if (topDSSPtr != null)
                {
                    PDFObject.GetPtrBasedObjects(pTopXRefList, stream, topDSSPtr, tPointersToCheck, false, false, true);
                }
            }
            else
            {
                return TransformMethod.MDPValidationResults.Invalid;
            }

            // Objects reachable from the current catalog's BSIActions are accounted for on the top
            // side only.
            if (m_oDoc.DocCatalog.BSIActions != null)
            {
                PDFObject.GetPtrBasedObjects(pTopXRefList, stream, m_oDoc.DocCatalog.BSIActions.PDFXRefPtr,
                    tPointersToCheck, false, false, true);
            }

            // AcroForm may be inline or a reference in either revision; the form checks below run
            // only when both revisions have one.
            PDFDictionary certAcroFormDict = GetObject(pCertObjDict, certCatalogDict["AcroForm"]) as PDFDictionary;
            PDFDictionary topAcroFormDict = GetObject(pTopObjDict, topCatalogDict["AcroForm"]) as PDFDictionary;

            if (certAcroFormDict != null && topAcroFormDict != null)
            {
                // Only these AcroForm keys may differ between the two revisions.
                HashSet<String> permittedChangeNames = new HashSet<String>()
                {
                    "DA",
                    "DR",
                    "Fields",
                    "XFA"
                };

                // Every key in the Diff result must be in the permitted set. Example: a diff with
                // keys DR and Fields passes, while one containing NeedAppearances returns Invalid.
                PDFDictionary diffDict = topAcroFormDict.Diff(certAcroFormDict);
                if (diffDict.Count > 0)
                {
                    foreach (string key in diffDict.GetKeys())
                    {
                        if (!permittedChangeNames.Contains(key))
                        {
                            return TransformMethod.MDPValidationResults.Invalid;
                        }
                    }
                }

                // Fields may be an inline array or a reference. On both sides a reference is
                // resolved through m_oDoc.GetXRefItem, not through pTopObjDict or pCertObjDict.
                PDFArray topFieldsArr = topAcroFormDict["Fields"] as PDFArray;
                if (topFieldsArr == null)
                {
                    PDFXRefPtr topFieldsPtr = topAcroFormDict["Fields"] as PDFXRefPtr;
                    if (topFieldsPtr != null)
                    {
                        topFieldsArr = m_oDoc.GetXRefItem(topFieldsPtr) as PDFArray;
                    }
                }

                PDFArray certFieldArr = certAcroFormDict["Fields"] as PDFArray;
                if (certFieldArr == null)
                {
                    PDFXRefPtr certFieldPtr = certAcroFormDict["Fields"] as PDFXRefPtr;
                    if (certFieldPtr != null)
                    {
                        certFieldArr = m_oDoc.GetXRefItem(certFieldPtr) as PDFArray;
                    }
                }

                // If one of the form arrays is NULL then the form is invalid
                if (topFieldsArr == null || certFieldArr == null)
                {
                    return TransformMethod.MDPValidationResults.Invalid;
                }
                // Every pointer in the current Fields array must also appear in the signed array
                // unless it is a signature field. Example: a text field added to Fields after
                // signing returns Invalid, while a new signature field passes.
                for (int i = 0; i < topFieldsArr.Length; i++)
                {
                    PDFXRefPtr topFieldPtr = topFieldsArr[i] as PDFXRefPtr;
                    if (topFieldPtr != null)
                    {
                        bool validPtr = false;
                        for (int j = 0; j < certFieldArr.Length; j++)
                        {
                            if (certFieldArr[j].CompareData(topFieldPtr))
                            {
                                validPtr = true;
                                break;
                            }
                        }
                        var topDict = GetObject(pTopObjDict, topFieldPtr) as PDFDictionary;
                        if (validPtr == false && AcroFormField.IsSignature(topDict) == false)
                        {
                            return TransformMethod.MDPValidationResults.Invalid;
                        }
                    }
                }

                // In the reverse direction, no pointer listed at signing may be missing from the
                // current Fields array, and signature fields are not exempt.
                for (int i = 0; i < certFieldArr.Length; i++)
                {
                    PDFXRefPtr certFieldPtr = certFieldArr[i] as PDFXRefPtr;
                    if (certFieldPtr != null)
                    {
                        bool validPtr = false;
                        for (int j = 0; j < topFieldsArr.Length; j++)
                        {
                            if (topFieldsArr[j].CompareData(certFieldPtr))
                            {
                                validPtr = true;
                                break;
                            }
                        }
                        if (validPtr == false)
                        {
                            return TransformMethod.MDPValidationResults.Invalid;
                        }
                    }
                }

                // For each permitted key present in the current AcroForm, the objects it reaches
                // count as accounted for. A referenced Fields array counts only as its own object,
                // since its fields are checked one by one below. DA, DR and XFA are followed
                // through their pointers in each revision.
                foreach (String pKey in permittedChangeNames)
                {
                    PDFObject topObj = topAcroFormDict[pKey];
                    if (topObj != null)
                    {
                        if (pKey == "Fields")
                        {
                            if (topObj is PDFXRefPtr)
                            {
                                // The current Fields pointer goes into both sets, so its object
                                // number is cleared from both diffs.
                                tPointersToCheck[topObj as PDFXRefPtr] = null;
                                cPointersToCheck[topObj as PDFXRefPtr] = null;
                            }
                        }
                        else
                        {
                            PDFObject.GetPtrBasedObjects(pTopXRefList, stream, topObj, tPointersToCheck, false, false, true);
                            PDFObject certObj = certAcroFormDict[pKey];
                            if (certObj != null)
                            {
                                PDFObject.GetPtrBasedObjects(pCertXRefList, stream, certObj, cPointersToCheck, false, false, true);
                            }
                        }

                        // Neither of the dictionaries are objects so we do not need to check the pointers
                        if (!(topObj is PDFXRefPtr))
                        {
                            // An inline value lives inside the AcroForm object, so that object's
                            // root in each revision counts as accounted for.
                            tPointersToCheck[topAcroFormDict.PDFXRefPtrRoot] = null;
                            cPointersToCheck[certAcroFormDict.PDFXRefPtrRoot] = null;
                        }
                    }
                }
            }

            // Each field of the current form must pass its own check before its objects count as
            // accounted for. A signature field passes if it has no signed counterpart or passes
            // AcroFormField.CheckCertification; any other field must pass
            // AcroFormField.CheckValue. Any failure returns Invalid.
            foreach (AcroFormField field in m_oDoc.DocCatalog.AcroForm)
            {
                PDFDictionary topDict = field.Dict;
                // A null certDict means the field's object was not in the signed revision.
                PDFDictionary certDict = GetObject(pCertObjDict, topDict.PDFXRefPtr) as PDFDictionary;

                if (AcroFormField.IsFormField(topDict))
                {
                    bool bSuccess = false;
                    if (AcroFormField.IsSignature(topDict))
                    {
                        bSuccess = certDict == null || AcroFormField.CheckCertification(topDict, certDict, true);
                    }
                    else
                    {
                        bSuccess = AcroFormField.CheckValue(topDict, certDict);
                    }
                    if (bSuccess)
                    {
                        // A field that passes has all of its reachable objects accounted for in
                        // the current revision, and its signed counterpart in the cert revision.
                        PDFObject.GetPtrBasedObjects(pTopXRefList, stream, topDict.PDFXRefPtr, tPointersToCheck, false, false, true);
                        if (certDict != null)
                        {
                            PDFObject.GetPtrBasedObjects(pCertXRefList, stream, certDict.PDFXRefPtr, cPointersToCheck, false, false, true);
                        }
                    }
                    else
                    {
                        return TransformMethod.MDPValidationResults.Invalid;
                    }
                }
            }
            #endregion Collect Pointers

            #region PDFPage Pointer Gathering
            // Checks the pdf pages for pointers which were added after their signature
            List<PDFXRefPtr> topPageList = TransformMethod.BuildPageList(topCatalogDict["Pages"] as PDFXRefPtr, pTopObjDict);
            // Page order does not matter here because each page is checked on its own, by pointer.
            List<PDFXRefPtr> certPageList = TransformMethod.BuildPageList(certCatalogDict["Pages"] as PDFXRefPtr, pCertObjDict);

            // Each current page must exist in the signed revision and pass Page.CheckCertification
            // against it, so a page added after signing returns Invalid. A referenced Annots array
            // counts only as its own object here; its entries are considered later.
            foreach (PDFXRefPtr topPagePtr in topPageList)
            {
                PDFDictionary topPageDict = TransformMethod.GetObject(pTopObjDict, topPagePtr) as PDFDictionary;
                if (topPageDict != null)
                {
                    PDFObject annotation = topPageDict["Annots"];
                    if (annotation is PDFXRefPtr)
                    {
                        tPointersToCheck[annotation as PDFXRefPtr] = null;
                    }
                    if (pCertObjDict.ContainsKey(topPageDict.PDFXRefPtr) == false)
                    {
                        return TransformMethod.MDPValidationResults.Invalid;
                    }
                    else if (DradeZa.Page.CheckCertification(topPageDict,
                        pCertObjDict[topPageDict.PDFXRefPtr] as PDFDictionary))
                    {
                        tPointersToCheck[topPagePtr] = null;
                    }
                    else
                    {
                        return TransformMethod.MDPValidationResults.Invalid;
                    }
                }
            }

            // Same check in the reverse direction: each signed page must still exist and pass the
            // comparison, so a removed page also returns Invalid.
            foreach (PDFXRefPtr certPagePtr in certPageList)
            {
                PDFDictionary certPageDict = TransformMethod.GetObject(pCertObjDict, certPagePtr) as PDFDictionary;
                if (certPageDict != null)
                {
                    PDFObject annotation = certPageDict["Annots"];
                    if (annotation is PDFXRefPtr)
                    {
                        cPointersToCheck[annotation as PDFXRefPtr] = null;
                    }
                    if (pTopObjDict.ContainsKey(certPageDict.PDFXRefPtr) == false)
                    {
                        return TransformMethod.MDPValidationResults.Invalid;
                    }
                    else if (DradeZa.Page.CheckCertification(certPageDict,
                        pTopObjDict[certPageDict.PDFXRefPtr] as PDFDictionary))
                    {
                        cPointersToCheck[certPagePtr] = null;
                    }
                    else
                    {
                        return TransformMethod.MDPValidationResults.Invalid;
                    }
                }
            }
            #endregion PDFPage Pointer Gathering

            // Clean up the dictionaries to reflect the state of the dictionaries defined above
            foreach (PDFXRefPtr ptr in tPointersToCheck.Keys)
            {
                // Removal is by object number, matching how the diffs are keyed.
                pTopDiffDict.Remove(ptr.Index);
            }
            foreach (PDFXRefPtr ptr in cPointersToCheck.Keys)
            {
                pCertDiffDict.Remove(ptr.Index);
            }
            // Success needs both diffs empty without looking into annotations. Example: if only a
            // field value and the Info dictionary changed, both diffs are empty at this point.
            if (pTopDiffDict.Count == 0 && pCertDiffDict.Count == 0)
            {
                return TransformMethod.MDPValidationResults.Success;
                
            }
            // Second round: every pointer entry of each page's Annots array, in each revision, is
            // followed and its objects added to the pointer sets before the diffs are cleaned
            // again.
            foreach (PDFXRefPtr topPagePtr in topPageList)
            {
                PDFDictionary topPageDict = TransformMethod.GetObject(pTopObjDict, topPagePtr) as PDFDictionary;
                if (topPageDict != null)
                {
                    PDFObject annotationValue = topPageDict["Annots"];
                    // Annots may be inline or a reference and is resolved through that revision's
                    // own map; entries that are not pointers are skipped.
                    PDFArray annotArr = TransformMethod.GetObject(pTopObjDict, annotationValue) as PDFArray;
                    if (annotArr != null)
                    {
                        foreach (PDFObject annot in annotArr)
                        {
                            if (annot is PDFXRefPtr)
                            {
                                PDFObject.GetPtrBasedObjects(pTopXRefList, stream, annot, tPointersToCheck, false, false, true);
                            }
                        }
                    }
                }
            }
            foreach (PDFXRefPtr certPagePtr in certPageList)
            {
                PDFDictionary certPageDict = TransformMethod.GetObject(pCertObjDict, certPagePtr) as PDFDictionary;
                if (certPageDict != null)
                {
                    PDFObject annotationValue = certPageDict["Annots"];
                    PDFArray annotArr = TransformMethod.GetObject(pCertObjDict, annotationValue) as PDFArray;
                    if (annotArr != null)
                    {
                        foreach (PDFObject annot in annotArr)
                        {
                            if (annot is PDFXRefPtr)
                            {
                                PDFObject.GetPtrBasedObjects(pCertXRefList, stream, annot, cPointersToCheck, false, false, true);
                            }
                        }
                    }
                }
            }
            foreach (PDFXRefPtr key in tPointersToCheck.Keys)
            {
                pTopDiffDict.Remove(key.Index);
            }
            foreach (PDFXRefPtr key in cPointersToCheck.Keys)
            {
                pCertDiffDict.Remove(key.Index);
            }
            if (pTopDiffDict.Count == 0 && pCertDiffDict.Count == 0)
            {
                // Reached only when annotation objects were needed to account for the remaining
                // differences.
                return TransformMethod.MDPValidationResults.ExtraData;
            }
            // At least one added, edited or deleted object is not reachable from any part
            // accounted for above.
            return TransformMethod.MDPValidationResults.Invalid;
        }

        #endregion Private methods
    }
}
