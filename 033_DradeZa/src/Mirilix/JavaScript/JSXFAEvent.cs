namespace Mirilix.JavaScript
{
    using System;

    using Mirilix.XFA;
    
    /// <summary>
    /// JSEvent
    /// </summary>
    internal class JSXFAEvent : JSEvent
    {
        private string m_strNewText = null;
        private string m_strPrevText = null;
        /// <summary>
        /// The sender is used only as the fallback source for newText.
        /// </summary>
        private object m_oSender = null;

        /// <summary>
        /// Creates a new JSEvent class
        /// </summary>
        /// <param name="pEventType">The type of event.</param>
        internal JSXFAEvent(EventTypeEnu pEventType)
            : base(pEventType)
        {
        }

        /// <summary>
        /// Used for cloning only.
        /// </summary>
        /// <param name="pCloneSource"></param>
        protected JSXFAEvent(JSXFAEvent pCloneSource)
            : base(pCloneSource)
        {
            // m_oSender is not copied, so a clone's newText getter cannot fall back to a form
            // field value.
            this.m_strNewText = pCloneSource.m_strNewText;
            this.m_strPrevText = pCloneSource.m_strPrevText;
        }

        /// <summary>
        /// Clone this JSEvent into a new JSEvent object
        /// </summary>
        /// <returns>The new JSEvent object</returns>
        public new JSXFAEvent Clone()
        {
            return new JSXFAEvent(this);
        }

        public String NewText
        {
            get { return m_strNewText; }
            set { m_strNewText = value; }
        }

        public String PrevText
        {
            get { return m_strPrevText; }
            set { m_strPrevText = value; }
        }

        public object SenderObj
        {
            set { m_oSender = value; }
        }
        #region JSObject implementations

        protected override Boolean BuildProperties()
        {
            // "newText" is built before the base properties, so it comes ahead of the entries
            // added by JSEvent.BuildProperties.
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(NewTextGetter),
                null, "newText", 3);

            base.BuildProperties();
            return (true);
        }

        private bool NewTextGetter(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // This fills newText lazily from the sender field's RawValue, and the result is cached
            // in m_strNewText for later reads.
            if (string.IsNullOrEmpty(m_strNewText))
            {
                XFAFormField xfafield = m_oSender as XFAFormField;
                if (null != xfafield)
                    m_strNewText = xfafield.RawValue; 
            }

            if (!string.IsNullOrEmpty(m_strNewText))
            {
                IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, m_strNewText);
                vp = JavaScriptEngine.STRING_TO_JSVAL(str);
                return (true);
            }
            // When both the stored text and the field value are null or empty, the getter returns
            // an empty string.
            vp = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, string.Empty));
            return (true);
        }

        #endregion
    }
}
