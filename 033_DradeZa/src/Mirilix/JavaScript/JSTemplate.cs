/*
 * Exposes one document template to scripts as a "Template" object with a read/write hidden
 * property, a read-only name property and a spawn method. Each instance wraps a Template built
 * from the owning JSDoc's Document, found by name or by index. The two write paths, setting hidden
 * and calling spawn, check the document's edit permission first and throw NotAllowedError without
 * it. Spawn flags the document for rebuild and refresh, reads its optional named arguments and
 * runs the template spawn inside a document transaction.
 */
using System;
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.JavaScript
{
	public class JSTemplate : JSObject
	{
		private JSDoc _jsDoc;
		private Template _template;

		internal JSTemplate(JSDoc pJSDoc, string pName)
			: base()
		{
			_jsDoc = pJSDoc;
			_template = new Template(pJSDoc.Document, pName);
		}

		internal JSTemplate(JSDoc pJSDoc, int pIndex)
			: base()
		{
			_jsDoc = pJSDoc;
			_template = new Template(pJSDoc.Document, pIndex);
		}

		protected override string ClassName
		{
			get { return "Template"; }
		}

		protected override bool BuildProperties()
		{
			BuildProperty(getHidden, setHidden, "hidden", (byte)1);
			// Passing null as the setter gives name no write path from script.
			BuildProperty(getName, null, "name", (byte)3);

			BuildPropertiesFinalizer();
			return true;
		}

		private new bool getHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(_template.Hidden);
			return true;
		}

		private new bool setHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!_jsDoc.Document.DocSecurityFlags.CanEdit)
				return ThrowError(cx, JSErrorEnum.NotAllowedError);

			bool val = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			_template.Hidden = val;
			return true;
		}

		private new bool getName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string cName = _template.Name;
			// The length is the name's character count, so the whole name is copied into a new
			// engine string.
			IntPtr r = JavaScriptEngine.JS_NewUCStringCopyN(cx, cName, Convert.ToUInt32(cName.Length));
			vp = JavaScriptEngine.STRING_TO_JSVAL(r);
			return true;
		}

		protected override bool BuildMethods()
		{
			// Zero declared arguments; spawn reads its parameters by name through
			// ProcessOptionalParameters instead.
			BuildMethod(Spawn, "spawn", 0);

			BuildMethodsFinalizer();
			return true;
		}

		private bool Spawn(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!_jsDoc.Document.DocSecurityFlags.CanEdit)
				return ThrowError(cx, JSErrorEnum.NotAllowedError);

			// These flags are set before the arguments are read or the transaction starts, so they
			// stay set even when Spawn fails.
			_jsDoc.Document.TransactionSetRebuildDoc();
			_jsDoc.Document.JavaScriptContext.RefreshDocument = true;

			Dictionary<string, IntPtr> propertyList = _jsDoc.ProcessOptionalParameters(cx, argc, argv, new string[] { "nPage", "bRename", "bOverlay", "oXObject" });
			// Defaults apply to any parameter not passed: nPage is the current page count (5 for a
			// five-page document), bRename true, bOverlay false, oXObject null.
			int nPage = _jsDoc.Document.DocCatalog.Pages.Count;
			bool bRename = true;
			bool bOverlay = false;
			Object oXObject = null;

			if (propertyList.ContainsKey("nPage"))
				nPage = JavaScriptEngine.JSVAL_TO_INT(propertyList["nPage"]);
			if (propertyList.ContainsKey("bRename"))
				bRename = JavaScriptEngine.JSVAL_TO_BOOLEAN(propertyList["bRename"]);
			if (propertyList.ContainsKey("bOverlay"))
				bOverlay = JavaScriptEngine.JSVAL_TO_BOOLEAN(propertyList["bOverlay"]);
			if (propertyList.ContainsKey("oXObject"))
				oXObject = JavaScriptEngine.JSVAL_TO_OBJECT(propertyList["oXObject"]);

			try
			{
				_jsDoc.Document.TransactionStart("*");
				return _template.Spawn(nPage, bRename, bOverlay, oXObject);
			}
			finally
			{
				// Runs whether Spawn returns or throws, so every TransactionStart is matched by an
				// end.
				_jsDoc.Document.TransactionEnd();
			}
		}
	}
}
