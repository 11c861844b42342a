/*
 * Page whose every load admits only logged-in administrators and redirects everyone else.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.Portal;

public partial class AttendeeList : StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
}
