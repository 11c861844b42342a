public partial class Controls_userlistsearch
{
    protected System.Web.UI.WebControls.TextBox txtDateFrom;
    protected System.Web.UI.WebControls.TextBox txtDateTo;
    protected System.Web.UI.WebControls.Label lblUser;
    protected System.Web.UI.WebControls.TextBox txtUserEmail;
    protected System.Web.UI.WebControls.TextBox txtDefaultName;
    protected System.Web.UI.WebControls.Button btnSearch;
    protected System.Web.UI.WebControls.Label lblDateTo;
    protected System.Web.UI.WebControls.Label lblPublicID;
    protected System.Web.UI.WebControls.Label lblDateFrom;
}
