using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ServerReporting;

namespace ServerReporting
{
    public class ListPage : System.Web.UI.Page
    {
        protected ServerReporting.Controls.JobList JobList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Grab the search text from the server reporting app's session variable.
            string search = (string)Session[Str.SESSION_SEARCH];
            if (search != null && search != "")
            {
                // Set the master page's search text.
                Mirilix bbPage = (Mirilix)this.Master;
                bbPage.SearchText = search;

                // Empty the session variable for search and clear it so that the
                // page doesn't search if it reloads. (Ex: back from job details)
                Session[Str.SESSION_SEARCH] = "";

                // Perform the search.
                JobList.PerformJobSearch(search);
            }
        }
    }
}
