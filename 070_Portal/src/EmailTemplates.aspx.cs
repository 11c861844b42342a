/*
 * Runs the inherited AdminCheck on each load and sets the body's inline background colour.
 */
using System;

using Mirilix.Studio.Portal;

public partial class EmailTemplates : StudioPortalPage
{

    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
        PageBody.Style.Add(System.Web.UI.HtmlTextWriterStyle.BackgroundColor, "#F7FAFE");
    }
}
