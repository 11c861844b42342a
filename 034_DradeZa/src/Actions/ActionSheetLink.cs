/*
 * Holds a SheetLink action whose target is a single string stored under KEY_SHEETLINK. Edit writes
 * or clears that string, marking or adding the dictionary in the document, and Execute passes it
 * to the path resolver's LaunchPath. GetData and SetData move the string between dictionaries, and
 * Clone and Copy build new actions from the same dictionary.
 */
using System;
using System.Collections.Generic;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Actions;

public class ActionSheetLink : AAction
{
	public string SheetLink
	{
		get
		{
			if (m_oDoc.GetXRefItem(m_oDict[KEY_SHEETLINK]) is PDFString pDFString)
			{
				return pDFString.Value;
			}
			return null;
		}
		private set
		{
			// A null or empty value removes the key, so the getter then returns null and
			// TextDescription reports the link as broken.
			if (string.IsNullOrEmpty(value))
			{
				m_oDict.Remove(KEY_SHEETLINK);
			}
			else
			{
				m_oDict[KEY_SHEETLINK] = new PDFString(value);
			}
		}
	}

	internal ActionSheetLink(Document pDoc, PDFDictionary pDict)
		: base(pDoc, pDict)
	{
	}

	internal ActionSheetLink(Document pDoc)
		: base(pDoc, "SheetLink")
	{
	}

	internal ActionSheetLink(PDFDictionary pDict, Document pSource, Document pDest = null)
		: base(pDict, pSource, pDest)
	{
	}

	public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
	{
		try
		{
			string sheetLink = SheetLink;
			// The launch result is returned directly; any exception is logged and turned into
			// false.
			return PDFFactory.Worker.GetPDFPathResolver().LaunchPath(m_oDoc, sheetLink, null, pIsOpenAction, out var _);
		}
		catch (Exception pEx)
		{
			PDFUtil.Report.Err(pEx);
			return false;
		}
	}

	public void Edit(string pURI)
	{
		if (m_bAdded)
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtr);
		}
		SheetLink = pURI;
		if (!m_bAdded)
		{
			m_oDoc.Add(m_oDict);
			m_bAdded = true;
		}
	}

	public override string TextDescription
	{
		get
		{
			if (m_oDoc.GetXRefItem(m_oDict[KEY_SHEETLINK]) is PDFString pDFString)
			{
				return pDFString.Value;
			}
			return Resources.StrBroken;
		}
	}

	internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
	{
		base.GetData(pGlobalResIDTable, pResPrefix, pDict);
		GetDataItem(pDict, KEY_SHEETLINK);
	}

	internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
	{
		SetDataItem(pDict, KEY_SHEETLINK);
		return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
	}

	public override AAction Clone()
	{
		return new ActionSheetLink(m_oDict, m_oDoc);
	}

	public override AAction Copy(Document pDoc)
	{
		// The copy is built against pDoc and its dictionary is added to that document, whereas
		// Clone stays in the source document.
		ActionSheetLink actionSheetLink = new ActionSheetLink(m_oDict, m_oDoc, pDoc);
		pDoc.Add(actionSheetLink.m_oDict);
		return actionSheetLink;
	}
}
