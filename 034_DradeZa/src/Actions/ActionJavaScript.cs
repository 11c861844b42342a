/*
 * Wraps a PDF action dictionary whose JS entry holds script text, and keeps a parsed
 * JavaScriptCode object in step with that entry. EditJavaScriptCode encodes the text as a PDF text
 * string and stores it either inline or in a Flate-compressed stream object, then reparses it.
 * Execute runs the parsed code against the event.
 */
using Mirilix.Core.Brand;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Actions;

public class ActionJavaScript : AAction
{
	private const string KEY_JS = "JS";

	/// <summary>
	/// Rebuilt by Parse from the JS entry, so the dictionary constructor and EditJavaScriptCode set
	/// it; an action made with the document-only constructor has no code until EditJavaScriptCode
	/// is called.
	/// </summary>
	private JavaScriptCode m_oCode;

	public JavaScriptCode Code => m_oCode;

	internal ActionJavaScript(Document pDoc, PDFDictionary pDict)
		: base(pDoc, pDict)
	{
		Parse();
	}

	internal ActionJavaScript(Document pDoc)
		: base(pDoc, "JavaScript")
	{
	}

	public void EditJavaScriptCode(string javaScriptCode)
	{
		EditJavaScriptCode(javaScriptCode, pForceString: false);
	}

	public void EditJavaScriptCode(string pJavaScriptCode, bool pForceString)
	{
		// A dictionary already in the document is marked as edited before it changes; a new one is
		// added only at the end, after its JS entry is filled.
		if (m_bAdded)
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtr);
		}
		PDFTextString pDFTextString = new PDFTextString(pJavaScriptCode);
		PDFString value = pDFTextString.Encode();
		PDFObject xRefItem = m_oDoc.GetXRefItem(m_oDict["JS"]);
		if (xRefItem == null)
		{
			// Only a new JS entry gets the length rule: a 40-character script with pForceString
			// false becomes a compressed stream, while a 10-character one is stored inline.
			if (pJavaScriptCode.Length > 32 && !pForceString)
			{
				PDFBlockStream compressedStream = new PDFBlockStream(PDFUtil.StrToByte(value.Value));
				PDFStream pDFStream = new PDFStream();
				pDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
				pDFStream.Compress(m_oDoc, compressedStream);
				PDFXRef pDFXRef = m_oDoc.Add(pDFStream);
				m_oDict["JS"] = pDFXRef.PDFXRefPtr;
			}
			else
			{
				m_oDict["JS"] = value;
			}
		}
		else if (xRefItem is PDFStream pDFStream2)
		{
			m_oDoc.Edit(pDFStream2.PDFXRefPtr);
			PDFBlockStream compressedStream2 = new PDFBlockStream(PDFUtil.StrToByte(value.Value));
			pDFStream2.Compress(m_oDoc, compressedStream2);
		}
		else
		{
			m_oDict["JS"] = value;
		}
		// Reparses after the write so that Code reflects the value just stored.
		Parse();
		if (!m_bAdded)
		{
			m_oDoc.Add(m_oDict);
			m_bAdded = true;
		}
	}

	private void Parse()
	{
		m_oCode = new JavaScriptCode(m_oDoc, m_oDict["JS"]);
	}

	public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
	{
		return m_oCode.Run(pEvent);
	}

	public override string TextDescription => Resources.StrJavaScript;
}
