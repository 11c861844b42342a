/*
 * Script object with one read-only property, HTTP, which returns a JSHTTP object built with the
 * context passed to this object's constructor.
 */
using System;
using DradeZa.Dependencies;
using DradeZa.Showroom;

namespace DradeZa.JavaScript
{
    public class JSNet : JSObject
    {
        private AJavaScriptContext m_oContext;
        private JSHTTP m_oJSHTTP;

        internal JSNet(AJavaScriptContext pContext)
        {
            m_oContext = pContext;
        }
        #region Overrides
        protected override string ClassName
        {
            get { return "Net"; }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(GetHTTP, null, "HTTP", 3);
            BuildPropertiesFinalizer();
            return true;
        }
        #endregion Overrides
        #region Properties

        private bool GetHTTP(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The JSHTTP object and its engine object are created on the first read. Later reads
            // return the same pointer, so every read of one Net object gives the same HTTP object.
            if (m_oJSHTTP == null)
            {
                m_oJSHTTP = new JSHTTP(m_oContext);
                m_oJSHTTP.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            }
            Mirilix.JavaScript.JavaScriptEngine.SetObjectRVal(cx, m_oJSHTTP.Pointer, ref vp);
            return true;
        }

        #endregion Properties
    }
}
