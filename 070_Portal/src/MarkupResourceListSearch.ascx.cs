/*
 * Keeps a markup-resource search form in session. On first load each text box is refilled from its
 * session key. The search button writes the trimmed inputs back under the same keys and redirects
 * to MarkupResourceList.aspx, which is left to read them. The eight keys share the prefix
 * markupResourceListSearch and must match between PopulateSearchFields and btnSearch_Click. Date
 * fields are stored as the text entered and are not parsed here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography.X509Certificates;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public partial class Controls_markupresourcelistsearch : System.Web.UI.UserControl
{
  protected void Page_Load( object sender, EventArgs e )
  {
    // Refill only on the first GET, so on a postback the posted text box values are kept rather
    // than overwritten by the stored search.
    if ( Page.IsPostBack == false )
    {
      PopulateSearchFields();
    }
  }

  protected void PopulateSearchFields()
  {
    // A null key leaves the box at its markup default; btnSearch_Click stores blank inputs as
    // null, so clearing a field and searching also clears it here next time.
    if ( Session["markupResourceListSearchUser"] != null )
      txtUser.Text = (string)Session["markupResourceListSearchUser"];

    if ( Session["markupResourceListSearchMeeting"] != null )
      txtPublicSessionID.Text = (string)Session["markupResourceListSearchMeeting"];

    if ( Session["markupResourceListSearchID"] != null )
      txtMarkupID.Text = (string)Session["markupResourceListSearchID"];

    if ( Session["markupResourceListSearchDocument"] != null )
      txtDocument.Text = (string)Session["markupResourceListSearchDocument"];
    
    if ( Session["markupResourceListSearchCreatedDateFrom"] != null )
      txtCreatedDateFrom.Text = (string)Session["markupResourceListSearchCreatedDateFrom"];

    if ( Session["markupResourceListSearchCreatedDateTo"] != null )
      txtCreatedDateTo.Text = (string)Session["markupResourceListSearchCreatedDateTo"];

    if ( Session["markupResourceListSearchModifiedDateFrom"] != null )
      txtModifiedDateFrom.Text = (string)Session["markupResourceListSearchModifiedDateFrom"];
    
    if ( Session["markupResourceListSearchModifiedDateTo"] != null )
      txtModifiedDateTo.Text = (string)Session["markupResourceListSearchModifiedDateTo"];
  }
  
  protected void btnSearch_Click( object sender, EventArgs e )
  {
    // Whitespace-only input counts as empty: "  " trims to "" and is saved as null, while " bob "
    // is saved as "bob"; the same pattern repeats for every field below.
    string user = null;
    if ( ! string.IsNullOrEmpty(txtUser.Text.Trim()) )
      user = txtUser.Text.Trim();
    Session["markupResourceListSearchUser"] = user;

    string meeting = null;
    if ( ! string.IsNullOrEmpty(txtPublicSessionID.Text.Trim()) )
      meeting = txtPublicSessionID.Text.Trim();
    Session["markupResourceListSearchMeeting"] = meeting;

    string markupID = null;
    if ( ! string.IsNullOrEmpty(txtMarkupID.Text.Trim()) )
      markupID = txtMarkupID.Text.Trim();
    Session["markupResourceListSearchID"] = markupID;

    string document = null;
    if ( ! string.IsNullOrEmpty(txtDocument.Text.Trim()) )
      document = txtDocument.Text.Trim();
    Session["markupResourceListSearchDocument"] = document;

    string createdDateFrom = null;
    if ( ! string.IsNullOrEmpty(txtCreatedDateFrom.Text.Trim()) )
      createdDateFrom = txtCreatedDateFrom.Text.Trim();
    Session["markupResourceListSearchCreatedDateFrom"] = createdDateFrom;

    string createdDateTo = null;
    if ( ! string.IsNullOrEmpty(txtCreatedDateTo.Text.Trim()) )
      createdDateTo = txtCreatedDateTo.Text.Trim();
    Session["markupResourceListSearchCreatedDateTo"] = createdDateTo;

    string modifiedDateFrom = null;
    if ( ! string.IsNullOrEmpty(txtModifiedDateFrom.Text.Trim()) )
      modifiedDateFrom = txtModifiedDateFrom.Text.Trim();
    Session["markupResourceListSearchModifiedDateFrom"] = modifiedDateFrom;

    string modifiedDateTo = null;
    if ( ! string.IsNullOrEmpty(txtModifiedDateTo.Text.Trim()) )
      modifiedDateTo = txtModifiedDateTo.Text.Trim();
    Session["markupResourceListSearchModifiedDateTo"] = modifiedDateTo;
    
    // Passing true ends the response after the redirect, so nothing runs after the session writes.
    Response.Redirect( "MarkupResourceList.aspx", true );
  }
}
