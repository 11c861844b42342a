/*
 * Exposes document-level properties and methods to scripts run through ClearScript, acting on the
 * document held by a JSDoc wrapper. Most view-related members first look up the document's
 * DocumentContext with Redline.Core.FindDocumentContext; when none is found, getters return null
 * or -1 and setters do nothing. Each overload taking a ScriptObject reads named properties from a
 * script object argument and forwards them to the positional overload. Operations that change
 * pages or files check DocSecurityFlags and privileges first and throw JSError when refused. Page
 * edits run between TransactionStart and TransactionEnd, and afterwards raise RefreshDocument or
 * RefreshDisplay on the document's JavaScriptContext. Methods that take a path pass it through
 * GetFileNameFromArgs, which checks an explicit path and otherwise builds a default path and
 * requests a prompt.
 */
extern alias v8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.FDF;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Microsoft.ClearScript;
using Mirilix.JavaScript;

namespace Mirilix.Windows.JavaScript
{
	using Redline = Mirilix.Framework.Redline;
	using Document = DradeZa.Document;
	using PageLayoutEnum = DradeZa.PageLayoutEnum;
	using ZoomFitEnu = Mirilix.Framework.View.ZoomFitEnu;
	using JSError = v8::Mirilix.JavaScript.JSError;
	using JSErrorEnum = v8::Mirilix.JavaScript.JSErrorEnum;
	using Dialog = Mirilix.Framework.Dialogs.Dialog;
	using DialogQuestion = Mirilix.Framework.Dialogs.DialogQuestion;
	using SaveAsType = Mirilix.Framework.SaveAsType;

	public class JSDocExtension
	{
		/// <summary>
		/// Script-side wrapper whose Document every member acts on; it also supplies
		/// CreateArrayWrapper for returning arrays and the print-parameter parsing used by print.
		/// </summary>
		private JSDoc m_oJSDoc;
		/// <summary>
		/// Used only by flattenPages, to clear annotation input that is still in progress before
		/// markups are flattened.
		/// </summary>
		private readonly InputManager _inputManager;

		public JSDocExtension(InputManager inputManager, JSDoc jsDoc)
		{
			_inputManager = inputManager;
			m_oJSDoc = jsDoc;
		}

		/// <summary>
		/// True when FindDocumentContext finds no context for this document.
		/// </summary>
		public bool hidden { get { return Redline.Core.FindDocumentContext(m_oJSDoc.Document) == null; } }

