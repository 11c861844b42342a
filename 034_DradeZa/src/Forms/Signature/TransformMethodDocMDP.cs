using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Streams;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Document modification detection (§8.7.2 in PDF 32000-1:2008)
    /// Pdf.TransformParams -> Dictionary
    /// </summary>
    internal class TransformMethodDocMDP : TransformMethod
    {
        private const string KEY_DOCMDP_TYPE = "Type";
        private const string KEY_DOCMDP_P = "P";
        private const string KEY_DOCMDP_V = "V";

        #region Private Data
        private int m_iPermissionsGranted;
        #endregion Private Data

        /// <summary>
        /// Parse constructor.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pTransformParams">The transform parameters.</param>
        internal TransformMethodDocMDP(Document pDoc, PDFDictionary pTransformParams) :
            base(pDoc, pTransformParams) { }

        /// <summary>
        /// Build constructor.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pDigitalSignatureType">Type of the digital signature.</param>
        internal TransformMethodDocMDP(Document pDoc, DigitalSignatureType pDigitalSignatureType) :
            base(pDoc)
        {
            BuildData(pDigitalSignatureType);
        }

        /// <summary>
        /// Gets the signature type.
        /// </summary>
        /// <value>The signature type.</value>
        internal override DigitalSignatureType DigitalSignatureType
        {
            get
            {
                switch (m_iPermissionsGranted)
                {
                    case 1:
                        return DigitalSignatureType.CertifyNoChanges;
                    case 2:
                        return DigitalSignatureType.CertifyFormAdd;
                    case 3:
                        return DigitalSignatureType.CertifyPageAdd;
                    default:
                        return DigitalSignatureType.ApprovalNoCertification;
                }
            }
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <remarks>
        /// Only called in the parse constructor.
        /// </remarks>
        protected override void ParseData()
        {
            // Defaults
            m_iPermissionsGranted = 2;

            if (m_oTransformParamsDict != null)
            {
                PDFNumber pNumber = m_oTransformParamsDict[KEY_DOCMDP_P] as PDFNumber;
                if (pNumber != null)
                {
                    m_iPermissionsGranted = pNumber.ValueInt;
                }
            }

        } // ParseData

        /// <summary>
        /// Builds the data.
        /// </summary>
        /// <remarks>Only called in the build constructor.</remarks>
        /// <param name="pDigitalSignatureType">Type of the digital signature.</param>
        protected void BuildData(DigitalSignatureType pDigitalSignatureType)
        {
            switch (pDigitalSignatureType)
            {
                case DigitalSignatureType.CertifyNoChanges:
                    m_iPermissionsGranted = 1;
                    break;
                case DigitalSignatureType.CertifyFormAdd:
                    m_iPermissionsGranted = 2;
                    break;
                case DigitalSignatureType.CertifyPageAdd:
                    m_iPermissionsGranted = 3;
                    break;
                default:
                    throw new ArgumentException("Invalid DigitalSignatureType");
            }

            m_oTransformParamsDict = new PDFDictionary();
            m_oTransformParamsDict[KEY_DOCMDP_TYPE] = new PDFName("TransformParams", false);
            m_oTransformParamsDict.Add(KEY_DOCMDP_P, m_iPermissionsGranted);
            m_oTransformParamsDict[KEY_DOCMDP_V] = new PDFName("1.2", false);
        } // BuildData

        /// <summary>
        /// Validates the digest.
        /// </summary>
        /// <param name="pDigitalSignatureReference">The digital signature reference.</param>
        /// <returns>
        /// Results of the validation against this transform method.
        /// </returns>
        internal override TransformMethod.MDPValidationResults ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
        {
            try
            {
                m_oDoc.EnterReadLock();
                pDigitalSignatureReference.BuildPDFXRefDictionaries(out XRefList pTopXRefList, out XRefList pCertXRefList, out Dictionary<PDFXRefPtr, PDFObject> pTopObjDict, out Dictionary<PDFXRefPtr, PDFObject> pCertObjDict);

                BuildDiffDictionaries(pTopObjDict, pCertObjDict, out Dictionary<int, PDFXRefDiffState> pTopDiffDict, out Dictionary<int, PDFXRefDiffState> pCertDiffDict);

                switch (m_iPermissionsGranted)
                {
                    case 2:
                    case 3:
                        return CheckFormFieldPointers(pDigitalSignatureReference, pTopXRefList, pCertXRefList, pTopObjDict, pCertObjDict, pTopDiffDict, pCertDiffDict);
                    default:
                        return ((pTopDiffDict.Count == 0) && (pCertDiffDict.Count == 0)) ? MDPValidationResults.Success : MDPValidationResults.Invalid;
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_oDoc.ExitReadLock();
            }

            return MDPValidationResults.Invalid;
        }

        private MDPValidationResults CheckFormFieldPointers(DigestSignatureReference pDigitalSignatureReference, XRefList pTopXRefList, XRefList pCertXRefList, Dictionary<PDFXRefPtr, PDFObject> pTopObjDict, Dictionary<PDFXRefPtr, PDFObject> pCertObjDict, Dictionary<int, PDFXRefDiffState> pTopDiffDict, Dictionary<int, PDFXRefDiffState> pCertDiffDict)
        {

            Trailer pTopTrailer = m_oDoc.Trailer;
            // The certification trailer is essentially a sub trailer of the document that will contain all pointers up to the byte range of the certification
            Trailer pCertTrailer = m_oDoc.Trailer.GetSubTrailer(pDigitalSignatureReference.EOFPosition);

            PDFDictionary pTopRoot = m_oDoc.Trailer.Information;
            PDFDictionary pCertRoot = pCertTrailer.Information;

            if (pTopRoot != null)
            {
                pTopDiffDict.Remove(pTopTrailer.Information.PDFXRefPtr.Index);
            }

            if (pCertRoot != null)
            {
                pCertDiffDict.Remove(pCertTrailer.Information.PDFXRefPtr.Index);
            }

            Dictionary<PDFXRefPtr, PDFObject> pTopObjList = new Dictionary<PDFXRefPtr, PDFObject>();
            Dictionary<PDFXRefPtr, PDFObject> pCertObjList = new Dictionary<PDFXRefPtr, PDFObject>();

            PDFDictionary pCertTrailRoot = GetObject(pCertObjDict, pCertTrailer.Root) as PDFDictionary;
            PDFDictionary pTopTrailRoot = GetObject(pTopObjDict, pTopTrailer.Root) as PDFDictionary;

            // Because we're using a sub trailer, we don't have to worry about the stream position not being correct.
            System.IO.Stream pTopStream = m_oDoc.Stream;

            if (DocCatalog.CheckCertification(pTopTrailRoot, pCertTrailRoot))
            {
                pCertObjList.Add(pCertTrailer.Root, null);
                pTopObjList.Add(pTopTrailer.Root, null);

                // After a signature was added we usually get a newer metadata and an additional DSS[signature] reference
                PDFXRefPtr pCertMetadata = pCertTrailRoot["Metadata"] as PDFXRefPtr;
                PDFXRefPtr pTopMetadata = pTopTrailRoot["Metadata"] as PDFXRefPtr;
                if (pCertMetadata != null)
                {
                    pCertObjList.Add(pCertMetadata, null);
                }
                if (pTopMetadata != null)
                {
                    pTopObjList.Add(pTopMetadata, null);
                }

                PDFXRefPtr pCertDSS = pCertTrailRoot["DSS"] as PDFXRefPtr;
                PDFXRefPtr pTopDSS = pTopTrailRoot["DSS"] as PDFXRefPtr;
                if (pCertDSS != null)
                {
                    PDFObject.GetPtrBasedObjects(pCertXRefList, pTopStream, pCertDSS, pCertObjList, false, false, true, null);
                }
                if (pTopDSS != null)
                {
                    PDFObject.GetPtrBasedObjects(pTopXRefList, pTopStream, pTopDSS, pTopObjList, false, false, true, null);
                }
            }
            else
            {
                return MDPValidationResults.Invalid;
            }

            PDFDictionary pCertAcroForm = GetObject(pCertObjDict, pCertTrailRoot["AcroForm"]) as PDFDictionary;
            PDFDictionary pTopAcroForm = GetObject(pTopObjDict, pTopTrailRoot["AcroForm"]) as PDFDictionary;

            if ((pCertAcroForm != null) && (pTopAcroForm != null))
            {
                HashSet<string> hsNoChangeList = new HashSet<string> { "DA", "DR" };

                PDFDictionary pDiff = pTopAcroForm.Diff(pCertAcroForm);
                if (pDiff.Count > 0)
                {
                    foreach (string sKey in pDiff.GetKeys())
                    {
                        if (!(hsNoChangeList.Contains(sKey)))
                        {
                            return MDPValidationResults.Invalid;
                        }
                    }
                }

                foreach (string sKey in hsNoChangeList)
                {
                    PDFObject pTopAcroConfigObj = pTopAcroForm[sKey];
                    if (pTopAcroConfigObj != null)
                    {
                        PDFObject.GetPtrBasedObjects(pTopXRefList, pTopStream, pTopAcroConfigObj, pTopObjList, false, false, true, null);
                        PDFObject pCertAcroConfigObj = pCertAcroForm[sKey];
                        if (pCertAcroConfigObj != null)
                        {
                            PDFObject.GetPtrBasedObjects(pCertXRefList, pTopStream, pCertAcroConfigObj, pCertObjList, false, false, true, null);
                        }
                        if (!(pTopAcroConfigObj is PDFXRefPtr))
                        {
                            pTopObjList[pTopAcroForm.PDFXRefPtrRoot] = null;
                            pCertObjList[pCertAcroForm.PDFXRefPtrRoot] = null;
                        }
                    }
                }
            }

            List<PDFXRefPtr> pFormFieldNames = new List<PDFXRefPtr>();
            foreach (AcroFormField pFormField in m_oDoc.DocCatalog.AcroForm)
            {
                PDFDictionary pTopField = pFormField.Dict;
                PDFDictionary pCertField = GetObject(pCertObjDict, pTopField.PDFXRefPtr) as PDFDictionary;
                if (AcroFormField.CheckCertification(pTopField, pCertField, false))
                {
                    PDFObject.GetPtrBasedObjects(pTopXRefList, pTopStream, pTopField.PDFXRefPtr, pTopObjList, false, false, true, null);
                    PDFObject.GetPtrBasedObjects(pCertXRefList, pTopStream, pCertField.PDFXRefPtr, pCertObjList, false, false, true, null);

                    if (pTopField.PDFXRefPtr != null)
                    {
                        pFormFieldNames.Add(pTopField.PDFXRefPtr);
                    }
                }
                else
                {
                    return MDPValidationResults.Invalid;
                }
            }

            // If we're allowing page add, or annotation, and form fillin, we need to verify that the page dicts didn't change.  We already know that the number of pages
            // didn't change since the number of XRefs etc all match.  However, the same isn't true for the Annots array.  That array could have been updated to include the
            // newly signature field.  We need to compare that array an verify that we are only looking at the added object and not any of the objects that were already there.
            if (m_iPermissionsGranted > 2)
            {
                List<PDFXRefPtr> pTopPages = BuildPageList(pTopTrailRoot["Pages"] as PDFXRefPtr, pTopObjDict);
                List<PDFXRefPtr> pCertPages = BuildPageList(pCertTrailRoot["Pages"] as PDFXRefPtr, pCertObjDict);

                foreach (PDFXRefPtr pTopPageRef in pTopPages)
                {
                    // Removed because it matched
                    PDFDictionary pTopPage = GetObject(pTopObjDict, pTopPageRef) as PDFDictionary;
                    if (pTopPage != null)
                    {
                        PDFObject pTopAnnots = pTopPage["Annots"];
                        // We need to remove the Annotation reference because adding the signature from another field entirely will match the annotation list.
                        if (pTopAnnots is PDFXRefPtr)
                        {
                            pTopObjList[pTopAnnots as PDFXRefPtr] = null;
                        }

                        if (Page.CheckCertification(pTopPage, GetObject(pCertObjDict, pTopPage.PDFXRefPtr) as PDFDictionary))
                        {
                            pTopObjList[pTopPageRef] = null;
                        }
                        else
                        {
                            return MDPValidationResults.Invalid;
                        }

                        // but we still need to get the annotation portion
                        PDFArray pAnnots = GetObject(pTopObjDict, pTopAnnots) as PDFArray;
                        if (pAnnots != null)
                        {
                            foreach (PDFObject pObj in pAnnots)
                            {
                                if ((pObj is PDFXRefPtr) && !(pFormFieldNames.Contains(pObj as PDFXRefPtr)))
                                {
                                    PDFObject.GetPtrBasedObjects(pTopXRefList, pTopStream, pObj, pTopObjList, false, false, true, null);
                                }
                            }
                        }
                    }
                }
                foreach (PDFXRefPtr pCertPageRef in pCertPages)
                {
                    // Removed because it matched
                    PDFDictionary pCertPage = GetObject(pCertObjDict, pCertPageRef) as PDFDictionary;
                    if (pCertPage != null)
                    {
                        PDFObject pCertAnnots = pCertPage["Annots"];
                        // We need to remove the Annotation reference because adding the signature from another field entirely will match the annotation list.
                        if (pCertAnnots is PDFXRefPtr)
                        {
                            pCertObjList[pCertAnnots as PDFXRefPtr] = null;
                        }
                        if (Page.CheckCertification(pCertPage, GetObject(pTopObjDict, pCertPage.PDFXRefPtr) as PDFDictionary))
                        {
                            pCertObjList[pCertPageRef] = null;
                        }
                        else
                        {
                            return MDPValidationResults.Invalid;
                        }

                        // but we still need to get the annotation portion
                        PDFArray pAnnots = GetObject(pCertObjDict, pCertAnnots) as PDFArray;
                        if (pAnnots != null)
                        {
                            foreach (PDFObject pObj in pAnnots)
                            {
                                if ((pObj is PDFXRefPtr) && !(pFormFieldNames.Contains(pObj as PDFXRefPtr)))
                                {
                                    PDFObject.GetPtrBasedObjects(pCertXRefList, pTopStream, pObj, pCertObjList, false, false, true, null);
                                }
                            }
                        }
                    }
                }
            }

            foreach (PDFXRefPtr pPtr in pTopObjList.Keys)
            {
                pTopDiffDict.Remove(pPtr.Index);
            }

            foreach (PDFXRefPtr pPtr in pCertObjList.Keys)
            {
                pCertDiffDict.Remove(pPtr.Index);
            }

            if ((pTopDiffDict.Count != 0) || (pCertDiffDict.Count != 0))
            {
                return MDPValidationResults.Invalid;
            }

            return MDPValidationResults.Success;
        }
    }
}
