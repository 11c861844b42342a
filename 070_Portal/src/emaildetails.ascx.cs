using System;

public class Controls_emaildetails : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.LinkButton lnkBack2Messages;
    protected Controls_emaildata emaildata1;

	protected void Page_Load(object sender, EventArgs e)
	{
	}

    /// <summary>
    /// Returns to the message list
    /// </summary>
    protected void lnkBack2Messages_Click(object sender, EventArgs e)
    {
        // Redirect to the message list page
        string list = Request.Params["prev"];
        // The prev value is read but not added to the target, so the list always opens without it;
        // true ends the response here.
        Response.Redirect("EmailList.aspx", true);
    }
}
