/*
 * Calls the inherited AdminCheck on each load; it has no other server logic.
 */
using System;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Portal;

public partial class EmailList : StudioPortalPage
{

    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
}
