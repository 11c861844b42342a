/*
 * Event data pairing a session panel with the time of an alert; both values are fixed at
 * construction and exposed only through read-only properties, so handlers cannot change what the
 * raiser passed.
 */
using Mirilix.Windows.Tabs.Studio.Views;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AlertEventArgs : EventArgs
    {
        private readonly ASessionPanel m_oSessionPanel;
        private readonly DateTime m_oAlertTime;
        
        public AlertEventArgs (ASessionPanel pSessionPanel, DateTime pAlertTime)
        {
            m_oSessionPanel = pSessionPanel;
            m_oAlertTime = pAlertTime;
        }

        public ASessionPanel SessionPanel
        {
            get
            {
                return m_oSessionPanel;
            }
        }
        public DateTime AlertTime
        {
            get
            {
                return m_oAlertTime;
            }
        }
    }
}
