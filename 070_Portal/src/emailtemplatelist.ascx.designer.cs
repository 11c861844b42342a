public partial class Controls_emailtemplatelist
{
    protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
}
