/*
 * Code-behind for a page that calls the inherited AdminCheck on every load and adds no other
 * logic; its content is the tilestatus user control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace Mirilix.Studio.Portal
{
    public partial class TileStatus : StudioPortalPage
    {
        #region Web Events
        protected void Page_Load(object sender, System.EventArgs e)
        {
            AdminCheck();
        }
        #endregion
    }
}
