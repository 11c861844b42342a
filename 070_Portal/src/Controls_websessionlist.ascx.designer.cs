public partial class Controls_websessionlist
{
    protected global::System.Web.UI.WebControls.GridView sessionGridView;
    protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
}
