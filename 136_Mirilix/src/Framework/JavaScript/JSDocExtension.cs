/*
 * Exposes viewer and document operations to scripts by registering native property and method
 * callbacks on a script document object. The constructor stores that object, and BuildProperties
 * and BuildMethods then register every callback on it. Most callbacks look up the document's view
 * context through Core.FindDocumentContext, read or change viewer state, and write any result into
 * the engine's return slot. A true return tells the engine the call succeeded, while false or a
 * JSObject.ThrowError result reports failure. Calls that change pages run inside document
 * transactions and set JavaScriptContext refresh flags so the view is rebuilt afterwards.
 */
namespace Mirilix.Framework.JavaScript
{
	using Mirilix.Framework.Dialogs;
	using Mirilix.Framework.View;
	using Mirilix.Properties;

	using DradeZa;
	using DradeZa.FDF;
	using DradeZa.JavaScript;
	using DradeZa.Util;

	using Mirilix.JavaScript;

	using ICSharpCode.SharpZipLib.Zip;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.ServiceModel;
	using System.Windows.Forms;
	using Mirilix.Core.Graphics;
	using JavaScript = Mirilix.JavaScript.JavaScriptEngine;
	using static Mirilix.Framework.Redline;

	public partial class JSDocExtension : IJSExtender
	{
		#region Fields (1) 

		/// <summary>
		/// Script-side document that receives every registration and supplies the Document each
		/// callback works on; it is set once in the constructor.
		/// </summary>
		private DradeZa.JavaScript.JSDoc m_parentDoc = null;

		#endregion Fields 

		#region Constructors (1) 

		public JSDocExtension(DradeZa.JavaScript.JSDoc pJSDoc)
			: base()
		{
            this.m_parentDoc = pJSDoc;
		}

		#endregion Constructors 

		#region Methods (9) 

		#region Public Methods (2) 

		/// <summary>
		/// Registers each property name with its native getter. Only layout, pageNum, zoom and
		/// zoomType get a setter; the rest pass null. The name "hidden" is served by get_external.
		/// The inner and outer rect names share one getter per pair, so innerAppWindowRect and
		/// innerDocWindowRect return the same rectangle, and so do the two outer names.
		/// </summary>
		public void BuildProperties()
		{
			m_parentDoc.BuildProperty(get_external, null, "hidden", JS_PropertyFlags.ReadOnly);

			m_parentDoc.BuildProperty(get_innerAppWindowRect, null, "innerAppWindowRect", JS_PropertyFlags.ReadOnly);
			m_parentDoc.BuildProperty(get_innerAppWindowRect, null, "innerDocWindowRect", JS_PropertyFlags.ReadOnly);

			m_parentDoc.BuildProperty(get_pageLayout, set_pageLayout, "layout", JS_PropertyFlags.PermitRead);

			m_parentDoc.BuildProperty(get_mouseX, null, "mouseX", JS_PropertyFlags.ReadOnly);
			m_parentDoc.BuildProperty(get_mouseY, null, "mouseY", JS_PropertyFlags.ReadOnly);

			m_parentDoc.BuildProperty(get_outerAppWindowRect, null, "outerAppWindowRect", JS_PropertyFlags.ReadOnly);
			m_parentDoc.BuildProperty(get_outerAppWindowRect, null, "outerDocWindowRect", JS_PropertyFlags.ReadOnly);

			m_parentDoc.BuildProperty(get_pageNum, set_pageNum, "pageNum", JS_PropertyFlags.PermitRead);
			m_parentDoc.BuildProperty(get_pageWindowRect, null, "pageWindowRect", JS_PropertyFlags.ReadOnly);

			m_parentDoc.BuildProperty(get_zoom, set_zoom, "zoom", JS_PropertyFlags.PermitRead);
			m_parentDoc.BuildProperty(get_zoomType, set_zoomType, "zoomType", JS_PropertyFlags.PermitRead);
		}///... BuildProperties [no sum]

		/// <summary>
		/// Registers each script method name with its handler. Every entry passes the same trailing
		/// 0, and each handler checks its own argument count. The script name "print" is bound to
		/// printJS.
		/// </summary>
		public void BuildMethods()
		{	
			m_parentDoc.BuildMethod(bringToFront, "bringToFront", 0);

			m_parentDoc.BuildMethod(closeDoc, "closeDoc", 0);

			m_parentDoc.BuildMethod(deletePages, "deletePages", 0);

			m_parentDoc.BuildMethod(exportAsFDF, "exportAsFDF", 0);

			m_parentDoc.BuildMethod(extractPages, "extractPages", 0);

			m_parentDoc.BuildMethod(flattenPages, "flattenPages", 0);

			m_parentDoc.BuildMethod(importAsFDF, "importAnFDF", 0);

			m_parentDoc.BuildMethod(insertPages, "insertPages", 0);

			m_parentDoc.BuildMethod(mailDoc, "mailDoc", 0);

			m_parentDoc.BuildMethod(mailForm, "mailForm", 0);

			m_parentDoc.BuildMethod(printJS, "print", 0);
		}///... BuildMethods [no sum]

