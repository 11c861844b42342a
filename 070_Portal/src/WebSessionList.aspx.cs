/*
 * Administrator-only web session list page; Page_Load runs AdminCheck on every request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.WebControls;

public partial class WebSessionList : Mirilix.Studio.Portal.StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
}
