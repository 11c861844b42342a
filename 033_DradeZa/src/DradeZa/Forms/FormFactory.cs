/*
 * Chooses the form type for a document: an AcroForm is built and parsed first, and when it reports
 * IsXFAFFrom it is dropped for a StaticXFAForm over the same document.
 */
using System;
using DradeZa.PDFTypes;

namespace DradeZa.Forms
{
	internal static class FormFactory
	{		
		internal static AcroForm ParseAcroForm(Document pDoc)
		{
			AcroForm pForm = null;
			if (pDoc == null)
			{
				throw new ArgumentNullException("pDoc");
			}

			pForm = new AcroForm(pDoc);
			if (pForm == null)
			{
				return null;
			}
		
			pForm.Parse();
			if (pForm.IsXFAFFrom)
			{
				pForm = new XFA.StaticXFA.StaticXFAForm(pDoc);
				pForm.Parse();
			}
			return pForm;				
		}

		internal static AcroForm ParseAcroForm(Document pDoc, PDFDictionary pDic)
		{
			if (pDoc == null)
			{
				throw new ArgumentNullException("pDoc");
			}
			if (pDic == null)
			{
				throw new ArgumentNullException("pDic");
			}
			AcroForm pForm = new AcroForm(pDoc, pDic);

			// Unlike the other overload, neither form is parsed here, before or after the check.
			if (pForm.IsXFAFFrom)
			{
				pForm = new XFA.StaticXFA.StaticXFAForm(pDoc, pDic);				
			}
			return pForm;
		}
	}
}
