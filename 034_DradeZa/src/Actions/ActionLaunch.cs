/*
 * Reads and writes a Launch action, made of an F file specification, an optional Win dictionary
 * and a NewWindow flag. Both Edit overloads clear Win, set NewWindow from preferences, and then
 * create or update the file specification; the overload that takes pRelative routes the path
 * through the path resolver. GetPath resolves the target from Win first and from F second, and
 * Execute, TextDescription and IsBroken all build on it. GetData and SetData carry F, Win and
 * NewWindow when the action is moved between documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Actions;

public class ActionLaunch : AAction
{
	private const string KEY_F = "F";

	private const string KEY_WIN = "Win";

	private const string KEY_NEW_WINDOW = "NewWindow";

	private const string KEY_WIN_F = "F";

	private const string KEY_WIN_D = "D";

	private const string KEY_WIN_O = "O";

	private const string KEY_WIN_P = "P";

	/// <summary>
	/// Set by UpdateFileSpec when a relative conversion leaves the path unchanged; HasTempRelative
	/// reads it back.
	/// </summary>
	private const string KEY_TEMP_RELATIVE = "TEMP_RELATIVE";

	/// <summary>
	/// A path that starts with this prefix makes IsBroken report false without checking the file
	/// system.
	/// </summary>
	private const string SHEET_LINK = "SheetLink://";

	internal ActionLaunch(Document pDoc, PDFDictionary pDict)
		: base(pDoc, pDict)
	{
	}

	public ActionLaunch(Document pDoc)
		: base(pDoc, "Launch")
	{
	}

	internal ActionLaunch(PDFDictionary pDict, Document pSource, Document pDest = null)
		: base(pDict, pSource, pDest)
	{
	}

	public void Edit(string pPath)
	{
		if (m_bAdded)
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtr);
		}
		// Win is removed because GetPath prefers it over F, so a stale Win would hide the new
		// path.
		m_oDict.Remove("Win");
		if (APreferences.Keg.ActionSetNewWindow)
		{
			m_oDict["NewWindow"] = new PDFBool(pVal: true);
		}
		else
		{
			m_oDict.Remove("NewWindow");
		}
		// An F entry that is already a file-spec dictionary is edited in place; anything else is
		// replaced by a new file-spec object and a reference to it.
		if (m_oDict["F"] is PDFDictionary pDict)
		{
			PDFFileSpec pDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pDict);
			pDFFileSpec.Edit(pPath);
		}
		else
		{
			PDFFileSpec pDFFileSpec2 = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pPath, true, false);
			m_oDict["F"] = pDFFileSpec2.PDFXrefPtr;
		}
		if (!m_bAdded)
		{
			m_oDoc.Add(m_oDict);
			m_bAdded = true;
		}
	}

	public void Edit(string pPath, bool pRelative)
	{
		if (m_bAdded)
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtr);
		}
		m_oDict.Remove("Win");
		if (APreferences.Keg.ActionSetNewWindow)
		{
			m_oDict["NewWindow"] = new PDFBool(pVal: true);
		}
		else
		{
			m_oDict.Remove("NewWindow");
		}
		UpdateFileSpec(pPath, pRelative);
		if (!m_bAdded)
		{
			m_oDoc.Add(m_oDict);
			m_bAdded = true;
		}
	}

	private void UpdateFileSpec(string pPath, bool pRelative)
	{
		string path = pPath;
		// True only when the path, with backslashes turned to slashes, parses as an absolute URI
		// that is not a file URI, such as an http one; C:\a.pdf becomes a file URI and stays
		// false.
		bool pIsEmbedded = Uri.TryCreate(pPath.Replace('\\', '/'), UriKind.Absolute, out var result) && !result.IsFile;
		if (pRelative)
		{
			string originalPath = path;
			// The resolver can change pIsEmbedded through the ref argument.
			path = PDFFactory.Worker.GetPDFPathResolver().GetRelativePathForAction(m_oDoc, path, ref pIsEmbedded);
			// An unchanged path means no relative form was produced, so the marker is recorded in
			// the dictionary.
			if (originalPath == path)
			{
				m_oDict["TEMP_RELATIVE"] = new PDFBool(pVal: true);
			}
		}
		if (m_oDict["F"] is PDFDictionary pDict)
		{
			PDFFileSpec pDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pDict);
			pDFFileSpec.Edit(path);
			pDFFileSpec.SetUri(pIsEmbedded);
			return;
		}
		string specPath = path;
		IFileSource fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(path);
		// A path on a mapped drive is stored as its UNC form, and the path as given is kept as
		// Description, which GetPath prefers when reporting the file name.
		if (fileSource.IsOnMappedDrive())
		{
			specPath = fileSource.GetUNCPath().FilePath;
		}
		PDFFileSpec pDFFileSpec2 = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, specPath, true, false);
		if (specPath != path)
		{
			pDFFileSpec2.Description = path;
		}
		if (pIsEmbedded)
		{
			pDFFileSpec2.SetUri(true);
		}
		m_oDict["F"] = pDFFileSpec2.PDFXrefPtr;
	}

	public bool HasTempRelative()
	{
		return m_oDict["TEMP_RELATIVE"] is PDFBool pDFBool && pDFBool.Value;
	}

	/// <summary>
	/// False when the key is absent; when present, the value is read as a PDFBool.
	/// </summary>
	public bool NewWinodwFlag
	{
		get
		{
			if (m_oDict.ContainsKey("NewWindow"))
			{
				return (m_oDict["NewWindow"] as PDFBool).Value;
			}
			return false;
		}
	}

	/// <summary>
	/// With a Win dictionary, its F string is used, or D combined with F when that file does not
	/// exist; an O of print adds "-p " and P is appended, so O=print and P="x" give "-p x". Without
	/// Win, the F file spec's Description, or else its Value, is returned. False when neither entry
	/// resolves or the file cannot be found.
	/// </summary>
	public bool GetPath(out string pFileName, out string pParameters)
	{
		PDFObject xRefItem = m_oDoc.GetXRefItem(m_oDict["F"]);
		PDFObject xRefItem2 = m_oDoc.GetXRefItem(m_oDict["Win"]);
		pFileName = "";
		pParameters = "";
		if (xRefItem2 is PDFDictionary && xRefItem2 is PDFDictionary pDFDictionary)
		{
			if (!(pDFDictionary["F"] is PDFString pDFString4))
			{
				return false;
			}
			pFileName = pDFString4.Value;
			IFileSourceFactory fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
			IFileSource fileSource = fileSourceFactory.Create(pFileName);
			if (!fileSource.FileExists())
			{
				PDFString pDFString = pDFDictionary["D"] as PDFString;
				if (pDFString == null)
				{
					return false;
				}
				string value = pDFString.Value;
				fileSource = fileSourceFactory.Create(value, pFileName);
				pFileName = fileSource.FilePath;
				if (!fileSource.FileExists())
				{
					return false;
				}
			}
			PDFString pDFString2 = pDFDictionary["O"] as PDFString;
			if (pDFString2 != null && pDFString2.Value == "print")
			{
				pParameters = "-p ";
			}
			PDFString pDFString3 = pDFDictionary["P"] as PDFString;
			if (pDFString3 != null)
			{
				pParameters += pDFString3.Value;
			}
		}
		else if (xRefItem != null)
		{
			PDFFileSpec pDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, xRefItem);
			pFileName = ((!string.IsNullOrEmpty(pDFFileSpec.Description)) ? pDFFileSpec.Description : pDFFileSpec.Value);
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true only when GetPath finds a target and the resolver launches it; a FileNotFound
	/// result also raises a document error naming the file.
	/// </summary>
	public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
	{
		bool pIsInvalid = false;
		try
		{
			string fileName = null;
			string parameters = null;
			pIsInvalid = GetPath(out fileName, out parameters);
			if (pIsInvalid && !PDFFactory.Worker.GetPDFPathResolver().LaunchPath(m_oDoc, fileName, parameters, pIsOpenAction, out var openResult))
			{
				if (openResult == Documents.DocumentOpenResultEnu.FileNotFound)
				{
					m_oDoc.Documents.DoDocError(m_oDoc, string.Format(Resources.ErrStrFileDoesntExist, fileName));
				}
				return false;
			}
		}
		catch (PDFFileFormateException ex)
		{
			PDFUtil.Report.Err(ex);
			m_oDoc.Documents.DoDocError(m_oDoc, ex.Message);
			return false;
		}
		catch (Exception pEx)
		{
			PDFUtil.Report.Err(pEx);
			return false;
		}
		return pIsInvalid;
	}

	public override string TextType => Resources.MsgOpenFile;

	public override string TextDescription
	{
		get
		{
			string description = Resources.MsgUnknown;
			if (GetPath(out var pFileName, out var _))
			{
				description = pFileName;
			}
			return description;
		}
	}

	public override bool IsBroken
	{
		get
		{
			// Starts as broken, so a missing path counts as broken; a SheetLink target is never
			// broken, and any other target is broken when it resolves to empty or, not being
			// embedded, to neither an existing file nor a directory.
			bool isBroken = true;
			if (GetPath(out var pFileName, out var _))
			{
				if (pFileName.StartsWith(SHEET_LINK))
				{
					return false;
				}
				isBroken = false;
				bool TryAsURI = false;
				bool pIsEmbedded = false;
				string fullPathForEditRelative = PDFFactory.Worker.GetPDFPathResolver().GetFullPathForEditRelative(m_oDoc, pFileName, ref pIsEmbedded, out TryAsURI);
				IFileSource fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(fullPathForEditRelative);
				if (string.IsNullOrEmpty(fullPathForEditRelative) || (!pIsEmbedded && !fileSource.FileExists() && !Directory.Exists(fullPathForEditRelative)))
				{
					isBroken = true;
				}
			}
			return isBroken;
		}
	}

	protected override bool CanCopy => true;

	internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
	{
		base.GetData(pGlobalResIDTable, pResPrefix, pDict);
		GetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, "F");
		GetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, "Win");
		GetDataItem(pDict, "NewWindow");
	}

	internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
	{
		SetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, "F");
		SetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, "Win");
		return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
	}

	public override AAction Clone()
	{
		// Clone stays in the same document, while Copy builds against pDoc and adds the new
		// dictionary there.
		return new ActionLaunch(m_oDict, m_oDoc);
	}

	public override AAction Copy(Document pDoc)
	{
		ActionLaunch actionLaunch = new ActionLaunch(m_oDict, m_oDoc, pDoc);
		pDoc.Add(actionLaunch.m_oDict);
		return actionLaunch;
	}
}
