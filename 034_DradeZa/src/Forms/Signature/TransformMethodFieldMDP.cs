/*
 * Checks whether the form fields of a signed PDF changed after signing, by comparing the current
 * revision with the revision the signature covers. ParseData reads the transform parameters into
 * an action (All, Include or Exclude), a list of full field names and a permission flag.
 * ValidateDigest then walks each form field and checks it against its signed copy. For the fields
 * the action selects, it also compares every object reachable from the field in both revisions.
 * The first mismatch or exception makes the result Invalid, and Success needs every selected field
 * to match; the document's read lock is held for the whole run.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// (PDF 1.5) Detection of a modification based upon listed form elements
    /// Pdf.TransformParams -> Dictionary
    /// </summary>
    internal class TransformMethodFieldMDP : TransformMethod
    {
        private const string KEY_DOCMDP_TYPE = "Type";
        private const string KEY_DOCMDP_ACTION = "Action";
        private const string KEY_DOCMDP_FIELDS = "Fields";
        private const string KEY_DOCMDP_V = "V";
        private const string KEY_DOCMDP_P = "P";

        /// <summary>
        /// Decides which fields the Fields list selects: All ignores the list, Include checks only
        /// the listed fields, and Exclude checks every field except them.
        /// </summary>
        private enum ActionType
        {
            All,
            Include,
            Exclude
        }

        #region Private Data
        /// <summary>
        /// Left at its default, All, when no parameters dictionary was parsed.
        /// </summary>
        private ActionType m_eActionType;
        /// <summary>
        /// Stays null when there is no parameters dictionary and stays empty under All; it is only
        /// searched under Include or Exclude.
        /// </summary>
        private List<string> m_oFieldNames;
        /// <summary>
        /// True only when the P entry is a number equal to 1; any other value or a missing entry
        /// leaves it false.
        /// </summary>
        public bool RestrictPermissions { get; private set; }
        #endregion Private Data

        /// <summary>
        /// Gets the signature type.
        /// </summary>
        /// <value>The signature type.</value>
        internal override DigitalSignatureType DigitalSignatureType
        {
            get
            {
                if (RestrictPermissions)
                {
                    return DigitalSignatureType.CertDocMDPNoChangesAllowed;
                }
                return DigitalSignatureType.DigitalSignature;
            }
        }

        /// <summary>
        /// Parse constructor.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pTransformParams">The transform parameters.</param>
        internal TransformMethodFieldMDP(Document pDoc, PDFDictionary pTransformParams) :
            base(pDoc, pTransformParams)
        {
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <remarks>
        /// Only called in the parse constructor.
        /// </remarks>
        protected override void ParseData()
        {
            if (m_oTransformParamsDict != null)
            {
                // Determine the action type
                m_eActionType = ActionType.All;
                // A missing or unrecognised Action name keeps All, so every field is checked.
                PDFName pName = m_oTransformParamsDict[KEY_DOCMDP_ACTION] as PDFName;
                if (pName != null)
                {
                    switch (pName.Value)
                    {
                        case "All":
                            m_eActionType = ActionType.All;
                            break;
                        case "Include":
                            m_eActionType = ActionType.Include;
                            break;
                        case "Exclude":
                            m_eActionType = ActionType.Exclude;
                            break;
                        default: break;
                    }
                }

                m_oFieldNames = new List<string>();
                if (m_eActionType != ActionType.All)
                {
                    // Only string entries are kept; ValidateDigest matches them against each
                    // field's full name with List.Contains, an exact, case-sensitive comparison.
                    PDFArray pArray = m_oTransformParamsDict[KEY_DOCMDP_FIELDS] as PDFArray;
                    if (pArray != null)
                    {
                        foreach (PDFObject pObj in pArray)
                        {
                            if (pObj is PDFString)
                            {
                                m_oFieldNames.Add((pObj as PDFString).Value);
                            }
                        }
                    }
                }

                PDFObject pPermissions = m_oTransformParamsDict[KEY_DOCMDP_P];
                if (pPermissions != null)
                {
                    PDFNumber pNumValue = pPermissions as PDFNumber;
                    if (pNumValue != null)
                    {
                        // For example, P = 2 gives false, so DigitalSignatureType reports
                        // DigitalSignature, while P = 1 gives CertDocMDPNoChangesAllowed.
                        RestrictPermissions = (pNumValue.ValueInt == 1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the data.
        /// </summary>
        /// <remarks>Only called in the build constructor.</remarks>
        protected void BuildData()
        {
        }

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
                // Top refers to the current document and Cert to the revision covered by the
                // signature; both object dictionaries are keyed by pointers, so a field pointer
                // can be looked up in either.
                pDigitalSignatureReference.BuildPDFXRefDictionaries(out XRefList pTopXRefList, out XRefList pCertXRefList, out Dictionary<PDFXRefPtr, PDFObject> pTopObjDict, out Dictionary<PDFXRefPtr, PDFObject> pCertObjDict);

                PDFXRefPtr pCatRef = m_oDoc.DocCatalog.Dict.PDFXRefPtr;
                foreach (AcroFormField pField in m_oDoc.DocCatalog.AcroForm)
                {
                    PDFXRefPtr pFieldRef = pField.Dict.PDFXRefPtr;

                    PDFDictionary pCurrentDict = pField.Dict;
                    // A field with no counterpart in the signed revision skips this check and goes
                    // straight to the action filter.
                    PDFDictionary pOtherDict = GetObject(pCertObjDict, pCurrentDict.PDFXRefPtr) as PDFDictionary;
                    if (pOtherDict != null)
                    {
                        // This check runs for every field, before the action filter, so a field
                        // the action excludes still makes the result Invalid when it fails here.
                        if (!AcroFormField.CheckCertification(pCurrentDict, pOtherDict, true))
                        {
                            return MDPValidationResults.Invalid;
                        }
                    }

                    switch (m_eActionType)
                    {
                        case ActionType.Exclude:
                            if (m_oFieldNames.Contains(pField.NameFull))
                                continue;
                            break;
                        case ActionType.Include:
                            if (!m_oFieldNames.Contains(pField.NameFull))
                                continue;
                            break;
                        case ActionType.All:
                        default:
                            break;
                    }

                    // Generate the list of all objects used in the signature field
                    Dictionary<PDFXRefPtr, PDFObject> pTopObjList = new Dictionary<PDFXRefPtr, PDFObject>();
                    // The catalog pointer is placed in the list before the walk and removed after
                    // it, so the catalog never appears in the compared set.
                    pTopObjList.Add(pCatRef, null);
                    PDFObject.GetPtrBasedObjects(pTopXRefList, m_oDoc.Stream, pFieldRef, pTopObjList, false, false, false, null);
                    pTopObjList.Remove(pCatRef);

                    Dictionary<PDFXRefPtr, PDFObject> pCertObjList = new Dictionary<PDFXRefPtr, PDFObject>();
                    pCertObjList.Add(pCatRef, null);
                    PDFObject.GetPtrBasedObjects(pCertXRefList, m_oDoc.Stream, pFieldRef, pCertObjList, false, false, false, null);
                    pCertObjList.Remove(pCatRef);

                    // Compare the differences
                    BuildDiffDictionaries(pTopObjList, pCertObjList, out Dictionary<int, PDFXRefDiffState> pTopList, out Dictionary<int, PDFXRefDiffState> pCertList);
                    // The field's own dictionary may differ between revisions; only differences in
                    // the objects it reaches are counted.
                    pTopList.Remove(pFieldRef.Index);
                    pCertList.Remove(pFieldRef.Index);

                    // Any entry left in either diff dictionary ends the loop with Invalid, without
                    // looking at later fields.
                    if ((pTopList.Count > 0) || (pCertList.Count > 0))
                    {
                        return MDPValidationResults.Invalid;
                    }
                } // foreach(AcroFormField pField in m_oDoc.DocCatalog.AcroForm)

                return MDPValidationResults.Success;
            }
            catch (Exception ex)
            {
                // An exception is reported and falls through to Invalid; the finally block
                // releases the read lock on every path, including the early returns inside the
                // loop.
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_oDoc.ExitReadLock();
            }
            return MDPValidationResults.Invalid;
        }
    }
}
