/*
 * Exposes the view state and document operations of an open PDF to scripts run by the embedded
 * JavaScript engine. BuildProperties and BuildMethods register callbacks on the JSDoc wrapper.
 * Most callbacks look up the document's tab through FindPDFDocumentTab on each call, so a document
 * with no tab gets a fallback value, a false result or a silent no-op depending on the member.
 * Property callbacks read or write the pVP slot. Most methods parse named arguments with
 * ProcessOptionalParameters, check the document's security flags, report problems through
 * JSObject.ThrowError, and on edits mark the JavaScript context for refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.FDF;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities;

namespace Mirilix.Redline.JavaScript
{

	/// <summary>
	/// Implements IJSExtender for one document: it holds the application object and the script-side
	/// document wrapper, and adds the members below to that wrapper when BuildProperties and
	/// BuildMethods are called.
	/// </summary>
	public class JSDocExtension : IJSExtender
	{

		/// <summary>
		/// Application object used to find the tab, the active view and the form, and to save,
		/// print, mail and close.
		/// </summary>
		Redline m_Redline;
		/// <summary>
		/// Script wrapper whose Doc is the document every member acts on; BuildProperty and
		/// BuildMethod register on it.
		/// </summary>
		JSDoc m_JSDoc;

		public JSDocExtension(Redline pRedline, JSDoc pJSDoc)
		{
			m_JSDoc = pJSDoc;
			m_Redline = pRedline;
		}

		public void BuildProperties()
		{
			// Every property is enumerable; those also flagged read-only get a null setter, and
			// only layout, pageNum, zoom and zoomType are writable.
			m_JSDoc.BuildProperty(Hidden, null, "hidden", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			// Both inner rectangles come from DocumentGetter, so they report the same canvas area.
			m_JSDoc.BuildProperty(DocumentGetter, null, "innerAppWindowRect", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			m_JSDoc.BuildProperty(DocumentGetter, null, "innerDocWindowRect", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			m_JSDoc.BuildProperty(LayoutGetter, LayoutSetter, "layout", (byte)JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE);
			m_JSDoc.BuildProperty(MouseX, null, "mouseX", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			m_JSDoc.BuildProperty(MouseY, null, "mouseY", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			// Both outer rectangles come from AppWindowSetter, which reads the bounds of the
			// containing form; pageWindowRect below reads the active document view instead.
			m_JSDoc.BuildProperty(AppWindowSetter, null, "outerAppWindowRect", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			m_JSDoc.BuildProperty(AppWindowSetter, null, "outerDocWindowRect", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			m_JSDoc.BuildProperty(PageNumGetter, PageNumSetter, "pageNum", (byte)JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE);
			m_JSDoc.BuildProperty(AppWindowGetter, null, "pageWindowRect", (byte)(JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE | JSObject.JSPropFlagsEnum.JSPROP_READONLY));
			m_JSDoc.BuildProperty(ScaleGetter, ScaleSetter, "zoom", (byte)JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE);
			m_JSDoc.BuildProperty(ScaleTypeGetter, ScaleTypeSetter, "zoomType", (byte)JSObject.JSPropFlagsEnum.JSPROP_ENUMERATE);
		}

		/// <summary>
		/// Reports false when the document has a tab in the application and true when it has none;
		/// the property itself always succeeds.
		/// </summary>
		bool Hidden(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);
			if (lTab != null)
			{
				pVP = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
			}
			else
			{
				pVP = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
			}
			return true;
		}

		/// <summary>
		/// Converts the canvas display rectangle to screen coordinates and returns it as a script
		/// array; it reads m_Canvas, not this document's tab.
		/// </summary>
		bool DocumentGetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			var lRect = m_Redline.m_Canvas.RectangleToScreen(m_Redline.m_Canvas.DisplayRectangle);
			pVP = JSObject.RectangleToJSArray(pContext, lRect);

			return true;
		}

		/// <summary>
		/// Maps the tab's layout enum to its script name, with any other value giving "none".
		/// Without a tab it returns false and leaves pVP as it was.
		/// </summary>
		bool LayoutGetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				switch (lTab.ViewManager.View.Layout)
				{
					case PageLayoutEnum.OneColumn:
						{
							string lLayout = "OneColumn";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case PageLayoutEnum.Single:
						{
							string lLayout = "SinglePage";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case PageLayoutEnum.TwoColumnLeft:
						{
							string lLayout = "TwoColumnLeft";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case PageLayoutEnum.TwoColumnRight:
						{
							string lLayout = "TwoColumnRight";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case PageLayoutEnum.TwoPageLeft:
						{
							string lLayout = "TwoPageLeft";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case PageLayoutEnum.TwoPageRight:
						{
							string lLayout = "TwoPageRight";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					default:
						{
							string lLayout = "none";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lLayout, Convert.ToUInt32(lLayout.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
				}
			}
			return false;
		}

		/// <summary>
		/// Accepts the same names LayoutGetter returns, so a value read can be written back; an
		/// unknown name leaves the layout unchanged. Without a tab it returns false.
		/// </summary>
		bool LayoutSetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				// The value is converted to a string first, so a non-string value is matched by
				// its string form.
				nint lStr = JavaScriptEngine.JS_ValueToString(pContext, pVP);
				string lLayout = JavaScriptEngine.JS_GetStringBytes(lStr);
				switch (lLayout)
				{
					case "OneColumn":
						{
							lTab.ViewManager.View.Layout = PageLayoutEnum.OneColumn;
							break;
						}
					case "SinglePage":
						{
							lTab.ViewManager.View.Layout = PageLayoutEnum.Single;
							break;
						}
					case "TwoColumnLeft":
						{
							lTab.ViewManager.View.Layout = PageLayoutEnum.TwoColumnLeft;
							break;
						}
					case "TwoColumnRight":
						{
							lTab.ViewManager.View.Layout = PageLayoutEnum.TwoColumnRight;
							break;
						}
					case "TwoPageLeft":
						{
							lTab.ViewManager.View.Layout = PageLayoutEnum.TwoPageLeft;
							break;
						}
					case "TwoPageRight":
						{
							lTab.ViewManager.View.Layout = PageLayoutEnum.TwoPageRight;
							break;
						}
				}
				// Set after a recognised or an unknown name alike, so the display is refreshed
				// even when the layout did not change.
				m_JSDoc.Doc.JavaScriptContext.RefreshDisplay = true;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the bounds of the form that contains m_Redline as a script array; the rectangle
		/// does not depend on this document.
		/// </summary>
		bool AppWindowSetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			Form lForm = m_Redline.FindForm();
			Rectangle lRect = lForm.Bounds;
			pVP = JSObject.RectangleToJSArray(pContext, lRect);
			return true;
		}

		/// <summary>
		/// Takes the cursor's screen position, converts it to client coordinates of the active
		/// document view and then to PDF coordinates through ScreenToPDF; the active view may
		/// belong to a document other than m_JSDoc.
		/// </summary>
		bool MouseX(nint pContext, nint pObj, int pID, ref int pVP)
		{
			DocumentView lView = m_Redline.ActiveViewManager.DocumentView;
			Point lMouseLocation = lView.ScreenToPDF(lView.PointToClient(Cursor.Position));
			pVP = JavaScriptEngine.INT_TO_JSVAL(lMouseLocation.X);
			return true;
		}

		/// <summary>
		/// Same conversion as MouseX, returning the Y component.
		/// </summary>
		bool MouseY(nint pContext, nint pObj, int pID, ref int pVP)
		{
			DocumentView lView = m_Redline.ActiveViewManager.DocumentView;
			Point lMouseLocation = lView.ScreenToPDF(lView.PointToClient(Cursor.Position));
			pVP = JavaScriptEngine.INT_TO_JSVAL(lMouseLocation.Y);
			return true;
		}

		/// <summary>
		/// Returns the current page number of the tab's view, or -1 when the document has no tab.
		/// </summary>
		bool PageNumGetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				pVP = JavaScriptEngine.INT_TO_JSVAL(lTab.ViewManager.View.CurrentPageNumber);
			}
			else
			{
				pVP = JavaScriptEngine.INT_TO_JSVAL(-1);
			}
			return true;
		}

		/// <summary>
		/// Writes the converted integer straight to CurrentPageNumber with no range check here;
		/// without a tab the write is skipped and success is still reported.
		/// </summary>
		bool PageNumSetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				lTab.ViewManager.View.CurrentPageNumber = JavaScriptEngine.JSVAL_TO_INT(pVP);
			}

			return true;
		}

		/// <summary>
		/// Screen rectangle of the active document view's display area, which backs pageWindowRect.
		/// </summary>
		bool AppWindowGetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			var lRect = m_Redline.ActiveViewManager.DocumentView.RectangleToScreen(m_Redline.ActiveViewManager.DocumentView.DisplayRectangle);
			pVP = JSObject.RectangleToJSArray(pContext, lRect);

			return true;
		}

		/// <summary>
		/// Scripts see zoom as a percentage: a view Scale of 1.25 is returned as 125.
		/// </summary>
		bool ScaleGetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				double lScale = lTab.ViewManager.View.Scale * 100.0f;
				JavaScriptEngine.JS_NewNumberValue(pContext, lScale, ref pVP);
			}
			else
			{
				// Without a tab, pVP is written as the raw value 0 instead of going through a
				// conversion helper.
				pVP = 0;
			}
			return true;
		}

		/// <summary>
		/// Inverse of ScaleGetter: a script value of 150 becomes a Scale of 1.5 and the fit type
		/// becomes Custom, so a fixed zoom replaces any fit-to-page or fit-to-width mode.
		/// </summary>
		bool ScaleSetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				double lScale = 0;
				// lScale starts at 0 and is passed by ref to receive the converted number.
				JavaScriptEngine.JS_ValueToNumber(pContext, pVP, ref lScale);
				lTab.ViewManager.View.SetScale((float)(lScale / 100), ZoomFitEnu.Custom, true);
			}

			return true;
		}

		/// <summary>
		/// Maps the view's fit mode to a script name; Actual is reported as "Preferred", and Custom
		/// or any other value as "NoVary". Without a tab it returns false.
		/// </summary>
		bool ScaleTypeGetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				switch (lTab.ViewManager.View.ScaleType)
				{
					case (ZoomFitEnu.Page):
						{
							string lZoomFit = "FitPage";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lZoomFit, Convert.ToUInt32(lZoomFit.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case (ZoomFitEnu.Width):
						{
							string lZoomFit = "FitWidth";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lZoomFit, Convert.ToUInt32(lZoomFit.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case (ZoomFitEnu.Height):
						{
							string lZoomFit = "FitHeight";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lZoomFit, Convert.ToUInt32(lZoomFit.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case (ZoomFitEnu.Actual):
						{
							string lZoomFit = "Preferred";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lZoomFit, Convert.ToUInt32(lZoomFit.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
					case (ZoomFitEnu.Custom):
					default:
						{
							string lZoomFit = "NoVary";
							nint lStr = JavaScriptEngine.JS_NewStringCopyN(pContext, lZoomFit, Convert.ToUInt32(lZoomFit.Length));
							pVP = JavaScriptEngine.STRING_TO_JSVAL(lStr);
							return true;
						}
				}
			}
			return false;
		}

		/// <summary>
		/// Changes only the fit mode and passes the current Scale back unchanged; an unrecognised
		/// name falls through to Custom. Unlike ScaleSetter, the final SetScale argument is false.
		/// </summary>
		bool ScaleTypeSetter(nint pContext, nint pObj, int pID, ref int pVP)
		{
			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);

			if (lTab != null)
			{
				nint lStr = JavaScriptEngine.JS_ValueToString(pContext, pVP);
				string lZoomType = JavaScriptEngine.JS_GetStringBytes(lStr);

				switch (lZoomType)
				{
					case ("Preferred"):
						{
							lTab.ViewManager.View.SetScale(lTab.ViewManager.View.Scale, ZoomFitEnu.Actual, false);
							break;
						}
					case ("FitHeight"):
						{
							lTab.ViewManager.View.SetScale(lTab.ViewManager.View.Scale, ZoomFitEnu.Height, false);
							break;
						}
					case ("FitPage"):
						{
							lTab.ViewManager.View.SetScale(lTab.ViewManager.View.Scale, ZoomFitEnu.Page, false);
							break;
						}
					case ("FitWidth"):
						{
							lTab.ViewManager.View.SetScale(lTab.ViewManager.View.Scale, ZoomFitEnu.Width, false);
							break;
						}
					case ("NoVary"):
					default:
						{
							lTab.ViewManager.View.SetScale(lTab.ViewManager.View.Scale, ZoomFitEnu.Custom, false);
							break;
						}
				}
				// Marks the whole document for refresh, where LayoutSetter marks only the display.
				m_JSDoc.Doc.JavaScriptContext.RefreshDocument = true;

				return true;
			}
			return false;
		}


		/// <summary>
		/// Each method is registered with 0 as its last argument; the number of arguments each
		/// accepts is checked inside the method itself.
		/// </summary>
		public void BuildMethods()
		{
			m_JSDoc.BuildMethod(BringToFront, "bringToFront", 0);
			m_JSDoc.BuildMethod(CloseDoc, "closeDoc", 0);
			m_JSDoc.BuildMethod(DeletePages, "deletePages", 0);
			m_JSDoc.BuildMethod(ExportFDF, "exportAsFDF", 0);
			m_JSDoc.BuildMethod(ExtractPages, "extractPages", 0);
			m_JSDoc.BuildMethod(FlattenPages, "flattenPages", 0);
			m_JSDoc.BuildMethod(ImportFDF, "importAnFDF", 0);
			m_JSDoc.BuildMethod(InsertPages, "insertPages", 0);
			m_JSDoc.BuildMethod(MailDoc, "mailDoc", 0);
			m_JSDoc.BuildMethod(MailForm, "mailForm", 0);
			m_JSDoc.BuildMethod(Print, "print", 0);
		}

		/// <summary>
		/// Throws on any argument. A document without a tab is left as it is and the call still
		/// succeeds.
		/// </summary>
		bool BringToFront(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (pArgc != 0)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			PDFDocumentTab lTab = m_Redline.FindPDFDocumentTab(m_JSDoc.Doc);
			if (lTab == null)
			{
				return true;
			}
			// Activates the tab within its own tab group first, then asks the document manager to
			// make that group active, so the group shows this document when it comes forward.
			lTab.GroupDocumentTabControl.ActiveTab = lTab;
			m_Redline.DockContainer.DocumentManager.MakeFloatingDocumentActice(lTab.GroupDocumentTabControl);

			return true;
		}

		/// <summary>
		/// Accepts at most one argument; bNoSave defaults to false and is passed to CloseDocument
		/// together with the tab found for this document.
		/// </summary>
		bool CloseDoc(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (pArgc > 1)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			// Each listed name is looked up with ContainsKey or TryGetValue before use, so an
			// argument the script leaves out keeps the default set below.
			Dictionary<string, int> lOptional = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["bNoSave"]);

			bool n_bNoSave = false;

			if (lOptional.ContainsKey("bNoSave"))
			{
				n_bNoSave = JavaScriptEngine.JSVAL_TO_BOOLEAN(lOptional["bNoSave"]);
			}
			m_Redline.CloseDocument(m_Redline.FindPDFDocumentTab(m_JSDoc.Doc), n_bNoSave);

			return true;
		}

		/// <summary>
		/// Security is checked before the argument count, so a document that forbids assembly
		/// throws NotPermitted whatever the arguments are.
		/// </summary>
		bool DeletePages(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (m_JSDoc.Doc.DocSecurityFlags.CanAssembleDocument == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc > 2)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> lOptional = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["nStart", "nEnd"]);

			int n_nStart = 0;
			int n_nEnd = 0;

			if (lOptional.ContainsKey("nStart"))
			{
				n_nStart = JavaScriptEngine.JSVAL_TO_INT(lOptional["nStart"]);
			}
			if (lOptional.ContainsKey("nEnd"))
			{
				n_nEnd = JavaScriptEngine.JSVAL_TO_INT(lOptional["nEnd"]);
			}
			else
			{
				// With no nEnd only one page is deleted: deletePages(3) gives nStart 3 and nEnd 3,
				// and a call with no arguments deletes page 0.
				n_nEnd = n_nStart;
			}

			// Only the outer bounds are checked: nStart 2 and nEnd 4 on a five-page document
			// passes and yields pages 2, 3 and 4, while nEnd 5 throws InvalidParams.
			if (n_nStart < 0 || n_nEnd >= m_JSDoc.Doc.DocCatalog.Pages.Count)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			List<int> lPageList = [];
			for (int i = n_nStart; i <= n_nEnd; i++)
			{
				lPageList.Add(i);
			}

			var d = m_JSDoc.Doc;
			// The rebuild and refresh flags are set before PageDelete runs, and PageDelete's
			// result becomes the script call's result.
			d.TransactionSetRebuildDoc();
			d.JavaScriptContext.RefreshDocument = true;

			return d.DocCatalog.PageDelete(lPageList, false);
		}

		/// <summary>
		/// Collects the export options, resolves the output path, checks form-fill permission and
		/// then saves as FDF, or FDF with annotations, through SaveAs.
		/// </summary>
		bool ExportFDF(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (pArgc > 6)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> lArgs = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["bAllFields", "bNoPassword", "aFields", "bFlags", "cPath", "bAnnotations"]);

			// Defaults are bNoPassword true, no field list (null) and annotations excluded.
			bool n_bNoPassword = true;
			List<string> n_aFields = null;
			string n_cPath = null;
			bool n_bAnnot = false;

			if (lArgs.ContainsKey("bAllFields"))
			{
				JavaScriptEngine.JSVAL_TO_BOOLEAN(lArgs["bAllFields"]);
			}
			if (lArgs.ContainsKey("bNoPassword"))
			{
				n_bNoPassword = JavaScriptEngine.JSVAL_TO_BOOLEAN(lArgs["bNoPassword"]);
			}

			// aFields may be a single string or an array; a script null, or no aFields at all,
			// leaves the list null.
			if (lArgs.TryGetValue("aFields", out int lV) && JavaScriptEngine.JSVAL_IS_NULL(lV) == false)
			{
				if (JavaScriptEngine.JSVAL_IS_STRING(lV))
				{
					n_aFields = [];
					nint lJSStr = JavaScriptEngine.JS_ValueToString(pContext, lV);
					n_aFields.Add(JavaScriptEngine.JS_GetStringBytes(lJSStr));
				}
				else if (JavaScriptEngine.JSVAL_IS_OBJECT(lV))
				{
					nint lObj = JavaScriptEngine.JSVAL_TO_OBJECT(lV);

					if (JavaScriptEngine.JS_IsArrayObject(pContext, lObj))
					{
						uint lLength = 0;
						if (JavaScriptEngine.JS_GetArrayLength(pContext, lObj, ref lLength) && lLength >= 0)
						{
							n_aFields = [];
							// Array elements that cannot be read or are not strings are skipped,
							// so ["a", 5, "b"] gives the list a, b.
							for (int i = 0; i < lLength; i++)
							{
								int lVal = 0;
								if (JavaScriptEngine.JS_GetElement(pContext, lObj, i, ref lVal) && JavaScriptEngine.JSVAL_IS_STRING(lVal))
								{
									nint lJSStr = JavaScriptEngine.JS_ValueToString(pContext, lVal);
									n_aFields.Add(JavaScriptEngine.JS_GetStringBytes(lJSStr));
								}
							}
						}
					}
				}
			}

			if (lArgs.ContainsKey("bFlags"))
			{
				JavaScriptEngine.JSVAL_TO_BOOLEAN(lArgs["bFlags"]);
			}

			bool lOverrideNoPrompts = false;
			// The path comes from cPath with the ".fdf" extension and an empty suffix; when it
			// cannot be resolved the call returns false. lOverrideNoPrompts is passed on to
			// SaveAs.
			if (JSObject.GetFileNameFromArgs(pContext, m_JSDoc.Doc, lArgs, "cPath", "", ".fdf", true, out lOverrideNoPrompts, out n_cPath) == false)
			{
				return false;
			}

			if (lArgs.ContainsKey("bAnnotations"))
			{
				n_bAnnot = JavaScriptEngine.JSVAL_TO_BOOLEAN(lArgs["bAnnotations"]);
			}

			// Form-fill permission is checked only after the path is resolved, so path handling
			// runs even for a document that then throws NotPermitted.
			if (m_JSDoc.Doc.DocSecurityFlags.CanFillFormFields == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}

			m_Redline.SaveAs(m_JSDoc.Doc, n_bAnnot ? SaveAsType.FDFAnnot : SaveAsType.FDF, lOverrideNoPrompts, n_cPath, n_bNoPassword, n_aFields, null, false);

			return true;
		}

		/// <summary>
		/// Copies a page range into a new document, saves it and closes it; the source document is
		/// not changed.
		/// </summary>
		bool ExtractPages(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			// Allowed when the document permits extraction or the product is registered; either
			// one is enough.
			if (!m_JSDoc.Doc.DocSecurityFlags.CanExtract && !m_Redline.ProductLicenseMgr.ProcessIsRegistered(Redline.PRODUCT_CODES))
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc > 3)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> lOptional = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["nStart", "nEnd", "cPath"]);

			int n_nStart = 0;
			int n_nEnd = 0;
			string n_cPath = null;


			if (lOptional.ContainsKey("nStart"))
			{
				n_nStart = JavaScriptEngine.JSVAL_TO_INT(lOptional["nStart"]);
			}
			if (lOptional.ContainsKey("nEnd"))
			{
				n_nEnd = JavaScriptEngine.JSVAL_TO_INT(lOptional["nEnd"]);
			}
			else
			{
				n_nEnd = n_nStart;
			}

			// Same range rule as DeletePages, with nEnd defaulting to nStart.
			if (n_nStart < 0 || n_nEnd >= m_JSDoc.Doc.DocCatalog.Pages.Count)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			List<int> lPageList = [];
			for (int i = n_nStart; i <= n_nEnd; i++)
			{
				lPageList.Add(i);
			}
			// The list is empty when nEnd is below nStart, for example nStart 4 and nEnd 2, and
			// that case throws Unknown.
			if (lPageList.Count == 0)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.Unknown);
			}

			bool lOverrideNoPrompts = false;
			// Default file names get the "_pages" suffix and a ".pdf" extension.
			if (JSObject.GetFileNameFromArgs(pContext, m_JSDoc.Doc, lOptional, "cPath", "_pages", ".pdf", true, out lOverrideNoPrompts, out n_cPath) == false)
			{
				return false;
			}

			// When prompting is required, IsReadyToSave may replace n_cPath through ref, and a
			// false result ends the call with false.
			if (lOverrideNoPrompts == true && m_Redline.IsReadyToSave(Resources.TEMPLATE_OPEN_FILTER, ref n_cPath, ".pdf") == false)
			{
				return false;
			}

			// The new document takes the source's document information, and the selected pages are
			// inserted from index 0 in the order of lPageList.
			Document NewDoc = m_Redline.Documents.CreateNewDocument(n_cPath);
			NewDoc.CopyDocInfo(m_JSDoc.Doc);
			NewDoc.DocCatalog.PageInsert(0, m_JSDoc.Doc, lPageList, false, false, false, -1);

			// Save and Close run through m_Redline.Invoke, so both execute on the thread that owns
			// the control; Control.Invoke waits for each delegate, so the document is saved before
			// it is closed.
			m_Redline.Invoke(new Documents.DocumentSaveHandler(NewDoc.Save), [PreferenceKeg.DocumentSaveMode, -1]);
			m_Redline.Invoke(new Documents.DocumentHandlerBool(m_Redline.Documents.Close), [NewDoc, true]);
			return true;
		}

		/// <summary>
		/// Requires both edit and remote-save permission.
		/// </summary>
		bool FlattenPages(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (m_JSDoc.Doc.DocSecurityFlags.CanEdit == false || m_JSDoc.Doc.DocSecurityFlags.CanSaveRemote == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc > 3)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> lOptional = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["nStart", "nEnd", "nNonPrint"]);

			Document Doc = m_JSDoc.Doc;
			int n_nStart = 0;
			// With no arguments the range covers every page; giving only nStart narrows it to that
			// one page, and nEnd, when present, then sets the end.
			int n_nEnd = Doc.DocCatalog.Pages.Count - 1;

			if (lOptional.ContainsKey("nStart"))
			{
				n_nStart = JavaScriptEngine.JSVAL_TO_INT(lOptional["nStart"]);
				n_nEnd = n_nStart;
			}
			if (lOptional.ContainsKey("nEnd"))
			{
				n_nEnd = JavaScriptEngine.JSVAL_TO_INT(lOptional["nEnd"]);
			}

			if (n_nStart < 0 || n_nEnd >= Doc.DocCatalog.Pages.Count)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			List<int> lPageList = [];
			for (int i = n_nStart; i <= n_nEnd; i++)
			{
				lPageList.Add(i);
			}
			if (lPageList.Count == 0)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.Unknown);
			}

			return false;
		}

		/// <summary>
		/// Either comment or form-fill permission passes this first check.
		/// </summary>
		bool ImportFDF(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (m_JSDoc.Doc.DocSecurityFlags.CanComment == false && m_JSDoc.Doc.DocSecurityFlags.CanFillFormFields == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc > 1)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> lOptional = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["cPath"]);

			string n_cPath = null;

			bool lOverrideNoPrompts = false;
			// What decides the next step is whether the resolved path names an existing file.
			JSObject.GetFileNameFromArgs(pContext, m_JSDoc.Doc, lOptional, "cPath", "", ".fdf", false, out lOverrideNoPrompts, out n_cPath);

			// A missing file, or a null path, for which File.Exists returns false, forces
			// prompting with an empty path, which IsReadyToOpen may fill through ref.
			if (File.Exists(n_cPath) == false)
			{
				lOverrideNoPrompts = true;
				n_cPath = "";
			}

			if (lOverrideNoPrompts == true && m_Redline.IsReadyToOpen(Resources.FDF_OPEN_FILTER, ref n_cPath, ".fdf") == false)
			{
				return false;
			}

			// Only form-fill permission allows the import, so a document that passed the first
			// check with comment permission alone ends here with NotPermitted.
			if (m_JSDoc.Doc.DocSecurityFlags.CanFillFormFields)
			{
				FDFDocument Doc = null;
				Doc = new FDFDocument(m_JSDoc.Doc, n_cPath);
				Doc.Import();
				m_JSDoc.Doc.JavaScriptContext.RefreshDocument = true;
			}
			else
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}

			return true;
		}

		/// <summary>
		/// Needs a privileged script context, assembly permission and one to four arguments,
		/// checked in that order.
		/// </summary>
		bool InsertPages(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (m_JSDoc.Doc.JavaScriptContext.HasPrivileges() == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (m_JSDoc.Doc.DocSecurityFlags.CanAssembleDocument == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc < 1 || pArgc > 4)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> n_oOptionalParams = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["nPage", "cPath", "nStart", "nEnd"]);

			int n_nPage = 0;
			int n_nStart = 0;
			int n_nEnd = 0;
			string n_cPath = null;


			if (n_oOptionalParams.TryGetValue("nPage", out int lVal))
			{
				n_nPage = JavaScriptEngine.JSVAL_TO_INT(lVal);
			}

			bool lOverrideNoPrompts = false;
			// The default suffix passed here is null.
			if (JSObject.GetFileNameFromArgs(pContext, m_JSDoc.Doc, n_oOptionalParams, "cPath", null, ".pdf", true, out lOverrideNoPrompts, out n_cPath) == false)
			{
				return false;
			}

			if (lOverrideNoPrompts == true && m_Redline.IsReadyToOpen(Resources.PDF_OPEN_FILTER, ref n_cPath, ".pdf") == false)
			{
				return false;
			}

			if (File.Exists(n_cPath))
			{
				// The source file is opened in a separate Documents collection, and the finally
				// block closes it on every path out of the try, including the early throws and the
				// successful return.
				Documents Docs = new Documents();
				try
				{
					Documents.DocumentOpenResultEnu lResult;
					Document PDoc = Docs.Open(n_cPath, out lResult);

					if (lResult == Documents.DocumentOpenResultEnu.Success)
					{
						// The range is taken from the source document: all its pages by default,
						// or only nStart when nEnd is absent.
						n_nEnd = PDoc.DocCatalog.Pages.Count - 1;

						if (n_oOptionalParams.TryGetValue("nStart", out lVal))
						{
							n_nStart = JavaScriptEngine.JSVAL_TO_INT(lVal);
							n_nEnd = n_nStart;
						}
						if (n_oOptionalParams.TryGetValue("nEnd", out lVal))
						{
							n_nEnd = JavaScriptEngine.JSVAL_TO_INT(lVal);
						}

						if (n_nStart < 0 || n_nEnd >= PDoc.DocCatalog.Pages.Count)
						{
							return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
						}

						List<int> l_aPages = [];
						for (int i = n_nStart; i <= n_nEnd; i++)
						{
							l_aPages.Add(i);
						}

						if (l_aPages.Count == 0)
						{
							return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.Unknown);
						}

						Document Doc = m_JSDoc.Doc;
						// Pages go in after page nPage: nPage 2 inserts at index 3, and the
						// default nPage 0 inserts after the first page.
						Doc.DocCatalog.PageInsert(n_nPage + 1, PDoc, l_aPages, false, false, false, -1);

						Doc.TransactionSetRebuildDoc();
						Doc.JavaScriptContext.RefreshDocument = true;

						return true;
					}
				}
				finally
				{
					Docs.CloseAll(false, false);
				}
			}

			// Reached when the file does not exist or opening it does not succeed.
			return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotFound);
		}

		/// <summary>
		/// Saves the document to a temp file derived from its full file name and hands that file to
		/// EmailAttachment.Email with the To, subject and message values.
		/// </summary>
		bool MailDoc(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			// Allowed when the document permits saving or the product is registered.
			if (m_JSDoc.Doc.DocSecurityFlags.CanSave == false && m_Redline.ProductLicenseMgr.ProcessIsRegistered(Redline.PRODUCT_CODES) == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc > 6)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> lOptional = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg"]);

			int lV;
			String lTo = null, lSubject = null, lMessage = null;

			if (lOptional.TryGetValue("bUI", out lV))
			{
				JavaScriptEngine.JSVAL_TO_BOOLEAN(lV);
			}

			if (lOptional.TryGetValue("cTo", out lV))
			{
				lTo = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}

			if (lOptional.TryGetValue("cCc", out lV))
			{
				JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}

			if (lOptional.TryGetValue("cBcc", out lV))
			{
				JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}
			if (lOptional.TryGetValue("cSubject", out lV))
			{
				lSubject = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}
			if (lOptional.TryGetValue("cMsg", out lV))
			{
				lMessage = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}

			try
			{
				Document lDoc = m_JSDoc.Doc;

				string lTempFile = PDFUtil.GetTempFile(lDoc.FullFileName);

				// A failed save is reported to the script as Base64Encode; an exception is logged
				// through PDFUtil.Report.Err and the call returns false.
				if (lDoc.SaveAsTempFile(lTempFile, Document.SaveTypeEnum.PDFDocument))
				{
					EmailAttachment.Email(m_Redline.Handle, lTo, lSubject, lMessage, lTempFile);
					return true;
				}

				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.Base64Encode);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Like MailDoc, but attaches an FDF export of the document's form data instead of the PDF.
		/// </summary>
		bool MailForm(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (m_JSDoc.Doc.DocSecurityFlags.CanSave == false && m_Redline.ProductLicenseMgr.ProcessIsRegistered(Redline.PRODUCT_CODES) == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}
			if (pArgc > 6)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.InvalidParams);
			}

			Dictionary<string, int> n_oOptionalParams = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg"]);

			int lV;
			String lTo = null, lSubject = null, lMessage = null;

			if (n_oOptionalParams.TryGetValue("bUI", out lV))
			{
				JavaScriptEngine.JSVAL_TO_BOOLEAN(lV);
			}

			if (n_oOptionalParams.TryGetValue("cTo", out lV))
			{
				lTo = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}

			if (n_oOptionalParams.TryGetValue("cCc", out lV))
			{
				JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}

			if (n_oOptionalParams.TryGetValue("cBcc", out lV))
			{
				JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}
			if (n_oOptionalParams.TryGetValue("cSubject", out lV))
			{
				lSubject = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}
			if (n_oOptionalParams.TryGetValue("cMsg", out lV))
			{
				lMessage = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(pContext, lV));
			}


			try
			{
				Document lDoc = m_JSDoc.Doc;
				string lTempFile = PDFUtil.GetTempFile(lDoc.FullFileName);

				FDFDocument l_PDFADoc = new FDFDocument(lDoc);

				// A false export result and an exception both end at the Base64Encode error below,
				// whereas MailDoc returns false after an exception.
				if (l_PDFADoc.Export(lTempFile, true, false, true, false, null, false))
				{
					EmailAttachment.Email(m_Redline.Handle, lTo, lSubject, lMessage, lTempFile);
					return true;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.Base64Encode);
		}

		/// <summary>
		/// Needs print permission. Settings come from a print-parameters object when one is given,
		/// either as the single argument or as printParams, and otherwise from individual named
		/// options.
		/// </summary>
		bool Print(nint pContext, nint pObj, uint pArgc, int[] pArgv, ref int pRval)
		{
			if (m_JSDoc.Doc.DocSecurityFlags.CanPrint == false)
			{
				return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
			}

			JSPrintParams lPrintParams = null;

			if (pArgc == 1)
			{
				// A single argument is first tried as a print-parameters object; if GetPrintParams
				// gives null, the arguments are parsed again as named options below.
				lPrintParams = m_JSDoc.GetPrintParams(pArgv[0]);
			}

			if (lPrintParams == null)
			{
				Dictionary<string, int> n_oOptionalParams = m_JSDoc.ProcessOptionalParameters(pContext, pArgc, pArgv, ["bUI", "nStart", "nEnd", "bSilent", "bShrinkToFit", "bPrintAsImage", "bReverse", "bAnnotations", "printParams"]);

				if (n_oOptionalParams.ContainsKey("printParams"))
				{
					lPrintParams = m_JSDoc.GetPrintParams(n_oOptionalParams["printParams"]);
				}
				else
				{
					// Defaults are bUI true, nStart and nEnd -1, and annotations included.
					bool n_bUI = true;
					int n_nStart = -1;
					int n_nEnd = -1;
					bool n_bSilent = false;
					bool n_bShrinkToFit = false;
					bool n_bPrintAsImage = false;
					bool n_bReverse = false;
					bool n_bAnnotations = true;


					if (n_oOptionalParams.ContainsKey("bUI"))
					{
						n_bUI = JavaScriptEngine.JSVAL_TO_BOOLEAN(n_oOptionalParams["bUI"]);
					}

					// A request with bUI false from an unprivileged script needs a Yes answer in
					// the warning dialog; any other answer throws NotPermitted.
					if (n_bUI == false && m_JSDoc.Doc.JavaScriptContext.HasPrivileges() == false)
					{
						DialogQuestion lPrivilegeDialog = new DialogQuestion();
						lPrivilegeDialog.SetupQuestion(Resources.PRIVILEGES_TITLE, Resources.PRINTING_SECURITY_WARNING, DialogQuestion.DialogQuestionEnum.Yes_No);
						lPrivilegeDialog.Image = Dialog.DialogBoxImageEnu.Warning;
						if (lPrivilegeDialog.ShowDialog(m_Redline) != DialogResult.Yes)
						{
							return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
						}
					}

					if (n_oOptionalParams.ContainsKey("nStart"))
					{
						n_nStart = JavaScriptEngine.JSVAL_TO_INT(n_oOptionalParams["nStart"]);
					}
					if (n_oOptionalParams.ContainsKey("nEnd"))
					{
						n_nEnd = JavaScriptEngine.JSVAL_TO_INT(n_oOptionalParams["nEnd"]);
					}
					if (n_oOptionalParams.ContainsKey("bSilent"))
					{
						n_bSilent = JavaScriptEngine.JSVAL_TO_BOOLEAN(n_oOptionalParams["bSilent"]);
					}
					if (n_oOptionalParams.ContainsKey("bShrinkToFit"))
					{
						n_bShrinkToFit = JavaScriptEngine.JSVAL_TO_BOOLEAN(n_oOptionalParams["bShrinkToFit"]);
					}
					if (n_oOptionalParams.ContainsKey("bPrintAsImage"))
					{
						n_bPrintAsImage = JavaScriptEngine.JSVAL_TO_BOOLEAN(n_oOptionalParams["bPrintAsImage"]);
					}
					if (n_oOptionalParams.ContainsKey("bReverse"))
					{
						n_bReverse = JavaScriptEngine.JSVAL_TO_BOOLEAN(n_oOptionalParams["bReverse"]);
					}
					if (n_oOptionalParams.ContainsKey("bAnnotations"))
					{
						n_bAnnotations = JavaScriptEngine.JSVAL_TO_BOOLEAN(n_oOptionalParams["bAnnotations"]);
					}

					// The named-option path returns PrintDocument's result directly and never
					// reaches the print-parameters block.
					return m_Redline.PrintDocument(m_JSDoc.Doc, n_bUI, n_nStart, n_nEnd, n_bSilent, n_bShrinkToFit, n_bPrintAsImage, n_bReverse, n_bAnnotations);
				}
			}

			if (lPrintParams != null)
			{

				// The same Yes confirmation applies when the print-parameters object asks for
				// silent printing with no dialog.
				if (lPrintParams.Interactive == JSPrintParams.InteractionLevelEnum.SilentNoDialog && m_JSDoc.Doc.JavaScriptContext.HasPrivileges() == false)
				{
					DialogQuestion lPrivilegeDialog = new DialogQuestion();
					lPrivilegeDialog.SetupQuestion(Resources.PRIVILEGES_TITLE, Resources.PRINTING_SECURITY_WARNING, DialogQuestion.DialogQuestionEnum.Yes_No);
					lPrivilegeDialog.Image = Dialog.DialogBoxImageEnu.Warning;
					if (lPrivilegeDialog.ShowDialog(m_Redline) != DialogResult.Yes)
					{
						return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.NotPermitted);
					}
				}

				return m_Redline.PrintDocument(m_JSDoc.Doc, lPrintParams);
			}

			// Reached only when printParams was given but produced no print-parameters object; the
			// call then reports success without printing.
			return true;
		}
	}
}
