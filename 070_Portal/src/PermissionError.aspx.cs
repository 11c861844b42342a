/*
 * Permission error page; its code-behind adds nothing to the base page.
 */
using System;
using Mirilix.Studio.WebControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class PermissionError : Mirilix.Studio.Portal.StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
            
    }
}
