using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Obj;

namespace DradeZa.Forms.Signature
{
	/// <summary>
	/// Base for signature transform methods; subclasses parse their TransformParams and decide
	/// whether the edits after signing are allowed.
	/// </summary>
	internal abstract class TransformMethod
	{
		/// <summary>
		/// PDF XRef state for a field in a PDF file
		/// </summary>
		public enum PDFXRefDiffState
		{
			/// <summary>
			/// Defines a new XRef in a PDF document
			/// </summary>
			Add,
			/// <summary>
			/// Defines a edited XRef in a PDF document
			/// </summary>
			Edit,
			/// <summary>
			/// Defines an XRef that was deleted in a PDF document
			/// </summary>
			Delete
		}
		protected abstract void ParseData();

		protected Document m_oDoc;
		protected PDFDictionary m_oTransformParamsDict = null;

		internal static TransformMethod GetNew(TransformMethodEnum pTransformMethodEnum, Document pDoc, PDFDictionary pTransformParams)
		{
			switch (pTransformMethodEnum)
			{
			case TransformMethodEnum.DocMDP:
				return new TransformMethodDocMDP(pDoc, pTransformParams);
			case TransformMethodEnum.UR:
				return new TransformMethodUR(pDoc, pTransformParams);
			case TransformMethodEnum.FieldMDP:
				return new TransformMethodFieldMDP(pDoc, pTransformParams);
			case TransformMethodEnum.Identity:
				return new TransformMethodIdentity(pDoc, pTransformParams);
			}
			// Unhandled transform kinds yield null, so callers must check.
			return null;
		}

		public TransformMethod(Document pDoc, PDFDictionary pTransformParams)
		{
			m_oDoc = pDoc;
			m_oTransformParamsDict = pTransformParams;

			// ParseData is virtual and runs here, before any derived constructor body, so
			// overrides see only the base fields set.
			ParseData();
		}

		/// <summary>
		/// This constructor does not call ParseData and leaves the params dictionary null.
		/// </summary>
		public TransformMethod(Document pDoc)
		{
			m_oDoc = pDoc;
			m_oTransformParamsDict = null;
		}

		internal PDFDictionary GetTransformParams()
		{
			return m_oTransformParamsDict;
		}

		/// <summary>
		/// The type of digital signature this Transform Method represents
		/// </summary>
		internal virtual DigitalSignatureType DigitalSignatureType
		{
			get
			{
				return DigitalSignatureType.DigitalSignature;
			}
		}

		internal abstract bool ValidateDigest(DigestSignatureReference pDigitalSignatureReference);

