using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Portal;

public partial class EmailDetails : StudioPortalPage
{
    /// <summary>
    /// No admin or login check is made here.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
