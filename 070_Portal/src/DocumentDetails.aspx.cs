/*
 * Calls the inherited LoggedInCheck rather than AdminCheck on every load, then sets a fixed inline
 * background colour on the page body.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Portal;

public partial class DocumentDetails : StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LoggedInCheck();
        PageBody.Style.Add(HtmlTextWriterStyle.BackgroundColor, "#F7FAFE");
    }
}
