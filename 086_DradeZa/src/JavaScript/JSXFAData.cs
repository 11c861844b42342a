/*
 * Backs the script "data" object, whose saveXML method returns the XFA form's data XML as a
 * string.
 */
extern alias smjs;
using System;
using smjs::Mirilix.JavaScript;
using DradeZa.Forms.XFA;

namespace DradeZa.JavaScript
{
	public class JSXFAData : JSObject
	{
		private Document m_oDoc;

		public JSXFAData(Document pDoc)
		{
			m_oDoc = pDoc;
		}

		#region Abstract properties
		protected override string ClassName
		{
			get { return "data"; }
		}
		#endregion

		#region Method building
		protected override bool BuildMethods()
		{
			BuildMethod(this.SaveXML,
						"saveXML",
						0);

			BuildMethodsFinalizer();

			return true;
		}

		/// <summary>
		/// Takes no arguments. If the document's AcroForm is not an XFA form, a general error is
		/// raised instead of returning text.
		/// </summary>
		private bool SaveXML(IntPtr cx, IntPtr obj,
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
 			JavaScriptEngine.SetStringRVal(cx, doc.DataXML, ref rval);
 			return true;
		}
		#endregion
	}
}
