/*
 * Backs the script "host" object for one document. BuildMethods and BuildProperties register
 * native callbacks with the engine. resetData clears the XFA form, appType returns a fixed string
 * and numPages reports the page count. setFocus, platform, title and version raise a not-supported
 * error, as does any write to appType.
 */
extern alias smjs;
using System;
using smjs::Mirilix.JavaScript;
using DradeZa.Forms.XFA;

namespace DradeZa.JavaScript
{
	public class JSHost : JSObject
	{
		private Document m_oDoc;

		#region Ctor
		public JSHost(Document pDoc)
		{
			m_oDoc = pDoc;
			return;
		}
		#endregion

		#region Abstract properties
		protected override string ClassName
		{
			get { return "host"; }
		}
		#endregion

		#region Method building
		protected override bool BuildMethods()
		{
			BuildMethod(this.ResetData,
						"resetData",
						1);
			BuildMethod(this.SetFocus,
						"setFocus",
						1);

			BuildMethodsFinalizer();

			return true;
		}

		public Document Document
		{
			get { return m_oDoc; }
		}

		/// <summary>
		/// Takes no arguments; any argument raises an argument-count error. It works only when the
		/// document's AcroForm is an XFA form and raises a general error otherwise. On success the
		/// return value is left untouched.
		/// </summary>
		private bool ResetData(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			if (argc > 0)
			{
				return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
			}

			var doc = m_oDoc.DocCatalog.AcroForm as IPDFXFAForm;
			if (doc == null)
			{
				return ThrowError(cx, JSErrorEnum.GeneralError);
			}
			doc.Reset();
			return true;
		}

		private bool SetFocus(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}
		#endregion

		#region Property building
		/// <summary>
		/// Properties with no setter are flagged read-only. appType and title are registered with
		/// setters, but both setters reject every write.
		/// </summary>
		protected override bool BuildProperties()
		{
			BuildProperty(this.GetAppType, this.SetAppType,
							"appType",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);
			BuildProperty(this.GetNumPages, null,
							"numPages",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_READONLY | smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);
			BuildProperty(this.GetPlatform, null,
							"platform",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_READONLY | smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);
			BuildProperty(this.GetTitle, this.SetTitle,
							"title",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);
			BuildProperty(this.GetVersion, null,
							"version",
							smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_READONLY | smjs::Mirilix.JavaScript.JavaScriptEngine.JSPROP_ENUMERATE);

			BuildPropertiesFinalizer();

			return true;
		}

		private bool GetAppType(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			// appType is a constant string and does not depend on the document.
			string appType = "Mirilix Revu";
			JavaScriptEngine.SetStringRVal(cx, appType, ref vp);
			return true;
		}

		/// <summary>
		/// Makes appType read-only in practice, even though it is registered without the read-only
		/// flag.
		/// </summary>
		private bool SetAppType(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}

		/// <summary>
		/// The count is read from the catalog's page list on every access, so a script sees pages
		/// added or removed before the read.
		/// </summary>
		private bool GetNumPages(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			int nPages = m_oDoc.DocCatalog.Pages.Count;
			JavaScriptEngine.SetIntRVal(cx, nPages, ref vp);
			return true;
		}

		private bool GetPlatform(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}

		private bool GetTitle(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}

		private bool SetTitle(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}

		private bool GetVersion(IntPtr cx, IntPtr obj,
									IntPtr id, ref IntPtr vp)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}
		#endregion
	}
}
