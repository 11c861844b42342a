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

        // The document and identity objects are extended by the engine through
        // IJSAppProvider.JSExtenders; only JSObject-based objects come through here.
        private IJSExtender ConstructExtender(JSObject a_0)
        {
            if (a_0 is JSHost)
            {
                return new JSHostExtension(a_0 as JSHost);
            }
            // Other scripting object types get no extension.
            return null;
        }
    }
}
