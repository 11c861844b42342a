/*
 * Reads a crypt filter dictionary into three typed values: the encryption method (CFM), the
 * authentication event and the key length. The constructor stores the document and dictionary and
 * parses them at once. Each entry is resolved through the document's cross-reference lookup before
 * its type is checked. Missing or unrecognised values fall back to defaults, and the read-only
 * properties return the parsed results without reading the dictionary again.
 */
using System;
using DradeZa.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Org.BouncyCastle.Crypto.Digests;

namespace DradeZa.Security
{
	internal class DocSecurityCryptFilter
	{		
		private const string KEY_TYPE = "Type";

		internal const string KEY_CFM = "CFM";
		private const string VAL_CFM_NONE = "None";
		private const string VAL_CFM_V2 = "V2";
		private const string VAL_CFM_AESV2 = "AESV2";
		private const string VAL_CFM_AESV3 = "AESV3";

		internal const string KEY_AUTHEVENT = "AuthEvent";
		internal const string VAL_AUTHEVENT_DOC_OPEN = "DocOpen";
		private const string VAL_AUTHEVENT_EF_OPEN = "EFOpen";

		private const string KEY_LENGTH = "Length";

		private Document m_oDoc;
		private PDFDictionary m_oDict;
		private EncryptionAlgorithmEnum m_eCFM;
		private AuthEventEnum m_eAuthEvent;
		private int m_iLength;


		/// <summary>
		/// Parsing happens here, so later changes to pDict are not reflected in the properties.
		/// </summary>
		internal DocSecurityCryptFilter(Document pDoc, PDFDictionary pDict)
		{
			m_oDoc = pDoc;
			m_oDict = pDict;

			Parse();
		}

		private void Parse()
		{
			// Resolving through GetXRefItem lets an indirect reference to a name work like a
			// direct name; any entry that is not a PDFName takes the else branch.
			PDFName pPDFName = m_oDoc.GetXRefItem(m_oDict[KEY_CFM]) as PDFName;
			
			if (pPDFName != null)
			{
				switch (pPDFName.Value)
				{
					case VAL_CFM_NONE: m_eCFM = EncryptionAlgorithmEnum.None; break;
					case VAL_CFM_V2: m_eCFM = EncryptionAlgorithmEnum.V2; break;
					case VAL_CFM_AESV2: m_eCFM = EncryptionAlgorithmEnum.AESV2; break;
					case VAL_CFM_AESV3: m_eCFM = EncryptionAlgorithmEnum.AESV3; break;
					// An unrecognised method name is treated the same as an absent one.
					default: m_eCFM = EncryptionAlgorithmEnum.None; break;
				}
			}
			else 
			{
				m_eCFM = EncryptionAlgorithmEnum.None;
			}


			pPDFName = m_oDoc.GetXRefItem(m_oDict[KEY_AUTHEVENT]) as PDFName;
			if (pPDFName != null)
			{
				// An unrecognised name assigns nothing, leaving the field at its default value,
				// DocOpen, the first enum member.
				switch (pPDFName.Value)
				{
					case VAL_AUTHEVENT_DOC_OPEN: m_eAuthEvent = AuthEventEnum.DocOpen; break;
					case VAL_AUTHEVENT_EF_OPEN: m_eAuthEvent = AuthEventEnum.EFOpen; break;
				}
			}
			else
			{
				m_eAuthEvent = AuthEventEnum.DocOpen;
			}


			PDFNumber pLength = m_oDoc.GetXRefItem(m_oDict[KEY_LENGTH]) as PDFNumber;
			if (pLength != null)
			{
				m_iLength = pLength.ValueInt;
			}
			else
			{
				// -1 marks a missing or non-numeric Length entry.
				m_iLength = -1;
			}

		}

		internal EncryptionAlgorithmEnum CFM
		{
			get { return m_eCFM; }
		}

		internal AuthEventEnum AuthEvent
		{
			get { return m_eAuthEvent; }
		}

		internal int Length
		{
			get { return m_iLength; }
		}



		internal enum AuthEventEnum
		{
			DocOpen,
			EFOpen,
		}
	}
}
