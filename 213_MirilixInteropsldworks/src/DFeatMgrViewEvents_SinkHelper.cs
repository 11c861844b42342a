/*
 * Implements DFeatMgrViewEvents by forwarding each of its three notifications to a matching public
 * delegate field. Callers assign the delegates after construction. A notification whose delegate
 * is unset returns 0, and the ref argument passes through to the handler.
 */
namespace Mirilix.Interop.sldworks
{
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class DFeatMgrViewEvents_SinkHelper : DFeatMgrViewEvents
    {
        public DFeatMgrViewEvents_ActivateNotifyEventHandler m_ActivateNotifyDelegate;

        public int m_dwCookie;

        public DFeatMgrViewEvents_DeactivateNotifyEventHandler m_DeactivateNotifyDelegate;

        public DFeatMgrViewEvents_DestroyNotifyEventHandler m_DestroyNotifyDelegate;

        /// <summary>
        /// Returns the handler's result, or 0 when no handler is assigned; a handler may replace
        /// the caller's argument through the ref parameter.
        /// </summary>
        public int ActivateNotify(ref object a)
        {
            if (m_ActivateNotifyDelegate != null)
            {
                return m_ActivateNotifyDelegate(ref a);
            }
            return 0;
        }

        public int DeactivateNotify(ref object a)
        {
            if (m_DeactivateNotifyDelegate != null)
            {
                return m_DeactivateNotifyDelegate(ref a);
            }
            return 0;
        }

        public int DestroyNotify(ref object a)
        {
            if (m_DestroyNotifyDelegate != null)
            {
                return m_DestroyNotifyDelegate(ref a);
            }
            return 0;
        }

        /// <summary>
        /// The constructor is internal, so instances are not created from outside this assembly;
        /// every delegate starts null and the cookie starts at zero.
        /// </summary>
        internal DFeatMgrViewEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ActivateNotifyDelegate = null;
            m_DeactivateNotifyDelegate = null;
            m_DestroyNotifyDelegate = null;
        }
    }
}
