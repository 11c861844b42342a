/*
 * Calls the inherited AdminCheck on every load and has no further server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Portal;

public partial class Didgeridoo : StudioPortalPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {
        AdminCheck();
    }
}