		#endregion Public Methods 

		#region Private Methods (7) 

		// Native Methods 
		// properties ////////////////////
		private bool get_external(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			// The result is the inverse of finding a view context: false when the document has one
			// in the application, true when it has none. The getter returns true in both cases, so
			// reading it never raises a script error.
			DocumentContext m_pdfDocContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocContext != null)
			{
				JavaScript.SetBoolRVal(cx, false, ref pl);
			}
			else
			{
				JavaScript.SetBoolRVal(cx, true, ref pl);
			}
			return true;
		}///... get_external [no sum]////

		private bool get_innerAppWindowRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			// If ParentWindow is not a Control, the return slot is left unwritten but the getter
			// still reports success.
			Control ctl = Core.ParentWindow as Control;
			if (ctl != null)
			{
				// DisplayRectangle is client-relative, so it is converted to screen coordinates
				// before it becomes a script array.
				Rectangle rec = ctl.RectangleToScreen(ctl.DisplayRectangle);
				BBRectangle doc_pos = rec.ToBB();
				JSObject.RectangleToJSArray(cx, doc_pos, ref pl);
			}
			return true;
		}

		private bool get_pageLayout(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			// With no view context the slot is left unwritten and true is still returned. Layout
			// values outside the six listed cases read as "none".
			DocumentContext m_pdfDocContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocContext != null)
			{
				string result;
				switch (m_pdfDocContext.PageLayout)
				{
					case PageLayoutEnum.SinglePage:
						result = "SinglePage";
						break;
					case PageLayoutEnum.OneColumn:
						result = "OneColumn";
						break;
					case PageLayoutEnum.TwoColumnLeft:
						result = "TwoColumnLeft";
						break;
					case PageLayoutEnum.TwoColumnRight:
						result = "TwoColumnRight";
						break;
					case PageLayoutEnum.TwoPageLeft:
						result = "TwoPageLeft";
						break;
					case PageLayoutEnum.TwoPageRight:
						result = "TwoPageRight";
						break;
					default:
						result = "none";
						break;
				}
				JavaScript.SetStringRVal(cx, result, ref pl);
				return true;
			}
			return true;
		}///... get_pageLayout [no sum]////

		private bool set_pageLayout(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			DocumentContext m_pdfDocContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocContext != null)
			{
				IntPtr jStr;

				// The assigned value is coerced to a string first, so any script value is accepted
				// and then matched by name.
				jStr = JavaScript.JS_ValueToString(cx, vp);
				string js_to_bb = JavaScript.JS_GetStringBytes(cx, jStr);

				// A string that matches no case leaves PageLayout unchanged, yet RefreshDisplay is
				// still set below. The setter returns false only when no view context exists.
				switch (js_to_bb)
				{
					case "OneColumn":
						m_pdfDocContext.PageLayout = PageLayoutEnum.OneColumn;
						break;
					case "SinglePage":
						m_pdfDocContext.PageLayout = PageLayoutEnum.SinglePage;
						break;
					case "TwoColumnLeft":
						m_pdfDocContext.PageLayout = PageLayoutEnum.TwoColumnLeft;
						break;
					case "TwoColumnRight":
						m_pdfDocContext.PageLayout = PageLayoutEnum.TwoColumnRight;
						break;
					case "TwoPageLeft":
						m_pdfDocContext.PageLayout = PageLayoutEnum.TwoPageLeft;
						break;
					case "TwoPageRight":
						m_pdfDocContext.PageLayout = PageLayoutEnum.TwoPageRight;
						break;
				}
				m_parentDoc.Document.JavaScriptContext.RefreshDisplay = true;
				return true;
			}
			return false;
		}///... set_pageLayout [no sum]////

		/// <summary>
		/// Uses the bounds of the hosting Form, frame included, whereas the inner variant uses the
		/// parent control's client area.
		/// </summary>
		private bool get_outerAppWindowRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			Form pForm = null;
			Control ctl = Core.ParentWindow as Control;
			if (ctl != null)
			{
				pForm = ctl.FindForm();
				if (pForm != null)
				{
					Rectangle rec = pForm.Bounds;
					BBRectangle doc_pos = rec.ToBB();
					JSObject.RectangleToJSArray(cx, doc_pos, ref pl);
				}
			}
			return true;
		}

		private bool get_mouseX(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			DocumentCanvas activeCanvas = Core.ActiveDocumentCanvas;

			// The cursor's screen position is mapped to canvas client coordinates and then to PDF
			// coordinates through ScreenToPDF; get_mouseY runs the same chain and returns Y
			// instead of X.
			Point p = activeCanvas.PointToClient(Cursor.Position);
			BBPoint m_currentPoint = p.ToBB();
            m_currentPoint = activeCanvas.ScreenToPDF(m_currentPoint);
            JavaScript.SetIntRVal(cx, m_currentPoint.X, ref pl);
			return true;
		}

		private bool get_mouseY(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			DocumentCanvas activeCanvas = Core.ActiveDocumentCanvas;
			Point p = activeCanvas.PointToClient(Cursor.Position);
			BBPoint m_currentPoint = p.ToBB();
            m_currentPoint = activeCanvas.ScreenToPDF(m_currentPoint);
            JavaScript.SetIntRVal(cx, m_currentPoint.Y, ref pl);
			return true;
		}

		private bool get_pageNum(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			// A page that is currently being processed (index 0 or above) takes precedence over
			// the view's active page and is written directly with INT_TO_JSVAL. Otherwise the
			// active page index is returned, or -1 when the document has no view context.
			if (m_parentDoc.Document.PageIndexInProcess >= 0)
			{
				pl = JavaScript.INT_TO_JSVAL(m_parentDoc.Document.PageIndexInProcess);
			}
			else
			{
				DocumentContext m_pdfDocumentContext = Core.FindDocumentContext(m_parentDoc.Document);
				if (m_pdfDocumentContext != null)
				{
					JavaScript.SetIntRVal(cx, m_pdfDocumentContext.ActivePageIndex, ref pl);
				}
				else
				{
					JavaScript.SetIntRVal(cx, -1, ref pl);
				}
			}
			return true;
		}

		private bool set_pageNum(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			DocumentContext m_pdfDocumentContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocumentContext != null)
			{
				int newValue = JavaScript.JSVAL_TO_INT(vp);

				// Assigning the page that is already active does nothing. For example, setting
				// pageNum to 3 while page 3 is active skips both the assignment and the view
				// refresh.
				if (newValue != m_pdfDocumentContext.ActivePageIndex)
				{
					m_pdfDocumentContext.ActivePageIndex = newValue;
                    Core.DoViewRefresh(m_pdfDocumentContext.DocumentView);
				}
			}
			return true;
		}

		private bool get_pageWindowRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			DocumentCanvas activeCanvas = Core.ActiveDocumentCanvas;
			Rectangle rec = activeCanvas.RectangleToScreen(activeCanvas.DisplayRectangle);
			BBRectangle doc_pos = rec.ToBB();
			JSObject.RectangleToJSArray(cx, doc_pos, ref pl);
			return true;
		}

		private bool get_zoom(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			DocumentContext m_pdfDocumentContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocumentContext != null)
			{
				// Scale is a fraction and the script sees a percentage; a Scale of 1.25 reads as
				// 125. With no view context the property reads as null.
				double result = m_pdfDocumentContext.Scale * 100f;
				JavaScript.SetDoubleRVal(cx, result, ref pl);
			}
			else
			{
				JavaScript.SetNullRVal(cx, ref pl);
			}
			return true;
		}

		private bool set_zoom(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			DocumentContext m_pdfDocumentContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocumentContext != null)
			{
				double res = 0;
				JavaScript.JS_ValueToNumber(cx, vp, ref res);
				// This is the inverse of get_zoom: assigning 150 sets a scale of 1.5 and switches
				// the fit type to Custom.
				m_pdfDocumentContext.SetScale((float)(res / 100.0), ZoomFitEnu.Custom, true);
			}
			return true;
		}

		private bool get_zoomType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr pl)
		{
			DocumentContext m_pdfDocumentContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocumentContext != null)
			{
				string result;
				// Actual reads as "Preferred"; Custom and any unlisted fit type both read as
				// "NoVary".
				switch (m_pdfDocumentContext.ScaleType)
				{
					case ZoomFitEnu.Page:
						result = "FitPage";
						break;
					case ZoomFitEnu.Width:
						result = "FitWidth";
						break;
					case ZoomFitEnu.Height:
						result = "FitHeight";
						break;
					case ZoomFitEnu.Actual:
						result = "Preferred";
						break;
					case ZoomFitEnu.Custom:
					default:
						result = "NoVary";
						break;
				}

				JavaScript.SetStringRVal(cx, result, ref pl);
				return true;
			}
			return true;
		}

		private bool set_zoomType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			DocumentContext m_pdfDocumentContext = Core.FindDocumentContext(m_parentDoc.Document);
			if (m_pdfDocumentContext != null)
			{
				IntPtr jStr;

				jStr = JavaScript.JS_ValueToString(cx, vp);
				string js_to_bb = JavaScript.JS_GetStringBytes(cx, jStr);

				// Each branch keeps the current Scale and changes only the fit type, passing false
				// where set_zoom passes true. An unrecognised string falls through to Custom, the
				// same as "NoVary". Unlike set_pageLayout, this sets RefreshDocument rather than
				// RefreshDisplay, and it returns false only when there is no view context.
				switch (js_to_bb)
				{
					case "FitPage":
						m_pdfDocumentContext.SetScale(m_pdfDocumentContext.Scale, ZoomFitEnu.Page, false);
						break;
					case "FitWidth":
						m_pdfDocumentContext.SetScale(m_pdfDocumentContext.Scale, ZoomFitEnu.Width, false);
						break;
					case "FitHeight":
						m_pdfDocumentContext.SetScale(m_pdfDocumentContext.Scale, ZoomFitEnu.Height, false);
						break;
					case "Preferred":
						m_pdfDocumentContext.SetScale(m_pdfDocumentContext.Scale, ZoomFitEnu.Actual, false);
						break;
					case "NoVary":
					default:
						m_pdfDocumentContext.SetScale(m_pdfDocumentContext.Scale, ZoomFitEnu.Custom, false);
						break;
				}
				m_parentDoc.Document.JavaScriptContext.RefreshDocument = true;
				return true;
			}

			return false;
		}///... set_zoomType [no sum]////

        // methods ////////////////

		private bool bringToFront(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// bringToFront takes no arguments; any argument raises BadParameters before the
			// document is activated.
			if (argc != 0)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			Core.ActivateDocument(m_parentDoc.Document);
			return true;
		}

        private bool closeDoc(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc > 1)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			// Only names present in the returned map are read, so bNoSave stays false unless the
			// caller supplies it.
			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "bNoSave");
			bool bNoSave = false;
			if (mapp.ContainsKey("bNoSave"))
			{
				bNoSave = JavaScript.JSVAL_TO_BOOLEAN(mapp["bNoSave"]);
			}
			Core.Container.CloseDocument(m_parentDoc.Document, bNoSave);

			return true;
		}

		private bool deletePages(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{		
			// The assemble permission is checked before the argument count, so a document without
			// that permission reports NotPermitted even for a call with too many arguments.
			if ((!m_parentDoc.Document.DocSecurityFlags.CanAssembleDocument))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			if (argc > 2)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "nStart", "nEnd");
			int nStart = 0;
			int nEnd = 0;
			if (mapp.ContainsKey("nStart"))
			{
				nStart = JavaScript.JSVAL_TO_INT(mapp["nStart"]);
			}
			// nEnd defaults to nStart, so deletePages({nStart: 2}) removes only page 2, and a call
			// with no arguments removes page 0.
			if (mapp.ContainsKey("nEnd"))
			{
				nEnd = JavaScript.JSVAL_TO_INT(mapp["nEnd"]);
			}
			else
			{
				nEnd = nStart;
			}
			// Only the outer bounds are checked against the page count. If nEnd is below nStart,
			// the loop adds no pages and an empty list reaches Delete.
			if (nStart < 0 || nEnd >= m_parentDoc.Document.DocCatalog.Pages.Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.PageOutOfBounds);
			}
			List<int> delPgs = new List<int>();
			// Builds the inclusive range; nStart 1 and nEnd 3 give pages 1, 2 and 3.
			for (int i = nStart; i <= nEnd; ++i)
			{
				delPgs.Add(i);
			}

			Document doc = m_parentDoc.Document;
			// The rebuild and refresh flags are set before the transaction starts. The finally
			// block ends the transaction even if Delete throws, and Delete's result becomes the
			// script call's result.
			doc.TransactionSetRebuildDoc();
			doc.JavaScriptContext.RefreshDocument = true;
			try
			{
				doc.TransactionStart("*");
				return doc.DocCatalog.Pages.Delete(delPgs, false, out _);
			}
			finally
			{
				doc.TransactionEnd();
			}
		}

		private bool exportAsFDF(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc > 6)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "bAllFields", "bNoPassword", "aFields", "bFlags", "cPath", "bAnnotations");

			bool bNoPassword = true;
			List<string> aFields = null;
			string cPath = null;
			bool bAnnotations = false;

			if (mapp.ContainsKey("bAllFields"))
			{
				JavaScript.JSVAL_TO_BOOLEAN(mapp["bAllFields"]);
			}
			if (mapp.ContainsKey("bNoPassword"))
			{
				bNoPassword = JavaScript.JSVAL_TO_BOOLEAN(mapp["bNoPassword"]);
			}
			IntPtr val;
			// aFields accepts a single string, which becomes a one-element list, or an array from
			// which only string elements are kept. For example, ["name", 5, "zip"] yields "name"
			// and "zip". A null or absent value leaves aFields null.
			if (mapp.TryGetValue("aFields", out val))
			{
                if (!JavaScript.JSVAL_IS_NULL(val))
                {
                    if (JavaScript.JSVAL_IS_STRING(val))
                    {
                        aFields = new List<string>();
                        IntPtr jstr = JavaScript.JS_ValueToString(cx, val);
                        aFields.Add(JavaScript.JS_GetStringBytes(cx, jstr));
                    }
                    else if (JavaScript.JSVAL_IS_OBJECT(val))
                    {
                        IntPtr array_obj = JavaScript.JSVAL_TO_OBJECT(val);
                        if (JavaScript.JS_IsArrayObject(cx, array_obj))
                        {
                            uint length = 0;
                            if (JavaScript.JS_GetArrayLength(cx, array_obj, ref length) && (length >= 0))
                            {
                                aFields = new List<string>();
                                for (int i = 0; i < length; ++i)
                                {
                                    IntPtr temp = IntPtr.Zero;
                                    if (JavaScript.JS_GetElement(cx, array_obj, i, ref temp))
                                    {
                                        if (JavaScript.JSVAL_IS_STRING(temp))
                                        {
                                            IntPtr jstr = JavaScript.JS_ValueToString(cx, temp);
                                            aFields.Add(JavaScript.JS_GetStringBytes(cx, jstr));
                                        }
                                    }
                                }
                            }
                        }
                    }
				}
			}
			if (mapp.ContainsKey("bFlags"))
			{
				JavaScript.JSVAL_TO_BOOLEAN(mapp["bFlags"]);
			}

            bool canCreateFile = false;
            // The target path is resolved with .fdf as its extension. A false return ends the call
            // with false, and the resulting canCreateFile flag is passed on to SaveAs.
            if (!JSObject.GetFileNameFromArgs(cx, m_parentDoc.Document, mapp, "cPath", "", ".fdf", true, out canCreateFile, out cPath))
            {
				return false;
			}

			if (mapp.ContainsKey("bAnnotations"))
			{
				bAnnotations = JavaScript.JSVAL_TO_BOOLEAN(mapp["bAnnotations"]);
			}

			// The form-fill permission is checked only after all arguments are parsed.
			// bAnnotations chooses between exporting forms only and exporting forms plus
			// annotations.
			if (m_parentDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				SaveAsType exportMode = (bAnnotations)
					? SaveAsType.FDF_FORMS_AND_ANNOTS
					: SaveAsType.FDF_FORMS;
				Core.SaveAs(m_parentDoc.Document, exportMode, canCreateFile, cPath, bNoPassword, aFields, null, false, false, false, false);
			}
			else
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			return true;
		}

		private bool flattenPages(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// Flattening requires both edit permission and remote-save permission.
			if (!m_parentDoc.Document.DocSecurityFlags.CanEdit || !m_parentDoc.Document.DocSecurityFlags.CanSaveRemote)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			if (argc > 3)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "nStart", "nEnd", "nNonPrint");

			Document pdfDoc = m_parentDoc.Document;

			int nStart = 0;
			// The default range is the whole document. nStart alone narrows it to that one page,
			// and nEnd overrides the end. For a 10-page document: no arguments gives 0..9,
			// {nStart:4} gives 4..4, and {nStart:4, nEnd:6} gives 4..6.
			int nEnd = pdfDoc.DocCatalog.Pages.Count - 1;
			if (mapp.ContainsKey("nStart"))
			{
				nStart = JavaScript.JSVAL_TO_INT(mapp["nStart"]);
				nEnd = nStart;
			}
			if (mapp.ContainsKey("nEnd"))
			{
				nEnd = JavaScript.JSVAL_TO_INT(mapp["nEnd"]);
			}

			if (nStart < 0 || nEnd >= pdfDoc.DocCatalog.Pages.Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.PageOutOfBounds);
			}

			List<int> pageList = new List<int>();
			for (int i = nStart; i <= nEnd; ++i)
			{
				pageList.Add(i);
			}
			// An empty range, which happens when nEnd is below nStart, is reported as
			// PageOutOfBounds.
			if (pageList.Count == 0)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.PageOutOfBounds);
			}

			// Before any markup is flattened, the current input annotation is cleared, and every
			// view context of this document drops its active and focused annotation.
			Core.InputManager.CurrentInputAnnotation = null;

			List<DocumentContext> contexts = Core.GetDocumentContexts(pdfDoc);
			if (contexts != null)
			{
				foreach (DocumentContext context in contexts)
				{
					context.ActiveAnnotation = null;
					context.ClearFocusedAnnotation();
				}
			}
			pdfDoc.TransactionStart("*");
			// One options object is built once and reused for every page in the loop.
			FlattenMarkupOptions m_meltMarkupOptions = new FlattenMarkupOptions(pdfDoc.Documents, false, true);
			for (int i = 0; i < pageList.Count; ++i)
			{
				pdfDoc.DocCatalog.Pages[pageList[i]].FlattenMarkups(m_meltMarkupOptions, true, -1, false, null);
			}

			pdfDoc.TransactionEnd();
			// Here the rebuild flag is set after the transaction ends, whereas deletePages sets it
			// before the transaction starts.
			pdfDoc.TransactionSetRebuildDoc();
			pdfDoc.JavaScriptContext.RefreshDocument = true;

			return true;
		}///... flattenPages [no sum]////

		private bool importAsFDF(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// The entry check passes if either commenting or form filling is allowed, but the
			// import below still requires form-fill permission and raises NotPermitted otherwise.
			if (!m_parentDoc.Document.DocSecurityFlags.CanComment && !m_parentDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			if (argc > 1)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "cPath");

			string cPath = null;
			bool canCreateFile = false;
            // The path resolver's return value is not checked. If the resolved path does not
            // exist, including when no path was given, the path is cleared and an open-file dialog
            // is forced. Cancelling the dialog returns false.
            JSObject.GetFileNameFromArgs(cx, m_parentDoc.Document, mapp, "cPath", "", ".fdf", false, out canCreateFile, out cPath);
			if (!System.IO.File.Exists(cPath))
			{
				canCreateFile = true;
				cPath = "";
			}
            if (canCreateFile && !Core.ShowOpenFileDialog(Resources.StrImportFDF, ref cPath, ".fdf"))
            {
				return false;
			}

			if (m_parentDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				FDFDocument fdfDoc = null;

				// The FDF file is imported into this document, and the document is then flagged
				// for refresh.
				fdfDoc = new FDFDocument(m_parentDoc.Document, cPath);
				fdfDoc.Import();
				m_parentDoc.Document.JavaScriptContext.RefreshDocument = true;
			}
			else
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			return true;
		}

		private bool insertPages(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// Inserting pages needs a privileged script context and assemble permission, and it
			// takes between one and four arguments.
			if (!m_parentDoc.Document.JavaScriptContext.HasPrivileges())
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}

			if ((!m_parentDoc.Document.DocSecurityFlags.CanAssembleDocument))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			if ((argc < 1) || (argc > 4))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "nPage", "cPath", "nStart", "nEnd");

			IntPtr pgVal;
			// nPage defaults to 0 and is passed to Insert as nPg + 1, so the default passes index
			// 1.
			int nPg = 0;
			if (mapp.TryGetValue("nPage", out pgVal))
			{
				nPg = JavaScript.JSVAL_TO_INT(pgVal);
			}

			string cPath = null;
			bool canCreateFile = false;
            // Unlike exportAsFDF, the default file name here is null and the extension is .pdf.
            // When canCreateFile is set, the user picks the source file instead.
            if (!JSObject.GetFileNameFromArgs(cx, m_parentDoc.Document, mapp, "cPath", null, ".pdf", true, out canCreateFile, out cPath))
            {
				return false;
			}
            if (canCreateFile && !Core.ShowOpenFileDialog(Resources.StrInsertPages, ref cPath, ".pdf"))
            {
				return false;
			}

			Documents docs;
			// A missing file, or an Open that does not report Success, ends at the FileNotFound
			// error below.
			if (System.IO.File.Exists(cPath))
			{
				// The source PDF is opened in its own Documents collection. The finally block
				// closes that collection on every path, including the early PageOutOfBounds
				// returns.
				docs = new Documents();
				Documents.DocumentOpenResultEnu docOpenResult = default(Documents.DocumentOpenResultEnu);
				try
				{
					Document newDoc = docs.Open(cPath, out docOpenResult);
					if (docOpenResult == Documents.DocumentOpenResultEnu.Success)
					{
						int insStart = 0;
						int insEnd = newDoc.DocCatalog.Pages.Count - 1;
						// Uses the same range defaults as flattenPages, but bounded by the source
						// document's page count rather than this document's.
						if (mapp.TryGetValue("nStart", out pgVal))
						{
							insStart = JavaScript.JSVAL_TO_INT(pgVal);
							insEnd = insStart;
						}
						if (mapp.TryGetValue("nEnd", out pgVal))
						{
							insEnd = JavaScript.JSVAL_TO_INT(pgVal);
						}

						if (insStart < 0 || insEnd >= newDoc.DocCatalog.Pages.Count)
						{
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.PageOutOfBounds);
						}

						List<int> insPgs = new List<int>();
						for (int i = insStart; i <= insEnd; ++i)
						{
							insPgs.Add(i);
						}
						if (insPgs.Count == 0)
						{
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.PageOutOfBounds);
						}

						Document pdfDoc = m_parentDoc.Document;
						// The insert runs inside a transaction on the target document; the
						// document is then marked for rebuild and refresh.
						pdfDoc.TransactionStart("*");
						pdfDoc.DocCatalog.Pages.Insert(nPg + 1, newDoc, insPgs, false, false, false, false, false, -1);
						pdfDoc.TransactionEnd();
						pdfDoc.TransactionSetRebuildDoc();
						pdfDoc.JavaScriptContext.RefreshDocument = true;
						return true;
					}
				}
				finally
				{
					docs.CloseAll(false, false);
				}
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.FileNotFound);
		}

		private bool mailDoc(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// Mailing is allowed if the document permits saving or Core.ProcessIsRegistered
			// returns true; it is refused only when both are false.
			if (!m_parentDoc.Document.DocSecurityFlags.CanSave && !Core.ProcessIsRegistered())
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			if ((argc > 6))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg");

			Document pdfDoc = m_parentDoc.Document;
			IntPtr ptr;
			bool bUI = false;
			string cTo = null;
			string cCc = null;
			string cBcc = null;
			string cSubject = null;
			string cMsg = null;
			if (mapp.TryGetValue("bUI", out ptr))
			{
				bUI = JavaScript.JSVAL_TO_BOOLEAN(ptr);
			}
			if (mapp.TryGetValue("cTo", out ptr))
			{
				cTo = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cCc", out ptr))
			{
				cCc = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cBcc", out ptr))
			{
				cBcc = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cSubject", out ptr))
			{
				cSubject = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cMsg", out ptr))
			{
				cMsg = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}

			try
			{
				// The document is saved to a temporary .pdf whose path is derived from its full
				// file name, using the Publish save type. If the save fails, the script gets
				// CouldNotGenerateFile.
				string tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(pdfDoc.FullFileName, ".pdf");
                if (pdfDoc.SaveAsTempFile(tempFile, Document.SaveTypeEnum.Publish))
				{
					List<string> Mail_To = null;
					// Each address string is normalised into a list only when it is non-empty;
					// otherwise null is passed for that recipient group.
					if (!String.IsNullOrEmpty(cTo))
					{
						Mail_To = Mirilix.Utilities.EmailAttachment.NormalizeEmail(cTo);
					}
					List<string> Mail_Cc = null;
					if (!String.IsNullOrEmpty(cCc))
					{
						Mail_Cc = Mirilix.Utilities.EmailAttachment.NormalizeEmail(cCc);
					}
					List<string> Mail_Bcc = null;
					if (!String.IsNullOrEmpty(cBcc))
					{
						Mail_Bcc = Mirilix.Utilities.EmailAttachment.NormalizeEmail(cBcc);
					}
					// send
					Mirilix.Utilities.EmailAttachment.Email(Core.ParentWindow.Handle, Mail_To, Mail_Cc, Mail_Bcc, cSubject, cMsg, tempFile);
				}
				else
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.CouldNotGenerateFile);
				}
			}
			catch (Exception exc)
			{
				// Any exception is reported and the call returns false, without a script error
				// code.
				DradeZa.Util.PDFUtil.Report.Err(exc);
				return false;
			}

			return true;
		}

		private bool mailForm(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!m_parentDoc.Document.DocSecurityFlags.CanSave && !Core.ProcessIsRegistered())
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}
			if (argc > 6)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.BadParameters);
			}

			System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg");

			Document pdfDoc = m_parentDoc.Document;
			IntPtr ptr;
			bool bUI = false;
			string cTo = null;
			string cCc = null;
			string cBcc = null;
			string cSubject = null;
			string cMsg = null;

			if (mapp.TryGetValue("bUI", out ptr))
			{
				bUI = JavaScript.JSVAL_TO_BOOLEAN(ptr);
			}

			if (mapp.TryGetValue("cTo", out ptr))
			{
				cTo = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cCc", out ptr))
			{
				cCc = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cBcc", out ptr))
			{
				cBcc = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cSubject", out ptr))
			{
				cSubject = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			if (mapp.TryGetValue("cMsg", out ptr))
			{
				cMsg = JavaScript.JS_GetStringBytes(cx, JavaScript.JS_ValueToString(cx, ptr));
			}
			try
			{
				string tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(pdfDoc.FullFileName, ".pdf");
				// Follows the same permission, argument and address handling as mailDoc, but the
				// attachment is an FDF export of the document's form data rather than the saved
				// PDF.
				FDFDocument fdfDoc = new FDFDocument(pdfDoc);
				if (fdfDoc.Export(tempFile, true, false, true, false, null, false))
				{
					List<string> Mail_To = null;
					if (!string.IsNullOrEmpty(cTo))
					{
						Mail_To = Mirilix.Utilities.EmailAttachment.NormalizeEmail(cTo);
					}
					List<string> Mail_Cc = null;
					if (!string.IsNullOrEmpty(cCc))
					{
						Mail_Cc = Mirilix.Utilities.EmailAttachment.NormalizeEmail(cCc);
					}
					List<string> Mail_Bcc = null;
					if (!string.IsNullOrEmpty(cBcc))
					{
						Mail_Bcc = Mirilix.Utilities.EmailAttachment.NormalizeEmail(cBcc);
					}

					// send
					Mirilix.Utilities.EmailAttachment.Email(Core.ParentWindow.Handle, Mail_To, Mail_Cc, Mail_Bcc, cSubject, cMsg, tempFile);
					// The call returns true only after Email is called. If the export fails, or an
					// exception is reported, control falls through to CouldNotGenerateFile.
					return true;
				}
			}
			catch (Exception exc)
			{
				DradeZa.Util.PDFUtil.Report.Err(exc);
			}

			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.CouldNotGenerateFile);
		}

		private bool printJS(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			// Print permission is checked first, before any arguments are examined.
			if (!m_parentDoc.Document.DocSecurityFlags.CanPrint)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
			}

			JSPrintParams pPrintParams = null;
			// A single argument is tried as a print-params object first. If GetPrintParams returns
			// null, the arguments are parsed as individual options instead.
			if (argc == 1)
			{
				pPrintParams = m_parentDoc.GetPrintParams(argv[0]);
			}
			if (pPrintParams == null)
			{
				System.Collections.Generic.Dictionary<string, IntPtr> mapp = m_parentDoc.ProcessOptionalParameters(cx, argc, argv, "bUI", "nStart", "nEnd", "bSilent", "bShrinkToFit", "bPrintAsImage", "bReverse", "bAnnotations", "printParams");

				if (mapp.ContainsKey("printParams"))
				{
					pPrintParams = m_parentDoc.GetPrintParams(mapp["printParams"]);
				}
				else
				{
					// Defaults when an option is absent: UI shown, nStart and nEnd at -1,
					// annotations printed, and every other flag off.
					bool bUI = true;
					int nStart = -1;
					int nEnd = -1;
					bool bSilent = false;
					bool bShrinkToFit = false;
					bool bPrintAsImage = false;
					bool bReverse = false;
					bool bAnnotations = true;

					if (mapp.ContainsKey("bUI"))
					{
						bUI = JavaScript.JSVAL_TO_BOOLEAN(mapp["bUI"]);
					}
					// A print without UI from an unprivileged script context asks the user first.
					// Any answer other than Yes raises NotPermitted.
					if (!bUI)
					{
						if (!m_parentDoc.Document.JavaScriptContext.HasPrivileges())
						{
							DialogQuestion warningDialog = new DialogQuestion();
							warningDialog.SetupQuestion(Resources.StrSecurityWarning, Resources.WarnStrDocTryingToPrint, DialogQuestion.DialogQuestionEnum.Yes_No);
							warningDialog.Image = Dialog.DialogBoxImageEnu.Warning;
							if (warningDialog.ShowDialog(Core.ParentWindow) != DialogResult.Yes)
							{
								return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
							}
						}
					}
					if (mapp.ContainsKey("nStart"))
					{
						nStart = JavaScript.JSVAL_TO_INT(mapp["nStart"]);
					}
					if (mapp.ContainsKey("nEnd"))
					{
						nEnd = JavaScript.JSVAL_TO_INT(mapp["nEnd"]);
					}
					if (mapp.ContainsKey("bSilent"))
					{
						bSilent = JavaScript.JSVAL_TO_BOOLEAN(mapp["bSilent"]);
					}
					if (mapp.ContainsKey("bShrinkToFit"))
					{
						bShrinkToFit = JavaScript.JSVAL_TO_BOOLEAN(mapp["bShrinkToFit"]);
					}
					if (mapp.ContainsKey("bPrintAsImage"))
					{
						bPrintAsImage = JavaScript.JSVAL_TO_BOOLEAN(mapp["bPrintAsImage"]);
					}
					if (mapp.ContainsKey("bReverse"))
					{
						bReverse = JavaScript.JSVAL_TO_BOOLEAN(mapp["bReverse"]);
					}
					if (mapp.ContainsKey("bAnnotations"))
					{
						bAnnotations = JavaScript.JSVAL_TO_BOOLEAN(mapp["bAnnotations"]);
					}

					// The individual-options path returns Core.Print's result directly and never
					// reaches the print-params branch below.
					return Core.Print(m_parentDoc.Document, bUI, nStart, nEnd, bSilent, bShrinkToFit, bPrintAsImage, bReverse, bAnnotations);
				}
			}
			if (pPrintParams != null)
			{
				// For a print-params object, only the automatic interaction level triggers the
				// same confirmation prompt.
				if (pPrintParams.Interactive == JSPrintParams.InteractionLevelEnum.automatic)
				{
					if (!m_parentDoc.Document.JavaScriptContext.HasPrivileges())
					{
						DialogQuestion warningDialog = new DialogQuestion();
						warningDialog.SetupQuestion(Resources.StrSecurityWarning, Resources.WarnStrDocTryingToPrint, DialogQuestion.DialogQuestionEnum.Yes_No);
						warningDialog.Image = Dialog.DialogBoxImageEnu.Warning;
						if (warningDialog.ShowDialog(Core.ParentWindow) != DialogResult.Yes)
						{
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotPermitted);
						}
					}
				}
				return Core.Print(m_parentDoc.Document, pPrintParams);
			}
			// Reached only when a printParams option was given but GetPrintParams returned null;
			// the call then succeeds without printing.
			return true;
		}

		#endregion Private Methods 

		#endregion Methods 
	} //... end of class JSDocExtension
} //... end of namespace Mirilix.Framework.JavaScript
