/*
 * Holds one scheduled script: its text, its delay in milliseconds, whether it fires once, and the
 * script-side Proxy handle. Every property carries NoScriptAccess, so scripts cannot read or
 * change them, and Close is the one method they can call. Close asks the owning context to clear
 * this timer, passing the instance itself.
 */
using System;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    public class JSTimeOut
    {
        private AJavaScriptContext m_oContext;
        private String m_sScript;
        private Int32 m_iMilliseconds;
        private bool m_bFireOnce;

        public JSTimeOut(AJavaScriptContext pContext, String pScript, Int32 pMilliseconds, bool pFireOnce)
        {
            m_oContext = pContext;
            m_sScript = pScript;
            m_iMilliseconds = pMilliseconds;
            m_bFireOnce = pFireOnce;
        }

        public void Close()
        {
            // The context is handed this object, not its Proxy.
            m_oContext.ClearInterval(this);
        }


        [NoScriptAccessAttribute]
        public String Script
        {
            get { return m_sScript; }
            set { m_sScript = value; }
        }

        [NoScriptAccessAttribute]
        public Int32 Milliseconds
        {
            get { return m_iMilliseconds; }
            set { m_iMilliseconds = value; }
        }

        /// <summary>
        /// The script-side handle that setInterval/setTimeOut return and clearInterval takes.
        /// </summary>
        [NoScriptAccessAttribute]
        public ScriptObject Proxy { get; set; }

        [NoScriptAccessAttribute]
        public bool FireOnce
        {
            get { return m_bFireOnce; }
            set { m_bFireOnce = value; }
        }
    }
}
