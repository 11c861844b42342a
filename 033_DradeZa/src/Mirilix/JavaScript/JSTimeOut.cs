/*
 * Holds the settings for a script scheduled on a JavaScriptContext: the script text, a delay in
 * milliseconds and whether it should fire only once. The object does no scheduling of its own. Its
 * only link back to the context is Close, which asks the context to clear it.
 */
namespace Mirilix.JavaScript
{
    public class JSTimeOut : JSObject
    {
        public JSTimeOut(JavaScriptContext pContext,
                         string pScript,
                         int pMilliseconds,
                         bool pFireOnce)
        {
            m_oContext = pContext;
            m_sScript = pScript;
            m_iMilliseconds = pMilliseconds;
            m_bFireOnce = pFireOnce;
        }

        public override void Close()
        {
            // The context is told to clear this entry before the base object is closed.
            m_oContext.ClearInterval(this);
            base.Close();
        }

        protected override string ClassName
        {
            get { return "TimeOut"; }
        }

        private JavaScriptContext m_oContext;

        public string Script
        {
            get { return m_sScript; }
            set { m_sScript = value; }
        }
        private string m_sScript;

        public int Milliseconds
        {
            get { return m_iMilliseconds; }
            set { m_iMilliseconds = value; }
        }
        private int m_iMilliseconds;

        public bool FireOnce
        {
            get { return m_bFireOnce; }
            set { m_bFireOnce = value; }
        }
        private bool m_bFireOnce;
    }
}
