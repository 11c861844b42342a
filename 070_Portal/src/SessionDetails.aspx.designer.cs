public partial class SessionDetails
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBody;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_sessiondetails sessiondetails1;
}
