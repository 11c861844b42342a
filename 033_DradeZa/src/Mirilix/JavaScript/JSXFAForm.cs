/*
 * Exposes a script "form" object whose only method, recalculate, asks the document's AcroForm to
 * recalculate when it implements IStaticXFAForm; the document is fixed at construction.
 */
namespace Mirilix.JavaScript
{
    using System;

    using DradeZa;
    using DradeZa.XFA.StaticXFA;

    public class JSXFAForm : JSObject
    {
        private Document m_oDocument;

        public JSXFAForm(Document pDoc)
        {
            m_oDocument = pDoc;
        }

        protected override String ClassName
        {
            get { return ("form"); }
        }

        #region Methods

        protected override Boolean BuildMethods()
        {
            BuildMethod(new JavaScriptEngine.JSNative(Recalculate), "recalculate", 1);

            BuildMethodsFinalizer();
            return (true);
        }

        private bool Recalculate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // With any other AcroForm the call does nothing. The arguments are ignored, and the
            // method always reports success.
            var form = m_oDocument.DocCatalog.AcroForm as IStaticXFAForm;
            if (null != form)
                form.Recalculate();

            return true;
        }

        #endregion
    }
}
