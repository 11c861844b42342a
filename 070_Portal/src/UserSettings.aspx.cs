/*
 * Profile settings page for any signed-in user; Page_Load runs LoggedInCheck and then sets the
 * body background color.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.WebControls;

public partial class UserSettings : Mirilix.Studio.Portal.StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LoggedInCheck();

		PageBody.Style.Add(HtmlTextWriterStyle.BackgroundColor, "#F7FAFE");
    }
}
