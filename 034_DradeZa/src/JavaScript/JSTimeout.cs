/*
 * Holds a script text, an interval in milliseconds and a fire-once flag for a timer kept by a
 * script context. The constructor only stores these values. Close asks the context to clear this
 * timer before the base object closes.
 */
using System.Linq;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    public class JSTimeOut : JSObject
    {
        private AJavaScriptContext m_oContext;
        private string m_sScript;
        private int m_iMilliseconds;
        private bool m_bFireOnce;

        /// <summary>
        /// Only stores the values; nothing is registered with the context here.
        /// </summary>
        public JSTimeOut(AJavaScriptContext pContext, string pScript, int pMilliseconds, bool pFireOnce)
        {
            m_oContext = pContext;
            m_sScript = pScript;
            m_iMilliseconds = pMilliseconds;
            m_bFireOnce = pFireOnce;
        }

        public override void Close()
        {
            // We need to remove the JSTimeout from the reference to the context so that we don't get the
            // timer refcounted forever.
            m_oContext.ClearInterval(this);
            base.Close();
        }

        protected override string ClassName => "TimeOut";

        public string Script
        {
            get { return m_sScript; }
            set { m_sScript = value; }
        }

        public int Milliseconds
        {
            get { return m_iMilliseconds; }
            set { m_iMilliseconds = value; }
        }

        public bool FireOnce
        {
            get { return m_bFireOnce; }
            set { m_bFireOnce = value; }
        }
    }
}
