/*
 * Script node of class "variables" that keeps every JSNode property unchanged; JSXFA creates it
 * with a null field to represent named script variables.
 */
using DradeZa.XFA.StaticXFA;
using JavaScriptEngine;
using System;

namespace Mirilix.JavaScript
{
    public class JSVariables : JSNode
    {
        public JSVariables(IntPtr pContext, JSXFA pJSXFA, IStaticXFAFormField pXFAField, string pNodeName) : base(pContext, pJSXFA, pXFAField, pNodeName)
        {
        }

        protected override string ClassName
        {
            get { return "variables"; }
        }

        protected override bool BuildProperties()
        {
            base.BuildProperties();
            return true;
        }
    }
}
