/*
 * Calls the inherited AdminCheck on every load, then gives the page body a fixed inline background
 * colour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Portal;
using Mirilix.Studio.Data.EntityModel;

public partial class EmailTemplateDetails : StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
        PageBody.Style.Add(HtmlTextWriterStyle.BackgroundColor, "#F7FAFE");
    }
}
