/*
 * Checks a certifying signature's permission level P by comparing the document's objects before
 * and after the signed revision. P is either read from an existing transform parameters dictionary
 * or chosen from a DigitalSignatureType, which also writes a new dictionary. ValidateDigest gets
 * the before and after object maps from the reference and builds a diff set for each. Level 1, or
 * any unrecognised value, passes only if both diff sets are empty. Levels 2 and 3 go to
 * ValidateAllowedChanges, which removes from the diff sets every object index covered by a
 * permitted change and passes only if nothing remains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Forms.Signature
{
	internal class TransformMethodDocMDP : TransformMethod
	{
		/// <summary>
		/// Permission level: 1, 2 and 3 map to the three certification types, and any other value
		/// reads as a plain DigitalSignature. It is set by ParseData or BuildData.
		/// </summary>
		private int m_nPermissions;

		internal override DigitalSignatureType DigitalSignatureType
		{
			get
			{
				// For example, P=2 yields CertDocMDPFillFormFields, while P=0 or P=4 falls through
				// to DigitalSignature.
				switch (m_nPermissions)
				{
				case 1:
					return DigitalSignatureType.CertDocMDPNoChangesAllowed;
				case 2:
					return DigitalSignatureType.CertDocMDPFillFormFields;
				case 3:
					return DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup;
				default:
					return DigitalSignatureType.DigitalSignature;
				}
			}
		}

		internal TransformMethodDocMDP(Document pDoc, PDFDictionary pTransformParams)
			: base(pDoc, pTransformParams)
		{
		}

		internal TransformMethodDocMDP(Document pDoc, DigitalSignatureType pDigitalSignatureType)
			: base(pDoc)
		{
			BuildData(pDigitalSignatureType);
		}

		protected override void ParseData()
		{
			// Level 2 is used when there is no parameters dictionary or no numeric P entry.
			m_nPermissions = 2;
			if (m_oTransformParamsDict != null)
			{
				// A P entry that is not a PDFNumber fails the as-cast and leaves the level at 2.
				PDFNumber pDFNumber = m_oTransformParamsDict["P"] as PDFNumber;
				if (pDFNumber != null)
				{
					m_nPermissions = pDFNumber.ValueInt;
				}
			}
		}

		protected void BuildData(DigitalSignatureType pDigitalSignatureType)
		{
			DigitalSignatureType digitalSignatureType = pDigitalSignatureType;
			// Only the three certification types are accepted. DigitalSignature or any other value
			// throws before m_oTransformParamsDict is replaced.
			switch (digitalSignatureType)
			{
			case DigitalSignatureType.CertDocMDPNoChangesAllowed:
				m_nPermissions = 1;
				break;
			case DigitalSignatureType.CertDocMDPFillFormFields:
				m_nPermissions = 2;
				break;
			case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
				m_nPermissions = 3;
				break;
			default:
				throw new ArgumentException("Invalid DigitalSignatureType");
			}
			m_oTransformParamsDict = new PDFDictionary();
			m_oTransformParamsDict["Type"] = new PDFName("TransformParams", isUnknown: false);
			m_oTransformParamsDict.Add("P", m_nPermissions);
			m_oTransformParamsDict["V"] = new PDFName("1.2", isUnknown: false);
		}

		internal override bool ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
		{
			try
			{
				pDigitalSignatureReference.ᐁ(out var pBaseXRefList, out var pRevisionList, out var before, out var after);
				BuildDiffDictionaries(before, after, out var pBeforeDiff, out var pAfterDiff);
				// Only levels 2 and 3 tolerate changes. Any other level requires both diff sets to
				// be empty.
				switch (m_nPermissions)
				{
				case 2:
				case 3:
					return ValidateAllowedChanges(pDigitalSignatureReference, pBaseXRefList, pRevisionList, before, after, pBeforeDiff, pAfterDiff);
				default:
					return pBeforeDiff.Count == 0 && pAfterDiff.Count == 0;
				}
			}
			catch (Exception ex)
			{
				// Any exception during the comparison, such as a page missing from a map's
				// indexer, is reported and counted as a failed validation instead of propagating.
				PDFUtil.Report.Err(ex);
				return false;
			}
		}

		/// <summary>
		/// dictionary (before) and dictionary2 (after) collect references whose changes are exempt,
		/// and only their keys are used. An early false return means a disallowed change was found.
		/// </summary>
		private bool ValidateAllowedChanges(DigestSignatureReference pReference, XRefList pBaseXRefList, XRefList pRevisionList, Dictionary<PDFXRefPtr, PDFObject> pBefore, Dictionary<PDFXRefPtr, PDFObject> pAfter, Dictionary<int, PDFXRefDiffState> pBeforeDiff, Dictionary<int, PDFXRefDiffState> pAfterDiff)
		{
			Trailer trailer = m_oDoc.ᐁ();
			Trailer trailer2 = m_oDoc.ᐁ().ᐁ(pReference.ᐁ());
			_ = m_oDoc.ᐁ().Information;
			// Each trailer's Information object index is removed from its diff set, so edits to it
			// never count.
			if (trailer.Information != null)
			{
				pBeforeDiff.Remove(trailer.Information.ᐂ().Index);
			}
			if (trailer2.Information != null)
			{
				pAfterDiff.Remove(trailer2.Information.ᐂ().Index);
			}
			Dictionary<PDFXRefPtr, PDFObject> dictionary = new Dictionary<PDFXRefPtr, PDFObject>();
			Dictionary<PDFXRefPtr, PDFObject> dictionary2 = new Dictionary<PDFXRefPtr, PDFObject>();
			PDFDictionary pDFDictionary = GetObject(pAfter, trailer2.ᐁ()) as PDFDictionary;
			PDFDictionary pDFDictionary2 = GetObject(pBefore, trailer.ᐁ()) as PDFDictionary;
			// If this check on the before and after catalogs returns false, the revision is
			// rejected. Otherwise both catalog references and any Metadata references are
			// exempted.
			if (DocCatalog.ᐁ(pDFDictionary2, pDFDictionary))
			{
				dictionary2.Add(trailer2.ᐁ(), null);
				dictionary.Add(trailer.ᐁ(), null);
				PDFXRefPtr pDFXRefPtr = pDFDictionary["Metadata"] as PDFXRefPtr;
				PDFXRefPtr pDFXRefPtr2 = pDFDictionary2["Metadata"] as PDFXRefPtr;
				if (pDFXRefPtr != null)
				{
					dictionary2.Add(pDFXRefPtr, null);
				}
				if (pDFXRefPtr2 != null)
				{
					dictionary.Add(pDFXRefPtr2, null);
				}
			}
			else
			{
				return false;
			}
			Stream stream = m_oDoc.ᐁ();
			PDFDictionary pDFDictionary3 = GetObject(pAfter, pDFDictionary["AcroForm"]) as PDFDictionary;
			PDFDictionary pDFDictionary4 = GetObject(pBefore, pDFDictionary2["AcroForm"]) as PDFDictionary;
			// The form checks run only when both revisions have an AcroForm dictionary.
			if (pDFDictionary3 != null && pDFDictionary4 != null)
			{
				// DA and DR are the only AcroForm entries allowed to differ, and any other changed
				// key rejects the revision.
				HashSet<string> hashSet = new HashSet<string>();
				hashSet.Add("DA");
				hashSet.Add("DR");
				HashSet<string> hashSet2 = hashSet;
				PDFDictionary changedEntries = pDFDictionary4.ᐁ(pDFDictionary3);
				if (changedEntries.ᐁ() > 0)
				{
					foreach (string item in changedEntries.GetKeys())
					{
						if (!hashSet2.Contains(item))
						{
							return false;
						}
					}
				}
				// Each DA or DR value present in the before form, and its after counterpart if
				// present, is passed with the matching exempt set.
				foreach (string item2 in hashSet2)
				{
					PDFObject pDFObject = pDFDictionary4[item2];
					if (pDFObject == null)
					{
						continue;
					}
					PDFObject.ᐁ(pBaseXRefList, stream, pDFObject, dictionary, detectModifiedXRefs: false, recurseIndirectReferencedXRefs: false, useSigFields: true);
					PDFObject pDFObject2 = pDFDictionary3[item2];
					if (pDFObject2 != null)
					{
						PDFObject.ᐁ(pRevisionList, stream, pDFObject2, dictionary2, detectModifiedXRefs: false, recurseIndirectReferencedXRefs: false, useSigFields: true);
					}
					// A direct value lives inside the AcroForm dictionary itself, so both AcroForm
					// dictionaries are exempted as well.
					if (!(pDFObject is PDFXRefPtr))
					{
						dictionary[pDFDictionary4.ᐂ()] = null;
						dictionary2[pDFDictionary3.ᐂ()] = null;
					}
				}
			}
			// list gathers the field references kept here, and annotations found in it are not
			// passed again in the page loops.
			List<PDFXRefPtr> list = new List<PDFXRefPtr>();
			foreach (AcroFormField item3 in m_oDoc.DocCatalog.AcroForm)
			{
				PDFDictionary pDFDictionary5 = item3.ᐁ();
				PDFDictionary pDFDictionary6 = GetObject(pAfter, pDFDictionary5.ᐂ()) as PDFDictionary;
				// A false result from the check on a field's before and after dictionaries rejects
				// the whole revision.
				if (AcroFormField.ᐁ(pDFDictionary5, pDFDictionary6))
				{
					PDFObject.ᐁ(pBaseXRefList, stream, pDFDictionary5.ᐂ(), dictionary, detectModifiedXRefs: false, recurseIndirectReferencedXRefs: false, useSigFields: true);
					PDFObject.ᐁ(pRevisionList, stream, pDFDictionary6.ᐂ(), dictionary2, detectModifiedXRefs: false, recurseIndirectReferencedXRefs: false, useSigFields: true);
					if (pDFDictionary5.ᐂ() != null)
					{
						list.Add(pDFDictionary5.ᐂ());
					}
				}
				else
				{
					return false;
				}
			}
			// Level 3 also allows annotation changes on pages.
			if (m_nPermissions == 3)
			{
				List<PDFXRefPtr> list2 = BuildPageList(pDFDictionary2["Pages"] as PDFXRefPtr, pBefore);
				List<PDFXRefPtr> list3 = BuildPageList(pDFDictionary["Pages"] as PDFXRefPtr, pAfter);
				foreach (PDFXRefPtr item4 in list2)
				{
					if (GetObject(pBefore, item4) is PDFDictionary pDFDictionary7)
					{
						PDFObject pDFObject3 = pDFDictionary7["Annots"];
						if (pDFObject3 is PDFXRefPtr)
						{
							dictionary[pDFObject3 as PDFXRefPtr] = null;
						}
						// The same page must exist in pAfter, or the indexer throws and
						// ValidateDigest returns false.
						if (!Page.ᐁ(pDFDictionary7, pAfter[pDFDictionary7.ᐂ()] as PDFDictionary))
						{
							return false;
						}
						dictionary[item4] = null;
						if (GetObject(pBefore, pDFObject3) is PDFArray pDFArray)
						{
							foreach (PDFObject item5 in pDFArray)
							{
								if (item5 is PDFXRefPtr && !list.Contains(item5 as PDFXRefPtr))
								{
									PDFObject.ᐁ(pBaseXRefList, stream, item5, dictionary, detectModifiedXRefs: false, recurseIndirectReferencedXRefs: false, useSigFields: true);
								}
							}
						}
					}
				}
				foreach (PDFXRefPtr item6 in list3)
				{
					if (!(GetObject(pAfter, item6) is PDFDictionary pDFDictionary8))
					{
						continue;
					}
					PDFObject pDFObject4 = pDFDictionary8["Annots"];
					if (pDFObject4 is PDFXRefPtr)
					{
						dictionary2[pDFObject4 as PDFXRefPtr] = null;
					}
					// The after pages are checked symmetrically against pBefore. A page that is
					// new in the revision makes the lookup throw.
					if (Page.ᐁ(pDFDictionary8, pBefore[pDFDictionary8.ᐂ()] as PDFDictionary))
					{
						dictionary2[item6] = null;
						if (!(GetObject(pAfter, pDFObject4) is PDFArray pDFArray2))
						{
							continue;
						}
						foreach (PDFObject item7 in pDFArray2)
						{
							if (item7 is PDFXRefPtr && !list.Contains(item7 as PDFXRefPtr))
							{
								PDFObject.ᐁ(pRevisionList, stream, item7, dictionary2, detectModifiedXRefs: false, recurseIndirectReferencedXRefs: false, useSigFields: true);
							}
						}
					}
					else
					{
						return false;
					}
				}
			}
			// Removal uses only the object index, so the generation number plays no part.
			foreach (PDFXRefPtr key in dictionary.Keys)
			{
				pBeforeDiff.Remove(key.Index);
			}
			foreach (PDFXRefPtr key2 in dictionary2.Keys)
			{
				pAfterDiff.Remove(key2.Index);
			}
			// The revision passes only if both diff sets are now empty.
			if (pBeforeDiff.Count == 0)
			{
				return pAfterDiff.Count == 0;
			}
			return false;
		}
	}
}