		/// <summary>
		/// Screen rectangle of the parent window's display area, returned to script as an array
		/// [left, top, right, bottom]; null when the parent window is not a WinForms Control.
		/// RectangleToScreen turns the client-relative DisplayRectangle into screen coordinates.
		/// </summary>
		public ScriptObject innerAppWindowRect
		{
			get
			{
				if (Redline.Core.ParentWindow is Control ctrl)
				{
					var rect = ctrl.RectangleToScreen(ctrl.DisplayRectangle).ToBB();
					return m_oJSDoc.CreateArrayWrapper(new object[] { rect.Left, rect.Top, rect.Right, rect.Bottom });
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the same rectangle as innerAppWindowRect; no separate document-window area is
		/// computed.
		/// </summary>
		public ScriptObject innerDocWindowRect { get { return innerAppWindowRect; } }


		/// <summary>
		/// Uses the Bounds of the Form that hosts the parent control, so the rectangle includes the
		/// form's border and title bar; null when there is no parent Control or no hosting Form.
		/// </summary>
		public ScriptObject outerAppWindowRect
		{
			get
			{
				Form form = null;
				if (Redline.Core.ParentWindow is Control ctrl)
				{
					form = ctrl.FindForm();
					if (form != null)
					{
						var rect = form.Bounds.ToBB();
						return m_oJSDoc.CreateArrayWrapper(new object[] { rect.Left, rect.Top, rect.Right, rect.Bottom });
					}
				}
				return null;
			}
		}

		public ScriptObject outerDocWindowRect { get { return outerAppWindowRect; } }


		/// <summary>
		/// Taken from the active document canvas, not from this document's own context, so it
		/// describes whichever document is active.
		/// </summary>
		public ScriptObject pageWindowRect
		{
			get
			{
				var ctrl = Redline.Core.ActiveDocumentCanvas;
				Mirilix.Core.Graphics.BBRectangle rect = ctrl.RectangleToScreen(ctrl.DisplayRectangle).ToBB();
				return m_oJSDoc.CreateArrayWrapper(new object[] { rect.Left, rect.Top, rect.Right, rect.Bottom });
			}
		}


		/// <summary>
		/// Translates between PageLayoutEnum and the script layout names; an enum value with no
		/// name gives "none", and a missing context gives null.
		/// </summary>
		public string layout
		{
			get
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					switch (docContext.PageLayout)
					{
						case (PageLayoutEnum.OneColumn):
							return "OneColumn";
						case (PageLayoutEnum.SinglePage):
							return "SinglePage";
						case (PageLayoutEnum.TwoColumnLeft):
							return "TwoColumnLeft";
						case (PageLayoutEnum.TwoColumnRight):
							return "TwoColumnRight";
						case (PageLayoutEnum.TwoPageLeft):
							return "TwoPageLeft";
						case (PageLayoutEnum.TwoPageRight):
							return "TwoPageRight";
						default:
							return "none";
					}
				}
				return null;
			}
			set
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					// Unknown names leave PageLayout unchanged, but RefreshDisplay is still raised
					// below.
					switch (value)
					{
						case ("OneColumn"):
							docContext.PageLayout = PageLayoutEnum.OneColumn;
							break;
						case ("SinglePage"):
							docContext.PageLayout = PageLayoutEnum.SinglePage;
							break;
						case ("TwoColumnLeft"):
							docContext.PageLayout = PageLayoutEnum.TwoColumnLeft;
							break;
						case ("TwoColumnRight"):
							docContext.PageLayout = PageLayoutEnum.TwoColumnRight;
							break;
						case ("TwoPageLeft"):
							docContext.PageLayout = PageLayoutEnum.TwoPageLeft;
							break;
						case ("TwoPageRight"):
							docContext.PageLayout = PageLayoutEnum.TwoPageRight;
							break;
					}
					m_oJSDoc.Document.JavaScriptContext.RefreshDisplay = true;
				}
			}
		}


		/// <summary>
		/// Cursor position goes from screen to canvas client coordinates, then through ScreenToPDF
		/// into page coordinates; mouseY does the same and returns Y.
		/// </summary>
		public int mouseX
		{
			get
			{
				var docCanvas = Redline.Core.ActiveDocumentCanvas;
				return (docCanvas.ScreenToPDF(docCanvas.PointToClient(Cursor.Position).ToBB()).X);
			}
		}

		public int mouseY
		{
			get
			{
				var docCanvas = Redline.Core.ActiveDocumentCanvas;
				return (docCanvas.ScreenToPDF(docCanvas.PointToClient(Cursor.Position).ToBB()).Y);
			}
		}


