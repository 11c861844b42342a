/*
 * Master page holding the shared header. It shows the signed-in user's name, sends each navigation
 * link to its page named in Str, and signs the user out. A search reaches the list page through
 * the session: the text is stored under SESSION_SEARCH, and ListPage reads it, clears it and runs
 * the search. SearchText lets content pages read and set the search box directly.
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
    public class Mirilix : System.Web.UI.MasterPage
    {
        protected HtmlForm formServerReporting;
        protected Label LabelUsername;
        protected LinkButton LinkButtonLogout;
        protected TextBox TextBoxSearch;
        protected LinkButton LinkButtonSearch;
        protected LinkButton LinkButtonOverview;
        protected LinkButton LinkButtonGraphing;
        protected LinkButton LinkButtonProcesses;
        protected LinkButton LinkButtonJobs;
        protected LinkButton LinkButtonClientPrints;
        protected LinkButton LinkButtonStats;
        protected LinkButton LinkButtonLogs;
        protected ContentPlaceHolder MainContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every load, postbacks included.
            LabelUsername.Text = HttpContext.Current.User.Identity.Name;
        }
        #region Link Button Events
        protected void LinkButtonOverview_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_OVERVIEW);
        }

        protected void LinkButtonGraphing_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_GRAPHPAGE);
        }

        protected void LinkButtonProcesses_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_PROCESS);
        }

        protected void LinkButtonJobs_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_LISTPAGE);
        }

        protected void LinkButtonClientPrints_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_CLIENT_PRINTS);
        }

        protected void LinkButtonStats_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_STATS);
        }

        protected void LinkButtonLogs_Click(object sender, EventArgs e)
        {
            Response.Redirect(Str.PAGE_LOGS);
        }

        protected void LinkButtonLogout_Click(object sender, EventArgs e)
        {
            // SignOut removes the forms authentication ticket before the redirect to the
            // configured login page.
            System.Web.Security.FormsAuthentication.SignOut();
            System.Web.Security.FormsAuthentication.RedirectToLoginPage();
        }

        protected void LinkButtonSearch_Click(object sender, EventArgs e)
        {
            // An empty box does nothing, and the user stays on the current page.
            if (TextBoxSearch.Text == null || TextBoxSearch.Text == "")
            {
                return;
            }
            else
            {
                // Response.Redirect ends the request, so the session value is how the text reaches
                // the list page.
                Session[Str.SESSION_SEARCH] = this.TextBoxSearch.Text;
                // This literal matches Str.PAGE_LISTPAGE.
                Response.Redirect("ListPage.aspx");
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// JobList reads this when its generate button is clicked, and ListPage sets it from the
        /// session before searching.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.TextBoxSearch.Text;
            }
            set
            {
                this.TextBoxSearch.Text = value;
            }
        }
        #endregion
    }
}
