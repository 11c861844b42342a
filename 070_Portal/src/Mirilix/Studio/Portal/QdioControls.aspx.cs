/*
 * Code-behind for a page whose only server-side work is calling the inherited AdminCheck on each
 * load; its content is the qdiocontrols user control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Portal
{
    public partial class QdioControls : StudioPortalPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AdminCheck();
        }
    }
}
