/*
 * Hosts the project undelete lander control and runs the base page's AdminCheck on every load.
 */
using System;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Portal;

public class ProjectUnDeleteLander : StudioPortalPage
{
    protected HtmlForm form1;
    protected Controls_projectundeletelander projectundeletelander;

    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
}
