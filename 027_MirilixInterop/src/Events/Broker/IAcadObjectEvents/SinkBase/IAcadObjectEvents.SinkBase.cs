/*
 * Stores one optional handler for the Modified event and passes each Modified call on to it, doing
 * nothing while no handler is set; an integer cookie is kept alongside but never interpreted here.
 */
using Mirilix.Interop.acad;

namespace Mirilix.Interop.Events.Broker.IAcadObjectEvents.SinkBase
{
    public abstract class SinkHelperBase
    {
        private IAcadObjectEvents_ModifiedEventHandler m_ModifiedDelegate;
        private int m_dwCookie;

        public virtual IAcadObjectEvents_ModifiedEventHandler ModifiedDelegate
        {
            get
            {
                return m_ModifiedDelegate;
            }
            set
            {
                m_ModifiedDelegate = value;
            }
        }
        public virtual int DwCookie
        {
            get
            {
                return m_dwCookie;
            }
            set
            {
                m_dwCookie = value;
            }
        }
        /// <summary>
        /// The AcadObject argument reaches the handler unchanged, and any exception the handler
        /// throws is not caught here.
        /// </summary>
        public virtual void Modified(AcadObject param1)
        {
            if ((m_ModifiedDelegate != null))
            {
                m_ModifiedDelegate(param1);
            }
        }
    }
}
