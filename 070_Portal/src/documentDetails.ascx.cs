/*
 * Back-link bar for document details. It reads "mid" and "prev" from the query string and returns
 * either to the session details page, carrying prev along, or to the document list when no session
 * id is present.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Controls_documentdetails : System.Web.UI.UserControl
{
    private String m_sSessionID = String.Empty;

    private String m_sPrev = String.Empty;

    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, so the click handler has these values.
        m_sSessionID = Request.Params["mid"];
        m_sPrev = Request.Params["prev"];

        if (String.IsNullOrEmpty(m_sSessionID))
        {
            lnkBack2Messages.Text = "&#171; back to document list";
        }
    }

    protected void lnkBack2Messages_Click(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(m_sSessionID))
        {
            String prev = String.Empty;
            if (!String.IsNullOrEmpty(m_sPrev))
            {
                prev = "&prev=" + HttpUtility.UrlEncode(m_sPrev);
            }
            // Both values are URL-encoded, so a value that contains "&" or "=" cannot break the
            // query string.
            Response.Redirect("SessionDetails.aspx?mid=" + HttpUtility.UrlEncode(m_sSessionID) + prev, true);
        }
        else
        {
            Response.Redirect("DocumentList.aspx", true);
        }
    }

    #endregion
}