		/// <summary>
		/// Builds 2 dictionaries containing the list of PDFXRef objects that are different between the top and cert PDF files.
		/// PDFXRefDiffState stores the state of add, difference, or delete of objects between the 2 PDF files.
		/// </summary>
		/// <param name="pTopObjDict">The dictionary of PDFObjects in the top file.</param>
		/// <param name="pCertObjDict">The dictionary of PDFObjects in the cert file</param>
		/// <param name="pTopDiffDict">Indirect objtects new or different from the Certified file</param>
		/// <param name="pCertDiffDict">Indirect objects different or missing from the Top file</param>
		protected void BuildDiffDictionaries(
			Dictionary<PDFXRefPtr, PDFObject> pTopObjDict,
			Dictionary<PDFXRefPtr, PDFObject> pCertObjDict,
			out Dictionary<int, PDFXRefDiffState> pTopDiffDict,
			out Dictionary<int, PDFXRefDiffState> pCertDiffDict)
		{
			// Both maps are keyed by object number only, so the generation is not part of the key;
			// a second entry with the same number would throw on Add.
			pTopDiffDict = new Dictionary<int, PDFXRefDiffState>();
			pCertDiffDict = new Dictionary<int, PDFXRefDiffState>();

			//Find all edited or added in top file
			foreach (PDFXRefPtr oXRefPtr in pTopObjDict.Keys)
			{
				PDFObject oTopPDFObj = pTopObjDict[oXRefPtr];
				PDFObject oCertPDFObj = null;

				pCertObjDict.TryGetValue(oXRefPtr, out oCertPDFObj);

				if (oTopPDFObj == null && oCertPDFObj == null)
					continue;

				// A slot that is empty in the top file but present in the cert file is left for
				// the delete pass below.
				if (oTopPDFObj == null && oCertPDFObj != null)
					continue;

				if (oTopPDFObj != null && oCertPDFObj == null)
				{
					pTopDiffDict.Add(oXRefPtr.Index, PDFXRefDiffState.Add);
					continue;
				}

				//at this point we know both objects are not null
				if (!oTopPDFObj.CompareData(oCertPDFObj))
				{
					// An edit is recorded on both sides so each side's allowed objects can clear
					// it independently.
					pTopDiffDict.Add(oXRefPtr.Index, PDFXRefDiffState.Edit);
					pCertDiffDict.Add(oXRefPtr.Index, PDFXRefDiffState.Edit);
				}
			}

			//Last pass - deletes
			foreach (PDFXRefPtr oXRefPtr in pCertObjDict.Keys)
			{
				PDFObject oTopPDFObj = null;
				PDFObject oCertPDFObj = pCertObjDict[oXRefPtr];

				pTopObjDict.TryGetValue(oXRefPtr, out oTopPDFObj);

				// Only objects gone from the top file are recorded; objects equal on both sides
				// never appear.
				if (oTopPDFObj == null && oCertPDFObj != null)
				{
					pCertDiffDict.Add(oXRefPtr.Index, PDFXRefDiffState.Delete);
				}
			}
		}

		/// <summary>
		/// Attempts to get an object from this object dict  if the passed in object was an indirect reference
		/// </summary>
		/// <param name="pObjDict">The ObjDict that should contain the object</param>
		/// <param name="pPDFObj">The Indirect Reference</param>
		/// <returns>The dereferenced object from ObjDict, the original PDFObj if no indirect, or null of not found</returns>
		protected PDFObject GetObject(Dictionary<PDFXRefPtr, PDFObject> pObjDict, PDFObject pPDFObj)
		{
			if (pPDFObj is PDFXRefPtr)
			{
				PDFObject oDeRefObj = null;

				if (pObjDict != null)
					pObjDict.TryGetValue(pPDFObj as PDFXRefPtr, out oDeRefObj);

				// An unresolved reference gives null, not the pointer itself.
				return oDeRefObj;
			}
			else
				return pPDFObj;
		}

		/// <summary>
		/// Builds the list of Page objects from the Pages root node
		/// </summary>
		/// <param name="pPagesPtr"></param>
		/// <param name="pObjDict"></param>
		/// <returns></returns>
		protected List<PDFXRefPtr> BuildPageList(PDFXRefPtr pPagesPtr, Dictionary<PDFXRefPtr, PDFObject> pObjDict)
		{
			List<PDFXRefPtr> oRetList = new List<PDFXRefPtr>();
			// Walks the page tree depth first with an explicit stack; a loop in Kids would not
			// end.
			Stack<PDFObject> oPageReferences = new Stack<PDFObject>();

			oPageReferences.Push(pPagesPtr);

			while (oPageReferences.Count > 0)
			{
				//Since root node may be indirect, i will always be a PDFDictionary
				PDFDictionary oPDFDict = GetObject(pObjDict, oPageReferences.Pop()) as PDFDictionary;

				if (oPDFDict == null)
					continue;

				PDFName oNameType = GetObject(pObjDict, oPDFDict["Type"]) as PDFName;

				// A node without a Type name leaves oNameType null and throws here.
				switch (oNameType.Value)
				{
					case "Pages":
						PDFArray oKids = GetObject(pObjDict, oPDFDict["Kids"]) as PDFArray;

						if (oKids == null)
							continue;

						foreach (var oValue in oKids)
						{
							oPageReferences.Push(oValue);
						}
						break;

					case "Page":
						// Pages are recorded by their own object pointer, which is the key used in
						// the object dictionaries.
						oRetList.Add(oPDFDict.ObjPtr);
						break;
				}
			}

			return oRetList;
		}

	}
}