		/// <summary>
		/// While the document is processing a page (PageIndexInProcess &gt;= 0), that index is
		/// returned ahead of the view's active page; -1 means neither source is available.
		/// </summary>
		public int pageNum
		{
			get
			{
				if (m_oJSDoc.Document.PageIndexInProcess >= 0)
				{
					return m_oJSDoc.Document.PageIndexInProcess;
				}
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					return docContext.ActivePageIndex;
				}
				return -1;
			}
			set
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					int pageIndex = value;
					// Changing the page and calling LightRefresh happen only when the index
					// differs from the active one, so setting the current page does nothing.
					if (pageIndex != docContext.ActivePageIndex)
					{
						docContext.SetActivePageIndex(pageIndex);
						docContext.DocumentView.DocumentCanvas.LightRefresh(true);
					}
				}
			}
		}

		/// <summary>
		/// Zoom is a percentage: Scale 1.25 reads as 125, and setting 150 stores Scale 1.5 with fit
		/// mode Custom.
		/// </summary>
		public double? zoom
		{
			get
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				// Null context gives a null scale, so the getter returns null rather than 0.
				float? scale = docContext == null ? (float?)null : docContext.Scale * 100;
				if (scale.HasValue) return scale.Value;

				return null;
			}
			set
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					docContext.SetScale((float)(value.Value / 100d), ZoomFitEnu.Custom, true);
				}
			}
		}

		/// <summary>
		/// Maps ScaleType to the script zoom-type names; Custom and any unlisted value read as
		/// "NoVary".
		/// </summary>
		public string zoomType
		{
			get
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					switch (docContext.ScaleType)
					{
						case (ZoomFitEnu.Page):
							return "FitPage";
						case (ZoomFitEnu.Width):
							return "FitWidth";
						case (ZoomFitEnu.Height):
							return "FitHeight";
						case (ZoomFitEnu.Actual):
							return "Preferred";
						default:
							return "NoVary";
					}
				}
				return null;
			}
			set
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(m_oJSDoc.Document);
				if (docContext != null)
				{
					// Every branch keeps the current Scale and changes only the fit mode; unknown
					// names fall to Custom, the same as "NoVary".
					switch (value)
					{
						case "NoVary":
							docContext.SetScale(docContext.Scale, ZoomFitEnu.Custom, false);
							break;
						case "Preferred":
							docContext.SetScale(docContext.Scale, ZoomFitEnu.Actual, false);
							break;
						case "FitHeight":
							docContext.SetScale(docContext.Scale, ZoomFitEnu.Height, false);
							break;
						case "FitPage":
							docContext.SetScale(docContext.Scale, ZoomFitEnu.Page, false);
							break;
						case "FitWidth":
							docContext.SetScale(docContext.Scale, ZoomFitEnu.Width, false);
							break;
						default:
							docContext.SetScale(docContext.Scale, ZoomFitEnu.Custom, false);
							break;
					}
					m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;
				}
			}
		}

		/// <summary>
		/// Activation goes through the IActiveDataOLD interface of the core object.
		/// </summary>
		public void bringToFront()
		{
			((IActiveDataOLD)Redline.Core).ActivateDocument(m_oJSDoc.Document);
		}

		/// <summary>
		/// A null bNoSave becomes false, so the document is closed with saving allowed.
		/// </summary>
		public void closeDoc(ScriptObject so)
		{
			closeDoc(((bool?)so.GetProperty("bNoSave")).GetValueOrDefault());
		}

		public void closeDoc(bool bNoSave = false)
		{
			Revu.Application.CloseDocument(m_oJSDoc.Document, bNoSave);
		}

		public bool deletePages(ScriptObject so)
		{
			return deletePages((int?)so.GetProperty("nStart"), (int?)so.GetProperty("nEnd"));
		}

		/// <summary>
		/// Deletes the inclusive range nStart..nEnd; with no nEnd only nStart is deleted. Example:
		/// nStart 2, nEnd 4 gives [2, 3, 4]; nEnd less than nStart gives an empty list. Needs the
		/// assemble permission.
		/// </summary>
		public bool deletePages(int? nStart = 0, int? nEnd = null)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanAssembleDocument)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			int start = (int)(nStart == null ? 0 : nStart);
			int end = (int)(nEnd == null ? start : nEnd);
			List<int> pageToDelete = new List<int>();

			for (int i = start; i <= end; i++)
			{
				pageToDelete.Add(i);
			}
			Document doc = m_oJSDoc.Document;
			// The rebuild and refresh flags are set before the transaction starts.
			doc.TransactionSetRebuildDoc();
			doc.JavaScriptContext.RefreshDocument = true;
			try
			{
				doc.TransactionStart("*");
				// Returns Delete's result; the list of signed pages that were not deleted is
				// discarded. The finally block closes the transaction even if Delete throws.
				return doc.DocCatalog.Pages.Delete(pageToDelete, false, out List<int> undeletedSignedPagesIndices);
			}
			finally
			{
				doc.TransactionEnd();
			}
		}

		/// <summary>
		/// Defaults here: all fields off, no-password on, no annotations; the script's cPath
		/// becomes sPath.
		/// </summary>
		public void exportAsFDF(ScriptObject so)
		{
			exportAsFDF(
				so.GetOptional("bAllFields", false),
				so.GetOptional("bNoPassword", true),
				so.GetOptional("aFields", null as object),
				so.GetOptional("bFlags", false),
				so.GetOptional("cPath", null as string),
				so.GetOptional("bAnnotations", false));
		}

		/// <summary>
		/// aFields may be a script array, from which only string elements are kept, or one field
		/// name as a string; any other type leaves the field list empty.
		/// </summary>
		public void exportAsFDF(bool bAllFields = false, bool bNoPassword = true, object aFields = null, bool bFlags = false, string sPath = null, bool bAnnotations = false)
		{
			List<string> fieldsToSave = new List<string>();
			
			if (aFields != null)
			{
				switch (aFields)
				{
					case IList<object> objList:
						fieldsToSave.AddRange(objList.OfType<string>());
						break;
					case string s:
						fieldsToSave.Add(s);
						break;
				}
			}

			bool prompt = false;
			// GetFileNameFromArgs either throws JSError or returns true with the prompt flag and
			// resolved path set; a null sPath produces a default .fdf path beside the document and
			// prompt = true.
			if (!GetFileNameFromArgs(m_oJSDoc.Document, sPath, "", ".fdf", true, out prompt, out sPath))
			{
				return;
			}

			// Checked after path resolution, so privilege and extension errors are raised before
			// the form-fill permission error.
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			// bAnnotations selects the FDF type that carries annotations as well as form data; the
			// prompt flag and resolved path are passed to SaveAs.
			Redline.Core.SaveAs(m_oJSDoc.Document, bAnnotations ? SaveAsType.FDF_FORMS_AND_ANNOTS : SaveAsType.FDF_FORMS, prompt, sPath, bNoPassword, fieldsToSave, null, false, false, false, false);
		}

		/// <summary>
		/// Resolves a script path argument. With an explicit path it checks privileges when asked,
		/// requires the given extension (compared lower-case, so "Data.FDF" matches ".fdf"), and
		/// rebuilds the path as directory + name + extension. A bare file name is placed in the
		/// source document's folder; a path with a directory is normalized through a file source.
		/// With no path it sets pPrompt and builds a default: for source dir\plan.pdf, an empty tag
		/// and ".fdf", the result is dir\plan.fdf.
		/// </summary>
		private static bool GetFileNameFromArgs(Document pDoc, string sPathVal, string pTag, string pFileExtension, bool pCheckPrivileges, out bool pPrompt, out string pFilePath)
		{
			pPrompt = false;
			pFilePath = sPathVal;

			if (pFilePath != null)
			{
				if (pCheckPrivileges && !pDoc.JavaScriptContext.HasPrivileges())
				{
					throw new JSError(JSErrorEnum.NoPermission);
				}

				if (System.IO.Path.GetExtension(pFilePath).ToLower() != pFileExtension)
				{
					throw new JSError(JSErrorEnum.invalidArgument);
				}

				// No directory part, so the name is resolved against the folder of the document's
				// own file.
				if (string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(pFilePath)))
				{
					pFilePath = System.IO.Path.GetDirectoryName(pDoc.FileSource.GetFullPath()) + @"\" + System.IO.Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;
					// If the document's folder is also empty the path cannot be anchored, so the
					// argument is rejected.
					if (string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(pFilePath)))
					{
						throw new JSError(JSErrorEnum.invalidArgument);
					}
				}
				else
				{

					IFileSource fs = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFilePath, false);

					pFilePath = System.IO.Path.GetDirectoryName(fs.GetFullPath()) + @"\" + System.IO.Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;
				}
			}
			else
			{
				// A null tag is treated as empty.
				if (pTag == null)
				{
					pTag = "";
				}
				pPrompt = true;
				pFilePath = System.IO.Path.GetDirectoryName(pDoc.FileSource.GetFullPath()) + @"\" + System.IO.Path.GetFileNameWithoutExtension(pDoc.FileSource.GetFullPath()) + pTag + pFileExtension; 
			}
			return true;
		}

		/// <summary>
		/// Values read with "as int?" become null when the script passes something other than an
		/// integer.
		/// </summary>
		public object extractPages(ScriptObject so)
		{
			return extractPages(so.GetProperty("nStart") as int?, so.GetProperty("nEnd") as int?, so.GetProperty("cPath") as string);
		}

		/// <summary>
		/// Extracts the inclusive page range nStart..nEnd into a new document; with no arguments
		/// only page 0 is taken. Needs the extract permission, and an explicit path also needs
		/// privileges.
		/// </summary>
		public object extractPages(int? nStart = null, int? nEnd = null, string cPath = null)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanExtract)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			int start = 0;
			int end = 0;
			if (nStart.HasValue)
			{
				start = nStart.Value;
			}
			if (nEnd.HasValue)
			{
				end = nEnd.Value;
			}
			else
			{
				end = start;
			}
			List<int> nPagesToExtract = new List<int>();
			for (int i = start; i <= end; i++)
			{
				nPagesToExtract.Add(i);
			}
			// Empty when nEnd is less than nStart, for example nStart 5 and nEnd 3.
			if (nPagesToExtract.Count == 0)
			{
				throw new JSError(JSErrorEnum.invalidArgument);
			}

			if (!string.IsNullOrEmpty(cPath))
			{
				if (!m_oJSDoc.Document.JavaScriptContext.HasPrivileges())
				{
					throw new JSError(JSErrorEnum.NoPermission);
				}

				// An explicit path must end in .pdf; any other extension is refused with
				// NoPermission.
				if (System.IO.Path.GetExtension(cPath).ToLower() != ".pdf")
				{
					throw new JSError(JSErrorEnum.NoPermission);
				}
			}

			// With no path, the pages go into "<name>_pages.pdf" beside the source (plan.pdf gives
			// plan_pages.pdf). That document stays open, is activated through the main-thread
			// invoker, and its proxy is returned so the script can use it.
			if (string.IsNullOrEmpty(cPath))
			{
				cPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(m_oJSDoc.Document.FileName)), string.Format("{0}_pages.pdf", System.IO.Path.GetFileNameWithoutExtension(m_oJSDoc.Document.FileName)));
				var newDoc = Redline.Core.Documents.CreateNewDocument(cPath, true);

				// Document data is copied before the pages are inserted at index 0, within one
				// transaction.
				newDoc.TransactionStart("*");
				newDoc.CopyDocDataForExtract(m_oJSDoc.Document);
				newDoc.DocCatalog.Pages.Insert(0, m_oJSDoc.Document, nPagesToExtract, false, false, false, false, false);
				newDoc.TransactionEnd();

				Redline.Core.GetInvoker().Invoke(new HandlerDocumentBool(Redline.Core.Documents.ActivateNewDocument), newDoc, true);

				// Blocks until the new document's JavaScript context has loaded on a worker task,
				// so the context exists before it is pushed and its proxy read.
				System.Threading.Tasks.Task.Run(() => { newDoc.LoadJavaScriptContext(); }).Wait();
				m_oJSDoc.Document.JavaScriptContext.PushAddedContext(newDoc.JavaScriptContext);
				return newDoc.JavaScriptContext.JSDoc.Proxy;
			}
			else
			{
				string filePath = cPath;
				// A relative path is resolved against the source document's folder.
				if (Win32Util.IsRelative(cPath))
				{
					filePath = Win32Util.GetFullPath(System.IO.Path.GetDirectoryName(m_oJSDoc.Document.FileName), cPath);
				}

				// Fallback used when resolving gives an empty result: the path is combined with
				// the source's full folder.
				if (string.IsNullOrWhiteSpace(filePath))
				{
					filePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(m_oJSDoc.Document.FileName)), cPath);
				}

				var newDoc = Redline.Core.Documents.CreateNewDocument(filePath, true);

				newDoc.TransactionStart("*");
				newDoc.CopyDocDataForExtract(m_oJSDoc.Document);
				newDoc.DocCatalog.Pages.Insert(0, m_oJSDoc.Document, nPagesToExtract, false, false, false, false, false);
				newDoc.TransactionEnd();

				// The new file is saved with the preferred save mode and then closed, both through
				// the main-thread invoker, so nothing is returned to script.
				Mirilix.Core.Utilities.IMainThreadInvoker invoker = Redline.Core.GetInvoker();
				invoker.Invoke(new HandlerSave(newDoc.Save), APreferences.Keg.DocumentSaveMode, -1);
				invoker.Invoke(new Action<Document, bool, bool, bool>(Redline.Core.Documents.Close), newDoc, true, false, false);
				return (object)null;
			}
		}

		/// <summary>
		/// A missing or non-integer nNonPrint becomes 0.
		/// </summary>
		public void flattenPages(ScriptObject so)
		{
			flattenPages(so.GetProperty("nStart") as int?, so.GetProperty("nEnd") as int?, so.GetProperty("nNonPrint") as int? ?? default);
		}

		/// <summary>
		/// Flattens markups on an inclusive page range. No arguments means all pages, nStart alone
		/// means that one page, and nEnd extends the range. The range must lie within the page
		/// count: with 10 pages, nStart 8 and nEnd 12 throws invalidArgument. Needs both edit and
		/// remote-save permission.
		/// </summary>
		public void flattenPages(int? nStart = null, int? nEnd = null, int nNonPrint = 0)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit || !m_oJSDoc.Document.DocSecurityFlags.CanSaveRemote)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			Document doc = m_oJSDoc.Document;
			int start = 0;
			int end = doc.DocCatalog.Pages.Count - 1;
			if (nStart.HasValue)
			{
				start = nStart.Value;
				end = start;
			}
			if (nEnd.HasValue)
			{
				end = nEnd.Value;
			}

			List<int> nPagesToFlatten = new List<int>();
			for (int i = start; i <= end; i++)
			{
				nPagesToFlatten.Add(i);
			}
			if (nPagesToFlatten.Count == 0 || start < 0 || end >= doc.DocCatalog.Pages.Count)
			{
				throw new JSError(JSErrorEnum.invalidArgument);
			}

			// Input in progress and the active and focused annotation in every view of this
			// document are cleared before the markups are flattened.
			_inputManager.ClearCurrentInputAnnotation();

			var contextList = Redline.Core.GetDocumentContexts(doc);
			if (contextList != null)
			{
				foreach (var context in contextList)
				{
					context.ActiveAnnotation = null;
					context.ClearFocusedAnnotation();
				}
			}

			doc.TransactionStart("*");

			// One options object is shared by all pages in the single transaction.
			FlattenMarkupOptions options = new FlattenMarkupOptions(doc.Documents, false, true);
			for (int i = 0; i < nPagesToFlatten.Count; i++)
			{
				doc.DocCatalog.Pages[nPagesToFlatten[i]].FlattenMarkups(options, true, -1, false, null);
			}
			doc.TransactionEnd();


			// Unlike deletePages, the rebuild and refresh flags are set after the transaction
			// ends.
			doc.TransactionSetRebuildDoc();
			doc.JavaScriptContext.RefreshDocument = true;
		}

		public void importAnFDF(ScriptObject so)
		{
			importAnFDF(so.GetProperty("cPath") as string);
		}

		/// <summary>
		/// Either comment or form-fill permission lets the call reach the file prompt, but only
		/// form-fill permission allows the import itself, which is checked again below.
		/// </summary>
		public void importAnFDF(string cPath)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanComment && !m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			string sPath = null;
			bool prompt = false;

			// Privileges are not required here (false), and the return value is not used.
			GetFileNameFromArgs(m_oJSDoc.Document, cPath, "", ".fdf", false, out prompt, out sPath);

			// A missing file switches to the open-file prompt with an empty name; cancelling the
			// prompt returns without error.
			if (!System.IO.File.Exists(sPath))
			{
				prompt = true;
				sPath = "";
			}

			if (prompt)
			{
				if (!Redline.Core.OpenFileNamePrompt(CoreLoc.Translated.StrImportFDF, ref sPath, ".fdf"))
				{
					return;
				}
			}

			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			FDFDocument fdfDoc = new FDFDocument(m_oJSDoc.Document, sPath);
			fdfDoc.Import();
			m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;
		}

		public void insertPages(ScriptObject so)
		{
			insertPages(so.GetProperty("nPage") as int?, so.GetProperty("cPath") as string, so.GetProperty("nStart") as int?, so.GetProperty("nEnd") as int?);
		}

		/// <summary>
		/// Inserts pages from another PDF after page nPage (default 0, so nPage 0 inserts at index
		/// 1). Requires privileges, assemble permission and at least one argument. The source range
		/// defaults to all its pages; nStart alone takes one page.
		/// </summary>
		public void insertPages(int? nPage = null, string cPath = null, int? nStart = null, int? nEnd = null)
		{
			Document doc = m_oJSDoc.Document;
			if (!doc.JavaScriptContext.HasPrivileges())
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			if (!doc.DocSecurityFlags.CanAssembleDocument)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}

			if (!nPage.HasValue && cPath == null && !nStart.HasValue && !nEnd.HasValue)
			{
				throw new JSError(JSErrorEnum.MissingArgError);
			}

			int page = 0;
			if (nPage.HasValue)
			{
				page = nPage.Value;
			}

			bool prompt = false;
			string sPath = null;

			// A null tag is passed, and a null cPath leads to the open-file prompt below.
			if (!GetFileNameFromArgs(m_oJSDoc.Document, cPath, null, ".pdf", true, out prompt, out sPath))
			{
				return;
			}

			if (prompt)
			{
				if (!Redline.Core.OpenFileNamePrompt(CoreLoc.Translated.StrInsertPages, ref sPath, ".pdf"))
				{
					return;
				}
			}

			if (System.IO.File.Exists(sPath))
			{
				// The source is opened in its own Documents collection, which the finally block
				// always closes, including after the insert or after an exception.
				Documents extDocs = new Documents();
				try
				{
					Documents.DocumentOpenResultEnu result;
					Document extDoc;
					extDoc = extDocs.Open(sPath, out result);
					if (result == Documents.DocumentOpenResultEnu.Success)
					{
						int start = 0;
						int end = extDoc.DocCatalog.Pages.Count - 1;
						if (nStart.HasValue)
						{
							start = nStart.Value;
							end = start;
						}
						if (nEnd.HasValue)
						{
							end = nEnd.Value;
						}
						List<int> nPagesToInsert = new List<int>();
						for (int i = start; i <= end; i++)
						{
							nPagesToInsert.Add(i);
						}
						if (nPagesToInsert.Count == 0)
						{
							throw new JSError(JSErrorEnum.invalidArgument);
						}

						doc.TransactionStart("*");
						doc.DocCatalog.Pages.Insert(page + 1, extDoc, nPagesToInsert, false, false, false, false, false);
						doc.TransactionEnd();

						doc.TransactionSetRebuildDoc();
						doc.JavaScriptContext.RefreshDocument = true;
						return;
					}
				}
				finally
				{
					extDocs.CloseAll();
				}
			}
			// Reached when the file does not exist or the open result is not Success.
			throw new JSError(JSErrorEnum.IO);
		}

		public void mailDoc(ScriptObject so)
		{
			mailDoc(so.GetProperty("bUI") as bool?, so.GetProperty("cTo") as string, so.GetProperty("cCc") as string, so.GetProperty("cBcc") as string, so.GetProperty("cSubject") as string, so.GetProperty("cMsg") as string);
		}

		/// <summary>
		/// Saves a publish-type copy to a temp file, splits each non-empty address string with
		/// NormalizeEmail, and hands everything to EmailAttachment.Email with the parent window
		/// handle. Exceptions are reported and then, like a failed save, end in GeneralError.
		/// </summary>
		public void mailDoc(bool? bUI = true, string cTo = null, string cCc = null, string cBcc = null, string cSubject = null, string cMsg = null)
		{
			Document doc = m_oJSDoc.Document;
			if (!doc.DocSecurityFlags.CanSave)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}
			try
			{
				string tempName = AFileSource.GetTempFile(doc.FullFileName, ".pdf");
				if (doc.SaveAsTempFile(tempName, Document.SaveTypeEnum.Publish))
				{
					List<string> to = null;
					if (!string.IsNullOrEmpty(cTo))
					{
						to = EmailAttachment.NormalizeEmail(cTo);
					}
					List<string> cc = null;
					if (!string.IsNullOrEmpty(cCc))
					{
						cc = EmailAttachment.NormalizeEmail(cCc);
					}
					List<string> bcc = null;
					if (!string.IsNullOrEmpty(cBcc))
					{
						bcc = EmailAttachment.NormalizeEmail(cBcc);
					}
					EmailAttachment.Email(Redline.Core.ParentWindow.Handle, to, cc, bcc, cSubject, cMsg, tempName);
					return;
				}

			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			throw new JSError(JSErrorEnum.GeneralError);
		}

		public void mailForm(ScriptObject so)
		{
			mailForm(so.GetProperty("bUI") as bool?, so.GetProperty("cTo") as string, so.GetProperty("cCc") as string, so.GetProperty("cBcc") as string, so.GetProperty("cSubject") as string, so.GetProperty("cMsg") as string);
		}

		/// <summary>
		/// Same flow as mailDoc, but the attachment is an FDF export of the document's form data.
		/// </summary>
		public void mailForm(bool? bUI = true, string cTo = null, string cCc = null, string cBcc = null, string cSubject = null, string cMsg = null)
		{
			Document doc = m_oJSDoc.Document;
			if (!doc.DocSecurityFlags.CanSave)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}
			try
			{
				string tempName = AFileSource.GetTempFile(doc.FullFileName, ".pdf");
				if (new FDFDocument(doc).Export(tempName, true, false, true, false, null, false))
				{
					List<string> to = null;
					if (!string.IsNullOrEmpty(cTo))
					{
						to = EmailAttachment.NormalizeEmail(cTo);
					}
					List<string> cc = null;
					if (!string.IsNullOrEmpty(cCc))
					{
						cc = EmailAttachment.NormalizeEmail(cCc);
					}
					List<string> bcc = null;
					if (!string.IsNullOrEmpty(cBcc))
					{
						bcc = EmailAttachment.NormalizeEmail(cBcc);
					}
					EmailAttachment.Email(Redline.Core.ParentWindow.Handle, to, cc, bcc, cSubject, cMsg, tempName);
					return;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			throw new JSError(JSErrorEnum.GeneralError);
		}

		/// <summary>
		/// Accepts three argument shapes in turn: the object itself as print parameters, an object
		/// with a printParams property, or individual named arguments. In the last case bUI and
		/// bAnnotations default to true and the other flags to false.
		/// </summary>
		public void print(ScriptObject so)
		{
			JSPrintParams printParamsFromProxy = m_oJSDoc.getPrintParamsFromProxy(so);
			if (printParamsFromProxy != null)
			{
				print(printParamsFromProxy);
				return;
			}
			if (so.PropertyNames.Contains("printParams"))
			{
				print(m_oJSDoc.getPrintParamsFromProxy(so["printParams"] as ScriptObject));
				return;
			}
			print(so.GetProperty("bUI") as bool? ?? true, so.GetProperty("nStart") as int?, so.GetProperty("nEnd") as int?, so.GetProperty("bSilent") as bool? ?? false, so.GetProperty("bShrinkToFit") as bool? ?? false, so.GetProperty("bPrintAsImage") as bool? ?? false, so.GetProperty("bReverse") as bool? ?? false, so.GetProperty("bAnnotations") as bool? ?? true);
		}

		/// <summary>
		/// Automatic printing without privileges asks the user in a Yes/No warning; any answer
		/// other than Yes throws NoPermission.
		/// </summary>
		public void print(JSPrintParams jsPrintParams)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanPrint)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}
			if (jsPrintParams.Interactive == JSPrintParams.InteractionLevelEnum.automatic && !m_oJSDoc.Document.JavaScriptContext.HasPrivileges())
			{
				DialogQuestion dialogQuestion = new DialogQuestion();
				dialogQuestion.SetupQuestion(CoreLoc.Translated.StrSecurityWarning, CoreLoc.Translated.WarnStrDocTryingToPrint, DialogQuestion.DialogQuestionEnum.Yes_No);
				dialogQuestion.Image = Dialog.DialogBoxImageEnu.Warning;
				if (dialogQuestion.ShowDialog(Redline.Core.ParentWindow) != DialogResult.Yes)
				{
					throw new JSError(JSErrorEnum.NoPermission);
				}
			}
			((Revu)Redline.Core).JSPrintDocParams(m_oJSDoc.Document, jsPrintParams);
		}

		/// <summary>
		/// A non-null printParms hands the call to the ScriptObject overload. bUI false without
		/// privileges raises the same warning prompt, and a missing nStart or nEnd is passed on as
		/// -1.
		/// </summary>
		public void print(bool bUI = true, int? nStart = null, int? nEnd = null, bool bSilent = false, bool bShrinkToFit = false, bool bPrintAsImage = false, bool bReverse = false, bool bAnnotations = true, ScriptObject printParms = null)
		{
			if (printParms != null)
			{
				print(printParms);
				return;
			}
			if (!m_oJSDoc.Document.DocSecurityFlags.CanPrint)
			{
				throw new JSError(JSErrorEnum.NoPermission);
			}
			if (!bUI && !m_oJSDoc.Document.JavaScriptContext.HasPrivileges())
			{
				DialogQuestion dialogQuestion = new DialogQuestion();
				dialogQuestion.SetupQuestion(CoreLoc.Translated.StrSecurityWarning, CoreLoc.Translated.WarnStrDocTryingToPrint, DialogQuestion.DialogQuestionEnum.Yes_No);
				dialogQuestion.Image = Dialog.DialogBoxImageEnu.Warning;
				if (dialogQuestion.ShowDialog(Redline.Core.ParentWindow) != DialogResult.Yes)
				{
					throw new JSError(JSErrorEnum.NoPermission);
				}
			}
			((Revu)Redline.Core).JSPrintDoc(m_oJSDoc.Document, bUI, nStart ?? -1, nEnd ?? -1, bSilent, bShrinkToFit, bPrintAsImage, bReverse, bAnnotations);
		}
	}

}
