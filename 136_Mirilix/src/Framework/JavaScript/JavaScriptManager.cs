namespace Mirilix.Framework.JavaScript
{
    using DradeZa.JavaScript;
    using System.Collections.Generic;

    public class JavaScriptManager
    {
        private List<JSObject> objects = new List<JSObject>();

        public JavaScriptManager()
        {
            // Registers for the lifetime of the Documents event; each document's scripting setup
            // calls back into ConstructExtender.
            DradeZa.Documents.OnConstructJSExtender += new DradeZa.HandlerConstructJSExtender(this.ConstructExtender);
        }

        private IJSExtender ConstructExtender(JSObject a_0)
        {
            if (a_0 is JSDoc)
            {
                return new JSDocExtension(a_0 as JSDoc);
            }
            if (a_0 is JSIdentity)
            {
                return new JSIdentityExtension(a_0 as JSIdentity);
            }
            if (a_0 is JSHost)
            {
                return new JSHostExtension(a_0 as JSHost);
            }
            // Other scripting object types get no extension.
            return null;
        }
    }
}
