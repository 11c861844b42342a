/*
 * Event data that carries a sequence of AlertResponse values from the service reference types,
 * stored as the same reference it was given and exposed read-only through Alerts.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client
{
    public class NotificationAlertsEventArgs : EventArgs
    {
        public NotificationAlertsEventArgs(IEnumerable<AlertResponse> alerts)
        {
            this.alerts = alerts;
        }

        private readonly IEnumerable<AlertResponse> alerts;
        public IEnumerable<AlertResponse> Alerts
        {
            get { return alerts; }
        }
    }
}
