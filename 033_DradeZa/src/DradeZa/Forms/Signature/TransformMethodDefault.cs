using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Forms.Signature
{
	internal class TransformMethodDefault : TransformMethod
	{
		internal TransformMethodDefault(Document pDoc) : base(pDoc) { }
		protected override void ParseData() { }

		/// <summary>
		/// Test the Cert Page for identical to the Top Page
		///  - Objects exclusively within the Document Catalog, Info Dictionary, page content,page thumbnails,
		///		collections, or page actions for pages in the document (including associated values that are page annotations)
		///		are ignored.
		///	 - If Pages contain annotations, they may be added or changed without invalidating the document but only if the
		///		annotations do not export form data that affects the document
		///  - Page annotations may also be changed but:
		///		Annotations on that page referenced by the Annot array entry in the page dictionary and any pages
		///		referenced by page annotations (including their action targets and AdditionalActions values), may be
		///		ignored if the AcroForm field/fields in the permitted list do not inherit or reference them.
		/// </summary>
		/// <param name="pDigitalSignatureReference"></param>
		/// <returns></returns>
		internal override bool ValidateDigest(DigestSignatureReference pDigitalSignatureReference)
		{
			try
			{
				XRefList oTopXRefList, oCertXRefList;
				Dictionary<PDFXRefPtr, PDFObject> oTopObjDict, oCertObjDict;

				//try get xrefs, will exit out if problems
				pDigitalSignatureReference.GetXRefs(out oTopXRefList, out oCertXRefList, out oTopObjDict, out oCertObjDict);

				Dictionary<int, PDFXRefDiffState> oTopDiffDict, oCertDiffDict;

				//Build our diff lists of new or edited objects
				BuildDiffDictionaries(oTopObjDict, oCertObjDict, out oTopDiffDict, out oCertDiffDict);

				//Validate digest
				return ValidateDigest(pDigitalSignatureReference, oTopXRefList, oCertXRefList, oTopObjDict, oCertObjDict, oTopDiffDict, oCertDiffDict);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}

			return false;
		}

		private bool ValidateDigest(
			DigestSignatureReference pDigestSignatureReference,
			XRefList pTopXRefList, XRefList pCertXRefList,
			Dictionary<PDFXRefPtr, PDFObject> pTopObjDict,
			Dictionary<PDFXRefPtr, PDFObject> pCertObjDict,
			Dictionary<int, PDFXRefDiffState> pTopDiffDict,
			Dictionary<int, PDFXRefDiffState> pCertDiffDict
			)
		{
			//Get Catalogs from both docs
			Trailer oTopTrailer = m_oDoc.Trailer;
			// The cert side is the trailer in force at the signed revision's xref position.
			Trailer oCertTrailer = m_oDoc.Trailer.GetPrevious(pDigestSignatureReference.GetXRefPosition());

			//remove changes to the info / metadata because we don't care about this
			if (oTopTrailer.Information != null)
				pTopDiffDict.Remove(oTopTrailer.Information.ObjPtr.Index);
			if (oCertTrailer.Information != null)
				pCertDiffDict.Remove(oCertTrailer.Information.ObjPtr.Index);

			// Despite the name, these collect objects whose changes are permitted; their numbers
			// are removed from the diff maps at the end.
			Dictionary<PDFXRefPtr, PDFObject> oUnauthroizedTop = new Dictionary<PDFXRefPtr, PDFObject>();
			Dictionary<PDFXRefPtr, PDFObject> oUnauthroizedCert = new Dictionary<PDFXRefPtr, PDFObject>();

			PDFDictionary oPDFCertRootXRefPtr = GetObject(pCertObjDict, oCertTrailer.Root) as PDFDictionary;
			PDFDictionary oPDFTopRootXRefPtr = GetObject(pTopObjDict, oTopTrailer.Root) as PDFDictionary;

			// A catalog that fails validation rejects the whole document.
			if (DocCatalog.ValidateCatalogs(oPDFTopRootXRefPtr, oPDFCertRootXRefPtr))
			{
				//allow changes to the Root catalog object
				oUnauthroizedCert.Add(oCertTrailer.Root, null);
				oUnauthroizedTop.Add(oTopTrailer.Root, null);

				//Allow change in the Metadata, remove from diff list
				PDFXRefPtr oCertMetadata = oPDFCertRootXRefPtr["Metadata"] as PDFXRefPtr;
				PDFXRefPtr oTopMetadata = oPDFTopRootXRefPtr["Metadata"] as PDFXRefPtr;

				// Only indirect Metadata entries can be exempted, since direct ones live inside
				// the catalog.
				if (oCertMetadata != null)
					oUnauthroizedCert.Add(oCertMetadata, null);

				if (oTopMetadata != null)
					oUnauthroizedTop.Add(oTopMetadata, null);
			}
			else
				return false;

			Stream oXRefStream = m_oDoc.GetXRefStrm();

			//AcroForm Validation
			PDFDictionary oPDFAcroFormCert = GetObject(pCertObjDict, oPDFCertRootXRefPtr["AcroForm"]) as PDFDictionary;
			PDFDictionary oPDFAcroFormTop = GetObject(pTopObjDict, oPDFTopRootXRefPtr["AcroForm"]) as PDFDictionary;

			List<PDFXRefPtr> oFieldPtrs = new List<PDFXRefPtr>();

			if (oPDFAcroFormCert != null && oPDFAcroFormTop != null)
			{
				// Only these AcroForm keys may differ; any other key from the earlier revision
				// means an unapproved change.
				HashSet<String> oAuthorizedKeys = new HashSet<string>() { "DA", "DR", "Fields" };

				var oPrevKeys = oPDFAcroFormTop.GetOnlyPrevKeys(oPDFAcroFormCert);

				//validate AcroForm additions
				if (oPrevKeys.Count() > 0)
				{
					foreach (var oKey in oPrevKeys.GetKeys())
					{
						if (!oAuthorizedKeys.Contains(oKey))
							return false;
					}
				}

				//See if field list edited or just appended to
				PDFArray oTopFields = oPDFAcroFormTop["Fields"] as PDFArray;
				PDFArray oCertFields = oPDFAcroFormCert["Fields"] as PDFArray;

				// Without both Fields arrays the field comparison cannot be made, so the check
				// fails.
				if (oTopFields == null || oCertFields == null)
					return false;

				// Collects fields present in the top file but absent from the cert file; these are
				// the added fields.
				for (int i = 0; i < oTopFields.Length; i++)
				{
					PDFXRefPtr oPtr = oTopFields[i] as PDFXRefPtr;

					if (oPtr != null)
					{
						bool bFound = false;

						for (int j = 0; j < oCertFields.Length; j++)
						{
							if (oCertFields[j].CompareData(oPtr))
								bFound = true;
						}

						if (!bFound)
							oFieldPtrs.Add(oPtr);
					}
				}

				// Every signed field must still be listed in the top file.
				for (int i = 0; i < oCertFields.Length; i++)
				{
					PDFXRefPtr oPtr = oCertFields[i] as PDFXRefPtr;

					if (oPtr != null)
					{
						bool bFound = false;

						for (int j = 0; j < oTopFields.Length; j++)
						{
							if (oTopFields[j].CompareData(oPtr))
								bFound = true;
						}

						if (!bFound)
						{
							//We cannot remove fields
							return false;
						}
					}
				}

				foreach (PDFXRefPtr oFieldPtr in oFieldPtrs)
				{
					PDFDictionary oPDFFieldDict = GetObject(pTopObjDict, oFieldPtr) as PDFDictionary;

					//new field must be a valid form field in accordance with  Chapter 8.7
					if (!AcroFormField.ValidateField(oPDFFieldDict))
						return false;
				}

				//collect the objects referenced by the authorized AcroForm keys
				foreach (string oKey in oAuthorizedKeys)
				{
					PDFObject oTopPDFObj = oPDFAcroFormTop[oKey];

					if (oTopPDFObj != null)
					{
						PDFObject.GetAllIndirectObjectRef(pTopXRefList, oXRefStream, oTopPDFObj, oUnauthroizedTop, false, false, true, null);

						PDFObject oCertPDFObj = oPDFAcroFormCert[oKey];

						if (oCertPDFObj != null)
							PDFObject.GetAllIndirectObjectRef(pCertXRefList, oXRefStream, oCertPDFObj, oUnauthroizedCert, false, false, true, null);

						// A direct value sits inside the AcroForm dictionary, so that dictionary
						// itself is exempted on both sides.
						if (!(oTopPDFObj is PDFXRefPtr))
						{
							oUnauthroizedTop[oPDFAcroFormTop.ObjPtr] = null;
							oUnauthroizedCert[oPDFAcroFormCert.ObjPtr] = null;
						}
					}
				}
			}

			//Check fields in the root
			foreach (AcroFormField oField in m_oDoc.DocCatalog.AcroForm)
			{
				//Can't use method above because this is fields rather than dictionaries and terminal fields have a differenct set of rules
				PDFDictionary oPDFFieldDictTop = oField.GetPDFDict();
				// Null means the field did not exist when signed.
				PDFDictionary oPDFFieldDictCert = GetObject(pCertObjDict, oPDFFieldDictTop.ObjPtr) as PDFDictionary;

				// Fields that fail ValidateField are passed over here; their changes stay in the
				// diff maps and fail the final count.
				if (AcroFormField.ValidateField(oPDFFieldDictTop))
				{
					if (oPDFFieldDictCert == null)
					{
						//added an unauthorized form field in the top
						//This is okay as long as we didnt modify a widget on a page, test later with OR
						PDFObject.GetAllIndirectObjectRef(pTopXRefList, oXRefStream, oPDFFieldDictTop.ObjPtr, oUnauthroizedTop, false, false, true, null);
					}
					else if (AcroFormField.ValidateField(oPDFFieldDictTop, oPDFFieldDictCert))
					{
						//allow the change
						PDFObject.GetAllIndirectObjectRef(pTopXRefList, oXRefStream, oPDFFieldDictTop.ObjPtr, oUnauthroizedTop, false, false, true, null);
						PDFObject.GetAllIndirectObjectRef(pCertXRefList, oXRefStream, oPDFFieldDictCert.ObjPtr, oUnauthroizedCert, false, false, true, null);
					}
					else
						return false; //edits to the field are not authorized
				}
			}

			// Page checks run only when fields were added, since new widgets reach the pages
			// through Annots.
			if (oFieldPtrs.Count > 0)
			{
				List<PDFXRefPtr> oTopPages = BuildPageList(oPDFTopRootXRefPtr["Pages"] as PDFXRefPtr, pTopObjDict);
				List<PDFXRefPtr> oCertPages = BuildPageList(oPDFCertRootXRefPtr["Pages"] as PDFXRefPtr, pCertObjDict);

				//Check OR rules
				foreach (PDFXRefPtr oPagePtr in oTopPages)
				{
					// An indirect Annots array may change freely, but the page dictionary itself
					// must pass ValidatePage.
					PDFDictionary oTopPage = GetObject(pTopObjDict, oPagePtr) as PDFDictionary;

					if (oTopPage != null)
					{
						PDFObject oTopAnnots = oTopPage["Annots"];

						if (oTopAnnots is PDFXRefPtr)
						{
							oUnauthroizedTop[oTopAnnots as PDFXRefPtr] = null;
						}

						// The indexer assumes the page exists in the cert file; a page added after
						// signing throws and the check fails.
						if (Page.ValidatePage(oTopPage, pCertObjDict[oTopPage.ObjPtr] as PDFDictionary))
						{
							oUnauthroizedTop[oPagePtr] = null;
						}
						else
						{
							return false;
						}
					}
				}

				foreach (PDFXRefPtr oPagePtr in oCertPages)
				{
					PDFDictionary oCertPage = GetObject(pCertObjDict, oPagePtr) as PDFDictionary;

					if (oCertPage != null)
					{
						PDFObject oCertAnnots = oCertPage["Annots"];

						if (oCertAnnots is PDFXRefPtr)
						{
							oUnauthroizedCert[oCertAnnots as PDFXRefPtr] = null;
						}

						// Likewise a page deleted after signing throws here.
						if (Page.ValidatePage(oCertPage, pTopObjDict[oCertPage.ObjPtr] as PDFDictionary))
						{
							oUnauthroizedCert[oPagePtr] = null;
						}
						else
						{
							return false;
						}
					}
				}
			}

			// Removal happens last so every allowed object from all rules above is cleared
			// together.
			foreach (PDFXRefPtr oUnauKey in oUnauthroizedTop.Keys)
			{
				pTopDiffDict.Remove(oUnauKey.Index);
			}

			foreach (PDFXRefPtr oUnauKey in oUnauthroizedCert.Keys)
			{
				pCertDiffDict.Remove(oUnauKey.Index);
			}

			//if we have no remaining edits it is authorized
			if (pTopDiffDict.Count == 0 && pCertDiffDict.Count == 0)
				return true;

			return false;
		}
	}
}
