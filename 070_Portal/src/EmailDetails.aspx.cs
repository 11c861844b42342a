using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Portal;

public partial class EmailDetails : StudioPortalPage
{
    /// <summary>
    /// Restricted to administrators, as the e-mail list is.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
}
