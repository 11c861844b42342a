/*
 * A script-facing network object that gives out one JSHTTP, created on first access of HTTP and
 * then reused with the same context.
 */
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    public class JSNet
    {
        private JSHTTP m_oJSHTTP;
        private AJavaScriptContext _context;

        internal JSNet(AJavaScriptContext aJavaScriptContext)
        {
            _context = aJavaScriptContext;
        }

        public JSHTTP HTTP
        {
            get
            {
                if (m_oJSHTTP == null)
                {
                    m_oJSHTTP = new JSHTTP(_context);
                }
                return m_oJSHTTP;
            }
        }
    }
}
