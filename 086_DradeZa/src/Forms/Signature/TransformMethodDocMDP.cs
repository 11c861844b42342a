using System.Collections.Generic;
using System.IO;

using DradeZa.Util;
using DradeZa.PDFTypes;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// The TransformMethodDocMDP class handles the case where the TransformMethod Dictionary
    ///   contains the entry using the DocMDP transform method.
    ///   The DocMDP transformation is defined in Section 8.7.2, "Document Modification Detection
    ///   (Certification Signatures)"
    /// </summary>
    internal class TransformMethodDocMDP : TransformMethod
    {
        #region CONSTANTS

        /// <summary>
        /// The Value of the dictionary key "Type"
        /// Table 8.78 Entries in the TransformParams dictionary for DocMDP method
        /// </summary>
        private const string KEY_DOCMDP_TYPE = "Type";

        /// <summary>
        /// The Value of the dictionary key "P"
        /// Table 8.78 Entries in the TransformParams dictionary for DocMDP method
        /// </summary>
        internal const string KEY_DOCMDP_P = "P";

        /// <summary>
        /// The Value of the dictionary key "V"
        /// Table 8.78 Entries in the TransformParams dictionary for DocMDP method
        /// </summary>
        private const string KEY_DOCMDP_V = "V";

        #endregion

        /// <summary>
        /// Permission level from the DocMDP P entry: 1 allows no changes, 2 allows form filling, 3
        /// allows form filling plus annotations. Any other value maps to
        /// DigitalSignatureType.Invalid.
        /// </summary>
        private int m_iPermissionsGranted;

        internal TransformMethodDocMDP(Document pDoc, PDFDictionary pTransformParams)
            : base(pDoc, pTransformParams)
        {
        }

        /// <summary>
        /// The constructor should only be called internally, for already-created relationships
        /// </summary>
        /// <param name="pDigitalSignatureType"></param>
        internal TransformMethodDocMDP(Document pDoc, DigitalSignatureType pDigitalSignatureType)
            : base(pDoc, null)
        {
            // The base is given no params dictionary, so BuildData creates one from the requested
            // type.
            BuildData(pDigitalSignatureType);
        }

        /// <summary>
        /// The digital signature type of document modification detection (certification signature)
        /// </summary>
        internal override DigitalSignatureType DigitalSignatureType
        {
            get
            {
                // Values outside 1 to 3 can come from a P entry in a parsed file and are reported
                // as Invalid, not as an exception.
                switch(m_iPermissionsGranted)
                {
                    case 1:
                        return DigitalSignatureType.CertDocMDPNoChangesAllowed;
                    case 2:
                        return DigitalSignatureType.CertDocMDPFillFormFields;
                    case 3:
                        return DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup;
                    default:
                        return DigitalSignatureType.Invalid;
                }
            }
        }

        /// <summary>
        /// Parse the entries in the TransformParams dictionary
        /// </summary>
        protected override void ParseData()
        {
            // Defaults to 2 (form filling) when the TransformParams dictionary or its P entry is
            // missing, or when P is not a number.
            m_iPermissionsGranted = 2;

            if (m_oTransformParamsDict != null)
            {
                PDFNumber p = m_oTransformParamsDict[KEY_DOCMDP_P] as PDFNumber;
                if (p != null)
                {
                    m_iPermissionsGranted = p.ValueInt;
                }
            }
        }

        /// <summary>
        /// Validate the digest for the transformation.
        /// The digital signature type needs to be valid to use this digest
        /// </summary>
        /// <param name="pDigitalSignatureReference"></param>
        internal override MDPValidationResults ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            try
            {
                // The lock is released in the finally block, so every return path and exception
                // also exits it.
                m_oDoc.EnterReadLock();

                // Build the index lists
                XRefList oTopXRefList;
                XRefList oCertXRefList;
                Dictionary<PDFXRefPtr, PDFObject> oTopObjDict;
                Dictionary<PDFXRefPtr, PDFObject> oCertObjDict;
                pDigitalSignatureReference.BuildPDFXRefDictionaries(out oTopXRefList, out oCertXRefList, out oTopObjDict,
                    out oCertObjDict);

                Dictionary<int, PDFXRefDiffState> oTopDiffDict;
                Dictionary<int, PDFXRefDiffState> oCertDiffDict;
                // Each diff dictionary is keyed by object index, and the checks below remove only
                // those entries they can account for.
                BuildDiffDictionaries(oTopObjDict, oCertObjDict, out oTopDiffDict, out oCertDiffDict);

				// Levels 2 and 3 go through pointer-based pruning of allowed changes. Level 1, and
				// any unknown level, passes only when neither side has any differing object.
				if (m_iPermissionsGranted == 2 || m_iPermissionsGranted == 3)
				{
                    return CheckFormFieldPointers(pDigitalSignatureReference, oTopXRefList, oCertXRefList, oTopObjDict,
                        oCertObjDict, oTopDiffDict, oCertDiffDict);
				}

                return (oTopDiffDict.Count == 0 && oCertDiffDict.Count == 0) ?
                    MDPValidationResults.Success :
                    MDPValidationResults.Invalid;

            }
            catch (System.Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                m_oDoc.ExitReadLock();
            }

            // Reached only after an exception has been reported, so a parse failure gives Invalid
            // rather than Failed.
            return MDPValidationResults.Invalid;
        }

        /// <summary>
        /// Check the pointers for Acroforms, Pages (level 3)
        /// </summary>
        /// <param name="pDigitalSignatureReference"></param>
        /// <param name="pTopXRefList"></param>
        /// <param name="pCertXRefList"></param>
        /// <param name="pTopObjDict"></param>
        /// <param name="pCertObjDict"></param>
        /// <param name="pTopDiffDict"></param>
        /// <param name="pCertDiffDict"></param>
        /// <returns></returns>
        private MDPValidationResults CheckFormFieldPointers(DigestSignatureReference pDigitalSignatureReference,
            XRefList pTopXRefList, XRefList pCertXRefList, Dictionary<PDFXRefPtr, PDFObject> pTopObjDict,
            Dictionary<PDFXRefPtr, PDFObject> pCertObjDict, Dictionary<int, PDFXRefDiffState> pTopDiffDict,
            Dictionary<int, PDFXRefDiffState> pCertDiffDict)
        {
            Trailer oTopSubTrailer = m_oDoc.Trailer;
            // The trailer as it stood at the signature's EOF position describes the document as it
            // was certified. The current trailer describes the latest revision.
            Trailer oCertSubTrailer = m_oDoc.Trailer.GetSubTrailer(pDigitalSignatureReference.EOFPosition);

            PDFXRefPtr oTopInfo = oTopSubTrailer.Information;
            PDFXRefPtr oCertInfo = oCertSubTrailer.Information;

			// Changes to the Info dictionary are always tolerated, whatever the permission level.
			if (oTopInfo != null)
			{
				pTopDiffDict.Remove(oTopInfo.Index);
			}
			if (oCertInfo != null)
			{
				pCertDiffDict.Remove(oCertInfo.Index);
			}

			Dictionary<PDFXRefPtr, PDFObject> oTopPtrBasedObjDict = new Dictionary<PDFXRefPtr, PDFObject>();
            Dictionary<PDFXRefPtr, PDFObject> oCertPtrBasedObjDict = new Dictionary<PDFXRefPtr, PDFObject>();

            // Get the DocCatalog objects
            PDFDictionary oCertCatalog = (TransformMethod.GetObject(pCertObjDict, oCertSubTrailer.Root) as PDFDictionary);
            PDFDictionary oTopCatalog = (TransformMethod.GetObject(pTopObjDict, oTopSubTrailer.Root) as PDFDictionary);

            Stream oStream = m_oDoc.Stream;

            // Check that the catalog objects are the same
            if (DocCatalog.CheckCertification(oTopCatalog, oCertCatalog))
            {
                // Add the catalog object to the list of objects to check diffs for
                oCertPtrBasedObjDict.Add(oCertSubTrailer.Root, null);
                // The catalog entries are tolerated only because CheckCertification has already
                // accepted the differences between the two catalogs.
                oTopPtrBasedObjDict.Add(oTopSubTrailer.Root, null);

                // Add the XMP Metadata object (if present) to the list of objects to check diffs for
                PDFXRefPtr oCertMetaPtr = oCertCatalog["Metadata"] as PDFXRefPtr;
                PDFXRefPtr oTopMetaPtr = oTopCatalog["Metadata"] as PDFXRefPtr;
                if (oCertMetaPtr != null)
                {
                    oCertPtrBasedObjDict.Add(oCertMetaPtr, null);
                }
                if (oTopMetaPtr != null)
                {
                    oTopPtrBasedObjDict.Add(oTopMetaPtr, null);
                }

                // Add the DSS, if present, to the list of objects to check diffs for
                // Recurse the DSS to track any differences in the objects it is pointing to
                PDFXRefPtr oCertDSSPtr = oCertCatalog["DSS"] as PDFXRefPtr;
                PDFXRefPtr oTopDSSPtr = oTopCatalog["DSS"] as PDFXRefPtr;
                if (oCertDSSPtr != null)
                {
                    // Everything reachable from the DSS is gathered, so that changes to objects it
                    // points to are tolerated as well.
                    PDFObject.GetPtrBasedObjects(pCertXRefList, oStream, oCertDSSPtr, oCertPtrBasedObjDict, false, false, true);
                }
                if (oTopDSSPtr != null)
                {
                    PDFObject.GetPtrBasedObjects(pTopXRefList, oStream, oTopDSSPtr, oTopPtrBasedObjDict, false, false, true);
                }
            }
            else
            {
                return MDPValidationResults.Invalid;
            }

            // Recurse the Acroforms in order to track any differences in their pointed-to objects
            PDFDictionary oCertAcroForm = (TransformMethod.GetObject(pCertObjDict, oCertCatalog["AcroForm"]) as PDFDictionary);
            if (oCertAcroForm != null)
            {
                PDFXRefPtr oCertDRPtr = oCertAcroForm["DR"] as PDFXRefPtr;
                if (oCertDRPtr != null)
                {
                    PDFObject.GetPtrBasedObjects(pCertXRefList, oStream, oCertDRPtr, oCertPtrBasedObjDict, false, false, true);
                }
            }
            PDFDictionary oTopAcroForm = (TransformMethod.GetObject(pTopObjDict, oTopCatalog["AcroForm"]) as PDFDictionary);
            if (oTopAcroForm != null)
            {
                PDFXRefPtr oTopDRPtr = oTopAcroForm["DR"] as PDFXRefPtr;
                if (oTopDRPtr != null)
                {
                    PDFObject.GetPtrBasedObjects(pTopXRefList, oStream, oTopDRPtr, oTopPtrBasedObjDict, false, false, true);
                }
            }

            // Compute the diffs of the AcroForms, ignore changes to DA and DR
            if (oTopAcroForm != null && oCertAcroForm != null)
            {
                // The AcroForm dictionary may change only in DA and DR. A difference in any other
                // key makes the result Invalid.
                HashSet<string> ignoreSet = new HashSet<string> { "DA", "DR" };

                PDFDictionary oTopDiffDict = oTopAcroForm.Diff(oCertAcroForm);
                if (oTopDiffDict.Count > 0)
                {
                    foreach (string sKey in oTopDiffDict.GetKeys())
                    {
                        if (!ignoreSet.Contains(sKey))
                        {
                            return MDPValidationResults.Invalid;
                        }
                    }
                }
                foreach (string sKey in ignoreSet)
                {
                    PDFObject oTopObj = oTopAcroForm[sKey];
                    if (oTopObj != null)
                    {
                        PDFObject.GetPtrBasedObjects(pTopXRefList, oStream, oTopObj, oTopPtrBasedObjDict, false, false, true);
                        PDFObject oCertObj = oCertAcroForm[sKey];
                        if (oCertObj != null)
                        {
                            PDFObject.GetPtrBasedObjects(pCertXRefList, oStream, oCertObj, oCertPtrBasedObjDict, false, false, true);
                        }
                        // When DA or DR is held directly in the AcroForm dictionary, no pointer
                        // reaches the change, so the AcroForm objects themselves are added on both
                        // sides.
                        if (!(oTopObj is PDFXRefPtr))
                        {
                            oTopPtrBasedObjDict[oTopAcroForm.PDFXRefPtrRoot] = null;
                            oCertPtrBasedObjDict[oCertAcroForm.PDFXRefPtrRoot] = null;
                        }
                    }
                }
            }
            else if (oTopAcroForm != null)
            {
                // The AcroForm exists only in the latest revision, so its object is tolerated as
                // newly added.
                oTopPtrBasedObjDict.Add(oTopAcroForm.PDFXRefPtr, null);
            }

            // Validate each Acroform field and its pointed-to objects
            // Build a list of field (index) pointers
            List<PDFXRefPtr> oFieldPtrs = new List<PDFXRefPtr>();
            // Fields are enumerated from the current document only. Each field's certified copy is
            // looked up by the same pointer.
            foreach (AcroFormField oField in m_oDoc.DocCatalog.AcroForm)
            {
                PDFDictionary oTopField = oField.Dict;
                PDFDictionary oCertField = (TransformMethod.GetObject(pCertObjDict, oTopField.PDFXRefPtr) as PDFDictionary);

                if (AcroFormField.CheckCertification(oTopField, oCertField, false))
                {
                    PDFObject.GetPtrBasedObjects(pTopXRefList, oStream, oTopField.PDFXRefPtr, oTopPtrBasedObjDict, false, false, true);
                    PDFObject.GetPtrBasedObjects(pCertXRefList, oStream, oCertField.PDFXRefPtr, oCertPtrBasedObjDict, false, false, true);
                    if (oTopField.PDFXRefPtr != null)
                    {
                        oFieldPtrs.Add(oTopField.PDFXRefPtr);
                    }
				}
				else
				{
					// A single field that fails CheckCertification makes the whole document
					// Invalid. Checking stops at that point.
					return MDPValidationResults.Invalid;
				}
            }

            // Only level 3 also tolerates page and annotation changes. At level 2 these stay in
            // the diff lists and cause Invalid.
            if (m_iPermissionsGranted == 3)
			{
                // Check the Pages and Annotations
                List<PDFXRefPtr> oTopPageList =
                    TransformMethod.BuildPageList(oTopCatalog["Pages"] as PDFXRefPtr, pTopObjDict);
                List<PDFXRefPtr> oCertPageList =
                    TransformMethod.BuildPageList(oCertCatalog["Pages"] as PDFXRefPtr, pCertObjDict);

                foreach (PDFXRefPtr oPagePtr in oTopPageList)
                {
                    PDFDictionary oTopPage = (TransformMethod.GetObject(pTopObjDict, oPagePtr) as PDFDictionary);
                    if (oTopPage != null)
                    {
                        PDFObject oTopAnnots = oTopPage["Annots"];
                        if (oTopAnnots is PDFXRefPtr)
                        {
                            oTopPtrBasedObjDict[oTopAnnots as PDFXRefPtr] = null;
                        }

                        // A top page with no certified counterpart fails the check, so the
                        // result is Invalid.
                        if (Page.CheckCertification(oTopPage, TransformMethod.GetObject(pCertObjDict, oTopPage.PDFXRefPtr) as PDFDictionary))
                        {
                            oTopPtrBasedObjDict[oPagePtr] = null;
                        }
                        else
                        {
                            return MDPValidationResults.Invalid;
                        }

                        PDFArray oTopAnnotsArray = TransformMethod.GetObject(pTopObjDict, oTopAnnots) as PDFArray;
                        if (oTopAnnotsArray != null)
                        {
                            foreach (PDFObject oTopAnnot in oTopAnnotsArray)
                            {
                                // Widget annotations that are also form fields are skipped here,
                                // because the field loop already gathered them.
                                if (oTopAnnot is PDFXRefPtr && !oFieldPtrs.Contains(oTopAnnot as PDFXRefPtr))
                                {
                                    PDFObject.GetPtrBasedObjects(pTopXRefList, oStream, oTopAnnot,
                                        oTopPtrBasedObjDict, false, false, true);
                                }
                            }
                        }
                    }
                }

                foreach (PDFXRefPtr oPagePtr in oCertPageList)
                {
                    PDFDictionary oCertPage = (TransformMethod.GetObject(pCertObjDict, oPagePtr) as PDFDictionary);
                    if (oCertPage != null)
                    {
                        PDFObject oCertAnnots = oCertPage["Annots"];
                        if (oCertAnnots is PDFXRefPtr)
                        {
                            oCertPtrBasedObjDict[oCertAnnots as PDFXRefPtr] = null;
                        }

                        // The check is mirrored from the certified side, so pages and annotations
                        // present only before signing are also accounted for.
                        if (Page.CheckCertification(oCertPage, TransformMethod.GetObject(pTopObjDict, oCertPage.PDFXRefPtr) as PDFDictionary))
                        {
                            oCertPtrBasedObjDict[oPagePtr] = null;
                        }
                        else
                        {
                            return MDPValidationResults.Invalid;
                        }

                        PDFArray oCertAnnotsArray = TransformMethod.GetObject(pCertObjDict, oCertAnnots) as PDFArray;
                        if (oCertAnnotsArray != null)
                        {
                            foreach (PDFObject oCertAnnot in oCertAnnotsArray)
                            {
                                if (oCertAnnot is PDFXRefPtr && !oFieldPtrs.Contains(oCertAnnot as PDFXRefPtr))
                                {
                                    PDFObject.GetPtrBasedObjects(pCertXRefList, oStream, oCertAnnot,
                                        oCertPtrBasedObjDict, false, false, true);
                                }
                            }
                        }
                    }
                }
            }

            // Remove the objects checked from the diff dictionary
            foreach (PDFXRefPtr oPtr in oTopPtrBasedObjDict.Keys)
            {
                // Diff entries are removed by index only, so every generation of that object
                // number is treated as accounted for.
                pTopDiffDict.Remove(oPtr.Index);
            }
            foreach (PDFXRefPtr oPtr in oCertPtrBasedObjDict.Keys)
            {
                pCertDiffDict.Remove(oPtr.Index);
            }

            // Check that there are no differences remaining (where the objects are not pointed to)
            // Any differences here were not accounted for in the check
            if (pTopDiffDict.Count != 0 || pCertDiffDict.Count != 0)
            {
                return MDPValidationResults.Invalid;
            }

			return MDPValidationResults.Success;
        }


		#region INTERNAL METHODS

		/// <summary>
		/// Populate the internal members based on the requested digital signature type
		/// </summary>
		/// <param name="pDigitalSignatureType">The digital signature type that is being requested to be entered</param>
		protected void BuildData(DigitalSignatureType pDigitalSignatureType)
        {
            // Only the three certification types are accepted. Any other type throws
            // ArgumentException before the params dictionary is replaced.
            switch (pDigitalSignatureType)
            {
				case DigitalSignatureType.CertDocMDPNoChangesAllowed:
					m_iPermissionsGranted = 1;
					break;
				case DigitalSignatureType.CertDocMDPFillFormFields:
					m_iPermissionsGranted = 2;
					break;
				case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
					m_iPermissionsGranted = 3;
					break;
                default:
                    throw new System.ArgumentException("Invalid DigitalSignatureType");
            }

            // Builds the DocMDP TransformParams with Type, P and V. For example, the form-fill
            // type writes P 2.
            m_oTransformParamsDict = new PDFDictionary();
            m_oTransformParamsDict[KEY_DOCMDP_TYPE] = new PDFName("TransformParams");
            m_oTransformParamsDict.Add(KEY_DOCMDP_P, m_iPermissionsGranted);
            m_oTransformParamsDict[KEY_DOCMDP_V] = new PDFName("1.2");

        }

		#endregion
    }
}
