public partial class UserList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_userlist userList;
}
