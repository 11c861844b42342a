public partial class Controls_documentdetails
{
    protected global::System.Web.UI.WebControls.LinkButton lnkBack2Messages;

    protected global::Controls_tabselectordocument tabselectordocument1;
}
