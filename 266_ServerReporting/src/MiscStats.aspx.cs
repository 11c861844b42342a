/*
 * Code-behind named StatsPage that hosts the Statistics control declared as Stats; its Page_Load
 * is empty, leaving all work to that control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ServerReporting
{
    /// <summary>
    /// Summary description for StatsPage.
    /// </summary>
    public partial class StatsPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

    }
}
