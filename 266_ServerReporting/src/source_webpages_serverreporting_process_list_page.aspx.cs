/*
 * Hosts the ProcessList user control and adds no load-time logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServerReporting
{
    public class ProcessListPage : System.Web.UI.Page
    {
        protected ServerReporting.Controls.ProcessList ProcessList;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
