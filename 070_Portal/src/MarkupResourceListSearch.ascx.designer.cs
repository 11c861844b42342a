public partial class Controls_markupresourcelistsearch
{
  protected System.Web.UI.WebControls.TextBox txtModifiedDateFrom;
  protected System.Web.UI.WebControls.TextBox txtCreatedDateFrom;
  protected System.Web.UI.WebControls.Label lblUser;
  protected System.Web.UI.WebControls.TextBox txtUser;
  protected System.Web.UI.WebControls.TextBox txtDocument;
  protected System.Web.UI.WebControls.TextBox txtPublicSessionID;
  protected System.Web.UI.WebControls.Label lblDocument;
  protected System.Web.UI.WebControls.Label lblPublicSessionID;
  protected System.Web.UI.WebControls.Label lblModifiedDateFrom;
  protected System.Web.UI.WebControls.Label lblDateFrom;
  protected System.Web.UI.WebControls.Button btnSearch;
  protected System.Web.UI.WebControls.Label lblModifiedDateTo;
  protected System.Web.UI.WebControls.Label lblDateTo;
  protected System.Web.UI.WebControls.TextBox txtModifiedDateTo;
  protected System.Web.UI.WebControls.TextBox txtCreatedDateTo;
  protected System.Web.UI.WebControls.TextBox txtMarkupID;
  protected System.Web.UI.WebControls.Label lblMarkupID;
}
