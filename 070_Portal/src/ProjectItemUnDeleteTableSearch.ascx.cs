/*
 * A search form for the undelete table that keeps its criteria in session state across requests.
 * On the first load it fills each text box from session. On a search click it trims each box and
 * stores the text, or null when the box is blank. It then redirects to
 * ProjectItemUnDeleteTable.aspx, which is expected to read the same keys to filter its rows. Each
 * field is written and restored under the same session key. The date fields use keys with an
 * "UnDelete" prefix, while the name, owner email, original location and public ID fields use a
 * "Delete" prefix.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class Controls_projectitemundeletetablesearch : System.Web.UI.UserControl
{
	protected Label lblCreatedDateFrom;
	protected TextBox txtCreatedDateFrom;
	protected Label lblDeletedDateFrom;
	protected TextBox txtDeletedDateFrom;
	protected Label lblNameContains;
	protected TextBox txtNameContains;
	protected Label lblPublicID;
	protected TextBox txtPublicID;
	protected Label lblCreatedDateTo;
	protected TextBox txtCreatedDateTo;
	protected Label lblDeletedDateTo;
	protected TextBox txtDeletedDateTo;
	protected Label lblOwnerEmailContains;
	protected TextBox txtOwnerEmailContains;
	protected Label lblOriginalLocationContains;
	protected TextBox txtOriginalLocationContains;
	protected Button btnSearch;

	protected void Page_Load(object sender, EventArgs e)
	{
		// Filling only when the request is not a postback keeps the values the user has just typed
		// from being overwritten before btnSearch_Click reads them.
		if( !this.Page.IsPostBack)
		{
			this.PopulateSearchFields();
		}
	}

	/// <summary>
	/// A key with no value leaves the box at its markup default, and each stored value is cast to
	/// string.
	/// </summary>
	protected void PopulateSearchFields()
	{
		if( Session["projectItemUnDeleteTableSearchCreatedDateFrom"] != null )
		{
			txtCreatedDateFrom.Text = (string) Session["projectItemUnDeleteTableSearchCreatedDateFrom"] ;
		}
		if( Session["projectItemUnDeleteTableSearchCreatedDateTo"] != null )
		{
			txtCreatedDateTo.Text = (string) Session["projectItemUnDeleteTableSearchCreatedDateTo"] ;
		}
		if( Session["projectItemUnDeleteTableSearchDeletedDateFrom"] != null )
		{
			txtDeletedDateFrom.Text = (string) Session["projectItemUnDeleteTableSearchDeletedDateFrom"] ;
		}
		if( Session["projectItemUnDeleteTableSearchDeletedDateTo"] != null )
		{
			txtDeletedDateTo.Text = (string) Session["projectItemUnDeleteTableSearchDeletedDateTo"] ;
		}
		if( Session["projectItemDeleteTableSearchNameContains"] != null )
		{
			txtNameContains.Text = (string) Session["projectItemDeleteTableSearchNameContains"] ;
		}
		if( Session["projectItemDeleteTableSearchOwnerEmailContains"] != null )
		{
			txtOwnerEmailContains.Text = (string) Session["projectItemDeleteTableSearchOwnerEmailContains"] ;
		}
		if( Session["projectItemDeleteTableSearchOriginalLocationContains"] != null )
		{
			txtOriginalLocationContains.Text = (string) Session["projectItemDeleteTableSearchOriginalLocationContains"] ;
		}
		if( Session["projectItemDeleteTableSearchPublicID"] != null )
		{
			txtPublicID.Text = (string) Session["projectItemDeleteTableSearchPublicID"] ;
		}
	}

	/// <summary>
	/// Each box is trimmed before it is saved, so "  abc " is stored as "abc". A box that is empty
	/// or holds only spaces stores null, which clears any earlier criterion under that key. The
	/// date text is stored as typed, without any parsing.
	/// </summary>
	protected void btnSearch_Click(object sender, EventArgs e)
	{
	    
		string searchCreatedDateFrom = null;
		if( !string.IsNullOrEmpty( txtCreatedDateFrom.Text.Trim()) )
		{
		    searchCreatedDateFrom = txtCreatedDateFrom.Text.Trim();
		}
		Session["projectItemUnDeleteTableSearchCreatedDateFrom"] = searchCreatedDateFrom;
	    
		string searchCreatedDateTo = null;
		if( !string.IsNullOrEmpty( txtCreatedDateTo.Text.Trim()) )
		{
		    searchCreatedDateTo = txtCreatedDateTo.Text.Trim();
		}
		Session["projectItemUnDeleteTableSearchCreatedDateTo"] = searchCreatedDateTo;
	    
		string searchDeletedDateFrom = null;
		if( !string.IsNullOrEmpty( txtDeletedDateFrom.Text.Trim()) )
		{
		    searchDeletedDateFrom = txtDeletedDateFrom.Text.Trim();
		}
		Session["projectItemUnDeleteTableSearchDeletedDateFrom"] = searchDeletedDateFrom;
	    
		string searchDeletedDateTo = null;
		if( !string.IsNullOrEmpty( txtDeletedDateTo.Text.Trim()) )
		{
		    searchDeletedDateTo = txtDeletedDateTo.Text.Trim();
		}
		Session["projectItemUnDeleteTableSearchDeletedDateTo"] = searchDeletedDateTo;
	    
		string searchNameContains = null;
		if( !string.IsNullOrEmpty( txtNameContains.Text.Trim()) )
		{
		    searchNameContains = txtNameContains.Text.Trim();
		}
		Session["projectItemDeleteTableSearchNameContains"] = searchNameContains;
	    
		string searchOwnerEmailContains = null;
		if( !string.IsNullOrEmpty( txtOwnerEmailContains.Text.Trim()) )
		{
		    searchOwnerEmailContains = txtOwnerEmailContains.Text.Trim();
		}
		Session["projectItemDeleteTableSearchOwnerEmailContains"] = searchOwnerEmailContains;
	    
		string searchOriginalLocationContains = null;
		if( !string.IsNullOrEmpty( txtOriginalLocationContains.Text.Trim()) )
		{
		    searchOriginalLocationContains = txtOriginalLocationContains.Text.Trim();
		}
		Session["projectItemDeleteTableSearchOriginalLocationContains"] = searchOriginalLocationContains;
	    
		string searchPublicID = null;
		if( !string.IsNullOrEmpty( txtPublicID.Text.Trim()) )
		{
		    searchPublicID = txtPublicID.Text.Trim();
		}
		Session["projectItemDeleteTableSearchPublicID"] = searchPublicID;
	    
	    
	    // The redirect ends this response, so the table page loads fresh and applies the new
	    // session criteria.
	    Response.Redirect("ProjectItemUnDeleteTable.aspx",true);
	}

}
