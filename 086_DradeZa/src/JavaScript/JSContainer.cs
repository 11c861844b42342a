/*
 * Exposes an XFA container node to script as the "container" class. It inherits every JSNode
 * member and adds getDelta and getDeltas, both of which raise a not-supported error.
 */
extern alias smjs;
using System;
using smjs::Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
	public class JSContainer : JSNode
	{
		public JSContainer(IntPtr pContext, JSXFA pJSXFA, Forms.XFA.IPDFXFAFormField pXFAField, string pNodeName)
			: base(pContext, pJSXFA, pXFAField, pNodeName)
		{
			// do nothing
		}

		protected override string ClassName
		{
			get { return "container"; }
		}

		protected override bool BuildMethods()
		{
			BuildMethod(this.GetDelta, "getDelta", 1);
			BuildMethod(this.GetDeltas, "getDeltas", 1);

			// Chains to JSNode so the inherited node methods are registered alongside the two
			// added here.
			base.BuildMethods();

			return true;
		}

		public bool GetDelta(IntPtr cx, IntPtr obj,
									uint argc, IntPtr[] argv,
									ref IntPtr rval)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}

		public bool GetDeltas(IntPtr cx, IntPtr obj,
									 uint argc, IntPtr[] argv,
									 ref IntPtr rval)
		{
			return ThrowError(cx, JSErrorEnum.NotSupportedError);
		}
	}
}
