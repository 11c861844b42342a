/*
 * Presents a document-level script variable object under the "variables" class name, with only the
 * properties JSNode builds. JSXFA creates it with no backing form field.
 */
extern alias smjs;
using System;
using smjs::Mirilix.JavaScript;
using DradeZa.Forms.XFA;

namespace DradeZa.JavaScript
{
	public class JSVariables : JSNode
	{
		public JSVariables(IntPtr pContext, JSXFA pJSXFA, IPDFXFAFormField pXFAField, string pNodeName)
			: base(pContext, pJSXFA, pXFAField, pNodeName)
		{
			// do nothing
		}

		protected override string ClassName
		{
			get { return "variables"; }
		}

		protected override bool BuildProperties()
		{
			// No properties except those built in JSNode
			base.BuildProperties();

			return true;
		}
	}
}
