/*
 * Page hosting the controlpanel control; every load first runs the base page's AdminCheck.
 */
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Portal;

public class ControlPanel : StudioPortalPage
{
    protected HtmlForm form1;
    protected Controls_controlpanel controlpanel1;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        this.AdminCheck();
    }
}
