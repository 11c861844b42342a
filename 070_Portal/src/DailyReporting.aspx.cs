/*
 * Runs the inherited AdminCheck on each load, before the dailyreport1 control renders.
 */
using System;

using Mirilix.Studio.Portal;

public partial class DailyReporting : StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
}
