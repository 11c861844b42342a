/*
 * Timeout page with no load logic, the target of LoggedInCheck's redirect.
 */
using System;

public partial class Admin_Timeout : Mirilix.Studio.Portal.StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
