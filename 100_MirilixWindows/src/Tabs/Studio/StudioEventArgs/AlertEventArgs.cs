/*
 * Immutable event data pairing the session panel that raised an alert with the time of the alert;
 * both are set in the constructor and only read afterwards.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class AlertEventArgs : EventArgs
    {
        private readonly ASessionPanel _sessionPanel;
        private readonly DateTime _alertTime;

        public AlertEventArgs(ASessionPanel pSessionPanel, DateTime pAlertTime)
        {
            _sessionPanel = pSessionPanel;
            _alertTime = pAlertTime;
        }

        public ASessionPanel SessionPanel { get { return _sessionPanel; } }
        public DateTime AlertTime { get { return _alertTime; } }   
    }
}
